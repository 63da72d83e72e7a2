/*
 * Runs one platform of the jumping game. Initialize picks the sprite names from the kind string,
 * loads or reuses a cached texture, and puts a static rectangle body and a thin sensor geom into
 * the shared physics world. Update runs only once IsUpdating is set, and gives each kind its
 * behaviour: fading out, crumbling, sliding sideways, riding up and down, or cracking and falling
 * on a timer. HandleCollision decides whether the avatar touching the sensor gets bounced, and
 * raises HitCount, which several kinds read in Update to start reacting. Remove takes body and
 * sensor out of the world, and DrawAt disposes the body once IsActive is cleared.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;

public sealed class Platform
{
    //! ====  公用变量声明开始  ====

    public int Index;
    /// <summary>
    /// Body position taken before the rise/fall offset is applied; the elevator kinds swing 100
    /// units to either side of its Y.
    /// </summary>
    public Vector2 OriginPosition;
    public Body Body;
    public float Width;
    public float Height;
    public Rectangle Bounds;
    public Rectangle DrawBounds;
    /// <summary>
    /// Integer half of the texture width, so an odd width rounds down (57 gives 28); it is used for
    /// centred drawing and for the sliding limits.
    /// </summary>
    public float HalfWidth; //半长
    public float HalfHeight;

    public Texture2D Texture;

    public Geom Collider;
    /// <summary>
    /// Only Y is used. A zero Y is replaced by -1050 on the first bounce.
    /// </summary>
    public Vector2 Impulse;
    public bool IsActive;
    public bool IsRemoved;
    /// <summary>
    /// Raised by HandleCollision even when the bounce is refused, because board, run and emenyup
    /// kinds react to it in Update.
    /// </summary>
    public int HitCount;
    public bool IsUpdating;
    public bool CanCollide;

    //! ====  公用变量声明完毕  ====


    //! ====  内部使用的变量声明开始  ====

    string[] frameNames;
    public string Kind;
    /// <summary>
    /// Meaning depends on the kind: a two-step frame counter for run, a direction flag (1 = toward
    /// positive X or Y) for sliders and elevators, and a delay in tenths of a second for emeny.
    /// </summary>
    int counter;
    /// <summary>
    /// Slide speed in tenths of a unit per Update for normal_break; a state number for run and
    /// emeny.
    /// </summary>
    int stage;
    int frameIndex;
    ContentManager contentManager;
    DateTime stageStart;
    /// <summary>
    /// When false, HandleCollision still counts the hit but gives no bounce.
    /// </summary>
    bool enabled;
    /// <summary>
    /// Its alpha is lowered to fade board platforms out.
    /// </summary>
    Color tint = Color.White;

    //! ====  内部使用的变量声明完毕  ====


    //! ====  方法定义开始  ====


    // 新建平台。
    public Platform(int index, ContentManager content, string kind, Vector2 position)
    {

        Initialize(index, content, kind, position);

    } // Platform(int index, ContentManager content, string kind, Vector2 position) //新建平台。


    // 检查是否还看得见。
    public bool IsEnabled()
    {

        return enabled;

    } // bool IsEnabled() //检查是否还看得见。


    // 更改是否还能看得见。
    public void SetEnabled(bool value)
    {

        enabled = value;

    } // void SetEnabled(bool value) //更改是否还能看得见。


    // 构造新平台。
    public void Initialize(int index, ContentManager content, string kind, Vector2 position)
    {

        // Resets every piece of per-platform state, so calling this again on an existing instance
        // starts it fresh.
        contentManager = content;
        IsRemoved = false;
        Index = index;
        HitCount = 0;
        IsUpdating = false;
        CanCollide = true;
        SetEnabled(true);

        counter = 0;
        stage = 0;

        Impulse = new Vector2(0f, 0f);

        Kind = kind;
        switch (Kind)
        {
            case "normal.png":
                {
                    frameNames = "normal.png".Split('|');
                    break;
                }
            case "normal_break.png":
                {
                    int speedBonus;
                    // Adds 2 per shift count, capped at 6. With a roll of 7 and a shift count of
                    // 2, stage is 7 + 4 = 11, so Update slides the platform 1.1 units per call.
                    speedBonus = (Bootstrap.GetShiftCount() * 2);
                    if (speedBonus > 6) speedBonus = 6;
                    stage = GameplayScreen.Rng.Next(5, 10) + speedBonus;
                    frameNames = "normal_break.png".Split('|');
                    break;
                }
            case "run.png":
                {
                    frameNames = StringTable.Get(351361067).Split('|');
                    break;
                }
            case "board.png":
                {
                    frameNames = "board.png".Split('|');
                    break;
                }
            case "rise.png":
            case "fall.png":
                {
                    // Both elevator kinds are lifted 7 units and share the rise.png sprite. Kind
                    // keeps the original name, so the later switch can offset the two in opposite
                    // directions.
                    position = position - new Vector2(0f, 7f);
                    frameNames = "rise.png".Split('|');
                    break;
                }
            case "gasjet.png":
                {
                    frameNames = "gasjet.png".Split('|');
                    break;
                }
            case "emenyup.png":
            case "emenydown.png":
                {
                    frameNames = StringTable.Get(351365069).Split('|');
                    break;
                }
            default:
                {
                    // An unknown kind is rewritten to normal, so Update's switch never sees it.
                    Kind = "normal.png";
                    frameNames = "normal.png".Split('|');
                    break;
                }
        }

        // Textures are shared per theme path and file name; a missing or disposed cached texture
        // is loaded again and put back under the same key.
        Texture = TextureCache.Get(Bootstrap.ThemeTexturePath + frameNames[0]);
        if (Texture == null || Texture.IsDisposed)
        {
            Texture = Bootstrap.LoadContent<Texture2D>(contentManager, GameplayScreen.ResolveAssetPath(frameNames[0]));

            TextureCache.Remove(Bootstrap.ThemeTexturePath + frameNames[0]);
            TextureCache.Add(Bootstrap.ThemeTexturePath + frameNames[0], Texture);
        }

        Width = Texture.Width;
        Height = Texture.Height;
        // Texture.Width is an int, so this is integer division.
        HalfWidth = Texture.Width / 2;
        HalfHeight = Texture.Height / 2;

        Bounds = new Rectangle((int)position.X, (int)position.Y, (int)Width, (int)Height);

        // Mass 1, static and without rotational drag, so the platform stays put until a kind makes
        // it dynamic.
        Body = BodyFactory.Instance.CreateRectangleBody(Width, Height, 1);
        Body.Position = position;
        Body.IsStatic = true;
        Body.RotationalDragCoefficient = 0f;
        Bootstrap.Physics.Add(Body);

        // One sensor geom is kept in the registry for each platform width. Later platforms of the
        // same width get their own geom copied from it and attached to their body.
        Collider = GeomRegistry.FindGeom("platSensor" + Width.ToString());
        if (Collider == null || Collider.IsDisposed)
        {
            // Full width, 6 units tall and centred on the body, with collision group 5. As a
            // sensor it reports contacts without pushing the avatar, so HandleCollision applies
            // any bounce by hand.
            Collider = GeomFactory.Instance.CreateRectangleGeom(Body, Width, 6f, new Vector2(0f, 0f), 0f);
            Collider.FrictionCoefficient = 0f;
            Collider.CollisionGroup = 5;
            Collider.IsSensor = true;
            GeomRegistry.RemoveGeom("platSensor" + Width.ToString());
            GeomRegistry.AddGeom("platSensor" + Width.ToString(), Collider);
        }
        else
        {
            Collider = GeomFactory.Instance.CreateGeom(Body, Collider);
        }
        // This tag is how HandleCollision maps a geom back to the platform index.
        Collider.Tag = Index;

        // Taken before the offsets below, so the elevator range is centred on the placed position.
        OriginPosition = Body.Position;

        DrawBounds = Bounds;
        DrawBounds.X = (int)Body.Position.X;
        DrawBounds.Y = (int)Body.Position.Y;

        switch (Kind)
        {
            case "fall.png":
                {
                    // A fall platform starts 100 below its origin with counter 0, so it first
                    // moves up. A rise platform starts 100 above with counter 1, so it first moves
                    // down.
                    DrawBounds.Y += 100;
                    Body.Position = Body.Position + new Vector2(0f, 100f);
                    counter = 0;
                    break;
                }
            case "rise.png":
                {
                    DrawBounds.Y -= 100;
                    Body.Position = Body.Position - new Vector2(0f, 100f);
                    counter = 1;
                    break;
                }
            default:
                {
                    break;
                }
        }

        IsActive = true;

    } // void Initialize(int index, ContentManager content, string kind(平台材料确定), Vector2 position)//构造新平台。


    // 移动后立即添加平台物体图形到世界中。
    public void RestoreCollider()
    {

        // Puts the sensor geom back into the shared physics world; Remove takes it out.
        Bootstrap.Physics.Add(Collider);

    } // void RestoreCollider()//移动后立即添加平台物体图形到世界中。


    // 破坏平台。
    public void Remove()
    {

        // Clears every flag that Update, HandleCollision and DrawAt check, then takes body and
        // sensor out of the world. Because IsActive is now false, the next DrawAt disposes the
        // body.
        SetEnabled(false);
        CanCollide = false;
        IsActive = false;
        IsUpdating = false;
        Bootstrap.Physics.Remove(Body);
        Bootstrap.Physics.Remove(Collider);
        IsRemoved = true;

    } // void Remove()//破坏平台。


    // 每帧进行的判断。
    public void Update(GameTime gameTime, ContentManager content)
    {
        // Platforms stay frozen until the caller sets IsUpdating.
        if (!IsUpdating)
        {
            return;
        }

        switch (Kind)
        {

            // 平台：消失且不增加分数。
            case "board.png":
                {
                    // A board waits for its first landing. After that, each Update lowers alpha by
                    // 10 and lets the body fall. Starting from 255, alpha reaches 5 (below 11)
                    // after 25 updates, and then collision and drawing stop.
                    if (HitCount <= 0)
                    {
                        break;
                    }

                    if (tint.A < 11)
                    {
                        CanCollide = false;
                        IsActive = false;
                        break;
                    }

                    tint.A -= 10;
                    Body.IsStatic = false;

                    break;
                }


            // 平台：不能弹跳，触踏后碎裂掉落。
            case "run.png":
                {
                    if (HitCount > 0)
                    {
                        // While the platform is hit, frames advance on every second Update:
                        // counter goes 0→1 with no change, then 1→2, which resets it to 0 and
                        // steps frameIndex, held at the last name.
                        int previous = counter;
                        counter++;

                        if (previous > 0)
                        {
                            counter = 0;

                            frameIndex++;
                            if (frameIndex >= frameNames.Length)
                            {
                                frameIndex = (frameNames.Length - 1);
                            }

                            Texture = TextureCache.Get(Bootstrap.ThemeTexturePath + frameNames[frameIndex]);
                            if (Texture == null || Texture.IsDisposed)
                            {
                                Texture = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath(frameNames[frameIndex]));

                                TextureCache.Remove(Bootstrap.ThemeTexturePath + frameNames[frameIndex]);
                                TextureCache.Add(Bootstrap.ThemeTexturePath + frameNames[frameIndex], Texture);
                            }
                        }


                        if (stage == 0)
                        {
                            // This happens only on the first hit: a sound plays, the body turns
                            // dynamic and drops, collisions stop, and the sprite switches to frame
                            // 1. That needs at least two frame names.
                            stage = 1;

                            AudioManager.PlaySound(content, StringTable.Get(351365008));

                            Body.IsStatic = false;
                            CanCollide = false;

                            Texture = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath(frameNames[1]));

                            Width = Texture.Width;
                            Height = Texture.Height;
                        }
                    }

                    // Runs on every Update, hit or not, so once updating has begun HandleCollision
                    // never bounces the avatar off this kind.
                    SetEnabled(false);

                    break;
                }


            // 平台：来回跑动。
            case "normal_break.png":
                {
                    // Moves by stage/10 units toward the side given by counter. The direction
                    // flips when the centre comes within HalfWidth of either edge of a 320-wide
                    // strip; with width 60 it travels between X 30 and 290.
                    if (counter == 1)
                    {
                        Body.Position = Body.Position + new Vector2(stage / 10f, 0f);
                    }
                    if (counter == 0)
                    {
                        Body.Position = Body.Position - new Vector2(stage / 10f, 0f);
                    }
                    if (Body.Position.X >= (320 - HalfWidth))
                    {
                        counter = 0;
                    }
                    if (Body.Position.X <= HalfWidth)
                    {
                        counter = 1;
                    }
                    break;
                }


            // 平台：上下电梯。
            case "fall.png":
            case "rise.png":
                {
                    // Moves 0.5 units per Update, downward when counter is 1. Turning back at 100
                    // above or below OriginPosition gives a 200-unit stroke, which takes 400
                    // updates.
                    if (counter == 1)
                    {
                        Body.Position = Body.Position + new Vector2(0f, 0.5f);
                    }
                    if (counter == 0)
                    {
                        Body.Position = Body.Position - new Vector2(0f, 0.5f);
                    }
                    if (Body.Position.Y >= (OriginPosition.Y + 100f))
                    {
                        counter = 0;
                    }
                    if (Body.Position.Y <= (OriginPosition.Y - 100f))
                    {
                        counter = 1;
                    }
                    break;
                }


            // 平台：定时碎裂。
            case "emenyup.png":
            case "emenydown.png":
                {
                    // The up kind waits for a first hit before its timer starts; the down kind
                    // starts as soon as it updates.
                    if (Kind == "emenyup.png" && HitCount == 0)
                    {
                        break;
                    }

                    if (stage == 0)
                    {
                        // Sets a delay of counter tenths of a second (a roll of 7 gives 700 ms)
                        // and shows the first frame.
                        counter = GameplayScreen.Rng.Next(5, 10);
                        stage = 1;
                        stageStart = DateTime.Now;
                        Texture = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath(frameNames[0]));
                        break;
                    }

                    if (stage == 1)
                    {
                        if (HitCount > 0)
                        {
                            // A hit moves the start back to midnight today, so the elapsed time
                            // goes past the delay at once and cracking begins on this Update.
                            stageStart = DateTime.Today;
                        }

                        TimeSpan waited = DateTime.Now - stageStart;
                        if (waited.TotalMilliseconds > counter * 100)
                        {
                            stage = 2;
                            stageStart = DateTime.Now;
                        }
                    }
                    else if (stage == 2)
                    {
                        TimeSpan cracking = DateTime.Now - stageStart;
                        if (cracking.TotalMilliseconds > 300d)
                        {
                            // A new roll sets how many tenths of a second to wait before falling.
                            counter = GameplayScreen.Rng.Next(8, 18);
                            stage = 3;
                            stageStart = DateTime.Now;
                            break;
                        }

                        // Cracking lasts 300 ms and the frame is ms/60: 150 ms shows frame 2 and
                        // 299 ms shows frame 4, held within the list.
                        int frame = (int)(cracking.TotalMilliseconds / 1000d / 0.3 * 5d);
                        if (frame < 0)
                        {
                            frame = 0;
                        }
                        if (frame > frameNames.Length - 1)
                        {
                            frame = frameNames.Length - 1;
                        }
                        if (frameIndex != frame)
                        {
                            frameIndex = frame;
                            Texture = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath(frameNames[frame]));
                        }
                    }
                    else if (stage == 3)
                    {
                        TimeSpan waited = DateTime.Now - stageStart;
                        if (waited.TotalMilliseconds > counter * 100)
                        {
                            stage = 4;
                            stageStart = DateTime.Now;

                            // Plays one of two sounds, chosen at random.
                            if (GameplayScreen.Rng.Next(10) > 5)
                            {
                                AudioManager.PlaySound(content, StringTable.Get(351365028));
                            }
                            else
                            {
                                AudioManager.PlaySound(content, StringTable.Get(351365045));
                            }
                        }
                    }
                    else if (stage == 4)
                    {
                        TimeSpan falling = DateTime.Now - stageStart;
                        if (falling.TotalMilliseconds > 100d)
                        {
                            Remove();
                            break;
                        }

                        // Falling lasts 100 ms, starting at frame 6 and adding ms × 0.03 (50 ms
                        // gives frame 7), held within the list. After that the platform removes
                        // itself.
                        int frame = (int)(6d + falling.TotalMilliseconds / 1000d / 0.1 * 3d);
                        if (frame < 0)
                        {
                            frame = 0;
                        }
                        if (frame > frameNames.Length - 1)
                        {
                            frame = frameNames.Length - 1;
                        }
                        if (frame != frameIndex)
                        {
                            frameIndex = frame;
                            Texture = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath(frameNames[frame]));
                        }
                    }
                    break;
                }
            default:
                {
                    break;
                }
        }

    } // void Update(GameTime gameTime, ContentManager content)//每帧进行的判断。


    // 根据当前Body的位置共享对应的图形。
    public void Draw(SpriteBatch spriteBatch, ContentManager content)
    {

        // Draws at the live physics position, so moving kinds are drawn where the body is.
        DrawAt(spriteBatch, content, Body.Position);

    } // void Draw(SpriteBatch spriteBatch, ContentManager content)//根据当前Body的位置共享对应的图形。


    // 平台渲染。
    public void DrawAt(SpriteBatch spriteBatch, ContentManager content, Vector2 position)
    {

        if (IsActive)
        {
            // Centres the texture on the position, drawn at the texture's own size with the
            // current tint.
            spriteBatch.Draw(Texture, new Rectangle((int)(position.X - HalfWidth), (int)(position.Y - HalfHeight), Texture.Width, Texture.Height), tint);
        }
        else
        {
            // An inactive platform is not drawn; its body is disposed instead, and this repeats on
            // every call while it stays inactive.
            Body.Dispose();
        }

    } //void DrawAt(SpriteBatch spriteBatch, ContentManager content, Vector2 position)//平台渲染。


    // 平台碰撞响应。
    public bool HandleCollision(Geom geom1, Geom geom2, ContactList contactList)
    {

        // Collision callback for the sensor: geom1 is the platform's geom and geom2 the other
        // geom. Only groups 7 and 4 return true. Every other contact returns false, so the avatar
        // passes through and any bounce is applied below.
        if (CanCollide == false)
        {
            return false;
        }
        if (geom2.CollisionGroup == 7) //触碰怪物时
        {
            return true;
        }
        if (geom2.CollisionGroup == 4) //触碰负分盒子时
        {
            return true;
        }
        // Only group 2, with the avatar alive and not already rising (a negative Y velocity means
        // moving up), goes on.
        if (geom2.CollisionGroup != 2 || GameplayScreen.Instance.Avatar.IsDead() || geom2.Body.LinearVelocity.Y < 0f) //忽略道具、主角状态、已经上升时
        {
            return false;
        }

        GameplayScreen.Instance.Avatar.LastGameTime();
        // Ignores contacts within half a second of the last bounce, so a single landing does not
        // bounce twice.
        if ((GameplayScreen.Instance.elapsedTime - GameplayScreen.Instance.Avatar.LastJumpTime()) <= 0.5f)
        {
            return false;
        }

        if (GameplayScreen.Instance.SpringShoes.IsActive == true)
        {
            return false;
        }

        Platform platform = GameplayScreen.Instance.Platforms[Convert.ToInt32(geom1.Tag)];

        // The hit is counted on the platform named by the geom's tag before the enabled check, so
        // a run platform still crumbles even though it gives no bounce.
        platform.HitCount++;

        if (GameplayScreen.Instance.Platforms[Convert.ToInt32(geom1.Tag)].IsEnabled() == false)
        {
            return false;
        }

        GameplayScreen.Instance.Avatar.SetLastJumpTime(GameplayScreen.Instance.elapsedTime);
        geom2.Body.ClearForce();

        // A zero impulse is replaced by -1050 and stored, so later bounces reuse it.
        if (Impulse.Y == 0)
        {
            Impulse = new Vector2(Impulse.X, -1050f);
        }
        // Subtracting the current momentum (mass × vertical velocity) cancels the fall before
        // adding the bounce, so the avatar always leaves at Impulse.Y / mass. For example, mass 1
        // falling at 400 gets -1450 and ends at -1050.
        geom2.Body.ApplyImpulse(new Vector2(0f, Impulse.Y - geom2.Body.Mass * geom2.Body.LinearVelocity.Y));

        // Stores the height and jump count on the gameplay screen.
        GameplayScreen.Instance.lastJumpHeight = GameplayScreen.Instance.currentHeight;

        GameplayScreen.Instance.jumpCount++;

        AudioManager.PlaySound(contentManager, StringTable.Get(351361355));

        return false;

    } // bool HandleCollision(Geom geom1, Geom geom2, ContactList contactList)//平台碰撞响应。

    //! ====  方法定义完毕  ====

}
