// The rules the game's new classes carry and the jobs rest on: string table, next level chunk, widget clicks,
// name typing, score file checksum, archives.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using DemoBaseXNA.ScreenSystem;
using Doodle_Jump_PC.Properties;
using Microsoft.Xna.Framework;
using Xunit;

public class RulesTests
{
    [Fact]
    public void StringTableUnescapesItsValuesAndRefusesAnUnknownId()
    {
        // Stored values come back unescaped, as single characters.
        Assert.Equal("|", StringTable.Get(351355983));
        Assert.Equal("\n", StringTable.Get(351355791));                         // stripped from the server's reply
        Assert.Equal(@"Software\Doodle Jump PC", StringTable.Get(351369916));   // the registry key
        // An unknown id throws, and the message names that id.
        KeyNotFoundException e = Assert.Throws<KeyNotFoundException>(() => StringTable.Get(12345));
        Assert.Contains("12345", e.Message);
    }

    [Theory]
    [InlineData(0, "easy", "easy medium", "hard medium")]
    [InlineData(1, "custom easy", "custom easy medium", "custom hard medium")]
    [InlineData(2, "custom", "custom", "custom")]
    public void NextChunkStartsEasyGetsHarderNeverRepeatsAndFollowsTheCustomMapsMode(int mode, string first, string early, string late)
    {
        // Two files per kind. asset_name is kind plus index, so each chunk read back shows which
        // file it came from.
        string root = Folder("chunks");
        foreach (string kind in new[] { "easy", "medium", "hard", "custom" })
        {
            Directory.CreateDirectory(Path.Combine(root, kind));
            for (int i = 0; i < 2; i++)
                File.WriteAllText(Path.Combine(root, kind, kind + i + ".xml"), "<Level><Layers><Layer Name=\"Platforms\"><Items><Item><asset_name>"
                    + kind + i + "</asset_name><Position><X>100</X><Y>-20</Y></Position></Item></Items></Layer></Layers></Level>");
        }
        File.WriteAllText(Path.Combine(root, "easy", "broken.xml"), "<Level><Layers>");   // skipped, not fatal
        LevelPicker picker = Load(mode, root);

        // Three stages: the first chunk of a game, chunks 2 to 6, and chunks 7 to 12. Trimming the
        // index digit turns "medium1" into "medium".
        HashSet<string>[] seen = { new HashSet<string>(), new HashSet<string>(), new HashSet<string>() };
        // Thirty games of 12 chunks each, so each set gathers every kind its stage yields.
        for (int game = 0; game < 30; game++)
        {
            picker.Reset();
            string previous = null;
            for (int n = 0; n < 12; n++)
            {
                string chunk = picker.NextLevel().Layers[0].Items[0].asset_name;
                // The same chunk is never given twice in a row.
                Assert.NotEqual(previous, chunk);
                previous = chunk;
                seen[n == 0 ? 0 : n < 6 ? 1 : 2].Add(chunk.TrimEnd('0', '1'));
            }
        }
        // Each stage becomes one sorted, space-joined string. In mode 0, for example, the first
        // chunk is always easy, the early chunks are easy or medium, and the late ones are hard or
        // medium.
        Assert.Equal(new[] { first, early, late }, seen.Select(s => string.Join(" ", s.OrderBy(k => k))).ToArray());
    }

    [Fact]
    public void PlayerOnlyModeWithoutPlayerChunksGivesAGeneratedLadderWithinJumpReach()
    {
        // Mode 2 with an empty folder has no player chunk to give, so a ladder is generated
        // instead.
        LevelPicker picker = Load(2, Folder("nochunks"));
        picker.Reset();
        Level level = picker.NextLevel();
        Assert.True(level.Generated);
        List<float> heights = level.getLayerByName(StringTable.Get(351359901)).Items.Select(i => i.Position.Y).ToList();
        Assert.True(heights.Count > 3);
        for (int i = 1; i < heights.Count; i++)
            Assert.InRange(heights[i - 1] - heights[i], 1f, 140f);   // a normal jump rises ~170 px
    }

