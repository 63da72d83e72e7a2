using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DemoBaseXNA.ScreenSystem;

public sealed class MainGame : Game
{
    public IntPtr WindowHandle;
    public Size WindowSize;
    public Form WindowForm;
    public IntPtr EmbeddedWindowHandle;
    /// <summary>
    /// Failed Present calls since the last successful one.
    /// </summary>
    int presentFailures;
    GraphicsDeviceManager graphics;
    ScreenManager screenManager;
    private static ResolveTexture2D resolveTarget;
    /// <summary>
    /// Initializes a new instance of the <see cref="MainGame"/> class.
    /// </summary>
    public MainGame(IntPtr hostHandle) : base()
    {
        base.Window.Title = StringTable.Get(351364673);
        SetGraphicsManager(new GraphicsDeviceManager(this));
        GetGraphicsManager().SynchronizeWithVerticalRetrace = false;
        // A fixed 10 ms step allows up to 100 updates a second; with vertical sync off, drawing is
        // not held to the display rate.
        base.TargetElapsedTime = new TimeSpan(0, 0, 0, 0, 10);
        base.IsFixedTimeStep = true;
        // No sleep while the game window is inactive, so the embedded view keeps its full rate.
        base.InactiveSleepTime = TimeSpan.Zero;
        GetGraphicsManager().PreferredBackBufferWidth = 320;
        GetGraphicsManager().PreferredBackBufferHeight = 480;
        GetGraphicsManager().IsFullScreen = false;
        base.IsMouseVisible = false;
        base.Window.AllowUserResizing = false;
        SetScreenManager(new ScreenManager(this));
        ScreenManager.ContentManager.RootDirectory = Bootstrap.AppDataPath;
        Components.Add(GetScreenManager());
        WindowHandle = base.Window.Handle;
        // Embedded mode: the device presents into the host window, the mouse is read relative to
        // it, and XNA's own form is shrunk, hidden and moved off screen.
        if (hostHandle != IntPtr.Zero && Doodle_Jump_PC.Properties.Settings.Default.iPhoneShow) {
            EmbeddedWindowHandle = hostHandle;
            // The handler runs whenever device settings are prepared, so the host window stays the
            // device window.
            GetGraphicsManager().PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>((object sender, PreparingDeviceSettingsEventArgs args) => {
                args.GraphicsDeviceInformation.PresentationParameters.DeviceWindowHandle = EmbeddedWindowHandle;
            });
            WindowForm = (Form)Control.FromHandle(base.Window.Handle);
            // The game loop may show this form; OnVisibleChanged hides it again.
            WindowForm.VisibleChanged += new EventHandler(OnVisibleChanged);
            WindowForm.Size = new Size(10, 10);
            SetMouseWindowHandle(hostHandle);
            SetBackBufferSize(320, 480);
            WindowForm.Hide();
            WindowForm.StartPosition = FormStartPosition.Manual;  // stays off screen when the game loop shows it
            WindowForm.Left = -1000;
            WindowForm.Visible = false;
        } else {
            base.IsMouseVisible = true;
        }
        GetScreenManager().AddScreen(new SplashScreen());
    }
    public GraphicsDeviceManager GetGraphicsManager()
    {
        return graphics;
    }
    public void SetGraphicsManager(GraphicsDeviceManager manager)
    {
        graphics = manager;
    }
    public static ResolveTexture2D GetResolveTarget()
    {
        return MainGame.resolveTarget;
    }
    public static void SetResolveTarget(ResolveTexture2D target)
    {
        MainGame.resolveTarget = target;
    }
    public void SetMouseWindowHandle(IntPtr handle)
    {
        Mouse.WindowHandle = handle;
    }
    /// <summary>
    /// Answering No also shows the full exception; true is returned either way.
    /// </summary>
    protected override bool ShowMissingRequirementMessage(Exception exception) {
        if (System.Windows.Forms.MessageBox.Show(exception.Message + Environment.NewLine + StringTable.Get(351364729), StringTable.Get(351364634), System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No) {
            Bootstrap.ShowException(exception);
        }
        return true;
    }
    public void SetDeviceWindowHandle(IntPtr handle)
    {
        base.GraphicsDevice.PresentationParameters.DeviceWindowHandle = handle;
    }
    void OnVisibleChanged(object sender, EventArgs args) {
        // With the skin off, the form is forced visible, since it is then the game window.
        if (!Doodle_Jump_PC.Properties.Settings.Default.iPhoneShow) {
            WindowForm.Visible = true;
            return;
        }
        if (WindowForm.Visible) {
            WindowForm.Visible = false;
        }
    }
    public void SetBackBufferSize(int width, int height)
    {
        GetGraphicsManager().PreferredBackBufferWidth = width;
        GetGraphicsManager().PreferredBackBufferHeight = height;
    }
    public ScreenManager GetScreenManager()
    {
        return screenManager;
    }
    public void SetScreenManager(ScreenManager manager)
    {
        screenManager = manager;
    }
    /// <summary>
    /// Allows the game to perform any initialization it needs to before starting to run.
    /// This is where it can query for any required services and load any non-graphic
    /// related content.  Calling base.Initialize will enumerate through any components
    /// and initialize them as well.
    /// </summary>
    protected override void Initialize()
    {
        // Applied before base.Initialize, so components load content on a device that already has
        // the 320 x 480 back buffer and, when embedded, the host window.
        GetGraphicsManager().ApplyChanges();
        base.Initialize();
        WindowSize = ((Form)Control.FromHandle(base.Window.Handle)).Size;
        // Same size and format as the back buffer, which SaveScreenshot resolves into it.
        SetResolveTarget(new ResolveTexture2D(GetScreenManager().GraphicsDevice, GetScreenManager().GraphicsDevice.PresentationParameters.BackBufferWidth, GetScreenManager().GraphicsDevice.PresentationParameters.BackBufferHeight, 1, GetScreenManager().GraphicsDevice.PresentationParameters.BackBufferFormat));
    }
    /// <summary>
    /// This is called when the game should draw itself.
    /// </summary>
    /// <param name="gameTime">Provides a snapshot of timing values.</param>
    protected override void Draw(GameTime gameTime)
    {
        base.Draw(gameTime);
        try {
            // Presents only when embedded and while the framed form is shown. The fourth failure
            // with no success in between switches to the other host.
            if (EmbeddedWindowHandle != IntPtr.Zero && Bootstrap.FramedForm.Visible) {
                base.GraphicsDevice.Present(EmbeddedWindowHandle);
                presentFailures = 0;
            }
        } catch (Exception) {
            presentFailures++;
            if (presentFailures > 3) {
                Bootstrap.SwitchToGameHost(false);
            }
        }
    }
    /// <summary>
    /// Allows the game to run logic such as updating the world,
    /// checking for collisions, gathering input, and playing audio.
    /// </summary>
    /// <param name="gameTime">Provides a snapshot of timing values.</param>
    protected override void Update(GameTime gameTime)
    {
        // Audio and animations stand still while gameplay is paused; with no gameplay screen they
        // always run.
        if (GameplayScreen.Instance == null || !GameplayScreen.Instance.isPaused) {
            AudioManager.UpdateAudio();
            CharacterAnimation.UpdateAll();
        }
        base.Update(gameTime);
    }
    void OnClientSizeChanged(object sender, EventArgs args) {
        if (base.Window.ClientBounds.Width > 0 && base.Window.ClientBounds.Height > 0) {
            GetGraphicsManager().PreferredBackBufferWidth = base.Window.ClientBounds.Width;
            GetGraphicsManager().PreferredBackBufferHeight = base.Window.ClientBounds.Height;
        }
    }
    public string TakeScreenshot()
    {
        return SaveScreenshot(StringTable.Get(351364650));
    }
    /// <summary>
    /// Returns the saved path, or on failure an error message in its place, so callers get a string
    /// either way.
    /// </summary>
    public string SaveScreenshot(string fileName)
    {
        int width = resolveTarget.Width;
        int height = resolveTarget.Height;
        string path = string.Empty;
        resolveTarget.GenerateMipMaps(TextureFilter.None);
        try {
            using (Texture2D texture2D = new Texture2D(GetScreenManager().GraphicsDevice, width, height, resolveTarget.LevelCount, resolveTarget.TextureUsage, resolveTarget.Format)) {
                GetScreenManager().GraphicsDevice.ResolveBackBuffer(resolveTarget);
                // Only the name TakeScreenshot passes gets a numbered free path; any other name
                // overwrites its file.
                if (fileName == StringTable.Get(351364650)) {
                    path = GetUniqueFilePath(Bootstrap.AppDataPath, fileName, StringTable.Get(351364665));
                } else {
                    // This appends the separator to Bootstrap.AppDataPath itself, for every later
                    // user of it.
                    if (!Bootstrap.AppDataPath.EndsWith(StringTable.Get(351356011))) {
                        Bootstrap.AppDataPath += StringTable.Get(351356011);
                    }
                    path = Bootstrap.AppDataPath + fileName + StringTable.Get(351364665);
                }
                resolveTarget.Save(path, ImageFileFormat.Jpg);
            }
            return path;
        } catch (System.Security.SecurityException securityException) {
            return securityException.Message + StringTable.Get(351364558);
        } catch (Exception ex) {
            return ex.Message;
        }
    }
    public static string GetUniqueFilePath(string directory, string name, string extension)
    {
        // Worked example with name "shot" and extension ".jpg": tries shot.jpg, then shot1.jpg,
        // shot2.jpg, until one does not exist.
        if (!directory.EndsWith(StringTable.Get(351356011))) {
            directory += StringTable.Get(351356011);
        }
        string path = directory + name + extension;
        int index = 0;
        while (File.Exists(path)) {
            index++;
            path = directory + name + index.ToString() + extension;
        }
        return path;
    }
}
