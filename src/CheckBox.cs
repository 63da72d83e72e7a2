using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// A button with two looks: "up" and "down" (selected, shown while showFrom is set).
/// A click (mouse released over it) is kept until IsClicked takes it.
/// </summary>
public sealed class CheckBox
{
    Texture2D upTexture;
    Texture2D downTexture;
    Texture2D hoverTexture;
    MouseState mouseState;
    MouseState previousMouseState;
    bool isHovered;

    /// <summary>
    /// The position given at load time; it does not move.
    /// </summary>
    public Vector2 anchor;

    /// <summary>
    /// The top-left corner the box is drawn and hit at.
    /// </summary>
    public Vector2 Position;

    /// <summary>
    /// The size of the box, at (0,0).
    /// </summary>
    public Rectangle Bounds;

    /// <summary>
    /// The box on screen (its hit area).
    /// </summary>
    public Rectangle HitBounds;

    /// <summary>
    /// Draws the box in its selected ("down") look.
    /// </summary>
    public bool isSelected;

    /// <summary>
    /// A click not yet taken by IsClicked.
    /// </summary>
    public bool clickPending;

    public void LoadContent(ContentManager content, Vector2 position, string upPath, string downPath)
    {
        // No hover look: hovering draws the up texture.
        LoadContent(content, position, upPath, downPath, null);
    }

    public void LoadContent(ContentManager content, Vector2 position, string upPath, string downPath, string hoverPath)
    {
        upTexture = Bootstrap.LoadContent<Texture2D>(content, upPath);
        downTexture = Bootstrap.LoadContent<Texture2D>(content, downPath);
        if (hoverPath != null)
        {
            hoverTexture = Bootstrap.LoadContent<Texture2D>(content, hoverPath);
        }
        // Bounds and the hit area use the up texture's size for every look.
        Bounds = new Rectangle(0, 0, upTexture.Width, upTexture.Height);
        anchor = position;
        SetPosition(position);
    }

    public void SetPosition(Vector2 position)
    {
        Position = position;
        // The hit area truncates the position to whole pixels.
        HitBounds = new Rectangle((int)position.X, (int)position.Y, Bounds.Width, Bounds.Height);
    }

    /// <summary>
    /// Reads the mouse; a release of the left button over the box is a click.
    /// </summary>
    public void Update()
    {
        // Without focus the mouse is not read. Hover and the previous state stay as they were.
        if (!Bootstrap.IsAnyWindowFocused())
        {
            return;
        }
        mouseState = Mouse.GetState();
        isHovered = HitBounds.Contains(mouseState.X, mouseState.Y);
        // A click is a release over the box after a press seen on the previous read. The press may
        // start outside the box.
        if (isHovered && mouseState.LeftButton == ButtonState.Released && previousMouseState.LeftButton == ButtonState.Pressed)
        {
            clickPending = true;
        }
        previousMouseState = mouseState;
    }

    /// <summary>
    /// Takes the click: true once per click.
    /// </summary>
    public bool IsClicked()
    {
        // Read and clear, so each click is reported once.
        bool result = clickPending;
        clickPending = false;
        return result;
    }

    public void SetClicked(bool value)
    {
        // Lets callers raise or cancel a click without the mouse.
        clickPending = value;
    }

    public void Draw(SpriteBatch spriteBatch)
    {
        Texture2D texture = upTexture;
        // The selected look wins over hover.
        if (isSelected)
        {
            texture = downTexture;
        }
        else if (hoverTexture != null && isHovered)
        {
            texture = hoverTexture;
        }
        // Drawn at Position at the texture's own size.
        spriteBatch.Draw(texture, Position, null, Color.White);
    }
}
