using System;
using Doodle_Jump_PC;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DemoBaseXNA.ScreenSystem;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using System.Windows.Forms;


/// <summary>
/// MainMenuScreen.
/// </summary>
public sealed class MainMenuScreen : GameScreen
{      
    private Vector2 mousePosition;
    MouseState mouseState;

    /// <summary>
    /// The camera.
    /// </summary>
    public static Camera Camera;

    /// <summary>
    /// The position the camera follows.
    /// </summary>
    private Vector2 cameraTarget;

    /// <summary>
    /// The start button.
    /// </summary>
    public ClickableSprite StartButton;

    /// <summary>
    /// The help button.
    /// </summary>
    public ClickableSprite HelpButton;
    
    /// <summary>
    /// The stats button.
    /// </summary>
    public ClickableSprite StatsButton;

    /// <summary>
    /// The options button.
    /// </summary>
    public ClickableSprite OptionsButton;

    /// <summary>
    /// The next theme button.
    /// </summary>
    public ClickableSprite NextThemeButton;

    /// <summary>
    /// The previous theme button.
    /// </summary>
    public ClickableSprite PreviousThemeButton;

    /// <summary>
    /// The index of the active theme.
    /// </summary>
    private float themeIndex;

    //BackDrop related
    /// <summary>
    /// The grey clouds
    /// </summary>
    private Sprite greyClouds;

    /// <summary>
    /// The doodle clouds
    /// </summary>
    private Sprite doodleClouds;

    /// <summary>
    /// The clouds
    /// </summary>
    private Sprite clouds;

    // Actual doodle
    /// <summary>
    /// The doodle
    /// </summary>
    private Platform2 doodle;

    /// <summary>
    /// The is pop up active;
    /// </summary>
    private bool isObscured;

    /// <summary>
    /// The horizontal camera offset of the active theme.
    /// </summary>
    private float cameraOffset;
    
    /// <summary>
    /// The number of themes to choose from
    /// </summary>
    private float themeCount = 0;

    /// <summary>
    /// The platform body
    /// </summary>
    private Body platformBody;

    /// <summary>
    /// The platform geom
    /// </summary>
    private Geom platformGeom;

    /// <summary>
    /// The platform texture
    /// </summary>
    private Texture2D platformTexture;
  
    /// <summary>
    /// The doodle body
    /// </summary>
    private Body doodleBody;
    /// <summary>
    /// The doodle texture
    /// </summary>
    private Texture2D doodleTexture;
    /// <summary>
    /// The geom
    /// </summary>
    private Geom doodleCircleGeom;
    /// <summary>
    /// The geom
    /// </summary>
    private Geom doodleFootGeom;

    private ParticleEffects particleEffects;

    /// <summary>
    /// Initializes a new instance of the <see cref="MainMenuScreen"/> class.
    /// </summary>
    public MainMenuScreen()
        : base()
    {                     
        // Specify how long the fading should take when the screen is added to an instance of ScreenManager
        TransitionOnTime = TimeSpan.FromSeconds(0.75);

        // From construction on, other code reaches this screen's simulator through
        // Bootstrap.Physics.
        Bootstrap.Physics = PhysicsSimulator;
    }

