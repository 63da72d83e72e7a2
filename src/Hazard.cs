/*
 * Plays a timed episode that lifts the avatar while taking its control away, drawing an
 * eight-frame sprite strip over it. Spawn disables control, records the start time and height, and
 * adds a small body to the shared physics world. While isActive is set, UpdatePhysics drives the
 * avatar's vertical speed for five seconds, then clears isActive and slows it. The next Draw sees
 * that and calls Despawn, which restores control and speed and frees the body.
 */
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public sealed class Hazard
{
	public bool isActive;
	public bool isSpawned;
	public bool isAnimating;
	public float startY;
	public float startTime;
	public int frameIndex;

	public Vector2 Position;

	Rectangle[] frameLocation;
	public Body PhysicsBody;

	public CharacterAnimation Animation;
	private Texture2D texture;

	private int loopStartFrame;
	private int loopEndFrame;

	ContentManager content;

	public Hazard( ContentManager contentManager )
	{
		content = contentManager;
		LoadAssets();
		// The texture is cut into eight equal-width frames. A 288-pixel-wide sheet gives 36-pixel
		// frames, and integer division drops any remainder.
		frameLocation = new Rectangle[ 8 ];
		int width = texture.Width / frameLocation.Length;
		for ( int i = 0; i < frameLocation.Length; i++ ) {
			frameLocation[ i ] = new Rectangle( i * width, 0, width, texture.Height );
		}
		// After the intro frames, the animation loops over frames 4 to 7.
		loopStartFrame = 4;
		loopEndFrame = 7;
	}

	public void Spawn()
	{
		GameplayScreen.Instance.Avatar.IsControllable = false;

		// A body left from an earlier spawn is disposed before a new one is made.
		if ( PhysicsBody != null ) {
			PhysicsBody.Dispose();
		}
		Animation.Play();
		startTime = GameplayScreen.Instance.elapsedTime;
		startY = GameplayScreen.Instance.highestPointBody.Position.Y;
		PhysicsBody = BodyFactory.Instance.CreateRectangleBody( 2, 20, 1f );
		Bootstrap.Physics.Add( PhysicsBody );
		isSpawned = true;
	}

	public void Despawn()
	{
		GameplayScreen.Instance.Avatar.IsControllable = true;
		GameplayScreen.Instance.Avatar.SpeedScale = 1f;

		PhysicsBody.Dispose();
		Bootstrap.Physics.Remove( PhysicsBody );
	}

	public void LoadAssets()
	{
		Animation = new CharacterAnimation( content, "hero_death" );
		texture = Bootstrap.LoadContent<Texture2D>( content, "Sprites/mon_kuzeparent" );
	}

	public void Draw( SpriteBatch spriteBatch )
	{
		if ( PhysicsBody != null ) {
			if ( isActive == false ) {
				if ( PhysicsBody.IsDisposed == false ) {
					Despawn();
				}
				return;
			}
			if ( isSpawned == false ) {
				return;
			}
			PhysicsBody.Position = GameplayScreen.Instance.Avatar.PhysicsBody().Position;
			PhysicsBody.LinearVelocity = Vector2.Zero;
			if ( GameplayScreen.Instance.elapsedTime - startTime < 0.5f ) {
				// During the first half second, the frame follows elapsed time at 100 per second,
				// less 10 and clamped to zero. At 0.05 s it is 0; at 0.15 s it is 5.
				frameIndex = (int)( ( GameplayScreen.Instance.elapsedTime - startTime ) * 100 - 10 );
				if ( frameIndex < 0 ) {
					frameIndex = 0;
				}
			} else {
				frameIndex++;
			}

			// Any index past 7 wraps back to 4, which also keeps it inside the eight-entry frame
			// array.
			if ( frameIndex > loopEndFrame ) {
				frameIndex = loopStartFrame;
			}

			isAnimating = false;
			Vector2 position = GameplayScreen.Instance.CameraView.ToScreen( PhysicsBody.Position );
			spriteBatch.Draw( texture, position, frameLocation[ frameIndex ],
				Color.White, 0, new Vector2( 36, 84 ), 1f, SpriteEffects.None, 0f );
		}
	}

	public void UpdatePhysics()
	{
		if ( GameplayScreen.Instance.isPaused ) {
			Animation.Pause();
		} else {
			Animation.Resume();
		}
		if ( isActive && !GameplayScreen.Instance.isPaused ) {
			// Vertical speed is set to minus 350 × t × (5 − t) and horizontal speed is kept. That
			// value is zero at t = 0 and t = 5 and largest at t = 2.5 s, where it is −2187.5.
			if ( GameplayScreen.Instance.elapsedTime - startTime < 5f ) {
				GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity = new Vector2( GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.X,
					-( 350f * ( ( GameplayScreen.Instance.elapsedTime - startTime ) * ( 5f - ( GameplayScreen.Instance.elapsedTime - startTime ) ) ) ) );
				return;
			}
			isActive = false;
			GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity *= .75f;
		}
	}
}
