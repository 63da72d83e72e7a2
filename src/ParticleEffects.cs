using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DemoBaseXNA.ScreenSystem;

/// <summary>
/// Menu ambience: small pale blue specks that rise from the bottom of the screen and fade out.
/// </summary>
public sealed class ParticleEffects
{
    sealed class Speck
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public float Age;
        public float Lifetime;
    }

    /// <summary>
    /// At most 24 specks are alive, and at most one spawns every 0.25 s.
    /// </summary>
    const int MaxSpecks = 24;
    const float SpawnInterval = 0.25f;

    GameScreen owner;
    Texture2D speckTexture;
    List<Speck> specks = new List<Speck>();
    Random random = new Random();
    float spawnTimer;

    public ParticleEffects(GameScreen owner, ContentManager content, GraphicsDevice graphicsDevice)
    {
        this.owner = owner;

        // A 3x3 white texture built in code, tinted per speck at draw time.
        speckTexture = new Texture2D(graphicsDevice, 3, 3, 1, TextureUsage.None, SurfaceFormat.Color);
        Color[] data = new Color[9];
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = Color.White;
        }
        speckTexture.SetData(data);
    }

    public void Update(GameTime gameTime)
    {
        float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

        spawnTimer += elapsed;
        if (spawnTimer >= SpawnInterval && specks.Count < MaxSpecks)
        {
            spawnTimer = 0;
            Speck speck = new Speck();
            // Specks spawn on the bottom edge of a 320x480 area.
            speck.Position = new Vector2((float)random.NextDouble() * 320f, 480f);
            // Horizontal speed is -10 to 10 px/s and vertical is 30 to 70 px/s upward. Lifetime is
            // 4 to 8 s.
            speck.Velocity = new Vector2((float)random.NextDouble() * 20f - 10f, -30f - (float)random.NextDouble() * 40f);
            speck.Lifetime = 4f + (float)random.NextDouble() * 4f;
            specks.Add(speck);
        }

        // The loop runs backwards so RemoveAt does not skip the next speck.
        for (int i = specks.Count - 1; i >= 0; i--)
        {
            Speck speck = specks[i];
            speck.Age += elapsed;
            speck.Position += speck.Velocity * elapsed;
            // A speck is dropped at the end of its life or once it is 10 pixels above the top.
            if (speck.Age >= speck.Lifetime || speck.Position.Y < -10f)
            {
                specks.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Draws the specks; it must be called between Begin and End.
    /// </summary>
    public void Draw(SpriteBatch spriteBatch)
    {
        foreach (Speck speck in specks)
        {
            float fade = 1f - speck.Age / speck.Lifetime;
            // Update removes specks at Lifetime, so fade stays above 0. Halfway through, with
            // TransitionAlpha 255: 0.5 * 0.6 * 255 = 76.
            byte alpha = (byte)(fade * 0.6f * owner.TransitionAlpha);
            spriteBatch.Draw(speckTexture, speck.Position, null, new Color(150, 190, 255, alpha));
        }
    }
}
