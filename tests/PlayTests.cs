using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Doodle_Jump_PC.Properties;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

// A game started from the main menu and played: bounces, falls, pause, shots, springs, steering.
public class PlayTests
{
    // Clicks MainMenuScreen's start button (50,128; 100 x 36) and clears the stage down to the start platform,
    // so nothing else in the random first chunks can meet the doodle; returns the game.
    static GameplayScreen StartGame(out Platform start)
    {
        Bootstrap.SetTheme(Themes.Default);
        GameHarness.WaitForScreen<MainMenuScreen>();
        GameplayScreen old = GameplayScreen.Instance;
        GameHarness.Click(100, 146);
        GameHarness.WaitFor(() => GameplayScreen.Instance != old && GameplayScreen.Instance.Avatar != null, "the game to load");
        GameplayScreen game = GameplayScreen.Instance;
        start = GameHarness.OnGameThread(() =>
        {
            Platform lowest = game.Platforms.Where(p => p != null).OrderByDescending(p => p.Body.Position.Y).First();
            foreach (Platform p in game.Platforms)
                if (p != null && p != lowest) p.Remove();
            for (int i = 0; i < game.Monsters.Length; i++)
                if (game.Monsters[i] != null) { game.Monsters[i].Deactivate(); game.Monsters[i] = null; }
            for (int i = 0; i < game.Springs.Length; i++)
                if (game.Springs[i] != null) { game.Springs[i].Remove(); game.Springs[i] = null; }
            return lowest;
        });
        return game;
    }

    static T Read<T>(Func<T> f) { return GameHarness.OnGameThread(f); }

    static Vector2 Position(GameplayScreen game) { return Read(() => game.Avatar.PhysicsBody().Position); }

    // waits for the next bounce (the doodle rising fast) and then for its top
    static void WaitForBounceAndTop(GameplayScreen game)
    {
        GameHarness.WaitFor(() => Read(() => game.Avatar.PhysicsBody().LinearVelocity.Y) < -400, "a bounce");
        GameHarness.WaitFor(() => Read(() => game.Avatar.PhysicsBody().LinearVelocity.Y) > 0, "the top of the jump");
    }

    [Fact]
    public void AGameStartedFromTheMenuClimbsOnPlatformsAndSpawnsChunksAbove()
    {
        GameHarness.Play(() =>
        {
            Platform start;
            GameplayScreen game = StartGame(out start);
            GameHarness.WaitFor(() => Read(() => game.initialHeight) >= 1, "the doodle to land on the start platform");
            float before = Read(() => game.currentHeight);
            WaitForBounceAndTop(game);
            Assert.True(Read(() => game.currentHeight) > before + 50, "the bounce lifts the doodle");
            // the spawn thread builds the level further up from the chunks
            GameHarness.WaitFor(() => Read(() => game.Platforms.Any(p => p != null && !p.IsRemoved && p.Body.Position.Y < -2000)), "chunks spawned above");
        });
    }

    [Fact]
    public void AFallEndsTheGameAndSavesAValidScoreLineThatIsReadBackSortedWithoutTamperedLines()
    {
        File.Delete(ScoreStore.DataFilePath);
        Settings.Default.Name = "Tester";
        long played = Settings.Default.TimesPlayed, fallen = Settings.Default.TimesFallen;
        string line = null;
        GameHarness.Play(() =>
        {
            Platform start;
            GameplayScreen game = StartGame(out start);
            GameHarness.OnGameThread(() => { start.Remove(); return 0; });
            GameHarness.WaitFor(() => Read(() => game.IsGameOver()), "the fall to end the game");
            GameHarness.WaitFor(() => File.Exists(ScoreStore.DataFilePath) && File.ReadAllText(ScoreStore.DataFilePath).Length > 0, "the score line");
            line = File.ReadAllLines(ScoreStore.DataFilePath).Single();
            GameHarness.Click(229, 359);   // the game-over panel's menu button
            GameHarness.WaitForScreen<MainMenuScreen>();
        });
        int score = Settings.Default.LastScore;
        Assert.True(score > 100);
        Assert.Equal(played + 1, Settings.Default.TimesPlayed);
        Assert.Equal(fallen + 1, Settings.Default.TimesFallen);
        Assert.Matches("^Tester\\|" + score + "\\|[^|]+\\|[0-9A-F]{15}$", line);

        // a higher valid score and a tampered copy of the game's line (score raised, checksum kept)
        new ScoreStore().SaveScore(score + 500, "Rival");
        File.AppendAllText(ScoreStore.DataFilePath, line.Replace("|" + score + "|", "|" + (score + 900) + "|") + Environment.NewLine);
        var entries = new ScoreStore().LoadLocalEntries();
        Assert.Equal(new[] { "Rival:" + (score + 500), "Tester:" + score }, entries.Select(e => e.Name + ":" + e.Score));
        Assert.Equal(2, File.ReadAllLines(ScoreStore.DataFilePath).Length);
    }

