using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using Doodle_Jump_PC;

/// <summary>
/// The player: one physics body carrying a circle geom and a foot geom, plus sprite choice, flame
/// animation and shooting.
/// </summary>
public sealed class Doodler
{
    #region Fields
    public int FrameDelay, FrameIndex;
    public float TargetRotation;
    public Vector2 DrawPosition;

    public bool IsVisible = true;
    public bool IsRotated;
    private bool dead;

    private Body physicsBody;
    private float width;
    private float height;
    private float originX;
    private float originY;

    private Geom circleGeom;
    private Geom footGeom;

    private Texture2D normalDoodle;
    private Texture2D normalHatDoodle;
    private Texture2D superDoodle;
    private Texture2D superHatDoodle;
    private Texture2D jetPackOff;
    private Texture2D backPack;
    private Texture2D[] flame;

    private float shootAngle;
    private float lastJumpTime;
    private GameTime lastGameTime;

    //ColorDoodler
    Color drawColor = Color.White;
    /// <summary>
    /// -100 keeps the first frames out of the 0.75 s shooting pose.
    /// </summary>
    public float LastShotTime = -100;
    public float Scale = 1;
    public bool IsControllable = true;
    public float SpeedScale = 1;
    #endregion

    #region Constructor
    public Doodler(Vector2 position, ContentManager content)
    {
        SetDead(false);
        SetLastJumpTime(0);
        LastShotTime = -100;
        // Three flame frames. The dead-state animation indexes into this array.
        SetFlameTextures(new Texture2D[3]);
        FlameTextures()[0] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("normalFlame/flame1"));
        FlameTextures()[1] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("normalFlame/flame2"));
        FlameTextures()[2] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("normalFlame/flame3"));

        LoadTextures(content);

        // Body size and origin come from the normal texture, so LoadTextures must run first. The
        // origin uses integer halves; a 29-pixel width gives 14.
        SetWidth(NormalDoodleTexture().Width);
        SetHeight(NormalDoodleTexture().Height);

        SetOriginX(NormalDoodleTexture().Width / 2);
        SetOriginY(NormalDoodleTexture().Height / 2);

        SetPhysicsBody(BodyFactory.Instance.CreateRectangleBody(Width(), Height(), 2f));
        this.physicsBody.Position = position;
        this.physicsBody.IsStatic = false;
        this.physicsBody.Rotation = TargetRotation;

        // A circle of radius 14.5, and a 24 x 4 foot rectangle offset by OriginY to sit at the
        // sprite's bottom edge.
        SetCircleGeom(GeomFactory.Instance.CreateCircleGeom(this.physicsBody, 14.5f, 15, Vector2.Zero, 0));
        SetFootGeom(GeomFactory.Instance.CreateRectangleGeom(this.physicsBody, 24, 4, new Vector2(0, OriginY()), 0));
        // Zero friction on both geoms keeps contacts from dragging sideways.
        CircleGeom().FrictionCoefficient = 0;
        FootGeom().FrictionCoefficient = 0;
        this.physicsBody.RotationalDragCoefficient = 0;
        CircleGeom().CollisionGroup = 1;
        FootGeom().CollisionGroup = 2;
        // Bootstrap.Physics must exist when a Doodler is built. The body and both geoms are added
        // to it here.
        Bootstrap.Physics.Add(this.physicsBody);
        Bootstrap.Physics.Add(CircleGeom());
        Bootstrap.Physics.Add(FootGeom());

    }
    #endregion

    #region Properties
    public bool IsDead()
    {
        return dead;
    }

    public void SetDead(bool value)
    {
        dead = value;
    }

    public Body PhysicsBody()
    {
        return this.physicsBody;
    }

    public void SetPhysicsBody(Body value)
    {
        physicsBody = value;
    }

    public float Width()
    {
        return this.width;
    }

    public void SetWidth(float value)
    {
        width = value;
    }

    public float Height()
    {
        return this.height;
    }

    public void SetHeight(float value)
    {
        height = value;
    }

    public float OriginX()
    {
        return this.originX;
    }

    public void SetOriginX(float value)
    {
        originX = value;
    }

    public float OriginY()
    {
        return this.originY;
    }

    public void SetOriginY(float value)
    {
        originY = value;
    }

    public Geom CircleGeom()
    {
        return this.circleGeom;
    }

    public void SetCircleGeom(Geom value)
    {
        this.circleGeom = value;
    }

    public Geom FootGeom()
    {
        return this.footGeom;
    }

    public void SetFootGeom(Geom value)
    {
        this.footGeom = value;
    }

    public Texture2D JetPackOffTexture()
    {
        return this.jetPackOff;
    }

    public void SetJetPackOffTexture(Texture2D value)
    {
        jetPackOff = value;
    }

    public Texture2D SuperDoodleTexture()
    {
        return this.superDoodle;
    }

    public void SetSuperDoodleTexture(Texture2D value)
    {
        superDoodle = value;
    }

    public Texture2D SuperHatDoodleTexture()
    {
        return this.superHatDoodle;
    }

    public void SetSuperHatDoodleTexture(Texture2D value)
    {
        superHatDoodle = value;
    }

    public Texture2D NormalDoodleTexture()
    {
        return this.normalDoodle;
    }

    public void SetNormalDoodleTexture(Texture2D value)
    {
        normalDoodle = value;
    }

    public Texture2D NormalHatDoodleTexture()
    {
        return this.normalHatDoodle;
    }

    public void SetNormalHatDoodleTexture(Texture2D value)
    {
        normalHatDoodle = value;
    }

    public Texture2D BackPackTexture()
    {
        return this.backPack;
    }

    public void SetBackPackTexture(Texture2D value)
    {
        backPack = value;
    }

    public Texture2D[] FlameTextures()
    {
        return this.flame;
    }

    public void SetFlameTextures(Texture2D[] value)
    {
        flame = value;
    }

    #region Jump and Shot Helper
    public float LastJumpTime()
    {
        return lastJumpTime;
    }

    public void SetLastJumpTime(float value)
    {
        lastJumpTime = value;
    }

    public float ShootAngle()
    {
        return shootAngle;
    }

    public void SetShootAngle(float value)
    {
        shootAngle = value;
    }

    public GameTime LastGameTime()
    {
        return lastGameTime;
    }

    public void SetLastGameTime(GameTime value)
    {
        lastGameTime = value;
    }
    #endregion

    #endregion

    #region Load Method
    public void LoadTextures(ContentManager assets)
    {
        this.normalDoodle = Bootstrap.LoadContent<Texture2D>(assets, GameplayScreen.ResolveAssetPath("klmrDoodle/NormalDoodle/right"));
        this.normalHatDoodle = Bootstrap.LoadContent<Texture2D>(assets, GameplayScreen.ResolveAssetPath("klmrDoodle/NormalDoodle/rightHat"));
        this.superDoodle = Bootstrap.LoadContent<Texture2D>(assets, GameplayScreen.ResolveAssetPath("klmrDoodle/SuperDoodle/NormalSuperDoodle/sup_er_K_copy"));
        this.superHatDoodle = Bootstrap.LoadContent<Texture2D>(assets, GameplayScreen.ResolveAssetPath("klmrDoodle/SuperDoodle/SuperHatDoodle/spRight"));
        this.jetPackOff = Bootstrap.LoadContent<Texture2D>(assets, GameplayScreen.ResolveAssetPath("jetpack/jetpack_off"));

        if (Bootstrap.GetTheme() == Themes.Ooga)
            backPack = Bootstrap.LoadContent<Texture2D>(assets, GameplayScreen.ResolveAssetPath("jetpack/jetpack29"));
    }
    #endregion

    #region Math helper
    /// <summary>
    /// Moves from `to` toward `from` by the fraction lerpV, the short way round the circle.
    /// Example: to = 0.1 and from = 6.2 give a difference of 6.1 &gt; π, so the result decreases
    /// through zero instead of sweeping up to 6.2.
    /// </summary>
    public static float LerpAngle(float to, float from, float lerpV)
    {
        var difference = from - to;

        if (difference > MathHelper.Pi)
            return MathHelper.WrapAngle(to - (MathHelper.TwoPi - difference) * lerpV);

        if (difference < -MathHelper.Pi)
            return MathHelper.WrapAngle(to + (MathHelper.TwoPi + difference) * lerpV);

        return to + difference * lerpV;
    }

    public bool IsFlying()
    {
        // Flying means the jetpack, the propeller hat or the rocket is active.
        return GameplayScreen.Instance.Jetpack.IsFlying || GameplayScreen.Instance.PropellerHat.IsFlying || GameplayScreen.Instance.Rocket.isActive;
    }

    public bool IsVulnerable()
    {
        // Vulnerable only while not flying and with no shield running.
        return !GameplayScreen.Instance.Jetpack.IsFlying && !GameplayScreen.Instance.PropellerHat.IsFlying && !GameplayScreen.Instance.Rocket.isActive && !GameplayScreen.Instance.Shield.IsRunning;
    }
    #endregion

    #region Update method
    public void Update(GameTime elapsed)
    {
        // The step is 3 × frame seconds, about 0.05 at 60 fps, so the rotation eases toward
        // TargetRotation. It does not wrap around like LerpAngle.
        float lerp = (float)elapsed.ElapsedGameTime.TotalSeconds * 3f;
        physicsBody.Rotation = Vector2.Lerp(new Vector2(physicsBody.Rotation, 0), new Vector2(TargetRotation, 0), lerp).X;

        // A live doodler falls at no more than 520 px/s, a dead one at no more than 600. A dead
        // one between 520 and 600 is left as is.
        if (physicsBody.LinearVelocity.Y > 520)
        {
            if (!IsDead())
                physicsBody.LinearVelocity.Y = 520;
            else if (physicsBody.LinearVelocity.Y > 600)
                physicsBody.LinearVelocity.Y = 600;
        }

        // Horizontal speed is held within ±700 px/s.
        if (physicsBody.LinearVelocity.X > 700)
        {
            physicsBody.LinearVelocity.X = 700;
        }
        else
            if (physicsBody.LinearVelocity.X < -700)
            {
                physicsBody.LinearVelocity.X = -700;
            }

        // Passing a quarter of the texture width beyond the left edge moves the body to x = 319,
        // and beyond the right edge to x = 1. The mouse edge flags are cleared on each wrap.
        if (physicsBody.Position.X < -(NormalDoodleTexture().Width / 4))
        {
            physicsBody.Position = new Vector2(319, physicsBody.Position.Y);
            GameplayScreen.Instance.mouseLeftEdge = false;
            GameplayScreen.Instance.mouseRightEdge = false;
        }

        if (physicsBody.Position.X > 320 + (NormalDoodleTexture().Width / 4))
        {
            physicsBody.Position = new Vector2(1, physicsBody.Position.Y);
            GameplayScreen.Instance.mouseLeftEdge = false;
            GameplayScreen.Instance.mouseRightEdge = false;
        }
    }
    #endregion

    #region Draw
    public void Draw(SpriteBatch spriteBatch, GameTime elapsed)
    {
        DrawAt(spriteBatch, elapsed, new Vector2((int)(physicsBody.Position.X - OriginX()), (int)(physicsBody.Position.Y - OriginY())));
    }

    public void DrawAt(SpriteBatch spriteBatch, GameTime elapsed, Vector2 Position)
    {
        if (!IsVisible)
            return;

        SetLastGameTime(elapsed);
        DrawPosition = Position;

        #region Animation Helper
        // Counts as rotated unless the rotation is below 0.1 (negatives included) or within 0.1
        // under 2π.
        IsRotated = !(physicsBody.Rotation < 0.1) && !(MathHelper.TwoPi - physicsBody.Rotation < 0.1);
        #endregion

        #region Draw to View
        // Shows the normal sprites unless a shot was fired in the last 0.75 s. While dead, rotated
        // or flying, the normal sprites are always shown.
        if (GameplayScreen.Instance.elapsedTime - LastShotTime > 0.75f || IsDead() || IsRotated || IsFlying())
        {
            #region Draw the Normal and Super Doodler
            #region Facing - Right
            // Only positive X velocity faces right. Zero or negative velocity draws the sprite
            // flipped.
            if (physicsBody.LinearVelocity.X > 0)
            {
                #region Falling
                // +Y points down. Anything slower than 250 px/s upward uses the plain sprite, and
                // faster upward movement uses the hat sprite.
                if (physicsBody.LinearVelocity.Y > -250.0f)
                {
                    spriteBatch.Draw(
                        NormalDoodleTexture(),
                        Position,
                        null,
                        drawColor,
                        physicsBody.Rotation,
                        new Vector2(OriginX(), OriginY()),
                        Scale,
                        SpriteEffects.None,
                        0);
                }
                #endregion

                #region Jumping
                else
                {
                    spriteBatch.Draw(
                        NormalHatDoodleTexture(),
                        Position,
                        null,
                        drawColor,
                        physicsBody.Rotation,
                        new Vector2(OriginX(), OriginY()),
                        Scale,
                        SpriteEffects.None,
                        0);
                }
                #endregion
            }
            #endregion

            #region Facing - Left
            else
            {
                #region Falling
                if (physicsBody.LinearVelocity.Y > -250.0f)
                {
                    spriteBatch.Draw(
                        NormalDoodleTexture(),
                        Position,
                        null,
                        drawColor,
                        physicsBody.Rotation,
                        new Vector2(OriginX(), OriginY()),
                        Scale,
                        SpriteEffects.FlipHorizontally,
                        0);
                }
                #endregion

                #region Jumping
                else
                {
                    spriteBatch.Draw(
                        NormalHatDoodleTexture(),
                        Position,
                        null,
                        drawColor,
                        physicsBody.Rotation,
                        new Vector2(OriginX(), OriginY()),
                        Scale,
                        SpriteEffects.FlipHorizontally,
                        0);
                }
                #endregion
            }
            #endregion
            #endregion
        }
        else
        {
            #region Draw the Normal and Super Doodler while It's New Born Super Doodler
            #region Falling
            // The shooting pose is never flipped by direction.
            if (physicsBody.LinearVelocity.Y > -250.0f)
            {
                spriteBatch.Draw(
                    SuperHatDoodleTexture(),
                    Position,
                    null,
                    drawColor,
                    physicsBody.Rotation,
                    new Vector2(OriginX(), OriginY()),
                    Scale,
                    SpriteEffects.None,
                    0);
            }
            #endregion

            #region Jumping
            else
            {
                spriteBatch.Draw(
                    SuperDoodleTexture(),
                    Position,
                    null,
                    drawColor,
                    physicsBody.Rotation,
                    new Vector2(OriginX(), OriginY()),
                    Scale,
                    SpriteEffects.None,
                    0);
            }
            #endregion

            #region Ballon Drawer For Super Doodle
            // The jetpack-off texture is drawn one pixel lower, rotated by ShootAngle around its
            // own centre.
            spriteBatch.Draw(
                JetPackOffTexture(),
                new Rectangle(
                    (int)Position.X,
                    (int)(Position.Y + 1),
                    JetPackOffTexture().Width,
                    JetPackOffTexture().Height),
                null,
                drawColor,
                ShootAngle(),
                new Vector2(JetPackOffTexture().Width / 2, JetPackOffTexture().Height / 2),
                SpriteEffects.None,
                0);
            #endregion
            #endregion
        }
        #endregion

        #region Draw the Jetpack Top of the Doodler
        if (IsDead())
        {
            // Once dead, the normal texture is replaced by the backpack if one was loaded (only
            // under the Ooga theme). It stays replaced.
            if (BackPackTexture() != null)
                SetNormalDoodleTexture(BackPackTexture());
            if (FrameIndex > FlameTextures().Length)
            {
                FrameIndex = 0;
            }

            // The flame frame advances once every 5 Draw calls and wraps to 0, so its speed
            // follows the frame rate.
            FrameDelay--;

            if (FrameDelay <= 0)
            {
                FrameDelay = 5;
                FrameIndex++;
                if (FrameIndex >= FlameTextures().Length)
                {
                    FrameIndex = 0;
                }
            }
            spriteBatch.Draw(
                FlameTextures()[FrameIndex],
                Position + new Vector2(5, 0),
                null,
                Color.White,
                physicsBody.Rotation,
                new Vector2(OriginX(), OriginY()),
                Scale,
                SpriteEffects.None,
                0);
        }
        #endregion
    }
    #endregion

    #region Collision
    public bool ShouldIgnoreContact(Geom geom1, Geom geom2, ContactList contactList)
    {
        if (IsDead())
            return false;

        if (geom2.CollisionGroup == 3)
            return false;

        if (geom1.Body.LinearVelocity.Y < 1)
            return false;

        return false;
    }

    /// <summary>
    /// Only contact with group 4 kills the doodler and returns true. Every other contact, and any
    /// contact after death, returns false.
    /// </summary>
    public bool OnBoostContact(Geom geom1, Geom geom2, ContactList contactList)
    {
        if (IsDead())
            return false;

        if (geom2.CollisionGroup == 4) // jetpack
        {
            SetDead(true);
            return true; //continue simulating collision
        }

        if (geom2.CollisionGroup == 5)
        {
            return false;
        }

        return false;
    }
    #endregion

    #region AI (bool)
    public void Shoot(float Angle, GameTime elapsed, ContentManager content)
    {
        if (IsDead())
            return;

        if (IsFlying())
            return;

        const double radians = MathHelper.TwoPi;
        // Shooting needs an upright body: rotation below 0.1 (negatives included) or above 2π -
        // 0.1.
        if (physicsBody.Rotation >= 0.1 && radians - physicsBody.Rotation >= 0.1)
            return;

        #region AI Sounds Available
        // Next(0, 10) gives 0 to 9, so the first sound plays for 6 to 9 (40%) and the second for 0
        // to 5 (60%).
        if (GameplayScreen.Rng.Next(0, 10) > 5)
        {
            switch (Bootstrap.GetTheme())
            {
                case Themes.Snow:
                case Themes.Jungle:
                case Themes.Water:
                case Themes.Bunny:
                case Themes.Ooga:
                    AudioManager.PlaySound(content, "shoot");
                    break;
                default:
                    AudioManager.PlaySound(content, StringTable.Get(351357047));
                    break;
            }
        } 
        else
        {
            #region Then me murdered. sound effect.
            switch (Bootstrap.GetTheme())
            {
                case Themes.Snow:
                case Themes.Jungle:
                case Themes.Water:
                case Themes.Bunny:
                case Themes.Ooga:
                    AudioManager.PlaySound(content, "mummy");
                    break;
                default:
                    AudioManager.PlaySound(content, StringTable.Get(351356954));
                    break;
            }
            #endregion
        }
        #endregion

        #region Needed calc
        LastShotTime = GameplayScreen.Instance.elapsedTime;
        // Computed from the angle in degrees, so it must run before the conversion on the next
        // line. Example: 270 gives 0, and 180 gives -π/2.
        SetShootAngle((float)(-(270f - Angle) * Math.PI / 180));
        Angle = (float)(Angle * Math.PI / 180);

        // Cannons is a ring of slots. The cannon already in the slot is released before it is
        // overwritten, and the index wraps to 0, so the oldest shot is replaced.
        if (GameplayScreen.Instance.Cannons[GameplayScreen.Instance.cannonIndex] != null)
        {
            GameplayScreen.Instance.Cannons[GameplayScreen.Instance.cannonIndex].Release(GameplayScreen.Instance.cannonIndex);
        }

        // The cannon spawns at the body centre plus 20 times AngleToVector(Angle).
        Vector2 position = physicsBody.Position + GameplayScreen.AngleToVector(Angle) * new Vector2(20, 20);
        GameplayScreen.Instance.Cannons[GameplayScreen.Instance.cannonIndex] = new Cannon(GameplayScreen.Instance.cannonIndex, position, content, Angle);
        GameplayScreen.Instance.cannonIndex++;

        if (GameplayScreen.Instance.cannonIndex >= GameplayScreen.Instance.Cannons.Length)
        {
            GameplayScreen.Instance.cannonIndex = 0;
        }
        #endregion
    }
    #endregion
}
