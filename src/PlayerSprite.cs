/*
 * Propeller power-up tied to the avatar. While IsFlying, Update cycles the frame index and, for
 * three seconds after StartTime, replaces the avatar's vertical velocity with a growing upward
 * speed, then slows the avatar once. While flying, Draw pins the propeller's physics body onto the
 * avatar; afterwards the body moves on its own, is drawn spinning at its physics position, and is
 * despawned once it leaves the 480-pixel band. Spawn and Despawn add and remove that body in the
 * shared Bootstrap.Physics simulator.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Dynamics;

public sealed class PlayerSprite
{

    public int LowerLimit = 1400;
    public int UpperLimit = 1700;

    public bool IsFlying;
    public bool IsActive;
    public bool IsFacingLeft;

    public float StartTime;
    public float StartY;

    /// <summary>
    /// While flying this cycles 1 to 3 after its first pass; the detached propeller is always drawn
    /// with frames[0].
    /// </summary>
    public int FrameIndex;

    public Body PhysicsBody;
    public Vector2 Offset = new Vector2(0, 0);

    public CharacterAnimation Animation;
    private Texture2D texture;
    private ContentManager content;

    /// <summary>
    /// Four 32×32 cells in a 2×2 grid of the texture, read left to right and then top to bottom.
    /// </summary>
    Rectangle[] frames = 
    {
        new Rectangle(0,0,32,32),
        new Rectangle(32,0,32,32),
        new Rectangle(0,32,32,32),
        new Rectangle(32,32,32,32)
    };

    int animationLoopStart = 1;
    int animationLoopEnd = 3;

    public PlayerSprite(ContentManager contentManager)
    {
        content = contentManager;
        LoadContent(content);
    }

    public void Spawn()
    {
        if (PhysicsBody != null) PhysicsBody.Dispose();
        Animation.Play();
        // StartTime anchors the three-second flight timer checked in Update.
        StartTime = GameplayScreen.Instance.elapsedTime;
        StartY = GameplayScreen.Instance.highestPointBody.Position.Y;
        
        PhysicsBody = BodyFactory.Instance.CreateRectangleBody(32f, 32f, 1f);
        Bootstrap.Physics.Add(PhysicsBody);                
        // Clearing force, torque and impulse stops anything accumulated on the avatar before the
        // pickup from acting alongside the flight velocity.
        GameplayScreen.Instance.Avatar.PhysicsBody().ClearForce();
        GameplayScreen.Instance.Avatar.PhysicsBody().ClearTorque();
        GameplayScreen.Instance.Avatar.PhysicsBody().ClearImpulse();
        IsActive = true;          
    }

    public void Despawn()
    {
        IsActive = false;
        if (PhysicsBody != null) 
        { 
            PhysicsBody.Dispose();
            Bootstrap.Physics.Remove(PhysicsBody);
        }            
    }

    public void LoadContent(ContentManager contentManager)
    {
        Animation = new CharacterAnimation(content, @"Helpers/Sheet");
        texture = Bootstrap.LoadContent<Texture2D>(contentManager, GameplayScreen.ResolveAssetPath(Pic.Propeller));
        
    }

    public void Draw(SpriteBatch sb)
    {
        if (PhysicsBody == null) return;
        if (GameplayScreen.Instance.Avatar.IsDead()) return;
        // Not flying: the propeller is its own body, drawn at its physics position shifted by (10,
        // 15).
        if (!IsFlying) { 
      
        Vector2 drawVector = GameplayScreen.Instance.CameraView.ToScreen(PhysicsBody.Position) + new Vector2(10f, 15f);

        // Leaving the 0 to 480 band despawns the body once; PhysicsBody stays non-null afterwards,
        // so the IsDisposed check stops a second Despawn on later Draws. This runs before the
        // IsActive check, so an inactive body is still removed.
        if (drawVector.Y > 480f || drawVector.Y < 0) {
            if (!PhysicsBody.IsDisposed) Despawn();
            return; 
        }

        if (!IsActive) return;

        // Both branches turn the body by 0.1 radian per Draw; facing only chooses whether the
        // sprite is flipped.
        if (IsFacingLeft == true)
        {
            sb.Draw(texture,
                drawVector,
                frames[0],
                Color.White,
                PhysicsBody.Rotation,
                new Vector2(frames[0].Center.X, frames[0].Center.Y),
                1.0f,
                SpriteEffects.None,
                0);
            PhysicsBody.Rotation += 0.1f;
        }
        else
        {
            sb.Draw(texture,
                drawVector,
                frames[0],
                Color.White,
                PhysicsBody.Rotation,
                new Vector2(frames[0].Center.X, frames[0].Center.Y),
                1.0f,
                SpriteEffects.FlipHorizontally,
                0);
            PhysicsBody.Rotation += 0.1f;
        }
    }
        else
        {

            // The body is snapped onto the avatar and its velocity zeroed on each Draw, so it
            // carries no speed of its own while attached.
            PhysicsBody.Position = GameplayScreen.Instance.Avatar.PhysicsBody().Position;
            PhysicsBody.LinearVelocity = new Vector2(0, 0);

            // Facing follows the sign of the avatar's X velocity, with zero counting as left; the
            // flag is kept, so the detached propeller keeps the last facing. The sprite sits 20
            // pixels above the avatar.
            if (GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.X > 0)
            {
                IsFacingLeft = false;
                Vector2 position = GameplayScreen.Instance.Avatar.DrawPosition - new Vector2(0f, 20f);
                sb.Draw(texture,
                position,
                frames[FrameIndex],
                Color.White,
                0,
                new Vector2(frames[0].Center.X, frames[0].Center.Y),
                1.0f,
                SpriteEffects.FlipHorizontally,
                0);
            } else {
                IsFacingLeft = true;
                Vector2 position = GameplayScreen.Instance.Avatar.DrawPosition - new Vector2(0f, 20f);
                sb.Draw(texture,
                position,
                frames[FrameIndex],
                Color.White,
                0,
                new Vector2(frames[0].Center.X, frames[0].Center.Y),
                1.0f,
                SpriteEffects.None,
                0);                    
            }

        }
    }
    int frameTicks = 0;
    public void Update()
    {
        // An active rocket ends the propeller flight at once.
        if (GameplayScreen.Instance.Rocket.isActive) IsFlying = false;

        if (GameplayScreen.Instance.isPaused)
        {
            Animation.Pause();
        }
        else
        {
            Animation.Resume();
        }

        if (IsFlying && !GameplayScreen.Instance.isPaused)
        {
            // FrameIndex advances on every third Update: frameTicks counts 1, 2, 3 and resets at
            // 3.
            frameTicks++;
            if (frameTicks > 2)
            {
                FrameIndex++;
                frameTicks = 0;
            }
            if (FrameIndex > animationLoopEnd)
                FrameIndex = animationLoopStart;


            if (GameplayScreen.Instance.elapsedTime - StartTime < 3)
            {
                // Upward speed grows linearly with time since spawn, 440 × 0.7 × t: at t = 1 s the
                // Y velocity is -308 and just before 3 s about -924. X velocity is kept.
                GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity = new Vector2(GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.X, -(440f * ((GameplayScreen.Instance.elapsedTime - StartTime) * 0.7f)));
                return;
            }

            // Runs once, because IsFlying is now false: the avatar keeps 80% of its velocity.
            IsFlying = false;
            GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity *= 0.8f;
        }
    }

}
