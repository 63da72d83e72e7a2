/*
 * Places a pickup or spring item in the Farseer physics world and applies its effect when the
 * player touches it. Initialize chooses textures and sizes by KindName, and creates a static
 * sensor Body and Geom, either per kind or through a shared template cache. While active, Update
 * uses FindSupport's downward rays to find a carrier Platform, then keeps the item's X locked to
 * that carrier. OnCollision screens contacts and passes them to BouncePlayer. BouncePlayer either
 * starts a power-up and calls Deactivate, or calls TryBounce to launch the player. All game state
 * is read and written through GameplayScreen.Instance and Bootstrap.Physics, so Initialize must
 * run before any other member.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;

public sealed class Platform3
{
    /// <summary>
    /// Written into Geom.Tag, so a geom found during collision handling can be traced back to this
    /// item's index.
    /// </summary>
    public int Id;

    ContentManager content;
    /// <summary>
    /// Placement point of the item. Yellow and Wood set it to the pos argument, the generic branch
    /// copies it from Body.Position, and Update moves its X along with the carrier.
    /// </summary>
    public Vector2 Anchor;
    public Rectangle Bounds;
    public Texture2D[] Textures;
    public int TextureIndex;
    public string KindName;
    /// <summary>
    /// Set by FindSupport and cleared only by Initialize. Once it is set, Update stops searching
    /// and follows it.
    /// </summary>
    private Platform carrier;
    /// <summary>
    /// True only for "Broken", which makes FindSupport return at once.
    /// </summary>
    private bool noCarrier;
    public Body Body;
    public Geom Geom;
    public float Width;
    public float Height;
    /// <summary>
    /// HalfWidth and HalfHeight are taken from the pixel size of Textures[0] using integer
    /// division, not from Width and Height. Draw uses them to centre the sprite.
    /// </summary>
    public float HalfWidth;
    public float HalfHeight;
    private bool active;
    public bool IsAlive;
    /// <summary>
    /// Used for when the platform is removed
    /// </summary>
    public bool IsRemoved;
    public bool PowerUsed;
    public int UseCount;
    /// <summary>
    /// Value of elapsedTime at the last successful TryBounce. Draw measures the Yellow animation
    /// from it.
    /// </summary>
    public float LastJumpTime;
    /// <summary>
    /// Horizontal gap between Anchor.X and the carrier body's X when the carrier was chosen. For
    /// example, Anchor.X 150 and a carrier at 120 give 30.
    /// </summary>
    public float CarrierOffset;
    /// <summary>
    /// Set true by Initialize and false by Deactivate. OnCollision and TryBounce both check it.
    /// </summary>
    private bool collidable;

    /// <summary>
    /// All setup happens in Initialize, so an existing instance can be reset later with the same
    /// arguments.
    /// </summary>
    public Platform3(int index, ContentManager pContent, string type, Vector2 pos)
    {
        Initialize(index, pContent, type, pos);
    }

    /// <summary>
    /// Is this platform still active?
    /// </summary>
    /// <returns></returns>
    public bool IsActive()
    {
        return active;
    }

    /// <summary>
    /// Set the platform state, Active or inactive
    /// </summary>
    /// <param name="state">The state to put it in</param>
    public void SetActive(bool state)
    {
        active = state;
    }

    /// <summary>
    /// Can the player collide with the platform
    /// </summary>
    /// <returns>True if it is collidable</returns>
    public bool IsCollidable()
    {
        return collidable;
    }

    /// <summary>
    /// Set the collision state
    /// </summary>
    /// <param name="state">The state to set to</param>
    public void SetCollidable(bool state)
    {
        collidable = state;
    }

    /// <summary>
    /// Looks for a platform below this one to ride along with
    /// </summary>
    public void FindSupport()
    {
        if (noCarrier)
            return;

        // Casts up to 31 vertical rays, 10 units apart, starting at the body's X. The loop ends
        // after the first ray on which a carrier is picked.
        for (int y = 0; carrier == null && y < 31; y++)
        {
            float position = Body.Position.X + y * 10;

            // X positions past 320 are wrapped by subtracting 320. With a body at X 300, the rays
            // at 300, 310 and 320 stay in this branch, and the next ray at 330 is cast at 10.
            if (position <= 320)
            {
                Vector2 Start = new Vector2(position, Body.Position.Y);
                // Each ray runs from the body's Y down to Bounds.Height + 4 below it. A Height of
                // 12 gives a 16-unit ray.
                Vector2 End = new Vector2(position, Body.Position.Y + Bounds.Height + 4);

                List<GeomPointPair> collidingGeoms;
                collidingGeoms = RayHelper.LineSegmentAllGeomsIntersect(ref Start, ref End, Bootstrap.Physics, false);
                foreach (GeomPointPair pair in collidingGeoms)
                {
                    // A hit counts only if its body is not disposed, it has a Tag, and it is in
                    // collision group 5. The Tag is cast to int and used as an index into
                    // GameplayScreen.Instance.Platforms, so group-5 geoms must carry an int Tag
                    // within that array.
                    if (!pair.Geom.Body.IsDisposed)
                        if (pair.Geom.Tag != null)
                            if (pair.Geom.CollisionGroup == 5)
                            {
                                int index = (int)pair.Geom.Tag;
                                if (GameplayScreen.Instance.Platforms[index] != null)
                                {
                                    if (carrier == null)
                                    {
                                        carrier = GameplayScreen.Instance.Platforms[index];
                                        CarrierOffset = Anchor.X - carrier.Body.Position.X;
                                    }
                                    else
                                    {
                                        // When one ray hits several platforms, the hit whose body
                                        // Y is greater than the current carrier's OriginPosition.Y
                                        // replaces it.
                                        if (carrier.OriginPosition.Y < pair.Geom.Body.Position.Y)
                                        {
                                            carrier = GameplayScreen.Instance.Platforms[index];
                                            CarrierOffset = Anchor.X - carrier.Body.Position.X;
                                        }
                                    }
                                }
                            }
                }
            }
            else
            {
                // Same search as the branch above, using the wrapped X.
                position = position - 320;


                Vector2 Start = new Vector2(position, Body.Position.Y);
                Vector2 End = new Vector2(position, Body.Position.Y + Bounds.Height + 4);

                List<GeomPointPair> collidingGeoms;
                collidingGeoms = RayHelper.LineSegmentAllGeomsIntersect(ref Start, ref End, Bootstrap.Physics, false);
                foreach (GeomPointPair pair in collidingGeoms)
                {
                    if (!pair.Geom.Body.IsDisposed)
                        if (pair.Geom.Tag != null)
                            if (pair.Geom.CollisionGroup == 5)
                            {
                                int index = (int)pair.Geom.Tag;
                                if (GameplayScreen.Instance.Platforms[index] != null)
                                {
                                    if (carrier == null)
                                    {
                                        carrier = GameplayScreen.Instance.Platforms[index];
                                        CarrierOffset = Anchor.X - carrier.Body.Position.X;
                                    }
                                    else
                                    {
                                        if (carrier.OriginPosition.Y < pair.Geom.Body.Position.Y)
                                        {
                                            carrier = GameplayScreen.Instance.Platforms[index];
                                            CarrierOffset = Anchor.X - carrier.Body.Position.X;
                                        }
                                    }
                                }
                            }
                }
            }
        }
    }

    public void Update(GameTime gameTime, ContentManager pContent)
    {
        // Wood never follows a carrier and never searches for one.
        if (KindName == "Wood")
            return;
        //move along with the platform below.
        if (carrier != null)
        {
            // An inactive item that already has a carrier stays where it is.
            if (IsActive() == false)
                return;

            // Body, Bounds and Anchor all get the same truncated X so physics, bounds and
            // placement stay aligned. Y is never changed here.
            Body.Position = new Vector2((int)(carrier.Body.Position.X + CarrierOffset), Body.Position.Y);
            Bounds = new Rectangle((int)(carrier.Body.Position.X + CarrierOffset),
                Bounds.Y, Bounds.Width, Bounds.Height);
            Anchor = new Vector2((int)(carrier.Body.Position.X + CarrierOffset), Anchor.Y);
        }
        else
        {
            // The search only runs while the item is active and has no carrier, so it stops once a
            // carrier is found.
            if (IsActive() == true)
                FindSupport();
        }
    }
    /// <summary>
    /// Adds the platform to the game
    /// </summary>
    /// <param name="index"></param>
    /// <param name="pContent"></param>
    /// <param name="type"></param>
    /// <param name="pos"></param>
    public void Initialize(int index, ContentManager pContent, string type, Vector2 pos)
    {
        // Any Body and Geom from a previous use are disposed and nulled first, so the code below
        // builds new ones.
        content = pContent;

        if (Body != null)
            Body.Dispose();
        if (Geom != null)
            Geom.Dispose();
        Body = null;
        Geom = null;

        Id = index;
        IsRemoved = false;
        carrier = null;
        noCarrier = false;
        // New items start inactive, so Update neither follows nor searches until the caller
        // activates them.
        SetActive(false);
        PowerUsed = false;
        UseCount = 0;
        TextureIndex = 0;
        IsAlive = true;
        SetCollidable(true);
        KindName = type;

        // There are always three slots. Only Red and Yellow fill more than slot 0, and TryBounce,
        // which sets TextureIndex to 1, is reached only by those two kinds.
        Textures = new Texture2D[3];


        // Width and Height size the generic body and Bounds. Only Yellow and Wood create their own
        // Body inside this switch.
        switch (KindName)
        {
            case "Brown":
                Textures[0] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("Brown"));
                Width = 36;
                Height = 35;
                break;
            case "Blue":
                Textures[0] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("Blue"));
                Width = 28;
                Height = 22;
                break;
            case "Green":
                Textures[0] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("Green"));
                Width = 32;
                Height = 20;
                break;
            case "Red":
                Textures[0] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("Red"));
                Textures[1] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("Textures/RedDoodle_red"));
                Width = 18;
                Height = 12;
                break;
            case "White":
                Textures[0] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("White"));
                Width = 25;
                Height = 37;
                break;
            case "Yellow":
                Textures[0] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("Yellow"));
                Textures[1] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("Textures/YellowDoodle_white"));
                Textures[2] = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("Textures/YellowDoodle_trampoline"));
                Width = 36;
                Height = 3;
                Anchor = pos;

                Body = BodyFactory.Instance.CreateRectangleBody(Width, Height, 1);
                // The Yellow body sits 6 units below pos, and its geom is offset a further 3 units
                // down.
                Body.Position = pos + new Vector2(0, 6);
                Body.IsStatic = true;
                Body.RotationalDragCoefficient = 0;
                Bootstrap.Physics.Add(Body);

                Geom = GeomFactory.Instance.CreateRectangleGeom(Body, Width, Height, new Vector2(0, 3), 0);
                Geom.FrictionCoefficient = 0;
                Geom.CollisionGroup = 3;
                Geom.Tag = Id;
                Geom.IsSensor = true;
                break;
            case "Wood":
                Textures[0] = Bootstrap.LoadContent<Texture2D>(content, "WoodDoodle");

                Width = 70;
                Height = 104;
                Anchor = pos;

                // Wood uses a circle body of radius 25 with a centred 50 by 50 rectangle geom. Its
                // Width and Height of 70 by 104 only affect Bounds.
                Body = BodyFactory.Instance.CreateCircleBody(25, 1);
                Body.Position = pos;
                Body.IsStatic = true;
                Body.RotationalDragCoefficient = 0;
                Bootstrap.Physics.Add(Body);

                Geom = GeomFactory.Instance.CreateRectangleGeom(Body, 50, 50, Vector2.Zero, 0);
                Geom.FrictionCoefficient = 0;
                Geom.CollisionGroup = 3;
                Geom.Tag = Id;
                Geom.IsSensor = true;

                break;
            case "Broken":
                // Broken creates no Body here, so the generic branch below builds a 320 by 126
                // one.
                noCarrier = true;
                Textures[0] = Bootstrap.LoadContent<Texture2D>(content, "Textures/BrokenDoodle");

                Width = 320;
                Height = 126;

                break;
            default:
                // Any unrecognised kind becomes Red, so after Initialize KindName always holds a
                // value that Draw and BouncePlayer handle.
                KindName = "Red";
                goto case "Red";
        }

        HalfWidth = Textures[0].Width / 2;
        HalfHeight = Textures[0].Height / 2;

        // Generic body for Brown, Blue, Green, Red, White and Broken.
        if (Body == null)
        {
            Body = BodyFactory.Instance.CreateRectangleBody(Width, Height, 1);
            Body.Position = pos;
            Body.IsStatic = true;
            Body.RotationalDragCoefficient = 0;
            Bootstrap.Physics.Add(Body);

            // Template geoms are cached by a key that joins Width and Height as text. For example,
            // 18 and 12 give "PLatform 1812".
            Geom = GeomRegistry.FindGeom("PLatform " + Width.ToString() + Height.ToString());
            // If no template exists, or it has been disposed (for example by Deactivate on the
            // item that owned it), a new geom is created. That geom serves both this item and,
            // replacing the old entry, as the registry's template.
            if (Geom == null || Geom.IsDisposed)
            {
                Geom = GeomFactory.Instance.CreateRectangleGeom(Body, Width, Height, Vector2.Zero, 0);
                Geom.FrictionCoefficient = 0;
                Geom.CollisionGroup = 3;
                Geom.IsSensor = true;
                GeomRegistry.RemoveGeom("PLatform " + Width.ToString() + Height.ToString());
                GeomRegistry.AddGeom("PLatform " + Width.ToString() + Height.ToString(), Geom);
            }
            else
            {
                // Otherwise a new geom is built on this Body from the cached template.
                Geom = GeomFactory.Instance.CreateGeom(Body, Geom);
            }
            Geom.Tag = Id;
            Anchor = Body.Position;
        }

        // Bounds uses pos, not Body.Position, so for Yellow the bounds sit 6 units above the body.
        Bounds = new Rectangle((int)pos.X, (int)pos.Y, (int)Width, (int)Height);

    }
    /// <summary>
    /// Draw the platform when it's on the screen.
    /// </summary>
    /// <param name="spriteBatch"></param>
    /// <param name="position"></param>
    public void Draw(SpriteBatch spriteBatch, Vector2 position)
    {
        switch (KindName)
        {
            case "Yellow":
                // The Yellow frame follows time since the last bounce: under 0.1 shows slot 1,
                // under 0.2 shows slot 2, and anything later shows slot 0. For example, 5.15 − 5.0
                // = 0.15 selects slot 2.
                if (GameplayScreen.Instance.elapsedTime - LastJumpTime < 0.1)
                    TextureIndex = 1;
                else if (GameplayScreen.Instance.elapsedTime - LastJumpTime < 0.2)
                    TextureIndex = 2;
                else
                    TextureIndex = 0;

                position = position + new Vector2(0, -3);
                break;
        }



        // The origin is the texture's bottom-left corner, and position is shifted left by
        // HalfWidth and down by Textures[0].Height − HalfHeight. This centres Textures[0] on
        // position, and other frames share its bottom edge. With a 20-pixel-high texture, the
        // bottom lands at y + 10.
        spriteBatch.Draw(Textures[TextureIndex], position - new Vector2(HalfWidth, HalfHeight - Textures[0].Height), new Rectangle(0, 0,
            Textures[TextureIndex].Width, Textures[TextureIndex].Height), Microsoft.Xna.Framework.Graphics.Color.White,
            0.0f, new Vector2(0, Textures[TextureIndex].Height),
             1, SpriteEffects.None, 0.0f);
    }
    /// <summary>
    /// Adds the geom to the simulation
    /// </summary>
    public void RestoreGeom()
    {
        // Initialize adds each Body to Bootstrap.Physics but calls no Add for the Geom, so this
        // must run before the item can collide.
        Bootstrap.Physics.Add(Geom);
    }
    /// <summary>
    /// Deactivates the platform
    /// </summary>
    public void Deactivate()
    {
        // Resets the frame and turns off collisions, then removes and disposes the body and geom.
        // A disposed geom left in the registry makes the next Initialize of that size build a new
        // template.
        TextureIndex = 0;
        SetCollidable(false);
        IsAlive = false;
        if (Body != null)
        {
            Bootstrap.Physics.Remove(Body);
            Body.Dispose();
        }
        if (Geom != null)
        {
            Bootstrap.Physics.Remove(Geom);
            Geom.Dispose();
        }
        IsRemoved = true;
    }
    /// <summary>
    /// Should the player collide with this platform
    /// </summary>
    /// <param name="geom"></param>
    /// <param name="geom2"></param>
    /// <param name="contactList"></param>
    /// <returns></returns>
    public bool OnCollision(Geom geom, Geom geom2, ContactList contactList)
    {
        // Only player geoms in collision group 1 or 2 are handled, and only while the avatar is
        // alive and not flying and this item is collidable. Because BouncePlayer returns false on
        // every path, this handler also returns false on every path, which tells Farseer to skip
        // the physical contact. The item therefore acts as a trigger.
        if (geom2.Collide(geom))
        {
            if (geom2.CollisionGroup == 1 || geom2.CollisionGroup == 2)
            {
                if (!GameplayScreen.Instance.Avatar.IsDead() && IsCollidable() && !GameplayScreen.Instance.Avatar.IsFlying())
                {
                    return BouncePlayer(geom, geom2, contactList);
                }
            }

        }
        return false;
    }

    /// <summary>
    /// Applies the platform's effect to the player
    /// </summary>
    /// <param name="geom"></param>
    /// <param name="geom2"></param>
    /// <param name="contactList"></param>
    /// <returns></returns>
    private bool BouncePlayer(Geom geom, Geom geom2, ContactList contactList)
    {

        // Power-up kinds raise a settings counter, UseCount and PowerUsed, start the matching
        // GameplayScreen effect, then call Deactivate so the item fires only once.
        switch (KindName)
        {
            case "Brown":
                Doodle_Jump_PC.Properties.Settings.Default.shieldsUsed++;
                UseCount++;
                PowerUsed = true;
                GameplayScreen.Instance.Shield.IsRunning = true;
                GameplayScreen.Instance.Shield.Start();
                Deactivate();
                break;
            case "Blue":
                // Blue fires only while the avatar's Y velocity is positive, and only for group-2
                // geoms.
                if (GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.Y > 0)
                {
                    if (geom2.CollisionGroup != 2)
                        return false;
                    Doodle_Jump_PC.Properties.Settings.Default.SpringBootsUsed++;
                    UseCount++;
                    PowerUsed = true;
                    GameplayScreen.Instance.SpringShoes.IsActive = true;
                    GameplayScreen.Instance.SpringShoes.Spawn();
                    Deactivate();
                }
                break;
            case "Green":
                // Green and White do nothing while the avatar IsRotated.
                if (GameplayScreen.Instance.Avatar.IsRotated == true)
                    break;
                Doodle_Jump_PC.Properties.Settings.Default.HatUsed++;
                UseCount++;
                PowerUsed = true;
                GameplayScreen.Instance.PropellerHat.IsFlying = true;
                GameplayScreen.Instance.PropellerHat.Spawn();
                Deactivate();
                break;
            case "Red":
                // Red launches the player with a target of −1700, and Yellow with −1900. The sound
                // and counter change only when TryBounce returns true.
                if (TryBounce(geom, geom2, contactList, new Vector2(0, -1700)))
                {
                    AudioManager.PlaySound(content, "GreenDoodle");
                    Doodle_Jump_PC.Properties.Settings.Default.SpringsHit++;
                }
                break;
            case "White":
                if (GameplayScreen.Instance.Avatar.IsRotated == true)
                    break;
                Doodle_Jump_PC.Properties.Settings.Default.JetpackUsed++;
                UseCount++;
                PowerUsed = true;
                GameplayScreen.Instance.Jetpack.IsFlying = true;
                GameplayScreen.Instance.Jetpack.Spawn();
                Deactivate();
                break;
            case "Wood":
                // Wood sets SpringShoes.StartY to −1000 before starting the rocket.
                GameplayScreen.Instance.SpringShoes.StartY = -1000f;
                Doodle_Jump_PC.Properties.Settings.Default.RocketUsed++;
                UseCount++;
                PowerUsed = true;
                GameplayScreen.Instance.Rocket.isActive = true;
                GameplayScreen.Instance.Rocket.Spawn();
                Deactivate();
                break;
            case "Yellow":
                if (TryBounce(geom, geom2, contactList, new Vector2(0, -1900)))
                {
                    // Sets the avatar's rotation and target one full turn apart. Which end is the
                    // start depends on the sign of the avatar's horizontal velocity.
                    if (GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.X > 0)
                    {
                        GameplayScreen.Instance.Avatar.TargetRotation = (float)Math.PI * 2.0f;
                        GameplayScreen.Instance.Avatar.PhysicsBody().Rotation = 0;
                    }
                    else
                    {
                        GameplayScreen.Instance.Avatar.TargetRotation = 0;
                        GameplayScreen.Instance.Avatar.PhysicsBody().Rotation = (float)Math.PI * 2.0f - .1f;
                    }

                    AudioManager.PlaySound(content, "TrampolineUsed");

                    Doodle_Jump_PC.Properties.Settings.Default.TrampolineUsed++;
                }
                break;
        }
        return false;
    }
    /// <summary>
    /// Used for spring with yellow colission checking
    /// </summary>
    /// <param name="geom"></param>
    /// <param name="geom2"></param>
    /// <param name="contactList"></param>
    /// <param name="Velocity"></param>
    /// <returns></returns>
    public bool TryBounce(Geom geom, Geom geom2, ContactList contactList, Vector2 Velocity)
    {
        // A bounce needs a living avatar, a collidable item, a group-2 geom, a Y velocity of zero
        // or more, and more than 0.5 since the avatar's last jump time.
        if (!GameplayScreen.Instance.Avatar.IsDead() && IsCollidable())
            if (geom2.CollisionGroup == 2)
            {
                ///Bounce only when the player is falling.
                if (geom2.Body.LinearVelocity.Y >= 0)
                {
                    GameplayScreen.Instance.Avatar.LastGameTime();
                    if (GameplayScreen.Instance.elapsedTime - GameplayScreen.Instance.Avatar.LastJumpTime() > .5f)
                    {
                        LastJumpTime = GameplayScreen.Instance.elapsedTime;
                        UseCount++;
                        PowerUsed = true;
                        TextureIndex = 1;
                        GameplayScreen.Instance.Avatar.SetLastJumpTime(GameplayScreen.Instance.elapsedTime);
                        geom2.Body.ClearForce();
                        // An impulse changes velocity by impulse divided by mass, so the new Y
                        // velocity is Velocity.Y / mass regardless of fall speed. With mass 1 and
                        // a fall speed of 300, the impulse is −2000 and the result is −1700.
                        geom2.Body.ApplyImpulse(new Vector2(0, Velocity.Y - geom2.Body.Mass * geom2.Body.LinearVelocity.Y));

                        // Records the height at the jump, counts it, and sets scrollSpeed to 10.
                        GameplayScreen.Instance.lastJumpHeight = GameplayScreen.Instance.currentHeight;
                        GameplayScreen.Instance.jumpCount++;
                        GameplayScreen.Instance.scrollSpeed = 10f;
                        // True only when the launch was applied. BouncePlayer uses it to play the
                        // sound and update the counters.
                        return true;
                    }
                }
            }
        return false;
    }
}
