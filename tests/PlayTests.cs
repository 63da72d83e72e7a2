using System;
using System.IO;
using System.Linq;
using System.Threading;
using DemoBaseXNA.ScreenSystem;
using Doodle_Jump_PC.Properties;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

// Games started from the main menu and played: bounces, a fall, pause, a shot, a spring, steering.
public class PlayTests
{
    /// <summary>
    /// Game state is read on the game thread so it is never seen halfway through an update.
    /// </summary>
    static T Read<T>(Func<T> f) { return GameHarness.OnGameThread(f); }
    static Vector2 Position(GameplayScreen g) { return Read(() => g.Avatar.PhysicsBody().Position); }
    /// <summary>
    /// A negative Y speed is upward: a value below -400 is treated as a bounce.
    /// </summary>
    static float SpeedY(GameplayScreen g) { return Read(() => g.Avatar.PhysicsBody().LinearVelocity.Y); }

    // Plays a game from the start button (MainMenuScreen.StartButton at 50,128, 100 x 36) with keyboard steering on the
    // game's own chunks; the random first chunks are cleared down to the start platform, so nothing else meets the doodle.
    static void Play(Action<GameplayScreen, Platform> script)
    {
        // Keyboard steering and the bundled chunks, whatever an earlier test left in the settings.
        Settings.Default.cursorSteering = false;
        Settings.Default.useCustomMaps = 0;
        Bootstrap.AllowStart = true;
        Bootstrap.SetTheme(Themes.Default);
        GameHarness.Play(() =>
        {
            GameHarness.WaitForScreen<MainMenuScreen>();
            GameplayScreen old = GameplayScreen.Instance;
            // The centre of the start button: 50 + 100 / 2 = 100, 128 + 36 / 2 = 146.
            GameHarness.Click(100, 146);
            // Waits for a new instance, not one left over from an earlier game, and for its
            // avatar.
            GameHarness.WaitFor(() => GameplayScreen.Instance != old && GameplayScreen.Instance.Avatar != null, "the game");
            GameplayScreen g = GameplayScreen.Instance;
            Platform start = Read(() =>
            {
                // The largest Y is the lowest platform on screen, which is kept as the start
                // platform.
                Platform lowest = g.Platforms.Where(p => p != null).OrderByDescending(p => p.Body.Position.Y).First();
                foreach (Platform p in g.Platforms) if (p != null && p != lowest) p.Remove();
                // The slots are nulled after clearing so that nothing the game spawned first is
                // left to touch the doodle.
                for (int i = 0; i < g.Items.Length; i++) if (g.Items[i] != null) { g.Items[i].Deactivate(); g.Items[i] = null; }
                for (int i = 0; i < g.Monsters.Length; i++) if (g.Monsters[i] != null) { g.Monsters[i].Remove(); g.Monsters[i] = null; }
                return lowest;
            });
            script(g, start);
        });
    }

    static void WaitForBounceAndTop(GameplayScreen g)
    {
        // After the fast rise, the first positive speed marks the top of the jump, where
        // currentHeight is read.
        GameHarness.WaitFor(() => SpeedY(g) < -400, "a bounce");
        GameHarness.WaitFor(() => SpeedY(g) > 0, "the top of the jump");
    }

    [Fact]
    public void AGameFromTheMenuClimbsOnPlatformsAndSpawnsChunksAbove()
    {
        Play((g, start) =>
        {
            GameHarness.WaitFor(() => Read(() => g.jumpCount) >= 1, "a landing on the start platform");
            float before = Read(() => g.currentHeight);
            WaitForBounceAndTop(g);
            Assert.True(Read(() => g.currentHeight) > before + 50);
            // Everything else was cleared, so a platform above -2000 can only come from chunks
            // spawned later.
            GameHarness.WaitFor(() => Read(() => g.Platforms.Any(p => p != null && !p.IsRemoved && p.Body.Position.Y < -2000)), "the spawn thread's chunks");
            // Each active platform is drawn once on the game thread; an exception there fails the
            // test.
            Read(() => { foreach (Platform p in g.Platforms.Where(p => p != null && p.IsActive)) p.Draw(Bootstrap.Screens.SpriteBatch, ScreenManager.ContentManager); return 0; });
        });
    }

