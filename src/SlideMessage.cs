using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public sealed class SlideMessage
{
    Texture2D backgroundTexture;
    public DateTime shownAt;
    public double DisplaySeconds = 4;
    public string Message = string.Empty;
    Texture2D iconTexture;
    /// <summary>
    /// Y 480 is the hidden resting place: the panel slides up from it and back down to it.
    /// </summary>
    public Vector2 CurrentPosition = new Vector2(0f, 480f);
    public Vector2 IconPosition = new Vector2(0f, 480f);
    public Vector2 TargetPosition = new Vector2(0f, 480f);
    public SlideMessage(ContentManager content) {
        backgroundTexture = Bootstrap.LoadContent<Texture2D>(content, StringTable.Get(351366148));
    }
    public void Show(Texture2D icon, string message) {
        Message = message;
        iconTexture = icon;
        shownAt = DateTime.Now;
        // The target puts the panel's bottom edge at 480.
        TargetPosition.Y = 480 - backgroundTexture.Height;
    }
    /// <summary>
    /// This shows the panel again with the message and icon it already had.
    /// </summary>
    public void ShowFor(double seconds) {
        shownAt = DateTime.Now;
        TargetPosition.Y = 480 - backgroundTexture.Height;
        DisplaySeconds = seconds;
    }
    public void Update(GameTime gameTime, ContentManager content) {
        if (CurrentPosition != TargetPosition) {
            // Each update moves 5% of the remaining distance, so the slide eases out. The icon is
            // repositioned only while the panel is moving.
            CurrentPosition = Vector2.Lerp(CurrentPosition, TargetPosition, 0.05f);
            int iconHalfHeight = iconTexture != null ? iconTexture.Height / 2 : 0;
            IconPosition = new Vector2(CurrentPosition.X + 20f, CurrentPosition.Y + (float)(backgroundTexture.Height / 2 - iconHalfHeight));
        }
        // Timing uses the wall clock, not gameTime.
        if ((DateTime.Now - shownAt).TotalSeconds > DisplaySeconds && TargetPosition.Y != 480f) {
            TargetPosition = new Vector2(0f, 480f);
        }
    }
    public void Draw(SpriteBatch spriteBatch, ContentManager content) {
        spriteBatch.Draw(backgroundTexture, CurrentPosition, Color.White);
        if (iconTexture != null) {
            spriteBatch.Draw(iconTexture, IconPosition, Color.White);
        }
    }
}
