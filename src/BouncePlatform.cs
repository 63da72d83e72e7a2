/*
 * Runs a spring attachment that rides under the avatar and bounces it off platforms. Spawn builds
 * a body with a top and a bottom collision shape, takes the avatar's foot shape out of the
 * simulation and gives an upward kick. The collision handlers hooked up in Spawn belong to
 * GameplayScreen.Instance.SpringShoes: a bottom contact arms PendingBounce and records the impact,
 * a later top contact consumes it to bounce, and group 4 contacts bounce at once. Each Draw pins
 * the body under the avatar; once the highest point moves more than DespawnDistance from StartY it
 * deactivates, restores the foot shape, then tumbles until off screen and Despawn runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;

public sealed class BouncePlatform {
	public bool IsActive,
	IsSpawned,
	FacingLeft;
	/// <summary>
	/// Vertical distance the highest point may travel from StartY before Draw deactivates the
	/// spring; set to 1500 in the constructor.
	/// </summary>
	public int DespawnDistance;
	public float StartY;
	/// <summary>
	/// Set by TrackContact and cleared by HandleStomp or Bounce; HandleStomp bounces off a platform
	/// only while it is set, and Draw uses it to pick the compression frame.
	/// </summary>
	public bool PendingBounce;
	public int FrameIndex;
	public Vector2 Offset;
	Rectangle[] frames;
	public Body Body;
	public Geom BottomGeom, TopGeom;
	public Vector2 ImpactPosition;
	Texture2D texture;
	public float ImpactTime;
	/// <summary>
	/// Game time of the last bounce; TrackContact ignores contacts within 0.1 s of it so one
	/// landing is not handled twice.
	/// </summary>
	public float LastBounceTime;
	ContentManager content;
	/// <summary>
	/// Slices the texture into five equal columns; a 250-pixel-wide texture gives 50-pixel frames
	/// at x 0, 50, ... 200. LoadContent runs first because the slicing reads the texture size.
	/// </summary>
	public BouncePlatform(ContentManager content) {
		this.content = content;
		this.LoadContent(content);
		this.frames = new Rectangle[5];
		int w = this.texture.Width / this.frames.Length;
		for (int i = 0; i < this.frames.Length; i++) {
			this.frames[i] = new Rectangle(i * w, 0, w, this.texture.Height);
		}
		this.DespawnDistance = 1500;
	}
	/// <summary>
	/// Disposes the body and shapes of an earlier spawn before building new ones.
	/// </summary>
	public void Spawn() {
		if (this.Body != null) {
			this.Body.Dispose();
		}
		if (this.TopGeom != null) {
			this.TopGeom.Dispose();
		}
		if (this.BottomGeom != null) {
			this.BottomGeom.Dispose();
		}
		this.IsActive = true;
		// Draw measures the climb against this starting height to decide when to deactivate.
		this.StartY = GameplayScreen.Instance.highestPointBody.Position.Y;
		this.Body = BodyFactory.Instance.CreateRectangleBody(30, 24, 1);
		this.TopGeom = GeomFactory.Instance.CreateRectangleGeom(this.Body, 30, 9, new Vector2(0, -5), 0);
		this.TopGeom.FrictionCoefficient = 0;
		this.TopGeom.CollisionGroup = 7;
		this.BottomGeom = GeomFactory.Instance.CreateRectangleGeom(this.Body, 30, 7, new Vector2(0, 10), 0);
		this.BottomGeom.FrictionCoefficient = 0;
		this.BottomGeom.CollisionGroup = 7;
		this.TopGeom.Tag = StringTable.Get(351357310);
		this.BottomGeom.Tag = StringTable.Get(351357299);
		Bootstrap.Physics.Add(this.Body);
		Bootstrap.Physics.Add(this.TopGeom);
		Bootstrap.Physics.Add(this.BottomGeom);
		// Takes the avatar's foot shape out of the simulation so the spring's shapes take the
		// landings; Draw adds it back when the spring deactivates.
		Bootstrap.Physics.Remove(GameplayScreen.Instance.Avatar.FootGeom());
		this.TopGeom.OnCollision += new CollisionEventHandler(GameplayScreen.Instance.SpringShoes.HandleStomp);
		this.BottomGeom.OnCollision += new CollisionEventHandler(GameplayScreen.Instance.SpringShoes.TrackContact);
		this.LastBounceTime = GameplayScreen.Instance.elapsedTime;
		GameplayScreen.Instance.Avatar.SetLastJumpTime(GameplayScreen.Instance.elapsedTime);
		GameplayScreen.Instance.Avatar.PhysicsBody().ClearForce();
		// The impulse cancels the avatar's vertical momentum (mass times velocity) and adds 1500
		// upward, so the new vertical velocity is -1500/mass whatever it was: mass 2 falling at
		// 300 gets -2100, ending at 300 - 1050 = -750.
		GameplayScreen.Instance.Avatar.PhysicsBody().ApplyImpulse(new Vector2(0, -1500 - GameplayScreen.Instance.Avatar.PhysicsBody().Mass * GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.Y));
		GameplayScreen.Instance.lastJumpHeight = GameplayScreen.Instance.currentHeight;
		GameplayScreen.Instance.jumpCount++;
		AudioManager.PlaySound(this.content, StringTable.Get(351357190));
		this.IsSpawned = true;
	}
	/// <summary>
	/// Acts on group 5 or 4 contacts only while the avatar is alive, the spring active, the avatar
	/// not rising and more than 0.1 s has passed since the last bounce. A group 5 platform whose
	/// Kind matches the compared string only has its HitCount raised; any other hit arms
	/// PendingBounce with the time and the other shape's position.
	/// </summary>
	public bool TrackContact(Geom geom, Geom other, ContactList contactList) {
		if ((other.CollisionGroup == 5 || other.CollisionGroup == 4) && !GameplayScreen.Instance.Avatar.IsDead() && this.IsActive && GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.Y >= 0 && GameplayScreen.Instance.elapsedTime - this.LastBounceTime > 0.1f) {
			if (other.CollisionGroup == 5 && GameplayScreen.Instance.Platforms[Convert.ToInt32(other.Tag)].Kind == StringTable.Get(351357204)) {
				GameplayScreen.Instance.Platforms[Convert.ToInt32(other.Tag)].HitCount++;
			}
			else {
				this.PendingBounce = true;
				this.ImpactTime = GameplayScreen.Instance.elapsedTime;
				this.ImpactPosition = other.Position;
			}
		}
		// Returning false tells Farseer to skip the collision response, so the contact produces no
		// physical push.
		return false;
	}
	/// <summary>
	/// Group 5 contacts bounce only if PendingBounce was armed first; the flag is cleared even when
	/// the platform is disabled, inactive or of the excluded kind, and HitCount is raised in every
	/// armed case. Group 4 contacts go straight to Bounce.
	/// </summary>
	public bool HandleStomp(Geom geom, Geom other, ContactList contactList) {
		if (other.CollisionGroup == 5) {
			if (!GameplayScreen.Instance.Avatar.IsDead() && this.IsActive && GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.Y >= 0) {
				GameplayScreen.Instance.Avatar.LastGameTime();
				if (this.PendingBounce) {
					this.PendingBounce = false;
					// Platforms is indexed by the hit shape's Tag converted to int, so platform
					// shapes carry their index as Tag.
					int i = Convert.ToInt32(other.Tag);
					if (GameplayScreen.Instance.Platforms[i].CanCollide && GameplayScreen.Instance.Platforms[i].IsEnabled() && GameplayScreen.Instance.Platforms[i].IsActive && GameplayScreen.Instance.Platforms[i].Kind != StringTable.Get(351357204)) {
						this.LastBounceTime = GameplayScreen.Instance.elapsedTime;
						GameplayScreen.Instance.Avatar.SetLastJumpTime(GameplayScreen.Instance.elapsedTime);
						GameplayScreen.Instance.Avatar.PhysicsBody().ClearForce();
						GameplayScreen.Instance.Avatar.PhysicsBody().ApplyImpulse(new Vector2(0, -1500 - GameplayScreen.Instance.Avatar.PhysicsBody().Mass * GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.Y));
						GameplayScreen.Instance.lastJumpHeight = GameplayScreen.Instance.currentHeight;
						GameplayScreen.Instance.jumpCount++;
						AudioManager.PlaySound(this.content, StringTable.Get(351357190));
					}
					GameplayScreen.Instance.Platforms[i].HitCount++;
				}
			}
		}
		else if (other.CollisionGroup == 4) {
			this.Bounce();
		}
		return false;
	}
	/// <summary>
	/// Weaker than the spawn kick: final vertical velocity is -1000/mass instead of -1500/mass.
	/// Returns true only when the avatar is alive, the spring active and the avatar not rising.
	/// </summary>
	public bool Bounce() {
		if (!GameplayScreen.Instance.Avatar.IsDead() && this.IsActive && GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.Y >= 0) {
			GameplayScreen.Instance.Avatar.LastGameTime();
			this.PendingBounce = false;
			this.LastBounceTime = GameplayScreen.Instance.elapsedTime;
			GameplayScreen.Instance.Avatar.SetLastJumpTime(GameplayScreen.Instance.elapsedTime);
			GameplayScreen.Instance.Avatar.PhysicsBody().ClearForce();
			GameplayScreen.Instance.Avatar.PhysicsBody().ApplyImpulse(new Vector2(0, -1000 - GameplayScreen.Instance.Avatar.PhysicsBody().Mass * GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.Y));
			GameplayScreen.Instance.lastJumpHeight = GameplayScreen.Instance.currentHeight;
			GameplayScreen.Instance.jumpCount++;
			AudioManager.PlaySound(this.content, StringTable.Get(351357190));
			return true;
		}
		return false;
	}
	public void Despawn() {
		this.IsSpawned = false;
		this.Body.Dispose();
		Bootstrap.Physics.Remove(this.Body);
	}
	public void LoadContent(ContentManager content) {
		this.texture = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath(StringTable.Get(351357190)));
	}
	public void Draw(SpriteBatch spriteBatch) {
		if (this.Body != null && !GameplayScreen.Instance.Avatar.IsDead()) {
			// Inactive: the body moves under physics, is drawn in the last frame, spun by torque
			// toward its facing, and despawned once its screen y leaves 0 to 480.
			if (!this.IsActive) {
				Vector2 screenPosition = GameplayScreen.Instance.CameraView.ToScreen(this.Body.Position) + new Vector2(2, 32);
				if (screenPosition.Y > 480 || screenPosition.Y < 0) {
					if (!this.Body.IsDisposed) {
						this.Despawn();
					}
					return;
				}
				if (this.IsSpawned) {
					if (this.FacingLeft) {
						spriteBatch.Draw(this.texture, screenPosition, this.frames[4], Color.White, this.Body.Rotation, new Vector2(this.frames[4].Width / 2, this.frames[4].Height / 2), 1, SpriteEffects.None, 0);
						this.Body.ApplyTorque(190);
					}
					else {
						spriteBatch.Draw(this.texture, screenPosition, this.frames[4], Color.White, this.Body.Rotation, new Vector2(this.frames[4].Width / 2, this.frames[4].Height / 2), 1, SpriteEffects.FlipHorizontally, 0);
						this.Body.ApplyTorque(-190);
					}
				}
			}
			else {
				if (this.PendingBounce) {
					float dx = Math.Abs(this.TopGeom.Position.Y) - Math.Abs(this.ImpactPosition.Y);
					// The frame follows how far the top shape sits from the recorded impact: a
					// 12-unit gap gives 12/5 = 2, frame 2; the cast truncates before dividing and
					// values past 4 are clamped to the last frame.
					this.FrameIndex = Math.Abs((int)dx / 5);
					if (this.FrameIndex > this.frames.Length - 1) {
						this.FrameIndex = this.frames.Length - 1;
					}
				}
				else {
					this.FrameIndex = 4;
				}
				if (Math.Abs(GameplayScreen.Instance.highestPointBody.Position.Y - StartY) > this.DespawnDistance) {
					this.IsActive = false;
					Bootstrap.Physics.Add(GameplayScreen.Instance.Avatar.FootGeom());
				}
				// Velocity is zeroed and position set each draw so the body stays glued under the
				// avatar instead of drifting with the simulation.
				this.Body.LinearVelocity = new Vector2(0, 0);
				Vector2 position;
				// Moving right draws the flipped sprite two units right of the avatar, otherwise
				// two units left; 32 units below in both.
				if (GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.X > 0) {
					this.Body.Position = GameplayScreen.Instance.Avatar.PhysicsBody().Position + new Vector2(2, 32);
					this.FacingLeft = false;
					position = GameplayScreen.Instance.Avatar.DrawPosition + new Vector2(2, 32);
					spriteBatch.Draw(this.texture, position, this.frames[this.FrameIndex], Color.White, 0, new Vector2(this.frames[0].Center.X, this.frames[0].Center.Y), 1, SpriteEffects.FlipHorizontally, 0);
				}
				else {
					this.Body.Position = GameplayScreen.Instance.Avatar.PhysicsBody().Position + new Vector2(-2, 32);
					this.FacingLeft = true;
					position = GameplayScreen.Instance.Avatar.DrawPosition + new Vector2(-2, 32);
					spriteBatch.Draw(this.texture, position, this.frames[this.FrameIndex], Color.White, 0, new Vector2(this.frames[0].Center.X, this.frames[0].Center.Y), 1, SpriteEffects.None, 0);
				}
			}
		}
	}
}
