// Stand-in for XNA Framework 3.1 (math: Vector2, Vector3, Matrix, Rectangle, Point, MathHelper, PlayerIndex): real value types.
using System;

namespace Microsoft.Xna.Framework
{
	[Serializable]
	public struct Vector2 : IEquatable<Vector2>
	{
		public float X;
		public float Y;

		public Vector2(float x, float y) { X = x; Y = y; }
		public Vector2(float value) { X = value; Y = value; }

		public static Vector2 Zero { get { return new Vector2(); } }

		public static Vector2 Lerp(Vector2 a, Vector2 b, float amount)
		{
			return new Vector2(a.X + (b.X - a.X) * amount, a.Y + (b.Y - a.Y) * amount);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
		public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
		public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
		public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
		public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

		public bool Equals(Vector2 other) { return this == other; }
		public override bool Equals(object obj) { return obj is Vector2 && this == (Vector2)obj; }
		public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397); }
		public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
	}

	[Serializable]
	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
		public Vector3(Vector2 xy, float z) { X = xy.X; Y = xy.Y; Z = z; }

		public void Normalize() { float l = (float)Math.Sqrt(X * X + Y * Y + Z * Z); if (l > 0f) { X /= l; Y /= l; Z /= l; } }
		public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + "}"; }
	}

	[Serializable]
	public struct Matrix
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		static Matrix Identity
		{
			get { Matrix m = new Matrix(); m.M11 = m.M22 = m.M33 = m.M44 = 1f; return m; }
		}

		public static Matrix CreateTranslation(Vector3 v)
		{
			Matrix m = Identity; m.M41 = v.X; m.M42 = v.Y; m.M43 = v.Z; return m;
		}

		public static Matrix CreateScale(Vector3 s)
		{
			Matrix m = Identity; m.M11 = s.X; m.M22 = s.Y; m.M33 = s.Z; return m;
		}

		public static Matrix CreateRotationZ(float radians)
		{
			float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
			Matrix m = Identity; m.M11 = c; m.M12 = s; m.M21 = -s; m.M22 = c; return m;
		}

		public static Matrix operator *(Matrix a, Matrix b)
		{
			Matrix r;
			r.M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41;
			r.M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42;
			r.M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43;
			r.M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44;
			r.M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41;
			r.M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42;
			r.M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43;
			r.M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44;
			r.M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41;
			r.M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42;
			r.M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43;
			r.M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44;
			r.M41 = a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41;
			r.M42 = a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42;
			r.M43 = a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43;
			r.M44 = a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44;
			return r;
		}
	}

	[Serializable]
	public struct Point : IEquatable<Point>
	{
		public int X;
		public int Y;

		public Point(int x, int y) { X = x; Y = y; }

		public static bool operator ==(Point a, Point b) { return a.X == b.X && a.Y == b.Y; }
		public static bool operator !=(Point a, Point b) { return !(a == b); }
		public bool Equals(Point other) { return this == other; }
		public override bool Equals(object obj) { return obj is Point && this == (Point)obj; }
		public override int GetHashCode() { return X ^ (Y * 397); }
		public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
	}

	[Serializable]
	public struct Rectangle : IEquatable<Rectangle>
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;

		public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

		public int Left { get { return X; } }
		public int Top { get { return Y; } }
		public int Right { get { return X + Width; } }
		public int Bottom { get { return Y + Height; } }
		public Point Center { get { return new Point(X + Width / 2, Y + Height / 2); } }

		public bool Contains(int x, int y) { return x >= X && x < X + Width && y >= Y && y < Y + Height; }
		public bool Contains(Point p) { return Contains(p.X, p.Y); }

		public static bool operator ==(Rectangle a, Rectangle b) { return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height; }
		public static bool operator !=(Rectangle a, Rectangle b) { return !(a == b); }
		public bool Equals(Rectangle other) { return this == other; }
		public override bool Equals(object obj) { return obj is Rectangle && this == (Rectangle)obj; }
		public override int GetHashCode() { return X ^ (Y * 397) ^ (Width * 7919) ^ (Height * 104729); }
		public override string ToString() { return "{X:" + X + " Y:" + Y + " Width:" + Width + " Height:" + Height + "}"; }
	}

	public static class MathHelper
	{
		public const float Pi = (float)Math.PI;
		public const float TwoPi = (float)(Math.PI * 2.0);

		/// <summary>Wraps an angle into (-Pi, Pi].</summary>
		public static float WrapAngle(float angle)
		{
			angle = (float)Math.IEEERemainder(angle, TwoPi);
			if (angle <= -Pi) angle += TwoPi;
			else if (angle > Pi) angle -= TwoPi;
			return angle;
		}

		public static float ToDegrees(float radians) { return radians * (180f / Pi); }
	}

	public enum PlayerIndex { One = 0, Two = 1, Three = 2, Four = 3 }
}
