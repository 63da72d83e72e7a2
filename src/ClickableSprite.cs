using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DemoBaseXNA.DrawingSystem;
using DemoBaseXNA.ScreenSystem;

/// <summary>
/// A sprite button. It tracks hover and press from the mouse and reports a click when the left
/// button is released over HitBounds.
/// </summary>
public sealed class ClickableSprite {
    public Rectangle TextureBounds;
    public Rectangle HitBounds;
    Texture2D normalTexture;
    Texture2D pressedTexture;
    Texture2D hoverTexture;
    MouseState mouseState;
    MouseState previousMouseState;
    public bool IsHovered;
    public bool IsPressed;
    bool clickPending;
    public bool clickRaised;
    public Vector2 Position = Vector2.Zero;
    public Color Tint = Color.White;
    private float scale = 1f;
    public bool IsEnabled = true;
    LineBrush debugBrush;
    public ClickableSprite() {
    }
    public float GetScale() {
        return scale;
    }
    public void SetScale(float value) {
        UpdateScale(value);
    }
    /// <summary>
    /// Reports a click once and then clears it. UpdateState rewrites clickPending every frame, so a
    /// pending click is visible only until the next UpdateState. clickRaised stays set until it is
    /// consumed.
    /// </summary>
    public bool ConsumeClick() {
        bool result = clickRaised | clickPending;
        clickRaised = false;
        clickPending = false;
        return result;
    }
    public void SetClickPending(bool value) {
        clickPending = value;
    }
    public void Reset() {
        IsHovered = false;
        IsPressed = false;
        clickPending = false;
        clickRaised = false;
    }
    public void SetPosition(Vector2 position) {
        Position = position;
        // The hit rectangle takes its size from TextureBounds. Moving before any texture is
        // applied gives a zero-size hit area.
        HitBounds = new Rectangle((int)Position.X, (int)Position.Y, TextureBounds.Width, TextureBounds.Height);
    }
    /// <summary>
    /// Sizes the bounds from normalTexture, so a texture must be loaded first. Example: a 100 x 40
    /// texture at scale 1.5 gives 150 x 60 bounds at the current Position.
    /// </summary>
    float UpdateScale(float value) {
        scale = value;
        Vector2 size = Vector2.Zero;
        Vector2 position = Position;
        if (size == Vector2.Zero) {
            size = new Vector2(scale * normalTexture.Width, scale * normalTexture.Height);
        }
        TextureBounds = new Rectangle(0, 0, (int)size.X, (int)size.Y);
        HitBounds = new Rectangle((int)position.X, (int)position.Y, TextureBounds.Width, TextureBounds.Height);
        return scale;
    }
    public void LoadNormalTexture(ContentManager content, Vector2 position, string normalPath) {
        ApplyTextures(content, position, Vector2.Zero, normalPath, null, null);
    }
    public void LoadSizedTexture(ContentManager content, Vector2 position, Vector2 size) {
        ApplyTextures(content, position, size, null, null, null);
    }
    public void LoadSizedNormalTexture(ContentManager content, Vector2 position, Vector2 size, string normalPath) {
        ApplyTextures(content, position, size, normalPath, null, null);
    }
    public void LoadSizedHoverTexture(ContentManager content, Vector2 position, Vector2 size, string normalPath, string hoverPath) {
        ApplyTextures(content, position, size, normalPath, hoverPath, null);
    }
    public void LoadHoverTexturePath(ContentManager content, Vector2 position, string normalPath, string hoverPath) {
        ApplyTextures(content, position, Vector2.Zero, normalPath, hoverPath, null);
    }
    public void SetTexture(Vector2 position, Texture2D texture) {
        normalTexture = texture;
        ApplyTextures(null, position, Vector2.Zero, null, null, null);
    }
    /// <summary>
    /// A null path keeps the texture already held. A zero size means the normal texture's pixel
    /// size, which needs normalTexture to be set. Scale is not applied here, so these bounds are
    /// unscaled.
    /// </summary>
    public void ApplyTextures(ContentManager content, Vector2 position, Vector2 size, string normalPath, string hoverPath, string pressedPath) {
        if (normalPath != null) {
            normalTexture = Bootstrap.LoadContent<Texture2D>(content, normalPath);
        }
        if (hoverPath != null) {
            hoverTexture = Bootstrap.LoadContent<Texture2D>(content, hoverPath);
        }
        if (pressedPath != null) {
            pressedTexture = Bootstrap.LoadContent<Texture2D>(content, pressedPath);
        }
        if (size == Vector2.Zero) {
            size = new Vector2(normalTexture.Width, normalTexture.Height);
        }
        TextureBounds = new Rectangle(0, 0, (int)size.X, (int)size.Y);
        HitBounds = new Rectangle((int)position.X, (int)position.Y, TextureBounds.Width, TextureBounds.Height);
        Position = position;
    }
    public void UpdateState() {
        // A disabled button keeps its last hover, pressed and pending state. previousMouseState is
        // not refreshed either, so the first update after re-enabling compares against an older
        // mouse state.
        if (!IsEnabled) {
            return;
        }
        // While no window has focus, nothing is read and every flag keeps its value.
        if (!Bootstrap.IsAnyWindowFocused()) {
            return;
        }
        mouseState = Mouse.GetState();
        if (HitBounds.Contains(mouseState.X, mouseState.Y)) {
            IsHovered = true;
        } else {
            IsHovered = false;
        }
        if (IsHovered && mouseState.LeftButton == ButtonState.Pressed) {
            IsPressed = true;
        } else {
            IsPressed = false;
        }
        // A click is the release edge: pressed last frame, released this frame, with the cursor
        // inside HitBounds now. The press itself need not have started inside.
        if (mouseState.LeftButton == ButtonState.Released && previousMouseState.LeftButton == ButtonState.Pressed && IsHovered) {
            SetClickPending(true);
            IsPressed = false;
        } else {
            SetClickPending(false);
        }
        previousMouseState = mouseState;
    }
    public void Draw(SpriteBatch spriteBatch) {
        DrawWithEffects(spriteBatch, SpriteEffects.None);
    }
    public void DrawWithEffects(SpriteBatch spriteBatch, SpriteEffects effects) {
        Color color;
        if (IsEnabled) {
            color = Tint;
        } else {
            // Disabled buttons keep the tint's colour at alpha 100 of 255.
            color = new Color(Tint.R, Tint.G, Tint.B, 100);
        }
        // Hover wins unless a pressed texture exists and the button is pressed. Otherwise the
        // pressed texture is used, then the normal one.
        if (hoverTexture != null && IsHovered && !(pressedTexture != null && IsPressed)) {
            spriteBatch.Draw(hoverTexture, Position, new Rectangle(0, 0, hoverTexture.Width, hoverTexture.Height), color, 0f, Vector2.Zero, GetScale(), effects, 0f);
        } else if (pressedTexture != null && IsPressed) {
            spriteBatch.Draw(pressedTexture, Position, new Rectangle(0, 0, pressedTexture.Width, pressedTexture.Height), color, 0f, Vector2.Zero, GetScale(), effects, 0f);
        } else if (normalTexture != null) {
            spriteBatch.Draw(normalTexture, Position, new Rectangle(0, 0, normalTexture.Width, normalTexture.Height), color, 0f, Vector2.Zero, GetScale(), effects, 0f);
        }
        // && binds tighter than ||. The outline is drawn only with the debug view on and at least
        // one simulator present.
        if (Bootstrap.Physics != null && GameScreen.DebugViewEnabled || GameScreen.PhysicsSimulator != null && GameScreen.DebugViewEnabled) {
            // The brush is created on the first debug draw, using the sprite batch's graphics
            // device.
            if (debugBrush == null) {
                debugBrush = new LineBrush(1, Color.Red);
                debugBrush.Load(spriteBatch.GraphicsDevice);
            }
            debugBrush.Draw(spriteBatch, new Vector2(HitBounds.Left, HitBounds.Top), new Vector2(HitBounds.Right, HitBounds.Top));
            debugBrush.Draw(spriteBatch, new Vector2(HitBounds.Left, HitBounds.Top), new Vector2(HitBounds.Left, HitBounds.Bottom));
            debugBrush.Draw(spriteBatch, new Vector2(HitBounds.Right, HitBounds.Top), new Vector2(HitBounds.Right, HitBounds.Bottom));
            debugBrush.Draw(spriteBatch, new Vector2(HitBounds.Left, HitBounds.Bottom), new Vector2(HitBounds.Right, HitBounds.Bottom));
        }
    }
}
