using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Doodle_Jump_PC.Properties;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Xunit;

// The menus as a player goes through them: themes on the main menu, Options, key bindings, Stats.
// Clicks are at the middle of each button: (x, y) of its top-left corner plus half its texture's size.
public class MenuTests
{
    [Fact]
    public void ThemeArrowsStepThroughTheTenThemesWithinBoundsAndTheGameLoadsTheChosenOne()
    {
        Bootstrap.SetTheme(Themes.Ooga); // not offered on the menu: it starts at Default
        GameHarness.Play(() =>
        {
            GameHarness.WaitForScreen<MainMenuScreen>();
            GameHarness.Click(22, 457); // previous (10,445): nothing before Default
            // Themes 1 to 9 are stepped through one click at a time.
            for (int theme = 1; theme <= 9; theme++)
            {
                GameHarness.Click(301, 457); // next (289,445)
                // Each step is awaited, so no click lands before the previous one has been
                // handled.
                WaitFor(() => Bootstrap.GetTheme() == (Themes)theme);
            }
            GameHarness.Click(301, 457); // nothing after Ghost (the clouds image holds ten themes)
            // One back from the last theme is Space.
            GameHarness.Click(22, 457);
            WaitFor(() => Bootstrap.GetTheme() == Themes.Space);
            Assert.Equal("Space", Game(() => Encoder.GetThemeName()));
            GameHarness.Click(100, 146); // start (50,128)
            GameHarness.WaitForScreen<GameplayScreen>();
        });
        // The log is read after the game ends; the last "loading theme" line shows which theme the
        // game loaded.
        Assert.EndsWith("loading theme Space", File.ReadAllLines(Bootstrap.AppDataPath + "Log.txt").Last(l => l.Contains("loading theme")));
    }

    [Fact]
    public void EachOptionsSwitchIsShownAndSavedAndTheScoreFileIsMovedAside()
    {
        Settings s = Settings.Default;
        s.submitScore = s.useSound = s.showScoreMarkers = true;
        s.cursorSteering = false;
        s.useCustomMaps = 0;
        s.TimesPlayed = 1;
        Bootstrap.SaveSettings();
        // Day, month and year with no leading zeros, taken when the test starts.
        string aside = ScoreStore.DataFilePath + "-" + DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Year;
        Directory.CreateDirectory(Bootstrap.AppDataPath);
        // Deleted so that files from an earlier run neither satisfy the waits nor change which
        // name the move picks.
        File.Delete(aside);
        File.Delete(aside + "-0.txt");
        File.WriteAllText(ScoreStore.DataFilePath, "first\n");
        GameHarness.Play(() =>
        {
            GameHarness.WaitForScreen<MainMenuScreen>();
            GameHarness.Click(210, 378); // Options (160,360)
            OptionsScreen options = GameHarness.WaitForScreen<OptionsScreen>();
            GameHarness.Click(101, 230); // online submit off (85,214); on at (125,214)
            GameHarness.Click(101, 280); // sound off (85,264)
            GameHarness.Click(81, 325); // score markers off (65,309)
            GameHarness.Click(141, 370); // mouse steering on (125,354)
            GameHarness.WaitFor(() => !Saved().submitScore && !Saved().useSound && !Saved().showScoreMarkers && Saved().cursorSteering, "the switches saved");
            // Each click saves at once. Modes 2 and 1 bring up a restart notice and mode 0 does
            // not; ending on 0 leaves the default. For example, mode 2 is clicked at (121,425).
            foreach (int mode in new[] { 2, 1, 0 })     // world view (25 + 40 * mode, 409)
            {
                GameHarness.Click(41 + 40 * mode, 425);
                if (mode > 0)
                    CloseRestartNotice();
                GameHarness.WaitFor(() => Saved().useCustomMaps == mode, "world view " + mode + " saved");
            }
            // The eleven boxes are listed in this order, so each word in the expected string
            // belongs to the box at the same place.
            Assert.Equal("True False True False True False False True True False False", Game(() => string.Join(" ",
                "submitScoreNot submitScore dontUseSound useSound dontShowScoreLine showScoreLine steerWithMouseNot steerWithMouse customscreen normalscreen shrinkscreen"
                .Split(' ').Select(box => ((CheckBox)GameHarness.Field(options, box)).isSelected))));

            GameHarness.Click(230, 332); // move the score file aside (170,314)
            GameHarness.WaitFor(() => File.Exists(aside) && !File.Exists(ScoreStore.DataFilePath), "the file moved aside");
            File.WriteAllText(ScoreStore.DataFilePath, "second\n");
            GameHarness.Click(230, 332); // again the same day: a numbered name
            GameHarness.WaitFor(() => File.Exists(aside + "-0.txt") && !File.Exists(ScoreStore.DataFilePath), "the second file moved aside");
            Assert.Equal("first", File.ReadAllText(aside).Trim());
            GameHarness.Click(244, 383); // back (194,365)
            GameHarness.WaitForScreen<MainMenuScreen>();
            GameHarness.Click(243, 318); // Stats, with no best score now
            // With the score file moved aside there is no best score, so the screen shows 0.
            Assert.Equal("0", Stat(GameHarness.WaitForScreen<StatsScreen>(), "HIGH SCORE: "));
        });
    }

