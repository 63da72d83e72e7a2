/*
 * Shows a statistics screen with three main tabs: a list of stored score entries, a list of
 * lifetime figures read from saved settings, and an online view. The online view has three
 * sub-tabs, and each one fills its own list from a background FetchOnline call. LoadContent builds
 * every panel and creates the three fetch threads without starting them. Update starts each thread
 * the first time its sub-tab is clicked, handles tab and arrow buttons, clamps the scroll to the
 * active list, and moves a camera so the list scrolls. Fetch threads, Update and Draw all lock the
 * list they touch, and Draw shows a loading banner while any thread runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DemoBaseXNA.ScreenSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public sealed class StatsScreen : GameScreen
{
	/// <summary>
	/// Each thread fills one online list. A Thread can be started only once, so the flags below
	/// ensure each start happens on its sub-tab's first click only.
	/// </summary>
	Thread allTimeThread, monthThread, todayThread;
	bool todayStarted = false, monthStarted = false, allTimeStarted = false;
	ScoreStore scoreStore;

	Texture2D topBar;
	Vector2 mousePosition;

	MouseState mouseState;

	public static Camera Camera;
	Vector2 scrollPosition;

	ClickableSprite playButton;
	CheckBox personalButton, statsButton, onlineButton;
	ClickableSprite upButton, downButton;
	/// <summary>
	/// When set, the three online sub-tab buttons are updated and drawn.
	/// </summary>
	bool showTopBar;

	CheckBox allTimeButton;
	CheckBox monthButton;
	CheckBox todayButton;
	/// <summary>
	/// activeList is the panel that is drawn, locked and used for scroll limits; it always refers
	/// to one of the five panels above.
	/// </summary>
	TextPanel statsList, personalList, todayList, monthList, allTimeList, activeList;
	Sprite gameLogo;

	/// <summary>
	/// Scroll position measured in rows. It may be fractional and is turned into pixels through the
	/// active list's RowHeight.
	/// </summary>
	float scrolledRows;

	Color screenColor = new Color( 211, 185, 155 );

	public StatsScreen()
	{
		this.TransitionOnTime = TimeSpan.FromSeconds( 0.75 );
	}

	public override void Initialize()
	{
		base.Initialize();
	}

	public override void LoadContent()
	{
		topBar = Bootstrap.LoadContent<Texture2D>( ScreenManager.ContentManager, "Sprites/base" );

		gameLogo = new Sprite();
		gameLogo.Load( ScreenManager.ContentManager, "Sprites/menulogo" );

		playButton = new ClickableSprite();
		playButton.LoadHoverTexturePath( ScreenManager.ContentManager, new Vector2( 179, 415 ), "Sprites/playbutton-down",
		                                 "Sprites/playbutton-up" );

		personalButton = new CheckBox();
		personalButton.LoadContent( ScreenManager.ContentManager, new Vector2( 69, 325 ), "Sprites/personalbutton-up", "Sprites/personalbutton-down",
		                            "Sprites/personalbutton-up" );

		statsButton = new CheckBox();
		// The three main tabs sit side by side at y = 325, each starting at the right edge of the
		// previous one.
		statsButton.LoadContent( ScreenManager.ContentManager, new Vector2( personalButton.HitBounds.Right, 325 ), "Sprites/monthbutton-up", "Sprites/monthbutton-down",
		                         "Sprites/monthbutton-up" );

		onlineButton = new CheckBox();
		onlineButton.LoadContent( ScreenManager.ContentManager, new Vector2( statsButton.HitBounds.Right, 325 ), "Sprites/todaybutton-up", "Sprites/todaybutton-down",
		                          "Sprites/todaybutton-up" );

		onlineButton.isSelected = false;

		// The personal tab starts selected to match activeList, which is set to personalList
		// further down.
		personalButton.isSelected = true;
		statsButton.isSelected = false;

		upButton = new ClickableSprite();
		upButton.LoadHoverTexturePath( ScreenManager.ContentManager, new Vector2( 20, 171 ), "Sprites/arrowup-up", "Sprites/arrowup-down" );
		downButton = new ClickableSprite();
		// The down arrow reuses the up-arrow textures; Draw flips it vertically.
		downButton.LoadHoverTexturePath( ScreenManager.ContentManager, new Vector2( 20, 215 ), "Sprites/arrowup-up", "Sprites/arrowup-down" );

		todayButton = new CheckBox();
		todayButton.LoadContent( ScreenManager.ContentManager, new Vector2( 50, 108 ), "Sprites/resetbutton-up", "Sprites/resetbutton-down" );
		monthButton = new CheckBox();
		monthButton.LoadContent( ScreenManager.ContentManager, new Vector2( todayButton.Bounds.Right + todayButton.Position.X,
		                         todayButton.Position.Y ), "Sprites/musicbutton-up", "Sprites/musicbutton-down" );
		allTimeButton = new CheckBox();
		allTimeButton.LoadContent( ScreenManager.ContentManager, new Vector2( monthButton.Bounds.Right + monthButton.Position.X,
		                           monthButton.Position.Y ), "Sprites/soundbutton-up", "Sprites/soundbutton-down" );

		scoreStore = new ScoreStore();
		// If the store has no entries, topEntry is null and the high score below shows 0.
		ScoreEntry topEntry = scoreStore.GetTopEntry();

		statsList = new TextPanel( ScreenManager.ContentManager, 0.5f, 270, 36 );
		personalList = new TextPanel( ScreenManager.ContentManager, 0.5f, 270, 36 );
		todayList = new TextPanel( ScreenManager.ContentManager, 0.5f, 270, 36 );
		monthList = new TextPanel( ScreenManager.ContentManager, 0.5f, 270, 36 );
		allTimeList = new TextPanel( ScreenManager.ContentManager, 0.5f, 270, 36 );

		// Stats are listed only once a game has been played, which also keeps both averages below
		// from dividing by zero.
		if ( Doodle_Jump_PC.Properties.Settings.Default.TimesPlayed > 0 ) {
			statsList.AddStat( "TIMESPLAYED: ", Doodle_Jump_PC.Properties.Settings.Default.TimesPlayed.ToString(), 15,
			 7f, ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "HIGH SCORE: ", ( topEntry != null ? topEntry.Score : 0 ).ToString(), 15, 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "LAST SCORE: ", Doodle_Jump_PC.Properties.Settings.Default.LastScore.ToString(), 15,
			 7f, ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "TOTALSCORE: ", Doodle_Jump_PC.Properties.Settings.Default.TotalScore.ToString( "D" ),
			 15,
			 7f, ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			// TotalScore is formatted with "D", so it is an integer type and the average
			// truncates: 1000 over 3 games shows 333.
			statsList.AddStat( "AVERAGE SCORE: ",
			 ( Doodle_Jump_PC.Properties.Settings.Default.TotalScore /
			  Doodle_Jump_PC.Properties.Settings.Default.TimesPlayed ).ToString( "D" ), 15, 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );

			statsList.AddStat( "TOTAL PLAYTIME: ", getTimeStampString( Doodle_Jump_PC.Properties.Settings.Default.PlayTime ), 15,
			 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );

			statsList.AddStat( "BIGGEST PLAYTIME: ", getTimeStampString( Doodle_Jump_PC.Properties.Settings.Default.LongestPlayTime ), 15,
			 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );

			statsList.AddStat( "LAST PLAYTIME: ", getTimeStampString( Doodle_Jump_PC.Properties.Settings.Default.LastPlayTime ), 15,
			 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );

			// Empty headings serve as blank spacer rows between groups.
			statsList.AddHeading( "", 15, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "MONSTERS SHOT: ", Doodle_Jump_PC.Properties.Settings.Default.MonstersShot.ToString( "D" ), 15,
			 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "MONSTERS JUMPED: ", Doodle_Jump_PC.Properties.Settings.Default.MonstersJumped.ToString( "D" ),
			 15,
			 7f, ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "UFO SHOT: ", Doodle_Jump_PC.Properties.Settings.Default.UFOShot.ToString( "D" ), 15,
			 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "UFO JUMPED: ", Doodle_Jump_PC.Properties.Settings.Default.UFOJumped.ToString( "D" ), 15,
			 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );

			statsList.AddHeading( "", 15, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "TOTAL JUMPS: ", Doodle_Jump_PC.Properties.Settings.Default.TotalJumps.ToString( "F0" ), 15,
			 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "MAX JUMP: ", Doodle_Jump_PC.Properties.Settings.Default.MaxJumps.ToString( "F0" ), 15, 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "LAST JUMP: ", Doodle_Jump_PC.Properties.Settings.Default.LastJumps.ToString( "F0" ), 15,
			 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			// TotalJumps is formatted with "F0", so this average is rounded to a whole number for
			// display rather than truncated.
			statsList.AddStat( "AVERAGE JUMP: ",
			 ( Doodle_Jump_PC.Properties.Settings.Default.TotalJumps /
			  Doodle_Jump_PC.Properties.Settings.Default.TimesPlayed ).ToString( "F0" ), 15, 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddHeading( "", 15, ScreenManager.SpriteFonts.Arial );

			statsList.AddStat( "SPRINGS HIT: ", Doodle_Jump_PC.Properties.Settings.Default.SpringsHit.ToString( "D" ), 15,
			 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "BOOTS USED: ", Doodle_Jump_PC.Properties.Settings.Default.SpringBootsUsed.ToString( "D" ), 15,
			 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "TRAMPOLINE USED: ", Doodle_Jump_PC.Properties.Settings.Default.TrampolineUsed.ToString( "D" ), 15,
			 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "JETPACK USED: ", Doodle_Jump_PC.Properties.Settings.Default.JetpackUsed.ToString( "D" ), 15,
			 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "HAT USED: ", Doodle_Jump_PC.Properties.Settings.Default.HatUsed.ToString( "D" ), 15, 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "ROCKET USED: ", Doodle_Jump_PC.Properties.Settings.Default.RocketUsed.ToString( "D" ), 15,
			 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );

			statsList.AddHeading( "", 15, ScreenManager.SpriteFonts.Arial );
			statsList.AddHeading( "", 7, ScreenManager.SpriteFonts.Arial );

			statsList.AddStat( "TIMES FALLEN: ", Doodle_Jump_PC.Properties.Settings.Default.TimesFallen.ToString( "D" ), 15, 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "TIMES KILLED: ", Doodle_Jump_PC.Properties.Settings.Default.TimesKilled.ToString( "D" ), 15, 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "TIMES UFO: ", Doodle_Jump_PC.Properties.Settings.Default.TimesUFO.ToString( "D" ), 15, 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
			statsList.AddStat( "TIMES HOLE: ", Doodle_Jump_PC.Properties.Settings.Default.TimesHole.ToString( "D" ), 15, 7f,
			 ScreenManager.SpriteFonts.Arial, ScreenManager.SpriteFonts.Arial );
		} else {
			// The placeholder plus five blanks make six rows, the count that Update's scroll clamp
			// treats as one full view, so there is nothing to scroll.
			statsList.AddHeading( "NO STATS LOGGED", 15, ScreenManager.SpriteFonts.Arial );
			for ( int i = 0; i < 5; i++ ) {
				statsList.AddHeading( "", 15, ScreenManager.SpriteFonts.Arial );
			}
		}

		if ( Doodle_Jump_PC.Properties.Settings.Default.TimesPlayed > 0 ) {
			List<ScoreEntry> topItems = scoreStore.GetTopEntries( 100, false );

			for ( int i = 0; i < topItems.Count; i++ ) {
				personalList.AddRow( topItems[ i ].Score.ToString(), topItems[ i ].Name, topItems[ i ].Date, ScreenManager.SpriteFonts.Arial );
			}
			// Short lists are padded with blank rows up to six.
			if ( personalList.CountRows() < 6 ) {
				for ( int j = personalList.CountRows(); j < 6; j++ ) {
					personalList.AddHeading( "", 15, ScreenManager.SpriteFonts.Arial );
				}
			}
		} else {
			personalList.AddHeading( "NO HIGHSCORE ITEMS", 15, ScreenManager.SpriteFonts.Arial );
			for ( int k = 0; k < 5; k++ ) {
				personalList.AddHeading( "", 15, ScreenManager.SpriteFonts.Arial );
			}
		}

		activeList = personalList;

		// The camera starts at the world origin with a top-left origin, and SnapTo places it there
		// immediately so the first frame is not offset.
		Camera = new Camera( ScreenManager.GraphicsDevice, new Vector2( 0, 0 ), 10f );
		Camera.TopLeftOrigin = true;
		scrollPosition = new Vector2( 0, 0 );
		Camera.SnapTo( scrollPosition );

		// Each fetch thread catches its own exceptions and passes them to Bootstrap.ShowException,
		// because an exception escaping a .NET thread would end the process.
		allTimeThread = new Thread( () => {
			try {
				getData( allTimeList, ScoreStore.Period.ALL );
			} catch ( Exception ex ) {
				Bootstrap.ShowException( ex );
			}
		} );
		Bootstrap.SetInvariantCulture( allTimeThread );
		allTimeThread.Priority = System.Threading.ThreadPriority.Lowest;
		// Background threads do not keep the process alive on exit, and lowest priority keeps the
		// fetches from competing with the game loop.
		allTimeThread.IsBackground = true;

		monthThread = new Thread( getMonthFunc );
		Bootstrap.SetInvariantCulture( monthThread );
		monthThread.Priority = System.Threading.ThreadPriority.Lowest;
		monthThread.IsBackground = true;

		todayThread = new Thread( GetTodayFunc );
		Bootstrap.SetInvariantCulture( todayThread );
		todayThread.Priority = System.Threading.ThreadPriority.Lowest;
		todayThread.IsBackground = true;

		base.LoadContent();
	}

	private void getMonthFunc()
	{
		try {
			getData( monthList, ScoreStore.Period.MONTH );
		} catch ( Exception ex ) {
			Bootstrap.ShowException( ex );
		}
	}
	private void GetTodayFunc()
	{
		try {
			getData( todayList, ScoreStore.Period.TODAY );
		} catch ( Exception ex ) {
			Bootstrap.ShowException( ex );
		}
	}

	private void getData( TextPanel list, ScoreStore.Period scope )
	{
		// The fetch runs outside the lock, so Update and Draw are not held up during the call.
		// Only appending to the list is locked.
		List<ScoreEntry> topItems100 = scoreStore.FetchOnline( 100, scope );

		lock ( list ) {
			// RowOffset 1 makes both CountRows and TextPanel.Draw reserve one empty row slot
			// before the first entry.
			list.RowOffset = 1;
			for ( int i = 0; i < topItems100.Count; i++ ) {
				list.AddRow( topItems100[ i ].Score.ToString(), topItems100[ i ].Name, topItems100[ i ].Date, ScreenManager.SpriteFonts.Arial );
			}
			// CountRows already includes RowOffset. With no entries, j runs from 1 to 5, so five
			// blank rows are added for six in total.
			if ( list.CountRows() < 6 ) {
				for ( int j = list.CountRows(); j < 6; j++ ) {
					list.AddHeading( "", 15, ScreenManager.SpriteFonts.Arial );
				}
			}
		}
	}

	/// <summary>
	/// Builds text such as "26h 0m 5s" for 1 day, 2 hours and 5 seconds, with days folded into
	/// hours. Once a larger unit is shown, every smaller one follows even when it is zero; 45
	/// seconds gives "45s". A span under one second yields no text.
	/// </summary>
	string getTimeStampString( TimeSpan time )
	{
		string timestamp = string.Empty;
		if ( time.Hours > 0 || time.Days > 0 ) {
			timestamp += ( time.Hours + ( time.Days * 24 ) ) + "h ";
		}
		if ( time.Minutes > 0 || timestamp.Length > 0 ) {
			timestamp += time.Minutes + "m ";
		}
		if ( time.Seconds > 0 || timestamp.Length > 0 ) {
			timestamp += time.Seconds + "s";
		}

		return timestamp;
	}

	public override void UnloadContent()
	{
	}

	public override void Update( GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen )
	{
		// The sub-tab buttons are placed through the camera so they scroll with the list, 9 pixels
		// above their anchors.
		todayButton.SetPosition( Camera.ToScreen( todayButton.anchor ) - new Vector2( 0, 9 ) );
		monthButton.SetPosition( Camera.ToScreen( monthButton.anchor ) - new Vector2( 0, 9 ) );
		allTimeButton.SetPosition( Camera.ToScreen( allTimeButton.anchor ) - new Vector2( 0, 9 ) );
		playButton.UpdateState();
		personalButton.Update();
		statsButton.Update();
		onlineButton.Update();
		upButton.UpdateState();
		downButton.UpdateState();

		if ( showTopBar ) {
			todayButton.Update();
			monthButton.Update();
			allTimeButton.Update();

			// Only one sub-tab is handled per frame. Its click is cleared so the same click is not
			// handled again on the next frame.
			if ( todayButton.IsClicked() ) {
				SelectTab( todayButton );
				todayButton.SetClicked( false );
				// Calling Start a second time on a Thread throws, so the flag limits each thread
				// to its first click.
				if ( !todayStarted ) {
					todayThread.Start();
				}
				todayStarted = true;
				scrolledRows = 0;
				activeList = todayList;
			} else if ( monthButton.IsClicked() ) {
				SelectTab( monthButton );
				monthButton.SetClicked( false );
				if ( !monthStarted ) {
					monthThread.Start();
				}
				monthStarted = true;
				scrolledRows = 0;
				activeList = monthList;
			} else if ( allTimeButton.IsClicked() ) {
				allTimeButton.SetClicked( false );
				SelectTab( allTimeButton );
				if ( !allTimeStarted ) {
					allTimeThread.Start();
				}
				allTimeStarted = true;
				scrolledRows = 0;
				activeList = allTimeList;
			}
		}

		// Settings are saved before the screen is swapped back to the main menu.
		if ( playButton.ConsumeClick() ) {
			Bootstrap.SaveSettings();
			ScreenManager.AddScreen( new MainMenuScreen() );
			ScreenManager.RemoveScreen( this );
		}

		if ( personalButton.IsClicked() ) {
			onlineButton.isSelected = false;
			personalButton.isSelected = true;
			statsButton.isSelected = false;
			showTopBar = false;
			scrolledRows = 0;
			activeList = personalList;
		}
		if ( statsButton.IsClicked() ) {
			onlineButton.isSelected = false;
			personalButton.isSelected = false;
			statsButton.isSelected = true;
			showTopBar = false;
			scrolledRows = 0;
			activeList = statsList;
		}
		// The online tab leaves activeList unchanged. It switches only when one of the sub-tab
		// branches above runs on a later frame, because they are checked only while showTopBar is
		// set.
		if ( onlineButton.IsClicked() ) {
			onlineButton.isSelected = true;
			personalButton.isSelected = false;
			statsButton.isSelected = false;
			todayButton.clickPending = true;
			showTopBar = true;
			scrolledRows = 0;
		}

		// Holding an arrow scrolls 0.1 row per frame, so ten frames move one row.
		if ( downButton.IsPressed ) {
			scrolledRows += .1f;
		}
		if ( upButton.IsPressed ) {
			scrolledRows -= .1f;
		}
		if ( scrolledRows < 0 ) {
			scrolledRows = 0;
		}

		// The list is locked because a fetch thread may be appending to it. The scroll maximum is
		// CountRows minus 6, so 20 rows allow up to 14 and keep the last six visible; lists with
		// fewer than six rows do not scroll.
		lock ( activeList ) {
			if ( activeList.CountRows() >= 6 ) {
				if ( scrolledRows > activeList.CountRows() - 6 ) {
					scrolledRows = activeList.CountRows() - 6;
				}
			} else {
				scrolledRows = 0;
			}
		}

		UpdateMousePosition();
		// The row offset becomes pixels: 2.5 rows with these panels' 36-pixel RowHeight gives a
		// camera target of 90.
		scrollPosition = new Vector2( 0, scrolledRows * activeList.RowHeight );
		Camera.Update( gameTime, scrollPosition );

		// The base update always receives false for both focus flags, whatever was passed in.
		base.Update( gameTime, false, false );
	}

	/// <summary>
	/// Makes the sub-tabs mutually exclusive by clearing all three before marking the chosen one.
	/// </summary>
	private void SelectTab( CheckBox tab )
	{
		allTimeButton.isSelected = false;
		monthButton.isSelected = false;
		todayButton.isSelected = false;
		tab.isSelected = true;
	}

	public override void Draw( GameTime gameTime )
	{
		ScreenManager.GraphicsDevice.Clear( screenColor );
		ScreenManager.SpriteBatch.Begin( SpriteBlendMode.AlphaBlend );

		// The list is anchored at world position (50, 108) and converted through the camera, so
		// scrolling the camera moves it up the screen.
		Vector2 listPosition = Camera.ToScreen( new Vector2( 50, 108 ) );

		lock ( activeList ) {
			activeList.Draw( ScreenManager.SpriteBatch, listPosition );
		}

		if ( showTopBar ) {
			todayButton.Draw( ScreenManager.SpriteBatch );
			monthButton.Draw( ScreenManager.SpriteBatch );
			allTimeButton.Draw( ScreenManager.SpriteBatch );
		}

		// IsAlive is false both before Start and after a thread finishes, so the banner shows only
		// while a fetch is actually running.
		if ( todayThread.IsAlive || monthThread.IsAlive || allTimeThread.IsAlive ) {
			ScreenManager.SpriteBatch.Draw( Bootstrap.LoadContent<Texture2D>( ScreenManager.ContentManager, "Sprites/bottombar" ), new Rectangle(
				0, 220, 320, 240 ), Color.LightGray );
			ScreenManager.SpriteBatch.DrawString( ScreenManager.SpriteFonts.textFont, "LOADING", new Vector2( 128, 174 ),
			 Color.Black, 0f,
			 Vector2.Zero, 0.75f, SpriteEffects.None, 1 );
		}

		gameLogo.Draw( ScreenManager.SpriteBatch );

		playButton.Draw( ScreenManager.SpriteBatch );

		personalButton.Draw( ScreenManager.SpriteBatch );
		statsButton.Draw( ScreenManager.SpriteBatch );
		onlineButton.Draw( ScreenManager.SpriteBatch );
		upButton.Draw( ScreenManager.SpriteBatch );
		downButton.DrawWithEffects( ScreenManager.SpriteBatch, SpriteEffects.FlipVertically );

		ScreenManager.SpriteBatch.End();

		if ( TransitionAlpha <= 255 ) {
			ScreenManager.FadeBackBufferToBlack( 255 - TransitionAlpha ); //Darken the background.
		}

		base.Draw( gameTime );
	}

	private void UpdateMousePosition()
	{
		mouseState = Mouse.GetState();
		mousePosition.X = mouseState.X;
		mousePosition.Y = mouseState.Y;
	}
}
