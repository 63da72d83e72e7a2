/*
 * Shows a centred logo on white while a background thread loads the level sets and fills in two
 * settings values. After the transition in, the screen exits only once the thread has finished and
 * a 1.5-second countdown has run out. When the transition off is more than 90% done, the main menu
 * replaces it. With command-line arguments it goes straight to the gameplay screen as soon as the
 * thread ends.
 */
using System;
using System.Linq;
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using DemoBaseXNA.ScreenSystem;

using System.Net.NetworkInformation;
using System.Management;
using System.Net;

public sealed class SplashScreen : GameScreen
{
    Thread generateThread; //генерируем уровни
    Texture2D logoTexture;
    Vector2 logoTextureOrigin;
    TimeSpan fadeOut;

    public SplashScreen()
    {
        fadeOut = TimeSpan.FromSeconds(1.5f);
        TransitionOnTime = TimeSpan.FromSeconds(0.75);
        TransitionOffTime = TimeSpan.FromSeconds(0.75);
    }

    public override void LoadContent()
    {                
        Bootstrap.Screens = ScreenManager;

        generateThread = new Thread(generate);
        // Lowest priority and IsBackground keep the worker from competing with drawing or keeping
        // the process alive on exit; its culture is set before Start.
        Bootstrap.SetInvariantCulture(generateThread);
        generateThread.Priority = ThreadPriority.Lowest;
        generateThread.IsBackground = true;
        generateThread.Start();

        logoTexture = Bootstrap.LoadContent<Texture2D>(ScreenManager.ContentManager, Pic.Welcome);
        logoTextureOrigin = new Vector2(logoTexture.Width / 2f, logoTexture.Height / 2f);
    }

    public override void UnloadContent()
    {
    }

    public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        if (TransitionPosition == 0.0f) //только когда загрузился
        {
            // The countdown runs only while fully on, so the logo stays at least 1.5 seconds; if
            // loading takes longer, ExitScreen waits for the thread instead.
            fadeOut = fadeOut.Subtract(gameTime.ElapsedGameTime);

            if (!generateThread.IsAlive && fadeOut.TotalMilliseconds < 0)
            {
                ExitScreen();
            }
        }
        // TransitionPosition rises toward 1 while transitioning off, so the swap happens just
        // before the logo has fully faded.
        if (!generateThread.IsAlive && ScreenState == ScreenState.TransitionOff && TransitionPosition > 0.9f)
        {
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new MainMenuScreen());
        }

        // Checked on every Update and skips the menu; the return keeps base.Update from running
        // for a screen already removed.
        if (Bootstrap.CommandArgs.Length > 0 && !generateThread.IsAlive)
        {
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new GameplayScreen());
            return;
        }
        
        // Passing false, false lets the transition continue as if the splash had focus and were
        // uncovered.
        base.Update(gameTime, false, false);
    }

    public override void Draw(GameTime gameTime)
    {
        ScreenManager.GraphicsDevice.Clear(Color.White);

        ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
        // TransitionAlpha fades the logo in and out with the screen transition.
        Color Col = new Color(255, 255, 255, TransitionAlpha);
        ScreenManager.SpriteBatch.Draw(logoTexture, ScreenManager.ScreenCenter, null, Col, 0, logoTextureOrigin, 1f, SpriteEffects.None, 0);
        ScreenManager.SpriteBatch.End();
    }

    /// <summary>
    /// Runs on the worker thread. Abort and interrupt end it silently, and any other exception goes
    /// to Bootstrap.ShowException, so none escapes the thread.
    /// </summary>
    private void generate()
    {
        try
        {
            Bootstrap.Levels = new LevelPicker();
            Bootstrap.Levels.LoadLevels(GameplayScreen.EasyLevelsPath, GameplayScreen.MediumLevelsPath, GameplayScreen.CustomLevelsPath, GameplayScreen.HardLevelsPath, ScreenManager.ContentManager);

            // Joins processor count, OS version and user name with '|' separators, appends each
            // network adapter's physical address with no separator, and stores the result in the
            // cpuInfo setting.
            string fromCpu = string.Empty;
            object[] info = new object[6];
            info[0] = Environment.ProcessorCount;
            info[1] = "|";
            info[2] = Environment.OSVersion;
            info[3] = "|";
            info[4] = Environment.UserName;
            info[5] = "|";
            fromCpu = String.Concat(info);
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface adapter in nics)
            {
               fromCpu += adapter.GetPhysicalAddress();
            }

            Doodle_Jump_PC.Properties.Settings.Default.cpuInfo = fromCpu;

            // NetConnected is true only if DNS resolution of the configured check host succeeds,
            // and false on any exception from it.
            try { 
            var loopback = Dns.GetHostEntry(Doodle_Jump_PC.Properties.Settings.Default.ConnectionCheckHost);
                Doodle_Jump_PC.Properties.Settings.Default.NetConnected = true;
            }
            catch { Doodle_Jump_PC.Properties.Settings.Default.NetConnected = false; }
        }
        catch (ThreadAbortException) {
        }
        catch (ThreadInterruptedException) {
        }
        catch (Exception e) {
            Bootstrap.ShowException(e);
        }
    }


}
