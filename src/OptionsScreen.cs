/*
 * Shows the game's options page and keeps its widgets in sync with the persisted user settings.
 * LoadContent builds every control at fixed pixel positions and seeds each check box from a value
 * in Properties.Settings.Default. Each frame, Update refreshes all widgets and then reacts to
 * clicks. A check box click updates its group's selection, writes the matching setting, saves and
 * reloads. The navigation buttons swap this screen for another screen, and the archive button
 * renames the score data file. The name box pushes every change to Bootstrap and the score store,
 * and Draw paints the background, labels, widgets and the fade-in overlay.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;
using DemoBaseXNA.ScreenSystem;
using Properties = Doodle_Jump_PC.Properties;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

/// <summary>
/// Represents the options screen state of the game.
/// It will display sceen that contains various gameplay attributes
/// that alter game play.
/// </summary>
public sealed class OptionsScreen : GameScreen
{
    #region Fields and Properties
    //used to display aspect of the mouse cursor location for GUI
    Texture2D cursorPicture;
    //represents the aspect vector of the mouse cursor
    Vector2 mousePosition;
    //represents the mouse state used to retrieve mouse properties
    MouseState mouseState;

    //the button that returns the player to the main menu
    ClickableSprite BackMenuButton;
    //the button that opens the key binding screen
    ClickableSprite keyBindingsButton;
    //the button that renames the data file with the current date
    ClickableSprite moveScoreFileButton;

    /// <summary>
    /// Each of these pairs stands for one boolean setting: LoadContent selects one box from the
    /// value and the other from its negation, and each click handler selects the clicked box and
    /// clears its partner.
    /// </summary>
    CheckBox iPhoneCheckButton, noIPhoneCheckButton;
    CheckBox submitScore, submitScoreNot;
    CheckBox useSound, dontUseSound;
    CheckBox showScoreLine, dontShowScoreLine ;
    CheckBox steerWithMouse, steerWithMouseNot ;
    /// <summary>
    /// These three map to the integer setting useCustomMaps: customscreen is 0, normalscreen is 1
    /// and shrinkscreen is 2; any other stored value leaves all three unselected.
    /// </summary>
    CheckBox customscreen, normalscreen, shrinkscreen;

    //artwork drawn behind the controls
    Sprite backgroundSprite;
    /// <summary>
    /// Drawn after backgroundSprite, so it appears on top of it.
    /// </summary>
    Sprite headerSprite;

    /// <summary>
    /// Edit box for the player name; Update compares its text each frame with Bootstrap's player
    /// name and propagates any difference.
    /// </summary>
    TextInputBox playerNameBox;
    /// <summary>
    /// Supplies the stored player name when the screen loads and receives the new name whenever the
    /// edit box changes it.
    /// </summary>
    ScoreStore scoreStore;

    /// <summary>
    /// Recomputed at the start of every Update from the two screen-manager flags.
    /// </summary>
    bool isObscured;
    #endregion

    #region Constructor
    /// <summary>
    /// The score store is created here rather than in LoadContent, so it already exists when
    /// LoadContent reads the stored player name.
    /// </summary>
    public OptionsScreen()
    {
        // The fade-in runs for 0.75 seconds.
        TransitionOnTime = TimeSpan.FromSeconds(0.75);
        scoreStore = new ScoreStore();
    }
    #endregion

    #region Intialize and load content
    public override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// Builds all controls, then calls base.LoadContent. The name box is fully configured before
    /// its Initialize call.
    /// </summary>
    public override void LoadContent()
    {
        Texture2D texture = Bootstrap.LoadContent<Texture2D>(ScreenManager.ContentManager, "sprites/box");
        SpriteFont font = Bootstrap.LoadContent<SpriteFont>(ScreenManager.ContentManager, "fonts/littleFont");

        playerNameBox = new TextInputBox(ScreenManager.Game, texture, font);
        playerNameBox.setPosition(new Vector2(141, 158));
        playerNameBox.setTextColor(Color.Black);
        playerNameBox.setAlpha(0.0f);
        playerNameBox.setDrawBounds(0.0f);
        playerNameBox.setScale(new Vector2(0.75f));

        playerNameBox.setAlignment(Alignments.TextAlignment.Center);
        playerNameBox.setMultiLine(false);

        // The caret offset scales with the box: at the 0.75 scale set above, it works out to
        // (3.75, -31.5).
        playerNameBox.SetTextOffset(new Vector2(5 * playerNameBox.getScale().X, 42 * -playerNameBox.getScale().Y));

        playerNameBox.SetPlaceholderText("???");
        // The box starts with the persisted name, so reopening the screen shows the last saved
        // name.
        playerNameBox.setText(scoreStore.GetPlayerName());
        // TextInputBox.Update accepts typed text only while the width restriction is at least
        // twice the measured text width, so 280 allows about 140 pixels of scaled text.
        playerNameBox.setWidthRestriction(280);
        // TextInputBox.Update stops accepting characters at 24 and trims any paste that overshoots
        // back to 24.
        playerNameBox.setMaxCharacters(24);
        playerNameBox.Initialize();

        cursorPicture = Bootstrap.LoadContent<Texture2D>(ScreenManager.ContentManager, "sprites/MouseCursor");

        backgroundSprite = new Sprite();
        backgroundSprite.Load(ScreenManager.ContentManager, "sprites/optionsBackground");

        headerSprite = new Sprite();
        headerSprite.Load(ScreenManager.ContentManager, "sprites/optionsHeader");

        BackMenuButton = new ClickableSprite();
        BackMenuButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(194, 365), "sprites/BackButton", "sprites/BackHover");

        keyBindingsButton = new ClickableSprite();
        keyBindingsButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(170, 425), "sprites/RetrunToMainMenuButton", "sprites/RetrunToMainMenuButtonHover");

        moveScoreFileButton = new ClickableSprite();
        moveScoreFileButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(170, 314), "sprites/outputLogsButton", "sprites/outputLogsButtonHover");

        iPhoneCheckButton = new CheckBox();
        iPhoneCheckButton.LoadContent(ScreenManager.ContentManager, new Vector2(55, 134), "sprites/button01b", "sprites/button01d");
        // The partner box below gets the negated value, so exactly one box of the pair starts
        // selected.
        iPhoneCheckButton.isSelected = Properties.Settings.Default.iPhoneShow;


        noIPhoneCheckButton = new CheckBox();
        noIPhoneCheckButton.LoadContent(ScreenManager.ContentManager, new Vector2(95, 134), "sprites/button01b", "sprites/button01d");
        noIPhoneCheckButton.isSelected = !Properties.Settings.Default.iPhoneShow;

        submitScoreNot = new CheckBox();
        submitScoreNot.LoadContent(ScreenManager.ContentManager, new Vector2(85, 214), "sprites/button01b", "sprites/button01d");
        submitScoreNot.isSelected = !Properties.Settings.Default.submitScore;

        submitScore = new CheckBox();
        submitScore.LoadContent(ScreenManager.ContentManager, new Vector2(125, 214), "sprites/button01b", "sprites/button01d");
        submitScore.isSelected = Properties.Settings.Default.submitScore;

        useSound = new CheckBox();
        useSound.LoadContent(ScreenManager.ContentManager, new Vector2(125, 264), "sprites/button01b", "sprites/button01d");
        useSound.isSelected = Properties.Settings.Default.useSound;

        dontUseSound = new CheckBox();
        dontUseSound.LoadContent(ScreenManager.ContentManager, new Vector2(85, 264), "sprites/button01b", "sprites/button01d");
        dontUseSound.isSelected = !Properties.Settings.Default.useSound;

        showScoreLine = new CheckBox();
        showScoreLine.LoadContent(ScreenManager.ContentManager, new Vector2(105, 309), "sprites/button01b", "sprites/button01d");
        showScoreLine.isSelected = Properties.Settings.Default.showScoreMarkers;

        dontShowScoreLine = new CheckBox();
        dontShowScoreLine.LoadContent(ScreenManager.ContentManager, new Vector2(65, 309), "sprites/button01b", "sprites/button01d");
        dontShowScoreLine.isSelected = !Properties.Settings.Default.showScoreMarkers;

        steerWithMouse = new CheckBox();
        steerWithMouse.LoadContent(ScreenManager.ContentManager, new Vector2(125, 354), "sprites/button01b", "sprites/button01d");
        steerWithMouse.isSelected = Properties.Settings.Default.cursorSteering;

        steerWithMouseNot = new CheckBox();
        steerWithMouseNot.LoadContent(ScreenManager.ContentManager, new Vector2(85, 354), "sprites/button01b", "sprites/button01d");
        steerWithMouseNot.isSelected = !Properties.Settings.Default.cursorSteering;

        normalscreen = new CheckBox();
        normalscreen.LoadContent(ScreenManager.ContentManager, new Vector2(65, 409), "sprites/button01b", "sprites/button01d");
        // This group uses the integer comparisons listed on the field declaration: 1 for normal, 0
        // for custom and 2 for shrink.
        normalscreen.isSelected = Properties.Settings.Default.useCustomMaps == 1;

        customscreen = new CheckBox();
        customscreen.LoadContent(ScreenManager.ContentManager, new Vector2(25, 409), "sprites/button01b", "sprites/button01d");
        customscreen.isSelected = Properties.Settings.Default.useCustomMaps == 0;

        shrinkscreen = new CheckBox();
        shrinkscreen.LoadContent(ScreenManager.ContentManager, new Vector2(105, 409), "sprites/button01b", "sprites/button01d");
        shrinkscreen.isSelected = Properties.Settings.Default.useCustomMaps == 2;

        // Called after every widget exists, so the base screen setup sees a fully built screen.
        base.LoadContent();

        Logger.GetInstance().WriteLine("ScreenSwitch");
    } 
    #endregion

    #region Unload content
    public override void UnloadContent()
    {
       
    } 
    #endregion

    #region Update
    /// <summary>
    /// Allows the screen to run logic, such as updating the transition position.
    /// Unlike HandleInput, this method is called regardless of whether the screen
    /// is active, hidden, or in the middle of a transition.
    /// </summary>
    public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        // The screen stores these flags, but it passes false for both when it calls base.Update at
        // the end of this method.
        isObscured = otherScreenHasFocus || coveredByOtherScreen;

        // All widgets are updated before any IsClicked or ConsumeClick query below, so those
        // queries read state refreshed in this frame.
        useSound.Update();
        dontUseSound.Update();

        showScoreLine.Update();
        dontShowScoreLine.Update();

        iPhoneCheckButton.Update();
        noIPhoneCheckButton.Update();

        moveScoreFileButton.UpdateState();
        BackMenuButton.UpdateState();
        keyBindingsButton.UpdateState();

        submitScore.Update();
        submitScoreNot.Update();

        steerWithMouse.Update();
        steerWithMouseNot.Update();

        normalscreen.Update();
        customscreen.Update();
        shrinkscreen.Update();

        // MessageBox.Show blocks until the player dismisses it, so the selection and setting
        // change happen after the notice is closed.
        if (shrinkscreen.IsClicked())
        {
            MessageBox.Show("Restart game to apply change", "Notice", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            normalscreen.isSelected = false;
            customscreen.isSelected = false;
            shrinkscreen.isSelected = true;
            Properties.Settings.Default.useCustomMaps = 2;

            // The value is saved and then reloaded, so Properties.Settings.Default afterwards
            // holds what was persisted.
            Bootstrap.SaveSettings();
            Properties.Settings.Default.Reload();

        }

        if (normalscreen.IsClicked())
        {
            MessageBox.Show("Restart game to apply change", "Notice", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            normalscreen.isSelected = true;
            customscreen.isSelected = false;
            shrinkscreen.isSelected = false;
            Properties.Settings.Default.useCustomMaps = 1;
         
            Bootstrap.SaveSettings();
            Properties.Settings.Default.Reload();
           
        }

        // Unlike the other two view options, this one shows no restart notice before switching.
        if (customscreen.IsClicked())
        {
            normalscreen.isSelected = false;
            customscreen.isSelected = true;
            shrinkscreen.isSelected = false;
            Properties.Settings.Default.useCustomMaps = 0;
       
            Bootstrap.SaveSettings();
            Properties.Settings.Default.Reload();
            
        }

        if (steerWithMouse.IsClicked())
        {
            steerWithMouse.isSelected = true;
            steerWithMouseNot.isSelected = false;
            Properties.Settings.Default.cursorSteering = true;
            Bootstrap.SaveSettings();
            Properties.Settings.Default.Reload();

        }

        if (steerWithMouseNot.IsClicked())
        {
            steerWithMouse.isSelected = false;
            steerWithMouseNot.isSelected = true;
            Properties.Settings.Default.cursorSteering = false;
            Bootstrap.SaveSettings();
            Properties.Settings.Default.Reload();

        }
        // This is the only setting applied at once: after the save and reload, the reloaded value
        // is passed to SwitchToGameHost.
        if (iPhoneCheckButton.IsClicked())
        {
            iPhoneCheckButton.isSelected = true;
            noIPhoneCheckButton.isSelected = false;
            Properties.Settings.Default.iPhoneShow = true;
            Bootstrap.SaveSettings();
            Properties.Settings.Default.Reload();
            Bootstrap.SwitchToGameHost(Properties.Settings.Default.iPhoneShow);

        }

        if (noIPhoneCheckButton.IsClicked())
        {
            iPhoneCheckButton.isSelected = false;
            noIPhoneCheckButton.isSelected = true;
            Properties.Settings.Default.iPhoneShow = false;
            Bootstrap.SaveSettings();
            Properties.Settings.Default.Reload();
            Bootstrap.SwitchToGameHost(Properties.Settings.Default.iPhoneShow);

        }

        if (useSound.IsClicked())
        {
            useSound.isSelected = true;
            dontUseSound.isSelected = false;
            Properties.Settings.Default.useSound = true;
            Bootstrap.SaveSettings();
            Properties.Settings.Default.Reload();
            
        }

        if (dontUseSound.IsClicked())
        {
            useSound.isSelected = false;
            dontUseSound.isSelected = true;
            Properties.Settings.Default.useSound = false;
            Bootstrap.SaveSettings();
            Properties.Settings.Default.Reload();
           
        }


        // Same pattern as every toggle: update the pair's selection, write the setting, then save
        // and reload.
        if (submitScore.IsClicked())
        {
            submitScore.isSelected = true;
            submitScoreNot.isSelected = false;
            Properties.Settings.Default.submitScore = true;
            Bootstrap.SaveSettings();
            Properties.Settings.Default.Reload();
           
        }

        if (submitScoreNot.IsClicked())
        {
            

            submitScoreNot.isSelected = true;
            submitScore.isSelected = false;
            Properties.Settings.Default.submitScore = false;
            Bootstrap.SaveSettings();
            Properties.Settings.Default.Reload();
           

        }

     
        if (showScoreLine.IsClicked())
        {

          
            showScoreLine.isSelected = true;
            dontShowScoreLine.isSelected = false;
            Properties.Settings.Default.showScoreMarkers = true;
            Bootstrap.SaveSettings();
            Properties.Settings.Default.Reload();
          
        }
        
        if (dontShowScoreLine.IsClicked())
        {

            showScoreLine.isSelected = false;
            dontShowScoreLine.isSelected = true;
            Properties.Settings.Default.showScoreMarkers = false;
            Bootstrap.SaveSettings();
            Properties.Settings.Default.Reload();

        }

        // The main menu is added before this screen is removed, so the manager always has a screen
        // to show.
        if (BackMenuButton.ConsumeClick())
        {
            ScreenManager.AddScreen(new MainMenuScreen());
            ScreenManager.RemoveScreen(this);
        }


        // Leaves for the key binding screen the same way the back button returns to the main menu.
        if (keyBindingsButton.ConsumeClick())
        {
            ScreenManager.AddScreen(new KeyBindingScreen());

            ScreenManager.RemoveScreen(this);
        }

        // The && evaluates ConsumeClick first, so the click is consumed even when no data file
        // exists and nothing is renamed.
        if (moveScoreFileButton.ConsumeClick() && File.Exists(ScoreStore.DataFilePath))
        {
            // The archive name is the data file path plus the day, month and year joined by
            // hyphens; day and month are written without zero padding.
            string path = ScoreStore.DataFilePath + "-" + System.DateTime.Now.Day + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Year;
            if (File.Exists(path))
            {



                // When the dated name is taken, suffixes -0.txt, -1.txt and so on are tried, and
                // the first free one receives the file. If all 999999 are taken, the file stays
                // where it is.
                for ( int i = 0; i < 999999; i++)
                {
                    if (!File.Exists(path + "-" + i + ".txt"))
                    {
                        File.Move(ScoreStore.DataFilePath, path + "-" + i + ".txt");
                        break;
                    } //file doesn't exist
                } //for loop

            }else
            {
                // The first archive of a day uses the plain dated name, which has no .txt
                // extension.
                File.Move(ScoreStore.DataFilePath, path);
            }

        }




        // The name box only takes a click while it is unfocused. HandleClick focuses it when the
        // point is inside its rectangle and clears focus otherwise.
        mouseState = Mouse.GetState(); //gets the new mouse state

        //if the player clicks on the text area, of our GUI's text box
        //then we will show the text can be entered
        if (mouseState.LeftButton == ButtonState.Pressed &&
            !playerNameBox.IsFocused())
        {
            // This fires on every frame the left button is held down, not only on the frame the
            // press begins.
            playerNameBox.HandleClick(new Point(mouseState.X, mouseState.Y));
        }
        
        //save the player name
        if (playerNameBox.getText() != Bootstrap.GetPlayerName())
        {
            // The name is saved whenever the text differs, so every accepted keystroke is
            // persisted immediately, not only on Enter.
            Bootstrap.SetPlayerName(playerNameBox.getText());
            scoreStore.SetPlayerName(Bootstrap.GetPlayerName());            
        }

        //update the GUI
        playerNameBox.Update(gameTime);

        // On Enter, input is released and the box text is reset to the store's name. That name
        // already matches the typed text because of the propagation above.
        KeyboardState newState = Keyboard.GetState();
        // Have we pressed Enter?
        if (newState.IsKeyDown(Keys.Enter) && playerNameBox.IsFocused())
        {
            playerNameBox.ReleaseInput();
            playerNameBox.setText(scoreStore.GetPlayerName());
        }

        // Reads the mouse a second time this frame to refresh mousePosition.
        UpdateMouseCoords();

        // False is passed for both flags whatever this screen's actual state, so the base update
        // always treats the screen as active and uncovered.
        base.Update(gameTime, false, false);
    } 
    #endregion

    #region Draw
    public override void Draw(GameTime gameTime)
    {
        // Clears to white before the background sprite is drawn.
        ScreenManager.GraphicsDevice.Clear(Color.White);

   

       //draw GUI components
        ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);


        backgroundSprite.Draw(ScreenManager.SpriteBatch);
        headerSprite.Draw(ScreenManager.SpriteBatch);

        // The text labels are drawn at fixed positions next to the check box rows they describe,
        // at scales between 0.5 and 0.7.
        ScreenManager.SpriteBatch.DrawString(ScreenManager.SpriteFonts.textFont, 
            "Player Name: ", new Vector2(15, 95), Color.Black, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 0);

        ScreenManager.SpriteBatch.DrawString(ScreenManager.SpriteFonts.textFont, 
            "New iPhone Level", new Vector2(130, 134), Color.Black, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

        ScreenManager.SpriteBatch.DrawString(ScreenManager.SpriteFonts.textFont, 
            "Use Highscore Board", new Vector2(20, 185), Color.Black, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);

        ScreenManager.SpriteBatch.DrawString(ScreenManager.SpriteFonts.textFont, 
             "Make Sound", new Vector2(45, 235), Color.Black, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 0);
        
        ScreenManager.SpriteBatch.DrawString(ScreenManager.SpriteFonts.textFont, 
            "Score Level", new Vector2(25, 280), Color.Black, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 0);

        ScreenManager.SpriteBatch.DrawString(ScreenManager.SpriteFonts.textFont, 
             "Mouse Control", new Vector2(25, 324), Color.Black, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 0);

        ScreenManager.SpriteBatch.DrawString(ScreenManager.SpriteFonts.textFont, 
            "World View", new Vector2(15, 374), Color.Black, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 0);

        ScreenManager.SpriteBatch.DrawString(ScreenManager.SpriteFonts.textFont, 
            "Player Name", new Vector2(45, 158), Color.Black, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 0); 

        useSound.Draw(ScreenManager.SpriteBatch);
        dontUseSound.Draw(ScreenManager.SpriteBatch);

        showScoreLine.Draw(ScreenManager.SpriteBatch);
        dontShowScoreLine.Draw(ScreenManager.SpriteBatch);

        steerWithMouse.Draw(ScreenManager.SpriteBatch);
        steerWithMouseNot.Draw(ScreenManager.SpriteBatch);

        iPhoneCheckButton.Draw(ScreenManager.SpriteBatch);
        noIPhoneCheckButton.Draw(ScreenManager.SpriteBatch);

        moveScoreFileButton.Draw(ScreenManager.SpriteBatch);
        BackMenuButton.Draw(ScreenManager.SpriteBatch);
        keyBindingsButton.Draw(ScreenManager.SpriteBatch);

        submitScore.Draw(ScreenManager.SpriteBatch);
        submitScoreNot.Draw(ScreenManager.SpriteBatch);

        normalscreen.Draw(ScreenManager.SpriteBatch);
        shrinkscreen.Draw(ScreenManager.SpriteBatch);
        customscreen.Draw(ScreenManager.SpriteBatch);


        // The box draws its caret through getSpriteBatch, so the batch is handed over before Draw
        // and inside the Begin/End pair.
        playerNameBox.setSpriteBatch(ScreenManager.SpriteBatch);
        playerNameBox.Draw(gameTime);

        ScreenManager.SpriteBatch.End();
        
        // The overlay darkness is 255 minus TransitionAlpha: at 255 the overlay is 0 and nothing
        // darkens, and at 0 the screen is fully black.
        if (TransitionAlpha <= 255)
        {
           
            ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        // The base draw runs after the sprite batch has ended and the fade has been applied.
        base.Draw(gameTime);
    } 
    #endregion

    #region Update and registering user input
    /// <summary>
    /// gets the mouse position and constantly updates it 
    /// </summary>
    void UpdateMouseCoords()
    {
        //gets the new mouse state
        mouseState = Mouse.GetState();
        // Copies the mouse coordinates into mousePosition.
        mousePosition.X = mouseState.X;
        mousePosition.Y = mouseState.Y;
    } 
    #endregion
}
