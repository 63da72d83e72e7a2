using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A flat button with a coloured border, inner, hover and pressed colour, and a text colour while hovered (glow).
/// </summary>
public class ActionButton : Button
{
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

    public void __n7c75e1da868bac778aad96a6(Color value) { this.BorderColor = value; }

    public void __n7fb6cc90c2c094773c076c84(Color value) { this.GlowColor = value; }

    public void __n4a72dd0307835eac77c26710(Color value) { this.HoverColor = value; }

    public void __nd78d170420bb961ad42b6fb3(Color value) { this.InnerColor = value; }

    public void __n1b46958b0dd0b55981875e0d(Color value) { this.PressedColor = value; }

    protected override void OnMouseEnter(EventArgs e)
    {
        this.hovered = true;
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
