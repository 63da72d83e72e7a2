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

internal static class Bootstrap
{
    #region Variables
    public static Form            MainForm;
    public static MainGame        GameHost;
    public static ScreenManager   Screens;
    public static MainForm        GameForm;
    public static LevelPicker     Overlay;
    public static AlphaBG         Backdrop;

    public static string[] CommandArgs  = null;
    public static string   UpdateUrl    = Resources.GetString(StringTable.DecryptForBits(351369260));
    public static string   AppDataPath  = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + StringTable.DecryptForBits(351369273);
    public static string   LocalDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + StringTable.DecryptForBits(351369273);

    public static bool   AllowStart = true;
    public static bool   ShouldExit = false;
    private static string identifier = string.Empty;
    public static PhysicsSimulator Physics = null;
    public static Themes Theme = Themes.Default;

    private static ScoreEntry userProfile;
    private static string token = String.Empty;
    public static string ThemeTexturePath = String.Empty;
    public static string Note = String.Empty;

    private static Thread   waitThread;
    private static DateTime lastSaveSettings;
    private static bool     saveAfterDelay;

    public static List<MatchEvent> Entries = new List<MatchEvent>();
    public static string[] Labels = new string[32] 
    {
        StringTable.DecryptForBits(351340482),
        StringTable.DecryptForBits(351340498),
        StringTable.DecryptForBits(351340514),
        StringTable.DecryptForBits(351340533),
        StringTable.DecryptForBits(351340425),
        StringTable.DecryptForBits(351340442),
        StringTable.DecryptForBits(351340460),
        StringTable.DecryptForBits(351340448),
        StringTable.DecryptForBits(351340466),
        StringTable.DecryptForBits(351340356),
        StringTable.DecryptForBits(351340375),
        StringTable.DecryptForBits(351340393),
        StringTable.DecryptForBits(351340412),
        StringTable.DecryptForBits(351340301),
        StringTable.DecryptForBits(351340319),
        StringTable.DecryptForBits(351340305),
        StringTable.DecryptForBits(351340324),
        StringTable.DecryptForBits(351340344),
        StringTable.DecryptForBits(351340236),
        StringTable.DecryptForBits(351340255),
        StringTable.DecryptForBits(351340269),
        StringTable.DecryptForBits(351340284),
        StringTable.DecryptForBits(351340174),
        StringTable.DecryptForBits(351340161),
        StringTable.DecryptForBits(351340178),
        StringTable.DecryptForBits(351340197),
        StringTable.DecryptForBits(351340214),
        StringTable.DecryptForBits(351340106),
        StringTable.DecryptForBits(351340125),
        StringTable.DecryptForBits(351340139),
        StringTable.DecryptForBits(351340158),
        StringTable.DecryptForBits(351340144)
    };
    public static BackgroundWorker UpdateWorker;
    public static string LatestVersionUrl = string.Empty;
    private static bool WaitFlagExtraFile = false;

    public static IntPtr GetGameFormHandle()
    {
        return GameForm.GetGameViewHandle();
    }

    public static string GetIdentifier()
    {
        identifier = MessageDialog.GetIdentifier();
        return identifier;
    }

    public static bool IsAnyWindowFocused()
    {
        var result = MainForm.Focused || MainForm.Capture || MainForm.ContainsFocus;

        if (GameForm != null && !result)
            result = result || GameForm.Capture || GameForm.Focused || GameForm.GetGameView().Capture || GameForm.GetGameView().Focused;

        if (Backdrop != null && !result)
            result = result || Backdrop.Capture || Backdrop.Focused;

        return result;
    }

    public static CustomMapMode GetUseCustomMaps()
    {
        return (CustomMapMode)(Settings.Default.useCustomMaps);
    }

    public static void SetUseCustomMaps(CustomMapMode value)
    {
        Settings.Default.useCustomMaps  = (int)value;
    }

    public static T IntToEnum<T>(int value)
    {
        return (T)Enum.ToObject(typeof(T), value);
    }
    public static T ParseEnum<T>(string value)
    {
        return (T)Enum.Parse(typeof(T), value);
    }
    public static int ParseThemeIndex(string value)
    {
        Themes theme = (Themes)Enum.Parse(typeof(Themes), value);

        return (int)theme;
    }

