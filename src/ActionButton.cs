using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A flat button with a coloured border, inner, hover and pressed colour, and a text colour while hovered (glow).
/// </summary>
public class ActionButton : Button
{
    /// <summary>
    /// Text colour to use while the pointer is over the button.
    /// </summary>
    private Color glowColor = Color.White;
    private Color normalTextColor;
    private bool hovered;

    public ActionButton()
    {
        this.FlatStyle = FlatStyle.Flat;
        this.FlatAppearance.BorderSize = 2;
        this.normalTextColor = this.ForeColor;
    }

    public Color BorderColor
    {
        // Border, hover and pressed colours live in FlatAppearance, which only takes effect
        // because the constructor sets FlatStyle.Flat.
        get { return this.FlatAppearance.BorderColor; }
        set { this.FlatAppearance.BorderColor = value; }
    }

    /// <summary>Text colour while the pointer is over the button.</summary>
    public Color GlowColor
    {
        get { return this.glowColor; }
        set
        {
            this.glowColor = value;
            // While hovered, the new glow shows at once. Otherwise it waits for the next pointer
            // entry.
            if (this.hovered)
                this.ForeColor = value;
        }
    }

    public Color HoverColor
    {
        get { return this.FlatAppearance.MouseOverBackColor; }
        set { this.FlatAppearance.MouseOverBackColor = value; }
    }

    public Color InnerColor
    {
        get { return this.BackColor; }
        set { this.BackColor = value; }
    }

    public Color PressedColor
    {
        get { return this.FlatAppearance.MouseDownBackColor; }
        set { this.FlatAppearance.MouseDownBackColor = value; }
    }

    public void SetBorderColor(Color value) { this.BorderColor = value; }

    public void SetGlowColor(Color value) { this.GlowColor = value; }

    public void SetHoverColor(Color value) { this.HoverColor = value; }

    public void SetInnerColor(Color value) { this.InnerColor = value; }

    public void SetPressedColor(Color value) { this.PressedColor = value; }

    protected override void OnMouseEnter(EventArgs e)
    {
        this.hovered = true;
        // Taken on every entry, so a ForeColor set while the pointer was away is what OnMouseLeave
        // restores.
        this.normalTextColor = this.ForeColor;
        this.ForeColor = this.glowColor;
        base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        this.hovered = false;
        this.ForeColor = this.normalTextColor;
        base.OnMouseLeave(e);
    }
}
