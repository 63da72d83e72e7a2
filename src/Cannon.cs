// The doodle's bullet: a small dynamic body flying straight from the doodle, collision group 6, Tag = its slot in GameplayScreen.Cannons.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;

public sealed class Cannon
{
    #region Fields
    /// <summary>
    /// World units per second. Lifetime is seconds of GameplayScreen.elapsedTime.
    /// </summary>
    const float Speed = 800f;
    const float Lifetime = 3f;

    private Body body;
    private Geom geom;
    private Texture2D texture;
    private float startTime;
    #endregion

    #region Constructor
    public Cannon(short index, Vector2 position, ContentManager content, float angle)
    {
        texture = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("bullet"));
        // Half the texture width, but never below 2.
        float radius = Math.Max(2, texture.Width / 2);

        body = BodyFactory.Instance.CreateCircleBody(radius, 0.1f);
        body.Position = position;
        // Flies in a straight line at constant speed.
        body.IgnoreGravity = true;
        body.LinearVelocity = GameplayScreen.AngleToVector(angle) * Speed;

        geom = GeomFactory.Instance.CreateCircleGeom(body, radius, 8, Vector2.Zero, 0);
        geom.FrictionCoefficient = 0;
        geom.CollisionGroup = 6;
        // The slot index, so the monster's handler can find this bullet.
        geom.Tag = (int)index;
        geom.OnCollision += new CollisionEventHandler(OnCollision);

        Bootstrap.Physics.Add(body);
        Bootstrap.Physics.Add(geom);
        startTime = GameplayScreen.Instance.elapsedTime;
    }
    #endregion

    #region Properties
    public Body GetBody()
    {
        return body;
    }

    public Geom GetGeom()
    {
        return geom;
    }
    #endregion

    #region Collision
    // Only a monster (group 4) may go on to its own handler, which does the hit (Platform2.OnCollision); nothing else is pushed.
    private bool OnCollision(Geom me, Geom other, ContactList contacts)
    {
        return other.CollisionGroup == 4;
    }

    // The bullet hit a monster: take it out of the world (the references stay for GameplayScreen.ShiftWorld).
    public void Remove()
    {
        // Calling it again after disposal does nothing.
        if (body.IsDisposed)
            return;

        // Taken out of the world before disposal.
        Bootstrap.Physics.Remove(geom);
        Bootstrap.Physics.Remove(body);
        body.Dispose();
        geom.Dispose();
    }

    // The slot is about to be reused by a new bullet.
    public void Release(short index)
    {
        // The index is not used. This is the same as Remove.
        Remove();
    }
    #endregion

    #region Update and Draw
    public void Update(GameTime gameTime)
    {
        if (body.IsDisposed)
            return;

        // Screen is taken as 320 × 480. The bullet goes once it is more than its texture size
        // beyond any edge, or older than Lifetime.
        Vector2 screen = body.Position + GameplayScreen.Instance.cameraOffset;
        if (screen.X < -texture.Width || screen.X > 320 + texture.Width || screen.Y < -texture.Height || screen.Y > 480 + texture.Height
            || GameplayScreen.Instance.elapsedTime - startTime > Lifetime)
        {
            Remove();
        }
    }

    public void Draw(SpriteBatch spriteBatch)
    {
        if (body.IsDisposed)
            return;

        spriteBatch.Draw(
            texture,
            body.Position + GameplayScreen.Instance.cameraOffset,
            null,
            Color.White,
            0,
            new Vector2(texture.Width / 2, texture.Height / 2),
            1,
            SpriteEffects.None,
            0);
    }
    #endregion
}