    public static Themes GetTheme()
    {
        return Theme;
    }

    public static void SetTheme(Themes value)
    {
        Theme = value;

        switch (GetTheme())
        {
            case Themes.Default:
                ThemeTexturePath = StringTable.DecryptForBits(351359668);
                break;
            case Themes.Snow:
                ThemeTexturePath = StringTable.DecryptForBits(351367732);
                break;
            case Themes.Water:
                ThemeTexturePath = StringTable.DecryptForBits(351367616);
                break;
            case Themes.Halloween:
                ThemeTexturePath = StringTable.DecryptForBits(351367654);
                break;
            case Themes.Bunny:
                ThemeTexturePath = StringTable.DecryptForBits(351367565);
                break;
            case Themes.Creeps:
                ThemeTexturePath = StringTable.DecryptForBits(351367576);
                break;
            case Themes.WorldCup:
                ThemeTexturePath = StringTable.DecryptForBits(351367586);
                break;
            case Themes.Jungle:
                ThemeTexturePath = StringTable.DecryptForBits(351367498);
                break;
            case Themes.Space:
                ThemeTexturePath = StringTable.DecryptForBits(351367508);
                break;
            case Themes.Ghost:
                ThemeTexturePath = StringTable.DecryptForBits(351367551);
                break;
            case Themes.Ooga:
                ThemeTexturePath = StringTable.DecryptForBits(351367434);
                break;

            default:
                ThemeTexturePath = StringTable.DecryptForBits(351359668);
                break;
        }
    }

    private static int progress = 0;
    public static int GetProgress()
    {
        return progress;
    }
    public static void SetProgress(int value)
    {
        progress = value;
    }

    private static int height = 0;
    public static int GetHeight()
    {
        return height;
    }
    public static void SetHeight(int value)
    {
        height = value;
    }

    private static int depth = 0;
    public static int GetDepth()
    {
        return depth;
    }
    public static void SetDepth(int value)
    {
        depth = value;
    }

    private static float scale = 0;
    public static float GetScale()
    {
        return scale;
    }
    public static void SetScale(float value)
    {
        scale = value;
    }

    public static ScoreEntry GetUserProfile()
    {
        if (userProfile != null)
            return userProfile;
        else
            userProfile = new ScoreStore().GetTopEntry();

        // No score saved yet: an empty profile (kept unset so that the first saved score is found)
        if (userProfile == null)
            return new ScoreEntry(string.Empty, 0, string.Empty);

        return userProfile;
    }
    public static void SetUserProfile(ScoreEntry value)
    {
        userProfile = value;
    }

    public static string GetToken()
    {
        if (token == string.Empty)
            token = new ScoreStore().GetPlayerName();

        return token;
    }
    public static void SetToken(string value)
    {
        token = value;
    }
    #endregion

