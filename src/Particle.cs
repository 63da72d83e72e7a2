/*
 * A short-lived sprite that climbs with sideways sway and fades out over the last third of its
 * lifetime. Update advances Age and moves TargetPosition. Draw eases DisplayPosition toward that
 * target and draws there, so the shown position trails the simulated one. Both the constructor and
 * Update read the shared random generator of GameplayScreen, and Update also reads the camera
 * offsets of GameplayScreen.Instance, which must exist by then.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public sealed class Particle
{
    public float Age;

    Texture2D pointTexture;
    public float Tick;
    public Vector2 DisplayPosition;
    public Vector2 TargetPosition;

    public float Lifetime = 0.3f;

    Color color = Color.White;
    float velocity = 3.0f;
    float scale = 1.0f;

    public Particle(Texture2D texture, Vector2 position)
        : this(texture, position, 0.3f)
    {
    }

    public Particle(Texture2D texture, Vector2 position, float lifetime)
    {
        // The upper bound of Next is exclusive, so velocity is 2.0 to 2.9 and scale is 0.3 to 0.9.
        velocity = GameplayScreen.Rng.Next(20, 30) / 10.0f;
        pointTexture = texture;
        TargetPosition = position;
        DisplayPosition = position;
        Lifetime = lifetime;
        scale = GameplayScreen.Rng.Next(3, 10) / 10.0f;
    }

    public void Update(GameTime gameTime)
    {
        Age += (float)gameTime.ElapsedGameTime.TotalSeconds;
        // After the first wrap Tick cycles -2 to 3: at 1 to 3 the random sideways step is added to
        // X, otherwise subtracted, so the particle sways right for three updates and then left for
        // three.
        if (Tick > 3.00f) Tick = -2;
        if (Tick > 0) { 
            // Subtracting velocity moves the target up the screen; the change in camera Y between
            // the previous and current offset is folded into the same step.
            TargetPosition -= new Vector2(-GameplayScreen.Rng.Next(5), (velocity + (GameplayScreen.Instance.previousOffset.Y - GameplayScreen.Instance.cameraOffset.Y)) );
        } else {
            TargetPosition -= new Vector2(GameplayScreen.Rng.Next(5), (velocity + (GameplayScreen.Instance.previousOffset.Y - GameplayScreen.Instance.cameraOffset.Y)));
        }
        if (Age > Lifetime / 3f * 2f)
        {
            // Fading starts after two thirds of Lifetime: with Lifetime 0.3 and Age 0.25, alpha is
            // (0.05 / 0.1) × 255 = 127.5, stored as 127. Values of 254 and above are not written,
            // so A keeps its old value.
            float alpha = Age < Lifetime ? (Lifetime - Age) / (Lifetime / 3f) * 255f : 0f;
            if (alpha < 254) color.A = (byte)alpha;
        }
        Tick++;
    }

    public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
    {
        float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
        // The blend factor is 4 × frame time, about 0.067 at 60 fps, so each Draw closes about 7%
        // of the gap; keeping the result in DisplayPosition makes the easing build up across
        // frames.
        Vector2 lerp = Vector2.Lerp(DisplayPosition, TargetPosition, 4.0f * delta);
        spriteBatch.Draw(
                pointTexture,
                lerp,
                null,
                color,
                0,
                Vector2.Zero,
                scale,
                SpriteEffects.None,
                0
            );
       DisplayPosition = lerp;
    }

}
