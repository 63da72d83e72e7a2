/*
 * Samples the gamepad, keyboard and mouse on each Update and keeps the previous sample beside the
 * current one, so every query compares two consecutive snapshots. Pressed means up before and down
 * now, held means down in both, and released means down before and up now. Stick, trigger, mouse
 * and wheel deltas are current minus previous. Calling Update more than once between queries makes
 * both snapshots come from the same moment, so edges and deltas are lost. Stick vectors come back
 * with Y negated, so pushing up gives a negative Y, as in screen coordinates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using DemoBaseXNA.ScreenSystem;
using FarseerGames.FarseerPhysics.Factories;


public sealed class InputState
{
    private GamePadState currentGamePadState;
    private GamePadState lastGamePadState;

    private KeyboardState currentKeyboardState;
    private KeyboardState lastKeyboardState;

    private MouseState currentMouseState;
    private MouseState lastMouseState;

    private PlayerIndex playerIndex;
    /// <summary>
    /// Set by the first Update; until then there are no real snapshots, so SetPlayerIndex has
    /// nothing to refresh.
    /// </summary>
    private bool updated;

    public void Update()
    {
        updated = true;

        // Current is moved into last before the new read; in the reverse order both fields would
        // hold the same sample and every edge query would be false.
        lastGamePadState = currentGamePadState;
        currentGamePadState = GamePad.GetState(playerIndex);

        lastKeyboardState = currentKeyboardState;
        currentKeyboardState = Keyboard.GetState();

        lastMouseState = currentMouseState;
        currentMouseState = Mouse.GetState();
    }

    public GamePadState GetPreviousGamePadState()
    {
        return lastGamePadState;
    }

    public GamePadState GetGamePadState()
    {
        return currentGamePadState;
    }

    public PlayerIndex GetPlayerIndex()
    {
        return playerIndex;
    }

    /// <summary>
    /// If Update has already run, calling it twice fills both snapshots from the new pad, so no
    /// false pressed or released edge comes from comparing the old pad with the new one. Keyboard
    /// and mouse are also sampled twice, which drops any edge they had for this frame.
    /// </summary>
    public void SetPlayerIndex(PlayerIndex playerIndex)
    {
        this.playerIndex = playerIndex;

        if (updated)
        {
            Update();
            Update();
        }
    }

    public KeyboardState GetKeyboardState()
    {
        return currentKeyboardState;
    }

    public KeyboardState GetPreviousKeyboardState()
    {
        return lastKeyboardState;
    }

    public MouseState GetMouseState()
    {
        return currentMouseState;
    }
    public MouseState GetPreviousMouseState()
    {
        return lastMouseState;
    }

    public Vector2 GetLeftThumbStick()
    {
        // A stick pushed fully up (Y = 1) yields (0, -1).
        return new Vector2(currentGamePadState.ThumbSticks.Left.X, -currentGamePadState.ThumbSticks.Left.Y);
    }

    public Vector2 GetRightThumbStick()
    {
        return new Vector2(currentGamePadState.ThumbSticks.Right.X, -currentGamePadState.ThumbSticks.Right.Y);
    }

    public Vector2 GetLeftThumbStickDelta()
    {
        // The difference is taken on raw values and then Y is flipped, so the result equals
        // GetLeftThumbStick now minus before: Y going from 0.2 to 0.5 gives -0.3.
        Vector2 result = (currentGamePadState.ThumbSticks.Left) - (lastGamePadState).ThumbSticks.Left;
        return new Vector2(result.X, -result.Y);
    }

    public Vector2 GetRightThumbStickDelta()
    {
        Vector2 result = (currentGamePadState.ThumbSticks.Right) - (lastGamePadState).ThumbSticks.Right;
        return new Vector2(result.X, -result.Y);
    }

    public float GetLeftTrigger()
    {
        return currentGamePadState.Triggers.Left;
    }

    public float GetRightTrigger()
    {
        return currentGamePadState.Triggers.Right;
    }

    public float GetLeftTriggerDelta()
    {
        // Positive while the trigger is squeezed further and negative while it is let go: 0.25
        // then 1.0 gives 0.75.
        return currentGamePadState.Triggers.Left - lastGamePadState.Triggers.Left;
    }

    public float GetRightTriggerDelta()
    {
        return currentGamePadState.Triggers.Right - lastGamePadState.Triggers.Right;
    }

    public Vector2 GetMousePosition()
    {
        return new Vector2(currentMouseState.X, currentMouseState.Y);
    }

    public Vector2 GetMousePositionDelta()
    {
        // Pointer movement in pixels since the previous Update: (100, 50) then (110, 45) gives
        // (10, -5).
        return (new Vector2(currentMouseState.X, currentMouseState.Y)) - (new Vector2(lastMouseState.X, lastMouseState.Y));
    }

    public float GetScrollWheel()
    {
        return currentMouseState.ScrollWheelValue;
    }

    public float GetScrollWheelDelta()
    {
        // ScrollWheelValue is cumulative, so only this difference shows the scrolling done since
        // the last Update.
        return currentMouseState.ScrollWheelValue - lastMouseState.ScrollWheelValue;
    }

    public bool IsExitRequested()
    {
        // Both parts use held, so they report true only from the second consecutive Update with
        // Back and Start, or Escape, down, not on the first frame of the press.
        if ((IsButtonHeld(Buttons.Back) && IsButtonHeld(Buttons.Start)) || (IsKeyHeld(Keys.Escape))) {
            return true;
        }
        return false;
    }

    public bool IsButtonPressed(Buttons button)
    {
        // True for a single Update only: after the next Update the previous state is down too, and
        // the button counts as held instead.
        if (lastGamePadState.IsButtonUp(button) && currentGamePadState.IsButtonDown(button))
        {
            return true;
        }
        return false;
    }

    public bool IsButtonHeld(Buttons button)
    {
        if (lastGamePadState.IsButtonDown(button) && currentGamePadState.IsButtonDown(button))
        {
            return true;
        }
        return false;
    }

    public bool IsButtonReleased(Buttons button)
    {
        if (lastGamePadState.IsButtonDown(button) && currentGamePadState.IsButtonUp(button))
        {
            return true;
        }
        return false;
    }

    public bool IsKeyPressed(Keys key)
    {
        if (lastKeyboardState.IsKeyUp(key) && currentKeyboardState.IsKeyDown(key))
        {
            return true;
        }
        return false;
    }

    public bool IsKeyHeld(Keys key)
    {
        if (lastKeyboardState.IsKeyDown(key) && currentKeyboardState.IsKeyDown(key))
        {
            return true;
        }
        return false;
    }

    public bool IsKeyReleased(Keys key)
    {
        if (lastKeyboardState.IsKeyDown(key) && currentKeyboardState.IsKeyUp(key))
        {
            return true;
        }
        return false;
    }

    public bool IsMouseButtonPressed(MouseButton button)
    {
        // Each case compares one button field of the two mouse snapshots; any value outside the
        // five listed falls to default and reports false.
        switch (button)
        {
            case MouseButton.Left:
                return lastMouseState.LeftButton == ButtonState.Released && currentMouseState.LeftButton == ButtonState.Pressed;
            case MouseButton.Middle:
                return lastMouseState.MiddleButton == ButtonState.Released && currentMouseState.MiddleButton == ButtonState.Pressed;
            case MouseButton.Right:
                return lastMouseState.RightButton == ButtonState.Released && currentMouseState.RightButton == ButtonState.Pressed;
            case MouseButton.XB1:
                return lastMouseState.XButton1 == ButtonState.Released && currentMouseState.XButton1 == ButtonState.Pressed;
            case MouseButton.XB2:
                return lastMouseState.XButton2 == ButtonState.Released && currentMouseState.XButton2 == ButtonState.Pressed;
            default:
                return false;
        }
    }

    public bool IsMouseButtonHeld(MouseButton button)
    {
        switch (button)
        {
            case MouseButton.Left:
                return lastMouseState.LeftButton == ButtonState.Pressed && currentMouseState.LeftButton == ButtonState.Pressed;
            case MouseButton.Middle:
                return lastMouseState.MiddleButton == ButtonState.Pressed && currentMouseState.MiddleButton == ButtonState.Pressed;
            case MouseButton.Right:
                return lastMouseState.RightButton == ButtonState.Pressed && currentMouseState.RightButton == ButtonState.Pressed;
            case MouseButton.XB1:
                return lastMouseState.XButton1 == ButtonState.Pressed && currentMouseState.XButton1 == ButtonState.Pressed;
            case MouseButton.XB2:
                return lastMouseState.XButton2 == ButtonState.Pressed && currentMouseState.XButton2 == ButtonState.Pressed;
            default:
                return false;
        }
    }

    public bool IsMouseButtonReleased(MouseButton button)
    {
        switch (button)
        {
            case MouseButton.Left:
                return lastMouseState.LeftButton == ButtonState.Pressed && currentMouseState.LeftButton == ButtonState.Released;
            case MouseButton.Middle:
                return lastMouseState.MiddleButton == ButtonState.Pressed && currentMouseState.MiddleButton == ButtonState.Released;
            case MouseButton.Right:
                return lastMouseState.RightButton == ButtonState.Pressed && currentMouseState.RightButton == ButtonState.Released;
            case MouseButton.XB1:
                return lastMouseState.XButton1 == ButtonState.Pressed && currentMouseState.XButton1 == ButtonState.Released;
            case MouseButton.XB2:
                return lastMouseState.XButton2 == ButtonState.Pressed && currentMouseState.XButton2 == ButtonState.Released;
            default:
                return false;
        }
    }


}