    [Fact]
    public void CheckBoxAndClickableSpriteCountAPressAndReleaseInsideOnce()
    {
        GameHarness.Play(() =>
        {
            GameHarness.WaitForScreen<MainMenuScreen>();
            ClickProbe probe = new ClickProbe();   // both widgets at (100, 100), 32x32
            // The probe replaces every screen, so only its widgets take the clicks.
            GameHarness.OnGameThread(() => { Bootstrap.Screens.RemoveAllScreens(); Bootstrap.Screens.AddScreen(probe); return 0; });
            GameHarness.Click(20, 300);            // outside; gives the window the focus
            GameHarness.WaitFor(() => GameHarness.OnGameThread(() => Bootstrap.IsAnyWindowFocused()), "the game window to take the focus");

            // 100 + 32 / 2 = 116, the centre of both widgets.
            GameHarness.Click(116, 116);
            // Counts is "box sprite"; the wait ends once neither is 0.
            GameHarness.WaitFor(() => !probe.Counts().Contains("0"), "a click on each widget");
            GameHarness.Click(20, 300);            // outside
            GameHarness.Click(116, 116, 3);        // right button
            Drag(new System.Drawing.Point(116, 116), new System.Drawing.Point(20, 300));   // pressed inside, released outside
            WaitFrames(10);
            // Neither a right click nor a press dragged out of a widget counts, so each count
            // stays at 1.
            Assert.Equal("1 1", probe.Counts());
            GameHarness.Xdotool("mousedown 1");    // held outside
            WaitFrames(5);
            // A button held outside must not show the pressed texture.
            Assert.False(probe.PressedShown());
            GameHarness.Xdotool("mouseup 1");
        });
    }

    [Fact]
    public void NameBoxTakesTypedLettersDigitsSpacesAndDashesUpTo24ErasesAndStopsAtEnter()
    {
        GameHarness.Play(() =>
        {
            GameHarness.WaitForScreen<MainMenuScreen>();
            GameHarness.OnGameThread(() =>
            {
                Settings.Default.Name = "Al";
                Bootstrap.Screens.RemoveAllScreens();
                Bootstrap.Screens.AddScreen(new OptionsScreen());
                return 0;
            });
            GameHarness.WaitForScreen<OptionsScreen>();
            GameHarness.Click(200, 170);           // the name box: (141, 158), 174x27
            // "!" and "_" are dropped, while letters and the space are kept, giving "Al Bob".
            GameHarness.Type(" Bo!b_");
            WaitForName("Al Bob");
            GameHarness.Key("BackSpace");
            WaitForName("Al Bo");
            GameHarness.Type("cdefghijklmnopqrstuvwxyz");
            // Capped at 24 characters: "Al Bo" is 5, and the 19 letters c to u make 24.
            WaitForName("Al Bocdefghijklmnopqrstu");
            // After Return the box takes no more keys, so "zz" and BackSpace leave the name
            // unchanged.
            GameHarness.Key("Return");
            GameHarness.Type("zz");
            GameHarness.Key("BackSpace");
            WaitFrames(10);
            Assert.Equal("Al Bocdefghijklmnopqrstu", GameHarness.OnGameThread(() => Settings.Default.Name));
        });
    }

    [Fact]
    public void ScoreFileKeepsLinesWhoseChecksumMatchesMergesSideFilesAndDropsTamperedLines()
    {
        string folder = Folder("scores");
        // The side file is merged into the main file and then deleted.
        string main = Path.Combine(folder, "scores.dat"), side = Path.Combine(folder, "scores5123.dat");
        File.WriteAllLines(main, new[]
        {
            Line("Ann", "500", "3/1/2010"),
            Line("Ann", "900", "3/1/2010").Replace("|900|", "|9000|"),      // score raised
            "no score here",
            "Dan|300|3/1/2010",                                              // fields missing: skipped, the rest kept
        });
        File.WriteAllLines(side, new[]
        {
            Line("Bob", "700", "3/2/2010"),
            "Eve" + Line("Bob", "800", "3/2/2010").Substring(3),            // name changed
            Line("Cy", "600", "3/3/2010").Replace("3/3/2010", "3/4/2010"),  // date changed
        });
        string saved = ScoreStore.DataFilePath;
        ScoreStore.DataFilePath = main;
        try
        {
            List<ScoreEntry> entries = new ScoreStore().GetTopEntries(100, false);
            // Only the lines that check out survive, highest first. The main file is rewritten
            // with just those lines, in that order.
            Assert.Equal(new[] { "Bob 700", "Ann 500" }, entries.Select(e => e.Name + " " + e.Score).ToArray());
            Assert.False(File.Exists(side));
            Assert.Equal(new[] { Line("Bob", "700", "3/2/2010"), Line("Ann", "500", "3/1/2010") }, File.ReadAllLines(main));
        }
        finally { ScoreStore.DataFilePath = saved; }
    }

    [Fact]
    public void AZippedFolderExtractsWithReportToTheSameFilesAndNoSourceFileStaysOpen()
    {
        string folder = Folder("zip"), output = Folder("unzipped");
        // Over 10000 characters plus a Guid, so the content is unique and larger than a trivial
        // entry.
        string big = new string('d', 10000) + Guid.NewGuid();
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
        File.WriteAllText(Path.Combine(folder, "sub", "big.txt"), big);
        ZipHelper.ZipFolder(folder, "all.zip", null);
        // This write succeeds only if zipping has released the file. The extracted copy must still
        // hold "a".
        File.WriteAllText(Path.Combine(folder, "a.txt"), "b");   // the zipped file is free again
        ZipHelper.ExtractWithReport(Path.Combine(folder, "all.zip"), output, null, false);
        // Extraction recreates the zipped folder under its own name.
        string name = Path.GetFileName(folder);
        Assert.Equal("a", File.ReadAllText(Path.Combine(output, name, "a.txt")));
        Assert.Equal(big, File.ReadAllText(Path.Combine(output, name, "sub", "big.txt")));
    }

