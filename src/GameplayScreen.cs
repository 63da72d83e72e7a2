/*
 * Runs one play session of a vertical jumping game as a screen. LoadContent filters the stored
 * scores, builds sprites, fixed-size pools of platforms, items and monsters, and the avatar. It
 * then starts a low-priority background thread that keeps spawning level chunks above the highest
 * point reached. Update reads input, moves the avatar and camera, and turns each pooled object on
 * or off by its screen position. Whenever the avatar climbs past the shift distance, ShiftWorld
 * moves the whole world down by that distance while holding a lock on Platforms, which the spawn
 * thread also takes. EndGame records statistics and creates the game-over screen, which Update and
 * Draw then drive alongside this one.
 */
using DemoBaseXNA.ScreenSystem;
using Doodle_Jump_PC;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Properties = Doodle_Jump_PC.Properties;

public sealed class GameplayScreen : GameScreen
{
	/// <summary>
	/// Set by the constructor to the newest session, so other code reaches the running screen
	/// without a reference; Update itself goes through it when killing the avatar.
	/// </summary>
	public static GameplayScreen Instance = null;

	/// <summary>
	/// Stays null until EndGame creates it; once set, Update and Draw forward their calls to it
	/// every frame.
	/// </summary>
	private MainMenuScreen2 gameOverScreen;

	public TimeSpan PlayTime = new TimeSpan();

	private ScoreStore scoreStore;

	/// <summary>
	/// Filled in LoadContent with at most one entry per hundred-point bucket, and read every frame
	/// to place score markers.
	/// </summary>
	private List<ScoreEntry> topScores = null;

	/// <summary>
	/// Loops for the whole session spawning chunks ahead of the player; it is aborted by EndGame or
	/// by the restart button.
	/// </summary>
	private Thread spawnThread = null;

	/// <summary>
	/// Built in LoadContent but started from Update only, at most once, when the height jumps more
	/// than 500 in one frame; when it finishes it sets cheatAlertShown, which makes Update call
	/// EndGame.
	/// </summary>
	private Thread alertThread = null;

	/// <summary>
	/// True while ShiftWorld moves the world; the spawn thread sleeps 200 ms per check instead of
	/// spawning while it is set.
	/// </summary>
	private bool isShifting = false;

	private CharacterAnimation itemNearbyLoop;

	private CharacterAnimation coinNearbyLoop;

	/// <summary>
	/// Level template most recently taken from Bootstrap.Levels; SpawnChunk lays out its platform,
	/// item and monster layers.
	/// </summary>
	private Level currentLevel = null;

	/// <summary>
	/// Becomes true after game over, once the avatar has fallen 960 units below the highest point;
	/// from then on the world stops updating and pooled objects are no longer drawn.
	/// </summary>
	public bool hasEnded = false;

	private Texture2D backgroundTexture = null;

	private Vector2 mousePosition;

	private MouseState previousMouse;

	private MouseState currentMouse;

	/// <summary>
	/// World point the camera follows; X stays at 160, the middle of the 320-wide screen, and only
	/// Y changes.
	/// </summary>
	private Vector2 cameraTarget = new Vector2(160f, 0f);

	public Doodler Avatar;

	public Hazard Rocket;

	public ChasingEnemy Jetpack;

	public PlayerSprite PropellerHat;

	public Puff Shield;

	public BouncePlatform SpringShoes;

	/// <summary>
	/// Null slots are skipped everywhere the array is walked.
	/// </summary>
	public Cannon[] Cannons = null;

	/// <summary>
	/// Pool of 60 slots filled round-robin by SpawnChunk; the next slot to fill is monsterIndex.
	/// </summary>
	public Platform2[] Monsters;

	/// <summary>
	/// Pool of 300 slots filled round-robin by SpawnChunk, also used as the lock object shared by
	/// the spawn thread and ShiftWorld.
	/// </summary>
	public Platform[] Platforms;

	/// <summary>
	/// Pool of 70 slots filled round-robin by SpawnChunk; Update nulls a slot once its item falls
	/// far below the screen.
	/// </summary>
	public Platform3[] Items;

	/// <summary>
	/// Each of these indexes names the slot the next spawned object overwrites and wraps to 0 at
	/// the array length.
	/// </summary>
	public short cannonIndex;

	private short platformIndex;

	private short itemIndex;

	private short monsterIndex;

	/// <summary>
	/// World Y of the top of the last spawned chunk. World Y falls as height rises, so it starts at
	/// 0, becomes more negative with every chunk, and grows by the shift distance on each world
	/// shift.
	/// </summary>
	private float spawnHeight;

	public static Rectangle ScreenBounds = new Rectangle(0, 0, 320, 480);

	/// <summary>
	/// Speed handed to the camera each frame; Update picks 4, 10 or 99 depending on the avatar
	/// state.
	/// </summary>
	public float scrollSpeed = 4f;

	public Camera CameraView;

	/// <summary>
	/// Static 320-by-3 body kept at the smallest Y the avatar has reached; the camera target, the
	/// score and the spawn-ahead distance are all measured from it.
	/// </summary>
	public Body highestPointBody;

	public static Random Rng = new Random();

	/// <summary>
	/// These paths join the application data folder with a StringTable suffix, one per level set.
	/// </summary>
	public static string EasyLevelsPath = string.Concat(Bootstrap.AppDataPath, StringTable.Get(351359454));

	public static string MediumLevelsPath = string.Concat(Bootstrap.AppDataPath, StringTable.Get(351359468));

	public static string CustomLevelsPath = string.Concat(Bootstrap.AppDataPath, StringTable.Get(351359481));

	public static string HardLevelsPath = string.Concat(Bootstrap.AppDataPath, StringTable.Get(351359365));

	/// <summary>
	/// Memo for ResolveAssetPath, keyed by theme texture path plus asset name.
	/// </summary>
	public static Dictionary<string, string> resolvedPathCache = new Dictionary<string, string>();

	private SlideMessage slideMessage;

	/// <summary>
	/// elapsedTime at the end of the last spawn burst; the spawn thread waits at least one more
	/// second before starting another.
	/// </summary>
	private double lastSpawnCheck = 0.0;

	private Sprite astroOverlay;

	private Sprite scoreMarkerSprite;

	private List<ScoreMarker> scoreMarkers;

	private Sprite pauseMenu;

	private Sprite shortBackground;

	private Sprite grassForeground;

	private RepeatingSprite moonSprite;

	private Sprite backgroundLayerA;

	private Sprite backgroundLayerB;

	private ClickableSprite resumeButton;

	private ClickableSprite pauseButton;

	private ClickableSprite restartButton;

	public bool isPaused = false;

	/// <summary>
	/// Seconds of unpaused play; the spawn thread reads it to delay its first burst until one
	/// second has passed.
	/// </summary>
	public float elapsedTime = 0f;

	private KeyboardState currentKeyboard;

	private KeyboardState previousKeyboard;

	private CloudField cloudField;

	public ProjectileManager bubbles;

	/// <summary>
	/// Countdown for the Water theme: it is reset to 3 seconds whenever it drops below zero, and
	/// sounds and bubbles are triggered from its last 0.8 seconds.
	/// </summary>
	public float waterTimer = 0f;

	/// <summary>
	/// Set when the height changes by more than 500 in one frame; EndGame passes it to the
	/// game-over screen.
	/// </summary>
	private bool suspiciousJump = false;

	public float jumpCount = 0f;

	public float lastJumpHeight = 0f;

	/// <summary>
	/// Score height, rebuilt each frame as the negated highest point Y plus shift count times shift
	/// distance, so world shifts do not change it.
	/// </summary>
	public float currentHeight = 0f;

	public float previousHeight = 0f;

	public float scrollDelta = 0f;

	/// <summary>
	/// cameraOffset is the screen position of the world origin; its change since previousOffset is
	/// the camera movement of this frame, which drives parallax and the game-over menu scroll.
	/// </summary>
	public Vector2 previousOffset;

	public Vector2 cameraOffset;

	/// <summary>
	/// Cursor-steering flags, set when the pointer wraps past a screen edge; while one is set,
	/// steering runs at speed 10 toward a point outside that edge.
	/// </summary>
	public bool mouseLeftEdge = false;

	public bool mouseRightEdge = false;

	public bool cheatAlertShown = false;

	private bool isGameOver = false;

	/// <summary>
	/// Keyed layers drawn before the playfield; values are Sprite or RepeatingSprite, so Draw
	/// checks the type of each one.
	/// </summary>
	private Dictionary<string, object> backLayers = new Dictionary<string, object>();

	/// <summary>
	/// Keyed layers drawn after the avatar, over the playfield.
	/// </summary>
	private Dictionary<string, object> frontLayers = new Dictionary<string, object>();

	public GameplayScreen()
	{
		// Publishes the shared physics simulator and this instance before anything else reads
		// them.
		Bootstrap.Physics = GameScreen.PhysicsSimulator;
		GameplayScreen.Instance = this;
		// The theme is only chosen here when it is already Ooga or Default; a player name equal to
		// a fixed string, compared in lower case, selects Ooga, and any other theme is left as it
		// was.
		if (Bootstrap.GetTheme() == Themes.Ooga || Bootstrap.GetTheme() == Themes.Default)
		{
			if (Properties.Settings.Default.Name.ToLower() == StringTable.Get(351356974))
			{
				Bootstrap.SetTheme(Themes.Ooga);
			}
			else
			{
				Bootstrap.SetTheme(Themes.Default);
			}
		}
		// Done before any chunk is spawned, because SpawnChunk draws every level from
		// Bootstrap.Levels through NextLevel.
		Bootstrap.Levels.Reset();
		base.TransitionOnTime = TimeSpan.FromSeconds(0.75);
		// Empties the physics simulator so that bodies from an earlier session do not collide with
		// this one.
		GameScreen.PhysicsSimulator.Clear();
		if (this.Avatar != null)
		{
			this.Avatar.PhysicsBody().Dispose();
			this.Avatar.CircleGeom().Dispose();
			this.Avatar.FootGeom().Dispose();
		}
		if (this.Rocket != null && this.Rocket.PhysicsBody != null)
		{
			this.Rocket.PhysicsBody.Dispose();
		}
		if (this.Jetpack != null && this.Jetpack.Body != null)
		{
			this.Jetpack.Body.Dispose();
		}
		if (this.PropellerHat != null && this.PropellerHat.PhysicsBody != null)
		{
			this.PropellerHat.PhysicsBody.Dispose();
		}
		if (this.SpringShoes != null && this.SpringShoes.Body != null)
		{
			this.SpringShoes.Body.Dispose();
		}
		if (this.Cannons != null)
		{
			for (int i = 0; i < this.Cannons.Length; i++)
			{
				if (this.Cannons[i] != null)
				{
					if (this.Cannons[i].GetBody() != null)
					{
						this.Cannons[i].GetBody().Dispose();
					}
					if (this.Cannons[i].GetGeom() != null)
					{
						this.Cannons[i].GetGeom().Dispose();
					}
				}
			}
		}
	}

