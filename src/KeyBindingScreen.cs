/*
 * Shows a screen where the player rebinds nine game keys, five shooting directions and four
 * movement actions, each shown in a TextInputBox next to an icon. LoadContent builds the boxes,
 * seeds each with its current key from Settings.Default, and loads the icons and the two buttons.
 * On each Update, a held left click (or the very first frame) lets unfocused boxes take focus, and
 * the first pressed key is written into the setting of every focused box. Every box's text is then
 * rewritten from the settings. Draw paints the boxes and tints the icon of each focused box red,
 * and either button saves the settings and replaces this screen with another.
 */
using System;
using DemoBaseXNA.ScreenSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// Update skips its input work until LoadContent has built the boxes.
/// </summary>
public sealed class KeyBindingScreen : GameScreen
{
	Texture2D backgroundTexture;
	Vector2 mousePosition;
	/// <summary>
	/// Holds the latest mouse reading. Update reads it for the focus pass, and UpdateMousePosition
	/// reads it again at the end of the frame, so between frames it holds the end-of-frame state.
	/// </summary>
	MouseState mouseState;
	/// <summary>
	/// Each of these buttons saves the settings and leaves this screen when clicked; see Update.
	/// </summary>
	ClickableSprite doneButton;
	ClickableSprite backButton;
	Sprite background;
	
	/// <summary>
	/// Icon textures used by Draw: each shooting box gets a body plus a rotated nose, and each
	/// movement box gets one or more arrows.
	/// </summary>
	Texture2D noseTexture;
	Texture2D shooterTexture;
	Texture2D arrowTexture;

	/// <summary>
	/// One box per bound action. Every Update rewrites each box's text from the settings, so the
	/// box works as a focusable label that shows the binding rather than as a free text field.
	/// </summary>
	TextInputBox shootLeftBox;
	TextInputBox shootTopLeftBox;
	TextInputBox shootUpBox;
	TextInputBox shootTopRightBox;
	TextInputBox shootRightBox;
	/// <summary>
	/// leftBox and rightBox sit side by side at y 368, while fastLeftBox and fastRightBox share x
	/// 187, with fastRightBox above.
	/// </summary>
	TextInputBox leftBox;
	TextInputBox rightBox;
	TextInputBox fastLeftBox;
	TextInputBox fastRightBox;

	/// <summary>
	/// False until the first Update that reaches the mouse handling. That one frame runs the focus
	/// pass with a made-up released mouse at (0,0).
	/// </summary>
	bool mouseInitialized;
	bool isCoveredOrInactive;
	
	public override void Initialize()
	{
		base.Initialize();
	}
	
