using System;
using FarseerGames.FarseerPhysics;
using Microsoft.Xna.Framework;

namespace DemoBaseXNA.ScreenSystem
{
    /// <summary>
    /// Describes the screen transition state.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    /// <summary>
    /// A screen is a single layer that has update and draw logic, and which
    /// can be combined with other layers to build up a complex menu system.
    /// All screens share the one physics simulator, which is stepped here.
    /// </summary>
    public abstract class GameScreen
    {
        /// <summary>
        /// The physics simulator shared by all screens (gravity in pixels/s^2, +Y down).
        /// </summary>
        public static PhysicsSimulator PhysicsSimulator = new PhysicsSimulator(new Vector2(0, 800));

        /// <summary>
        /// Draws the physics debug view (and the button outlines) when on.
        /// </summary>
        public static bool DebugViewEnabled;

        protected GameScreen()
        {
            // Zero transition times make UpdateTransition finish in a single call.
            TransitionOnTime = TimeSpan.Zero;
            TransitionOffTime = TimeSpan.Zero;
            // A screen starts fully off (1) in TransitionOn, so its first updates move the
            // position toward 0.
            TransitionPosition = 1;
            ScreenState = ScreenState.TransitionOn;
        }

        /// <summary>
        /// The manager that this screen belongs to.
        /// </summary>
        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// How long the screen takes to transition on when it is activated.
        /// </summary>
        public TimeSpan TransitionOnTime { get; protected set; }

        /// <summary>
        /// How long the screen takes to transition off when it is deactivated.
        /// </summary>
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// The current position of the screen transition, ranging from
        /// zero (fully active, no transition) to one (transitioned fully off to nothing).
        /// </summary>
        public float TransitionPosition { get; protected set; }

        /// <summary>
        /// The current alpha of the screen transition, ranging from 255 (fully active) to 0 (gone).
        /// </summary>
        public byte TransitionAlpha
        {
            // Example: a position of 0.5 gives 127.5, truncated to 127.
            get { return (byte)(255 - TransitionPosition * 255); }
        }

        /// <summary>
        /// The current screen transition state.
        /// </summary>
        public ScreenState ScreenState { get; protected set; }

        /// <summary>
        /// True once the screen goes away for good: it transitions off and then removes itself.
        /// </summary>
        public bool IsExiting { get; protected internal set; }

        public virtual void Initialize()
        {
        }

        public virtual void LoadContent()
        {
        }

        public virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Runs the screen transition and steps the physics simulator once while the screen is active.
        /// Unlike input handling, this is called whether the screen is active, hidden or in transition.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // An exiting screen runs its off-transition and removes itself once the transition
            // ends. It never steps physics.
            if (IsExiting)
            {
                // If the screen is going away to die, it should transition off.
                ScreenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                {
                    // When the transition finishes, remove the screen.
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                // If the screen is covered by another, it should transition off.
                if (UpdateTransition(gameTime, TransitionOffTime, 1))
                {
                    ScreenState = ScreenState.TransitionOff;
                }
                else
                {
                    ScreenState = ScreenState.Hidden;
                }
            }
            else
            {
                // Otherwise the screen should transition on and become active.
                if (UpdateTransition(gameTime, TransitionOnTime, -1))
                {
                    ScreenState = ScreenState.TransitionOn;
                }
                else
                {
                    ScreenState = ScreenState.Active;
                }
            }

            // Only a screen that is not exiting, not covered and has focus steps the shared
            // simulator. ScreenManager marks every screen below the first TransitionOn or Active
            // one as covered, so the simulator steps at most once per frame.
            if (!IsExiting && !coveredByOtherScreen && !otherScreenHasFocus)
            {
                // TimeSpan.Milliseconds is the whole-millisecond component (0 to 999), not the
                // total. Example: a 16.67 ms frame steps 0.016 s.
                PhysicsSimulator.Update(gameTime.ElapsedGameTime.Milliseconds * .001f);
            }
        }

        /// <summary>
        /// Updates the screen transition position; returns false once the transition is done.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            if (time == TimeSpan.Zero)
            {
                transitionDelta = 1;
            }
            else
            {
                // Example: a 16 ms frame on a 500 ms transition moves the position by 0.032.
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            }

            TransitionPosition += transitionDelta * direction;

            if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
            {
                // Clamps any overshoot back into 0 to 1 before reporting that the transition is
                // done.
                TransitionPosition = Math.Max(0, Math.Min(1, TransitionPosition));
                return false;
            }

            return true;
        }

        public virtual void Draw(GameTime gameTime)
        {
            Draw(gameTime, Vector2.Zero);
        }

        /// <summary>
        /// Draws what the screen system adds on top of the screen, moved by the camera offset.
        /// The simulator stand-in exposes no geometry to draw, so there is nothing to add.
        /// </summary>
        public virtual void Draw(GameTime gameTime, Vector2 cameraOffset)
        {
        }

        /// <summary>
        /// Tells the screen to go away. Unlike RemoveScreen, which instantly kills the screen,
        /// this lets the screen gradually transition off.
        /// </summary>
        public void ExitScreen()
        {
            // Without an off-transition the screen is removed at once, and IsExiting is never set.
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                IsExiting = true;
            }
        }
    }
}
