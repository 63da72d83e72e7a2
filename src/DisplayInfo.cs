using System;
using System.Drawing;

/// <summary>
/// The framed window's images (plain placeholders of the sizes MainForm lays out) and window sizes.
/// </summary>
internal static class DisplayInfo
{
    /// <summary>
    /// Each image is created on first request and then shared by every caller. Disposing one would
    /// break later users.
    /// </summary>
    static Bitmap classicFrame, exitNormal, exitHover, exitPressed, gameViewSplash, cursorArrow, cursorGrab, cursorHand, updateIcon, helpIcon;

    /// <summary>Size of the framed window on Vista and newer: game view at (71, 144), exit button below it.</summary>
    public static Size GetWin7LooseFitSize()
    {
        return new Size(462, 740);
    }

    /// <summary>Size of the framed window on XP: game view at (37, 121), exit button below it.</summary>
    public static Size GetLooseFitSize()
    {
        return new Size(394, 720);
    }

    public static Bitmap ClassicFrame()
    {
        // The classic frame is the size of the XP window.
        return classicFrame ?? (classicFrame = Filled(GetLooseFitSize(), Color.FromArgb(40, 40, 40)));
    }

    public static Bitmap ExitButtonNormal()
    {
        // The three exit-button states share one 67 x 68 size and differ only in shade.
        return exitNormal ?? (exitNormal = Filled(new Size(67, 68), Color.FromArgb(60, 60, 60)));
    }

    public static Bitmap ExitButtonHover()
    {
        return exitHover ?? (exitHover = Filled(new Size(67, 68), Color.FromArgb(110, 110, 110)));
    }

    public static Bitmap ExitButtonPressed()
    {
        return exitPressed ?? (exitPressed = Filled(new Size(67, 68), Color.FromArgb(20, 20, 20)));
    }

    public static Bitmap GameViewSplash()
    {
        // 320 x 480, the same area that CloudField and Doodler wrap within.
        return gameViewSplash ?? (gameViewSplash = Filled(new Size(320, 480), Color.White));
    }

    public static Bitmap CursorArrow()
    {
        return cursorArrow ?? (cursorArrow = Pointer(Color.White));
    }

    public static Bitmap CursorGrab()
    {
        return cursorGrab ?? (cursorGrab = Pointer(Color.LightGray));
    }

    public static Bitmap CursorHand()
    {
        return cursorHand ?? (cursorHand = Pointer(Color.Yellow));
    }

    /// <summary>Icon of the update dialog (64 x 64).</summary>
    public static Bitmap UpdateIcon()
    {
        return updateIcon ?? (updateIcon = Filled(new Size(64, 64), Color.FromArgb(80, 152, 237)));
    }

    /// <summary>Small icon of the update dialog's help button (16 x 16).</summary>
    public static Bitmap HelpIcon()
    {
        return helpIcon ?? (helpIcon = Filled(new Size(16, 16), Color.FromArgb(80, 152, 237)));
    }

    static Bitmap Filled(Size size, Color color)
    {
        Bitmap bitmap = new Bitmap(size.Width, size.Height);
        // A new Bitmap starts transparent; Clear fills every pixel with the colour.
        using (Graphics graphics = Graphics.FromImage(bitmap))
            graphics.Clear(color);
        return bitmap;
    }

    // A 16 x 16 arrow outlined in black, tip at (3, 3) (the hotspot MainForm gives).
    static Bitmap Pointer(Color fill)
    {
        Bitmap bitmap = new Bitmap(16, 16);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.Transparent);
            // The first point is the tip at (3, 3), which must match the cursor hotspot.
            Point[] arrow = { new Point(3, 3), new Point(3, 15), new Point(6, 12), new Point(9, 15), new Point(11, 14), new Point(8, 11), new Point(12, 11) };
            using (Brush brush = new SolidBrush(fill))
                graphics.FillPolygon(brush, arrow);
            // The outline is drawn after the fill so the fill does not cover it.
            graphics.DrawPolygon(Pens.Black, arrow);
        }
        return bitmap;
    }
}