	/// <summary>
	/// Builds all nine boxes with the same texture and font, scale 0.65 and black text, and fills
	/// each one with its current binding. The five shooting boxes are left aligned in a column at x
	/// 50, y 20 to 260 in steps of 60. The four movement boxes are given no alignment here.
	/// </summary>
	public override void LoadContent()
	{
		var texture = Bootstrap.LoadContent<Texture2D>( ScreenManager.ContentManager, StringTable.Get( 351364486 ) );
		var font = ScreenManager.SpriteFonts.textFont;

		shootLeftBox = new TextInputBox( ScreenManager.Game, texture, font );
		shootLeftBox.setPosition( new Vector2( 50, 20 ) );

		shootLeftBox.setTextColor( Color.Black );
		shootLeftBox.setScale( new Vector2( 0.65f ) );
		shootLeftBox.setAlignment( Alignments.TextAlignment.Left );
		// A key's display text is its Keys enum name with one StringTable substring removed. The
		// same expression is repeated for every box here and at the end of Update, so a change to
		// the format has to be made in all eighteen places.
		shootLeftBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyShootLeft.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		shootLeftBox.SetPlaceholderText( string.Empty );

		shootLeftBox.Initialize();

		shootTopLeftBox = new TextInputBox( ScreenManager.Game, texture, font );
		shootTopLeftBox.setPosition( new Vector2( 50, 80 ) );

		shootTopLeftBox.setTextColor( Color.Black );
		shootTopLeftBox.setScale( new Vector2( 0.65f ) );
		shootTopLeftBox.setAlignment( Alignments.TextAlignment.Left );
		shootTopLeftBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyShootTopLeft.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		shootTopLeftBox.SetPlaceholderText( string.Empty );

		shootTopLeftBox.Initialize();

		shootUpBox = new TextInputBox( ScreenManager.Game, texture, font );
		shootUpBox.setPosition( new Vector2( 50, 140 ) );

		shootUpBox.setTextColor( Color.Black );
		shootUpBox.setScale( new Vector2( 0.65f ) );
		shootUpBox.setAlignment( Alignments.TextAlignment.Left );
		shootUpBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyShootUp.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		shootUpBox.SetPlaceholderText( string.Empty );

		shootUpBox.Initialize();

		shootTopRightBox = new TextInputBox( ScreenManager.Game, texture, font );
		shootTopRightBox.setPosition( new Vector2( 50, 200 ) );

		shootTopRightBox.setTextColor( Color.Black );
		shootTopRightBox.setScale( new Vector2( 0.65f ) );
		shootTopRightBox.setAlignment( Alignments.TextAlignment.Left );
		shootTopRightBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyShootTopRight.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		shootTopRightBox.SetPlaceholderText( string.Empty );

		shootTopRightBox.Initialize();

		shootRightBox = new TextInputBox( ScreenManager.Game, texture, font );
		shootRightBox.setPosition( new Vector2( 50, 260 ) );

		shootRightBox.setTextColor( Color.Black );
		shootRightBox.setScale( new Vector2( 0.65f ) );
		shootRightBox.setAlignment( Alignments.TextAlignment.Left );
		shootRightBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyShootRight.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		shootRightBox.SetPlaceholderText( string.Empty );

		shootRightBox.Initialize();

		rightBox = new TextInputBox( ScreenManager.Game, texture, font );
		rightBox.setPosition( new Vector2( 166, 368 ) );

		rightBox.setTextColor( Color.Black );
		rightBox.setScale( new Vector2( 0.65f ) );
		rightBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyRight.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		rightBox.SetPlaceholderText( string.Empty );

		rightBox.Initialize();

		leftBox = new TextInputBox( ScreenManager.Game, texture, font );
		leftBox.setPosition( new Vector2( 43, 368 ) );

		leftBox.setTextColor( Color.Black );
		leftBox.setScale( new Vector2( 0.65f ) );
		leftBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyLeft.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		leftBox.SetPlaceholderText( string.Empty );

		leftBox.Initialize();

		fastLeftBox = new TextInputBox( ScreenManager.Game, texture, font );
		fastLeftBox.setPosition( new Vector2( 187, 231 ) );

		fastLeftBox.setTextColor( Color.Black );
		fastLeftBox.setScale( new Vector2( 0.65f ) );
		fastLeftBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyFastLeft.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		fastLeftBox.SetPlaceholderText( string.Empty );

		fastLeftBox.Initialize();

		fastRightBox = new TextInputBox( ScreenManager.Game, texture, font );
		fastRightBox.setPosition( new Vector2( 187, 111 ) );

		fastRightBox.setTextColor( Color.Black );
		fastRightBox.setScale( new Vector2( 0.65f ) );
		fastRightBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyFastRight.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		fastRightBox.SetPlaceholderText( string.Empty );

		fastRightBox.Initialize();

		backgroundTexture = Bootstrap.LoadContent<Texture2D>( ScreenManager.ContentManager, StringTable.Get ( 351356914 ) );

		background = new Sprite();
		// This Sprite is the backdrop that Draw paints first, behind everything else.
		background.Load( ScreenManager.ContentManager, StringTable.Get ( 351356831 ) );

		shooterTexture = Bootstrap.LoadContent<Texture2D>( ScreenManager.ContentManager, StringTable.Get ( 351364514 ) );
		noseTexture = Bootstrap.LoadContent<Texture2D>( ScreenManager.ContentManager, StringTable.Get ( 351364416 ) );
		arrowTexture = Bootstrap.LoadContent<Texture2D>( ScreenManager.ContentManager, StringTable.Get ( 351364479 ) );

		doneButton = new ClickableSprite();
		// Each button gets a position and two texture paths through LoadHoverTexturePath. Done
		// sits at x 200 and Back at x 76, both at y 429.
		doneButton.LoadHoverTexturePath( ScreenManager.ContentManager, new Vector2( 200, 429 ), StringTable.Get ( 351356852 ), StringTable.Get ( 351356737 ) );

		backButton = new ClickableSprite();
		backButton.LoadHoverTexturePath( ScreenManager.ContentManager, new Vector2( 76, 429 ), StringTable.Get ( 351361854 ), StringTable.Get ( 351361736 ) );

		// base.LoadContent runs only after every box, texture and button is created, and the log
		// line is written last.
		base.LoadContent();
		Logger.GetInstance().WriteLine( StringTable.Get ( 351364354 ) );
	}

