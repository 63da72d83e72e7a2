// Stand-in for Farseer Physics 2.x (Collisions.RayHelper, GeomPointPair): segment queries against the simulator's geoms.
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Mathematics;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Collisions
{
	public struct GeomPointPair
	{
		public Geom Geom;
	}

	public static class RayHelper
	{
		/// <summary>Every geom in the simulator whose bounding box edges (detectUsingAABB) or polygon edges cross the segment.</summary>
		public static List<GeomPointPair> LineSegmentAllGeomsIntersect(ref Vector2 point1, ref Vector2 point2, PhysicsSimulator physicsSimulator, bool detectUsingAABB)
		{
			List<GeomPointPair> result = new List<GeomPointPair>();
			lock (PhysicsSimulator.Sync)
			{
				foreach (Geom geom in physicsSimulator.GeomList)
				{
					Vertices edges = geom.WorldVertices();
					if (detectUsingAABB)
					{
						Vector2 min, max;
						edges.GetBounds(out min, out max);
						edges = new Vertices { min, new Vector2(max.X, min.Y), max, new Vector2(min.X, max.Y) };
					}
					List<Vector2> points = new List<Vector2>();
					Vector2 hit;
					for (int i = 0; i < edges.Count; i++)
						if (Vertices.SegmentsCross(point1, point2, edges[i], edges[(i + 1) % edges.Count], out hit)) points.Add(hit);
					if (points.Count > 0) result.Add(new GeomPointPair { Geom = geom });
				}
			}
			return result;
		}
	}
}
