#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DemoBaseXNA.DrawingSystem;
#endregion

/// <summary>
/// Base of the GUI text components: a background image with a line of text
/// placed inside it by the chosen alignment.
/// </summary>
public abstract class Alignments : DrawableGameComponent
{
    /// <summary>
    /// Where the text sits inside the box.
    /// </summary>
    public enum TextAlignment
    {
        //left edge, centred vertically
        Left,
        //centred both ways
        Center,
        //centred while it fits, else from the left edge; centred vertically
        HAutoVCenter,
        //from the left edge; once wider than the box its end stays at the right edge
        LeftDynamicRight
    }

    #region Fields
    private Texture2D backgroundImg;
    private SpriteFont font;
    private SpriteBatch spriteBatch;

    private string text = string.Empty;
    private Vector2 position;
    private Vector2 scale = new Vector2(1f);
    private Color textColor = Color.Black;
    private float rotation;
    private float layerDepth;
    private float alpha = 1f;
    private float drawBounds;
    private TextAlignment alignment = TextAlignment.Left;
    private bool multiLine;

    //0 means no limit
    private int maxCharacters;

    //widest the typed text may grow, no limit unless set
    private float widthRestriction = float.MaxValue;

    private float sizeX;
    private float sizeY;

    private LineBrush boundsBrush;
    #endregion

    #region Constructor
    /// <summary>
    /// Constructor of the GUI component
    /// </summary>
    /// <param name="game">game that contains this GUI component</param>
    /// <param name="backgroundImg">image drawn behind the text</param>
    /// <param name="font">font of the text</param>
    protected Alignments(Game game, Texture2D backgroundImg, SpriteFont font) : base(game)
    {
        this.backgroundImg = backgroundImg;
        this.font = font;
        updateBounds();
    }
    #endregion

    #region Getters and Setters
    public string getText()
    {
        return text;
    }

    public void setText(string text)
    {
        // Null is stored as empty, so measuring, splitting and drawing never see null.
        this.text = text ?? string.Empty;
    }

    public SpriteFont getFont()
    {
        return font;
    }

    public Vector2 getScale()
    {
        return scale;
    }

    public void setScale(Vector2 scale)
    {
        this.scale = scale;
        // The box size depends on the scale, so it is recomputed at once.
        updateBounds();
    }

    public bool isMultiLine()
    {
        return multiLine;
    }

    public void setMultiLine(bool multiLine)
    {
        this.multiLine = multiLine;
    }

    public SpriteBatch getSpriteBatch()
    {
        return spriteBatch;
    }

    public void setSpriteBatch(SpriteBatch spriteBatch)
    {
        this.spriteBatch = spriteBatch;
    }

    public Vector2 getPosition()
    {
        return position;
    }

    public void setPosition(Vector2 position)
    {
        this.position = position;
    }

    public Color getTextColor()
    {
        return textColor;
    }

    public void setTextColor(Color textColor)
    {
        this.textColor = textColor;
        // The outline brush carries the text colour, so it is dropped here and rebuilt by the next
        // Draw.
        boundsBrush = null;
    }

    public float getRotation()
    {
        return rotation;
    }

    public void setRotation(float rotation)
    {
        this.rotation = rotation;
    }

    public void setLayerDepth(float layerDepth)
    {
        this.layerDepth = layerDepth;
    }

    /// <summary>
    /// Opacity of the background image only (0 hides it); the text keeps its colour.
    /// </summary>
    public void setAlpha(float alpha)
    {
        this.alpha = alpha;
    }

    /// <summary>
    /// Thickness of an outline drawn around the box, 0 draws none.
    /// </summary>
    public void setDrawBounds(float drawBounds)
    {
        this.drawBounds = drawBounds;
        // The brush thickness comes from this value, so the brush is rebuilt by the next Draw.
        boundsBrush = null;
    }

    public TextAlignment getAlignment()
    {
        return alignment;
    }

    public void setAlignment(TextAlignment alignment)
    {
        this.alignment = alignment;
    }

    public int getMaxCharacters()
    {
        return maxCharacters;
    }

    public void setMaxCharacters(int maxCharacters)
    {
        this.maxCharacters = maxCharacters;
    }

    public float getWidthRestriction()
    {
        return widthRestriction;
    }

    public void setWidthRestriction(float widthRestriction)
    {
        this.widthRestriction = widthRestriction;
    }

    public Vector2 getOrigin()
    {
        // Always zero: rotation turns the background and the text about their top-left corners.
        return Vector2.Zero;
    }

    public float getSizeX()
    {
        return sizeX;
    }

    public float getSizeY()
    {
        return sizeY;
    }

    /// <summary>
    /// The area the text may fill, for wrapping.
    /// </summary>
    public Vector2 getTextBounds()
    {
        return new Vector2(sizeX, sizeY);
    }