	public override void UnloadContent()
	{

	}

	/// <summary>
	/// Runs the buttons first, so a click can leave the screen this frame, then the mouse focus
	/// pass, key capture, box updates and the text refresh. The incoming flags are stored in
	/// isCoveredOrInactive, and base.Update always receives false for both.
	/// </summary>
	public override void Update( GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen )
	{
		isCoveredOrInactive = otherScreenHasFocus || coveredByOtherScreen;

		doneButton.UpdateState();
		backButton.UpdateState();

		// Done saves the settings and opens MainMenuScreen, adding the new screen before removing
		// this one. Execution carries on after the removal, so the rest of this Update still runs.
		if ( doneButton.ConsumeClick() )
		{
			Bootstrap.SaveSettings();
			ScreenManager.AddScreen( new MainMenuScreen() );
			ScreenManager.RemoveScreen( this );
		}

		// Back saves and returns to OptionsScreen. Captured keys are already in Settings.Default
		// by this point, so both buttons keep the changes.
		if ( backButton.ConsumeClick() )
		{
			Bootstrap.SaveSettings();
			ScreenManager.AddScreen( new OptionsScreen() );
			ScreenManager.RemoveScreen( this );
		}

		// leftBox is assigned in LoadContent, so while it is null no box input is handled and
		// base.Update is not reached either.
		if ( leftBox == null )
		{
			return;
		}

		mouseState = Mouse.GetState();

		// The focus pass runs on every frame the left button is held, not only on the press, and
		// once on the first frame whatever the mouse is doing.
		if ( ( mouseState.LeftButton == ButtonState.Pressed ) || ( !mouseInitialized ) )
		{
			// On the very first pass the real reading is replaced by a state at (0,0) with every
			// button released, so the click point checked against the boxes is (0,0), not the
			// cursor.
			if ( !mouseInitialized )
			{
				mouseInitialized = true;
				mouseState = new MouseState( 0, 0, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released );
			}

			// ReleaseInput runs on all nine boxes before any HandleClick, so no release in this
			// pass can undo a HandleClick made in the same pass.
			shootLeftBox.ReleaseInput();
			shootRightBox.ReleaseInput();
			shootTopLeftBox.ReleaseInput();
			shootTopRightBox.ReleaseInput();
			shootUpBox.ReleaseInput();
			leftBox.ReleaseInput();
			fastLeftBox.ReleaseInput();
			fastRightBox.ReleaseInput();
			rightBox.ReleaseInput();

			// A box is offered the click only if IsFocused reports it unfocused after the
			// releases; a box still focused here is left alone.
			if ( shootLeftBox.IsFocused() == false )
			{
				shootLeftBox.HandleClick( new Point( mouseState.X, mouseState.Y ) );
			}

			if ( shootRightBox.IsFocused() == false )
			{
				shootRightBox.HandleClick( new Point( mouseState.X, mouseState.Y ) );
			}

			if ( shootTopLeftBox.IsFocused() == false )
			{
				shootTopLeftBox.HandleClick( new Point( mouseState.X, mouseState.Y ) );
			}

			if ( shootTopRightBox.IsFocused() == false )
			{
				shootTopRightBox.HandleClick( new Point( mouseState.X, mouseState.Y ) );
			}

			if ( shootUpBox.IsFocused() == false )
			{
				shootUpBox.HandleClick( new Point( mouseState.X, mouseState.Y ) );
			}

			if ( leftBox.IsFocused() == false )
			{
				leftBox.HandleClick( new Point( mouseState.X, mouseState.Y ) );
			}

			if ( rightBox.IsFocused() == false )
			{
				rightBox.HandleClick( new Point( mouseState.X, mouseState.Y ) );
			}

			if ( fastLeftBox.IsFocused() == false )
			{
				fastLeftBox.HandleClick( new Point( mouseState.X, mouseState.Y ) );
			}

			if ( fastRightBox.IsFocused() == false )
			{
				fastRightBox.HandleClick( new Point( mouseState.X, mouseState.Y ) );
			}
		}

		KeyboardState keyboardState = Keyboard.GetState();
		// GetPressedKeys lists every held key, but only element 0 is used. When several keys are
		// held, which one comes first is decided by the keyboard state.
		Keys[] pressedKeys = keyboardState.GetPressedKeys();

		if ( pressedKeys != null && pressedKeys.Length > 0 )
		{
			// If the first pressed key is Escape, Enter or LeftWindows, the rest of Update is
			// skipped for this frame: no binding change, no box Update, no text refresh, no
			// UpdateMousePosition and no base.Update. None of these three keys can become a
			// binding.
			if ( pressedKeys[ 0 ] == Keys.Escape )
			{
				return;
			}

			if ( pressedKeys[ 0 ] == Keys.Enter )
			{
				return;
			}

			if ( pressedKeys[ 0 ] == Keys.LeftWindows )
			{
				return;
			}

			if ( pressedKeys != null && pressedKeys.Length > 0 )
			{
				// Every focused box takes the key, so if several report focus they all get the
				// same binding. The write repeats on each frame the key is held. A key already
				// used by another action is accepted as it is, so two actions can share a key.
				if ( shootLeftBox.IsFocused() )
				{
					Doodle_Jump_PC.Properties.Settings.Default.keyShootLeft = pressedKeys[ 0 ];
				}

				if ( shootRightBox.IsFocused() )
				{
					Doodle_Jump_PC.Properties.Settings.Default.keyShootRight = pressedKeys[ 0 ];
				}

				if ( shootUpBox.IsFocused() )
				{
					Doodle_Jump_PC.Properties.Settings.Default.keyShootUp = pressedKeys[ 0 ];
				}

				if ( shootTopLeftBox.IsFocused() )
				{
					Doodle_Jump_PC.Properties.Settings.Default.keyShootTopLeft = pressedKeys[ 0 ];
				}

				if ( shootTopRightBox.IsFocused() )
				{
					Doodle_Jump_PC.Properties.Settings.Default.keyShootTopRight = pressedKeys[ 0 ];
				}

				if ( fastLeftBox.IsFocused() )
				{
					Doodle_Jump_PC.Properties.Settings.Default.keyFastLeft = pressedKeys[ 0 ];
				}

				if ( fastRightBox.IsFocused() )
				{
					Doodle_Jump_PC.Properties.Settings.Default.keyFastRight = pressedKeys[ 0 ];
				}

				if ( leftBox.IsFocused() )
				{
					Doodle_Jump_PC.Properties.Settings.Default.keyLeft = pressedKeys[ 0 ];
				}

				if ( rightBox.IsFocused() )
				{
					Doodle_Jump_PC.Properties.Settings.Default.keyRight = pressedKeys[ 0 ];
				}
			}
		}

		leftBox.Update( gameTime );
		fastLeftBox.Update( gameTime );
		fastRightBox.Update( gameTime );
		rightBox.Update( gameTime );
		shootLeftBox.Update( gameTime );
		shootRightBox.Update( gameTime );
		shootTopLeftBox.Update( gameTime );
		shootTopRightBox.Update( gameTime );
		shootUpBox.Update( gameTime );

		// the labels always show the bindings, whatever the focused box took as typed text
		shootLeftBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyShootLeft.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		shootRightBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyShootRight.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		shootTopLeftBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyShootTopLeft.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		shootTopRightBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyShootTopRight.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		shootUpBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyShootUp.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		leftBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyLeft.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		fastLeftBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyFastLeft.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		fastRightBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyFastRight.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );
		rightBox.setText( Doodle_Jump_PC.Properties.Settings.Default.keyRight.ToString ().Replace ( StringTable.Get ( 351364524 ), string.Empty ) );

