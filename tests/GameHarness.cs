// Runs the game in this test process as its start command does (Bootstrap.Main), with a private data folder, under
// Xvfb; a script thread watches the screens and plays with the mouse and keyboard as a player would (xdotool).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DemoBaseXNA.ScreenSystem;
using Doodle_Jump_PC.Properties;

static class GameHarness
{
    /// <summary>
    /// The process id keeps the files of parallel runs apart.
    /// </summary>
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "dj-tests-" + Process.GetCurrentProcess().Id);

    /// <summary>
    /// The compiler recognises this attribute by its full name, so the declaration at the end of
    /// this file is enough where the framework does not ship it.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Sandbox()
    {
        // when the test assembly loads, before Bootstrap's static fields read the folders: all the game writes lands under Root
        foreach (string name in new[] { "HOME", "XDG_CONFIG_HOME", "XDG_DATA_HOME" })
        {
            string dir = Path.Combine(Root, name);
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable(name, dir);
        }
        // Relative paths then resolve against the folder the test binaries run from.
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
    }

    /// <summary>Registers, starts the game on this thread and runs the script beside it; the game ends when the script does.</summary>
    public static void Play(Action script, bool framed = false)
    {
        // Set before the game starts, so that it reads these values at start-up.
        Settings.Default.RegisteredEmail = "tester@example.com";
        Settings.Default.iPhoneShow = framed;
        Settings.Default.UpgradeRequired = false;
        Exception failure = null;
        Thread player = new Thread(() =>
        {
            try
            {
                WaitFor(() => Bootstrap.GameHost != null && Bootstrap.Screens != null, "the game to start");
                script();
            }
            catch (Exception e) { failure = e; }
            finally
            {
                // BeginInvoke, because the report belongs to the game thread.
                foreach (Form report in Application.OpenForms.OfType<MessageDialog>().ToArray())
                    report.BeginInvoke((Action)report.Close);   // a crash report left open would hold the game
                // Exit ends the game loop, so ExecuteAssembly below can return.
                if (Bootstrap.GameHost != null) Bootstrap.GameHost.Exit();
            }
        });
        player.IsBackground = true;
        // Cleared so the first wait sees this run's game and not the one from the previous test.
        Bootstrap.GameHost = null;
        Bootstrap.Screens = null;
        player.Start();
        // Blocks this thread until the game ends; the script runs on the player thread meanwhile.
        AppDomain.CurrentDomain.ExecuteAssembly(typeof(Bootstrap).Assembly.Location);   // Bootstrap.Main, as the exe
        player.Join();
        if (failure != null) throw new Exception("script failed: " + failure.Message, failure);
    }

    public static void WaitFor(Func<bool> condition, string what, int seconds = 30)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.Elapsed.TotalSeconds > seconds) throw new TimeoutException("waited " + seconds + " s for " + what);
            Thread.Sleep(20);
        }
    }

    public static List<GameScreen> Screens()
    {
        FieldInfo field = typeof(ScreenManager).GetField("screens", BindingFlags.NonPublic | BindingFlags.Instance);
        // The copy is made on the game thread, so the list is never read while the game changes
        // it.
        return OnGameThread(() => new List<GameScreen>((List<GameScreen>)field.GetValue(Bootstrap.Screens)));
    }

    public static T WaitForScreen<T>(int seconds = 30) where T : GameScreen
    {
        T found = null;
        WaitFor(() => (found = Screens().OfType<T>().FirstOrDefault(s => s.ScreenState == ScreenState.Active)) != null, typeof(T).Name, seconds);
        return found;
    }

    /// <summary>Runs f on the game thread (between frames) and returns its result.</summary>
    public static T OnGameThread<T>(Func<T> f)
    {
        Form form = Bootstrap.MainForm;
        // Invoke is served during Application.DoEvents in the game loop, that is, between frames.
        return (T)form.Invoke(f);
    }

    /// <summary>Presses the left mouse button at (x, y) of the game view, as the game's mouse reads it.</summary>
    public static void Click(int x, int y, int button = 1)
    {
        System.Drawing.Point p = OnGameThread(() => Control.FromHandle(Microsoft.Xna.Framework.Input.Mouse.WindowHandle).PointToScreen(new System.Drawing.Point(x, y)));
        Xdotool("mousemove " + p.X + " " + p.Y);   // no --sync: it waits 15 s when the pointer is already there
        Thread.Sleep(30);
        Xdotool("mousedown " + button);
        Thread.Sleep(120);
        Xdotool("mouseup " + button);
        Thread.Sleep(120);
    }

    /// <summary>Holds an X key (xdotool name, e.g. "Left", "Escape", "a") for the given time.</summary>
    public static void Key(string key, int holdMs = 120)
    {
        Xdotool("keydown " + key);
        Thread.Sleep(holdMs);
        Xdotool("keyup " + key);
        Thread.Sleep(60);
    }

    public static void Type(string text)
    {
        Xdotool("type --delay 60 '" + text + "'");
    }

    public static void Xdotool(string args)
    {
        using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }))
            p.WaitForExit();
    }

    public static object Field(object owner, string name)
    {
        // Finds only non-public instance fields declared on the runtime type itself; for an
        // unknown name it throws NullReferenceException.
        return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}
