// Stand-in for Farseer Physics 2.x (Mathematics.Vertices): a polygon's corners plus the geometry tests the stand-in needs.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Mathematics
{
	public class Vertices : List<Vector2>
	{
		internal const float TwoPi = (float)(Math.PI * 2.0);

		internal static Vector2 Rotate(Vector2 v, float angle)
		{
			if (angle == 0f) return v;
			float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
			return new Vector2(v.X * c - v.Y * s, v.X * s + v.Y * c);
		}

		internal static float WrapAngle(float angle)
		{
			angle -= TwoPi * (float)Math.Floor(angle / TwoPi);
			return angle >= TwoPi || angle < 0f ? 0f : angle;
		}

		internal void GetBounds(out Vector2 min, out Vector2 max)
		{
			min = new Vector2(float.MaxValue, float.MaxValue);
			max = new Vector2(float.MinValue, float.MinValue);
			foreach (Vector2 v in this)
			{
				min.X = Math.Min(min.X, v.X); min.Y = Math.Min(min.Y, v.Y);
				max.X = Math.Max(max.X, v.X); max.Y = Math.Max(max.Y, v.Y);
			}
		}

		// even-odd crossing test
		internal bool Encloses(Vector2 p)
		{
			bool inside = false;
			for (int i = 0, j = Count - 1; i < Count; j = i++)
			{
				Vector2 a = this[i], b = this[j];
				if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
					inside = !inside;
			}
			return inside;
		}

		internal static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 hit)
		{
			hit = a;
			float rx = b.X - a.X, ry = b.Y - a.Y, sx = d.X - c.X, sy = d.Y - c.Y;
			float den = rx * sy - ry * sx;
			if (den == 0f) return false;
			float t = ((c.X - a.X) * sy - (c.Y - a.Y) * sx) / den;
			float u = ((c.X - a.X) * ry - (c.Y - a.Y) * rx) / den;
			if (t < 0f || t > 1f || u < 0f || u > 1f) return false;
			hit = new Vector2(a.X + t * rx, a.Y + t * ry);
			return true;
		}
	}
}
