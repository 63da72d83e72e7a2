using System;
using System.Linq;
using System.Windows.Forms;
using Doodle_Jump_PC.Properties;
using Xunit;

public class FormsTests
{
    [Fact]
    public void RegistrationTakesOneValidAddressAndRefusesTheRest()
    {
        // Cleared so the last assertion can pass only if the valid submission is what got saved.
        Settings.Default.RegisteredEmail = string.Empty;
        string[] refusals = new string[2];
        using (RegistrationForm form = new RegistrationForm())
        {
            form.Shown += delegate
            {
                // The script needs its own thread because ShowDialog blocks this one until the
                // form closes; it reaches the form only through Invoke and BeginInvoke.
                new System.Threading.Thread(() =>
                {
                    try
                    {
                        // Each result is the message text, then '|', then the saved address;
                        // nothing after '|' means nothing was saved.
                        refusals[0] = Submit(form, "not an address") + "|" + Settings.Default.RegisteredEmail;
                        refusals[1] = Submit(form, "one@example.com,two@example.com") + "|" + Settings.Default.RegisteredEmail;
                        // A valid address should close the form without a message box, and Submit
                        // then returns null.
                        Submit(form, "player@example.com");
                    }
                    finally
                    {
                        if (form.Visible) form.BeginInvoke((Action)(() => form.DialogResult = DialogResult.Cancel));   // not registered: no hang
                    }
                }) { IsBackground = true }.Start();
            };
            form.ShowDialog();
        }
        Assert.Equal("Please enter a valid e-mail address.|", refusals[0]);
        Assert.Equal("Please enter a valid e-mail address.|", refusals[1]);   // the pattern admits one '@' only
        // Reload reads the stored settings again, so the address must have been written out, not
        // only set in memory.
        Settings.Default.Reload();
        Assert.Equal("player@example.com", Settings.Default.RegisteredEmail);
    }

    [Fact]
    public void TheSkinSwitchesBothWaysFromTheOptionsAndTheGameGoesOnInTheNewWindow()
    {
        PlayFramed(() =>
        {
            MainMenuScreen menu = GameHarness.WaitForScreen<MainMenuScreen>();
            MainForm frame = Bootstrap.FramedForm;
            Assert.Same(frame, Bootstrap.MainForm);
            // Control.FromHandle finds the game window because it is a WinForms Form.
            Form plain = Control.FromHandle(Bootstrap.GameHost.WindowHandle) as Form;
            ClickAt(menu.OptionsButton.HitBounds);
            OptionsScreen options = GameHarness.WaitForScreen<OptionsScreen>();
            ClickAt(((CheckBox)GameHarness.Field(options, "noIPhoneCheckButton")).HitBounds);
            GameHarness.WaitFor(() => frame.IsDisposed && Bootstrap.MainForm == plain && plain.Visible, "the plain window");
            Assert.True(Bootstrap.Backdrop == null || Bootstrap.Backdrop.IsDisposed);   // no backdrop in the XP layout
            Assert.False(Settings.Default.iPhoneShow);
            // The game's mouse has to read from the plain window now, or clicks would be placed
            // against the closed frame.
            Assert.Equal(plain.Handle, Microsoft.Xna.Framework.Input.Mouse.WindowHandle);

            ClickAt(((CheckBox)GameHarness.Field(options, "iPhoneCheckButton")).HitBounds);
            GameHarness.WaitFor(() => Bootstrap.FramedForm != frame && Bootstrap.MainForm == Bootstrap.FramedForm && Bootstrap.FramedForm.Visible && !plain.Visible, "the framed window");
            Assert.True(Settings.Default.iPhoneShow);
            Assert.True(Bootstrap.Backdrop == null || Bootstrap.Backdrop.Visible);
            Assert.Equal(Bootstrap.FramedForm.GetGameViewHandle(), Microsoft.Xna.Framework.Input.Mouse.WindowHandle);

            ClickAt(((CheckBox)GameHarness.Field(options, "noIPhoneCheckButton")).HitBounds);   // and off once more
            GameHarness.WaitFor(() => Bootstrap.FramedForm.IsDisposed && Bootstrap.MainForm == plain && plain.Visible, "the plain window again");
            Assert.Equal(new System.Drawing.Size(320, 480), GameHarness.OnGameThread(() => plain.ClientSize));
            ClickAt(((ClickableSprite)GameHarness.Field(options, "BackMenuButton")).HitBounds);
            GameHarness.WaitForScreen<MainMenuScreen>();
        });
    }

    [Fact]
    public void AnExceptionEscapingTheGameShowsTheCrashReportWithTheRecentLogAndEndsTheProgram()
    {
        string report = null;
        Exception escaped = Record.Exception(() => GameHarness.Play(() =>
        {
            GameHarness.WaitForScreen<MainMenuScreen>();
            Logger.GetInstance().WriteLine("last step before the crash");
            // Added on the game thread once the game is initialised, so the collection initialises
            // it at once and its next Update throws.
            GameHarness.OnGameThread(() => { Bootstrap.GameHost.Components.Add(new Crash(Bootstrap.GameHost)); return 0; });
            Form dialog = WaitForForm(f => f is MessageDialog, "the crash report");
            // The text box belongs to the dialog's thread, so it is read through Invoke.
            report = (string)dialog.Invoke((Func<string>)(() => ((TextBox)GameHarness.Field(dialog, "detailsBox")).Text));
            dialog.Invoke((Action)dialog.Close);
        }));
        // The exception must leave Play itself: showing the report does not swallow it.
        Assert.IsType<InvalidOperationException>(escaped);
        Assert.Contains("InvalidOperationException", report);
        Assert.Contains("the doodle fell through the floor", report);
        Assert.Contains("Crash.Update", report);
        // The inner exception must be in the report too.
        Assert.Contains("ArgumentException", report);
        Assert.Contains("the cause", report);
        Assert.Contains("last step before the crash", report);
    }