    [Fact]
    public void PauseFreezesTheDoodleUntilResumedAndItsMenuLeadsBackToTheMainMenu()
    {
        GameHarness.Play(() =>
        {
            Platform start;
            GameplayScreen game = StartGame(out start);
            GameHarness.WaitFor(() => Read(() => game.initialHeight) >= 1, "a bounce");

            GameHarness.Click(301, 20);   // pause button (289,8; 24 x 24)
            GameHarness.WaitFor(() => Read(() => game.isPaused), "the pause");
            Vector2 frozen = Position(game);
            Thread.Sleep(300);
            Assert.Equal(frozen, Position(game));
            GameHarness.Key("Return");
            GameHarness.WaitFor(() => Position(game) != frozen, "the doodle to move again");

            GameHarness.Key("Escape");
            GameHarness.WaitFor(() => Read(() => game.isPaused), "the pause by Escape");
            GameHarness.Click(209, 390);  // resume button (159,372; 100 x 36)
            GameHarness.WaitFor(() => !Read(() => game.isPaused), "the resume button");

            GameHarness.Key("Escape");
            GameHarness.WaitFor(() => Read(() => game.isPaused), "the pause by Escape");
            GameHarness.Click(85, 367);   // the pause menu's menu button (35,349; 100 x 36)
            GameHarness.WaitForScreen<MainMenuScreen>();
        });
    }

    [Fact]
    public void AShotKillsAMonsterAndCountsIt()
    {
        GameHarness.Play(() =>
        {
            Platform start;
            GameplayScreen game = StartGame(out start);
            long shot = Settings.Default.MonstersShot;
            // a monster well above the doodle's jumps, placed as SpawnChunk places one
            Platform2 monster = Read(() =>
            {
                Platform2 m = new Platform2(59, DemoBaseXNA.ScreenSystem.ScreenManager.ContentManager, "monster", new Vector2(160, -330));
                m.Geom.OnCollision += m.OnCollision;
                game.Springs[59] = m;
                return m;
            });
            GameHarness.WaitFor(() => Read(() => game.initialHeight) >= 1, "a bounce");
            GameHarness.Click(160, 40);   // a click straight above the doodle shoots upward
            GameHarness.WaitFor(() => Read(() => monster.IsRemoved), "the monster to be shot");
            Assert.Equal(shot + 1, Settings.Default.MonstersShot);
            Assert.False(Read(() => game.IsGameOver()));
        });
    }

    [Fact]
    public void ASpringGivesAHigherJumpThanAPlatform()
    {
        GameHarness.Play(() =>
        {
            Platform start;
            GameplayScreen game = StartGame(out start);
            long springs = Settings.Default.SpringsHit;
            WaitForBounceAndTop(game);
            float platformTop = Read(() => game.currentHeight) + start.Body.Position.Y;
            Read(() =>
            {
                Platform3 spring = new Platform3(69, DemoBaseXNA.ScreenSystem.ScreenManager.ContentManager, "Red", start.Body.Position - new Vector2(0, 12));
                spring.Geom.OnCollision += spring.OnCollision;
                game.Monsters[69] = spring;
                return spring;
            });
            WaitForBounceAndTop(game);
            float springTop = Read(() => game.currentHeight) + start.Body.Position.Y;
            Assert.Equal(springs + 1, Settings.Default.SpringsHit);
            Assert.True(springTop > 2 * platformTop, "spring jump " + springTop + " vs platform jump " + platformTop);
        });
    }

    [Fact]
    public void TheSteeringKeysMoveTheDoodleAsBound()
    {
        Settings.Default.cursorSteering = false;
        Settings.Default.keyLeft = Keys.J;
        Settings.Default.keyRight = Keys.L;
        try
        {
            GameHarness.Play(() =>
            {
                Platform start;
                GameplayScreen game = StartGame(out start);
                GameHarness.WaitFor(() => Read(() => game.Avatar.PhysicsBody().LinearVelocity.Y) < -400, "a bounce");
                float x0 = Position(game).X;
                GameHarness.Key("j", 300);
                float x1 = Position(game).X;
                GameHarness.Key("l", 500);
                float x2 = Position(game).X;
                Assert.True(x1 < x0 - 5, "J (bound left) moved " + x0 + " -> " + x1);
                Assert.True(x2 > x1 + 5, "L (bound right) moved " + x1 + " -> " + x2);
            });
        }
        finally
        {
            Settings.Default.keyLeft = Keys.Left;
            Settings.Default.keyRight = Keys.Right;
        }
    }
}