    // name|score|date|checksum: the first 15 hex digits (upper case) of MD5(name + score + date + salt), as the server checks it
    static string Line(string name, string score, string date)
    {
        byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(name + score + date + "dj-pc-2010"));
        // MD5 gives 16 bytes, which is 32 hex digits; the first 15 are kept, in upper case.
        return name + "|" + score + "|" + date + "|" + string.Concat(hash.Select(b => b.ToString("x2"))).Substring(0, 15).ToUpper();
    }

    static LevelPicker Load(int mode, string root)
    {
        // The mode is set only around construction and loading, then put back for later tests.
        int saved = Settings.Default.useCustomMaps;
        Settings.Default.useCustomMaps = mode;
        try
        {
            LevelPicker picker = new LevelPicker();
            // The folders are passed in the order easy, medium, custom, hard.
            picker.LoadLevels(Path.Combine(root, "easy"), Path.Combine(root, "medium"), Path.Combine(root, "custom"), Path.Combine(root, "hard"), null);
            return picker;
        }
        finally { Settings.Default.useCustomMaps = saved; }
    }

    static string Folder(string name)
    {
        // A fresh folder for each call, so runs and tests never share files.
        string path = Path.Combine(GameHarness.Root, "rules-" + name + "-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    static void WaitForName(string name)
    {
        GameHarness.WaitFor(() => GameHarness.OnGameThread(() => Settings.Default.Name) == name, "the name \"" + name + "\"");
    }

    static void Drag(System.Drawing.Point from, System.Drawing.Point to)
    {
        Func<System.Drawing.Point, string> screen = p =>
        {
            // xdotool works in screen coordinates, so window points are converted on the game
            // thread.
            System.Drawing.Point q = GameHarness.OnGameThread(() => Control.FromHandle(Microsoft.Xna.Framework.Input.Mouse.WindowHandle).PointToScreen(p));
            return q.X + " " + q.Y;
        };
        // --sync waits for the pointer to arrive, and the sleeps give the game frames to see each
        // state.
        string args = "mousemove --sync " + screen(from) + " mousedown 1 sleep 0.12 mousemove --sync " + screen(to) + " sleep 0.12 mouseup 1 sleep 0.12";
        GameHarness.Xdotool(args);
    }

    static void WaitFrames(int count)
    {
        // Counts Update calls to wait a number of frames, and is removed again afterwards.
        FrameCounter counter = GameHarness.OnGameThread(() => { FrameCounter c = new FrameCounter(Bootstrap.GameHost); Bootstrap.GameHost.Components.Add(c); return c; });
        GameHarness.WaitFor(() => counter.Count >= count, count + " frames");
        GameHarness.OnGameThread(() => Bootstrap.GameHost.Components.Remove(counter));
    }

    sealed class FrameCounter : GameComponent
    {
        /// <summary>
        /// Written on the game thread and read on the test thread.
        /// </summary>
        public volatile int Count;
        public FrameCounter(Game game) : base(game) { }
        public override void Update(GameTime gameTime) { Count++; }
    }

    // a screen holding the two widgets as the menus do: updated each frame, clicks taken each frame
    sealed class ClickProbe : GameScreen
    {
        readonly CheckBox box = new CheckBox();
        readonly ClickableSprite sprite = new ClickableSprite();
        readonly ClickableSprite pressable = new ClickableSprite();   // hover and pressed textures, no normal one
        int boxClicks, spriteClicks;

        public string Counts() { return GameHarness.OnGameThread(() => boxClicks + " " + spriteClicks); }

        // the pointer being outside, only the pressed texture could be drawn: with no sprite batch, drawing it throws
        public bool PressedShown()
        {
            return GameHarness.OnGameThread(() => { try { pressable.Draw(null); return false; } catch (NullReferenceException) { return true; } });
        }

        public override void LoadContent()
        {
            box.LoadContent(ScreenManager.ContentManager, new Vector2(100, 100), "sprites/button01b", "sprites/button01d");
            sprite.LoadNormalTexture(ScreenManager.ContentManager, new Vector2(100, 100), "sprites/button01b");
            pressable.ApplyTextures(ScreenManager.ContentManager, new Vector2(100, 100), new Vector2(32, 32), null, "sprites/button01b", "sprites/button01d");
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Widget state is updated before the clicks are read in the same frame.
            box.Update();
            sprite.UpdateState();
            pressable.UpdateState();
            if (box.IsClicked()) boxClicks++;
            // A click taken twice would break the "1 1" check above.
            if (sprite.ConsumeClick()) spriteClicks++;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
    }
}
