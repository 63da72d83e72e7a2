#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Text.RegularExpressions;
#endregion

/// <summary>
/// Simple textbox that takes keyboard input once it is clicked
/// and draws a blinking caret behind the entered text.
/// </summary>
public sealed class TextInputBox : Alignments
{
    #region Fields and Properties
    //listens to the keyboard while the box has focus
    private static KeyboardListener keyboardListener;

    //represents the windows handler, control over the keyboard
    private static IntPtr handle;

    //accuamulates over time to control blinking caret
    private int blinkerCount;

    //true while the caret is shown during the blink cycle
    private bool blinkerVisible;

    //represents the dimensions of the entered text
    private Vector2 textSize;

    //false when the wrapped text no longer fits, the caret is then hidden
    private bool canDrawCaret;

    //true while the box accepts keyboard input
    private bool focused;

    //true once the user confirmed the input
    private bool confirmed;

    //enables wrapping of the text
    private bool wrapEnabled;

    //text that is drawn as caret
    private string placeholderText;

    //offset added to the caret location
    private Vector2 textOffset;

    //represents how long it will take for the caret to finish blinking
    private int blinkInterval;
    #endregion

    #region Constructor
    /// <summary>
    /// Constructor of the GUI component
    /// </summary>
    /// <param name="game">game that contains this GUI component</param>
    /// <param name="sentBackgroundImg"></param>
    /// <param name="sentFont"></param>
    public TextInputBox(Game game, Texture2D sentBackgroundImg, SpriteFont sentFont) : base(game, sentBackgroundImg, sentFont)
    {
        handle = game.Window.Handle;
        SetConfirmed(false);
        SetBlinkInterval(350);
        blinkerCount = 0;
        blinkerVisible = false;
        SetTextOffset(Vector2.Zero);
        SetPlaceholderText("???");
        SetWrapEnabled(true);
        canDrawCaret = true;
    }
    #endregion

    #region Getters and Setters
    public bool IsFocused()
    {
        return this.focused;
    }

    protected void SetFocused(bool focused)
    {
        this.focused = focused;
    }

    public bool IsConfirmed()
    {
        return this.confirmed;
    }

    protected void SetConfirmed(bool confirmed)
    {
        this.confirmed = confirmed;
    }

    public bool IsWrapEnabled()
    {
        return this.wrapEnabled;
    }

    public void SetWrapEnabled(bool wrapEnabled)
    {
        this.wrapEnabled = wrapEnabled;
    }

    public string GetPlaceholderText()
    {
        return this.placeholderText;
    }

    public void SetPlaceholderText(string placeholderText)
    {
        this.placeholderText = placeholderText;
    }

    protected Vector2 GetTextSize()
    {
        return this.textSize;
    }

    protected void SetTextSize(Vector2 textSize)
    {
        this.textSize = textSize;
    }

    public Vector2 GetTextOffset()
    {
        return this.textOffset;
    }

    public void SetTextOffset(Vector2 textOffset)
    {
        this.textOffset = textOffset;
    }

    public int GetBlinkInterval()
    {
        return this.blinkInterval;
    }

    public void SetBlinkInterval(int blinkInterval)
    {
        this.blinkInterval = blinkInterval;
    }
    #endregion

    #region Update and Draw
    /// <summary>
    /// Blinks the caret and, while focused, appends the typed text.
    /// </summary>
    /// <param name="gameTime">time passed since the last frame</param>
    public override void Update(GameTime gameTime)
    {
        //delta timing
        blinkerCount += gameTime.ElapsedGameTime.Milliseconds;

        // The caret toggles once per interval, so with the default 350 ms it stays on for about
        // 350 ms and then off for about 350 ms.
        if (blinkerCount > GetBlinkInterval())
        {
            blinkerVisible = !blinkerVisible;
            blinkerCount = 0;
        }

        if (IsFocused())
        {
            // The listener is static and so shared by every box; the one created here uses the
            // window handle of the most recently built box.
            if (keyboardListener == null)
            {
                createListener();
            }

            //the user is done entering text
            if (keyboardListener.WasEnterPressed())
            {
                // Returns before any typed text is applied, so characters sent in the same frame
                // as Enter are dropped.
                SetConfirmed(true);
                ReleaseInput();
                return;
            }

            // A max length of 0 means no limit.
            if (getMaxCharacters() == 0 || getText().Length < getMaxCharacters())
            {
                // Typing is accepted only while twice the last measured text width fits the
                // restriction; past that by 40 pixels the last character is dropped. With a
                // restriction of 200, a width of 110 stops input, and 125 (250 - 40 = 210) trims a
                // character.
                if (getWidthRestriction() >= GetTextSize().X * 2f)
                {
                    string typed = keyboardListener.GetTypedText();
                    if (typed.Length > 0)
                    {
                        //only alphanumeric characters are accepted
                        Regex rgx = new Regex("[^a-zA-Z0-9 -]");
                        setText(getText() + rgx.Replace(typed, string.Empty));
                        if (getMaxCharacters() > 0 && getText().Length > getMaxCharacters())
                        {
                            // Pasting or fast typing can add several characters at once, so the
                            // result is cut back to the maximum.
                            setText(getText().Substring(0, getMaxCharacters()));
                        }
                    }
                }
                else if (getText().Length > 1 && getWidthRestriction() <= GetTextSize().X * 2f - 40f)
                {
                    setText(getText().Substring(0, getText().Length - 1));
                }
            }

            keyboardListener.ClearState();

            if (keyboardListener.WasBackspacePressed() && getText().Length > 0)
            {
                setText(getText().Substring(0, getText().Length - 1));
            }
        }
    }

