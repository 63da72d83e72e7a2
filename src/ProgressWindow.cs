using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The progress window of ZipHelper.ExtractWithReport.
/// </summary>
public static class ProgressWindow
{
    static Form window;
    static ProgressBar bar;

    /// <summary>Opens the progress window with its text, range and value.</summary>
    public static void Show(string text, int min, int max, int value)
    {
        // Any earlier window is closed first, so a second Show replaces it.
        Close();
        window = new Form();
        window.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        window.StartPosition = FormStartPosition.CenterScreen;
        window.ClientSize = new Size(360, 70);
        window.Text = text;
        bar = new ProgressBar();
        bar.Location = new Point(12, 24);
        bar.Size = new Size(336, 22);
        bar.Minimum = min;
        // If max is below min, it is raised to min, so Maximum never ends up below Minimum.
        bar.Maximum = System.Math.Max(min, max);
        window.Controls.Add(bar);
        window.Show();
        SetValue(value);
    }

    /// <summary>Moves the progress bar to the value.</summary>
    public static void SetValue(int value)
    {
        if (bar == null)
            return;
        // Values are clamped to Minimum..Maximum, since ProgressBar.Value throws outside that
        // range.
        bar.Value = System.Math.Min(bar.Maximum, System.Math.Max(bar.Minimum, value));
        // Pumps messages so the window repaints while the caller keeps working on this thread.
        Application.DoEvents();
    }

    /// <summary>Closes the progress window.</summary>
    public static void Close()
    {
        if (window != null)
            window.Dispose();
        window = null;
        bar = null;
    }
}
