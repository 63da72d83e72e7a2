// Stand-in for XNA Framework 3.1 (graphics: Color, GraphicsDevice, Texture2D, SpriteFont, SpriteBatch, enums): sizes and values are real, drawing and presenting do nothing.
using System;
using System.IO;

namespace Microsoft.Xna.Framework
{
	public class NoSuitableGraphicsDeviceException : ApplicationException
	{
	}
}

namespace Microsoft.Xna.Framework.Graphics
{
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		public byte R;
		public byte G;
		public byte B;
		public byte A;

		public Color(byte r, byte g, byte b) { R = r; G = g; B = b; A = 255; }
		public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }
		public Color(float r, float g, float b, float a) { R = ToByte(r); G = ToByte(g); B = ToByte(b); A = ToByte(a); }

		static byte ToByte(float v) { return (byte)(v <= 0f ? 0 : v >= 1f ? 255 : (int)(v * 255f + 0.5f)); }

		public static Color White { get { return new Color(255, 255, 255, 255); } }
		public static Color Black { get { return new Color(0, 0, 0, 255); } }
		public static Color Red { get { return new Color(255, 0, 0, 255); } }
		public static Color DarkGreen { get { return new Color(0, 100, 0, 255); } }
		public static Color LightGray { get { return new Color(211, 211, 211, 255); } }
		public static Color Maroon { get { return new Color(128, 0, 0, 255); } }

		public static bool operator ==(Color a, Color b) { return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }
		public bool Equals(Color other) { return this == other; }
		public override bool Equals(object obj) { return obj is Color && this == (Color)obj; }
		public override int GetHashCode() { return R | (G << 8) | (B << 16) | (A << 24); }
		public override string ToString() { return "{R:" + R + " G:" + G + " B:" + B + " A:" + A + "}"; }
	}

	public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 256 }
	public enum SpriteBlendMode { None, AlphaBlend, Additive }
	public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
	public enum SaveStateMode { None, SaveState }
	public enum TextureFilter { None, Point, Linear, Anisotropic, PyramidalQuad, GaussianQuad }
	public enum ImageFileFormat { Bmp, Jpg, Tga, Png, Dds, Ppm, Dib, Hdr, Pfm }
	public enum SurfaceFormat { Unknown = -1, Color = 1, Bgr32 = 2 }
	[Flags]
	public enum TextureUsage { None = 0, AutoGenerateMipMap = 1024, Linear = 0x40000000 }

	public class OutOfVideoMemoryException : Exception
	{
	}

	public class DeviceLostException : Exception
	{
	}

	[Serializable]
	public struct Viewport
	{
		public int Width;
		public int Height;
	}

	public class PresentationParameters
	{
		public int BackBufferWidth;
		public int BackBufferHeight;
		public SurfaceFormat BackBufferFormat = SurfaceFormat.Color;
		public IntPtr DeviceWindowHandle;
	}

	public class GraphicsDeviceInformation
	{
		public PresentationParameters PresentationParameters = new PresentationParameters();
	}

	public class PreparingDeviceSettingsEventArgs : EventArgs
	{
		public PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation graphicsDeviceInformation) { GraphicsDeviceInformation = graphicsDeviceInformation; }
		public GraphicsDeviceInformation GraphicsDeviceInformation { get; private set; }
	}

	/// <summary>The device: its viewport is the back buffer; clearing, presenting and resolving do nothing.</summary>
	public class GraphicsDevice : IDisposable
	{
		public GraphicsDevice(PresentationParameters presentationParameters) { PresentationParameters = presentationParameters; }

		public PresentationParameters PresentationParameters { get; private set; }
		public Viewport Viewport
		{
			get { return new Viewport { Width = PresentationParameters.BackBufferWidth, Height = PresentationParameters.BackBufferHeight }; }
		}

		public void Clear(Color color) { }
		public void Present(IntPtr overrideWindowHandle) { }
		public void ResolveBackBuffer(ResolveTexture2D resolveTarget) { }
		public void Dispose() { }
	}

	public class Texture2D : IDisposable
	{
		internal Texture2D(int width, int height) { Width = width; Height = height; LevelCount = 1; Format = SurfaceFormat.Color; }

		public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
			: this(width, height)
		{
			LevelCount = numberLevels; TextureUsage = usage; Format = format;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public string Name { get; set; }
		public int LevelCount { get; private set; }
		public TextureUsage TextureUsage { get; private set; }
		public SurfaceFormat Format { get; private set; }
		public bool IsDisposed { get; private set; }

		public void SetData<T>(T[] data) where T : struct { }
		public void GenerateMipMaps(TextureFilter filterType) { }
		public void Save(string filename, ImageFileFormat format) { }
		public void Dispose() { IsDisposed = true; }

		/// <summary>Reads the size from the placeholder, a PNG file saved under the .xnb name (IHDR header).</summary>
		internal static Texture2D FromPngFile(string path)
		{
			byte[] h = new byte[24];
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				int n = 0, r;
				while (n < h.Length && (r = fs.Read(h, n, h.Length - n)) > 0) n += r;
				if (n < h.Length || h[0] != 0x89 || h[1] != 'P' || h[2] != 'N' || h[3] != 'G' || h[12] != 'I' || h[13] != 'H' || h[14] != 'D' || h[15] != 'R')
					throw new InvalidDataException("\"" + path + "\" is not a PNG image.");
			}
			return new Texture2D((h[16] << 24) | (h[17] << 16) | (h[18] << 8) | h[19], (h[20] << 24) | (h[21] << 16) | (h[22] << 8) | h[23]);
		}
	}

	public class ResolveTexture2D : Texture2D
	{
		public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
			: base(graphicsDevice, width, height, numberLevels, TextureUsage.None, format) { }
	}

	/// <summary>
	/// A font measured from its placeholder file (the .xnb is plain text, one "key value" pair a line):
	///   LineSpacing &lt;int&gt;    height of one line in pixels
	///   CharWidth &lt;float&gt;   advance of every character in pixels
	/// MeasureString(s) = (longest line length * CharWidth, number of lines * LineSpacing); "" measures (0,0).
	/// </summary>
	public class SpriteFont
	{
		readonly float charWidth;

		internal SpriteFont(int lineSpacing, float charWidth) { LineSpacing = lineSpacing; this.charWidth = charWidth; }

		public int LineSpacing { get; set; }

		public Vector2 MeasureString(string text)
		{
			if (text == null) throw new ArgumentNullException("text");
			if (text.Length == 0) return Vector2.Zero;
			int lines = 1, longest = 0, current = 0;
			foreach (char c in text)
			{
				if (c == '\n') { lines++; current = 0; }
				else if (c != '\r' && ++current > longest) longest = current;
			}
			return new Vector2(longest * charWidth, lines * LineSpacing);
		}

		internal static SpriteFont FromFile(string path)
		{
			int? lineSpacing = null;
			float? charWidth = null;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] kv = line.Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
				if (kv.Length != 2) continue;
				if (kv[0] == "LineSpacing") lineSpacing = int.Parse(kv[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
				else if (kv[0] == "CharWidth") charWidth = float.Parse(kv[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (lineSpacing == null || charWidth == null)
				throw new InvalidDataException("\"" + path + "\" is not a font placeholder (needs LineSpacing and CharWidth lines).");
			return new SpriteFont(lineSpacing.Value, charWidth.Value);
		}
	}

	/// <summary>Accepts every Begin/Draw/DrawString/End the game makes and draws nothing.</summary>
	public class SpriteBatch : IDisposable
	{
		public SpriteBatch(GraphicsDevice graphicsDevice) { GraphicsDevice = graphicsDevice; }

		public GraphicsDevice GraphicsDevice { get; private set; }

		public void Begin(SpriteBlendMode blendMode) { }
		public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix) { }
		public void End() { }

		public void Draw(Texture2D texture, Vector2 position, Color color) { }
		public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { }
		public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color) { }
		public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }
		public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth) { }

		public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color) { }
		public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }
		public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth) { }

		public void Dispose() { }
	}
}