    [Fact]
    public void AFallEndsTheGameAndSavesAScoreLineReadBackSortedWithoutTamperedLines()
    {
        // With no old file, the game's save is the only line read back.
        File.Delete(ScoreStore.DataFilePath);
        Settings.Default.Name = "Tester";
        long played = Settings.Default.TimesPlayed, fallen = Settings.Default.TimesFallen;
        string line = null;
        Play((g, start) =>
        {
            // Without its only platform, the doodle falls and the game ends.
            Read(() => { start.Remove(); return 0; });
            GameHarness.WaitFor(() => Read(() => g.IsGameOver()), "the game over");
            GameHarness.WaitFor(() => File.Exists(ScoreStore.DataFilePath) && new FileInfo(ScoreStore.DataFilePath).Length > 0, "the score line");
            line = File.ReadAllLines(ScoreStore.DataFilePath).Single();
            GameHarness.Click(200, 238);   // the name box (146,228; 169 x 21)
            GameHarness.Type("X");
            GameHarness.Key("Return");     // confirms the name only
            Thread.Sleep(300);
            // Return must not start a new game: 300 ms later the same screen is still current.
            Assert.Same(g, Read(() => GameplayScreen.Instance));
            Assert.Equal("TesterX", Read(() => Settings.Default.Name));
            GameHarness.Click(229, 359);   // the game-over panel's menu button
            GameHarness.WaitForScreen<MainMenuScreen>();
        });
        int score = Settings.Default.LastScore;
        Assert.True(score > 100);
        Assert.Equal(played + 1, Settings.Default.TimesPlayed);
        Assert.Equal(fallen + 1, Settings.Default.TimesFallen);
        Assert.Matches("^Tester\\|" + score + "\\|[^|]+\\|[0-9A-F]{15}$", line);

        new ScoreStore().SaveScore(score + 500, "Rival");
        // A copy of the saved line with the score raised by 900 but the old checksum. Loading must
        // drop it and rewrite the file with the two valid lines.
        File.AppendAllText(ScoreStore.DataFilePath, line.Replace("|" + score + "|", "|" + (score + 900) + "|") + Environment.NewLine);
        // Highest first: Rival at score + 500 comes before Tester.
        Assert.Equal(new[] { "Rival " + (score + 500), "Tester " + score }, new ScoreStore().LoadLocalEntries().Select(e => e.Name + " " + e.Score));
        Assert.Equal(2, File.ReadAllLines(ScoreStore.DataFilePath).Length);
    }

    [Fact]
    public void PauseFreezesTheDoodleUntilResumedAndItsMenuButtonLeadsToTheMainMenu()
    {
        Play((g, start) =>
        {
            GameHarness.WaitFor(() => Read(() => g.jumpCount) >= 1, "a bounce");
            // 289 + 24 / 2 = 301, 8 + 24 / 2 = 20.
            GameHarness.Click(301, 20);   // pause button (289,8; 24 x 24)
            GameHarness.WaitFor(() => Read(() => g.isPaused), "the pause");
            Vector2 frozen = Position(g);
            Thread.Sleep(300);
            // While paused, the position must not change at all over 300 ms.
            Assert.Equal(frozen, Position(g));
            GameHarness.Key("Return");
            GameHarness.WaitFor(() => Position(g) != frozen, "the doodle to move again");

            GameHarness.Key("Escape");
            GameHarness.WaitFor(() => Read(() => g.isPaused), "the pause by Escape");
            GameHarness.Click(209, 390);  // resume button (159,372; 100 x 36)
            GameHarness.WaitFor(() => !Read(() => g.isPaused), "the resume button");
            GameHarness.Key("Escape");
            GameHarness.WaitFor(() => Read(() => g.isPaused), "the pause by Escape");
            GameHarness.Click(85, 367);   // the pause menu's menu button (35,349; 100 x 36)
            GameHarness.WaitForScreen<MainMenuScreen>();
        });
    }

