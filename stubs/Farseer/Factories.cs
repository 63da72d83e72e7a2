// Stand-in for Farseer Physics 2.x (Factories.BodyFactory, GeomFactory): builds bodies and rectangle/circle geoms; adds nothing to the simulator.
using System;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Mathematics;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Factories
{
	public class BodyFactory
	{
		public static BodyFactory Instance { get; } = new BodyFactory();

		public Body CreateRectangleBody(float width, float height, float mass)
		{
			lock (PhysicsSimulator.Sync) return new Body(mass, mass * (width * width + height * height) / 12f);
		}

		public Body CreateCircleBody(float radius, float mass)
		{
			lock (PhysicsSimulator.Sync) return new Body(mass, mass * radius * radius / 2f);
		}
	}

	public class GeomFactory
	{
		public static GeomFactory Instance { get; } = new GeomFactory();

		public Geom CreateRectangleGeom(Body body, float width, float height, Vector2 offset, float rotationOffset)
		{
			float w = width / 2f, h = height / 2f;
			Vertices vertices = new Vertices();
			foreach (Vector2 v in new[] { new Vector2(-w, -h), new Vector2(w, -h), new Vector2(w, h), new Vector2(-w, h) })
				vertices.Add(Vertices.Rotate(v, rotationOffset));
			lock (PhysicsSimulator.Sync) return new Geom(body, vertices, offset, rotationOffset);
		}

		public Geom CreateCircleGeom(Body body, float radius, int numberOfEdges, Vector2 offset, float rotationOffset)
		{
			Vertices vertices = new Vertices();
			for (int i = 0; i < numberOfEdges; i++)
			{
				double angle = rotationOffset + Math.PI * 2.0 * i / numberOfEdges;
				vertices.Add(new Vector2(radius * (float)Math.Cos(angle), radius * (float)Math.Sin(angle)));
			}
			lock (PhysicsSimulator.Sync) return new Geom(body, vertices, offset, rotationOffset);
		}

		public Geom CreateCircleGeom(Body body, float radius, int numberOfEdges, float collisionGridSize)
		{
			return CreateCircleGeom(body, radius, numberOfEdges, Vector2.Zero, 0f);
		}

		/// <summary>A copy of the template's shape, offsets, group and sensor flag on another body (no Tag, no handler, not added).</summary>
		public Geom CreateGeom(Body body, Geom geometry)
		{
			lock (PhysicsSimulator.Sync) return new Geom(body, geometry);
		}
	}
}