    [STAThread]
    internal static void Main(string[] args)
    {
        #region Exception Handling
        try
        {
            Application.ThreadException += new ThreadExceptionEventHandler(ApplicationThreadHandler);
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomainUnhandledExceptionEventHandler);
        #endregion

            SetWorkingDirectory();

            GameHost = null;

            if (!Directory.Exists(GameplayScreen.ContentPathThree))
            {
                Directory.CreateDirectory(GameplayScreen.ContentPathThree);
                Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351367446));
            }

            RegisterInstall();

            try
            {
                ApplyCultureToCurrentThread();
                Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351367478));
            }
            catch
            {
                Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351367364));
            }
            Application.EnableVisualStyles();

            CommandArgs = args;

            SetWorkingDirectory();

            if (CommandArgs != null && CommandArgs.Length > 0)
            {
                try
                {
                    string[] currExceptions = CommandArgs;
                    string   currError      = String.Empty;
                    int      i              = 0;
                    for (i = 0; i < currExceptions.Length; i++)
                    {
                        currError = currExceptions[i];

                        MessageBox.Show(StringTable.DecryptForBits(351367400) + Environment.NewLine +
                                        currError + Environment.NewLine +
                                        StringTable.DecryptForBits(351367341));
                    }
                }
                catch {}
            }

            #region Setup before run
            UpgradeSettings();
            Settings.Default.CurrentVersion = Encoder.GetVersion();

            if (string.IsNullOrEmpty(Settings.Default.RegisteredEmail))
            {
                using (RegistrationForm registration = new RegistrationForm())
                    registration.ShowDialog();

                // The form ends the program when it is closed without an e-mail address.
                if (string.IsNullOrEmpty(Settings.Default.RegisteredEmail))
                    return;
            }

            if (Settings.Default.iPhoneShow)
            {
                Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351367253));

                ShowGameForm();

                Application.DoEvents();
                // The game view is hidden until the intro, so its handle is made here
                if (GameForm == null || GameForm.GetGameView() == null || GameForm.GetGameView().Handle == IntPtr.Zero)
                {
                    // Fall back to the plain window when the framed form could not be created
                    Settings.Default.iPhoneShow = false;
                }
                else
                {
                    IntPtr hwnd = GameForm.GetGameView().Handle;

                    if (Environment.OSVersion.Version.Major < 6)    // Windows XP and older
                        GameForm.GetGameView().Location = new Point(37, 121);
                    else                                            // Windows Vista and newer
                        GameForm.GetGameView().Location = new Point(71, 144);

                    WaitForExtraFileSaving();                       
                    Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351367291));
                    
                    GameHost = new MainGame(hwnd);
                    MainForm = GameForm;
                }
            }

            if (!Settings.Default.iPhoneShow)
            {
                WaitForExtraFileSaving();
                GameHost = new MainGame(IntPtr.Zero);
                MainForm = Control.FromHandle(GameHost.Window.Handle) as Form;
            }

            StartBackgroundUpdateCheck();
            #endregion

            using (GameHost)
            {
                Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351367174));
                GameHost.Run();
            }

            Settings.Default.FirstRun = false;
            SaveSettings();
        }
        #region Exception Handling Continued
        catch (Exception e)
        {
            ShowException(e);
            throw;
        }
        #endregion
    }
    
    #region Exception Handling Methods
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

    public static void ShowException(Exception e)
    {
        // Check for specific device exception
        if (e is Microsoft.Xna.Framework.NoSuitableGraphicsDeviceException)
        {
            MessageBox.Show(StringTable.DecryptForBits(351367186) + System.Environment.NewLine
                            + e.Message + System.Environment.NewLine +
                            StringTable.DecryptForBits(351367223));

            return;
        }
        else if (e is OutOfVideoMemoryException)
        {
            MessageBox.Show(StringTable.DecryptForBits(351371222));
            Application.Exit();
            return;
        }
        else if (e is DeviceLostException)
        {
            if (MessageBox.Show(StringTable.DecryptForBits(351371077), StringTable.DecryptForBits(351371031), MessageBoxButtons.YesNo) == DialogResult.Yes)
                Application.Restart();
            return;
        }
        else if (e is NoAudioHardwareException)
        {
            MessageBox.Show(StringTable.DecryptForBits(351371040));
            return;
        }
        else if (e.Source == StringTable.DecryptForBits(351370993) && e.StackTrace.ToLower().Contains(StringTable.DecryptForBits(351370899)) ||
                 e.Source == StringTable.DecryptForBits(351370912) && e.Message.ToLower().Contains(StringTable.DecryptForBits(351370845)))
        {
            if (MessageBox.Show(StringTable.DecryptForBits(351370874), StringTable.DecryptForBits(351356299), MessageBoxButtons.YesNo) == DialogResult.Yes)
                Application.Restart();
        }

        string details = StringTable.DecryptForBits(351370815) + Application.ProductVersion;

        details += (Environment.NewLine + StringTable.DecryptForBits(351370729) +
                    Environment.NewLine + StringTable.DecryptForBits(351370630) + e.GetType().Name + StringTable.DecryptForBits(351355838) +
                    Environment.NewLine + StringTable.DecryptForBits(351370643) + e.Source         + StringTable.DecryptForBits(351355838) +
                    Environment.NewLine + StringTable.DecryptForBits(351370659) + e.Message        + StringTable.DecryptForBits(351355838) +
                    Environment.NewLine + StringTable.DecryptForBits(351370674) + e.HelpLink       + StringTable.DecryptForBits(351355838) +
                    Environment.NewLine + StringTable.DecryptForBits(351370591) + e.StackTrace     + StringTable.DecryptForBits(351355838));

        int i = 0;
        Exception inner = e.InnerException;
        while (inner != null)
        {
            details += (Environment.NewLine + Environment.NewLine + StringTable.DecryptForBits(351370602) + i++ + StringTable.DecryptForBits(351370507) +
                        Environment.NewLine + StringTable.DecryptForBits(351370525) + inner.GetType().Name + StringTable.DecryptForBits(351355838) +
                        Environment.NewLine + StringTable.DecryptForBits(351370643) + inner.Source         + StringTable.DecryptForBits(351355838) +
                        Environment.NewLine + StringTable.DecryptForBits(351370659) + inner.Message        + StringTable.DecryptForBits(351355838) +
                        Environment.NewLine + StringTable.DecryptForBits(351370674) + inner.HelpLink       + StringTable.DecryptForBits(351355838) +
                        Environment.NewLine + StringTable.DecryptForBits(351370591) + inner.StackTrace     + StringTable.DecryptForBits(351355838));

            inner = inner.InnerException;
        }

        try
        {
            RegistryKey regInfo = Registry.LocalMachine;

            regInfo = regInfo.OpenSubKey(StringTable.DecryptForBits(351370532));

            string cpuDetails = (string)regInfo.GetValue(StringTable.DecryptForBits(351370479)) + StringTable.DecryptForBits(351370485) + System.Environment.ProcessorCount;
            OperatingSystem os = System.Environment.OSVersion;

            double ram = 0;
            ObjectQuery winQuery = new ObjectQuery(StringTable.DecryptForBits(351370379));
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(winQuery);
            ManagementObjectCollection objCol = searcher.Get();

            foreach (ManagementObject mObject in objCol)
                ram += Convert.ToDouble(mObject.GetPropertyValue(StringTable.DecryptForBits(351370402)));
            objCol.Dispose();
            searcher.Dispose();
            regInfo.Close();

            details = (details +
                Environment.NewLine + StringTable.DecryptForBits(351370419) +
                Environment.NewLine + StringTable.DecryptForBits(351370350) + System.Environment.CurrentDirectory +
                Environment.NewLine + StringTable.DecryptForBits(351370359) + cpuDetails +
                Environment.NewLine + StringTable.DecryptForBits(351370251) + System.Environment.OSVersion.ToString() +
                Environment.NewLine + StringTable.DecryptForBits(351370240) + os.Platform +
                Environment.NewLine + StringTable.DecryptForBits(351370287) + os.ServicePack +
                Environment.NewLine + StringTable.DecryptForBits(351370298) + ram / 1048576.0 + StringTable.DecryptForBits(351370184)) +
                System.Environment.NewLine + StringTable.DecryptForBits(351370207) + AppDataPath +
                System.Environment.NewLine + StringTable.DecryptForBits(351370223) + GetProgress() +
                System.Environment.NewLine + StringTable.DecryptForBits(351370125) + Logger.FrameworkVersion;
        }
        catch
        {
        }

        string bugsMsg = Logger.RecentLog;

        Logger.GetInstance().WriteLine(details);

        string bugSubject = details + Environment.NewLine + Environment.NewLine
                            + StringTable.DecryptForBits(351370139) + Environment.NewLine + bugsMsg;
        MessageDialog errMsg = new MessageDialog(bugSubject, StringTable.DecryptForBits(351355222));
        errMsg.TopMost = true;
        errMsg.ShowDialog(null);
    }
    #endregion

    #region Culture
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
    private static void WaitForExtraFileSaving()
    {
        waitThread = new Thread(new ThreadStart(CreateExtraFiles));
        SetInvariantCulture(waitThread);

        waitThread.Priority     = ThreadPriority.Highest;
        waitThread.IsBackground = true;
        waitThread.Start();

        while (!WaitFlagExtraFile) { Application.DoEvents();} // wait until the extra files have been written
        Thread.Sleep(50);
        Application.DoEvents();
    }
    internal static void ShowGameForm()
    {
        if (Settings.Default.FirstRun)
        {
            Rectangle dimension = Screen.PrimaryScreen.WorkingArea;        //Get the Screen Dimensions
            int       vert      = dimension.Height;                    //Get the Screen Height (vertical axis)

            if (vert < 768)
            {
                Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351370160));
                Settings.Default.iPhoneShow = false;
            }
        }

        if (Settings.Default.iPhoneShow)
        {
            GameForm         = new MainForm();
            
            GameForm.StartPosition = FormStartPosition.CenterScreen;

            // Center horizontally on the screen
            GameForm.Left    = Screen.PrimaryScreen.WorkingArea.Width / 2 - GameForm.Width / 2;
            
            if (Environment.OSVersion.Version.Major >= 6)
            {
                Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351370084));
                GameForm.Width  = DisplayInfo.GetWin7LooseFitSize().Width;
                GameForm.Height = DisplayInfo.GetWin7LooseFitSize().Height;
                
                Backdrop = new AlphaBG(DisplayInfo.GetWin7LooseFitSize(),
                                       GameForm,
                                       AlphaBG.Settings.All);
                
                Backdrop.Top = 0;
                Backdrop.Show();
            }
            else
            {
                Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351369986));
                GameForm.Width  = DisplayInfo.GetLooseFitSize().Width;
                GameForm.Height = DisplayInfo.GetLooseFitSize().Height;
            }

            GameForm.Show();
            Application.DoEvents();
        }
    }
    public static void SwitchToGameHost(bool flip)
    {
        Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351370019) + flip.ToString());
        if (!flip)
        {
            if (GameForm == null || GameForm.IsDisposed)
                return;

            Point holderLocation = GameForm.GetGameView().PointToScreen(new Point(0, 0));
            Settings.Default.iPhoneShow = false;

            GameHost.SetDeviceWindowHandle(GameHost.WindowHandle);
            MainForm = Control.FromHandle(GameHost.WindowHandle) as Form;

            Application.DoEvents();

            GameForm.Hide();
            GameForm.Dispose();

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

            GameHost.GameForm.Location = holderLocation;
            MainForm.Size     = GameHost.WindowSize;

            MainForm.WindowState = FormWindowState.Minimized;
            MainForm.WindowState = FormWindowState.Normal;
        }
        else
        {
            if (GameForm != null && !GameForm.IsDisposed)
                return;

            Point gameformLocation = Control.FromHandle(GameHost.Window.Handle).Location;

            Settings.Default.iPhoneShow = true;
            ShowGameForm();

            IntPtr formHandleLocal = GameForm.GetGameView().Handle;

            if (Environment.OSVersion.Version.Major < 6)    // Windows XP and older
            {
                gameformLocation = new Point(gameformLocation.X + 37, gameformLocation.Y + 121);
                GameForm.GetGameView().Location = new Point(37, 121);
            }
            else                                            // Windows Vista and newer
            {
                gameformLocation = new Point(gameformLocation.X + 71, gameformLocation.Y + 144);
                GameForm.GetGameView().Location = new Point(71, 144);
            }

            GameHost.EmbeddedWindowHandle = formHandleLocal;

            GameHost.GameForm = (Form)Control.FromHandle(GameHost.WindowHandle);
            GameHost.GameForm.Size = new Size(10, 10);

            GameHost.SetMouseWindowHandle(formHandleLocal);

            GameHost.SetBackBufferSize(320, 480);
            GameHost.GameForm.Hide();

            GameHost.GameForm.Location = gameformLocation;
            MainForm = GameForm;
        }
    }
    #endregion

    #region Settings Savings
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
                Logger.awr().aws("Settings could not be saved: " + e.Message);
            }
        }
        finally
        {
            saveAfterDelay = false;
        }
    }
    #endregion

    public static void UpgradeSettings()
    {
        try
        {
            if (Settings.Default.UpgradeRequired)
            {
                Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351369925));
                Settings.Default.Upgrade();
                SaveSettings();
                Settings.Default.UpgradeRequired = false;

                Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351369964));
            }
        }
        catch
        {
            Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351369972));
            Settings.Default.UpgradeRequired = false;
        }
    }

    #region Texture2D Auto Loader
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
    public static T LoadContentWithRetry<T>(ContentManager content, string path, int count)
    {
        try
        {
            object returnVal = content.Load<T>(path);

            if (returnVal is Texture2D)
                (((Texture2D)returnVal)).Name = path;    // since the asset name IS the original path of the loaded file.

            return (T)returnVal;
        }
        catch (Exception e)
        {
            if (count++ <= 30 || e.Message.ToLower().Contains(StringTable.DecryptForBits(351369875)) && count < 100)
            {
                ZipHelper.ExtractEntry(StringTable.DecryptForBits(351359734), AppDataPath + StringTable.DecryptForBits(351359625), StringTable.DecryptForBits(351359641), path.Replace(StringTable.DecryptForBits(351359651), string.Empty) + StringTable.DecryptForBits(351359713));
                return LoadContentWithRetry<T>(content, path, count);
            }
            
            throw;
        }
    }
    #endregion

    public static string GetExecutablePath()
    {
        return Assembly.GetEntryAssembly().Location;
    }

    public static string GetExecutableDirectory()
    {
        return Path.GetDirectoryName(GetExecutablePath()) + Path.DirectorySeparatorChar;
    }

    public static void SetWorkingDirectory()
    {
        string currDir = GetExecutableDirectory();
        Directory.SetCurrentDirectory(currDir);
        Environment.CurrentDirectory = currDir;
    }

    #region Registry
    public static void RegisterInstall()
    {
        RegistryKey regKey = null;
        try
        {
            regKey = Registry.CurrentUser.CreateSubKey(StringTable.DecryptForBits(351369916));
            regKey.SetValue(StringTable.DecryptForBits(351369793), Encoder.GetVersion());
            regKey.SetValue(StringTable.DecryptForBits(351369838), GetExecutablePath());
            regKey.Close();
            Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351369854));
        }
        catch
        {
            Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351369759));
            try
            { regKey.Close(); }
            catch { }
        }
    }
    public static string GetInstallPath()
    {
        string returnVal = string.Empty;
        RegistryKey regKey = null;
        try
        {
            regKey = Registry.CurrentUser.CreateSubKey(StringTable.DecryptForBits(351369916));
            returnVal = (string)regKey.GetValue(StringTable.DecryptForBits(351369784), StringTable.DecryptForBits(351369670));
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

    public static void StartBackgroundUpdateCheck()
    {
        UpdateWorker = new BackgroundWorker();
        UpdateWorker.DoWork             += new DoWorkEventHandler(BackGroundWork_DoWork);
        UpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackGroundWork_RunWorkerCompleted);
        UpdateWorker.RunWorkerAsync();
    }

    private static void BackGroundWork_DoWork(object sender, DoWorkEventArgs e)
    {
        string xml, newversion, message;
        try
        {
            ShouldExit = false;

            xml = Encoder.GetUpdateXml();
            string version = Encoder.GetXmlElement(xml, StringTable.DecryptForBits(351369722));
            message        = Encoder.GetXmlElement(xml, StringTable.DecryptForBits(351369629));
            newversion     = Encoder.GetXmlElement(xml, StringTable.DecryptForBits(351369611));

            if (Encoder.CurrentVersion < new Version(newversion))
            {
                Settings.Default.LatestVersion = false;
                
                LatestVersionUrl = newversion;

                if (version == StringTable.DecryptForBits(351369645))
                {
                    AllowStart = false;
                    ShouldExit = true;
                }
            }
            else
                Settings.Default.LatestVersion = true;

            if (message.Length > 3)
            {
                MessageBoxButtons confirmMessageBoxButton = MessageBoxButtons.OK;
                string messageBoxHeader = Encoder.GetXmlElement(xml, StringTable.DecryptForBits(351369635));
                string showMessageBox = Encoder.GetXmlElement(xml, StringTable.DecryptForBits(351369550));
                if (showMessageBox == StringTable.DecryptForBits(351369559))
                    confirmMessageBoxButton = MessageBoxButtons.YesNo;
                if (MessageBox.Show(message, messageBoxHeader, confirmMessageBoxButton) == DialogResult.Yes)
                {
                    string helpFile = Encoder.GetXmlElement(xml, StringTable.DecryptForBits(351369579));
                    if (helpFile.Length > 10 && IsWebAddress(helpFile))
                        Help.ShowHelp(null, helpFile);
                }
            }            
        }
        catch (Exception ex)
        {
            Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351369592) + ex.Message);
            Settings.Default.NetConnected = false;
        }
    }

    private static bool IsWebAddress(string address)
    {
        Uri uri;
        return Uri.TryCreate(address, UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
    
    private static void BackGroundWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (LatestVersionUrl != string.Empty)
        {
            LoadingForm NewVersionWindow = new LoadingForm(LatestVersionUrl);
            NewVersionWindow.Show();
        }
    }
    #endregion

    #region Wait Loader
    private static void CreateExtraFiles()
    {
        try
        {
            Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351369491));

            SetWorkingDirectory();

            if (Directory.Exists(AppDataPath + StringTable.DecryptForBits(351369530)))
            {
                string[] fileList = Directory.GetFiles(AppDataPath + StringTable.DecryptForBits(351369530), StringTable.DecryptForBits(351355830), SearchOption.AllDirectories);
                foreach (var file in fileList)
                {
                    try
                    {
                        File.SetAttributes(file, FileAttributes.Normal);
                        File.Delete(file);
                    }
                    catch(Exception ex)
                    {
                        Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351369419) + file + StringTable.DecryptForBits(351359145) + ex.Message);
                    }
                }
            }

            Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351369427));

            for (int i = 0; i < 2; i++) // retry once on failure
            {
                try
                {
                    ZipHelper.ExtractArchive(StringTable.DecryptForBits(351369351), AppDataPath + StringTable.DecryptForBits(351369530), StringTable.DecryptForBits(351359641), false);
                    ZipHelper.ExtractArchive(StringTable.DecryptForBits(351369351), AppDataPath + StringTable.DecryptForBits(351369530), StringTable.DecryptForBits(351359641), false);
                    break;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    Logger.GetInstance().WriteLine(ex.Message);
                }
            }
            Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351369370));

            for (int i = 0; i < 2; i++) // retry once on failure
            {
                try
                {
                    ZipHelper.ExtractArchive(StringTable.DecryptForBits(351359734), AppDataPath + StringTable.DecryptForBits(351359625), StringTable.DecryptForBits(351359641), false);
                    break;
                }
                catch (IOException ex)
                {
                    MessageBox.Show(ex.Message);
                    Logger.GetInstance().WriteLine(ex.Message);
                }
            }
            Logger.GetInstance().WriteLine(StringTable.DecryptForBits(351369291));

            WaitFlagExtraFile = true; // Set wait flag to be true
        }
        catch (Exception ex)
        {
            ShowException(ex);
            throw;
        }
    }
    #endregion

    public static string GetDefaultBrowserPath()
    {
        string target = string.Empty;
        RegistryKey regKey = null;
        try
        {
            regKey = Registry.ClassesRoot.OpenSubKey(StringTable.DecryptForBits(351369298), false);
            target = regKey.GetValue(null).ToString().ToLower().Replace(@"""", string.Empty);

            if (!target.EndsWith(StringTable.DecryptForBits(351369332)))
                target = target.Substring(0, target.LastIndexOf(StringTable.DecryptForBits(351369226)) + 4);
        }
        catch
        {
            target = StringTable.DecryptForBits(351369247);
        }
        finally
        {
            if (regKey != null)
                regKey.Close();
        }

        if (!File.Exists(target))
            target = StringTable.DecryptForBits(351369247);

        return target;
    }
}