    /// <summary>
    /// Draws the box and, while focused, the blinking caret.
    /// </summary>
    /// <param name="gameTime">Time that passed since the last call to Draw</param>
    public override void Draw(GameTime gameTime)
    {
        base.Draw(gameTime);

        if (IsFocused() && canDrawCaret && blinkerVisible)
        {
            // An empty multi-line box takes its caret position from wrapping the empty string;
            // non-empty multi-line text keeps the size from the last WrapText.
            if (isMultiLine() && getText() == string.Empty)
            {
                WrapText(getText());
            }
            else if (getText() == string.Empty)
            {
                // Width 0 with the height of a space puts the caret at the start of an empty
                // single line.
                textSize = getFont().MeasureString(" ") * new Vector2(0, getScale().Y);
            }
            else if (!isMultiLine())
            {
                textSize = getFont().MeasureString(getText()) * getScale();
            }

            // The caret is drawn at the end of the measured text, plus the anchor, position and
            // offset.
            getSpriteBatch().DrawString(getFont(), GetPlaceholderText(), GetTextSize() + getAnchorPoint() + getPosition() + GetTextOffset(),
                getTextColor(), getRotation(), getOrigin(), getScale(), SpriteEffects.None, 0.5f);
        }
    }
    #endregion

    #region Input
    private void createListener()
    {
        if (keyboardListener == null)
        {
            keyboardListener = new KeyboardListener(handle);
        }
    }

    /// <summary>
    /// Checks the location in relation to this box and gives it focus when it is inside.
    /// </summary>
    /// <param name="mouseLoc">location on screen</param>
    /// <returns>true if the location is inside the component</returns>
    public bool IsPointOver(Vector2 mouseLoc)
    {
        // A focused box ignores this call, so only ReleaseInput can take focus away.
        if (IsFocused())
        {
            return false;
        }

        updateBounds();
        Rectangle rect = new Rectangle((int)getPosition().X, (int)getPosition().Y, (int)getSizeX(), (int)getSizeY());
        bool inside = rect.Contains(new Point((int)mouseLoc.X, (int)mouseLoc.Y));

        SetFocused(inside);
        return inside;
    }

    /// <summary>
    /// Checks the mouse location in relation to this box and gives it focus when it is inside.
    /// </summary>
    /// <param name="mouseLoc">Mouse delivers the location on screen</param>
    /// <returns>true if the user clicked inside the component</returns>
    public bool HandleClick(Point mouseLoc)
    {
        if (IsFocused())
        {
            return false;
        }

        updateBounds();
        Rectangle rect = new Rectangle((int)getPosition().X, (int)getPosition().Y, (int)getSizeX(), (int)getSizeY());
        bool inside = rect.Contains(mouseLoc);

        SetFocused(inside);
        return inside;
    }

    /// <summary>
    /// Removes the focus and frees the keyboard listener.
    /// </summary>
    public void ReleaseInput()
    {
        // Because the listener is static, releasing any focused box disposes the listener for
        // every box.
        if (IsFocused())
        {
            SetFocused(false);
            if (keyboardListener != null)
            {
                keyboardListener.Dispose();
            }
            keyboardListener = null;
        }
    }
    #endregion

    #region Text wrapping
    /// <summary>
    /// Wraps the text at the text bounds and moves the caret behind the last word.
    /// </summary>
    /// <param name="text">text to wrap</param>
    /// <returns>the wrapped text</returns>
    protected override string WrapText(string text)
    {
        // With wrapping disabled the text is still wrapped, but the caret is hidden.
        if (IsWrapEnabled())
        {
            canDrawCaret = true;
        }
        else
        {
            canDrawCaret = false;
        }

        string line = string.Empty;
        string result = string.Empty;
        char[] delimiters = new char[] { ' ' }; //delimiters for the split string

        //it will chop up the string by every space it encounters
        string[] words = text.Split(delimiters);
        Vector2 bounds = getTextBounds();

        bool newLine = false;
        foreach (string word in words)
        {
            if (getFont().MeasureString(line + word).X * getScale().X > bounds.X)
            {
                // When the next line would no longer fit, the remaining words are dropped and the
                // caret hidden; LeftDynamicRight is exempt and keeps growing.
                if ((getFont().MeasureString(result).Y + getFont().LineSpacing) * getScale().Y > bounds.Y &&
                    getAlignment() != TextAlignment.LeftDynamicRight)
                {
                    canDrawCaret = false;
                    break;
                }

                result += line + '\n';
                newLine = true;
                line = string.Empty;
            }

            // Every word keeps a trailing space, so the caret lands one space after the last word.
            line += word + ' ';
        }

        //resets the caret so it's ready for the next frame draw round
        textSize.X = getFont().MeasureString(line).X * getScale().X;
        // Before any line break one LineSpacing is added so the caret height covers the current
        // line.
        textSize.Y = (getFont().MeasureString(result).Y +
            (newLine ? 0 : (float)getFont().LineSpacing)) * getScale().Y;

        return result + line;
    }
    #endregion
}