	public bool IsGameOver()
	{
		return this.isGameOver;
	}

	public void SetGameOver(bool value)
	{
		this.isGameOver = value;
	}

	public override void Initialize()
	{
		// Once the avatar rises above world Y -30000, ShiftWorld moves everything down by 30000,
		// which keeps world coordinates within about that range however high the player climbs.
		Bootstrap.SetShiftDistance(30000);
		base.Initialize();
	}

	public override void LoadContent()
	{
		// Each Logger.CurrentStep assignment records which loading stage is running.
		Logger.CurrentStep = StringTable.Get(351356963);
		Bootstrap.Screens = base.ScreenManager;
		this.scoreStore = new ScoreStore();
		List<int> usedBuckets = new List<int>();
		List<ScoreEntry> duplicates = new List<ScoreEntry>();
		// Keeps only the first entry in each hundred-point bucket, since Score / 10 / 10 is
		// integer division by 100. For example, with 1250 followed by 1299, both fall in bucket
		// 12, so 1299 goes to duplicates and is removed.
		this.topScores = this.scoreStore.GetTopEntries(100, false);
		foreach (ScoreEntry entry in this.topScores)
		{
			if (usedBuckets.Contains(entry.Score / 10 / 10))
			{
				duplicates.Add(entry);
			}
			else
			{
				usedBuckets.Add(entry.Score / 10 / 10);
			}
		}
		this.scoreStore.SortEntries(duplicates);
		foreach (ScoreEntry duplicate in duplicates)
		{
			this.topScores.Remove(duplicate);
		}
		Logger.CurrentStep = StringTable.Get(351360969);
		// Resets the counters for a new session, and sets the shift count to zero so the score
		// starts from the height alone.
		this.cannonIndex = 0;
		this.elapsedTime = 0f;
		this.currentHeight = 0f;
		this.lastJumpHeight = 0f;
		this.jumpCount = 0f;
		Bootstrap.SetShiftCount(0);
		this.previousOffset = new Vector2(0f, 480f);
		// Target Y -240 puts the world origin at the bottom edge of the 480-high view.
		this.cameraTarget = new Vector2(160f, -240f);
		this.backgroundTexture = Bootstrap.LoadContent<Texture2D>(ScreenManager.ContentManager, StringTable.Get(351356914));
		Logger.CurrentStep = StringTable.Get(351361006);
		this.astroOverlay = new Sprite();
		this.slideMessage = new SlideMessage(ScreenManager.ContentManager);
		Bootstrap.MatchEvents.Clear();
		this.shortBackground = new Sprite();
		this.pauseMenu = new Sprite();
		this.grassForeground = new Sprite();
		this.moonSprite = new RepeatingSprite(AnimationMode.Scale, new Rectangle(0, 0, 320, 480));
		this.pauseButton = new ClickableSprite();
		this.pauseButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(289f, 8f), StringTable.Get(351361011), StringTable.Get(351360926));
		this.resumeButton = new ClickableSprite();
		this.resumeButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(159f, 372f), StringTable.Get(351360937), StringTable.Get(351360948));
		this.restartButton = new ClickableSprite();
		this.restartButton.LoadHoverTexturePath(ScreenManager.ContentManager, new Vector2(35f, 349f), StringTable.Get(351356852), StringTable.Get(351356737));
		Logger.CurrentStep = StringTable.Get(351360860);
		// Pool sizes: when a pool is full, SpawnChunk overwrites the oldest slot, releasing
		// whatever object was still in it.
		this.Platforms = new Platform[300];
		this.Cannons = new Cannon[10];
		this.Shield = new Puff(ScreenManager.ContentManager);
		this.Rocket = new Hazard(ScreenManager.ContentManager);
		this.Jetpack = new ChasingEnemy(ScreenManager.ContentManager);
		this.PropellerHat = new PlayerSprite(ScreenManager.ContentManager);
		this.SpringShoes = new BouncePlatform(ScreenManager.ContentManager);
		this.Items = new Platform3[70];
		this.Monsters = new Platform2[60];
		this.itemNearbyLoop = new CharacterAnimation(ScreenManager.ContentManager, StringTable.Get(351360873));
		this.coinNearbyLoop = new CharacterAnimation(ScreenManager.ContentManager, StringTable.Get(351360884));
		Logger.CurrentStep = StringTable.Get(351360771);
		this.scoreMarkers = new List<ScoreMarker>();
		this.scoreMarkerSprite = new Sprite();
		this.scoreMarkerSprite.Load(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath(StringTable.Get(351360815)));
		Logger.CurrentStep = StringTable.Get(351360828);
		// Spawns chunks on this thread until their top reaches at least 500 units above the
		// origin, so platforms exist before the avatar is placed and before the spawn thread
		// starts.
		while (-this.spawnHeight < 500f)
		{
			this.SpawnNextChunk();
		}
		Logger.CurrentStep = StringTable.Get(351360704);
		// Walks the run of leading platform slots whose Kind starts with a fixed prefix and takes
		// the last one. For example, if slots 0 to 3 match and slot 4 does not, the loop stops at
		// 4 and slot 3 is used; if slot 0 does not match, slot 0 is used.
		int startIndex = 0;
		while (startIndex < this.Platforms.Length)
		{
			if (this.Platforms[startIndex] != null && this.Platforms[startIndex].Kind.StartsWith(StringTable.Get(351360737)))
			{
				startIndex++;
			}
			else
			{
				break;
			}
		}
		startIndex = Math.Max(0, startIndex - 1);
		Platform startPlatform = this.Platforms[startIndex];
		Logger.CurrentStep = StringTable.Get(351360757);
		// Without a platform body the avatar starts at the origin; otherwise it starts 30 units
		// above the chosen platform.
		Vector2 startPosition = Vector2.Zero;
		if (startPlatform != null && startPlatform.Body != null)
		{
			startPosition = new Vector2(startPlatform.Body.Position.X, startPlatform.Body.Position.Y - 30f);
		}
		Logger.CurrentStep = StringTable.Get(351360658);
		this.Avatar = new Doodler(startPosition, ScreenManager.ContentManager);
		// Gives the avatar an upward impulse so the session opens with a jump.
		this.Avatar.PhysicsBody().ApplyImpulse(new Vector2(0f, -700f));
		Logger.CurrentStep = StringTable.Get(351360590);
		this.cameraTarget = new Vector2(160f, -240f);
		// Starts at the avatar position and is marked static so the simulator never moves it; only
		// Update and ShiftWorld change its position.
		this.highestPointBody = BodyFactory.Instance.CreateRectangleBody(320f, 3f, 1f);
		this.highestPointBody.Position = this.Avatar.PhysicsBody().Position;
		this.highestPointBody.IsStatic = true;
		this.CameraView = new Camera(base.ScreenManager.GraphicsDevice, this.cameraTarget, this.scrollSpeed);
		// Snapping puts the camera on its target at once instead of panning there on the first
		// frame.
		this.CameraView.SnapTo(this.cameraTarget);
		Logger.CurrentStep = StringTable.Get(351360594);
		this.pauseMenu.Load(ScreenManager.ContentManager, StringTable.Get(351360630));
		this.pauseMenu.Position = new Vector2(0f, 0f);
		this.shortBackground.Load(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath(StringTable.Get(351360540)));
		Logger.CurrentStep = string.Concat(StringTable.Get(351360531), Enum.GetName(typeof(Themes), Bootstrap.GetTheme()));
		// Builds the themed layers. Space and Water stack two copies of one texture that Update
		// leapfrogs; Jungle and Halloween put their pair into frontLayers, so it is drawn over the
		// playfield.
		switch (Bootstrap.GetTheme())
		{
			case Themes.Space:
			{
				this.backgroundLayerA = new Sprite();
				this.backgroundLayerA.Load(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath(StringTable.Get(351360457)));
				// Copy A starts at a random Y within one texture height and copy B at 0; Update
				// then keeps each copy directly above the other.
				this.backgroundLayerA.Position = new Vector2(0f, GameplayScreen.Rng.Next(0, this.backgroundLayerA.DrawBounds.Height));
				this.backgroundLayerB = new Sprite();
				this.backgroundLayerB.Load(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath(StringTable.Get(351360457)));
				this.backgroundLayerB.Position = new Vector2(0f, 0f);
				this.backLayers.Add(StringTable.Get(351360468), this.backgroundLayerA);
				this.backLayers.Add(StringTable.Get(351360511), this.backgroundLayerB);
				break;
			}
			case Themes.Water:
			{
				// Three bands are cut from one texture by row ranges 0-66, 69-121 and 123-197, and
				// each Tag sets the band's horizontal drift direction.
				RepeatingSprite waterTop = new RepeatingSprite(AnimationMode.None, new Rectangle(0, 0, 320, 480));
				waterTop.LoadTexture(ScreenManager.ContentManager, StringTable.Get(351360394));
				waterTop.SourceRect = new Rectangle(0, 0, waterTop.Texture.Width, 66);
				waterTop.Tag = 0;
				waterTop.Position = new Vector2(0f, -50f);
				this.backLayers.Add(StringTable.Get(351360427), waterTop);
				RepeatingSprite waterMiddle = new RepeatingSprite(AnimationMode.None, new Rectangle(0, 0, 320, 480));
				waterMiddle.LoadTexture(ScreenManager.ContentManager, StringTable.Get(351360394));
				waterMiddle.SourceRect = new Rectangle(0, 69, waterMiddle.Texture.Width, 52);
				waterMiddle.Tag = 1;
				waterMiddle.Position = new Vector2(0f, 125f);
				this.backLayers.Add(StringTable.Get(351360441), waterMiddle);
				RepeatingSprite waterBottom = new RepeatingSprite(AnimationMode.None, new Rectangle(0, 0, 320, 480));
				waterBottom.LoadTexture(ScreenManager.ContentManager, StringTable.Get(351360394));
				waterBottom.SourceRect = new Rectangle(0, 123, waterBottom.Texture.Width, 74);
				waterBottom.Tag = 0;
				waterBottom.Position = new Vector2(0f, 300f);
				this.backLayers.Add(StringTable.Get(351360327), waterBottom);
				Sprite wave = new Sprite();
				wave.Load(ScreenManager.ContentManager, StringTable.Get(351360341));
				wave.Position = new Vector2(0f, 35f);
				this.backLayers.Add(StringTable.Get(351360374), wave);
				Sprite bubble0 = new Sprite();
				Sprite bubble1 = new Sprite();
				Sprite bubble2 = new Sprite();
				Sprite bubble3 = new Sprite();
				Sprite bubble4 = new Sprite();
				bubble0.Load(ScreenManager.ContentManager, StringTable.Get(351360261));
				bubble1.Load(ScreenManager.ContentManager, StringTable.Get(351360303));
				bubble2.Load(ScreenManager.ContentManager, StringTable.Get(351360313));
				bubble3.Load(ScreenManager.ContentManager, StringTable.Get(351360195));
				bubble4.Load(ScreenManager.ContentManager, StringTable.Get(351360237));
				// Bubbles start at random X in [50, 270), because Next excludes its upper bound,
				// and at staggered heights from 0 to 550.
				bubble0.Position = new Vector2(GameplayScreen.Rng.Next(50, 270), 0f);
				bubble1.Position = new Vector2(GameplayScreen.Rng.Next(50, 270), 150f);
				bubble2.Position = new Vector2(GameplayScreen.Rng.Next(50, 270), 240f);
				bubble3.Position = new Vector2(GameplayScreen.Rng.Next(50, 270), 450f);
				bubble4.Position = new Vector2(GameplayScreen.Rng.Next(50, 270), 550f);
				this.backLayers.Add(StringTable.Get(351360247), bubble0);
				this.backLayers.Add(StringTable.Get(351360137), bubble1);
				this.backLayers.Add(StringTable.Get(351360155), bubble2);
				this.backLayers.Add(StringTable.Get(351360173), bubble3);
				this.backLayers.Add(StringTable.Get(351360191), bubble4);
				this.backgroundLayerA = new Sprite();
				this.backgroundLayerA.Load(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath(StringTable.Get(351360177)));
				this.backgroundLayerA.Position = new Vector2(0f, GameplayScreen.Rng.Next(0, this.backgroundLayerA.DrawBounds.Height));
				this.backgroundLayerB = new Sprite();
				this.backgroundLayerB.Load(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath(StringTable.Get(351360177)));
				this.backgroundLayerB.Position = new Vector2(0f, 0f);
				this.backLayers.Add(StringTable.Get(351360468), this.backgroundLayerA);
				this.backLayers.Add(StringTable.Get(351360511), this.backgroundLayerB);
				break;
			}
			case Themes.Jungle:
			{
				this.backgroundLayerA = new Sprite();
				this.backgroundLayerA.Load(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath(StringTable.Get(351360066)));
				this.backgroundLayerA.Position = Vector2.Zero;
				this.backgroundLayerB = new Sprite();
				this.backgroundLayerB.Load(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath(StringTable.Get(351360066)));
				this.backgroundLayerB.Position = Vector2.Zero;
				this.frontLayers.Add(StringTable.Get(351360468), this.backgroundLayerA);
				this.frontLayers.Add(StringTable.Get(351360511), this.backgroundLayerB);
				this.grassForeground.Load(ScreenManager.ContentManager, string.Concat(Bootstrap.ThemeTexturePath, StringTable.Get(351360108)));
				break;
			}
			case Themes.Halloween:
			{
				this.backgroundLayerA = new Sprite();
				this.backgroundLayerA.Load(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath(StringTable.Get(351360120)));
				this.backgroundLayerA.Position = Vector2.Zero;
				this.backgroundLayerB = new Sprite();
				this.backgroundLayerB.Load(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath(StringTable.Get(351360120)));
				this.backgroundLayerB.Position = Vector2.Zero;
				this.frontLayers.Add(StringTable.Get(351360468), this.backgroundLayerA);
				this.frontLayers.Add(StringTable.Get(351360511), this.backgroundLayerB);
				this.moonSprite.LoadTexture(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath(StringTable.Get(351360003)));
				this.grassForeground.Load(ScreenManager.ContentManager, string.Concat(Bootstrap.ThemeTexturePath, StringTable.Get(351360108)));
				break;
			}
			case Themes.Ghost:
			{
				this.moonSprite.LoadTexture(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath(StringTable.Get(351360003)));
				this.grassForeground.Load(ScreenManager.ContentManager, string.Concat(Bootstrap.ThemeTexturePath, StringTable.Get(351360108)));
				break;
			}
			case Themes.Snow:
			{
				this.grassForeground.Load(ScreenManager.ContentManager, string.Concat(Bootstrap.ThemeTexturePath, StringTable.Get(351360108)));
				break;
			}
		}
		Logger.CurrentStep = StringTable.Get(351360020);
		// Anchors the grass to the bottom of the 480-high screen; Draw renders it only when a
		// texture was loaded, which only the Jungle, Halloween, Ghost and Snow cases do.
		this.grassForeground.Position = new Vector2(0f, (float)(480 - this.grassForeground.DrawBounds.Height));
		this.astroOverlay.Load(ScreenManager.ContentManager, GameplayScreen.ResolveAssetPath(StringTable.Get(351360060)));
		this.astroOverlay.Position = new Vector2(0f, 0f);
		this.cloudField = new CloudField();
		this.cloudField.Initialize(ScreenManager.ContentManager);
		this.bubbles = new ProjectileManager(ScreenManager.ContentManager);
		Logger.CurrentStep = StringTable.Get(351359948);
		// Sends the base64 form of the stored cpuInfo, appended to a fixed string, through
		// Encoder.TryDownload and shows the reply in a message box, then raises cheatAlertShown
		// for Update to act on.
		this.alertThread = new Thread(() => {
			string encodedCpuInfo = ScoreStore.ToBase64(Properties.Settings.Default.cpuInfo);
			string reply = Encoder.TryDownload(string.Concat(StringTable.Get(351359496), encodedCpuInfo));
			System.Windows.Forms.MessageBox.Show(string.Concat(StringTable.Get(351359436), Environment.NewLine, reply));
			this.cheatAlertShown = true;
		});
		Bootstrap.SetInvariantCulture(this.alertThread);
		this.alertThread.Priority = ThreadPriority.Lowest;
		this.alertThread.IsBackground = true;
		// Every 100 ms, after the first second of play and at least one second after the last
		// burst, the thread checks whether the spawned top is within 1000 units above the highest
		// point. If so, it spawns until the top is 4000 units ahead. For example, with the highest
		// point at -2000 and spawnHeight at -2800 the gap is 800, so spawning runs until
		// spawnHeight passes -6000.
		this.spawnThread = new Thread(() => {
			int errorCount = 0;
			while (true)
			{
				try
				{
					if (this.elapsedTime > 1f && this.elapsedTime - this.lastSpawnCheck > 1 && -(this.spawnHeight - this.highestPointBody.Position.Y) < 1000f)
					{
						while (-(this.spawnHeight - this.highestPointBody.Position.Y) < 4000f)
						{
							if (this.isShifting)
							{
								Thread.Sleep(200);
							}
							else
							{
								// Each chunk is spawned under the same lock ShiftWorld holds, so
								// pool contents and spawnHeight are never changed halfway through
								// a shift.
								lock (this.Platforms)
								{
									this.SpawnNextChunk();
								}
								Thread.Sleep(10);
							}
						}
						this.lastSpawnCheck = this.elapsedTime;
						GC.Collect();
						GC.WaitForPendingFinalizers();
					}
					Thread.Sleep(100);
					continue;
				}
				catch (ThreadAbortException)
				{
					return;
				}
				catch (ThreadInterruptedException)
				{
				}
				catch (Exception exception)
				{
					// Only the first failure is shown to the user; later ones are counted, and the
					// loop keeps running.
					if (errorCount == 0)
					{
						Bootstrap.ShowException(exception);
					}
					errorCount++;
				}
			}
		});
		Bootstrap.SetInvariantCulture(this.spawnThread);
		this.spawnThread.Priority = ThreadPriority.Lowest;
		this.spawnThread.IsBackground = true;
		// Only the spawn thread starts here; the alert thread waits for Update.
		this.spawnThread.Start();
		Logger.CurrentStep = StringTable.Get(351359983);
		base.LoadContent();
		Logger.GetInstance().WriteLine(StringTable.Get(351359986));
	}

	private void LoadNextLevel()
	{
		this.currentLevel = Bootstrap.Levels.NextLevel();
	}

	private void SpawnNextChunk()
	{
		this.SpawnChunk(true);
	}

	/// <summary>
	/// SpawnNextChunk always passes true, so every call takes a fresh level. If no level is
	/// returned, nothing is spawned and spawnHeight is left unchanged.
	/// </summary>
	private void SpawnChunk(bool reloadLevel)
	{
		if (reloadLevel || this.currentLevel == null)
		{
			this.LoadNextLevel();
		}
		if (this.currentLevel == null)
		{
			return;
		}
		// For WorldCup, each hand-made level is tagged with a random country. The event's Bottom
		// is the chunk base, and its Top is held at int.MinValue until the chunk's top is known
		// further down.
		if (Bootstrap.GetTheme() == Themes.WorldCup && !this.currentLevel.Generated)
		{
			Bootstrap.Country = Bootstrap.Countries[GameplayScreen.Rng.Next(0, Bootstrap.Countries.Length)];
			MatchEvent matchEvent = new MatchEvent();
			matchEvent.Country = Bootstrap.Country;
			matchEvent.Bottom = (int)this.spawnHeight;
			matchEvent.Top = int.MinValue;
			Bootstrap.MatchEvents.Add(matchEvent);
		}
		// Leaves a 10-unit gap above the previous chunk. Level item coordinates are then offset by
		// chunkOffsetY, with 0 replaced by -1.
		this.spawnHeight = this.spawnHeight - 10f;
		float chunkTop = this.spawnHeight;
		float chunkOffsetY = this.spawnHeight;
		if (chunkOffsetY == 0f)
		{
			chunkOffsetY = -1f;
		}
		foreach (TextureItem item in this.currentLevel.getLayerByName(StringTable.Get(351359901)).Items)
		{
			// chunkTop ends as the smallest resulting Y, which is the chunk's highest point;
			// assets with a certain prefix count 100 units higher. For example, with a base of
			// -510 and an item at -300, chunkTop becomes -810.
			float platformTop = item.Position.Y;
			if (item.asset_name.StartsWith(StringTable.Get(351359917)))
			{
				platformTop = platformTop - 100f;
			}
			if (platformTop + chunkOffsetY < chunkTop)
			{
				chunkTop = platformTop + chunkOffsetY;
			}
			// Before a slot is reused, its previous occupant is removed unless that was already
			// done.
			if (this.Platforms[this.platformIndex] != null && !this.Platforms[this.platformIndex].IsRemoved)
			{
				this.Platforms[this.platformIndex].Remove();
			}
			// Each platform keeps its own slot number and gets its collision handler wired only
			// when it has a collider.
			this.Platforms[this.platformIndex] = new Platform(this.platformIndex, ScreenManager.ContentManager, item.asset_name, new Vector2(item.Position.X, item.Position.Y + chunkOffsetY));
			if (this.Platforms[this.platformIndex].Collider != null)
			{
				this.Platforms[this.platformIndex].Collider.OnCollision += new CollisionEventHandler(this.Platforms[this.platformIndex].HandleCollision);
			}
			this.platformIndex++;
			if (this.platformIndex >= this.Platforms.Length)
			{
				this.platformIndex = 0;
			}
		}
		// Items and monsters are placed with the same base offset as the platforms, taken before
		// spawnHeight moves to the chunk top.
		chunkOffsetY = this.spawnHeight;
		// The next chunk starts above this chunk's highest point.
		this.spawnHeight = chunkTop;
		if (Bootstrap.GetTheme() == Themes.WorldCup && !this.currentLevel.Generated)
		{
			Bootstrap.MatchEvents[Bootstrap.MatchEvents.Count - 1].Top = (int)this.spawnHeight;
		}
		if (chunkOffsetY == 0f)
		{
			chunkOffsetY = -1f;
		}
		if (this.currentLevel.getLayerByName(StringTable.Get(351359904)) != null)
		{
			foreach (TextureItem textureItem in this.currentLevel.getLayerByName(StringTable.Get(351359904)).Items)
			{
				// Evicted items are deactivated rather than removed; unlike platforms and
				// monsters, every new item's Geom gets a handler without a null check.
				if (this.Items[this.itemIndex] != null && !this.Items[this.itemIndex].IsRemoved)
				{
					this.Items[this.itemIndex].Deactivate();
				}
				this.Items[this.itemIndex] = new Platform3(this.itemIndex, ScreenManager.ContentManager, textureItem.asset_name, new Vector2(textureItem.Position.X, textureItem.Position.Y + chunkOffsetY));
				this.Items[this.itemIndex].Geom.OnCollision += new CollisionEventHandler(this.Items[this.itemIndex].OnCollision);
				this.itemIndex++;
				if (this.itemIndex >= this.Items.Length)
				{
					this.itemIndex = 0;
				}
			}
		}
		if (this.currentLevel.getLayerByName(StringTable.Get(351359924)) != null)
		{
			foreach (TextureItem textureItem1 in this.currentLevel.getLayerByName(StringTable.Get(351359924)).Items)
			{
				if (this.Monsters[this.monsterIndex] != null && !this.Monsters[this.monsterIndex].IsRemoved)
				{
					this.Monsters[this.monsterIndex].Remove();
				}
				this.Monsters[this.monsterIndex] = new Platform2(this.monsterIndex, ScreenManager.ContentManager, textureItem1.asset_name, new Vector2(textureItem1.Position.X, textureItem1.Position.Y + chunkOffsetY));
				if (this.Monsters[this.monsterIndex].Geom != null)
				{
					this.Monsters[this.monsterIndex].Geom.OnCollision += new CollisionEventHandler(this.Monsters[this.monsterIndex].OnCollision);
				}
				this.monsterIndex++;
				if (this.monsterIndex >= this.Monsters.Length)
				{
					this.monsterIndex = 0;
				}
			}
		}
	}

	public override void UnloadContent()
	{
	}

	public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
	{
		// A height change of more than 500 between two frames flags the run. The thread starts
		// only while its state is exactly background and unstarted, so it can run at most once.
		if (Math.Abs(this.currentHeight - this.previousHeight) > 500f)
		{
			this.suspiciousJump = true;
			if (this.alertThread.ThreadState == (ThreadState.Background | ThreadState.Unstarted))
			{
				this.alertThread.Start();
			}
		}
		this.ReadMouse();
		// The height is frozen once the game is over. For example, after one shift of 30000 with
		// the highest point at -1200, the height is 1200 + 30000 = 31200.
		if (!this.hasEnded && !this.IsGameOver())
		{
			this.previousHeight = this.currentHeight;
			this.currentHeight = -this.highestPointBody.Position.Y + (float)Bootstrap.GetShiftCount() * (float)Bootstrap.GetShiftDistance();
		}
		if (!this.isPaused)
		{
			Vector2 avatarPosition = this.Avatar.PhysicsBody().Position;
			// The highest point only moves upward, following the avatar whenever it is higher than
			// before.
			if (avatarPosition.Y < this.highestPointBody.Position.Y)
			{
				this.highestPointBody.Position = this.Avatar.PhysicsBody().Position;
			}
			// The origin's screen position is taken from the camera, and its change since last
			// frame is the scroll amount.
			this.cameraOffset = this.CameraView.ToScreen(Vector2.Zero);
			this.scrollDelta = this.cameraOffset.Y - this.previousOffset.Y;
		}
		if (!this.hasEnded)
		{
			// After game over, the session ends once the avatar is 960 units, two screen heights,
			// below the highest point.
			if (this.IsGameOver())
			{
				if (this.highestPointBody.Position.Y - this.Avatar.PhysicsBody().Position.Y > 960f)
				{
					this.hasEnded = true;
				}
			}
			else if (this.cheatAlertShown)
			{
				this.EndGame();
			}
			this.pauseButton.UpdateState();
			if (this.pauseButton.ConsumeClick())
			{
				this.TogglePause();
			}
		}
		// These three are updated even while paused.
		this.PropellerHat.Update();
		this.Jetpack.Update();
		this.Rocket.UpdatePhysics();
		this.currentKeyboard = Keyboard.GetState();
		// While paused, only Enter, the resume button and the restart button are handled. The
		// early return skips all movement and timing, but it still saves the keyboard state so
		// edge detection stays correct.
		if (this.isPaused)
		{
			if (this.IsKeyPressed(Keys.Enter))
			{
				this.TogglePause();
			}
			this.resumeButton.UpdateState();
			this.restartButton.UpdateState();
			if (this.resumeButton.ConsumeClick())
			{
				this.TogglePause();
			}
			if (this.restartButton.ConsumeClick())
			{
				// The spawn thread is aborted before the screen is swapped, so it stops spawning
				// into this session's arrays.
				if (this.spawnThread != null)
				{
					this.spawnThread.Abort();
				}
				base.ScreenManager.RemoveScreen(this);
				base.ScreenManager.AddScreen(new MainMenuScreen());
			}
			this.previousKeyboard = this.currentKeyboard;
			return;
		}
		// Time only accumulates while unpaused.
		this.elapsedTime = this.elapsedTime + (float)gameTime.ElapsedGameTime.TotalSeconds;
		this.PlayTime = this.PlayTime.Add(gameTime.ElapsedGameTime);
		if (this.IsGameOver())
		{
			// After game over, the camera target moves 960 units below the highest point. The
			// menu's scrollOffset eases toward -960 at a rate of twice the frame time and is also
			// shifted by half the camera movement.
			this.cameraTarget = new Vector2(this.cameraTarget.X, this.highestPointBody.Position.Y + 960f);
			MainMenuScreen2 menu = MainMenuScreen2.Instance;
			menu.scrollOffset = Vector2.Lerp(new Vector2(0f, menu.scrollOffset), new Vector2(0f, -960f), 2f * (float)gameTime.ElapsedGameTime.TotalSeconds).Y;
			menu.scrollOffset = menu.scrollOffset - (this.previousOffset.Y - this.cameraOffset.Y) / 2f;
		}
		else
		{
			this.cameraTarget = new Vector2(this.cameraTarget.X, this.highestPointBody.Position.Y);
		}
		// Published camera Y, used by EndGame for the score and by the WorldCup events.
		Bootstrap.SetCameraY(this.cameraTarget.Y);
		this.CameraView.FollowTarget(gameTime, this.cameraTarget, this.scrollSpeed);
		this.Avatar.Update(gameTime);
		if (Bootstrap.GetTheme() == Themes.Water)
		{
			// The sound plays on the frame the timer crosses 0.8, when the old value was at least
			// 0.8 and the new one is still above 0.59. Below 0 the timer restarts at 3. Until
			// then, each frame has a one-in-two chance of a bubble while the avatar is alive and
			// not flying.
			this.waterTimer = this.waterTimer - (float)gameTime.ElapsedGameTime.TotalSeconds;
			if (this.waterTimer < 0.8f)
			{
				if (this.waterTimer > 0.59 && this.waterTimer + (float)gameTime.ElapsedGameTime.TotalSeconds >= 0.8f)
				{
					if (GameplayScreen.Rng.Next(0, 2) == 0)
					{
						AudioManager.PlaySound(ScreenManager.ContentManager, StringTable.Get(351359813));
					}
					else
					{
						AudioManager.PlaySound(ScreenManager.ContentManager, StringTable.Get(351359829));
					}
				}
				if (this.waterTimer < 0f)
				{
					this.waterTimer = 3f;
				}
				if (!this.Avatar.IsDead() && !this.Avatar.IsFlying() && GameplayScreen.Rng.Next(0, 2) == 0)
				{
					this.bubbles.SpawnProjectile();
				}
			}
			this.bubbles.UpdateProjectiles(gameTime);
		}
		if (!this.hasEnded)
		{
			if (!this.Avatar.IsDead())
			{
				if (!Properties.Settings.Default.cursorSteering)
				{
					// Only one key acts per frame, in the order left, right, fast right, fast
					// left. A velocity opposite to the key is zeroed first, so the sideways
					// impulse of 10, or 20 for the fast keys, reverses direction at once.
					if (this.currentKeyboard.IsKeyDown(Properties.Settings.Default.keyLeft))
					{
						if (this.Avatar.PhysicsBody().LinearVelocity.X > 0f)
						{
							this.Avatar.PhysicsBody().LinearVelocity.X = 0f;
						}
						this.Avatar.PhysicsBody().ApplyImpulse(new Vector2(-10f, 0f));
					}
					else if (this.currentKeyboard.IsKeyDown(Properties.Settings.Default.keyRight))
					{
						if (this.Avatar.PhysicsBody().LinearVelocity.X < 0f)
						{
							this.Avatar.PhysicsBody().LinearVelocity.X = 0f;
						}
						this.Avatar.PhysicsBody().ApplyImpulse(new Vector2(10f, 0f));
					}
					else if (this.currentKeyboard.IsKeyDown(Properties.Settings.Default.keyFastRight))
					{
						if (this.Avatar.PhysicsBody().LinearVelocity.X < 0f)
						{
							this.Avatar.PhysicsBody().LinearVelocity.X = 0f;
						}
						this.Avatar.PhysicsBody().ApplyImpulse(new Vector2(20f, 0f));
					}
					else if (this.currentKeyboard.IsKeyDown(Properties.Settings.Default.keyFastLeft))
					{
						if (this.Avatar.PhysicsBody().LinearVelocity.X > 0f)
						{
							this.Avatar.PhysicsBody().LinearVelocity.X = 0f;
						}
						this.Avatar.PhysicsBody().ApplyImpulse(new Vector2(-20f, 0f));
					}
					// A click shoots toward the pointer. The angle is taken in degrees in [0,
					// 360); since screen Y points down, upward directions lie between 180 and 360.
					// Angles between 100 and 230 become 230, and angles above 310 or below 100
					// become 310. For example, a pointer straight above gives 270, and one to the
					// right and slightly below gives 310.
					if (this.currentMouse.LeftButton == ButtonState.Pressed && this.previousMouse.LeftButton != ButtonState.Pressed)
					{
						Vector3 aim = new Vector3(this.mousePosition, 0f) - new Vector3(this.Avatar.DrawPosition, 0f);
						aim.Normalize();
						float angle = (float)Math.Atan2(aim.Y, aim.X);
						angle = angle < 0f ? MathHelper.ToDegrees(angle + MathHelper.TwoPi) : MathHelper.ToDegrees(angle);
						if (angle < 230f && angle > 100f)
						{
							angle = 230f;
						}
						if (angle > 310f || angle < 100f)
						{
							angle = 310f;
						}
						this.Avatar.Shoot(angle, gameTime, ScreenManager.ContentManager);
					}
				}
				else
				{
					// Cursor steering eases the avatar X toward the pointer by a Lerp fraction of
					// 3.5 times the frame time; Y is left to physics.
					float steerSpeed = 3.5f;
					// When the avatar passes the right edge with the pointer there, the pointer is
					// warped to the left side. The target is also pushed off the right edge so the
					// avatar keeps going; the left edge is handled the mirror way.
					if (this.mousePosition.X >= 319f && this.Avatar.PhysicsBody().Position.X > 319f)
					{
						this.mouseRightEdge = true;
						Mouse.SetPosition(5, (int)this.mousePosition.Y);
						this.mousePosition.X = 400f;
					}
					else if (this.mousePosition.X < -5f && this.Avatar.PhysicsBody().Position.X < 315f)
					{
						this.mouseLeftEdge = true;
						Mouse.SetPosition(315, (int)this.mousePosition.Y);
						this.mousePosition.X = -100f;
					}
					if (this.mouseRightEdge)
					{
						steerSpeed = 10f;
						this.mousePosition.X = 420f;
					}
					else if (this.mouseLeftEdge)
					{
						steerSpeed = 10f;
						this.mousePosition.X = -20f;
					}
					if (Math.Abs(this.Avatar.PhysicsBody().Position.X - this.mousePosition.X) > 3f)
					{
						Vector2 steeredPosition = Vector2.Lerp(this.Avatar.PhysicsBody().Position, this.mousePosition, steerSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds);
						this.Avatar.PhysicsBody().Position = new Vector2(steeredPosition.X, this.Avatar.PhysicsBody().Position.Y);
					}
					// In this mode, a click always shoots straight up at -90 degrees.
					if (this.currentMouse.LeftButton == ButtonState.Pressed && this.previousMouse.LeftButton != ButtonState.Pressed)
					{
						this.Avatar.Shoot(-90f, gameTime, ScreenManager.ContentManager);
					}
					if (this.currentMouse.RightButton == ButtonState.Pressed && this.previousMouse.RightButton != ButtonState.Pressed)
					{
						this.TogglePause();
					}
					// The pointer leaving the screen vertically pauses the game; because Update
					// returns early while paused, it does not toggle straight back.
					if (this.mousePosition.Y > 480f || this.mousePosition.Y < 0f)
					{
						this.TogglePause();
					}
					// Sets the sign of the horizontal velocity to the side the pointer is on, with
					// a size of only 1, because the position itself is moved directly.
					if (this.mousePosition.X - this.Avatar.PhysicsBody().Position.X > 0f)
					{
						this.Avatar.PhysicsBody().LinearVelocity.X = 1f;
					}
					else
					{
						this.Avatar.PhysicsBody().LinearVelocity.X = -1f;
					}
				}
			}
			// Each shoot key fires one shot at a fixed angle from 230 to 310 in steps of 20,
			// matching the clamped mouse range; only the first pressed key in that order fires. A
			// player name equal to a fixed string instead makes any shoot key fire nine shots from
			// 250 to 290.
			if (Bootstrap.GetPlayerName() != StringTable.Get(351359845))
			{
				if (!this.IsKeyEdge(Properties.Settings.Default.keyShootLeft, true))
				{
					if (!this.IsKeyEdge(Properties.Settings.Default.keyShootTopLeft, true))
					{
						if (!this.IsKeyEdge(Properties.Settings.Default.keyShootUp, true))
						{
							if (!this.IsKeyEdge(Properties.Settings.Default.keyShootTopRight, true))
							{
								if (this.IsKeyEdge(Properties.Settings.Default.keyShootRight, true))
								{
									this.Avatar.Shoot(310f, gameTime, ScreenManager.ContentManager);
								}
							}
							else
							{
								this.Avatar.Shoot(290f, gameTime, ScreenManager.ContentManager);
							}
						}
						else
						{
							this.Avatar.Shoot(270f, gameTime, ScreenManager.ContentManager);
						}
					}
					else
					{
						this.Avatar.Shoot(250f, gameTime, ScreenManager.ContentManager);
					}
				}
				else
				{
					this.Avatar.Shoot(230f, gameTime, ScreenManager.ContentManager);
				}
			}
			else if (this.IsKeyEdge(Properties.Settings.Default.keyShootLeft, true) || this.IsKeyEdge(Properties.Settings.Default.keyShootTopLeft, true) || this.IsKeyEdge(Properties.Settings.Default.keyShootUp, true) || this.IsKeyEdge(Properties.Settings.Default.keyShootTopRight, true) || this.IsKeyEdge(Properties.Settings.Default.keyShootRight, true))
			{
				this.Avatar.Shoot(250f, gameTime, ScreenManager.ContentManager);
				this.Avatar.Shoot(255f, gameTime, ScreenManager.ContentManager);
				this.Avatar.Shoot(260f, gameTime, ScreenManager.ContentManager);
				this.Avatar.Shoot(265f, gameTime, ScreenManager.ContentManager);
				this.Avatar.Shoot(275f, gameTime, ScreenManager.ContentManager);
				this.Avatar.Shoot(280f, gameTime, ScreenManager.ContentManager);
				this.Avatar.Shoot(285f, gameTime, ScreenManager.ContentManager);
				this.Avatar.Shoot(290f, gameTime, ScreenManager.ContentManager);
				this.Avatar.Shoot(270f, gameTime, ScreenManager.ContentManager);
			}
			// IsKeyPressed reports a key release, so holding Escape does nothing until it is let
			// go.
			if (this.IsKeyPressed(Keys.Escape))
			{
				this.TogglePause();
			}
			// The first matching case sets the camera speed; when none matches, last frame's speed
			// is kept.
			if (this.IsGameOver())
			{
				this.scrollSpeed = 4f;
			}
			else if (this.Avatar.PhysicsBody().Position.Y < this.highestPointBody.Position.Y || this.Avatar.IsRotated)
			{
				this.scrollSpeed = 10f;
			}
			else if (this.Avatar.IsFlying())
			{
				this.scrollSpeed = 99f;
			}
			else if (this.SpringShoes.IsActive)
			{
				this.scrollSpeed = 10f;
			}
			else if (this.Avatar.PhysicsBody().LinearVelocity.Y > 0f)
			{
				this.scrollSpeed = 4f;
			}
			// A drawn position below the 480-pixel screen bottom kills the avatar, counts a fall
			// and ends the game, once only because of the game-over check.
			if (this.Avatar.DrawPosition.Y > 480f && !this.IsGameOver())
			{
				GameplayScreen.Instance.Avatar.SetDead(true);
				AudioManager.PlaySound(ScreenManager.ContentManager, StringTable.Get(351359864));
				Properties.Settings.Default.TimesFallen += 1L;
				this.EndGame();
			}
			for (int j = 0; j < this.Cannons.Length; j++)
			{
				if (this.Cannons[j] != null)
				{
					this.Cannons[j].Update(gameTime);
				}
			}
			this.slideMessage.Update(gameTime, ScreenManager.ContentManager);
			// For each platform, the screen position is body position plus cameraOffset. While its
			// top is on screen, its collider and body are switched on. Above the screen its body
			// is switched off, and more than a screen below it is removed.
			for (int k = 0; k < this.Platforms.Length; k++)
			{
				if (this.Platforms[k] != null && this.Platforms[k].Body != null)
				{
					this.Platforms[k].Update(gameTime, ScreenManager.ContentManager);
					if (this.Platforms[k].IsActive)
					{
						Vector2 screenPosition = this.Platforms[k].Body.Position + this.cameraOffset;
						this.Platforms[k].Bounds.X = (int)screenPosition.X;
						this.Platforms[k].Bounds.Y = (int)screenPosition.Y;
						if (this.Platforms[k].DrawBounds.Top + this.cameraOffset.Y < 480f && this.Platforms[k].DrawBounds.Top + this.cameraOffset.Y > 0f)
						{
							if (!this.Platforms[k].IsUpdating)
							{
								this.Platforms[k].RestoreCollider();
							}
							if (!this.Platforms[k].IsUpdating)
							{
								this.Platforms[k].IsUpdating = true;
							}
							this.Platforms[k].Body.Enabled = true;
						}
						else if (this.Platforms[k].DrawBounds.Top + this.cameraOffset.Y < 0f)
						{
							if (this.Platforms[k].IsUpdating)
							{
								this.Platforms[k].IsUpdating = false;
							}
							this.Platforms[k].Body.Enabled = false;
						}
						else if (this.Platforms[k].Bounds.Top - this.Platforms[k].Bounds.Height > 480)
						{
							this.Platforms[k].Remove();
						}
					}
				}
			}
			for (int l = 0; l < this.Items.Length; l++)
			{
				if (this.Items[l] != null && this.Items[l].Body != null)
				{
					this.Items[l].Update(gameTime, ScreenManager.ContentManager);
					if (this.Items[l].IsAlive)
					{
						Vector2 screenPosition = this.Items[l].Body.Position + this.cameraOffset;
						this.Items[l].Bounds.X = (int)screenPosition.X;
						this.Items[l].Bounds.Y = (int)screenPosition.Y;
						// Items use the same three zones as platforms, but an item is on screen
						// when any part of it is visible, and an item far below has its slot set
						// to null.
						if (this.Items[l].Bounds.Top < 480 && this.Items[l].Bounds.Bottom > 0)
						{
							if (!this.Items[l].IsActive())
							{
								this.Items[l].RestoreGeom();
							}
							if (!this.Items[l].IsActive())
							{
								this.Items[l].SetActive(true);
							}
							this.Items[l].Body.Enabled = true;
						}
						else if (this.Items[l].Bounds.Bottom < 0)
						{
							if (this.Items[l].IsActive())
							{
								this.Items[l].SetActive(false);
							}
							this.Items[l].Body.Enabled = false;
						}
						else if (this.Items[l].Bounds.Top - this.Items[l].Bounds.Height > 480)
						{
							this.Items[l].Deactivate();
							this.Items[l] = null;
						}
					}
				}
			}
			// Monsters within 240 units above the screen top, or anywhere lower, set the proximity
			// flags. Two variants count as coins, one is ignored, and all others count as items.
			bool coinNearby = false;
			bool itemNearby = false;
			for (int m = 0; m < this.Monsters.Length; m++)
			{
				if (this.Monsters[m] != null && this.Monsters[m].Body != null)
				{
					this.Monsters[m].Update(gameTime);
					if (this.Monsters[m].IsActive)
					{
						Vector2 screenPosition = this.Monsters[m].Body.Position + this.cameraOffset;
						this.Monsters[m].Bounds = new Rectangle((int)screenPosition.X, (int)screenPosition.Y, this.Monsters[m].Bounds.Width, this.Monsters[m].Bounds.Height);
						if (screenPosition.Y > -240f)
						{
							if (this.Monsters[m].Variant == StringTable.Get(351359758) || this.Monsters[m].Variant == StringTable.Get(351359747))
							{
								coinNearby = true;
							}
							else if (this.Monsters[m].Variant != StringTable.Get(351359768))
							{
								itemNearby = true;
							}
						}
						// A monster entering the screen is added back to the world once, and its
						// Moves flag then gates both movement and drawing.
						if (this.Monsters[m].Bounds.Top < 480 && this.Monsters[m].Bounds.Bottom > 0)
						{
							if (!this.Monsters[m].Moves)
							{
								this.Monsters[m].AddToWorld();
							}
							this.Monsters[m].Moves = true;
							this.Monsters[m].Body.Enabled = true;
						}
						else if (this.Monsters[m].Bounds.Bottom < 0)
						{
							this.Monsters[m].Moves = false;
							this.Monsters[m].Body.Enabled = false;
						}
						else if (this.Monsters[m].Bounds.Top - this.Monsters[m].Bounds.Height > 480)
						{
							this.Monsters[m].Remove();
							this.Monsters[m] = null;
						}
					}
				}
			}
			if (itemNearby)
			{
				// Loops are started only when stopped, so they are not restarted every frame.
				if (this.itemNearbyLoop.IsStopped())
				{
					this.itemNearbyLoop.Play();
				}
			}
			else
			{
				this.itemNearbyLoop.Stop();
			}
			if (coinNearby)
			{
				if (this.coinNearbyLoop.IsStopped())
				{
					this.coinNearbyLoop.Play();
				}
			}
			else
			{
				this.coinNearbyLoop.Stop();
			}
			switch (Bootstrap.GetTheme())
			{
				case Themes.WorldCup:
				{
					// Match events are kept in spawn order. The first one is discarded once the
					// camera passes above its Top. While the camera is between Top and Bottom plus
					// 120, the country banner is shown: the icon is loaded when the message
					// changes, and otherwise ShowFor(1) is called on the current one.
					if (Bootstrap.MatchEvents.Count != 0)
					{
						float cameraY = Bootstrap.GetCameraY();
						if (cameraY < (float)Bootstrap.MatchEvents[0].Top)
						{
							Bootstrap.MatchEvents.RemoveAt(0);
						}
						else if (cameraY > (float)Bootstrap.MatchEvents[0].Top && cameraY - 120f < (float)Bootstrap.MatchEvents[0].Bottom)
						{
							if (this.slideMessage.Message != Bootstrap.MatchEvents[0].Country)
							{
								Texture2D countryIcon = Bootstrap.LoadContent<Texture2D>(ScreenManager.ContentManager, string.Concat(StringTable.Get(351359789), Bootstrap.MatchEvents[0].Country));
								this.slideMessage.Show(countryIcon, Bootstrap.MatchEvents[0].Country);
							}
							else
							{
								this.slideMessage.ShowFor(1);
							}
						}
					}
					break;
				}
				case Themes.Water:
				{
					if (this.backgroundLayerA != null)
					{
						// The two copies move at 0.2 of the camera movement and leapfrog. For
						// example, with a texture 800 high, if copy A reaches Y 5, copy B is put
						// at -795 directly above it.
						this.backgroundLayerA.Position.Y = this.backgroundLayerA.Position.Y + (this.cameraOffset.Y - this.previousOffset.Y) * 0.2f;
						this.backgroundLayerB.Position.Y = this.backgroundLayerB.Position.Y + (this.cameraOffset.Y - this.previousOffset.Y) * 0.2f;
						if (this.backgroundLayerA.Position.Y > 0f)
						{
							this.backgroundLayerB.Position.Y = this.backgroundLayerA.Position.Y - (float)this.backgroundLayerA.DrawBounds.Height;
						}
						if (this.backgroundLayerB.Position.Y > 0f)
						{
							this.backgroundLayerA.Position.Y = this.backgroundLayerB.Position.Y - (float)this.backgroundLayerB.DrawBounds.Height;
						}
					}
					// Bands move at 0.05 of the camera movement and drift 0.3 pixels per frame in
					// their Tag direction. Past Y 480 a band returns to -50 with its direction
					// flipped, and horizontally it wraps by its scaled width.
					for (int n = 1; n < 4; n++)
					{
						string layerKey = string.Concat(StringTable.Get(351359687), n.ToString());
						if (this.backLayers.ContainsKey(layerKey))
						{
							RepeatingSprite item = (RepeatingSprite)this.backLayers[layerKey];
							item.Position.Y = item.Position.Y + (this.cameraOffset.Y - this.previousOffset.Y) * 0.05f;
							if ((int)item.Tag == 1)
							{
								item.Position.X = item.Position.X + 0.3f;
							}
							else
							{
								item.Position.X = item.Position.X - 0.3f;
							}
							if (item.Position.Y > 480f)
							{
								item.Position.Y = -50f;
								item.Tag = (int)item.Tag ^ 1;
							}
							if (item.Position.X > 0f)
							{
								item.Position.X = item.Position.X - (float)item.ScaledRect.Width;
							}
							if (item.Position.X + (float)item.SourceRect.Width < 0f)
							{
								item.Position.X = (float)item.ScaledRect.Width;
							}
						}
					}
					for (int o = 1; o < 6; o++)
					{
						string bubbleKey = string.Concat(StringTable.Get(351359702), o.ToString());
						if (this.backLayers.ContainsKey(bubbleKey))
						{
							Sprite bubble = (Sprite)this.backLayers[bubbleKey];
							bubble.Position.Y = bubble.Position.Y + (this.cameraOffset.Y - this.previousOffset.Y) * 0.1f;
							// On first use, a bubble in the right half gets Tag 0 and drifts
							// right, and one in the left half gets Tag 1, is mirrored and drifts
							// left.
							if (bubble.Tag == null)
							{
								if (bubble.Position.X > 160f)
								{
									bubble.Tag = 0;
								}
								else
								{
									bubble.Tag = 1;
								}
							}
							if ((int)bubble.Tag == 1)
							{
								bubble.Effects = SpriteEffects.FlipHorizontally;
								bubble.Position.X = bubble.Position.X - 0.1f;
							}
							else
							{
								bubble.Effects = SpriteEffects.None;
								bubble.Position.X = bubble.Position.X + 0.1f;
							}
							// Below 550 a bubble respawns at -110 with random X and direction, and
							// horizontally it wraps across the 320-wide screen.
							if (bubble.Position.Y > 550f)
							{
								bubble.Position.Y = -110f;
								bubble.Position = new Vector2(GameplayScreen.Rng.Next(50, 270), -110f);
								bubble.Tag = GameplayScreen.Rng.Next(0, 2);
							}
							if (bubble.Position.X > 320f)
							{
								bubble.Position.X = (float)(-bubble.Texture.Width);
							}
							if (bubble.Position.X < (float)(-bubble.Texture.Width))
							{
								bubble.Position.X = 320f;
							}
						}
					}
					break;
				}
				case Themes.Space:
				{
					if (this.backgroundLayerA != null)
					{
						this.backgroundLayerA.Position.Y = this.backgroundLayerA.Position.Y + (this.cameraOffset.Y - this.previousOffset.Y) * 0.1f;
						this.backgroundLayerB.Position.Y = this.backgroundLayerB.Position.Y + (this.cameraOffset.Y - this.previousOffset.Y) * 0.1f;
						if (this.backgroundLayerA.Position.Y > 0f)
						{
							this.backgroundLayerB.Position.Y = this.backgroundLayerA.Position.Y - (float)this.backgroundLayerA.DrawBounds.Height;
						}
						if (this.backgroundLayerB.Position.Y > 0f)
						{
							this.backgroundLayerA.Position.Y = this.backgroundLayerB.Position.Y - (float)this.backgroundLayerB.DrawBounds.Height;
						}
					}
					break;
				}
				case Themes.Ghost:
				case Themes.Jungle:
				case Themes.Halloween:
				{
					if (this.backgroundLayerA != null)
					{
						if (Bootstrap.GetShiftCount() == 1)
						{
							Bootstrap.SetShiftCount(Bootstrap.GetShiftCount());
						}
						// These layers move at 1.1 times the camera movement, a little faster than
						// the playfield.
						this.backgroundLayerA.Position.Y = this.backgroundLayerA.Position.Y + (this.cameraOffset.Y - this.previousOffset.Y) * 1.1f;
						this.backgroundLayerB.Position.Y = this.backgroundLayerB.Position.Y + (this.cameraOffset.Y - this.previousOffset.Y) * 1.1f;
						if (this.backgroundLayerA.Position.Y > 0f)
						{
							this.backgroundLayerB.Position.Y = this.backgroundLayerA.Position.Y - (float)this.backgroundLayerA.DrawBounds.Height;
						}
						if (this.backgroundLayerB.Position.Y > 0f)
						{
							this.backgroundLayerA.Position.Y = this.backgroundLayerB.Position.Y - (float)this.backgroundLayerB.DrawBounds.Height;
						}
					}
					break;
				}
			}
			if (Properties.Settings.Default.showScoreMarkers)
			{
				// Markers are rebuilt every frame. The ground's screen Y is shift count times
				// shift distance plus cameraOffset.Y, and a score S sits S units above it. For
				// example, with no shifts and cameraOffset.Y of 1500, a score of 1200 is drawn at
				// Y 300; only markers inside (0, 480) are kept.
				this.scoreMarkers.Clear();
				if (!this.IsGameOver())
				{
					float groundScreenY = (float)(Bootstrap.GetShiftCount() * Bootstrap.GetShiftDistance()) + this.cameraOffset.Y;
					float markerX = (float)(320 - this.scoreMarkerSprite.DrawBounds.Width);
					foreach (ScoreEntry entry in this.topScores)
					{
						Vector2 markerPosition = new Vector2(markerX, groundScreenY - entry.Score);
						if (markerPosition.Y > 0f && markerPosition.Y < 480f)
						{
							this.scoreMarkers.Add(new ScoreMarker(entry.Name, markerPosition, entry.Score, base.ScreenManager));
						}
					}
				}
			}
			// Saved last so that next frame's difference covers exactly one frame of camera
			// movement.
			this.previousOffset = this.cameraOffset;
		}
		// Runs even after the session has ended, so the world keeps being re-centred while the
		// game-over screen is shown.
		this.ShiftWorld(gameTime, Bootstrap.GetShiftDistance());
		if (Bootstrap.GetTheme() == Themes.Snow)
		{
			this.cloudField.Update(gameTime);
		}
		if (this.gameOverScreen != null)
		{
			this.gameOverScreen.UpdateScreen(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}
		// The base screen is always updated as if it had focus and was uncovered.
		base.Update(gameTime, false, false);
		this.previousKeyboard = this.currentKeyboard;
	}

	public override void Draw(GameTime gameTime)
	{
		GraphicsDevice graphicsDevice = base.ScreenManager.GraphicsDevice;
		graphicsDevice.Clear(Color.White);
		try
		{
			ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
		}
		catch
		{
		}
		// Draw order, back to front: background, back layers, score markers, platforms, items,
		// monsters, cannons, avatar, front layers, banner, moon, power-ups, bubbles, clouds,
		// overlay, score, pause UI, and grass last.
		this.shortBackground.Draw(ScreenManager.SpriteBatch);
		foreach (object layer in this.backLayers.Values)
		{
			if (layer is Sprite)
			{
				((Sprite)layer).Draw(ScreenManager.SpriteBatch);
			}
			else if (layer is RepeatingSprite)
			{
				((RepeatingSprite)layer).Draw(ScreenManager.SpriteBatch);
			}
		}
		if (!this.hasEnded)
		{
			// Markers use the lower half of the marker sprite.
			Rectangle markerSource = new Rectangle(0, this.scoreMarkerSprite.DrawBounds.Height / 2, this.scoreMarkerSprite.DrawBounds.Width, this.scoreMarkerSprite.DrawBounds.Height / 2);
			foreach (ScoreMarker marker in this.scoreMarkers)
			{
				this.scoreMarkerSprite.DrawRegion(ScreenManager.SpriteBatch, marker.Position, markerSource);
				ScreenManager.SpriteBatch.DrawString(ScreenManager.SpriteFonts.Arial, marker.Name, marker.TextPosition, Color.Black, 0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0f);
			}
			for (int j = 0; j < this.Platforms.Length; j++)
			{
				// Only objects that Update marked as on screen are drawn, at the screen bounds it
				// computed.
				if (this.Platforms[j] != null && this.Platforms[j].IsActive && this.Platforms[j].IsUpdating)
				{
					this.Platforms[j].DrawAt(ScreenManager.SpriteBatch, ScreenManager.ContentManager, new Vector2(this.Platforms[j].Bounds.X, this.Platforms[j].Bounds.Y));
				}
			}
			for (int k = 0; k < this.Items.Length; k++)
			{
				if (this.Items[k] != null && this.Items[k].IsAlive && this.Items[k].IsActive())
				{
					this.Items[k].Draw(ScreenManager.SpriteBatch, new Vector2(this.Items[k].Bounds.X, this.Items[k].Bounds.Y));
				}
			}
			for (int l = 0; l < this.Monsters.Length; l++)
			{
				if (this.Monsters[l] != null && this.Monsters[l].IsActive && this.Monsters[l].Moves)
				{
					this.Monsters[l].Draw(ScreenManager.SpriteBatch, new Vector2(this.Monsters[l].Bounds.X, this.Monsters[l].Bounds.Y));
				}
			}
			for (int m = 0; m < this.Cannons.Length; m++)
			{
				if (this.Cannons[m] != null)
				{
					this.Cannons[m].Draw(ScreenManager.SpriteBatch);
				}
			}
		}
		Vector2 avatarScreenPosition = this.Avatar.PhysicsBody().Position + this.cameraOffset;
		if (!this.hasEnded)
		{
			this.Avatar.DrawAt(ScreenManager.SpriteBatch, gameTime, avatarScreenPosition);
		}
		foreach (object layer in this.frontLayers.Values)
		{
			if (layer is Sprite)
			{
				((Sprite)layer).Draw(ScreenManager.SpriteBatch);
			}
			else if (layer is RepeatingSprite)
			{
				((RepeatingSprite)layer).Draw(ScreenManager.SpriteBatch);
			}
		}
		this.slideMessage.Draw(ScreenManager.SpriteBatch, ScreenManager.ContentManager);
		if (Bootstrap.GetTheme() == Themes.Halloween || Bootstrap.GetTheme() == Themes.Ghost)
		{
			if (!this.Avatar.IsDead())
			{
				// The moon is centred on the avatar by subtracting half its scaled size. After
				// death it lerps from its last position toward the screen centre by ceil(t) - t;
				// for example, at t = 3.25 the fraction is 0.75.
				this.moonSprite.DrawAt(ScreenManager.SpriteBatch, avatarScreenPosition - new Vector2((float)this.moonSprite.ScaledRect.Width * this.moonSprite.GetScale(), (float)this.moonSprite.ScaledRect.Height * this.moonSprite.GetScale()) / 2f);
			}
			else
			{
				this.moonSprite.DrawAt(ScreenManager.SpriteBatch, Vector2.Lerp(this.moonSprite.LastPosition, ScreenManager.ScreenCenter - new Vector2((float)this.moonSprite.ScaledRect.Width * this.moonSprite.GetScale(), (float)this.moonSprite.ScaledRect.Height * this.moonSprite.GetScale()) / 2f, (float)Math.Ceiling(GameplayScreen.Instance.elapsedTime) - GameplayScreen.Instance.elapsedTime));
			}
		}
		if (!this.hasEnded)
		{
			this.Shield.Draw(ScreenManager.SpriteBatch);
			this.Rocket.Draw(ScreenManager.SpriteBatch);
			this.Jetpack.Draw(ScreenManager.SpriteBatch);
			this.PropellerHat.Draw(ScreenManager.SpriteBatch);
			this.SpringShoes.Draw(ScreenManager.SpriteBatch);
		}
		this.bubbles.DrawProjectiles(ScreenManager.SpriteBatch, gameTime);
		if (Bootstrap.GetTheme() == Themes.Snow)
		{
			this.cloudField.Draw(ScreenManager.SpriteBatch, gameTime);
		}
		this.astroOverlay.Draw(ScreenManager.SpriteBatch);
		// The score is black unless the theme selects white or the Water tint.
		Color scoreColor = Color.Black;
		if (Bootstrap.GetTheme() == Themes.Default || Bootstrap.GetTheme() == Themes.Bunny || Bootstrap.GetTheme() == Themes.Creeps || Bootstrap.GetTheme() == Themes.WorldCup)
		{
			scoreColor = Color.White;
		}
		else if (Bootstrap.GetTheme() == Themes.Water)
		{
			scoreColor = new Color(230, 239, 250);
		}
		ScreenManager.SpriteBatch.DrawString(ScreenManager.SpriteFonts.scoreFont, this.currentHeight.ToString(StringTable.Get(351359721)), new Vector2(16f, -9f), scoreColor);
		this.pauseButton.Draw(ScreenManager.SpriteBatch);
		if (this.isPaused)
		{
			this.pauseMenu.Draw(ScreenManager.SpriteBatch);
			this.resumeButton.Draw(ScreenManager.SpriteBatch);
			this.restartButton.Draw(ScreenManager.SpriteBatch);
		}
		if (this.grassForeground.Texture != null)
		{
			this.grassForeground.Draw(ScreenManager.SpriteBatch);
		}
		ScreenManager.SpriteBatch.End();
		// The fade amount is the part of the transition still missing, which is zero when
		// TransitionAlpha is 255.
		if (base.TransitionAlpha <= 255)
		{
			ScreenManager.FadeBackBufferToBlack(255 - base.TransitionAlpha);
		}
		if (this.gameOverScreen != null)
		{
			this.gameOverScreen.DrawScreen(gameTime);
		}
		base.Draw(gameTime, this.cameraOffset);
	}

	public bool IsKeyPressed(Keys key)
	{
		return this.IsKeyEdge(key, false);
	}

	/// <summary>
	/// With onPress true, this reports a key that went down this frame; with false, one that went
	/// up this frame. It depends on previousKeyboard being saved at the end of every Update path.
	/// </summary>
	public bool IsKeyEdge(Keys key, bool onPress)
	{
		if (!onPress)
		{
			if (this.currentKeyboard.IsKeyUp(key) && (this.previousKeyboard.IsKeyDown(key)))
			{
				return true;
			}
		}
		else if (this.currentKeyboard.IsKeyDown(key) && (this.previousKeyboard.IsKeyUp(key)))
		{
			return true;
		}
		return false;
	}

	private void ReadMouse()
	{
		// The last state moves to previousMouse before the new read, so click checks see each
		// press on one frame only.
		this.previousMouse = this.currentMouse;
		this.currentMouse = Mouse.GetState();
		this.mousePosition.X = this.currentMouse.X;
		this.mousePosition.Y = this.currentMouse.Y;
	}

	private void EndGame()
	{
		// The game-over check makes this run once per session. Clearing cheatAlertShown keeps
		// Update from calling it again.
		if (!this.IsGameOver())
		{
			this.SetGameOver(true);
			this.cheatAlertShown = false;
			if (this.spawnThread != null)
			{
				this.spawnThread.Abort();
			}
			// The score is the negated camera Y plus the shifted distance; for example, camera Y
			// -1500 after one shift of 30000 gives 31500.
			Properties.Settings.Default.LastScore = -Convert.ToInt32(Bootstrap.GetCameraY()) + Bootstrap.GetShiftCount() * Bootstrap.GetShiftDistance();
			Properties.Settings.Default.TimesPlayed += 1L;
			Properties.Settings.Default.LastPlayTime = this.PlayTime;
			if (Properties.Settings.Default.LongestPlayTime < this.PlayTime)
			{
				Properties.Settings.Default.LongestPlayTime = this.PlayTime;
			}
			Properties.Settings.Default.PlayTime = Properties.Settings.Default.PlayTime.Add(this.PlayTime);
			Bootstrap.SaveSettings();
			// The game-over screen learns whether the run was flagged and is loaded right away,
			// because Update and Draw start forwarding to it on the next frame.
			this.gameOverScreen = new MainMenuScreen2(this.suspiciousJump);
			this.gameOverScreen.LoadContent();
		}
	}

	private void ShiftWorld(GameTime gameTime, int distance)
	{
		// Triggered when the avatar is more than distance units above the origin. Every body, the
		// anchor positions, the cached bounds, spawnHeight, the avatar, the highest point and the
		// camera move down by distance. For example, an avatar at -30010 lands at -10 while the
		// shift count rises by one, so the height stays 30010.
		if (-this.Avatar.PhysicsBody().Position.Y > (float)distance)
		{
			this.isShifting = true;
			// Holding the Platforms lock stops the spawn thread from adding a chunk at unshifted
			// coordinates halfway through.
			lock (this.Platforms)
			{
				Bootstrap.SetShiftCount(Bootstrap.GetShiftCount() + 1);
				Vector2 shift = new Vector2(0f, distance);
				for (int i = 0; i < this.Platforms.Length; i++)
				{
					if (this.Platforms[i] != null && !this.Platforms[i].IsRemoved)
					{
						this.Platforms[i].Body.Position = this.Platforms[i].Body.Position + shift;
						this.Platforms[i].OriginPosition = this.Platforms[i].OriginPosition + shift;
						this.Platforms[i].DrawBounds.Y = this.Platforms[i].DrawBounds.Y + (int)shift.Y;
						this.Platforms[i].Bounds.Y = this.Platforms[i].Bounds.Y + (int)shift.Y;
					}
				}
				for (int j = 0; j < this.Cannons.Length; j++)
				{
					if (this.Cannons[j] != null)
					{
						this.Cannons[j].GetBody().Position = this.Cannons[j].GetBody().Position + shift;
					}
				}
				for (int k = 0; k < this.Items.Length; k++)
				{
					if (this.Items[k] != null)
					{
						this.Items[k].Body.Position = this.Items[k].Body.Position + shift;
						this.Items[k].Anchor = this.Items[k].Anchor + shift;
						this.Items[k].Bounds.Y = this.Items[k].Bounds.Y + (int)shift.Y;
					}
				}
				for (int l = 0; l < this.Monsters.Length; l++)
				{
					if (this.Monsters[l] != null)
					{
						this.Monsters[l].Body.Position = this.Monsters[l].Body.Position + shift;
						this.Monsters[l].HomePosition = this.Monsters[l].HomePosition + shift;
						this.Monsters[l].Bounds.Y = this.Monsters[l].Bounds.Y + (int)shift.Y;
					}
				}
				this.SpringShoes.StartY += distance;
				this.spawnHeight = this.spawnHeight + (float)distance;
				this.Avatar.PhysicsBody().Position = this.Avatar.PhysicsBody().Position + new Vector2(0f, distance);
				this.highestPointBody.Position = this.highestPointBody.Position + shift;
				// The world moved down while the camera moved with it, so the stored offsets drop
				// by the same amount and the next frame's scroll difference stays correct.
				this.cameraOffset = this.cameraOffset - shift;
				this.previousOffset = this.previousOffset - shift;
				this.cameraTarget = this.cameraTarget + shift;
				this.CameraView.Move(shift);
				this.isShifting = false;
			}
		}
	}

	private void TogglePause()
	{
		// Pausing has no effect once the game is over or has ended.
		if (!this.IsGameOver())
		{
			if (!this.hasEnded)
			{
				this.isPaused = !this.isPaused;
			}
		}
	}

	public static Vector2 AngleToVector(float angle)
	{
		// Takes an angle in radians and returns the matching unit vector.
		return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
	}

	public static float AngleBetween(Vector2 first, Vector2 second)
	{
		Vector3 firstDirection = new Vector3(first.X, first.Y, 0f);
		Vector3 secondDirection = new Vector3(second.X, second.Y, 0f);
		firstDirection.Normalize();
		secondDirection.Normalize();
		// Unsigned angle in radians in [0, pi], from the arccosine of the dot product of the
		// normalised inputs.
		return (float)Math.Acos(Vector3.Dot(firstDirection, secondDirection));
	}

	public static int CrossSign(Vector2 first, Vector2 second)
	{
		// Sign of first.Y * second.X minus second.Y * first.X, with zero counted as -1. For
		// example, first (1, 0) and second (0, 1) give -1.
		if (first.Y * second.X - second.Y * first.X <= 0f)
		{
			return -1;
		}
		return 1;
	}

	public static string ResolveAssetPath(string name)
	{
		string resolvedPath;
		// A cached answer is returned first. Next, if the theme file exists under the application
		// data folder, the theme path is cached and returned.
		if (GameplayScreen.resolvedPathCache.ContainsKey(string.Concat(Bootstrap.ThemeTexturePath, name)))
		{
			return GameplayScreen.resolvedPathCache[string.Concat(Bootstrap.ThemeTexturePath, name)];
		}
		if (File.Exists(string.Concat(Bootstrap.AppDataPath, Bootstrap.ThemeTexturePath, name, StringTable.Get(351359713))))
		{
			GameplayScreen.resolvedPathCache.Add(string.Concat(Bootstrap.ThemeTexturePath, name), string.Concat(Bootstrap.ThemeTexturePath, name));
			return string.Concat(Bootstrap.ThemeTexturePath, name);
		}
		try
		{
			// Tries extracting the asset from an archive. On success the theme path is returned
			// without being cached, so the next call repeats the File.Exists check. On failure a
			// fallback prefix plus the name is cached and returned.
			ZipHelper.ExtractEntry(StringTable.Get(351359734), string.Concat(Bootstrap.AppDataPath, StringTable.Get(351359625)), StringTable.Get(351359641), string.Concat(Bootstrap.ThemeTexturePath.Replace(StringTable.Get(351359651), string.Empty), name, StringTable.Get(351359713)));
			resolvedPath = string.Concat(Bootstrap.ThemeTexturePath, name);
		}
		catch (Exception)
		{
			GameplayScreen.resolvedPathCache.Add(string.Concat(Bootstrap.ThemeTexturePath, name), string.Concat(StringTable.Get(351359668), name));
			resolvedPath = string.Concat(StringTable.Get(351359668), name);
		}
		return resolvedPath;
	}

	public static string ThemeVariantName(string name)
	{
		// For some asset names, per theme, a random numeric suffix is appended; Next excludes its
		// upper bound, so Next(0, 4) yields 0 to 3. Any other name is returned unchanged.
		switch (Bootstrap.GetTheme())
		{
			case Themes.Halloween:
			{
				if (name == StringTable.Get(351359581))
				{
					return string.Concat(name, GameplayScreen.Rng.Next(0, 4));
				}
				if (name == StringTable.Get(351359599))
				{
					return string.Concat(name, GameplayScreen.Rng.Next(0, 3));
				}
				return name;
			}
			case Themes.Jungle:
			case Themes.Space:
			case Themes.Bunny:
			{
				if (name == StringTable.Get(351359599))
				{
					return string.Concat(name, GameplayScreen.Rng.Next(0, 3));
				}
				return name;
			}
			case Themes.Water:
			{
				if (name == StringTable.Get(351359588))
				{
					return string.Concat(name, GameplayScreen.Rng.Next(0, 2));
				}
				if (name == StringTable.Get(351359606))
				{
					return string.Concat(name, GameplayScreen.Rng.Next(0, 2));
				}
				if (name == StringTable.Get(351359599))
				{
					return string.Concat(name, GameplayScreen.Rng.Next(0, 3));
				}
				if (name == StringTable.Get(351359581))
				{
					return string.Concat(name, GameplayScreen.Rng.Next(0, 4));
				}
				return name;
			}
			default:
			{
				return name;
			}
		}
	}
}
