/*
 * Draws one row: a tinted background bar with optional text on the left and right, each centred on
 * the bar. The texts, margins and fonts are set through the fields or the Set methods, and are
 * read on each Draw call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

public sealed class RowLabel {
    public Color LeftTextColor = Color.Black;
    public Color RightTextColor = Color.Black;
    public Texture2D Background;
    public string RightText = string.Empty;
    public float LeftMargin;
    public float RightMargin;
    public SpriteFont RightFont;
    public string LeftText = string.Empty;
    public SpriteFont LeftFont;
    public float TextScale = 1f;

    public RowLabel(Texture2D overlay, float scale) {
        Background = overlay;
        TextScale = scale;
    }

    public RowLabel(ContentManager content, float scale) {
        Background = Bootstrap.LoadContent<Texture2D>(content, @"Graphics\Load Bar");
        TextScale = scale;
    }

    public void SetRightText(string text, float margin, SpriteFont font, bool addPoints) {
        RightText = text;
        RightMargin = margin;
        RightFont = font;
    }

    public void SetLeftText(string text, float margin, SpriteFont font) {
        LeftText = text;
        LeftMargin = margin;
        LeftFont = font;
    }

    public void SetTexts(string leftText, string rightText, float leftMargin, float rightMargin, SpriteFont leftFont, SpriteFont rightFont) {
        LeftText = leftText;
        LeftMargin = leftMargin;
        LeftFont = leftFont;
        RightText = rightText;
        RightMargin = rightMargin;
        RightFont = rightFont;
    }

    /// <summary>
    /// The source rectangle copies the texture's top-left region, bounds.Width by bounds.Height
    /// minus one pixels, at scale 1, so the bar is cropped rather than stretched.
    /// </summary>
    public void Draw(SpriteBatch sb, Color barColor, Rectangle bounds) {
        //We want to draw the bar first
        sb.Draw(Background, new Vector2(bounds.X, bounds.Y), new Rectangle(0, 0, bounds.Width, bounds.Height - 1), barColor, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);

        // A text is skipped only when it equals the empty string, and its font must be set before
        // it is drawn.
        if (RightText != string.Empty) {
            Vector2 rightPos = new Vector2(bounds.X, bounds.Right - RightMargin);

            Vector2 rightSz = RightFont.MeasureString(RightText);

            // With the origin set to the text's full measured width, the text's right edge lands
            // here. For example, X=10, Width=200 and RightMargin=15 put it at 190.
            rightPos.X = bounds.X + bounds.Width - RightMargin - 5;
            rightPos.Y = bounds.Y + bounds.Height / 2;

            //Draw the right text
            sb.DrawString(RightFont, RightText, rightPos, RightTextColor, 0f, new Vector2(rightSz.X, rightSz.Y / 2), TextScale, SpriteEffects.None, 0f);
        }

        if (LeftText != string.Empty) {
            Vector2 leftPos = Vector2.Zero;

            Vector2 leftSz = LeftFont.MeasureString(LeftText);

            leftPos.X = bounds.X + LeftMargin;
            // The origin is half the measured height, so the text is centred on the bar's middle
            // row. Height/2 uses integer division.
            leftPos.Y = bounds.Y + bounds.Height / 2;

            //Draw the left text
            sb.DrawString(LeftFont, LeftText, leftPos, LeftTextColor, 0f, new Vector2(0, leftSz.Y / 2), TextScale, SpriteEffects.None, 0f);
        }
    }
}
