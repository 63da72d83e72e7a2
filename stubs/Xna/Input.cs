// Stand-in for XNA Framework 3.1 (input: Keyboard, Mouse, GamePad): keys and wheel come from the program's own window messages, the mouse from WinForms; no gamepads.
using System;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
	/// <summary>XNA key names; the values are the Win32 virtual-key codes.</summary>
	public enum Keys
	{
		None = 0, Back = 8, Tab = 9, Enter = 13, Pause = 19, CapsLock = 20, Kana = 21, Kanji = 25, Escape = 27,
		ImeConvert = 28, ImeNoConvert = 29, Space = 32, PageUp = 33, PageDown = 34, End = 35, Home = 36,
		Left = 37, Up = 38, Right = 39, Down = 40, Select = 41, Print = 42, Execute = 43, PrintScreen = 44,
		Insert = 45, Delete = 46, Help = 47,
		D0 = 48, D1 = 49, D2 = 50, D3 = 51, D4 = 52, D5 = 53, D6 = 54, D7 = 55, D8 = 56, D9 = 57,
		A = 65, B = 66, C = 67, D = 68, E = 69, F = 70, G = 71, H = 72, I = 73, J = 74, K = 75, L = 76, M = 77,
		N = 78, O = 79, P = 80, Q = 81, R = 82, S = 83, T = 84, U = 85, V = 86, W = 87, X = 88, Y = 89, Z = 90,
		LeftWindows = 91, RightWindows = 92, Apps = 93, Sleep = 95,
		NumPad0 = 96, NumPad1 = 97, NumPad2 = 98, NumPad3 = 99, NumPad4 = 100, NumPad5 = 101, NumPad6 = 102,
		NumPad7 = 103, NumPad8 = 104, NumPad9 = 105,
		Multiply = 106, Add = 107, Separator = 108, Subtract = 109, Decimal = 110, Divide = 111,
		F1 = 112, F2 = 113, F3 = 114, F4 = 115, F5 = 116, F6 = 117, F7 = 118, F8 = 119, F9 = 120, F10 = 121,
		F11 = 122, F12 = 123, F13 = 124, F14 = 125, F15 = 126, F16 = 127, F17 = 128, F18 = 129, F19 = 130,
		F20 = 131, F21 = 132, F22 = 133, F23 = 134, F24 = 135,
		NumLock = 144, Scroll = 145,
		LeftShift = 160, RightShift = 161, LeftControl = 162, RightControl = 163, LeftAlt = 164, RightAlt = 165,
		BrowserBack = 166, BrowserForward = 167, BrowserRefresh = 168, BrowserStop = 169, BrowserSearch = 170,
		BrowserFavorites = 171, BrowserHome = 172, VolumeMute = 173, VolumeDown = 174, VolumeUp = 175,
		MediaNextTrack = 176, MediaPreviousTrack = 177, MediaStop = 178, MediaPlayPause = 179, LaunchMail = 180,
		SelectMedia = 181, LaunchApplication1 = 182, LaunchApplication2 = 183,
		OemSemicolon = 186, OemPlus = 187, OemComma = 188, OemMinus = 189, OemPeriod = 190, OemQuestion = 191,
		OemTilde = 192, ChatPadGreen = 202, ChatPadOrange = 203, OemOpenBrackets = 219, OemPipe = 220,
		OemCloseBrackets = 221, OemQuotes = 222, Oem8 = 223, OemBackslash = 226, ProcessKey = 229,
		OemCopy = 242, OemAuto = 243, OemEnlW = 244, Attn = 246, Crsel = 247, Exsel = 248, EraseEof = 249,
		Play = 250, Zoom = 251, Pa1 = 253, OemClear = 254,
	}

	public enum ButtonState { Released = 0, Pressed = 1 }

	/// <summary>Keys held down; the default value holds none.</summary>
	public struct KeyboardState
	{
		ulong k0, k1, k2, k3;

		public KeyboardState(params Keys[] keys)
		{
			k0 = k1 = k2 = k3 = 0;
			if (keys != null) foreach (Keys key in keys) Set(key);
		}

		void Set(Keys key)
		{
			int v = (int)key;
			if (v <= 0 || v > 255) return;
			ulong bit = 1UL << (v & 63);
			switch (v >> 6) { case 0: k0 |= bit; break; case 1: k1 |= bit; break; case 2: k2 |= bit; break; default: k3 |= bit; break; }
		}

		public bool IsKeyDown(Keys key)
		{
			int v = (int)key;
			if (v <= 0 || v > 255) return false;
			ulong word = (v >> 6) == 0 ? k0 : (v >> 6) == 1 ? k1 : (v >> 6) == 2 ? k2 : k3;
			return (word & (1UL << (v & 63))) != 0;
		}

		public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }

		public Keys[] GetPressedKeys()
		{
			System.Collections.Generic.List<Keys> pressed = new System.Collections.Generic.List<Keys>();
			for (int v = 1; v < 256; v++) if (IsKeyDown((Keys)v)) pressed.Add((Keys)v);
			return pressed.ToArray();
		}
	}

	public static class Keyboard
	{
		public static KeyboardState GetState()
		{
			InputFilter.Install();
			return InputFilter.HeldKeys();
		}
	}

	public struct MouseState
	{
		public MouseState(int x, int y, int scrollWheel, ButtonState leftButton, ButtonState middleButton, ButtonState rightButton, ButtonState xButton1, ButtonState xButton2)
			: this()
		{
			X = x; Y = y; ScrollWheelValue = scrollWheel;
			LeftButton = leftButton; MiddleButton = middleButton; RightButton = rightButton; XButton1 = xButton1; XButton2 = xButton2;
		}

		public int X { get; private set; }
		public int Y { get; private set; }
		public int ScrollWheelValue { get; private set; }
		public ButtonState LeftButton { get; private set; }
		public ButtonState MiddleButton { get; private set; }
		public ButtonState RightButton { get; private set; }
		public ButtonState XButton1 { get; private set; }
		public ButtonState XButton2 { get; private set; }
	}

	/// <summary>Mouse position relative to the client area of the window whose handle WindowHandle holds.</summary>
	public static class Mouse
	{
		static IntPtr windowHandle;

		public static IntPtr WindowHandle
		{
			get { return windowHandle; }
			set { windowHandle = value; InputFilter.Install(); }
		}

		public static MouseState GetState()
		{
			InputFilter.Install();
			System.Drawing.Point p = Cursor.Position;
			Control window = windowHandle == IntPtr.Zero ? null : Control.FromHandle(windowHandle);
			if (window != null && !window.IsDisposed) p = window.PointToClient(p);
			MouseButtons b = Control.MouseButtons;
			return new MouseState(p.X, p.Y, InputFilter.Wheel(),
				Button(b, MouseButtons.Left), Button(b, MouseButtons.Middle), Button(b, MouseButtons.Right),
				Button(b, MouseButtons.XButton1), Button(b, MouseButtons.XButton2));
		}

		public static void SetPosition(int x, int y)
		{
			System.Drawing.Point p = new System.Drawing.Point(x, y);
			Control window = windowHandle == IntPtr.Zero ? null : Control.FromHandle(windowHandle);
			if (window != null && !window.IsDisposed) p = window.PointToScreen(p);
			Cursor.Position = p;
		}

		static ButtonState Button(MouseButtons buttons, MouseButtons button)
		{
			return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
		}
	}

	/// <summary>Watches the program's key and wheel messages (they pass through while Application.DoEvents runs).</summary>
	sealed class InputFilter : IMessageFilter
	{
		const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105, WM_MOUSEWHEEL = 0x20A;
		static readonly object sync = new object();
		static bool installed;
		static readonly bool[] down = new bool[256];
		static int wheel;

		internal static void Install()
		{
			lock (sync)
			{
				if (installed) return;
				installed = true;
			}
			Application.AddMessageFilter(new InputFilter());
		}

		internal static KeyboardState HeldKeys()
		{
			System.Collections.Generic.List<Keys> held = new System.Collections.Generic.List<Keys>();
			lock (sync) for (int v = 1; v < 256; v++) if (down[v]) held.Add((Keys)v);
			return held.Count == 0 ? new KeyboardState() : new KeyboardState(held.ToArray());
		}

		internal static int Wheel() { lock (sync) return wheel; }

		public bool PreFilterMessage(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_KEYDOWN: case WM_SYSKEYDOWN: SetKey(m, true); break;
				case WM_KEYUP: case WM_SYSKEYUP: SetKey(m, false); break;
				case WM_MOUSEWHEEL: lock (sync) wheel += (short)((m.WParam.ToInt64() >> 16) & 0xFFFF); break;
			}
			return false;
		}

		static void SetKey(Message m, bool isDown)
		{
			int vk = (int)(m.WParam.ToInt64() & 0xFF);
			long lParam = m.LParam.ToInt64();
			bool extended = (lParam & (1L << 24)) != 0;
			lock (sync)
			{
				switch (vk)
				{
					// VK_SHIFT/VK_CONTROL/VK_MENU: the side comes from the scan code (right shift 0x36) or the extended bit;
					// a release clears both sides, as the bits of a release are not always the same as the press's
					case 16: if (isDown) down[((lParam >> 16) & 0xFF) == 0x36 ? 161 : 160] = true; else down[160] = down[161] = false; break;
					case 17: if (isDown) down[extended ? 163 : 162] = true; else down[162] = down[163] = false; break;
					case 18: if (isDown) down[extended ? 165 : 164] = true; else down[164] = down[165] = false; break;
					default: down[vk] = isDown; break;
				}
			}
		}
	}

	public enum Buttons
	{
		DPadUp = 1, DPadDown = 2, DPadLeft = 4, DPadRight = 8, Start = 16, Back = 32,
		LeftShoulder = 256, RightShoulder = 512, A = 4096, B = 8192, X = 16384, Y = 32768,
	}

	public struct GamePadThumbSticks
	{
		public Vector2 Left { get { return Vector2.Zero; } }
		public Vector2 Right { get { return Vector2.Zero; } }
	}

	public struct GamePadTriggers
	{
		public float Left { get { return 0f; } }
		public float Right { get { return 0f; } }
	}

	/// <summary>The state of a pad that is not connected.</summary>
	public struct GamePadState
	{
		public GamePadThumbSticks ThumbSticks { get { return new GamePadThumbSticks(); } }
		public GamePadTriggers Triggers { get { return new GamePadTriggers(); } }
		public bool IsButtonDown(Buttons button) { return false; }
		public bool IsButtonUp(Buttons button) { return true; }
	}

	public static class GamePad
	{
		public static GamePadState GetState(PlayerIndex playerIndex) { return new GamePadState(); }
	}
}