    [Fact]
    public void ResetSettingsFromTheMenuRestoresTheDefaultsAndTheMenuIsRefusedWhileSteeringWithTheMouse()
    {
        PlayFramed(() =>
        {
            GameHarness.WaitForScreen<MainMenuScreen>();
            MainForm frame = Bootstrap.FramedForm;
            ContextMenuStrip menu = frame.ContextMenuStrip;
            int asked = 0, opened = 0;
            // The menu belongs to the game thread, so the handlers are attached there; asked
            // counts requests and opened counts menus actually shown.
            GameHarness.OnGameThread(() => { menu.Opening += delegate { asked++; }; menu.Opened += delegate { opened++; }; return 0; });
            // Non-default values, so each assertion after the reset can pass only if the defaults
            // came back.
            Settings.Default.cursorSteering = true;
            Settings.Default.useSound = false;
            Settings.Default.submitScore = false;
            Settings.Default.useCustomMaps = 2;
            Bootstrap.SaveSettings();
            System.Drawing.Point corner = GameHarness.OnGameThread(() => frame.PointToScreen(new System.Drawing.Point(20, 20)));
            // Button 3 is the right button for xdotool.
            ClickScreen(corner.X, corner.Y, 3);     // refused while steering with the mouse
            GameHarness.WaitFor(() => asked == 1, "the first right-click");
            Settings.Default.cursorSteering = false;
            ClickScreen(corner.X, corner.Y, 3);
            GameHarness.WaitFor(() => menu.Visible, "the right-click menu");
            // Exactly one opening proves that the first right-click was asked for but refused.
            Assert.Equal(1, opened);
            ToolStripItem reset = menu.Items.Cast<ToolStripItem>().First(i => i.Text == "Reset settings");
            // The item's Bounds are relative to the menu: 20 px in from its left edge and halfway
            // down.
            System.Drawing.Point at = GameHarness.OnGameThread(() => menu.PointToScreen(new System.Drawing.Point(reset.Bounds.X + 20, reset.Bounds.Y + reset.Bounds.Height / 2)));
            ClickScreen(at.X, at.Y, 1);
            Form ask = WaitForForm(f => f.GetType().Name == "MessageBoxForm", "the question");
            Assert.Equal("Reset all settings to their defaults?", GameHarness.Field(ask, "msgbox_text"));
            Answer(ask, DialogResult.Yes);
            GameHarness.WaitFor(() => Settings.Default.useSound, "the defaults");
            Assert.True(Settings.Default.submitScore);
            Assert.Equal(0, Settings.Default.useCustomMaps);
            Assert.True(Settings.Default.iPhoneShow);
        });
    }

    /// <summary>Plays in the framed window; the frame and its backdrop stay open when the game ends, so they are closed after.</summary>
    static void PlayFramed(Action script)
    {
        try { GameHarness.Play(script, framed: true); }
        finally
        {
            // Copied first, because disposing a form changes Application.OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                form.Dispose();
        }
    }

    sealed class Crash : Microsoft.Xna.Framework.GameComponent
    {
        public Crash(Microsoft.Xna.Framework.Game game) : base(game) { }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            throw new InvalidOperationException("the doodle fell through the floor", new ArgumentException("the cause"));
        }
    }

    /// <summary>Clicks the middle of an area of the game view.</summary>
    static void ClickAt(Microsoft.Xna.Framework.Rectangle area)
    {
        // For example, an area at (50,128) that is 100x36 is clicked at (100,146).
        GameHarness.Click(area.X + area.Width / 2, area.Y + area.Height / 2);
    }

    static void ClickScreen(int x, int y, int button)
    {
        // Move, press and release are sent as separate steps with a pause after each, so the
        // window gets each event before the next.
        foreach (string args in new[] { "mousemove " + x + " " + y, "mousedown " + button, "mouseup " + button })
        {
            GameHarness.Xdotool(args);
            System.Threading.Thread.Sleep(120);
        }
    }

    static string Submit(RegistrationForm form, string email)
    {
        form.Invoke((Action)(() => ((TextBox)GameHarness.Field(form, "emailTextBox")).Text = email));
        // BeginInvoke, not Invoke: the click may open a modal message box, and Invoke would wait
        // until it closed.
        form.BeginInvoke((Action)(() => ((Button)GameHarness.Field(form, "okButton")).PerformClick()));
        Form box = WaitForForm(f => f.GetType().Name == "MessageBoxForm", "the message box", form);
        // null means the form closed without a message box, so the address was accepted.
        if (box == null) return null;
        string text = (string)GameHarness.Field(box, "msgbox_text");
        Answer(box, DialogResult.OK);
        return text;
    }

    /// <summary>Answers a message box and waits until it is gone.</summary>
    static void Answer(Form box, DialogResult answer)
    {
        box.BeginInvoke((Action)(() => box.DialogResult = answer));
        GameHarness.WaitFor(() => box.IsDisposed || !box.Visible, "the message box to close");
    }

    /// <summary>Waits for an open form that matches (or for the watched form to close: null).</summary>
    static Form WaitForForm(Func<Form, bool> match, string what, Form watched = null)
    {
        Form found = null;
        GameHarness.WaitFor(() =>
        {
            try { found = Application.OpenForms.Cast<Form>().FirstOrDefault(match); }
            catch (InvalidOperationException) { }
            return found != null || (watched != null && (watched.IsDisposed || !watched.Visible));
        }, what);
        return found;
    }
}