    /// <summary>
    /// The total elapsed game time in seconds.
    /// </summary>
    public static float ElapsedSeconds = 0;

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// Loads the content.
    /// </summary>
    public override void LoadContent()
    {
        Bootstrap.Screens = base.ScreenManager;

        // The menu never starts on Ooga: it is replaced by Default before the page index is taken
        // from the theme name.
        if (Bootstrap.GetTheme() == Themes.Ooga)
            Bootstrap.SetTheme(Themes.Default);

        themeIndex = Bootstrap.ParseThemeIndex(Bootstrap.GetTheme().ToString());

        doodleTexture = Bootstrap.LoadContent<Texture2D>(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath("Doodle"));
        // Mass 2, starting at the bottom (y 480) and pushed up by the impulse below; negative y is
        // up.
        doodleBody = BodyFactory.Instance.CreateRectangleBody(doodleTexture.Width, doodleTexture.Height, 2);
        doodleBody.Position = new Vector2(60, 480);
        doodleBody.IsStatic = false;
        doodleCircleGeom = GeomFactory.Instance.CreateCircleGeom(doodleBody, 14.5f, 15, new Vector2(0,0), 0);
        // A 24 x 4 strip half the texture height below the body centre, at the feet; only this
        // geom gets the bounce handler.
        doodleFootGeom = GeomFactory.Instance.CreateRectangleGeom(doodleBody, 24, 4, new Vector2(0, doodleTexture.Height / 2), 0);

        // No friction or rotational drag, so contacts neither slow nor spin the doodle.
        doodleCircleGeom.FrictionCoefficient = 0;
        doodleFootGeom.FrictionCoefficient = 0;

        doodleBody.RotationalDragCoefficient = 0;

        // Each geom has its own group, so neither is kept from meeting the platform.
        doodleCircleGeom.CollisionGroup = 1;
        doodleFootGeom.CollisionGroup = 2;

        doodleBody.ApplyImpulse(new Vector2(0, -1000));

        PhysicsSimulator.Add(doodleBody);
        PhysicsSimulator.Add(doodleCircleGeom);
        PhysicsSimulator.Add(doodleFootGeom);

        platformTexture = Bootstrap.LoadContent<Texture2D>(ScreenManager.ContentManager, "Images/Platforms/normal");
        platformBody = BodyFactory.Instance.CreateRectangleBody(platformTexture.Width, platformTexture.Height, 1);
        platformBody.Position = new Vector2(60, 382);
        platformBody.IsStatic = true;
        platformBody.RotationalDragCoefficient = 0;
        PhysicsSimulator.Add(platformBody);

        // Three pixels thick and a sensor: the doodle passes through it, and the bounce comes from
        // OnCollision alone.
        platformGeom = GeomFactory.Instance.CreateRectangleGeom(platformBody, platformTexture.Width, 3, new Vector2(0, 0), 0);
        platformGeom.FrictionCoefficient = 0;
        platformGeom.CollisionGroup = 5;
        platformGeom.IsSensor = true;
        PhysicsSimulator.Add(platformGeom);

        // Set up the doodle
        Themes savedTheme = Bootstrap.GetTheme();
        Bootstrap.SetTheme(Themes.Default);
        doodle = new Platform2(0, ScreenManager.ContentManager, "Images/Doodles/normal", new Vector2(257, 75));
        Bootstrap.SetTheme(savedTheme);

        doodleFootGeom.OnCollision += new CollisionEventHandler(OnCollision);

        Camera = new Camera(ScreenManager.GraphicsDevice, Vector2.Zero, 10f);
  
        greyClouds = new Sprite();
        greyClouds.Load(ScreenManager.ContentManager, "Images/Backgrounds/greyclouds");

     
        doodleClouds = new Sprite();
        doodleClouds.Load(ScreenManager.ContentManager, "Images/Backgrounds/doodleclouds");
        doodleClouds.Position = new Vector2(0, 404);

        clouds = new Sprite();
        clouds.Load(ScreenManager.ContentManager, "Images/Backgrounds/clouds");
        // Left edge one 320-wide page left of the origin, bottom on the screen bottom at 480.
        clouds.Position = new Vector2(-320, 480 - clouds.DrawBounds.Height);

        // Worked example: a 960-wide clouds image gives 960 / 320 = 3, then 3 * 2 + 2 = 8 themes,
        // indices 0 to 7.
        themeCount = (clouds.DrawBounds.Width / 320) * 2 + 2;
        
        StartButton = new ClickableSprite();
        StartButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(50.0f, 128), "Images/Buttons/option_back", "Images/Buttons/option_back_select");

