using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

/// <summary>
/// This class is made for managing the projectiles of this game.
/// Spawns them at the avatar or at a given location and
/// removes them when their lifetime expired.
/// </summary>
public sealed class ProjectileManager
{
    //represents content pipeline user accessors
    ContentManager content;

    //represents the texture of one projectile
    Texture2D particleTexture;

    //represents the list of projectiles
    List<Particle> particleList = new List<Particle>();

    //I don't even use it.
    Random random = new Random();

    //time between each spawn
    TimeSpan spawnTime = TimeSpan.FromSeconds(0.5);

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="contentManager">content manager from the game component that initializes this class</param>
    public ProjectileManager(ContentManager contentManager)
    {
        content = contentManager;
        particleTexture = Bootstrap.LoadContent<Texture2D>(content, @"sprites/eggFreeze");
    }

    /// <summary>
    /// Spawn a new projectile above the avatar.
    /// </summary>
    public void SpawnProjectile()
    {
        // The spawn point is 20 px above the avatar's draw position, using the Particle
        // constructor that takes no lifetime.
        Particle dust = new Particle(particleTexture, GameplayScreen.Instance.Avatar.DrawPosition - new Vector2(0, 20));
        particleList.Add(dust);
    }

    /// <summary>
    /// Spawn a new projectile at a specific location.
    /// </summary>
    /// <param name="lifetime">lifetime of the projectile in seconds</param>
    /// <param name="spawnLocation">location to spawn the projectile, zero spawns it above the avatar</param>
    public void SpawnProjectileAt(float lifetime, Vector2 spawnLocation)
    {
        // Vector2.Zero means "above the avatar", so a projectile can never be placed at exactly
        // (0,0).
        if (spawnLocation == Vector2.Zero)
        {
            spawnLocation = GameplayScreen.Instance.Avatar.DrawPosition - new Vector2(0, 20);
        }

        Particle dust = new Particle(particleTexture, spawnLocation, lifetime);
        particleList.Add(dust);
    }

    /// <summary>
    /// Draws the components in the particleList.
    /// </summary>
    /// <param name="spriteBatch">my graphics engine</param>
    /// <param name="gametime">time passed since last frame</param>
    public void DrawProjectiles(SpriteBatch spriteBatch, GameTime gametime)
    {
        // Drawing happens in list order, so later spawns are drawn over earlier ones.
        for (int i = 0; i < particleList.Count; i++)
        {
            particleList[i].Draw(spriteBatch, gametime);
        }
    }

    /// <summary>
    /// Updates the component in the particleList.
    /// Keeps track of how long each component is alive
    /// remvoes them if time expired.
    /// </summary>
    /// <param name="gametime"></param>
    public void UpdateProjectiles(GameTime gametime)
    {
        for (int i = 0; i < particleList.Count; i++)
        {
            particleList[i].Update(gametime);

            // A lifetime of zero or less removes the projectile after its first update.
            if (particleList[i].Age >= particleList[i].Lifetime)
            {
                // Removing shifts the next projectile into slot i. Stepping i back makes it
                // updated in this same pass rather than skipped.
                particleList.Remove(particleList[i]);
                i--;
            }
        }
    }
}
