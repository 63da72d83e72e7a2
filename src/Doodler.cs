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

public sealed class Doodler
{
    #region Fields
    public int FrameDelay, FrameIndex;
    public float TargetRotation;
    public Vector2 DrawPosition;

    public bool IsVisible = true;
    public bool IsRotated;
    private bool dead;

    private Body courseOfTheBody;
    private float width;
    private float height;
    private float originX;
    private float originY;

    private Geom feetcollider;
    private Geom bodycollider;

    private Texture2D normalDoodle;
    private Texture2D normalHatDoodle;
    private Texture2D superDoodle;
    private Texture2D superHatDoodle;
    private Texture2D jetPackOff;
    private Texture2D backPack;
    private Texture2D[] flame;

    private float bubbleRadius;
    private float lastJumpTime;
    private GameTime bubbleTime;

    //ColorDoodler
    Color drawColor = Color.White;
    public float LaunchHeight = -100;
    public float Scale = 1;
    public bool IsControllable = true;
    public float SpeedScale = 1;
    #endregion

    #region Constructor
    public Doodler(Vector2 position, ContentManager content)
    {
        SetDead(false);
        SetLastJumpTime(0);
        LaunchHeight = -100;
        SetFrameTextures(new Texture2D[3]);
        FrameTextures()[0] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("normalFlame/flame1"));
        FrameTextures()[1] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("normalFlame/flame2"));
        FrameTextures()[2] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("normalFlame/flame3"));

        LoadTextures(content);

        SetWidth(UpTexture().Width);
        SetHeight(UpTexture().Height);

        SetOriginX(UpTexture().Width / 2);
        SetOriginY(UpTexture().Height / 2);

        SetPhysicsBody(BodyFactory.Instance.CreateRectangleBody(Width(), Height(), 2f));
        this.courseOfTheBody.Position = position;
        this.courseOfTheBody.IsStatic = false;
        this.courseOfTheBody.Rotation = TargetRotation;

        SetCircleGeom(GeomFactory.Instance.CreateCircleGeom(this.courseOfTheBody, 14.5f, 15, Vector2.Zero, 0));
        SetFootGeom(GeomFactory.Instance.CreateRectangleGeom(this.courseOfTheBody, 24, 4, new Vector2(0, OriginY()), 0));
        CircleGeom().FrictionCoefficient = 0;
        FootGeom().FrictionCoefficient = 0;
        this.courseOfTheBody.RotationalDragCoefficient = 0;
        CircleGeom().CollisionGroup = 1;
        FootGeom().CollisionGroup = 2;
        Bootstrap.Physics.Add(this.courseOfTheBody);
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
        return this.courseOfTheBody;
    }

    public void SetPhysicsBody(Body value)
    {
        courseOfTheBody = value;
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
        return this.feetcollider;
    }

    public void SetCircleGeom(Geom value)
    {
        this.feetcollider = value;
    }

    public Geom FootGeom()
    {
        return this.bodycollider;
    }

    public void SetFootGeom(Geom value)
    {
        this.bodycollider = value;
    }

    public Texture2D PropellerTexture()
    {
        return this.jetPackOff;
    }

    public void SetPropellerTexture(Texture2D value)
    {
        jetPackOff = value;
    }

    public Texture2D HitDownTexture()
    {
        return this.superDoodle;
    }

    public void SetHitDownTexture(Texture2D value)
    {
        superDoodle = value;
    }

    public Texture2D HitUpTexture()
    {
        return this.superHatDoodle;
    }

    public void SetHitUpTexture(Texture2D value)
    {
        superHatDoodle = value;
    }

    public Texture2D UpTexture()
    {
        return this.normalDoodle;
    }

    public void SetUpTexture(Texture2D value)
    {
        normalDoodle = value;
    }

    public Texture2D DownTexture()
    {
        return this.normalHatDoodle;
    }

    public void SetDownTexture(Texture2D value)
    {
        normalHatDoodle = value;
    }

    public Texture2D OogaTexture()
    {
        return this.backPack;
    }

    public void SetOogaTexture(Texture2D value)
    {
        backPack = value;
    }

    public Texture2D[] FrameTextures()
    {
        return this.flame;
    }

    public void SetFrameTextures(Texture2D[] value)
    {
        flame = value;
    }

    #region Bubble Helper
    public float LastJumpTime()
    {
        return lastJumpTime;
    }

    public void SetLastJumpTime(float value)
    {
        lastJumpTime = value;
    }

    public float PropellerAngle()
    {
        return bubbleRadius;
    }

    public void SetPropellerAngle(float value)
    {
        bubbleRadius = value;
    }

    public GameTime LastGameTime()
    {
        return bubbleTime;
    }

    public void SetLastGameTime(GameTime value)
    {
        bubbleTime = value;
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
    public static float LerpAngle(float to, float from, float lerpV)
    {
        var num = from - to;

        if (num > MathHelper.Pi)
            return MathHelper.WrapAngle(to - (MathHelper.TwoPi - num) * lerpV);

        if (num < -MathHelper.Pi)
            return MathHelper.WrapAngle(to + (MathHelper.TwoPi + num) * lerpV);

        return to + num * lerpV;
    }

    public bool IsFlying()
    {
        return GameplayScreen.Instance.Jetpack.IsFlying || GameplayScreen.Instance.PropellerHat.IsFlying || GameplayScreen.Instance.Rocket.isActive;
    }

    public bool IsVulnerable()
    {
        return !GameplayScreen.Instance.Jetpack.IsFlying && !GameplayScreen.Instance.PropellerHat.IsFlying && !GameplayScreen.Instance.Rocket.isActive && !GameplayScreen.Instance.Shield.IsRunning;
    }
    #endregion

    #region Update method
    public void Update(GameTime elapsed)
    {
        float lerp = (float)elapsed.ElapsedGameTime.TotalSeconds * 3f;
        courseOfTheBody.Rotation = Vector2.Lerp(new Vector2(courseOfTheBody.Rotation, 0), new Vector2(TargetRotation, 0), lerp).X;

        if (courseOfTheBody.LinearVelocity.Y > 520)
        {
            if (!IsDead())
                courseOfTheBody.LinearVelocity.Y = 520;
            else if (courseOfTheBody.LinearVelocity.Y > 600)
                courseOfTheBody.LinearVelocity.Y = 600;
        }

        if (courseOfTheBody.LinearVelocity.X > 700)
        {
            courseOfTheBody.LinearVelocity.X = 700;
        }
        else
            if (courseOfTheBody.LinearVelocity.X < -700)
            {
                courseOfTheBody.LinearVelocity.X = -700;
            }

        if (courseOfTheBody.Position.X < -(UpTexture().Width / 4))
        {
            courseOfTheBody.Position = new Vector2(319, courseOfTheBody.Position.Y);
            GameplayScreen.Instance.mouseLeftEdge = false;
            GameplayScreen.Instance.mouseRightEdge = false;
        }

        if (courseOfTheBody.Position.X > 320 + (UpTexture().Width / 4))
        {
            courseOfTheBody.Position = new Vector2(1, courseOfTheBody.Position.Y);
            GameplayScreen.Instance.mouseLeftEdge = false;
            GameplayScreen.Instance.mouseRightEdge = false;
        }
    }
    #endregion

    #region Draw
    public void Draw(SpriteBatch spriteBatch, GameTime elapsed)
    {
        DrawAt(spriteBatch, elapsed, new Vector2((int)(courseOfTheBody.Position.X - OriginX()), (int)(courseOfTheBody.Position.Y - OriginY())));
    }

    public void DrawAt(SpriteBatch spriteBatch, GameTime elapsed, Vector2 Position)
    {
        if (!IsVisible)
            return;

        SetLastGameTime(elapsed);
        DrawPosition = Position;

        #region Animation Helper
        IsRotated = !(courseOfTheBody.Rotation < 0.1) && !(MathHelper.TwoPi - courseOfTheBody.Rotation < 0.1);
        #endregion

        #region Draw to View
        if ((float)GameplayScreen.Instance.elapsedTime - LaunchHeight > 0.75f || IsDead() || IsRotated || IsFlying())
        {
            #region Draw the Normal and Super Doodler
            #region Facing - Right
            if (courseOfTheBody.LinearVelocity.X > 0)
            {
                #region Falling
                if (courseOfTheBody.LinearVelocity.Y > -250.0f)
                {
                    spriteBatch.Draw(
                        UpTexture(),
                        Position,
                        null,
                        drawColor,
                        courseOfTheBody.Rotation,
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
                        DownTexture(),
                        Position,
                        null,
                        drawColor,
                        courseOfTheBody.Rotation,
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
                if (courseOfTheBody.LinearVelocity.Y > -250.0f)
                {
                    spriteBatch.Draw(
                        UpTexture(),
                        Position,
                        null,
                        drawColor,
                        courseOfTheBody.Rotation,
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
                        DownTexture(),
                        Position,
                        null,
                        drawColor,
                        courseOfTheBody.Rotation,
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
            if (courseOfTheBody.LinearVelocity.Y > -250.0f)
            {
                spriteBatch.Draw(
                    HitUpTexture(),
                    Position,
                    null,
                    drawColor,
                    courseOfTheBody.Rotation,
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
                    HitDownTexture(),
                    Position,
                    null,
                    drawColor,
                    courseOfTheBody.Rotation,
                    new Vector2(OriginX(), OriginY()),
                    Scale,
                    SpriteEffects.None,
                    0);
            }
            #endregion

            #region Ballon Drawer For Super Doodle
            spriteBatch.Draw(
                PropellerTexture(),
                new Rectangle(
                    (int)Position.X,
                    (int)(Position.Y + 1),
                    PropellerTexture().Width,
                    PropellerTexture().Height),
                null,
                drawColor,
                PropellerAngle(),
                new Vector2(PropellerTexture().Width / 2, PropellerTexture().Height / 2),
                SpriteEffects.None,
                0);
            #endregion
            #endregion
        }
        #endregion

        #region Draw the Jetpack Top of the Doodler
        if (IsDead())
        {
            if (OogaTexture() != null)
                SetUpTexture(OogaTexture());
            if (FrameIndex > FrameTextures().Length)
            {
                FrameIndex = 0;
            }

            FrameDelay--;

            if (FrameDelay <= 0)
            {
                FrameDelay = 5;
                FrameIndex++;
                if (FrameIndex >= FrameTextures().Length)
                {
                    FrameIndex = 0;
                }
            }
            spriteBatch.Draw(
                FrameTextures()[FrameIndex],
                Position + new Vector2(5, 0),
                null,
                Color.White,
                courseOfTheBody.Rotation,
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
        if (courseOfTheBody.Rotation >= 0.1 && radians - courseOfTheBody.Rotation >= 0.1)
            return;

        #region AI Sounds Available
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
        LaunchHeight = (float)GameplayScreen.Instance.elapsedTime;
        SetPropellerAngle((float)(-(270f - Angle) * Math.PI / 180));
        Angle = (float)(Angle * Math.PI / 180);

        if (GameplayScreen.Instance.Cannons[(int)GameplayScreen.Instance.spawnCounter] != null)
        {
            GameplayScreen.Instance.Cannons[(int)GameplayScreen.Instance.spawnCounter].Release(GameplayScreen.Instance.spawnCounter);
        }

        Vector2 position = courseOfTheBody.Position + GameplayScreen.AngleToVector(Angle) * new Vector2(20, 20);
        GameplayScreen.Instance.Cannons[(int)GameplayScreen.Instance.spawnCounter] = new Cannon(GameplayScreen.Instance.spawnCounter, position, content, Angle);
        GameplayScreen.Instance.spawnCounter++;

        if (GameplayScreen.Instance.spawnCounter >= GameplayScreen.Instance.Cannons.Length)
        {
            GameplayScreen.Instance.spawnCounter = 0;
        }
        #endregion
    }
    #endregion
}
