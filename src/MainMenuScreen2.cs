/*
 * Builds and runs the results screen shown after a run ends. The constructor computes the final
 * score from Bootstrap's camera and shift values and adds this run's jumps to the saved settings.
 * Unless the run is flagged, it also starts a background thread that saves the score and may
 * submit it online. LoadContent must run before UpdateScreen and DrawScreen, because it creates
 * the name box, sprites and buttons they use. The upload thread writes submitMessage and
 * submitMessageColor, and DrawScreen reads them every frame, so the result appears once the thread
 * finishes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DemoBaseXNA.ScreenSystem;
using Microsoft.Xna.Framework.Input;
using System;
using System.Threading;
using Doodle_Jump_PC;

public sealed class MainMenuScreen2
{
    /// <summary>
    /// Set to the newest instance by the constructor, so any later construction replaces it.
    /// </summary>
    public static MainMenuScreen2 Instance;
    /// <summary>
    /// Only created when the run is not flagged as suspicious, so it stays null otherwise.
    /// </summary>
    private Thread uploadThread;
    private Texture2D backgroundTexture;
    private Vector2 mousePosition;
    private MouseState mouseState;
    /// <summary>
    /// Last frame's keyboard state, kept so Enter counts only on the frame it goes down, not while
    /// it is held.
    /// </summary>
    private KeyboardState previousKeyboardState;
    private ClickableSprite playAgainButton;
    private ClickableSprite twitterButton;
    private ClickableSprite facebookButton;
    private ClickableSprite menuButton;
    /// <summary>
    /// A 169x21 hit area at (146, 228), just inside the name box at (139, 224); clicking it passes
    /// a click to the box.
    /// </summary>
    private ClickableSprite nameFieldButton;
    private Sprite themeBackground;
    private Sprite scoreBackground;
    private Sprite resultBanner;
    /// <summary>
    /// Written by the upload thread and read by DrawScreen.
    /// </summary>
    private Color submitMessageColor = Color.Black;//online submit message color
    /// <summary>
    /// Stays empty, and so is not drawn, unless an online submission returns a response.
    /// </summary>
    private string submitMessage = string.Empty;//online submit message
    private Color unusedColor = Color.White;
    private bool isObscured;
    private TextInputBox nameInput;//player name
    private int score;//This score
    private ScoreStore scoreStore;//high scores
    private ScoreEntry bestEntry;//best local score shown on the panel, null when there is none
    /// <summary>
    /// Added to the vertical translation in DrawScreen, so it moves the whole panel up or down.
    /// </summary>
    public float scrollOffset = 0;

    /// <summary>
    /// GameplayScreen.Instance must still hold the finished run, because its jumpCount and
    /// Bootstrap's camera values are read here.
    /// </summary>
    public MainMenuScreen2(bool suspiciousJump)
    {
        Logger.CurrentStep = StringTable.Get(351366179);
        Instance = this;
        Logger.CurrentStep = StringTable.Get(351366089);
        // Every run adds to TotalJumps, while LastJumps is overwritten.
        Doodle_Jump_PC.Properties.Settings.Default.TotalJumps += GameplayScreen.Instance.jumpCount;
        Doodle_Jump_PC.Properties.Settings.Default.LastJumps = GameplayScreen.Instance.jumpCount;
        // MaxJumps only grows; a tie leaves it unchanged.
        if (GameplayScreen.Instance.jumpCount > Doodle_Jump_PC.Properties.Settings.Default.MaxJumps)
        {
            Doodle_Jump_PC.Properties.Settings.Default.MaxJumps = GameplayScreen.Instance.jumpCount;
        }//if
        // Height climbed plus the distance removed by shifts: camera Y of -3500 with 2 shifts of
        // 10000 gives 3500 + 20000 = 23500.
        score = -Convert.ToInt32(Bootstrap.GetCameraY()) + Bootstrap.GetShiftCount() * Bootstrap.GetShiftDistance();
        Logger.GetInstance().WriteLine(StringTable.Get(351355838) + Bootstrap.GetPlayerName() + StringTable.Get(351366125) + score);
        Logger.CurrentStep = StringTable.Get(351366031);
        // Creating the store here makes LoadContent's null check skip its own setup.
        scoreStore = new ScoreStore();
        // The top entry is read before the upload thread starts saving this score, so LoadContent
        // can compare this run against the earlier best.
        Bootstrap.SetUserProfile(scoreStore.GetTopEntry());
        Bootstrap.SetPlayerName(scoreStore.GetPlayerName());
        Doodle_Jump_PC.Properties.Settings.Default.TotalScore += score;
        Logger.CurrentStep = StringTable.Get(351366033);
        // A suspicious run skips both the local save and the online submission and is only logged,
        // though its jumps and TotalScore were already added.
        if (!suspiciousJump)
        {
            uploadThread = new Thread(UploadScore);
            // Background and lowest priority keep the save and network call from holding the
            // process open or competing with the game loop.
            Bootstrap.SetInvariantCulture(uploadThread);
            uploadThread.Priority = ThreadPriority.Lowest;
            uploadThread.IsBackground = true;
            uploadThread.Start();
        }
        else
        {
            Logger.GetInstance().WriteLine(StringTable.Get(351366071));
        }//else
        Bootstrap.SetProgress(Bootstrap.GetProgress() + 1);
    }

    public static float lastUpdateSeconds = 0;

    /// <summary>
    /// Runs on uploadThread. The local save always comes first. Online submission needs four
    /// things: NetConnected, submitScore, no command-line arguments, and a score of at least 10000.
    /// A score of 9999 is only saved locally.
    /// </summary>
    private void UploadScore()
    {
        try
        {
            Logger.GetInstance().WriteLine(StringTable.Get(351365953));
            scoreStore.SaveScore(score, Bootstrap.GetPlayerName());
            if (Doodle_Jump_PC.Properties.Settings.Default.NetConnected && Doodle_Jump_PC.Properties.Settings.Default.submitScore && Bootstrap.CommandArgs.Length == 0 && score >= 10000)
            {
                Logger.GetInstance().WriteLine(StringTable.Get(351365995));
                string response = scoreStore.SubmitOnline(score, Bootstrap.GetPlayerName(), false);
                // The colour depends only on whether the response contains one table string; any
                // other response, including an empty one, is shown in dark green.
                if (response.Contains(StringTable.Get(351355885)))
                    submitMessageColor = Color.Red;
                else
                    submitMessageColor = Color.DarkGreen;
                submitMessage = response;
            }//if
            Logger.GetInstance().WriteLine(StringTable.Get(351365902));
        }
        catch (System.Threading.ThreadAbortException) { }
        catch (System.Threading.ThreadInterruptedException) { }
        catch (Exception exc)
        {
            Bootstrap.ShowException(exc);
        }//catch
    }//UploadScore

    public void LoadContent()
    {
        // Only taken when the constructor did not run first; it repeats the constructor's store
        // and profile setup.
        if (scoreStore == null) //first load
        {
            scoreStore = new ScoreStore();
            Bootstrap.SetUserProfile(scoreStore.GetTopEntry());
            Bootstrap.SetPlayerName(scoreStore.GetPlayerName());
        }//if

        Texture2D texture = Bootstrap.LoadContent<Texture2D>(ScreenManager.ContentManager, StringTable.Get(351356875));
        SpriteFont font = Bootstrap.LoadContent<SpriteFont>(ScreenManager.ContentManager, StringTable.Get(351356887));
        nameInput = new TextInputBox(Bootstrap.Screens.Game, texture, font);
        nameInput.setPosition(new Vector2(139f, 224f));
        nameInput.setTextColor(Color.Black);
        nameInput.setRotation(0);
        nameInput.setLayerDepth(0);
        nameInput.setScale(new Vector2(0.75f));
        nameInput.setAlignment(Alignments.TextAlignment.HAutoVCenter);
        nameInput.setMultiLine(false);
        // The offset follows the box's scale: at 0.75 it is (3.75, -31.5).
        nameInput.SetTextOffset(new Vector2(5 * nameInput.getScale().X, 42 * -nameInput.getScale().Y));
        nameInput.SetPlaceholderText(StringTable.Get(351356922));
        // The box starts with the stored name, and UpdateScreen writes edits back to the store.
        nameInput.setText(scoreStore.GetPlayerName());
        nameInput.setWidthRestriction(280);
        nameInput.setMaxCharacters(24);
        nameInput.Initialize();

        backgroundTexture = Bootstrap.LoadContent<Texture2D>(ScreenManager.ContentManager, StringTable.Get(351356914));

        scoreBackground = new Sprite();
        scoreBackground.Load(ScreenManager.ContentManager, StringTable.Get(351365932));
        scoreBackground.Position = new Vector2(184f, 248f);

        themeBackground = new Sprite();
        themeBackground.Load(ScreenManager.ContentManager, StringTable.Get(351365936));
        themeBackground.Position = new Vector2(0f, 427f);

        resultBanner = new Sprite();
        resultBanner.Position = new Vector2(45f, 54f);
        bestEntry = Bootstrap.GetUserProfile();
        // With no earlier best, or a strictly higher score, the first banner is loaded. A tie with
        // best 5000 and score 5000 loads the second.
        if (bestEntry == null || bestEntry.Score < score)
            resultBanner.Load(ScreenManager.ContentManager, StringTable.Get(351365849));
        else
            resultBanner.Load(ScreenManager.ContentManager, StringTable.Get(351365858));

        playAgainButton = new ClickableSprite();
        playAgainButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(105, 272), StringTable.Get(351365771), StringTable.Get(351365778));

        twitterButton = new ClickableSprite();
        twitterButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(14, 324), StringTable.Get(351365814), StringTable.Get(351365720));

        facebookButton = new ClickableSprite();
        facebookButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(44, 382), StringTable.Get(351365751), StringTable.Get(351365658));

        menuButton = new ClickableSprite();
        menuButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(179, 341), StringTable.Get(351356852), StringTable.Get(351356737));
        nameFieldButton = new ClickableSprite();
        nameFieldButton.LoadSizedTexture(ScreenManager.ContentManager, new Vector2(146, 228), new Vector2(169, 21));
        Logger.GetInstance().WriteLine(StringTable.Get(351365690));
    }//LoadContent

    public void UpdateScreen(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        UpdateMouseCoords();//update mouse coords
        mouseState = Mouse.GetState();
        // Runs every frame while the button is held. Focus is released first and then the click
        // goes to the box at the cursor, so clicking elsewhere drops focus.
        if (mouseState.LeftButton == ButtonState.Pressed)
        {
            nameInput.ReleaseInput();
            if (!nameInput.IsFocused())
                nameInput.HandleClick(new Point(mouseState.X, mouseState.Y));
        }//if
        // Any edit is pushed to Bootstrap and the store on the same frame, before the Enter
        // handling below.
        if (nameInput.getText() != Bootstrap.GetPlayerName())
        {
            Bootstrap.SetPlayerName(nameInput.getText());
            scoreStore.SetPlayerName(Bootstrap.GetPlayerName());
        }//if
        KeyboardState state = Keyboard.GetState();
        // False while the box has focus, so the Enter that confirms a name cannot also start a new
        // game; it must be computed before previousKeyboardState is replaced.
        bool playAgainKey = state.IsKeyDown(Keys.Enter) && previousKeyboardState.IsKeyUp(Keys.Enter) && !nameInput.IsFocused();
        previousKeyboardState = state;
        if (nameInput.IsFocused() && state.IsKeyDown(Keys.Enter))
        {
            if (nameInput.IsFocused())
            {
                nameInput.ReleaseInput();
                // Reloads the text from the store, which the sync above has already updated this
                // frame.
                nameInput.setText(scoreStore.GetPlayerName());
            }//if
        }//if
        nameInput.Update(gameTime);

        // Stored but not read in this class.
        isObscured = otherScreenHasFocus || coveredByOtherScreen;

        // Static, so other code can read the game time of this screen's last update.
        lastUpdateSeconds = (float)gameTime.TotalGameTime.TotalSeconds;

        nameFieldButton.UpdateState();
        playAgainButton.UpdateState();
        facebookButton.UpdateState();
        menuButton.UpdateState();
        twitterButton.UpdateState();
        if (nameFieldButton.ConsumeClick())
        {
            // Clicks the box at its own position instead of the cursor, which lands inside it even
            // when the hit area and box edges differ.
            nameInput.HandleClick(new Point(Convert.ToInt32(nameInput.getPosition().X), Convert.ToInt32(nameInput.getPosition().Y)));
        }//if

        if (playAgainButton.ConsumeClick() || playAgainKey)
        {
            // Both navigation buttons clear every screen and push a fresh one, which also drops
            // this screen.
            GameplayScreen.Instance.ScreenManager.RemoveAllScreens();
            GameplayScreen.Instance.ScreenManager.AddScreen(new GameplayScreen());
        }//if

        if (menuButton.ConsumeClick())
        {
            GameplayScreen.Instance.ScreenManager.RemoveAllScreens();
            GameplayScreen.Instance.ScreenManager.AddScreen(new MainMenuScreen());
        }//if

        if (facebookButton.ConsumeClick())//facebook
        {
            // The same format and prefix are used by both share buttons; only the suffix and base
            // string differ.
            string scoreText = score.ToString(StringTable.Get(351365598));
            string shareText = StringTable.Get(351365612) + scoreText + StringTable.Get(351365623);
            // Escaped before being appended, so spaces and symbols in the text cannot break the
            // string passed to ShowHelp.
            shareText = Uri.EscapeDataString(shareText);
            System.Windows.Forms.Help.ShowHelp(null, StringTable.Get(351365493) + shareText);
            facebookButton.SetClickPending(false);
            // Disabled after one use, and the pending click cleared, so a held or repeated click
            // does not open it again.
            facebookButton.IsEnabled = false;
        }//if

        if (twitterButton.ConsumeClick())//twitter
        {
            string twitter_a = Uri.EscapeDataString(StringTable.Get(351365423));
            string scoreText = score.ToString(StringTable.Get(351365598));
            string shareText = StringTable.Get(351365612) + scoreText + StringTable.Get(351365318);
            shareText = Uri.EscapeDataString(shareText);
            System.Windows.Forms.Help.ShowHelp(null, StringTable.Get(351365190) + twitter_a + StringTable.Get(351356089) + shareText);
            twitterButton.SetClickPending(false);
            twitterButton.IsEnabled = false;
        }//if

    }//Update

    public void DrawScreen(GameTime gameTime)
    {
        // Rotation 0 and a z-scale of 0 leave x and y unchanged, so the two translations add up to
        // (0, scrollOffset + 960). A scrollOffset of -960 draws the panel at its layout
        // coordinates.
        Matrix matrix = Matrix.CreateTranslation(new Vector3(-160f, scrollOffset + 720f, 0f)) * Matrix.CreateRotationZ(0f) * Matrix.CreateScale(new Vector3(1f, 1f, 0f)) * Matrix.CreateTranslation(new Vector3(160f, 240f, 0f));

        // Immediate sort draws in call order, so later items cover earlier ones.
        GameplayScreen.Instance.ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, matrix);

        Themes theme = Bootstrap.GetTheme();
        // Only these four themes draw the extra background; all others show just the score panel.
        if (theme == Themes.Default || theme == Themes.Bunny || theme == Themes.Creeps || theme == Themes.Ooga)
        {
            themeBackground.Draw(GameplayScreen.Instance.ScreenManager.SpriteBatch);
        }//if

        scoreBackground.Draw(GameplayScreen.Instance.ScreenManager.SpriteBatch);
        resultBanner.Draw(GameplayScreen.Instance.ScreenManager.SpriteBatch);

        //buttons
        nameFieldButton.Draw(GameplayScreen.Instance.ScreenManager.SpriteBatch);
        playAgainButton.Draw(GameplayScreen.Instance.ScreenManager.SpriteBatch);
        menuButton.Draw(GameplayScreen.Instance.ScreenManager.SpriteBatch);
        twitterButton.Draw(GameplayScreen.Instance.ScreenManager.SpriteBatch);
        facebookButton.Draw(GameplayScreen.Instance.ScreenManager.SpriteBatch);

        GameplayScreen.Instance.ScreenManager.SpriteBatch.DrawString(GameplayScreen.Instance.ScreenManager.SpriteFonts.textFont, StringTable.Get(351365242), new Vector2(73, 128), Color.Black, 0f, Vector2.Zero, 0.8f, 0, 0f);
        GameplayScreen.Instance.ScreenManager.SpriteBatch.DrawString(GameplayScreen.Instance.ScreenManager.SpriteFonts.scoreFont, score.ToString(StringTable.Get(351359721)), new Vector2(185, 123), Color.Black, 0f, Vector2.Zero, 0.8f, 0, 0f);
        GameplayScreen.Instance.ScreenManager.SpriteBatch.DrawString(GameplayScreen.Instance.ScreenManager.SpriteFonts.textFont, StringTable.Get(351365127), new Vector2(63, 162), Color.Black, 0f, Vector2.Zero, 0.8f, 0, 0f);
        // With no earlier best, the panel shows 0 and an empty name.
        GameplayScreen.Instance.ScreenManager.SpriteBatch.DrawString(GameplayScreen.Instance.ScreenManager.SpriteFonts.scoreFont, (bestEntry != null ? bestEntry.Score : 0).ToString(StringTable.Get(351359721)), new Vector2(171, 158), Color.Black, 0f, Vector2.Zero, 0.8f, 0, 0f);
        GameplayScreen.Instance.ScreenManager.SpriteBatch.DrawString(GameplayScreen.Instance.ScreenManager.SpriteFonts.textFont, StringTable.Get(351365140) + (bestEntry != null ? bestEntry.Name : string.Empty), new Vector2(20, 195), Color.Black, 0f, Vector2.Zero, 0.8f, 0, 0f);
        GameplayScreen.Instance.ScreenManager.SpriteBatch.DrawString(GameplayScreen.Instance.ScreenManager.SpriteFonts.textFont, StringTable.Get(351365183), new Vector2(34, 224), Color.Black, 0f, Vector2.Zero, 0.8f, 0, 0f);
        nameInput.setSpriteBatch(GameplayScreen.Instance.ScreenManager.SpriteBatch);
        nameInput.Draw(gameTime);

        // Empty until the upload thread sets a response, so nothing appears for local-only or
        // flagged runs.
        if (submitMessage != "")
        {
            GameplayScreen.Instance.ScreenManager.SpriteBatch.DrawString(GameplayScreen.Instance.ScreenManager.SpriteFonts.scoreFont, submitMessage, new Vector2(155, 400), submitMessageColor, 0f, Vector2.Zero, 0.5f, 0, 0f);
        }//if

        GameplayScreen.Instance.ScreenManager.SpriteBatch.End();
    }//Draw

    /// <summary>
    /// Refreshes the cached mouse state and position; UpdateScreen reads the mouse state again
    /// right after calling this.
    /// </summary>
    private void UpdateMouseCoords()
    {
        mouseState = Mouse.GetState();
        mousePosition.X = mouseState.X;
        mousePosition.Y = mouseState.Y;
    }//updateMouseCoords

}//MainMenuScreen2
