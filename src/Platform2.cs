/*
 * Represents one placed game object, built from a variant key and moved and resolved each frame
 * through the Farseer physics world. Reset picks the textures, hit-box and sprite sizes, hit
 * counts and a body, plus usually a geom, for the key, falling back to a default key when no
 * branch matches. Update moves the body according to the variant, and Draw renders the current
 * frame. OnCollision sorts contacts by collision group into HandleContact, TryBounce, ApplyJump,
 * Bounce and Remove, which change the avatar, the Settings counters and this object. Reset must
 * run before Update or Draw, because it creates Body and Textures, and AddToWorld must run before
 * the geom can collide, because Reset adds only the body to the physics world.
 */
using System;
using System.Collections.Generic;
using Doodle_Jump_PC;
using Doodle_Jump_PC.Properties;
using FarseerGames.FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Direction and Phase are shared counters whose meaning depends on Variant: a frame toggle, an
/// orbit parameter, a bob distance or a sway side.
/// </summary>
public sealed class Platform2
{
    /// <summary>
    /// The content manager is kept because the collision handlers play sounds with it later; Reset
    /// itself uses its own Content parameter.
    /// </summary>
    public Platform2(int Id, ContentManager Content, string Type, Vector2 Position)
    {
        this.content = Content;
        this.Reset(Id, Content, Type, Position);
    }
    public bool IsEnabled()
    {
        return this.enabled;
    }
    public void SetEnabled(bool Enabled)
    {
        this.enabled = Enabled;
    }
    /// <summary>
    /// Stores Time for HandleContact's lerp rates, then runs the movement branch chosen by Variant;
    /// several variants only set swaysSideways and share the sway code at the end.
    /// </summary>
    public void Update(GameTime Time)
    {
        bool swaysSideways = false;
        this.gameTime = Time;
        // A null Variant becomes empty so the later ToUpper calls cannot throw; on that frame no
        // other branch runs.
        if (this.Variant == null)
        {
            this.Variant = string.Empty;
        }
        else if (this.Variant == StringTable.Get(351359758) || this.Variant == StringTable.Get(351359747))
        {
            if (this.IsEnabled())
            {
                // The position comes from the current Phase before it advances, so at Phase 0 the
                // body sits exactly on HomePosition; 0.002 per update gives about 495 updates per
                // loop.
                Vector2 orbitPosition = this.GetOrbitOffset(this.Phase) + this.HomePosition;
                this.Phase += 0.002f;
                if (this.Phase > 0.99f)
                {
                    this.Phase = 0f;
                }
                this.Body.Position = orbitPosition;
            }
            // The post-increment compares the old value, so from 0 the frames go 0 (Direction
            // becomes 1), then 1 (becomes 2, wraps to -1), then 0 (becomes 0): two updates of
            // frame 0 for every one of frame 1.
            if (this.Direction++ > 0)
            {
                this.FrameIndex = 1;
            }
            else
            {
                this.FrameIndex = 0;
            }
            if (this.Direction > 1)
            {
                this.Direction = -1;
            }
        }
        else if (this.Variant == StringTable.Get(351359588))
        {
            if (this.IsEnabled())
            {
                // Phase measures how far the body has moved down, in 0.4 steps; after 38 steps it
                // passes 15 (15.2) and the motion reverses until Phase drops below 0.
                if (this.Direction == 0)
                {
                    this.Body.Position += new Vector2(0f, 0.4f);
                    this.Phase += 0.4f;
                    if (this.Phase > 15f)
                    {
                        this.Direction = 1;
                    }
                }
                else
                {
                    this.Body.Position -= new Vector2(0f, 0.4f);
                    this.Phase -= 0.4f;
                    if (this.Phase < 0f)
                    {
                        this.Direction = 0;
                    }
                }
            }
            // The horizontal patrol runs whether or not the object is enabled; spriteEffects both
            // mirrors the sprite and chooses the step, with the flipped state moving 1 unit left
            // per update.
            if (this.spriteEffects == SpriteEffects.FlipHorizontally)
            {
                this.Body.Position -= new Vector2(1f, 0f);
            }
            else
            {
                this.Body.Position += new Vector2(1f, 0f);
            }
            // Bounds, shifted left by HalfWidth, is checked against the 0 to 320 range, and the
            // facing flips at either edge.
            if (this.Bounds.Right - this.HalfWidth >= 320f)
            {
                this.spriteEffects = SpriteEffects.FlipHorizontally;
            }
            else if (this.Bounds.Left - this.HalfWidth <= 0f)
            {
                this.spriteEffects = SpriteEffects.None;
            }
        }
        else if (this.Variant == StringTable.Get(351359606) || this.Variant == StringTable.Get(351363515) || this.Variant == StringTable.Get(351359599))
        {
            swaysSideways = true;
        }
        else if (this.Variant.ToUpper().StartsWith(StringTable.Get(351363406)))
        {
            if (this.IsEnabled())
            {
                // This orbit uses GetOrbitOffset divided by 4 again, so the loops are a quarter of
                // the size of the first branch's, and the 0.01 step gives about 100 updates per
                // loop.
                Vector2 orbitPosition = this.GetOrbitOffset(this.Phase) / 4f + this.HomePosition;
                this.Phase += 0.01f;
                if (this.Phase > 0.99f)
                {
                    this.Phase = 0f;
                }
                this.Body.Position = orbitPosition;
            }
            this.Direction++;
            // The frame is |Direction| / 2.5, truncated: after the wrap to -10 the next updates
            // give -9 → 3, -7 → 2, -4 → 1, -2 → 0, and 3 → 1 just before the next wrap.
            this.FrameIndex = (int)(Math.Abs(this.Direction) / 2.5);
            if (this.Direction > 2)
            {
                this.Direction = -10;
            }
        }
        else if (this.Variant.ToUpper().StartsWith(StringTable.Get(351363396)) && this.IsEnabled() && this.Body.IsStatic && this.Moves)
        {
            Vector2 rayStart = new Vector2(this.Body.Position.X, this.Body.Position.Y);
            // The ray starts at the body's position and runs straight down for twice the sprite
            // height.
            Vector2 rayEnd = new Vector2(this.Body.Position.X, this.Body.Position.Y + this.SpriteHeight * 2f);
            List<FarseerGames.FarseerPhysics.Collisions.GeomPointPair> list = FarseerGames.FarseerPhysics.Collisions.RayHelper.LineSegmentAllGeomsIntersect(ref rayStart, ref rayEnd, Bootstrap.Physics, true);
            foreach (FarseerGames.FarseerPhysics.Collisions.GeomPointPair geomPointPair in list)
            {
                // Only group-5 geoms with a tag count, and their Tag is cast to int as an index
                // into GameplayScreen.Instance.Platforms, so a non-int tag on such a geom would
                // throw here.
                if (!geomPointPair.Geom.Body.IsDisposed && geomPointPair.Geom.Tag != null && geomPointPair.Geom.CollisionGroup == 5)
                {
                    int index = (int)geomPointPair.Geom.Tag;
                    if (GameplayScreen.Instance.Platforms[index] != null)
                    {
                        // Any hit on a listed platform releases the body to the physics simulation
                        // and makes its geom solid instead of a sensor.
                        this.Body.IsStatic = false;
                        this.Geom.IsSensor = false;
                    }
                }
            }
            // While nothing has been found below, the object sways like the other swaying
            // variants.
            if (this.Body.IsStatic)
            {
                swaysSideways = true;
            }
        }
        // The sway moves 1.25 units per update and reverses 15 units either side of
        // HomePosition.X, so one 30-unit sweep takes about 24 updates; Direction 0 moves left.
        if (swaysSideways && this.IsEnabled())
        {
            if (this.Direction == 0)
            {
                this.Body.Position -= new Vector2(1.25f, 0f);
            }
            else
            {
                this.Body.Position += new Vector2(1.25f, 0f);
            }
            if (this.Body.Position.X - this.HomePosition.X >= 15f)
            {
                this.Direction = 0;
            }
            else if (this.Body.Position.X - this.HomePosition.X <= -15f)
            {
                this.Direction = 1;
            }
        }
    }
    /// <summary>
    /// Rebuilds the object in place so one instance can be reused with a new id, variant and
    /// position; the old body and geom are disposed before anything new is created.
    /// </summary>
    public void Reset(int Id, ContentManager Content, string Type, Vector2 Position)
    {
        if (this.Body != null)
        {
            this.Body.Dispose();
        }
        if (this.Geom != null)
        {
            this.Geom.Dispose();
        }
        this.Body = null;
        this.Geom = null;
        // MaxHits is set only by the branches that need it, so other variants keep the value from
        // their previous use, or the field's initial value of 1.
        this.HitsRemaining = 1;
        this.Id = Id;
        this.IsRemoved = false;
        this.HasBounced = false;
        this.BounceCount = 0;
        this.FrameIndex = 0;
        this.IsActive = true;
        this.Moves = false;
        this.SetEnabled(true);
        this.Variant = Type;
        // Five slots cover the largest texture set that any branch loads; FrameIndex must stay
        // below the number of slots actually filled.
        this.Textures = new Texture2D[5];
        // The loop lets an unknown key be replaced with the default key and dispatched again; each
        // matching branch ends at the break, and the default key has its own branch, so at most
        // two passes run.
        for (;;)
        {
            string key = this.Variant;
            if (key == StringTable.Get(351363515))
            {
                this.Textures[0] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351363515)));
                this.HitWidth = 31f;
                this.HitHeight = 47f;
                this.SpriteWidth = this.Textures[0].Width;
                this.SpriteHeight = this.Textures[0].Height;
            }
            else if (key == StringTable.Get(351359606))
            {
                this.Textures[0] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(GameplayScreen.ThemeVariantName(StringTable.Get(351359606))));
                this.HitWidth = 33f;
                this.HitHeight = 21f;
                this.SpriteWidth = this.Textures[0].Width;
                this.SpriteHeight = this.Textures[0].Height;
            }
            else if (key == StringTable.Get(351359588))
            {
                // The random start direction is 0 or 1, and the caller's X is replaced by a value
                // from 80 to 239; Position is a struct parameter, so only this object's placement
                // changes.
                this.Direction = GameplayScreen.Rng.Next(2);
                Position.X = GameplayScreen.Rng.Next(80, 240);
                this.Textures[0] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(GameplayScreen.ThemeVariantName(StringTable.Get(351359588))));
                this.HitWidth = 29f;
                this.HitHeight = 37f;
                this.SpriteWidth = this.Textures[0].Width;
                this.SpriteHeight = this.Textures[0].Height;
            }
            else if (key == StringTable.Get(351359581))
            {
                // Under the WorldCup theme the texture name adds Bootstrap.Country, and the hit
                // box is 60% by 80% of the texture size with one hit; otherwise the box is fixed
                // at 51 by 44 with two hits.
                if (Bootstrap.GetTheme() == Themes.WorldCup)
                {
                    this.Textures[0] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(GameplayScreen.ThemeVariantName(string.Concat(StringTable.Get(351363364), Bootstrap.Country))));
                    this.HitWidth = this.Textures[0].Width * 0.6f;
                    this.HitHeight = this.Textures[0].Height * 0.8f;
                    this.SpriteWidth = this.Textures[0].Width;
                    this.SpriteHeight = this.Textures[0].Height;
                    this.HitsRemaining = 1;
                    this.MaxHits = 1;
                }
                else
                {
                    this.Textures[0] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(GameplayScreen.ThemeVariantName(StringTable.Get(351359581))));
                    this.HitWidth = 51f;
                    this.HitHeight = 44f;
                    this.SpriteWidth = this.Textures[0].Width;
                    this.SpriteHeight = this.Textures[0].Height;
                    this.HitsRemaining = 2;
                    this.MaxHits = 2;
                }
                // This body has mass 0.1 rather than 1, and unlike the shared fallback its geom is
                // solid rather than a sensor.
                this.Body = BodyFactory.Instance.CreateRectangleBody(this.SpriteWidth, this.SpriteHeight, 0.1f);
                this.Body.Position = Position;
                this.Body.IsStatic = true;
                this.Body.RotationalDragCoefficient = 0f;
                this.Geom = GeomFactory.Instance.CreateRectangleGeom(this.Body, this.HitWidth, this.HitHeight, Vector2.Zero, 0f);
                this.Geom.FrictionCoefficient = 0f;
                this.Geom.CollisionGroup = 4;
                this.Geom.Tag = this.Id;
                Bootstrap.Physics.Add(this.Body);
            }
            else if (key == StringTable.Get(351363414) || key == StringTable.Get(351363435) || key == StringTable.Get(351363424) || key == StringTable.Get(351363445) || key == StringTable.Get(351363338))
            {
                // All five keys in this group load the same five textures, so the Draw frame comes
                // only from FrameIndex.
                this.Textures[0] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351363414)));
                this.Textures[1] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351363435)));
                this.Textures[2] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351363424)));
                this.Textures[3] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351363445)));
                this.Textures[4] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351363338)));
                this.HitWidth = 60f;
                this.HitHeight = 39f;
                this.SpriteWidth = this.Textures[0].Width;
                this.SpriteHeight = this.Textures[0].Height;
            }
            else if (key == StringTable.Get(351359768))
            {
                // A thousand hits keeps this variant in place through any realistic number of
                // group-6 hits.
                this.HitsRemaining = 1000;
                this.MaxHits = 1000;
                this.Textures[0] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351359768)));
                this.HitWidth = 73f;
                this.HitHeight = 67f;
                this.SpriteWidth = 83f;
                this.SpriteHeight = 122f;
                // The body and the sensor geom are both circles of radius 25, while the sprite
                // size is set to 83 by 122.
                this.Body = BodyFactory.Instance.CreateCircleBody(25f, 1f);
                this.Body.Position = Position;
                this.Body.IsStatic = true;
                this.Body.RotationalDragCoefficient = 0f;
                Bootstrap.Physics.Add(this.Body);
                this.Geom = GeomFactory.Instance.CreateCircleGeom(this.Body, 25f, 10, 0f);
                this.Geom.FrictionCoefficient = 0f;
                this.Geom.CollisionGroup = 4;
                this.Geom.Tag = this.Id;
                this.Geom.IsSensor = true;
            }
            else if (key == StringTable.Get(351359599))
            {
                this.HitsRemaining = 2;
                this.MaxHits = 2;
                this.Textures[0] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(GameplayScreen.ThemeVariantName(StringTable.Get(351359599))));
                this.HitWidth = 56f;
                this.HitHeight = 43f;
                this.SpriteWidth = 82f;
                this.SpriteHeight = 53f;
            }
            else if (key == StringTable.Get(351359758) || key == StringTable.Get(351359747))
            {
                this.Textures[0] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351359758)));
                this.Textures[1] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351359747)));
                this.HitWidth = 57f;
                this.HitHeight = 111f;
                this.SpriteWidth = 83f;
                this.SpriteHeight = 122f;
                this.Body = BodyFactory.Instance.CreateRectangleBody(this.SpriteWidth, this.SpriteHeight, 1f);
                this.Body.Position = Position;
                this.Body.IsStatic = true;
                this.Body.RotationalDragCoefficient = 0f;
                Bootstrap.Physics.Add(this.Body);
                // The geom is offset 10 units up from the body's centre and is a sensor, so
                // contacts are reported but not resolved physically.
                this.Geom = GeomFactory.Instance.CreateRectangleGeom(this.Body, this.HitWidth, this.HitHeight, new Vector2(0f, -10f), 0f);
                this.Geom.FrictionCoefficient = 0f;
                this.Geom.CollisionGroup = 4;
                this.Geom.Tag = this.Id;
                this.Geom.IsSensor = true;
            }
            else if (key == StringTable.Get(351363359))
            {
                // Six hits and four textures; the texture keys differ from the variant key itself.
                this.HitsRemaining = 6;
                this.MaxHits = 6;
                this.Textures[0] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351363381)));
                this.Textures[1] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351363273)));
                this.Textures[2] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351363293)));
                this.Textures[3] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351363281)));
                this.HitWidth = 60f;
                this.HitHeight = 87f;
                this.SpriteWidth = 37f;
                this.SpriteHeight = 75f;
            }
            else if (key == StringTable.Get(351363348))
            {
                // This branch creates a body but no geom, so the fallback below is skipped, Geom
                // stays null and AddToWorld does nothing.
                this.Textures[0] = Bootstrap.LoadContent<Texture2D>(Content, GameplayScreen.ResolveAssetPath(StringTable.Get(351363348)));
                this.HitWidth = 176f;
                this.HitHeight = 58f;
                this.SpriteWidth = 176f;
                this.SpriteHeight = 58f;
                this.Body = BodyFactory.Instance.CreateRectangleBody(this.SpriteWidth, this.SpriteHeight, 1f);
                this.Body.Position = Position;
                this.Body.IsStatic = true;
                this.Body.RotationalDragCoefficient = 0f;
                Bootstrap.Physics.Add(this.Body);
            }
            else
            {
                this.Variant = StringTable.Get(351359606);
                continue;
            }
            break;
        }
        this.HalfWidth = this.SpriteWidth / 2f;
        this.HalfHeight = this.SpriteHeight / 2f;
        // Builds the body for branches that made none, then reuses a registered template geom
        // keyed by a fixed prefix plus HitWidth and HitHeight as text; for example, 33 and 21 give
        // the prefix followed by 3321.
        if (this.Body == null)
        {
            this.Body = BodyFactory.Instance.CreateRectangleBody(this.SpriteWidth, this.SpriteHeight, 1f);
            this.Body.Position = Position;
            this.Body.IsStatic = true;
            this.Body.RotationalDragCoefficient = 0f;
            Bootstrap.Physics.Add(this.Body);
            this.Geom = GeomRegistry.FindGeom(StringTable.Get(351363301) + this.HitWidth.ToString() + this.HitHeight.ToString());
            // With no live template, a sensor rectangle is built on this body and registered as
            // the template for that size; otherwise CreateGeom builds a geom for this body from
            // the template.
            if (this.Geom == null || this.Geom.IsDisposed)
            {
                this.Geom = GeomFactory.Instance.CreateRectangleGeom(this.Body, this.HitWidth, this.HitHeight, Vector2.Zero, 0f);
                this.Geom.FrictionCoefficient = 0f;
                this.Geom.CollisionGroup = 4;
                this.Geom.IsSensor = true;
                GeomRegistry.RemoveGeom(StringTable.Get(351363301) + this.HitWidth.ToString() + this.HitHeight.ToString());
                GeomRegistry.AddGeom(StringTable.Get(351363301) + this.HitWidth.ToString() + this.HitHeight.ToString(), this.Geom);
            }
            else
            {
                this.Geom = GeomFactory.Instance.CreateGeom(this.Body, this.Geom);
            }
            this.Geom.Tag = this.Id;
        }
        // HomePosition anchors the orbit and sway motion, and Bounds starts at the body position
        // with the sprite's size.
        this.HomePosition = this.Body.Position;
        this.Bounds = new Rectangle((int)this.Body.Position.X, (int)this.Body.Position.Y, (int)this.SpriteWidth, (int)this.SpriteHeight);
    }
    /// <summary>
    /// Draws the current frame centred on Position, since the origin is half the texture size,
    /// mirrored by spriteEffects.
    /// </summary>
    public void Draw(SpriteBatch spriteBatch, Vector2 Position)
    {
        Color tint = Color.White;
        if (this.Variant == StringTable.Get(351363359) || this.Variant == StringTable.Get(351359599) || this.Variant == StringTable.Get(351359581))
        {
            // The red overlay's alpha grows with damage and uses integer division: MaxHits 6 with
            // 4 hits left gives 42 × 2 = 84, and MaxHits 2 with 1 left gives 127.
            tint = new Color((byte)255, (byte)0, (byte)0, (byte)(255 / this.MaxHits * (this.MaxHits - this.HitsRemaining)));
        }
        spriteBatch.Draw(this.Textures[this.FrameIndex], Position, new Rectangle(0, 0, this.Textures[this.FrameIndex].Width, this.Textures[this.FrameIndex].Height), Color.White, 0f, new Vector2(this.Textures[this.FrameIndex].Width / 2, this.Textures[this.FrameIndex].Height / 2), 1f, this.spriteEffects, 0f);
        // The overlay is a second pass drawn only for the three tinted variants; at full health
        // its alpha is 0.
        if (tint != Color.White)
        {
            spriteBatch.Draw(this.Textures[this.FrameIndex], Position, new Rectangle(0, 0, this.Textures[this.FrameIndex].Width, this.Textures[this.FrameIndex].Height), tint, 0f, new Vector2(this.Textures[this.FrameIndex].Width / 2, this.Textures[this.FrameIndex].Height / 2), 1f, this.spriteEffects, 0f);
        }
    }
    /// <summary>
    /// Adds the geom to the physics world, which Reset does not do, so the object starts colliding
    /// only after this call.
    /// </summary>
    public void AddToWorld()
    {
        if (this.Geom != null)
        {
            Bootstrap.Physics.Add(this.Geom);
        }
    }
    /// <summary>
    /// Disables the object, takes its body and geom out of the physics world and disposes them;
    /// IsRemoved is set last.
    /// </summary>
    public void Remove()
    {
        this.FrameIndex = 0;
        this.SetEnabled(false);
        this.IsActive = false;
        if (this.Body != null)
        {
            Bootstrap.Physics.Remove(this.Body);
            this.Body.Dispose();
        }
        if (this.Geom != null)
        {
            Bootstrap.Physics.Remove(this.Geom);
            this.Geom.Dispose();
        }
        this.IsRemoved = true;
    }
    /// <summary>
    /// Knocks the object loose: it stops being enabled, turns dynamic with mass 1 after its pending
    /// forces are cleared, and gets a +500 Y impulse.
    /// </summary>
    public void Bounce()
    {
        this.SetEnabled(false);
        this.Body.IsStatic = false;
        this.Body.ClearForce();
        this.Body.ClearImpulse();
        this.Body.ClearTorque();
        this.Body.Mass = 1f;
        this.Body.ApplyImpulse(new Vector2(0f, 500f));
    }
    /// <summary>
    /// Every path returns false, which in Farseer's collision callback means this contact gets no
    /// physical response; all effects are applied by hand.
    /// </summary>
    public bool OnCollision(FarseerGames.FarseerPhysics.Collisions.Geom Me, FarseerGames.FarseerPhysics.Collisions.Geom it, FarseerGames.FarseerPhysics.Collisions.ContactList collisionList)
    {
        if (it.CollisionGroup == 2 || it.CollisionGroup == 1)
        {
            // Groups 1 and 2 are handled while the avatar is alive, or for the variant keys
            // checked here, and only while this object is enabled.
            if ((!GameplayScreen.Instance.Avatar.IsDead() || this.Variant == StringTable.Get(351359768) || this.Variant.Contains(StringTable.Get(351363319))) && this.IsEnabled())
            {
                if (!GameplayScreen.Instance.Avatar.IsFlying())
                {
                    return this.HandleContact(Me, it, collisionList);
                }
                // A flying avatar removes anything it touches except the one variant excluded
                // here.
                if (this.Variant != StringTable.Get(351359768))
                {
                    this.Remove();
                }
            }
        }
        else if (it.CollisionGroup == 7)
        {
            // A group-7 contact knocks the object loose only when SpringShoes is active, its
            // Bounce returns true, and the variant is not the excluded one.
            if (GameplayScreen.Instance.SpringShoes.IsActive && this.Variant != StringTable.Get(351359768) && GameplayScreen.Instance.SpringShoes.Bounce())
            {
                this.Bounce();
            }
        }
        else if (it.CollisionGroup == 5)
        {
            if (this.Variant == StringTable.Get(351359581) || this.Variant == StringTable.Get(351359581))
            {
                GameplayScreen.Instance.Avatar.LastGameTime();
                // A 0.5-second cooldown on LastShotTime limits the upward -21 kick on this
                // object's own geom to one per half second.
                if (GameplayScreen.Instance.elapsedTime - this.LastShotTime > 0.5f)
                {
                    this.LastShotTime = GameplayScreen.Instance.elapsedTime;
                    this.ApplyJump(Me, new Vector2(0f, -21f));
                }
            }
        }
        else if (it.CollisionGroup == 6)
        {
            // Each group-6 hit costs one hit point, and its Tag indexes
            // GameplayScreen.Instance.Cannons so the projectile can be removed if it is not
            // already disposed.
            this.HitsRemaining--;
            int index = (int)it.Tag;
            if (GameplayScreen.Instance.Cannons[index] != null && !GameplayScreen.Instance.Cannons[index].GetGeom().IsDisposed)
            {
                GameplayScreen.Instance.Cannons[index].Remove();
            }
            // Variants whose key contains this substring count as UFOShot; others, except the one
            // excluded variant, count as MonstersShot and play a theme-dependent sound; both are
            // removed at zero hits.
            if (this.Variant.Contains(StringTable.Get(351363319)))
            {
                Settings.Default.UFOShot += 1L;
                AudioManager.PlaySound(this.content, StringTable.Get(351363213));
                if (this.HitsRemaining <= 0)
                {
                    this.Remove();
                }
            }
            else if (this.Variant != StringTable.Get(351359768))
            {
                switch (Bootstrap.GetTheme())
                {
                case Themes.Bunny:
                case Themes.Ooga:
                    AudioManager.PlaySound(this.content, StringTable.Get(351363200));
                    break;
                case Themes.Snow:
                    AudioManager.PlaySound(this.content, StringTable.Get(351363244));
                    break;
                default:
                    AudioManager.PlaySound(this.content, StringTable.Get(351363251));
                    break;
                }
                Settings.Default.MonstersShot += 1L;
                if (this.HitsRemaining <= 0)
                {
                    this.Remove();
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Resolves a contact with a non-flying avatar; it always returns false, and which branch runs
    /// depends on the variant and on the vertical velocity of the other body.
    /// </summary>
    private bool HandleContact(FarseerGames.FarseerPhysics.Collisions.Geom Me, FarseerGames.FarseerPhysics.Collisions.Geom it, FarseerGames.FarseerPhysics.Collisions.ContactList collisionList)
    {
        if (this.Variant == StringTable.Get(351359758) || this.Variant == StringTable.Get(351359747))
        {
            // The && binds tighter than ||, so this reads (group 2 with a living avatar) or (group
            // 3 with SpringShoes active).
            if (it.CollisionGroup == 2 && !GameplayScreen.Instance.Avatar.IsDead() || it.CollisionGroup == 3 && GameplayScreen.Instance.SpringShoes.IsActive)
            {
                // A successful -1700 bounce counts UFOJumped and removes this object.
                if (this.TryBounce(Me, it, new Vector2(0f, -1700f)))
                {
                    AudioManager.PlaySound(this.content, StringTable.Get(351363213));
                    Settings.Default.UFOJumped += 1L;
                    this.Remove();
                }
            }
            else if (GameplayScreen.Instance.Avatar.IsVulnerable())
            {
                if (GameplayScreen.Instance.Avatar.Scale >= 1f)
                {
                    this.LastBounceTime = GameplayScreen.Instance.elapsedTime;
                }
                if (!GameplayScreen.Instance.Avatar.IsDead())
                {
                    AudioManager.PlaySound(this.content, StringTable.Get(351363137));
                }
                // Once the shrinking avatar is below scale 0.3 it is set to 0, and on the next
                // contact at exactly 0 the counter rises and the avatar is pushed 200 units down
                // with a 5000 impulse.
                if (GameplayScreen.Instance.Avatar.Scale < 0.3f)
                {
                    if (GameplayScreen.Instance.Avatar.Scale == 0f)
                    {
                        Settings.Default.TimesUFO += 1L;
                        GameplayScreen.Instance.Avatar.PhysicsBody().ApplyImpulse(new Vector2(0f, 5000f));
                        GameplayScreen.Instance.Avatar.PhysicsBody().Position += new Vector2(0f, 200f);
                    }
                    GameplayScreen.Instance.Avatar.Scale = 0f;
                }
                else
                {
                    // The rate is twice the frame time stored by Update, so at 60 fps the scale
                    // moves 5% of its gap to 0.25 per contact; from 1 it falls below 0.3 after
                    // about 53 contacts.
                    float elapsedGameTime = (float)this.gameTime.ElapsedGameTime.TotalSeconds * 2f;
                    GameplayScreen.Instance.Avatar.SetDead(true);
                    GameplayScreen.Instance.Avatar.Scale = Vector2.Lerp(new Vector2(GameplayScreen.Instance.Avatar.Scale), new Vector2(0.25f), elapsedGameTime * 1.5f).X;
                    // Velocity and position both pull the avatar toward a point 45 units above
                    // this body.
                    GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity = this.Body.Position - Vector2.Lerp(GameplayScreen.Instance.Avatar.PhysicsBody().Position, this.Body.Position - new Vector2(0f, 45f), elapsedGameTime);
                    GameplayScreen.Instance.Avatar.PhysicsBody().Position = Vector2.Lerp(GameplayScreen.Instance.Avatar.PhysicsBody().Position, this.Body.Position - new Vector2(0f, 45f), elapsedGameTime);
                }
            }
        }
        else if (this.Variant == StringTable.Get(351359768))
        {
            if (GameplayScreen.Instance.Avatar.IsVulnerable())
            {
                if (GameplayScreen.Instance.Avatar.Scale < 0.3f)
                {
                    if (GameplayScreen.Instance.Avatar.Scale == 0f)
                    {
                        Settings.Default.TimesHole += 1L;
                        GameplayScreen.Instance.Avatar.PhysicsBody().ApplyImpulse(new Vector2(0f, 5000f));
                        GameplayScreen.Instance.Avatar.PhysicsBody().Position += new Vector2(0f, 200f);
                    }
                    GameplayScreen.Instance.Avatar.Scale = 0f;
                }
                else
                {
                    if (!GameplayScreen.Instance.Avatar.IsDead())
                    {
                        AudioManager.PlaySound(this.content, StringTable.Get(351363155));
                    }
                    GameplayScreen.Instance.Avatar.SetDead(true);
                    // Here the scale drops a fixed 0.015 per contact, so from 1 it takes 47
                    // contacts to fall below 0.3, while the avatar spins 0.1 per contact and is
                    // pulled toward the body centre.
                    GameplayScreen.Instance.Avatar.Scale -= 0.015f;
                    GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity = this.Body.Position - Vector2.Lerp(GameplayScreen.Instance.Avatar.PhysicsBody().Position, this.Body.Position, (float)this.gameTime.ElapsedGameTime.TotalSeconds * 4f);
                    GameplayScreen.Instance.Avatar.PhysicsBody().Rotation += 0.1f;
                    GameplayScreen.Instance.Avatar.PhysicsBody().Position = Vector2.Lerp(GameplayScreen.Instance.Avatar.PhysicsBody().Position, this.Body.Position, (float)this.gameTime.ElapsedGameTime.TotalSeconds * 4f);
                }
            }
        }
        else if (it.Body.LinearVelocity.Y < 0f)
        {
            if (!GameplayScreen.Instance.Avatar.IsVulnerable())
            {
                return false;
            }
            if (!GameplayScreen.Instance.Avatar.IsDead())
            {
                AudioManager.PlaySound(this.content, StringTable.Get(351363171));
                Settings.Default.TimesKilled += 1L;
                GameplayScreen.Instance.Avatar.SetDead(true);
                GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity = new Vector2(GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.X, 0f);
                this.Body.ApplyImpulse(new Vector2(0f, -10f));
            }
        }
        else if (this.TryBounce(GameplayScreen.Instance.Avatar.CircleGeom(), it, new Vector2(0f, -1100f)))
        {
            AudioManager.PlaySound(this.content, StringTable.Get(351363184));
            Settings.Default.MonstersJumped += 1L;
            this.Bounce();
        }
        return false;
    }
    /// <summary>
    /// Requires a living avatar, an enabled object, a group-2 geom and a vertical velocity of zero
    /// or more, plus 0.5 seconds since the avatar's last jump; on success it records the bounce and
    /// the jump height and applies the jump.
    /// </summary>
    public bool TryBounce(FarseerGames.FarseerPhysics.Collisions.Geom Me, FarseerGames.FarseerPhysics.Collisions.Geom it, Vector2 Speed)
    {
        if (!GameplayScreen.Instance.Avatar.IsDead() && this.IsEnabled() && it.CollisionGroup == 2 && it.Body.LinearVelocity.Y >= 0f)
        {
            GameplayScreen.Instance.Avatar.LastGameTime();
            if (GameplayScreen.Instance.elapsedTime - GameplayScreen.Instance.Avatar.LastJumpTime() > 0.5f)
            {
                this.LastBounceTime = GameplayScreen.Instance.elapsedTime;
                this.BounceCount++;
                this.HasBounced = true;
                GameplayScreen.Instance.Avatar.SetLastJumpTime(GameplayScreen.Instance.elapsedTime);
                this.ApplyJump(it, Speed);
                GameplayScreen.Instance.lastJumpHeight = GameplayScreen.Instance.currentHeight;
                GameplayScreen.Instance.jumpCount++;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Cancels the current vertical momentum before adding the impulse, so the new Y velocity is
    /// impulse.Y / mass whatever it was before; for example, mass 1 falling at 300 gets -1400 and
    /// ends at -1100, and X velocity is unchanged.
    /// </summary>
    public void ApplyJump(FarseerGames.FarseerPhysics.Collisions.Geom geom, Vector2 impulse)
    {
        geom.Body.ClearForce();
        geom.Body.ApplyImpulse(new Vector2(0f, impulse.Y - geom.Body.Mass * geom.Body.LinearVelocity.Y));
    }
    /// <summary>
    /// Traces a figure-eight for 0 to 1: the first half runs a full circle centred at (-42, 0), and
    /// the second half runs one centred at (42, 0), both starting at the origin so the path is
    /// continuous.
    /// </summary>
    private Vector2 GetOrbitOffset(float SecondNormalized)
    {
        Vector2 offset = Vector2.Zero;
        if (SecondNormalized <= 0.5f)
        {
            float angle = SecondNormalized * 3.14159274f * 4f;
            offset.X = -42f + (float)(Math.Cos(angle) * 42.0);
            offset.Y = (float)Math.Sin(angle) * 42f;
        }
        else
        {
            float angle = (float)((SecondNormalized - 0.5f) * 12.566370614359172);
            offset.X = 42f - (float)(Math.Cos(angle) * 42.0);
            offset.Y = (float)Math.Sin(angle) * 42f;
        }
        // The quarter scale gives circles of radius 10.5.
        offset /= 4f;
        return offset;
    }
    public int Id;
    private ContentManager content;
    /// <summary>
    /// Bounds is set in Reset and read by the horizontal patrol.
    /// </summary>
    public Rectangle Bounds;
    public Texture2D[] Textures;
    public int FrameIndex;
    public string Variant;
    public FarseerGames.FarseerPhysics.Dynamics.Body Body;
    public FarseerGames.FarseerPhysics.Collisions.Geom Geom;
    /// <summary>
    /// HitsRemaining and MaxHits drive removal on group-6 hits and the alpha of the damage overlay.
    /// </summary>
    public int HitsRemaining = 1;
    public int MaxHits = 1;
    public float HitWidth;
    public float HitHeight;
    public float SpriteWidth;
    public float SpriteHeight;
    public float HalfWidth;
    public float HalfHeight;
    public bool Moves;
    public bool IsActive;
    public bool IsRemoved;
    public bool HasBounced;
    public int BounceCount;
    /// <summary>
    /// LastShotTime is compared against GameplayScreen.Instance.elapsedTime for the 0.5-second
    /// group-5 cooldown.
    /// </summary>
    public float LastBounceTime;
    public float LastShotTime;
    private SpriteEffects spriteEffects;
    /// <summary>
    /// HomePosition is the body position captured at the end of Reset.
    /// </summary>
    public Vector2 HomePosition;
    public int Direction;
    public float Phase;
    /// <summary>
    /// The initial empty GameTime keeps HandleContact's lerp rates at zero until Update has stored
    /// a real frame time.
    /// </summary>
    private GameTime gameTime = new GameTime();
    private bool enabled;
}