    [Fact]
    public void AKeyPressedInAFocusedBindingBoxRebindsItAndEscapeOrEnterDoNot()
    {
        // NumPad8 is shown in the box as "8".
        Settings.Default.keyShootUp = Keys.NumPad8;
        GameHarness.Play(() =>
        {
            GameHarness.WaitForScreen<MainMenuScreen>();
            GameHarness.Click(210, 378); // Options
            GameHarness.WaitForScreen<OptionsScreen>();
            GameHarness.Click(230, 443); // key bindings (170,425)
            TextInputBox box = (TextInputBox)GameHarness.Field(GameHarness.WaitForScreen<KeyBindingScreen>(), "shootUpBox");
            Assert.Equal("8", Game(() => box.getText()));
            GameHarness.Key("x"); // no box focused yet
            GameHarness.Click(100, 155); // the shoot-up box (50,140), 104x31
            WaitFor(() => box.IsFocused());
            // Escape must leave the binding unchanged.
            GameHarness.Key("Escape");
            Assert.Equal(Keys.NumPad8, Game(() => Settings.Default.keyShootUp));
            GameHarness.Key("j");
            WaitFor(() => box.getText() == "J");
            GameHarness.Key("Return"); // leaves the box, unbound
            WaitFor(() => !box.IsFocused());
            // Only the in-memory settings have changed at this point; Saved() after Done checks
            // the file.
            Assert.Equal(Keys.J, Game(() => Settings.Default.keyShootUp));
            GameHarness.Click(250, 447); // done (200,429)
            GameHarness.WaitForScreen<MainMenuScreen>();
            Assert.Equal(Keys.J, Saved().keyShootUp);
        });
    }