		// Reads the mouse a second time, so mouseState ends the frame holding the current reading.
		UpdateMousePosition();

		base.Update( gameTime, false, false );
	}

	/// <summary>
	/// Paints everything in one sprite batch: the background, the nine boxes, then the icons,
	/// buttons and title. It then fades the back buffer by the transition. Each icon is red while
	/// its box IsFocused and white otherwise.
	/// </summary>
	public override void Draw( GameTime gameTime )
	{
		ScreenManager.GraphicsDevice.Clear( Color.White );

		ScreenManager.SpriteBatch.Begin( SpriteBlendMode.AlphaBlend );

		background.Draw( ScreenManager.SpriteBatch );

		// Each box is handed the screen's SpriteBatch just before drawing, so it draws into the
		// batch already begun above.
		shootLeftBox.setSpriteBatch( ScreenManager.SpriteBatch );
		shootLeftBox.Draw( gameTime );

		shootTopLeftBox.setSpriteBatch( ScreenManager.SpriteBatch );
		shootTopLeftBox.Draw( gameTime );

		shootUpBox.setSpriteBatch( ScreenManager.SpriteBatch );
		shootUpBox.Draw( gameTime );

		shootTopRightBox.setSpriteBatch( ScreenManager.SpriteBatch );
		shootTopRightBox.Draw( gameTime );

		shootRightBox.setSpriteBatch( ScreenManager.SpriteBatch );
		shootRightBox.Draw( gameTime );

		leftBox.setSpriteBatch( ScreenManager.SpriteBatch );
		leftBox.Draw( gameTime );

		fastLeftBox.setSpriteBatch( ScreenManager.SpriteBatch );
		fastLeftBox.Draw( gameTime );

		fastRightBox.setSpriteBatch( ScreenManager.SpriteBatch );
		fastRightBox.Draw( gameTime );

		rightBox.setSpriteBatch( ScreenManager.SpriteBatch );
		rightBox.Draw( gameTime );

		Color normalColor = Color.White;
		Color focusedColor = Color.Red;

		Color shooterColor;
		// Shooter icons sit at x 30, each 10 pixels below its box's y. The icons are at y 30, 90,
		// 150, 210 and 270, for boxes at 20, 80, 140, 200 and 260.
		Vector2 shooterPosition = new Vector2(30, 30);

		if( shootLeftBox.IsFocused() )
		{
			shooterColor = focusedColor;
		}
		else
		{
			shooterColor = normalColor;
		}

		// Nose rotations are in radians: -0.6981317 is -40 degrees. They step by 20 degrees per
		// row, through 0 for shootUpBox, to +40 for shootRightBox.
		var noseRotation = -0.69813170f;

		// The body is drawn with its origin at the texture centre, so shooterPosition is its
		// centre. Width / 2 is integer division, so a width of 31 gives an origin of 15.
		ScreenManager.SpriteBatch.Draw( shooterTexture, shooterPosition, null, shooterColor, 0.0f, new Vector2( shooterTexture.Width / 2, shooterTexture.Height / 2 ), 1.0f,SpriteEffects.None,
			0.0f );

		// The nose is drawn into a destination rectangle whose top-left is the shooter position
		// moved down 1 pixel. Because the origin is the texture centre, that point becomes the
		// nose's centre, and the nose rotates about it.
		ScreenManager.SpriteBatch.Draw( noseTexture, new Rectangle( ( int )shooterPosition.X, ( ( int )shooterPosition.Y ) + 1, noseTexture.Width, noseTexture.Height ), null, shooterColor, noseRotation, new Vector2( noseTexture.Width / 2, noseTexture.Height / 2 ),
			SpriteEffects.None, 0.0f );

		if( shootTopLeftBox.IsFocused() )
		{
			shooterColor = focusedColor;
		}
		else
		{
			shooterColor = normalColor;
		}

		shooterPosition = new Vector2(30, 90);
		// -0.34906585 radians is -20 degrees, the second row's tilt.
		noseRotation = -0.34906585f;

		ScreenManager.SpriteBatch.Draw( shooterTexture, shooterPosition, null, shooterColor, 0.0f, new Vector2( shooterTexture.Width / 2, shooterTexture.Height / 2 ), 1.0f,SpriteEffects.None,
			0.0f );

		ScreenManager.SpriteBatch.Draw( noseTexture, new Rectangle( ( int )shooterPosition.X, ( ( int )shooterPosition.Y ) + 1, noseTexture.Width, noseTexture.Height ), null, shooterColor, noseRotation, new Vector2( noseTexture.Width / 2, noseTexture.Height / 2 ),
			SpriteEffects.None, 0.0f );

		if( shootUpBox.IsFocused() )
		{
			shooterColor = focusedColor;
		}
		else
		{
			shooterColor = normalColor;
		}

		shooterPosition = new Vector2(30, 150);
		noseRotation = 0.0f;

		ScreenManager.SpriteBatch.Draw( shooterTexture, shooterPosition, null, shooterColor, 0.0f, new Vector2( shooterTexture.Width / 2, shooterTexture.Height / 2 ), 1.0f,SpriteEffects.None,
			0.0f );

		ScreenManager.SpriteBatch.Draw( noseTexture, new Rectangle( ( int )shooterPosition.X, ( ( int )shooterPosition.Y ) + 1, noseTexture.Width, noseTexture.Height ), null, shooterColor, noseRotation, new Vector2( noseTexture.Width / 2, noseTexture.Height / 2 ),
			SpriteEffects.None, 0.0f );

		if( shootTopRightBox.IsFocused() )
		{
			shooterColor = focusedColor;
		}
		else
		{
			shooterColor = normalColor;
		}

		shooterPosition = new Vector2(30, 210);
		// +20 degrees; the bottom row below uses +40.
		noseRotation = 0.34906584f;

		ScreenManager.SpriteBatch.Draw( shooterTexture, shooterPosition, null, shooterColor, 0.0f, new Vector2( shooterTexture.Width / 2, shooterTexture.Height / 2 ), 1.0f,SpriteEffects.None,
			0.0f );

		ScreenManager.SpriteBatch.Draw( noseTexture, new Rectangle( ( int )shooterPosition.X, ( ( int )shooterPosition.Y ) + 1, noseTexture.Width, noseTexture.Height ), null, shooterColor, noseRotation, new Vector2( noseTexture.Width / 2, noseTexture.Height / 2 ),
			SpriteEffects.None, 0.0f );

		if( shootRightBox.IsFocused() )
		{
			shooterColor = focusedColor;
		}
		else
		{
			shooterColor = normalColor;
		}

		shooterPosition = new Vector2(30, 270);
		noseRotation = 0.69813170f;

		ScreenManager.SpriteBatch.Draw( shooterTexture, shooterPosition, null, shooterColor, 0.0f, new Vector2( shooterTexture.Width / 2, shooterTexture.Height / 2 ), 1.0f,SpriteEffects.None,
			0.0f );

		ScreenManager.SpriteBatch.Draw( noseTexture, new Rectangle( ( int )shooterPosition.X, ( ( int )shooterPosition.Y ) + 1, noseTexture.Width, noseTexture.Height ), null, shooterColor, noseRotation, new Vector2( noseTexture.Width / 2, noseTexture.Height / 2 ),
			SpriteEffects.None, 0.0f );

		// Arrow icons use the same red-or-white rule. The fast arrows keep the colour's RGB but
		// set their own alpha.
		Color arrowColor;

		if( fastRightBox.IsFocused() )
		{
			arrowColor = focusedColor;
		}
		else
		{
			arrowColor = normalColor;
		}

		// Four copies of the arrow, 5 pixels apart from x 197 to 212 at y 37, with alpha 25, 50,
		// 100 and 255. The solid copy leads on the right and the faint ones trail behind it.
		ScreenManager.SpriteBatch.Draw( arrowTexture, new Vector2( 197, 37 ), null, new Color( arrowColor.R, arrowColor.G, arrowColor.B, 25 ), 0.0f, Vector2.Zero, 1f,SpriteEffects.None, 0.0f );
		ScreenManager.SpriteBatch.Draw( arrowTexture, new Vector2( 202, 37 ), null, new Color( arrowColor.R, arrowColor.G, arrowColor.B, 50 ), 0.0f, Vector2.Zero, 1f,SpriteEffects.None, 0.0f );
		ScreenManager.SpriteBatch.Draw( arrowTexture, new Vector2( 207, 37 ), null, new Color( arrowColor.R, arrowColor.G, arrowColor.B, 100 ), 0.0f, Vector2.Zero, 1f,SpriteEffects.None, 0.0f );
		ScreenManager.SpriteBatch.Draw( arrowTexture, new Vector2( 212, 37 ), null, new Color( arrowColor.R, arrowColor.G, arrowColor.B, 255 ), 0.0f, Vector2.Zero, 1f,SpriteEffects.None, 0.0f );

		if( fastLeftBox.IsFocused() )
		{
			arrowColor = focusedColor;
		}
		else
		{
			arrowColor = normalColor;
		}

		// The same trail mirrored: FlipHorizontally turns the arrow around, and the copies run
		// from x 227 down to 212 at y 157. The solid copy at 212 leads to the left.
		ScreenManager.SpriteBatch.Draw( arrowTexture, new Vector2( 227, 157 ), null, new Color( arrowColor.R, arrowColor.G, arrowColor.B, 25 ), 0.0f, Vector2.Zero, 1f,SpriteEffects.FlipHorizontally, 0.0f );
		ScreenManager.SpriteBatch.Draw( arrowTexture, new Vector2( 222, 157 ), null, new Color( arrowColor.R, arrowColor.G, arrowColor.B, 50 ), 0.0f, Vector2.Zero, 1f,SpriteEffects.FlipHorizontally, 0.0f );
		ScreenManager.SpriteBatch.Draw( arrowTexture, new Vector2( 217, 157 ), null, new Color( arrowColor.R, arrowColor.G, arrowColor.B, 100 ), 0.0f, Vector2.Zero, 1f,SpriteEffects.FlipHorizontally, 0.0f );
		ScreenManager.SpriteBatch.Draw( arrowTexture, new Vector2( 212, 157 ), null, new Color( arrowColor.R, arrowColor.G, arrowColor.B, 255 ), 0.0f, Vector2.Zero, 1f,SpriteEffects.FlipHorizontally, 0.0f );

		if( rightBox.IsFocused() )
		{
			arrowColor = focusedColor;
		}
		else
		{
			arrowColor = normalColor;
		}

		// The plain movement keys get a single fully opaque arrow at y 302. The right arrow is at
		// x 188, and the left arrow, flipped, is at x 69.
		ScreenManager.SpriteBatch.Draw( arrowTexture, new Vector2( 188, 302 ), null, arrowColor, 0.0f, Vector2.Zero, 1f,SpriteEffects.None, 0.0f );

		if( leftBox.IsFocused() )
		{
			arrowColor = focusedColor;
		}
		else
		{
			arrowColor = normalColor;
		}

		ScreenManager.SpriteBatch.Draw( arrowTexture, new Vector2( 69, 302 ), null, arrowColor, 0.0f, Vector2.Zero, 1f,SpriteEffects.FlipHorizontally, 0.0f );

		doneButton.Draw( ScreenManager.SpriteBatch );
		backButton.Draw( ScreenManager.SpriteBatch );

		// The title text from StringTable is drawn with the Arial font at (165, 0) at half scale.
		ScreenManager.SpriteBatch.DrawString( ScreenManager.SpriteFonts.Arial, StringTable.Get ( 351364394 ), new Vector2( 165f, 0 ), Color.Black, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f );

		// The batch is ended before the fade, so the fade is applied over everything drawn above.
		ScreenManager.SpriteBatch.End();

		if ( TransitionAlpha <= 255 )
		{
			// The fade amount is 255 - TransitionAlpha. A screen fully transitioned in at 255 gets
			// 0 fade, and at 55 it gets 200.
			ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
		}

		base.Draw(gameTime);
	}

	/// <summary>
	/// Refreshes mouseState and copies its X and Y into mousePosition. Update calls it at the end
	/// of each frame that is not cut short by the guards above.
	/// </summary>
	void UpdateMousePosition()
	{
		mouseState = Mouse.GetState();
		mousePosition.X = mouseState.X;
		mousePosition.Y = mouseState.Y;
	}
}
