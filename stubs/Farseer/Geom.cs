// Stand-in for Farseer Physics 2.x (Collisions.Geom, CollisionEventHandler, ContactList): polygon collision shapes attached to bodies.
using System;
using System.Collections.Generic;
using System.Threading;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Mathematics;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Collisions
{
	public delegate bool CollisionEventHandler(Geom geometry1, Geom geometry2, ContactList contactList);

	/// <summary>World points where two geoms overlap (never empty when handed to a handler).</summary>
	public class ContactList : List<Vector2>
	{
	}

	public class Geom : IDisposable
	{
		private static int lastId;
		internal readonly int Id;
		internal readonly Vertices LocalVertices;
		internal readonly Vector2 Offset;
		internal readonly float RotationOffset;
		internal bool ResponseEnabled = true;
		private bool isSensor;
		public CollisionEventHandler OnCollision;

		internal Geom(Body body, Vertices localVertices, Vector2 offset, float rotationOffset)
		{
			Id = Interlocked.Increment(ref lastId);
			Body = body;
			LocalVertices = localVertices;
			Offset = offset;
			RotationOffset = rotationOffset;
			body.Disposed += delegate { Dispose(); };
			if (body.IsDisposed) Dispose();
		}

		internal Geom(Body body, Geom template) : this(body, template.LocalVertices, template.Offset, template.RotationOffset)
		{
			CollisionGroup = template.CollisionGroup;
			FrictionCoefficient = template.FrictionCoefficient;
			isSensor = template.isSensor;
			ResponseEnabled = template.ResponseEnabled;
		}

		public Body Body { get; private set; }
		public int CollisionGroup { get; set; }
		public object Tag { get; set; }
		public float FrictionCoefficient { get; set; }
		public bool IsDisposed { get; private set; }

		/// <summary>A sensor makes its body static and gets callbacks but no physical response.</summary>
		public bool IsSensor
		{
			get { return isSensor; }
			set { isSensor = value; Body.IsStatic = value; ResponseEnabled = !value; }
		}

		public Vector2 Position { get { return Body.Position + Vertices.Rotate(Offset, Body.Rotation); } }

		public bool Collide(Geom geometry) { return Intersect(geometry) != null; }

		public void Dispose() { IsDisposed = true; }

		internal Vertices WorldVertices()
		{
			Vertices world = new Vertices();
			Vector2 position = Body.Position;
			float rotation = Body.Rotation;
			foreach (Vector2 v in LocalVertices)
				world.Add(position + Vertices.Rotate(Offset + v, rotation));
			return world;
		}

		/// <summary>Bounding boxes first, then the vertices of each shape inside the other, then crossing edges; null when apart.</summary>
		internal ContactList Intersect(Geom other)
		{
			Vertices a = WorldVertices(), b = other.WorldVertices();
			Vector2 aMin, aMax, bMin, bMax;
			a.GetBounds(out aMin, out aMax);
			b.GetBounds(out bMin, out bMax);
			if (aMax.X < bMin.X || bMax.X < aMin.X || aMax.Y < bMin.Y || bMax.Y < aMin.Y) return null;
			ContactList contacts = new ContactList();
			foreach (Vector2 p in a) if (b.Encloses(p)) contacts.Add(p);
			foreach (Vector2 p in b) if (a.Encloses(p)) contacts.Add(p);
			if (contacts.Count == 0)
			{
				Vector2 hit;
				for (int i = 0; i < a.Count; i++)
					for (int j = 0; j < b.Count; j++)
						if (Vertices.SegmentsCross(a[i], a[(i + 1) % a.Count], b[j], b[(j + 1) % b.Count], out hit)) contacts.Add(hit);
			}
			return contacts.Count > 0 ? contacts : null;
		}
	}
}