    [Fact]
    public void StatsListsTheSavedScoresInOrderAndFormatsTheStatistics()
    {
        Settings s = Settings.Default;
        Directory.CreateDirectory(Bootstrap.AppDataPath);
        File.Delete(ScoreStore.DataFilePath);
        s.TimesPlayed = 0;
        s.TotalScore = 4700;
        // Shown rounded: 600.6 as 601 and 1000.4 as 1000. The average jump is 1000.4 / 4 = 250.1,
        // shown as 250, and the average score is 4700 / 4 = 1175.
        s.TotalJumps = 1000.4f; // the jump statistics are floating point
        s.MaxJumps = 600.6f;
        s.PlayTime = new TimeSpan(1, 2, 3);
        s.LongestPlayTime = TimeSpan.FromSeconds(45);
        s.MonstersShot = 7;
        GameHarness.Play(() =>
        {
            GameHarness.WaitForScreen<MainMenuScreen>();
            GameHarness.Click(243, 318); // Stats (193,300)
            StatsScreen stats = GameHarness.WaitForScreen<StatsScreen>();
            Assert.Equal("NO HIGHSCORE ITEMS", ((TextPanel)GameHarness.Field(stats, "personalList")).Labels[0].LeftText);
            Assert.Equal("NO STATS LOGGED", ((TextPanel)GameHarness.Field(stats, "statsList")).Labels[0].LeftText);
            GameHarness.Click(229, 433); // back, drawn as "play" (179,415)
            GameHarness.WaitForScreen<MainMenuScreen>();

            // Scores are saved on the game thread, with TimesPlayed set to the 4 games the
            // averages are taken over.
            Game(() =>
            {
                s.TimesPlayed = 4;
                new ScoreStore().SaveScore(500, "Ann");
                new ScoreStore().SaveScore(3000, "Bob");
                new ScoreStore().SaveScore(1200, "Cy");
                return 0;
            });
            GameHarness.Click(243, 318);
            stats = GameHarness.WaitForScreen<StatsScreen>();
            // The expected date uses the invariant short form, as the list is expected to.
            string date = " " + DateTime.Now.ToString("d", System.Globalization.CultureInfo.InvariantCulture);
            Assert.Equal(new[] { "3000 1.Bob" + date, "1200 2.Cy" + date, "500 3.Ann" + date },
                ((TextPanel)GameHarness.Field(stats, "personalList")).Rows.Select(r => r.rightLabel + " " + r.leftLabel + " " + r.rightSubLabel));
            Assert.Equal("4 3000 4700 1175 1h 2m 3s 45s 7 1000 601 250", string.Join(" ",
                new[] { "TIMESPLAYED", "HIGH SCORE", "TOTALSCORE", "AVERAGE SCORE", "TOTAL PLAYTIME", "BIGGEST PLAYTIME", "MONSTERS SHOT", "TOTAL JUMPS", "MAX JUMP", "AVERAGE JUMP" }
                .Select(label => Stat(stats, label + ": "))));

            GameHarness.Click(159, 337); // the statistics tab (129,325)
            TextPanel list = (TextPanel)GameHarness.Field(stats, "statsList");
            WaitFor(() => GameHarness.Field(stats, "activeList") == list);
            // scrolledRows is a float; for example, 10 rows give a last scroll position of 4.
            float last = list.CountRows() - 6; // six rows are in view
            // Held until the list reaches the bottom, then the up arrow is held until it moves off
            // the bottom.
            Hold(32, 227, () => (float)GameHarness.Field(stats, "scrolledRows") >= last); // the down arrow (20,215)
            Hold(32, 183, () => (float)GameHarness.Field(stats, "scrolledRows") < last); // the up arrow (20,171)
        });
    }

    /// <summary>
    /// A new instance reads what was written to the settings file, not Settings.Default in memory.
    /// </summary>
    static Settings Saved() { return new Settings(); }  // read from the settings file

    static T Game<T>(Func<T> f) { return GameHarness.OnGameThread(f); }

    /// <summary>
    /// The condition runs on the game thread, so it never reads state in the middle of a frame.
    /// </summary>
    static void WaitFor(Func<bool> condition) { GameHarness.WaitFor(() => Game(condition), "the menu's answer"); }

    static string Stat(StatsScreen stats, string label)
    {
        return Game(() => ((TextPanel)GameHarness.Field(stats, "statsList")).Labels.Single(l => l.LeftText == label).RightText);
    }

    // The notice blocks the game until OK; with no window manager here, the game window then needs the focus handed back.
    static void CloseRestartNotice()
    {
        Form notice = null;
        GameHarness.WaitFor(() => (notice = Game(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Notice"))) != null, "the notice");
        notice.BeginInvoke((Action)(() => notice.DialogResult = DialogResult.OK));
        WaitFor(() => notice.IsDisposed || !notice.Visible);
        Game(() => Bootstrap.MainForm.Focus());
    }

    // Holds the left button at (x, y) of the game view until the condition holds.
    static void Hold(int x, int y, Func<bool> until)
    {
        System.Drawing.Point p = Game(() => Control.FromHandle(Microsoft.Xna.Framework.Input.Mouse.WindowHandle).PointToScreen(new System.Drawing.Point(x, y)));
        GameHarness.Xdotool("mousemove --sync " + p.X + " " + p.Y);
        GameHarness.Xdotool("mousedown 1");
        try { WaitFor(until); }
        finally { GameHarness.Xdotool("mouseup 1"); }
    }
}
