// The online parts against the game-server stand-in (stubs/ScoreServer), started here on the port the string table's
// URLs name (8377) with a data folder of its own: score submit and tables through ScoreStore, the update check through
// Bootstrap's own background handler.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Doodle_Jump_PC.Properties;
using Xunit;

/// <summary>
/// Started once for all of OnlineTests through the class fixture and killed on dispose. The
/// constructor fails the fixture when the process exits before it prints "listening".
/// </summary>
public sealed class ScoreServerProcess : IDisposable
{
    public readonly string DataDir = Path.Combine(GameHarness.Root, "ScoreServer");
    readonly Process server;

    public ScoreServerProcess()
    {
        Directory.CreateDirectory(DataDir);
        bool listening = false;
        server = new Process { StartInfo = new ProcessStartInfo("mono", "ScoreServer.exe 8377 \"" + DataDir + "\"")
        {
            UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
        } };
        // Set on the output reader's thread and read by the wait below. The |= keeps it true once
        // seen, so a later line without "listening" cannot reset it.
        server.OutputDataReceived += (s, e) => listening |= e.Data != null && e.Data.Contains("listening");
        // Standard error is redirected, so it is still drained with an empty handler so that the
        // child never fills that pipe.
        server.ErrorDataReceived += (s, e) => { };
        server.Start();
        server.BeginOutputReadLine();
        server.BeginErrorReadLine();
        // Ending the wait when the process has exited makes a server that cannot bind fail at the
        // assertion below.
        GameHarness.WaitFor(() => listening || server.HasExited, "the score server to listen");
        Assert.True(listening, "the score server did not start (is port 8377 taken?)");
    }

    public void Dispose()
    {
        // Kill only a running process. WaitForExit then lets it finish before the handle is
        // disposed.
        if (!server.HasExited) server.Kill();
        server.WaitForExit();
        server.Dispose();
    }
}

public class OnlineTests : IClassFixture<ScoreServerProcess>
{
    readonly ScoreServerProcess server;

    public OnlineTests(ScoreServerProcess server)
    {
        this.server = server;
    }

    static string[] Rows(System.Collections.Generic.List<ScoreEntry> entries)
    {
        return entries.Select(e => e.Name + " " + e.Score).ToArray();
    }

    [Fact]
    public void SubmittedScoreIsFetchedByPeriodAndForgedOrSmallScoresAreNotStored()
    {
        DateTime now = DateTime.Now;
        Func<DateTime, string> received = t => t.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        // Rows received a year, a month and a day ago give each period filter something to leave
        // out. Overwriting the file also drops rows left by earlier runs.
        File.WriteAllText(Path.Combine(server.DataDir, "scores.txt"),
            "LastYear|90000|01/02/2009|" + received(now.AddYears(-1)) + "\n" +
            "LastMonth|50000|01/02/2009|" + received(now.AddMonths(-1)) + "\n" +
            "Yesterday|40000|01/02/2009|" + received(now.AddDays(-1)) + "\n");
        Settings.Default.useCustomMaps = 0;
        Settings.Default.NetConnected = true;
        Settings.Default.submitScore = true;
        Settings.Default.CurrentVersion = Encoder.GetVersion();
        Settings.Default.cpuInfo = "2|Unix|tester|";
        ScoreStore store = new ScoreStore();

        Assert.Equal("Score 12345 saved for Zoë.", store.SubmitOnline(12345, "Zoë", false));   // sent as UTF-8, as checked
        // The TODAY table below shows that this score gets no reply text and is not stored.
        Assert.Equal("", store.SubmitOnline(9999, "Tester", false));
        string date = ScoreStore.ToBase64(now.ToShortDateString());
        // Sent straight to the submit URL with a made-up check value. The server must answer with
        // an error and keep nothing, so no 99999 appears in any table.
        string forged = MessageDialog.TryDownload(StringTable.Get(351356003), "?name=" + ScoreStore.ToBase64("Tester") + "&score="
            + ScoreStore.ToBase64("99999") + "&date=" + date + "&check=0123456789ABCDE&version=&cpu=");
        Assert.StartsWith("Error", forged);

        Assert.Equal(new[] { "Zoë 12345" }, Rows(store.FetchOnline(100, ScoreStore.Period.TODAY)));
        // On the first of a month, yesterday's row belongs to the previous month and drops out of
        // the MONTH table.
        bool yesterdayThisMonth = now.AddDays(-1).Month == now.Month;
        Assert.Equal(yesterdayThisMonth ? new[] { "Yesterday 40000", "Zoë 12345" } : new[] { "Zoë 12345" },
            Rows(store.FetchOnline(100, ScoreStore.Period.MONTH)));
        // ALL lists the highest score first, and a limit of 1 keeps only that top row.
        Assert.Equal(new[] { "LastYear 90000", "LastMonth 50000", "Yesterday 40000", "Zoë 12345" },
            Rows(store.FetchOnline(100, ScoreStore.Period.ALL)));
        Assert.Equal(new[] { "LastYear 90000" }, Rows(store.FetchOnline(1, ScoreStore.Period.ALL)));
    }

    // update.xml as the server answers it ("current" stands for the running version; null: no file, the check fails)
    [Theory]
    [InlineData("current", "true", true, true, false, "")]   // no update, even when marked mandatory
    [InlineData("0.9", "false", true, true, false, "")]      // an older version is no update
    [InlineData("9.1", "false", false, true, false, "9.1")]  // optional: the new-version window, the game may start
    [InlineData("9.1", "true", false, false, true, "9.1")]   // mandatory: no start
    [InlineData(null, null, true, true, false, "")]          // no answer: offline
    public void UpdateCheckDecidesFromTheUpdateXml(string version, string mandatory,
        bool latest, bool allowStart, bool shouldExit, string latestVersionUrl)
    {
        string file = Path.Combine(server.DataDir, "update.xml");
        File.Delete(file);
        if (version != null)
            File.WriteAllText(file, "<update><version>" + (version == "current" ? Encoder.GetVersion() : version) + "</version><mandatory>"
                + mandatory + "</mandatory><caption></caption><message></message><question>no</question><url></url></update>");
        Bootstrap.AllowStart = true;
        Bootstrap.NewVersion = string.Empty;
        Settings.Default.LatestVersion = true;
        Settings.Default.NetConnected = true;
        try
        {
            // The handler is private and static, so reflection calls it synchronously on the test
            // thread with a null sender.
            typeof(Bootstrap).GetMethod("BackGroundWork_DoWork", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { null, new DoWorkEventArgs(null) });

            Assert.Equal(latest, Settings.Default.LatestVersion);
            Assert.Equal(allowStart, Bootstrap.AllowStart);
            Assert.Equal(shouldExit, Bootstrap.ShouldExit);
            Assert.Equal(latestVersionUrl, Bootstrap.NewVersion);
            // NetConnected turns false only when the server has no update.xml to answer with.
            Assert.Equal(version != null, Settings.Default.NetConnected);
        }
        finally
        {
            // These statics are shared by every case, so they are reset even when an assertion
            // fails.
            File.Delete(file);
            Bootstrap.AllowStart = true;
            Bootstrap.ShouldExit = false;
            Bootstrap.NewVersion = string.Empty;
            Settings.Default.LatestVersion = true;
        }
    }
}