    /// <summary>
    /// Offset of the text's top-left corner from the box position, by the alignment.
    /// </summary>
    public Vector2 getAnchorPoint()
    {
        return getAnchorPoint(multiLine ? WrapText(text) : text);
    }

    private Vector2 getAnchorPoint(string shown)
    {
        Vector2 textSize = font.MeasureString(shown) * scale;
        // An empty string is given one line's height, so it is centred vertically like a line of
        // text.
        if (shown.Length == 0)
        {
            textSize.Y = font.LineSpacing * scale.Y;
        }

        // Box 40 high, text 20 high: y = 10. Taller text gives a negative y and overflows equally
        // above and below.
        float y = (sizeY - textSize.Y) / 2f;
        switch (alignment)
        {
            case TextAlignment.Center:
                return new Vector2((sizeX - textSize.X) / 2f, y);
            case TextAlignment.HAutoVCenter:
                // Box 200 wide, text 150: x = 25. Text 250: x = 0, overflowing to the right.
                return new Vector2(textSize.X <= sizeX ? (sizeX - textSize.X) / 2f : 0f, y);
            case TextAlignment.LeftDynamicRight:
                // Box 200 wide, text 150: x = 0. Text 250: x = -50, so the last 200 units stay
                // inside the box and the start overflows to the left.
                return new Vector2(Math.Min(0f, sizeX - textSize.X), y);
            default:
                return new Vector2(0f, y);
        }
    }
    #endregion

    /// <summary>
    /// Recomputes the size of the box (the background image at the current scale).
    /// </summary>
    public void updateBounds()
    {
        if (backgroundImg != null)
        {
            // With a background, the box is the image's size at the current scale.
            sizeX = backgroundImg.Width * scale.X;
            sizeY = backgroundImg.Height * scale.Y;
        }
        else
        {
            // Without a background, the box is the current text's width and one line high. It
            // changes whenever the text changes.
            sizeX = font.MeasureString(text).X * scale.X;
            sizeY = font.LineSpacing * scale.Y;
        }
    }

    /// <summary>
    /// Breaks the text into lines that fit the box.
    /// </summary>
    protected virtual string WrapText(string text)
    {
        string line = string.Empty;
        string result = string.Empty;

        foreach (string word in text.Split(' '))
        {
            // A line's first word is always kept, even if wider than the box, so words are never
            // split.
            if (line.Length > 0 && font.MeasureString(line + word).X * scale.X > sizeX)
            {
                result += line.TrimEnd(' ') + '\n';
                line = string.Empty;
            }
            line += word + ' ';
        }

        return result + line.TrimEnd(' ');
    }

    /// <summary>
    /// Draws the background and the text with the sprite batch given by setSpriteBatch,
    /// between its Begin and End.
    /// </summary>
    public override void Draw(GameTime gameTime)
    {
        // Nothing is drawn until setSpriteBatch is called. The caller owns Begin and End.
        if (spriteBatch == null)
        {
            return;
        }

        // Recomputed every frame because setText does not update the bounds.
        updateBounds();

        if (backgroundImg != null && alpha > 0f)
        {
            // Alpha above 1 is clamped. Example: 0.5 gives 127. Zero or less is skipped by the
            // check above.
            byte a = (byte)(Math.Min(1f, alpha) * 255);
            spriteBatch.Draw(backgroundImg, new Rectangle((int)position.X, (int)position.Y, (int)sizeX, (int)sizeY), null,
                new Color(255, 255, 255, a), rotation, getOrigin(), SpriteEffects.None, layerDepth);
        }

        // Wrapped once, and the same string is used for the anchor so the offset matches what is
        // drawn.
        string shown = multiLine ? WrapText(text) : text;
        spriteBatch.DrawString(font, shown, position + getAnchorPoint(shown), textColor, rotation, getOrigin(), scale, SpriteEffects.None, layerDepth);

        if (drawBounds > 0f)
        {
            if (boundsBrush == null)
            {
                // Built lazily because it needs the graphics device. The thickness is at least 1,
                // so 0.5 draws 1.
                boundsBrush = new LineBrush((int)Math.Max(1f, drawBounds), textColor);
                boundsBrush.Load(spriteBatch.GraphicsDevice);
            }
            Vector2 topRight = position + new Vector2(sizeX, 0);
            Vector2 bottomLeft = position + new Vector2(0, sizeY);
            Vector2 bottomRight = position + new Vector2(sizeX, sizeY);
            // The four edges go clockwise from the top-left corner. The outline ignores rotation.
            boundsBrush.Draw(spriteBatch, position, topRight);
            boundsBrush.Draw(spriteBatch, topRight, bottomRight);
            boundsBrush.Draw(spriteBatch, bottomRight, bottomLeft);
            boundsBrush.Draw(spriteBatch, bottomLeft, position);
        }
    }
}
