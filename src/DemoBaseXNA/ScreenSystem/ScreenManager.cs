using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DemoBaseXNA.ScreenSystem
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and routes the shared resources to them.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// The content manager every screen loads through; MainGame sets its RootDirectory.
        /// </summary>
        public static ContentManager ContentManager;

        private List<GameScreen> screens = new List<GameScreen>();
        private List<GameScreen> screensToUpdate = new List<GameScreen>();

        private Texture2D blankTexture;
        private bool isInitialized;

        public ScreenManager(Game game)
            : base(game)
        {
            // The static ContentManager is replaced whenever a ScreenManager is constructed, so
            // the last one built is the one screens share.
            ContentManager = new ContentManager(game.Services);
        }

        /// <summary>
        /// A default SpriteBatch shared by all the screens.
        /// </summary>
        public SpriteBatch SpriteBatch { get; private set; }

        /// <summary>
        /// The fonts shared by all the screens.
        /// </summary>
        public SpriteFonts SpriteFonts { get; private set; }

        /// <summary>
        /// The centre of the viewport.
        /// </summary>
        public Vector2 ScreenCenter
        {
            get { return new Vector2(GraphicsDevice.Viewport.Width / 2f, GraphicsDevice.Viewport.Height / 2f); }
        }

        public override void Initialize()
        {
            base.Initialize();

            // From here on, AddScreen loads a screen's content immediately. Screens added earlier
            // are loaded by LoadContent.
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            SpriteFonts = new SpriteFonts(ContentManager);

            // A 1 x 1 white texture, tinted to draw solid fills.
            blankTexture = new Texture2D(GraphicsDevice, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
            blankTexture.SetData(new Color[] { Color.White });

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        /// <summary>
        /// Updates the screens top-down: the top screen gets the focus, the screens below it are covered.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                // Takes screens from the end of the list, so the top of the stack is updated
                // first.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Only TransitionOn and Active screens take focus and cover the rest. A screen
                // that is transitioning off or hidden leaves the screen below it uncovered and
                // focused.
                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    // The first active screen we find gets the focus and covers the ones below it.
                    otherScreenHasFocus = true;
                    coveredByOtherScreen = true;
                }
            }
        }

        /// <summary>
        /// Tells each screen to draw itself, bottom first.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Iterates over a copy so that a Draw may add or remove screens. List order means
            // later screens are drawn on top.
            foreach (GameScreen screen in screens.ToArray())
            {
                if (screen.ScreenState == ScreenState.Hidden)
                {
                    continue;
                }

                screen.Draw(gameTime);
            }
        }

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen)
        {
            screen.ScreenManager = this;
            // Clears IsExiting so a screen that exited before can be added again.
            screen.IsExiting = false;
            screen.Initialize();

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // Removing a screen that is absent does nothing, so a second removal never unloads
            // content twice.
            if (!screens.Contains(screen))
            {
                return;
            }

            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // Also drops the screen from this frame's pending updates, so a screen removed
            // mid-update is not updated afterwards.
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// Removes every screen, including those still waiting for their update in this frame.
        /// </summary>
        public void RemoveAllScreens()
        {
            // Iterates over a copy because RemoveScreen changes the list.
            foreach (GameScreen screen in screens.ToArray())
            {
                RemoveScreen(screen);
            }
        }

        /// <summary>
        /// Draws a translucent black fullscreen sprite, used for fading screens in and out.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // alpha is meant to be 0 to 255. The byte cast keeps only its low 8 bits.
            SpriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(0, 0, 0, (byte)alpha));
            SpriteBatch.End();
        }
    }
}
