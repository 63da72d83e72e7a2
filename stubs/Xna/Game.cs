// Stand-in for XNA Framework 3.1 (application model: Game, GameWindow, GameTime, components, GraphicsDeviceManager): a WinForms window and a fixed-step Update/Draw loop.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
	public class GameTime
	{
		public GameTime() { }

		/// <summary>
		/// The two real-time arguments are dropped in this stub, while XNA 3.1 keeps them as
		/// TotalRealTime and ElapsedRealTime.
		/// </summary>
		public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
		{
			TotalGameTime = totalGameTime;
			ElapsedGameTime = elapsedGameTime;
		}

		public TimeSpan ElapsedGameTime { get; private set; }
		public TimeSpan TotalGameTime { get; private set; }
	}

	public class GameServiceContainer : IServiceProvider
	{
		readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

		/// <summary>
		/// This stub has no AddService, so GetService always gives null; XNA's container lets
		/// services be added and then returns them.
		/// </summary>
		public object GetService(Type type)
		{
			object provider;
			return services.TryGetValue(type, out provider) ? provider : null;
		}
	}

	public class GameComponent : IDisposable
	{
		public GameComponent(Game game)
		{
			if (game == null) throw new ArgumentNullException("game");
			Game = game;
			Enabled = true;
		}

		public Game Game { get; private set; }
		public bool Enabled { get; set; }

		public virtual void Initialize() { }
		public virtual void Update(GameTime gameTime) { }

		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose(bool disposing) { }
	}

	/// <summary>Initialize loads the content once the device exists; Dispose unloads it.</summary>
	public class DrawableGameComponent : GameComponent
	{
		bool contentLoaded;

		public DrawableGameComponent(Game game) : base(game) { Visible = true; }

		public bool Visible { get; set; }
		public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

		public override void Initialize()
		{
			base.Initialize();
			if (GraphicsDevice != null && !contentLoaded)
			{
				contentLoaded = true;
				LoadContent();
			}
		}

		public virtual void Draw(GameTime gameTime) { }
		protected virtual void LoadContent() { }
		protected virtual void UnloadContent() { }

		protected override void Dispose(bool disposing)
		{
			if (disposing && contentLoaded)
			{
				contentLoaded = false;
				UnloadContent();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>Components added while the game runs are initialised at once.</summary>
	public sealed class GameComponentCollection : Collection<GameComponent>
	{
		readonly Game game;

		internal GameComponentCollection(Game game) { this.game = game; }

		protected override void InsertItem(int index, GameComponent item)
		{
			if (item == null) throw new ArgumentNullException("item");
			base.InsertItem(index, item);
			if (game.initialized) item.Initialize();
		}
	}

	/// <summary>The game window: a WinForms Form, so Control.FromHandle(Handle) finds it.</summary>
	public class GameWindow
	{
		internal readonly Form Form;

		internal GameWindow()
		{
			Form = new WindowForm();
			Form.StartPosition = FormStartPosition.CenterScreen;
			AllowUserResizing = false;
			SetClientSize(GraphicsDeviceManager.DefaultBackBufferWidth, GraphicsDeviceManager.DefaultBackBufferHeight);
		}

		public IntPtr Handle { get { return Form.Handle; } }

		public string Title
		{
			get { return Form.Text; }
			set { Form.Text = value ?? string.Empty; }
		}

		public bool AllowUserResizing
		{
			get { return Form.FormBorderStyle == FormBorderStyle.Sizable; }
			set
			{
				Form.FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
				Form.MaximizeBox = value;
			}
		}

		public Rectangle ClientBounds
		{
			get
			{
				System.Drawing.Rectangle r = Form.RectangleToScreen(Form.ClientRectangle);
				return new Rectangle(r.X, r.Y, r.Width, r.Height);
			}
		}

		internal void SetClientSize(int width, int height)
		{
			if (!Form.IsDisposed) Form.ClientSize = new System.Drawing.Size(width, height);
		}

		/// <summary>As on Windows, the window is never smaller than its frame: under Mono its client area could go below zero.</summary>
		sealed class WindowForm : Form
		{
			protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
			{
				System.Drawing.Size frame = SizeFromClientSize(System.Drawing.Size.Empty);
				base.SetBoundsCore(x, y, Math.Max(width, frame.Width), Math.Max(height, frame.Height), specified);
			}
		}
	}

	/// <summary>Creates the device for the game's window with the preferred back-buffer size.</summary>
	public class GraphicsDeviceManager : IDisposable
	{
		public const int DefaultBackBufferWidth = 800;
		public const int DefaultBackBufferHeight = 600;

		readonly Game game;
		GraphicsDevice device;

		public GraphicsDeviceManager(Game game)
		{
			if (game == null) throw new ArgumentNullException("game");
			this.game = game;
			game.graphicsManager = this;
			PreferredBackBufferWidth = DefaultBackBufferWidth;
			PreferredBackBufferHeight = DefaultBackBufferHeight;
			SynchronizeWithVerticalRetrace = true;
		}

		public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

		public int PreferredBackBufferWidth { get; set; }
		public int PreferredBackBufferHeight { get; set; }
		/// <summary>
		/// IsFullScreen and SynchronizeWithVerticalRetrace are only stored in this stub, whereas
		/// XNA applies them to the device on ApplyChanges.
		/// </summary>
		public bool IsFullScreen { get; set; }
		public bool SynchronizeWithVerticalRetrace { get; set; }
		public GraphicsDevice GraphicsDevice { get { return device; } }

		/// <summary>Creates the device, or gives it the preferred back-buffer size, and sizes the window to it.</summary>
		public void ApplyChanges()
		{
			if (device == null)
			{
				CreateDevice();
				return;
			}
			device.PresentationParameters.BackBufferWidth = PreferredBackBufferWidth;
			device.PresentationParameters.BackBufferHeight = PreferredBackBufferHeight;
			game.Window.SetClientSize(PreferredBackBufferWidth, PreferredBackBufferHeight);
		}

		internal void CreateDevice()
		{
			if (device != null) return;
			GraphicsDeviceInformation info = new GraphicsDeviceInformation();
			info.PresentationParameters.BackBufferWidth = PreferredBackBufferWidth;
			info.PresentationParameters.BackBufferHeight = PreferredBackBufferHeight;
			info.PresentationParameters.DeviceWindowHandle = game.Window.Handle;
			EventHandler<PreparingDeviceSettingsEventArgs> handler = PreparingDeviceSettings;
			if (handler != null) handler(this, new PreparingDeviceSettingsEventArgs(info));
			device = new GraphicsDevice(info.PresentationParameters);
			game.Window.SetClientSize(info.PresentationParameters.BackBufferWidth, info.PresentationParameters.BackBufferHeight);
		}

		public void Dispose()
		{
			if (device != null) device.Dispose();
		}
	}

	/// <summary>
	/// Run: creates the device, calls Initialize (components, then their content), shows the window, then calls
	/// Update and Draw every TargetElapsedTime with Application.DoEvents in between, until Exit() or the window closes.
	/// </summary>
	public class Game : IDisposable
	{
		readonly GameWindow window;
		internal GraphicsDeviceManager graphicsManager;
		GraphicsDevice defaultDevice;
		internal bool initialized;
		bool exitRequested, windowClosed, disposed;
		TimeSpan targetElapsedTime = TimeSpan.FromTicks(166667);

		public Game()
		{
			window = new GameWindow();
			window.Form.FormClosed += delegate { windowClosed = true; };
			Services = new GameServiceContainer();
			Components = new GameComponentCollection(this);
			IsFixedTimeStep = true;
			InactiveSleepTime = TimeSpan.FromMilliseconds(20);
			Mouse.WindowHandle = window.Handle;
		}

		public GameWindow Window { get { return window; } }
		public GameComponentCollection Components { get; private set; }
		public GameServiceContainer Services { get; private set; }
		/// <summary>
		/// IsMouseVisible and InactiveSleepTime are only stored here; XNA hides the cursor when
		/// IsMouseVisible is false and sleeps while the game is inactive.
		/// </summary>
		public bool IsMouseVisible { get; set; }
		public bool IsFixedTimeStep { get; set; }
		public TimeSpan InactiveSleepTime { get; set; }

		public TimeSpan TargetElapsedTime
		{
			get { return targetElapsedTime; }
			set
			{
				if (value <= TimeSpan.Zero) throw new ArgumentOutOfRangeException("value");
				targetElapsedTime = value;
			}
		}

		public GraphicsDevice GraphicsDevice
		{
			get { return graphicsManager != null ? graphicsManager.GraphicsDevice : defaultDevice; }
		}

		public void Run()
		{
			if (graphicsManager != null) graphicsManager.CreateDevice();
			else
			{
				PresentationParameters pp = new PresentationParameters();
				pp.BackBufferWidth = GraphicsDeviceManager.DefaultBackBufferWidth;
				pp.BackBufferHeight = GraphicsDeviceManager.DefaultBackBufferHeight;
				pp.DeviceWindowHandle = window.Handle;
				defaultDevice = new GraphicsDevice(pp);
			}
			Initialize();
			initialized = true;
			if (exitRequested || windowClosed || window.Form.IsDisposed) return;
			window.Form.Show();

			Stopwatch clock = Stopwatch.StartNew();
			TimeSpan total = TimeSpan.Zero, last = TimeSpan.Zero, next = TimeSpan.Zero;
			GameTime gameTime = new GameTime();
			while (true)
			{
				Application.DoEvents();
				if (exitRequested || windowClosed || window.Form.IsDisposed) break;
				TimeSpan now = clock.Elapsed;
				TimeSpan step = TargetElapsedTime;
				if (IsFixedTimeStep)
				{
					if (now < next)
					{
						Thread.Sleep(Math.Max(1, (int)(next - now).TotalMilliseconds));
						continue;
					}
					for (int updates = 0; now >= next && updates < 5 && !exitRequested; updates++)
					{
						total += step;
						next += step;
						gameTime = new GameTime(now, step, total, step);
						Update(gameTime);
					}
					if (now >= next) next = now + step;   // far behind (e.g. after a modal dialog): drop the backlog
				}
				else
				{
					TimeSpan elapsed = now - last;
					last = now;
					total += elapsed;
					gameTime = new GameTime(now, elapsed, total, elapsed);
					Update(gameTime);
				}
				if (exitRequested || windowClosed || window.Form.IsDisposed) break;
				Draw(gameTime);
			}
			if (!window.Form.IsDisposed) window.Form.Close();
		}

		public void Exit() { exitRequested = true; }

		/// <summary>Initialises every component (a DrawableGameComponent then loads its content).</summary>
		protected virtual void Initialize()
		{
			foreach (GameComponent component in new List<GameComponent>(Components)) component.Initialize();
		}

		protected virtual void Update(GameTime gameTime)
		{
			foreach (GameComponent component in new List<GameComponent>(Components))
				if (component.Enabled) component.Update(gameTime);
		}

		protected virtual void Draw(GameTime gameTime)
		{
			foreach (GameComponent component in new List<GameComponent>(Components))
			{
				DrawableGameComponent drawable = component as DrawableGameComponent;
				if (drawable != null && drawable.Visible) drawable.Draw(gameTime);
			}
		}

		/// <summary>Called when the device cannot be made; this stand-in's device always can.</summary>
		protected virtual bool ShowMissingRequirementMessage(Exception exception) { return false; }

		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

		protected virtual void Dispose(bool disposing)
		{
			if (!disposing || disposed) return;
			disposed = true;
			foreach (GameComponent component in new List<GameComponent>(Components)) component.Dispose();
			if (graphicsManager != null) graphicsManager.Dispose();
			if (defaultDevice != null) defaultDevice.Dispose();
			if (!window.Form.IsDisposed) window.Form.Dispose();
		}
	}
}
