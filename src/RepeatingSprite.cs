using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Draws a texture plus neighbouring copies, so it tiles without gaps across wrapBounds along the
/// axes that mode selects.
/// </summary>
public sealed class RepeatingSprite {
    AnimationMode mode;
    public object Tag;
    public Vector2 Position;
    public Vector2 LastPosition;
    public Rectangle SourceRect;
    public Rectangle ScaledRect;
    Rectangle wrapBounds;
    float scale = 1f;
    public float LayerDepth;
    public Texture2D Texture;
    public RepeatingSprite(AnimationMode wrapMode, Rectangle bounds) {
        Tag = 0;
        Position = new Vector2(0f, 0f);
        LastPosition = new Vector2(0f, 0f);
        mode = wrapMode;
        wrapBounds = bounds;
    }
    public float GetScale() {
        return scale;
    }
    public void SetScale(float value) {
        UpdateScale(value);
    }
    /// <summary>
    /// ScaledRect follows the texture size times the scale, truncated to int, and is 0x0 while no
    /// texture is loaded. A 256x128 texture at 0.5 gives 128x64.
    /// </summary>
    float UpdateScale(float value) {
        scale = value;
        Vector2 size = Vector2.Zero;
        if (Texture != null) {
            size = new Vector2(scale * Texture.Width, scale * Texture.Height);
        }
        ScaledRect = new Rectangle(0, 0, (int)size.X, (int)size.Y);
        return GetScale();
    }
    public void LoadTexture(ContentManager content, string assetName) {
        Texture = Bootstrap.LoadContent<Texture2D>(content, assetName);
        // The current scale is applied here too, so a SetScale made before loading still holds.
        // SourceRect is reset to the whole texture.
        ScaledRect = new Rectangle(0, 0, (int)(Texture.Width * GetScale()), (int)(Texture.Height * GetScale()));
        LastPosition = Position;
        SourceRect = new Rectangle(0, 0, Texture.Width, Texture.Height);
    }
    public void Draw(SpriteBatch spriteBatch) {
        DrawTiled(spriteBatch, Position, SourceRect, Color.White);
    }
    public void DrawAt(SpriteBatch spriteBatch, Vector2 position) {
        DrawTiled(spriteBatch, position, SourceRect, Color.White);
    }
    public void DrawWithSource(SpriteBatch spriteBatch, Vector2 position, Rectangle source) {
        DrawTiled(spriteBatch, position, source, Color.White);
    }
    public void DrawTiled(SpriteBatch spriteBatch, Vector2 position, Rectangle source, Color color) {
        if (LastPosition != position) {
            LastPosition = position;
        }
        spriteBatch.Draw(Texture, position, source, color, 0f, Vector2.Zero, GetScale(), SpriteEffects.None, 0f);
        // Only one extra copy per axis is drawn, so gaps close only when the scaled source is at
        // least as wide and tall as wrapBounds.
        if (mode == AnimationMode.Horizontal || mode == AnimationMode.Both) {
            // A tile right of the left bound leaves a gap on the left, filled by a copy one scaled
            // width to the left. With width 800, bounds 0..800 and X = 120, that copy lands at
            // -680. Otherwise, a gap on the right gets a copy to the right.
            if (position.X > wrapBounds.Left) {
                spriteBatch.Draw(Texture, position - new Vector2(source.Width * GetScale(), 0f), source, color, 0f, Vector2.Zero, GetScale(), SpriteEffects.None, 0f);
            } else if (position.X + source.Width * GetScale() < wrapBounds.Right) {
                spriteBatch.Draw(Texture, position + new Vector2(source.Width * GetScale(), 0f), source, color, 0f, Vector2.Zero, GetScale(), SpriteEffects.None, 0f);
            }
        }
        if (mode == AnimationMode.Vertical || mode == AnimationMode.Both) {
            if (position.Y > wrapBounds.Top) {
                spriteBatch.Draw(Texture, position - new Vector2(0f, source.Height * GetScale()), source, color, 0f, Vector2.Zero, GetScale(), SpriteEffects.None, 0f);
            } else if (position.Y + source.Height * GetScale() < wrapBounds.Bottom) {
                spriteBatch.Draw(Texture, position + new Vector2(0f, source.Height * GetScale()), source, color, 0f, Vector2.Zero, GetScale(), SpriteEffects.None, 0f);
            }
        }
        // All four diagonal copies are drawn, whichever corner the gap is in.
        if (mode == AnimationMode.Both) {
            spriteBatch.Draw(Texture, position - new Vector2(source.Width * GetScale(), source.Height * GetScale()), source, color, 0f, Vector2.Zero, GetScale(), SpriteEffects.None, 0f);
            spriteBatch.Draw(Texture, position + new Vector2(source.Width * GetScale(), source.Height * GetScale()), source, color, 0f, Vector2.Zero, GetScale(), SpriteEffects.None, 0f);
            spriteBatch.Draw(Texture, position - new Vector2(source.Width * GetScale(), -source.Height * GetScale()), source, color, 0f, Vector2.Zero, GetScale(), SpriteEffects.None, 0f);
            spriteBatch.Draw(Texture, position + new Vector2(source.Width * GetScale(), -(source.Height * GetScale())), source, color, 0f, Vector2.Zero, GetScale(), SpriteEffects.None, 0f);
        }
    }
}