        HelpButton = new ClickableSprite();
        HelpButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(82.0f, 188), "Images/Buttons/option_okay", "Images/Buttons/option_okay_select");

        StatsButton = new ClickableSprite();
        StatsButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(193.0f, 300), "Images/Buttons/option_rate", "Images/Buttons/option_rate_select");

        OptionsButton = new ClickableSprite();
        OptionsButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(160.0f, 360), "Images/Buttons/option_help", "Images/Buttons/option_help_select");
                 
        NextThemeButton = new ClickableSprite();
        NextThemeButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(289.0f, 445), "Images/Buttons/option_forward", "Images/Buttons/option_forward_select");
        
        PreviousThemeButton = new ClickableSprite();
        PreviousThemeButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(10.0f, 445), "Images/Buttons/option_forward", "Images/Buttons/option_forward_select");

        // Each theme is a 320-wide page, starting one page right of the origin: index 0 gives 320,
        // index 2 gives 960. SnapTo starts the camera there without a pan.
        cameraOffset = themeIndex * 320 + 320;
        cameraTarget = new Vector2(cameraOffset, 0);
        Camera.SnapTo(new Vector2(cameraOffset, 0));

        base.LoadContent();

        particleEffects = new ParticleEffects(this, ScreenManager.ContentManager, ScreenManager.GraphicsDevice);
    }

    /// <summary>
    /// Unloads the screen content.
    /// </summary>
    public override void UnloadContent()
    {
        // The simulator is shared by all screens: take this menu's bodies out of it,
        // or they keep bouncing (and playing their sound) behind the next screens.
        doodleFootGeom.OnCollision -= new CollisionEventHandler(OnCollision);
        PhysicsSimulator.Remove(doodleCircleGeom);
        PhysicsSimulator.Remove(doodleFootGeom);
        PhysicsSimulator.Remove(doodleBody);
        PhysicsSimulator.Remove(platformGeom);
        PhysicsSimulator.Remove(platformBody);
        doodle.Remove();
    }

    /// <summary>
    /// Updates the state of the game.
    /// </summary>
    /// <param name="gameTime">A snapshot of the timing values for the current frame.</param>
    /// <param name="otherScreenHasFocus">Whether another screen has focus.</param>
    /// <param name="coveredByOtherScreen">Whether the screen is covered by another.</param>
    public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        isObscured = otherScreenHasFocus || coveredByOtherScreen;

        // Shared total game time, overwritten on every update.
        ElapsedSeconds = (float)gameTime.TotalGameTime.TotalSeconds;
        // Update the doodle.
        doodle.Update(gameTime);

        // Check if we have touched any of the buttons.
        StartButton.UpdateState();
        HelpButton.UpdateState();
        StatsButton.UpdateState();
        OptionsButton.UpdateState();
        NextThemeButton.UpdateState();
        PreviousThemeButton.UpdateState();

        // Based on the touched button we perform an action.
        if (StartButton.ConsumeClick())
        {
            // Without AllowStart the start button only shows a message, chosen by LatestVersion.
            if (!Bootstrap.AllowStart)
            {
                Logger.GetInstance().WriteLine("Backbutton");

                if (!Doodle_Jump_PC.Properties.Settings.Default.LatestVersion)
                    System.Windows.Forms.MessageBox.Show("The latest version of the game is not installed. Please install the latest version for all fixes and features.", "Example Games Studio");
                else
                    System.Windows.Forms.MessageBox.Show("A new version of the game was downloaded, and will be installed on exit. You will get all the new levels and fixes when loading the game!", "Example Games Studio");
            }
            else
            {
                // Start the game
                Logger.GetInstance().WriteLine("Start button");
                // The new screen is added before this one is removed.
                StartButton.Reset();
                ScreenManager.AddScreen(new GameplayScreen());
                ScreenManager.RemoveScreen(this);
            }
        }
        else if (StatsButton.ConsumeClick())
        {
            Logger.GetInstance().WriteLine("Close button");
            ScreenManager.AddScreen(new StatsScreen());
            ScreenManager.RemoveScreen(this);
        }
        else if (OptionsButton.ConsumeClick())
        {
            Logger.GetInstance().WriteLine("Rate button");
            ScreenManager.AddScreen(new OptionsScreen());
            ScreenManager.RemoveScreen(this);
        }
        else if (NextThemeButton.ConsumeClick())
        {
            // Next stays below themeCount - 1 and Previous above 0, matching when Draw shows each
            // button; the doodle texture is reloaded for the new theme.
            if (themeIndex < themeCount - 1)
            {
                themeIndex += 1;
                Bootstrap.SetTheme(Bootstrap.IntToEnum<Themes>((int)themeIndex));
                doodleTexture = Bootstrap.LoadContent<Texture2D>(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath("Doodle"));
            }
        }
        else if (PreviousThemeButton.ConsumeClick())
        {
            if (themeIndex > 0)
            {
                themeIndex -= 1;
                Bootstrap.SetTheme(Bootstrap.IntToEnum<Themes>((int)themeIndex));
                doodleTexture = Bootstrap.LoadContent<Texture2D>(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath("Doodle"));
            }
        }   
        else if (HelpButton.ConsumeClick())
        {
            Logger.GetInstance().WriteLine("About button");
            HelpButton.SetClickPending(false);
            Help.ShowHelp(null, @"instructions.htm");
        }
        UpdateMouseCoords();

        // Fall speed is capped at 500; upward speed is not.
        if (doodleBody.LinearVelocity.Y > 500)
        {
            doodleBody.LinearVelocity.Y = 500;
        }

        // cameraOffset is recomputed in Draw, so a theme change made above moves the camera target
        // from the next update on; Camera.Update then moves toward it.
        cameraTarget = new Vector2(cameraOffset, 0);
        Camera.Update(gameTime, cameraTarget);

        particleEffects.Update(gameTime);

        // The base gets false for both flags, so it updates as uncovered whatever the real state.
        base.Update(gameTime, false, false);
    }


    /// <summary>
    /// Draws the screen content.
    /// </summary>
    /// <param name="gameTime">A snapshot of the timing values for the current frame.</param>
    public override void Draw(GameTime gameTime)
    {
        ScreenManager.GraphicsDevice.Clear(Color.White);

        ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
        greyClouds.Draw(ScreenManager.SpriteBatch);
        // Clamped to x 0 or less so the strip never starts right of the screen's left edge.
        Vector2 position = Camera.ToScreen(new Vector2(160, 240 - (clouds.DrawBounds.Height / 3)));

        if (position.X > 0)
            position = new Vector2(0, position.Y);

        // The clouds image holds three bands stacked; each third of its height is drawn one image
        // width further right, making one strip three widths wide.
        clouds.DrawRegion(ScreenManager.SpriteBatch, position, new Rectangle(0, 0, clouds.DrawBounds.Width, clouds.DrawBounds.Height / 3));
        clouds.DrawRegion(ScreenManager.SpriteBatch, position + (new Vector2(clouds.DrawBounds.Width, 0)), new Rectangle(0, clouds.DrawBounds.Height / 3, clouds.DrawBounds.Width, clouds.DrawBounds.Height / 3));
        clouds.DrawRegion(ScreenManager.SpriteBatch, position + (new Vector2(clouds.DrawBounds.Width * 2, 0)), new Rectangle(0, (clouds.DrawBounds.Height / 3) * 2, clouds.DrawBounds.Width, clouds.DrawBounds.Height / 3));
        doodleClouds.Draw(ScreenManager.SpriteBatch);

        ScreenManager.SpriteBatch.DrawString(ScreenManager.SpriteFonts.scoreFont, "Theme: " + Encoder.GetThemeName(), new Vector2(270, -5), new Color(0f, 0f, 0f, .5f), 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

        ScreenManager.SpriteBatch.Draw(platformTexture, platformBody.Position - new Vector2(platformTexture.Width / 2, platformTexture.Height / 2), null, Color.White);
        ScreenManager.SpriteBatch.Draw(doodleTexture, doodleBody.Position - new Vector2(doodleTexture.Width / 2, doodleTexture.Height / 2), null, Color.White);

        StartButton.Draw(ScreenManager.SpriteBatch);
        HelpButton.Draw(ScreenManager.SpriteBatch);
        StatsButton.Draw(ScreenManager.SpriteBatch);
        OptionsButton.Draw(ScreenManager.SpriteBatch);
        doodle.Draw(ScreenManager.SpriteBatch, doodle.Body.Position);
       
        // The previous button is the forward image mirrored; it shows only above theme 0.
        if ((int)Bootstrap.GetTheme() > 0)
        {
            PreviousThemeButton.DrawWithEffects(ScreenManager.SpriteBatch, SpriteEffects.FlipHorizontally);
        }

        if (themeIndex < themeCount - 1)
        {
            NextThemeButton.Draw(ScreenManager.SpriteBatch);
        }

        // Recomputed every frame here; Update reads it for the camera target.
        cameraOffset = themeIndex * 320 + 320;

        particleEffects.Draw(ScreenManager.SpriteBatch);

        
        ScreenManager.SpriteBatch.End();

        if (TransitionAlpha <= 255)
        {
            ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        base.Draw(gameTime);
    }
   
    /// <summary>
    /// Updates the input.
    /// </summary>
    void UpdateMouseCoords()
    {
        mouseState = Mouse.GetState();
        mousePosition.X = mouseState.X;
        mousePosition.Y = mouseState.Y;
    }

    /// <summary>
    /// Called when the doodle's feet geom collides.
    /// </summary>
    /// <param name="geom1">The first geom</param>
    /// <param name="geom2">The second geom</param>
    /// <param name="contactList">A list of contacts that resulted in a collision</param>
    /// <returns>Decides whether the colliding objects should act as if they're solid, or pass though. We want to act as if we don't exist</returns>
    private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
    {
  
        // Moving up, the feet pass through the platform; the doodle bounces only while falling or
        // at rest.
        if (geom1.Body.LinearVelocity.Y < 0)
        {
            return false;
        }

        AudioManager.PlaySound(ScreenManager.ContentManager, "lowBounce");
        
        // Pending force is cleared so only the impulse sets the new speed.
        geom1.Body.ClearForce();

        Vector2 bounce = new Vector2(0, -800);

        // An impulse of -800 - m * vy cancels the current speed and leaves vy = -800 / m. Worked
        // example: mass 2 falling at 500 gets -1800, ending at 500 - 900 = -400, the same upward
        // speed on every bounce.
        geom1.Body.ApplyImpulse(new Vector2(0, bounce.Y - (geom1.Body.Mass * geom1.Body.LinearVelocity.Y)));
        
        // False: the platform never acts solid; the impulse alone does the bounce.
        return false;
    }
}