    [Fact]
    public void AShotKillsAMonsterAndCountsIt()
    {
        Play((g, start) =>
        {
            long shot = Settings.Default.MonstersShot;
            Platform2 monster = Read(() =>   // well above the doodle's jumps, placed as SpawnChunk places one
            {
                // Placed 300 px above the start platform in monster slot 59.
                Platform2 m = new Platform2(59, ScreenManager.ContentManager, "monster", start.Body.Position - new Vector2(0, 300));
                m.Geom.OnCollision += m.OnCollision;
                return g.Monsters[59] = m;
            });
            GameHarness.WaitFor(() => Read(() => g.jumpCount) >= 1, "a bounce");
            GameHarness.Click(160, 40);   // straight above the doodle
            GameHarness.WaitFor(() => Read(() => monster.IsRemoved), "the monster to be shot");
            Assert.Equal(shot + 1, Settings.Default.MonstersShot);
            Read(() =>   // the shot monster reused in place, as a pool would
            {
                // Reset in place and the handler hooked again. The counter must rise once per
                // kill, so the second shot gives shot + 2.
                monster.Reset(59, ScreenManager.ContentManager, "monster", start.Body.Position - new Vector2(0, 300));
                monster.Geom.OnCollision += monster.OnCollision;
                return 0;
            });
            GameHarness.Click(160, 40);
            GameHarness.WaitFor(() => Read(() => monster.IsRemoved), "the reused monster to be shot");
            Assert.Equal(shot + 2, Settings.Default.MonstersShot);
            Assert.False(Read(() => g.IsGameOver()));
        });
    }

    [Fact]
    public void ASpringGivesAHigherJumpThanAPlatform()
    {
        Play((g, start) =>
        {
            long springs = Settings.Default.SpringsHit;
            WaitForBounceAndTop(g);
            // Both jumps are measured this same way from the same start platform, so the two
            // readings can be compared.
            float platformJump = Read(() => g.currentHeight + start.Body.Position.Y);
            // A spring 12 px above the start platform in item slot 69.
            Platform3 spring = Read(() => g.Items[69] = new Platform3(69, ScreenManager.ContentManager, "Red", start.Body.Position - new Vector2(0, 12)));
            GameHarness.WaitFor(() => Read(() => spring.IsActive()), "the spring on the screen");
            Read(() =>   // taken away and put back in place, as a pool would reuse it
            {
                // Deactivating and then initializing again checks that a reused spring still
                // works. Its collision handler is hooked again after that.
                spring.Deactivate();
                spring.Initialize(69, ScreenManager.ContentManager, "Red", start.Body.Position - new Vector2(0, 12));
                spring.Geom.OnCollision += spring.OnCollision;
                return 0;
            });
            WaitForBounceAndTop(g);
            float springJump = Read(() => g.currentHeight + start.Body.Position.Y);
            Assert.Equal(springs + 1, Settings.Default.SpringsHit);
            // The spring jump must be more than twice the height of the platform jump.
            Assert.True(springJump > 2 * platformJump, springJump + " vs " + platformJump);
        });
    }

    [Fact]
    public void TheSteeringKeysMoveTheDoodleAsBound()
    {
        // The keys are rebound to J and L. The finally restores the arrow keys so that later tests
        // steer as usual.
        Settings.Default.keyLeft = Keys.J;
        Settings.Default.keyRight = Keys.L;
        try
        {
            Play((g, start) =>
            {
                // Steering starts while the doodle rises, clear of the platform.
                GameHarness.WaitFor(() => SpeedY(g) < -400, "a bounce");
                float x0 = Position(g).X;
                GameHarness.Key("j", 300);
                float x1 = Position(g).X;
                // Held longer than J so the doodle ends more than 5 px right of x1.
                GameHarness.Key("l", 500);
                float x2 = Position(g).X;
                Assert.True(x1 < x0 - 5, "J (left) moved " + x0 + " -> " + x1);
                Assert.True(x2 > x1 + 5, "L (right) moved " + x1 + " -> " + x2);
            });
        }
        finally
        {
            Settings.Default.keyLeft = Keys.Left;
            Settings.Default.keyRight = Keys.Right;
        }
    }
}
