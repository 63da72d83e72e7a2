using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// A panel with up to three text labels.
/// </summary>
public sealed class PanelLabel
{
    /// <summary>
    /// The panel texture.
    /// </summary>
    public Texture2D Panel;
    /// <summary>
    /// The font used.
    /// </summary>
    public SpriteFont Font;

    /// <summary>
    /// The right-aligned text.
    /// </summary>
    public string rightLabel = string.Empty;
    /// <summary>
    /// The left-aligned text.
    /// </summary>
    public string leftLabel = string.Empty;
    /// <summary>
    /// The right-aligned text drawn below the right label.
    /// </summary>
    public string rightSubLabel = string.Empty;

    /// <summary>
    /// The left inset value.
    /// </summary>
    public float leftInset = 15;
    /// <summary>
    /// The right inset value.
    /// </summary>
    public float rightInset = 7;

    /// <summary>
    /// Initializes a new instance of the <see cref="PanelLabel"/> class.
    /// </summary>
    /// <param name="texture">The texture.</param>
    /// <param name="offPos">The off pos.</param>
    public PanelLabel(Texture2D texture, float offPos)
    {
        Panel = texture;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PanelLabel"/> class.
    /// </summary>
    /// <param name="contentManager">The content manager.</param>
    /// <param name="offPos">The offscreenposition.</param>
    public PanelLabel(Microsoft.Xna.Framework.Content.ContentManager contentManager, float offPos)
    {
        // Uses the shared back_drop asset as the panel.
        Panel = Bootstrap.LoadContent<Texture2D>(contentManager, "Menus/back_drop");
    }

    /// <summary>
    /// Updates the label.
    /// </summary>
    /// <param name="rightLabel">The right text.</param>
    /// <param name="leftLabel">The left text.</param>
    /// <param name="rightSubLabel">The right sub text.</param>
    /// <param name="font">The font.</param>
    public void SetText(string rightLabel, string leftLabel, string rightSubLabel, SpriteFont font)
    {
        this.rightLabel = rightLabel;
        this.leftLabel = leftLabel;
        this.rightSubLabel = rightSubLabel;
        this.Font = font;
    }

    /// <summary>
    /// Draws the specified batch.
    /// </summary>
    /// <param name="batch">The batch.</param>
    /// <param name="tintColor">Color of the tint.</param>
    /// <param name="drawLocation">The draw location.</param>
    public void Draw(SpriteBatch batch, Color tintColor, Rectangle drawLocation)
    {
        // The texture is drawn unscaled and cropped to the target size minus one row, so it must
        // be at least that large.
        batch.Draw(Panel, new Vector2(drawLocation.X, drawLocation.Y), new Rectangle(0, 0, drawLocation.Width, drawLocation.Height - 1), tintColor, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
        if (rightLabel != null)
        {
            Vector2 rightPos = new Vector2(drawLocation.X, drawLocation.Right - rightInset);
            // Font must be set through SetText before Draw, because every label is measured with
            // it.
            Vector2 rightSize = Font.MeasureString(rightLabel);
            rightPos.X = drawLocation.X + drawLocation.Width - rightInset;
            rightPos.Y = drawLocation.Y + (drawLocation.Height / 2);
            // The origin at (width, half height) right-aligns the text rightInset pixels inside
            // the panel, centred and raised 5 pixels. Example: X=0 and Width=200 put the text's
            // right edge at 193.
            batch.DrawString(Font, rightLabel, rightPos - new Vector2(0,5), Color.Black, 0, new Vector2(rightSize.X, rightSize.Y / 2), 0.5f, SpriteEffects.None, 0);
        }

        if (leftLabel != string.Empty)
        {
            Vector2 leftPos = Vector2.Zero;
            Vector2 leftSize = Font.MeasureString(leftLabel);
            leftPos.X = drawLocation.X + leftInset;
            leftPos.Y = drawLocation.Y + (drawLocation.Height / 2);
            // Origin (0, half height) makes the text start leftInset pixels from the left edge,
            // centred and raised 5 pixels.
            batch.DrawString(Font, leftLabel, leftPos - new Vector2(0, 5), Color.Black, 0, new Vector2(0, leftSize.Y / 2), 0.5f, SpriteEffects.None, 0);
        }
        if (rightSubLabel != string.Empty)
        {
            Vector2 subPos = new Vector2(drawLocation.X, drawLocation.Right - rightInset);
            Vector2 subSize = Font.MeasureString(rightSubLabel);
            subPos.X = drawLocation.X + drawLocation.Width - rightInset;
            subPos.Y = drawLocation.Y + (drawLocation.Height / 2);
            // Drawn 10 below centre at scale 0.45, so it sits 15 pixels under the right label, in
            // a muted colour.
            batch.DrawString(Font, rightSubLabel, subPos + new Vector2(0, 10), new Color(72, 94, 109), 0, new Vector2(subSize.X, subSize.Y / 2), 0.45f, SpriteEffects.None, 0);
        }
    }
}
