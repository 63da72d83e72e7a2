/*
 * Starts the game process and holds state that the rest of the game shares. Main installs
 * exception handlers and pins the working directory. It creates folders, writes a registry entry,
 * upgrades settings and requires a registered e-mail. It then builds the game host either inside a
 * framed window or in its own window, starts a background version check, and runs the game loop
 * until it returns. Before the host is built, a high-priority background thread unpacks archives
 * into the application data folder while the UI thread pumps messages until that thread raises a
 * flag. Static getters and setters keep shared values such as theme, progress, camera and profile,
 * and the class also switches the host between window modes, loads content with extraction-based
 * retries and reports exceptions in a dialog.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Management;
using System.Windows.Forms;
using System.Drawing;

using Doodle_Jump_PC;
using Doodle_Jump_PC.Properties;

using DemoBaseXNA;
using DemoBaseXNA.ScreenSystem;

using FarseerGames.FarseerPhysics;

using Microsoft.Win32;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Static entry point and shared state holder; every member is static, so every screen and form of
/// the game reads and writes the same values.
/// </summary>
internal static class Bootstrap
{
    #region Variables
    /// <summary>
    /// Form that currently shows the game. In framed mode it is FramedForm; otherwise it is the
    /// form wrapping the host's own window. IsAnyWindowFocused dereferences it, so it must be set
    /// before focus checks run.
    /// </summary>
    public static Form            MainForm;
    public static MainGame        GameHost;
    public static ScreenManager   Screens;
    /// <summary>
    /// Null until ShowGameForm runs with framed mode on. After a switch to plain mode it stays set
    /// but disposed, which is why SwitchToGameHost tests IsDisposed as well as null.
    /// </summary>
    public static MainForm        FramedForm;
    public static LevelPicker     Levels;
    /// <summary>
    /// Only created in framed mode on OS major version 6 or later, so it is null otherwise.
    /// </summary>
    public static AlphaBG         Backdrop;

    public static string[] CommandArgs  = null;
    /// <summary>
    /// Resolved once, when the type is first initialized, like the other initialized fields below.
    /// </summary>
    public static string   UpdateUrl    = Resources.GetString(StringTable.Get(351369260));
    /// <summary>
    /// Roaming application data folder plus a fixed suffix. Archives are extracted beneath it and
    /// it is printed in exception reports. LocalDataPath appends the same suffix to the local
    /// folder.
    /// </summary>
    public static string   AppDataPath  = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + StringTable.Get(351369273);
    public static string   LocalDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + StringTable.Get(351369273);

    /// <summary>
    /// Both flags are written by the update worker on its own thread; ShouldExit is reset to false
    /// at the start of each check.
    /// </summary>
    public static bool   AllowStart = true;
    public static bool   ShouldExit = false;
    /// <summary>
    /// Cache of the last value from MessageDialog; GetIdentifier refreshes it on every call.
    /// </summary>
    private static string identifier = string.Empty;
    public static PhysicsSimulator Physics = null;
    public static Themes Theme = Themes.Default;

    /// <summary>
    /// Filled lazily by GetUserProfile; stays null while the score store has no entry.
    /// </summary>
    private static ScoreEntry userProfile;
    /// <summary>
    /// Empty string means the name has not been read from the score store yet.
    /// </summary>
    private static string playerName = String.Empty;
    public static string ThemeTexturePath = String.Empty;
    public static string Country = String.Empty;

    /// <summary>
    /// lastSaveSettings and saveAfterDelay throttle SaveSettings; waitThread holds the extraction
    /// thread started by WaitForExtraFileSaving.
    /// </summary>
    private static Thread   waitThread;
    private static DateTime lastSaveSettings;
    private static bool     saveAfterDelay;

    public static List<MatchEvent> MatchEvents = new List<MatchEvent>();
    /// <summary>
    /// Fixed table of 32 strings resolved at type initialization; callers depend on the positions,
    /// so entries must not be reordered.
    /// </summary>
    public static string[] Countries = new string[32] 
    {
        StringTable.Get(351340482),
        StringTable.Get(351340498),
        StringTable.Get(351340514),
        StringTable.Get(351340533),
        StringTable.Get(351340425),
        StringTable.Get(351340442),
        StringTable.Get(351340460),
        StringTable.Get(351340448),
        StringTable.Get(351340466),
        StringTable.Get(351340356),
        StringTable.Get(351340375),
        StringTable.Get(351340393),
        StringTable.Get(351340412),
        StringTable.Get(351340301),
        StringTable.Get(351340319),
        StringTable.Get(351340305),
        StringTable.Get(351340324),
        StringTable.Get(351340344),
        StringTable.Get(351340236),
        StringTable.Get(351340255),
        StringTable.Get(351340269),
        StringTable.Get(351340284),
        StringTable.Get(351340174),
        StringTable.Get(351340161),
        StringTable.Get(351340178),
        StringTable.Get(351340197),
        StringTable.Get(351340214),
        StringTable.Get(351340106),
        StringTable.Get(351340125),
        StringTable.Get(351340139),
        StringTable.Get(351340158),
        StringTable.Get(351340144)
    };
    /// <summary>
    /// Created anew by each StartBackgroundUpdateCheck call.
    /// </summary>
    public static BackgroundWorker UpdateWorker;
    /// <summary>
    /// Stays empty unless the update check finds a newer version; RunWorkerCompleted shows a window
    /// only when it is non-empty.
    /// </summary>
    public static string NewVersion = string.Empty;
    /// <summary>
    /// Set to true in one place, at the end of a successful CreateExtraFiles;
    /// WaitForExtraFileSaving spins until it is true.
    /// </summary>
    private static bool WaitFlagExtraFile = false;

    /// <summary>
    /// Delegates to FramedForm, so it requires framed mode to have been shown.
    /// </summary>
    public static IntPtr GetGameViewHandle()
    {
        return FramedForm.GetGameViewHandle();
    }

    /// <summary>
    /// Asks MessageDialog on every call rather than using the cached field.
    /// </summary>
    public static string GetIdentifier()
    {
        identifier = MessageDialog.GetIdentifier();
        return identifier;
    }

    public static bool IsAnyWindowFocused()
    {
        // Starts with the main form's own state. Each later check runs only while the result is
        // still false, so checking stops at the first window found with focus or capture. MainForm
        // must not be null here.
        var result = MainForm.Focused || MainForm.Capture || MainForm.ContainsFocus;

        if (FramedForm != null && !result)
            result = result || FramedForm.Capture || FramedForm.Focused || FramedForm.GetGameView().Capture || FramedForm.GetGameView().Focused;

        if (Backdrop != null && !result)
            result = result || Backdrop.Capture || Backdrop.Focused;

        return result;
    }

    public static CustomMapMode GetUseCustomMaps()
    {
        // The setting is stored as an int. The cast does no range check, so a stored number
        // outside the enum yields an unnamed CustomMapMode value.
        return (CustomMapMode)(Settings.Default.useCustomMaps);
    }

    public static void SetUseCustomMaps(CustomMapMode value)
    {
        Settings.Default.useCustomMaps  = (int)value;
    }

    /// <summary>
    /// Enum.ToObject accepts any number, defined in T or not; T must be an enum type or it throws.
    /// </summary>
    public static T IntToEnum<T>(int value)
    {
        return (T)Enum.ToObject(typeof(T), value);
    }
    /// <summary>
    /// Enum.Parse is case-sensitive here and throws ArgumentException for a name not in T.
    /// </summary>
    public static T ParseEnum<T>(string value)
    {
        return (T)Enum.Parse(typeof(T), value);
    }
    /// <summary>
    /// Converts a theme name to its numeric value; an unknown name throws from Enum.Parse.
    /// </summary>
    public static int ParseThemeIndex(string value)
    {
        Themes theme = (Themes)Enum.Parse(typeof(Themes), value);

        return (int)theme;
    }

    public static Themes GetTheme()
    {
        return Theme;
    }

    /// <summary>
    /// Stores the theme and picks the texture folder for it. Unknown values fall back to the same
    /// path as Default.
    /// </summary>
    public static void SetTheme(Themes value)
    {
        Theme = value;

        switch (GetTheme())
        {
            case Themes.Default:
                ThemeTexturePath = StringTable.Get(351359668);
                break;
            case Themes.Snow:
                ThemeTexturePath = StringTable.Get(351367732);
                break;
            case Themes.Water:
                ThemeTexturePath = StringTable.Get(351367616);
                break;
            case Themes.Halloween:
                ThemeTexturePath = StringTable.Get(351367654);
                break;
            case Themes.Bunny:
                ThemeTexturePath = StringTable.Get(351367565);
                break;
            case Themes.Creeps:
                ThemeTexturePath = StringTable.Get(351367576);
                break;
            case Themes.WorldCup:
                ThemeTexturePath = StringTable.Get(351367586);
                break;
            case Themes.Jungle:
                ThemeTexturePath = StringTable.Get(351367498);
                break;
            case Themes.Space:
                ThemeTexturePath = StringTable.Get(351367508);
                break;
            case Themes.Ghost:
                ThemeTexturePath = StringTable.Get(351367551);
                break;
            case Themes.Ooga:
                ThemeTexturePath = StringTable.Get(351367434);
                break;

            // Reached for Themes values without their own case, such as numbers cast from
            // out-of-range ints.
            default:
                ThemeTexturePath = StringTable.Get(351359668);
                break;
        }
    }

    /// <summary>
    /// Also printed in exception reports, so it shows how far the game had got before a crash.
    /// </summary>
    private static int progress = 0;
    public static int GetProgress()
    {
        return progress;
    }
    public static void SetProgress(int value)
    {
        progress = value;
    }

    private static int shiftCount = 0;
    public static int GetShiftCount()
    {
        return shiftCount;
    }
    public static void SetShiftCount(int value)
    {
        shiftCount = value;
    }

    private static int shiftDistance = 0;
    public static int GetShiftDistance()
    {
        return shiftDistance;
    }
    public static void SetShiftDistance(int value)
    {
        shiftDistance = value;
    }

    private static float cameraY = 0;
    public static float GetCameraY()
    {
        return cameraY;
    }
    public static void SetCameraY(float value)
    {
        cameraY = value;
    }

    public static ScoreEntry GetUserProfile()
    {
        // The first call reads the top entry from a new ScoreStore. Once an entry is found, it is
        // cached and later calls skip the store.
        if (userProfile != null)
            return userProfile;
        else
            userProfile = new ScoreStore().GetTopEntry();

        // No score saved yet: an empty profile (kept unset so that the first saved score is found)
        if (userProfile == null)
            return new ScoreEntry(string.Empty, 0, string.Empty);

        // Cached profile; SetUserProfile can replace it at any time.
        return userProfile;
    }
    public static void SetUserProfile(ScoreEntry value)
    {
        userProfile = value;
    }

    /// <summary>
    /// Empty string doubles as the not-loaded marker. If the store returns an empty name, it is
    /// queried again on every call. If it returns null, the null is kept and returned, because null
    /// does not equal string.Empty.
    /// </summary>
    public static string GetPlayerName()
    {
        if (playerName == string.Empty)
            playerName = new ScoreStore().GetPlayerName();

        return playerName;
    }
    public static void SetPlayerName(string value)
    {
        playerName = value;
    }
    #endregion

    /// <summary>
    /// Windows Forms dialogs and message loops need a single-threaded apartment on the main thread.
    /// </summary>
    [STAThread]
    internal static void Main(string[] args)
    {
        #region Exception Handling
        try
        {
            Application.ThreadException += new ThreadExceptionEventHandler(ApplicationThreadHandler);
            // With ThrowException mode, UI-thread exceptions are not swallowed by Windows Forms
            // and reach the AppDomain handler or the catch below. The mode must be set before any
            // form or control is created, which is why this comes first.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomainUnhandledExceptionEventHandler);
        #endregion

            // Relative paths, such as the custom levels folder, resolve against the executable
            // folder from here on.
            SetWorkingDirectory();

            GameHost = null;

            // Creates the custom levels folder on a first start or after it has been deleted.
            if (!Directory.Exists(GameplayScreen.CustomLevelsPath))
            {
                Directory.CreateDirectory(GameplayScreen.CustomLevelsPath);
                Logger.GetInstance().WriteLine(StringTable.Get(351367446));
            }

            // Writes the version and executable path under the current user's registry key;
            // failures are only logged.
            RegisterInstall();

            try
            {
                // Invariant culture keeps number and date formatting the same on every user
                // locale. A failure is logged and startup continues.
                ApplyCultureToCurrentThread();
                Logger.GetInstance().WriteLine(StringTable.Get(351367478));
            }
            catch
            {
                Logger.GetInstance().WriteLine(StringTable.Get(351367364));
            }
            Application.EnableVisualStyles();

            CommandArgs = args;

            SetWorkingDirectory();

            // Each argument is shown in its own message box and is not otherwise used; any error
            // while showing them is ignored.
            if (CommandArgs != null && CommandArgs.Length > 0)
            {
                try
                {
                    string[] arguments = CommandArgs;
                    string   argument  = String.Empty;
                    int      i              = 0;
                    for (i = 0; i < arguments.Length; i++)
                    {
                        argument = arguments[i];

                        MessageBox.Show(StringTable.Get(351367400) + Environment.NewLine +
                                        argument + Environment.NewLine +
                                        StringTable.Get(351367341));
                    }
                }
                catch {}
            }

            #region Setup before run
            // Must run before CurrentVersion is written, so values from an older version's
            // settings are carried over first.
            UpgradeSettings();
            Settings.Default.CurrentVersion = Encoder.GetVersion();

            // Registration gate: the dialog runs modally when no e-mail is stored yet.
            if (string.IsNullOrEmpty(Settings.Default.RegisteredEmail))
            {
                using (RegistrationForm registration = new RegistrationForm())
                    registration.ShowDialog();

                // The form ends the program when it is closed without an e-mail address.
                if (string.IsNullOrEmpty(Settings.Default.RegisteredEmail))
                    return;
            }

            // Framed mode: the game draws into a view inside a decorated form instead of its own
            // window.
            if (Settings.Default.iPhoneShow)
            {
                Logger.GetInstance().WriteLine(StringTable.Get(351367253));

                // ShowGameForm can turn framed mode off on a first run with a small screen,
                // leaving FramedForm null; the check below catches that.
                ShowGameForm();

                Application.DoEvents();
                // The game view is hidden until the intro, so its handle is made here
                if (FramedForm == null || FramedForm.GetGameView() == null || FramedForm.GetGameView().Handle == IntPtr.Zero)
                {
                    // Fall back to the plain window when the framed form could not be created
                    Settings.Default.iPhoneShow = false;
                }
                else
                {
                    // Reading Handle here makes sure the native window exists before the host is
                    // given it.
                    IntPtr hwnd = FramedForm.GetGameView().Handle;

                    // The offsets place the game view inside the frame artwork; SwitchToGameHost
                    // uses the same offsets per OS version.
                    if (Environment.OSVersion.Version.Major < 6)    // Windows XP and older
                        FramedForm.GetGameView().Location = new Point(37, 121);
                    else                                            // Windows Vista and newer
                        FramedForm.GetGameView().Location = new Point(71, 144);

                    // Blocks until the archives are unpacked, so extraction is finished before the
                    // host is constructed.
                    WaitForExtraFileSaving();                       
                    Logger.GetInstance().WriteLine(StringTable.Get(351367291));
                    
                    // The host renders into the framed game view through this handle.
                    GameHost = new MainGame(hwnd);
                    MainForm = FramedForm;
                }
            }

            // Also covers the fallback when the framed form could not be created above.
            if (!Settings.Default.iPhoneShow)
            {
                WaitForExtraFileSaving();
                GameHost = new MainGame(IntPtr.Zero);
                // Plain mode: IntPtr.Zero lets the host use its own window, and MainForm wraps
                // that window's handle.
                MainForm = Control.FromHandle(GameHost.Window.Handle) as Form;
            }

            // Started after the host exists; the check runs on a worker thread while the game loop
            // runs.
            StartBackgroundUpdateCheck();
            #endregion

            // The using block disposes the host once Run returns.
            using (GameHost)
            {
                Logger.GetInstance().WriteLine(StringTable.Get(351367174));
                GameHost.Run();
            }

            // Reached only after a normal exit; an exception skips it, so FirstRun stays true for
            // the next start.
            Settings.Default.FirstRun = false;
            SaveSettings();
        }
        #region Exception Handling Continued
        catch (Exception e)
        {
            // The exception is reported, then rethrown so the process still ends with it.
            ShowException(e);
            throw;
        }
        #endregion
    }
    
    #region Exception Handling Methods
    /// <summary>
    /// Exception objects that are not Exception instances are ignored.
    /// </summary>
    static void CurrentDomainUnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs args)
    {
        if (args.ExceptionObject is Exception)
        {
            ShowException((Exception)args.ExceptionObject);
        }
    }

    static void ApplicationThreadHandler(object sender, ThreadExceptionEventArgs args)
    {
        ShowException(args.Exception);
    }

    /// <summary>
    /// Known graphics and audio failures get a short message and return early. Video memory
    /// exhaustion also exits the application, and a lost device offers a restart. The branch that
    /// matches on source and text offers a restart but then falls through, so a full report is
    /// still shown. Every other exception gets a report with details, inner exceptions, system
    /// information and the recent log.
    /// </summary>
    public static void ShowException(Exception e)
    {
        // Check for specific device exception
        if (e is Microsoft.Xna.Framework.NoSuitableGraphicsDeviceException)
        {
            MessageBox.Show(StringTable.Get(351367186) + System.Environment.NewLine
                            + e.Message + System.Environment.NewLine +
                            StringTable.Get(351367223));

            return;
        }
        else if (e is OutOfVideoMemoryException)
        {
            MessageBox.Show(StringTable.Get(351371222));
            Application.Exit();
            return;
        }
        else if (e is DeviceLostException)
        {
            if (MessageBox.Show(StringTable.Get(351371077), StringTable.Get(351371031), MessageBoxButtons.YesNo) == DialogResult.Yes)
                Application.Restart();
            return;
        }
        else if (e is NoAudioHardwareException)
        {
            MessageBox.Show(StringTable.Get(351371040));
            return;
        }
        else if (e.Source == StringTable.Get(351370993) && e.StackTrace.ToLower().Contains(StringTable.Get(351370899)) ||
                 e.Source == StringTable.Get(351370912) && e.Message.ToLower().Contains(StringTable.Get(351370845)))
        {
            if (MessageBox.Show(StringTable.Get(351370874), StringTable.Get(351356299), MessageBoxButtons.YesNo) == DialogResult.Yes)
                Application.Restart();
        }

        // Report header: product version, then the outermost exception's type, source, message,
        // help link and stack trace.
        string details = StringTable.Get(351370815) + Application.ProductVersion;

        details += (Environment.NewLine + StringTable.Get(351370729) +
                    Environment.NewLine + StringTable.Get(351370630) + e.GetType().Name + StringTable.Get(351355838) +
                    Environment.NewLine + StringTable.Get(351370643) + e.Source         + StringTable.Get(351355838) +
                    Environment.NewLine + StringTable.Get(351370659) + e.Message        + StringTable.Get(351355838) +
                    Environment.NewLine + StringTable.Get(351370674) + e.HelpLink       + StringTable.Get(351355838) +
                    Environment.NewLine + StringTable.Get(351370591) + e.StackTrace     + StringTable.Get(351355838));

        // Inner exceptions are numbered from 0 outward; the loop ends when InnerException is null.
        int i = 0;
        Exception inner = e.InnerException;
        while (inner != null)
        {
            details += (Environment.NewLine + Environment.NewLine + StringTable.Get(351370602) + i++ + StringTable.Get(351370507) +
                        Environment.NewLine + StringTable.Get(351370525) + inner.GetType().Name + StringTable.Get(351355838) +
                        Environment.NewLine + StringTable.Get(351370643) + inner.Source         + StringTable.Get(351355838) +
                        Environment.NewLine + StringTable.Get(351370659) + inner.Message        + StringTable.Get(351355838) +
                        Environment.NewLine + StringTable.Get(351370674) + inner.HelpLink       + StringTable.Get(351355838) +
                        Environment.NewLine + StringTable.Get(351370591) + inner.StackTrace     + StringTable.Get(351355838));

            inner = inner.InnerException;
        }

        // System information is optional: any failure in this block, such as a missing registry
        // key leaving regInfo null, drops the whole section and keeps the exception details.
        try
        {
            RegistryKey regInfo = Registry.LocalMachine;

            regInfo = regInfo.OpenSubKey(StringTable.Get(351370532));

            string cpuDetails = (string)regInfo.GetValue(StringTable.Get(351370479)) + StringTable.Get(351370485) + System.Environment.ProcessorCount;
            OperatingSystem os = System.Environment.OSVersion;

            double ram = 0;
            // WMI query whose numeric property is summed over all returned objects. The sum is
            // divided by 1048576.0 (2^20) before printing.
            ObjectQuery winQuery = new ObjectQuery(StringTable.Get(351370379));
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(winQuery);
            ManagementObjectCollection objCol = searcher.Get();

            foreach (ManagementObject mObject in objCol)
                ram += Convert.ToDouble(mObject.GetPropertyValue(StringTable.Get(351370402)));
            objCol.Dispose();
            searcher.Dispose();
            regInfo.Close();

            details = (details +
                Environment.NewLine + StringTable.Get(351370419) +
                Environment.NewLine + StringTable.Get(351370350) + System.Environment.CurrentDirectory +
                Environment.NewLine + StringTable.Get(351370359) + cpuDetails +
                Environment.NewLine + StringTable.Get(351370251) + System.Environment.OSVersion.ToString() +
                Environment.NewLine + StringTable.Get(351370240) + os.Platform +
                Environment.NewLine + StringTable.Get(351370287) + os.ServicePack +
                Environment.NewLine + StringTable.Get(351370298) + ram / 1048576.0 + StringTable.Get(351370184)) +
                System.Environment.NewLine + StringTable.Get(351370207) + AppDataPath +
                System.Environment.NewLine + StringTable.Get(351370223) + GetProgress() +
                System.Environment.NewLine + StringTable.Get(351370125) + Logger.FrameworkVersion;
        }
        catch
        {
        }

        // Read before the details are logged, so the details do not appear twice in the report.
        string recentLog = Logger.RecentLog;

        Logger.GetInstance().WriteLine(details);

        string report = details + Environment.NewLine + Environment.NewLine
                            + StringTable.Get(351370139) + Environment.NewLine + recentLog;
        // Modal dialog without an owner; TopMost keeps it above the game window.
        MessageDialog dialog = new MessageDialog(report, StringTable.Get(351355222));
        dialog.TopMost = true;
        dialog.ShowDialog(null);
    }
    #endregion

    #region Culture
    /// <summary>
    /// Applies the invariant culture to the calling thread; other threads need their own call, as
    /// WaitForExtraFileSaving does.
    /// </summary>
    public static void ApplyCultureToCurrentThread()
    {
        SetInvariantCulture(Thread.CurrentThread);
    }
    public static void SetInvariantCulture(Thread thread)
    {
        thread.CurrentCulture   = CultureInfo.InvariantCulture;
        thread.CurrentUICulture = CultureInfo.InvariantCulture;
    }
    #endregion

    #region Form Methods
    /// <summary>
    /// Runs CreateExtraFiles on a background thread while the UI thread keeps pumping messages, so
    /// windows stay responsive during the busy wait.
    /// </summary>
    private static void WaitForExtraFileSaving()
    {
        waitThread = new Thread(new ThreadStart(CreateExtraFiles));
        // The new thread gets the invariant culture too, since it does not inherit the main
        // thread's setting.
        SetInvariantCulture(waitThread);

        waitThread.Priority     = ThreadPriority.Highest;
        // A background thread does not keep the process alive if the main thread ends.
        waitThread.IsBackground = true;
        waitThread.Start();

        while (!WaitFlagExtraFile) { Application.DoEvents();} // wait until the extra files have been written
        // A short pause and one more message pump after the flag is set, before the caller goes
        // on.
        Thread.Sleep(50);
        Application.DoEvents();
    }
    /// <summary>
    /// Shows the framed form when framed mode is on. On a first run, a working area under 768
    /// pixels high turns framed mode off, and nothing is shown.
    /// </summary>
    internal static void ShowGameForm()
    {
        if (Settings.Default.FirstRun)
        {
            Rectangle dimension = Screen.PrimaryScreen.WorkingArea;        //Get the Screen Dimensions
            int       vert      = dimension.Height;                    //Get the Screen Height (vertical axis)

            if (vert < 768)
            {
                Logger.GetInstance().WriteLine(StringTable.Get(351370160));
                Settings.Default.iPhoneShow = false;
            }
        }

        if (Settings.Default.iPhoneShow)
        {
            // Left is computed from the form's width at this point, before the size is set below.
            FramedForm         = new MainForm();
            
            FramedForm.StartPosition = FormStartPosition.CenterScreen;

            // Center horizontally on the screen
            FramedForm.Left    = Screen.PrimaryScreen.WorkingArea.Width / 2 - FramedForm.Width / 2;
            
            // OS major version 6 or later gets the larger size plus a transparent backdrop window
            // placed at the top of the screen.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                Logger.GetInstance().WriteLine(StringTable.Get(351370084));
                FramedForm.Width  = DisplayInfo.GetWin7LooseFitSize().Width;
                FramedForm.Height = DisplayInfo.GetWin7LooseFitSize().Height;
                
                Backdrop = new AlphaBG(DisplayInfo.GetWin7LooseFitSize(),
                                       FramedForm,
                                       AlphaBG.Settings.All);
                
                Backdrop.Top = 0;
                Backdrop.Show();
            }
            else
            {
                Logger.GetInstance().WriteLine(StringTable.Get(351369986));
                // Older systems get the smaller size and no backdrop.
                FramedForm.Width  = DisplayInfo.GetLooseFitSize().Width;
                FramedForm.Height = DisplayInfo.GetLooseFitSize().Height;
            }

            FramedForm.Show();
            Application.DoEvents();
        }
    }
    /// <summary>
    /// Moves rendering between the framed view and the host's own window. Each direction returns
    /// early if the game is already in that mode. Both directions set a 320 by 480 back buffer and
    /// point mouse input at the window that now shows the game.
    /// </summary>
    public static void SwitchToGameHost(bool framed)
    {
        Logger.GetInstance().WriteLine(StringTable.Get(351370019) + framed.ToString());
        if (!framed)
        {
            if (FramedForm == null || FramedForm.IsDisposed)
                return;

            // The game view's screen position is captured before the frame is disposed, so the
            // plain window can open at the same spot.
            Point holderLocation = FramedForm.GetGameView().PointToScreen(new Point(0, 0));
            Settings.Default.iPhoneShow = false;

            // The device renders into the host's own window again.
            GameHost.SetDeviceWindowHandle(GameHost.WindowHandle);
            MainForm = Control.FromHandle(GameHost.WindowHandle) as Form;

            Application.DoEvents();

            // The frame and backdrop are hidden and disposed; FramedForm keeps the disposed
            // object, which the early-return test relies on.
            FramedForm.Hide();
            FramedForm.Dispose();

            if (Backdrop != null)
            {
                Backdrop.Hide();
                Backdrop.Dispose();
            }

            Application.DoEvents();

            GameHost.SetBackBufferSize(320, 480);
            GameHost.EmbeddedWindowHandle = GameHost.WindowHandle;
            GameHost.SetMouseWindowHandle(GameHost.WindowHandle);

            MainForm.Show();
            Application.DoEvents();

            GameHost.IsMouseVisible = true;
            Application.DoEvents();

            // Places the host window where the framed view was and sizes the form to the host's
            // window size.
            GameHost.WindowForm.Location = holderLocation;
            MainForm.Size     = GameHost.WindowSize;

            // The window is minimized and then restored right away, ending in the normal state.
            MainForm.WindowState = FormWindowState.Minimized;
            MainForm.WindowState = FormWindowState.Normal;
        }
        else
        {
            if (FramedForm != null && !FramedForm.IsDisposed)
                return;

            // The host window's location is recorded before the framed form is created.
            Point windowFormLocation = Control.FromHandle(GameHost.Window.Handle).Location;

            Settings.Default.iPhoneShow = true;
            ShowGameForm();

            IntPtr gameViewHandle = FramedForm.GetGameView().Handle;

            // Shifts the recorded location by the view offset; for example, a host window at (100,
            // 50) on an older OS becomes (137, 171).
            if (Environment.OSVersion.Version.Major < 6)    // Windows XP and older
            {
                windowFormLocation = new Point(windowFormLocation.X + 37, windowFormLocation.Y + 121);
                FramedForm.GetGameView().Location = new Point(37, 121);
            }
            else                                            // Windows Vista and newer
            {
                windowFormLocation = new Point(windowFormLocation.X + 71, windowFormLocation.Y + 144);
                FramedForm.GetGameView().Location = new Point(71, 144);
            }

            // The host now renders into the framed game view.
            GameHost.EmbeddedWindowHandle = gameViewHandle;

            GameHost.WindowForm = (Form)Control.FromHandle(GameHost.WindowHandle);
            // The host's own form is shrunk to 10 by 10 and hidden, since drawing now goes to the
            // embedded view.
            GameHost.WindowForm.Size = new Size(10, 10);

            GameHost.SetMouseWindowHandle(gameViewHandle);

            GameHost.SetBackBufferSize(320, 480);
            GameHost.WindowForm.Hide();

            GameHost.WindowForm.Location = windowFormLocation;
            MainForm = FramedForm;
        }
    }
    #endregion

    #region Settings Savings
    /// <summary>
    /// Throttled save. While a save is marked as in progress, the caller sleeps in 10 ms steps
    /// until 100 ms have passed since that save started. For example, a save started 30 ms ago
    /// makes a second caller wait about seven steps. A failed save is only logged, and the finally
    /// block always clears the in-progress flag.
    /// </summary>
    public static void SaveSettings()
    {
        TimeSpan timespan;
        try
        {
            try
            {
                while (true)
                {
                    timespan = DateTime.Now - lastSaveSettings;
                    if (timespan.TotalMilliseconds >= 100 || !saveAfterDelay)
                        break;
                    Thread.Sleep(10);
                }

                saveAfterDelay = true;
                lastSaveSettings = DateTime.Now;
                Settings.Default.Save();
                saveAfterDelay = false;
            }
            catch (Exception e)
            {
                Logger.GetInstance().WriteLine("Settings could not be saved: " + e.Message);
            }
        }
        finally
        {
            saveAfterDelay = false;
        }
    }
    #endregion

    /// <summary>
    /// Copies values from the previous version's settings when the flag asks for it. The flag is
    /// cleared after SaveSettings, so the cleared value is written by a later save, such as the one
    /// at the end of Main. On failure, the flag is cleared as well, so the upgrade is not tried
    /// again on each start.
    /// </summary>
    public static void UpgradeSettings()
    {
        try
        {
            if (Settings.Default.UpgradeRequired)
            {
                Logger.GetInstance().WriteLine(StringTable.Get(351369925));
                Settings.Default.Upgrade();
                SaveSettings();
                Settings.Default.UpgradeRequired = false;

                Logger.GetInstance().WriteLine(StringTable.Get(351369964));
            }
        }
        catch
        {
            Logger.GetInstance().WriteLine(StringTable.Get(351369972));
            Settings.Default.UpgradeRequired = false;
        }
    }

    #region Texture2D Auto Loader
    /// <summary>
    /// Reloads a disposed texture by its Name. LoadContentWithRetry sets Name to the asset path, so
    /// textures loaded another way may not reload correctly.
    /// </summary>
    public static Texture2D ReloadTextureIfDisposed(Texture2D texture2D, ContentManager Content)
    {
        if (texture2D.IsDisposed)
            texture2D = LoadContent<Texture2D>(Content, texture2D.Name);

        return texture2D;
    }
    public static T LoadContent<T>(ContentManager content, string path)
    {
        return LoadContentWithRetry<T>(content, path, 0);
    }
    /// <summary>
    /// Loads an asset. On failure, it re-extracts that single entry from the archive and tries
    /// again, passing the attempt count on. Because &amp;&amp; binds tighter than ||, calls with
    /// counts 0 to 30 always retry, giving up to 32 attempts. From then on, retries go on only
    /// while the error message contains a fixed text and the incremented count is below 100.
    /// </summary>
    public static T LoadContentWithRetry<T>(ContentManager content, string path, int count)
    {
        try
        {
            object returnVal = content.Load<T>(path);

            // Stores the asset path in Name so ReloadTextureIfDisposed can find the asset again.
            if (returnVal is Texture2D)
                (((Texture2D)returnVal)).Name = path;    // since the asset name IS the original path of the loaded file.

            return (T)returnVal;
        }
        catch (Exception e)
        {
            if (count++ <= 30 || e.Message.ToLower().Contains(StringTable.Get(351369875)) && count < 100)
            {
                // The entry name is the asset path with a fixed fragment removed and a fixed
                // suffix added; it is extracted into a fixed folder under AppDataPath.
                ZipHelper.ExtractEntry(StringTable.Get(351359734), AppDataPath + StringTable.Get(351359625), StringTable.Get(351359641), path.Replace(StringTable.Get(351359651), string.Empty) + StringTable.Get(351359713));
                return LoadContentWithRetry<T>(content, path, count);
            }
            
            // A bare throw keeps the original stack trace when the retries run out.
            throw;
        }
    }
    #endregion

    /// <summary>
    /// Full path of the entry assembly, used for the working directory and the registry entry.
    /// </summary>
    public static string GetExecutablePath()
    {
        return Assembly.GetEntryAssembly().Location;
    }

    public static string GetExecutableDirectory()
    {
        // Ends with a separator so callers can append file names directly.
        return Path.GetDirectoryName(GetExecutablePath()) + Path.DirectorySeparatorChar;
    }

    /// <summary>
    /// Pins the current directory to the executable folder; it is called from Main and again on the
    /// extraction thread.
    /// </summary>
    public static void SetWorkingDirectory()
    {
        string currDir = GetExecutableDirectory();
        Directory.SetCurrentDirectory(currDir);
        Environment.CurrentDirectory = currDir;
    }

    #region Registry
    /// <summary>
    /// Writes the version and executable path. Any failure is logged. The close in the catch has
    /// its own try, because regKey is still null when CreateSubKey fails.
    /// </summary>
    public static void RegisterInstall()
    {
        RegistryKey regKey = null;
        try
        {
            regKey = Registry.CurrentUser.CreateSubKey(StringTable.Get(351369916));
            regKey.SetValue(StringTable.Get(351369793), Encoder.GetVersion());
            regKey.SetValue(StringTable.Get(351369838), GetExecutablePath());
            regKey.Close();
            Logger.GetInstance().WriteLine(StringTable.Get(351369854));
        }
        catch
        {
            Logger.GetInstance().WriteLine(StringTable.Get(351369759));
            try
            { regKey.Close(); }
            catch { }
        }
    }
    /// <summary>
    /// CreateSubKey makes the key if it is missing. GetValue returns the given default when the
    /// value is absent, and the result stays empty if any registry call throws.
    /// </summary>
    public static string GetInstallPath()
    {
        string returnVal = string.Empty;
        RegistryKey regKey = null;
        try
        {
            regKey = Registry.CurrentUser.CreateSubKey(StringTable.Get(351369916));
            returnVal = (string)regKey.GetValue(StringTable.Get(351369784), StringTable.Get(351369670));
            regKey.Close();
        }
        catch
        {
            try
            { regKey.Close(); }
            catch { }
        }
        return returnVal;
    }
    #endregion

    #region Online Version Checker

    /// <summary>
    /// Wires both handlers before RunWorkerAsync, so the completion handler is in place when the
    /// work ends.
    /// </summary>
    public static void StartBackgroundUpdateCheck()
    {
        UpdateWorker = new BackgroundWorker();
        UpdateWorker.DoWork             += new DoWorkEventHandler(BackGroundWork_DoWork);
        UpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackGroundWork_RunWorkerCompleted);
        UpdateWorker.RunWorkerAsync();
    }

    /// <summary>
    /// Runs on a worker thread. It fetches the update XML and compares the online version with the
    /// current one. When the online version is newer, NewVersion is recorded, and a fixed field
    /// value can forbid starting. Any failure, including a malformed version string thrown by new
    /// Version, is logged and marks the network as not connected.
    /// </summary>
    private static void BackGroundWork_DoWork(object sender, DoWorkEventArgs e)
    {
        string xml, newversion, message;
        try
        {
            ShouldExit = false;

            xml = Encoder.GetUpdateXml();
            string version = Encoder.GetXmlElement(xml, StringTable.Get(351369722));
            message        = Encoder.GetXmlElement(xml, StringTable.Get(351369629));
            newversion     = Encoder.GetXmlElement(xml, StringTable.Get(351369611));

            if (Encoder.CurrentVersion < new Version(newversion))
            {
                Settings.Default.LatestVersion = false;
                
                NewVersion = newversion;

                // A matching field value marks the new version as required, setting AllowStart to
                // false and ShouldExit to true.
                if (version == StringTable.Get(351369645))
                {
                    AllowStart = false;
                    ShouldExit = true;
                }
            }
            else
                Settings.Default.LatestVersion = true;

            // Messages of three characters or fewer are treated as no message.
            if (message.Length > 3)
            {
                MessageBoxButtons confirmMessageBoxButton = MessageBoxButtons.OK;
                string messageBoxHeader = Encoder.GetXmlElement(xml, StringTable.Get(351369635));
                string showMessageBox = Encoder.GetXmlElement(xml, StringTable.Get(351369550));
                // A matching field value asks a Yes/No question; otherwise only OK is offered, and
                // the link below is never opened.
                if (showMessageBox == StringTable.Get(351369559))
                    confirmMessageBoxButton = MessageBoxButtons.YesNo;
                if (MessageBox.Show(message, messageBoxHeader, confirmMessageBoxButton) == DialogResult.Yes)
                {
                    string helpFile = Encoder.GetXmlElement(xml, StringTable.Get(351369579));
                    // The link is opened only when it is longer than 10 characters and is an
                    // absolute http or https address.
                    if (helpFile.Length > 10 && IsWebAddress(helpFile))
                        Help.ShowHelp(null, helpFile);
                }
            }            
        }
        catch (Exception ex)
        {
            Logger.GetInstance().WriteLine(StringTable.Get(351369592) + ex.Message);
            Settings.Default.NetConnected = false;
        }
    }

    /// <summary>
    /// Accepts only absolute URIs with the http or https scheme; relative paths and other schemes
    /// return false.
    /// </summary>
    private static bool IsWebAddress(string address)
    {
        Uri uri;
        return Uri.TryCreate(address, UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
    
    /// <summary>
    /// Shows the new-version window only when DoWork recorded a newer version.
    /// </summary>
    private static void BackGroundWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (NewVersion != string.Empty)
        {
            LoadingForm NewVersionWindow = new LoadingForm(NewVersion);
            NewVersionWindow.Show();
        }
    }
    #endregion

    #region Wait Loader
    /// <summary>
    /// Runs on the extraction thread. It first deletes every file under the extraction folder,
    /// clearing attributes so read-only files can go. Files that cannot be deleted are logged and
    /// skipped. It then unpacks two archives and finally sets the wait flag.
    /// </summary>
    private static void CreateExtraFiles()
    {
        try
        {
            Logger.GetInstance().WriteLine(StringTable.Get(351369491));

            SetWorkingDirectory();

            if (Directory.Exists(AppDataPath + StringTable.Get(351369530)))
            {
                string[] fileList = Directory.GetFiles(AppDataPath + StringTable.Get(351369530), StringTable.Get(351355830), SearchOption.AllDirectories);
                foreach (var file in fileList)
                {
                    try
                    {
                        File.SetAttributes(file, FileAttributes.Normal);
                        File.Delete(file);
                    }
                    catch(Exception ex)
                    {
                        Logger.GetInstance().WriteLine(StringTable.Get(351369419) + file + StringTable.Get(351359145) + ex.Message);
                    }
                }
            }

            Logger.GetInstance().WriteLine(StringTable.Get(351369427));

            for (int i = 0; i < 2; i++) // retry once on failure
            {
                try
                {
                    ZipHelper.ExtractArchive(StringTable.Get(351369351), AppDataPath + StringTable.Get(351369530), StringTable.Get(351359641), false);
                    ZipHelper.ExtractArchive(StringTable.Get(351369351), AppDataPath + StringTable.Get(351369530), StringTable.Get(351359641), false);
                    // Leaves the loop after a successful pass. After a failure, the message is
                    // shown and logged, and the loop tries once more. After two failures, the
                    // method carries on without the files.
                    break;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    Logger.GetInstance().WriteLine(ex.Message);
                }
            }
            Logger.GetInstance().WriteLine(StringTable.Get(351369370));

            for (int i = 0; i < 2; i++) // retry once on failure
            {
                try
                {
                    ZipHelper.ExtractArchive(StringTable.Get(351359734), AppDataPath + StringTable.Get(351359625), StringTable.Get(351359641), false);
                    break;
                }
                catch (IOException ex)
                {
                    MessageBox.Show(ex.Message);
                    Logger.GetInstance().WriteLine(ex.Message);
                }
            }
            Logger.GetInstance().WriteLine(StringTable.Get(351369291));

            WaitFlagExtraFile = true; // Set wait flag to be true
        }
        catch (Exception ex)
        {
            // The exception is reported, then rethrown on the background thread.
            ShowException(ex);
            throw;
        }
    }
    #endregion

    /// <summary>
    /// Reads the default command of a class key and removes quotes. If the text does not end with a
    /// fixed suffix, it is cut to the last match of a fixed text plus four characters: a match
    /// starting at index 10 keeps the first 14 characters. A missing key or a path that does not
    /// exist gives a fixed fallback.
    /// </summary>
    public static string GetDefaultBrowserPath()
    {
        string target = string.Empty;
        RegistryKey regKey = null;
        try
        {
            regKey = Registry.ClassesRoot.OpenSubKey(StringTable.Get(351369298), false);
            target = regKey.GetValue(null).ToString().ToLower().Replace(@"""", string.Empty);

            if (!target.EndsWith(StringTable.Get(351369332)))
                target = target.Substring(0, target.LastIndexOf(StringTable.Get(351369226)) + 4);
        }
        catch
        {
            target = StringTable.Get(351369247);
        }
        finally
        {
            // The key is closed whether or not reading it succeeded.
            if (regKey != null)
                regKey.Close();
        }

        if (!File.Exists(target))
            target = StringTable.Get(351369247);

        return target;
    }
}
