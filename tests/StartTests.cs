using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartExtractsTheArchivesLoadsTheLevelsAndReachesTheMainMenu()
    {
        GameHarness.Play(() =>
        {
            // The checks below assume startup has finished once the main menu appears.
            GameHarness.WaitForScreen<MainMenuScreen>();
            Assert.True(File.Exists(Bootstrap.AppDataPath + "fonts/Arial.xnb"));
            Assert.NotEmpty(Directory.GetFiles(GameplayScreen.EasyLevelsPath, "*.xml"));
            Level first = Bootstrap.Levels.NextLevel();
            Assert.NotNull(first);
            Assert.False(first.Generated);
        });
        // Read only after Play returns, so the log covers the whole run.
        string log = File.ReadAllText(Bootstrap.AppDataPath + "Log.txt");
        Assert.Contains("Content extracted", log);
        Assert.Contains("Running the game", log);
    }
}
