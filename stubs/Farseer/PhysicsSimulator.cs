// Stand-in for Farseer Physics 2.x (PhysicsSimulator): deferred add/remove, collision callbacks, impulses, gravity and integration.
using System;
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics
{
	public class PhysicsSimulator
	{
		/// <summary>One lock for every simulator, factory and query call (levels are built on a background thread).</summary>
		internal static readonly object Sync = new object();

		public Vector2 Gravity;
		internal readonly List<Geom> GeomList = new List<Geom>();
		private readonly List<Body> bodyList = new List<Body>();
		private readonly List<KeyValuePair<object, bool>> pending = new List<KeyValuePair<object, bool>>();

		public PhysicsSimulator(Vector2 gravity) { Gravity = gravity; }

		public void Add(Body body) { Queue(body, true); }
		public void Add(Geom geometry) { Queue(geometry, true); }
		public void Remove(Body body) { Queue(body, false); }
		public void Remove(Geom geometry) { Queue(geometry, false); }

		private void Queue(object item, bool add)
		{
			if (item == null) return;
			lock (Sync) pending.Add(new KeyValuePair<object, bool>(item, add));
		}

		/// <summary>Empties the simulator (bodies, geoms and pending changes); gravity stays.</summary>
		public void Clear()
		{
			lock (Sync)
			{
				bodyList.Clear();
				GeomList.Clear();
				pending.Clear();
			}
		}

		public void Update(float dt)
		{
			lock (Sync)
			{
				ApplyPending();
				List<Geom[]> responses = Collide();
				foreach (Body body in bodyList.ToArray())
				{
					if (!Moves(body)) continue;
					body.LinearVelocity += body.Impulse * body.InverseMass;
					if (!body.IgnoreGravity) body.LinearVelocity += Gravity * dt;
					body.Impulse = Vector2.Zero;
					if (body.MomentOfInertia > 0f)
					{
						float w = body.AngularVelocity;
						body.AngularVelocity += (body.Torque - body.RotationalDragCoefficient * w * Math.Abs(w)) / body.MomentOfInertia * dt;
					}
					body.Torque = 0f;
				}
				foreach (Geom[] pair in responses) Separate(pair[0], pair[1]);
				foreach (Body body in bodyList.ToArray())
				{
					if (!Moves(body)) continue;
					body.Position += body.LinearVelocity * dt;
					body.Rotation += body.AngularVelocity * dt;
				}
			}
		}

		private static bool Moves(Body body) { return !body.IsStatic && body.Enabled && !body.IsDisposed; }

		private void ApplyPending()
		{
			foreach (KeyValuePair<object, bool> change in pending)
			{
				Body body = change.Key as Body;
				if (body != null)
				{
					bodyList.Remove(body);
					if (change.Value) bodyList.Add(body);
				}
				else
				{
					Geom geom = (Geom)change.Key;
					GeomList.Remove(geom);
					if (change.Value) GeomList.Add(geom);
				}
			}
			pending.Clear();
			bodyList.RemoveAll(b => b.IsDisposed);
			GeomList.RemoveAll(g => g.IsDisposed || g.Body.IsDisposed);
			GeomList.Sort((x, y) => x.Id.CompareTo(y.Id));
		}

		/// <summary>Runs the handlers of every overlapping pair (lower id first); returns the pairs that get a physical response.</summary>
		private List<Geom[]> Collide()
		{
			List<Geom[]> responses = new List<Geom[]>();
			Geom[] geoms = GeomList.ToArray();
			for (int i = 0; i < geoms.Length; i++)
			{
				for (int j = i + 1; j < geoms.Length; j++)
				{
					Geom a = geoms[i], b = geoms[j];
					if (!CanCollide(a, b)) continue;
					ContactList contacts = a.Intersect(b);
					if (contacts == null) continue;
					bool keep = a.OnCollision == null || a.OnCollision(a, b, contacts);
					if (keep && b.OnCollision != null) keep = b.OnCollision(b, a, contacts);
					if (keep && a.ResponseEnabled && b.ResponseEnabled) responses.Add(new[] { a, b });
				}
			}
			return responses;
		}

		private static bool CanCollide(Geom a, Geom b)
		{
			Body ba = a.Body, bb = b.Body;
			if (a.IsDisposed || b.IsDisposed || ba == bb || !ba.Enabled || !bb.Enabled) return false;
			if (ba.IsStatic && bb.IsStatic) return false;
			return a.CollisionGroup == 0 || a.CollisionGroup != b.CollisionGroup;
		}

		/// <summary>Pushes the bodies apart along the shallower bounding-box overlap and cancels the approaching velocity.</summary>
		private static void Separate(Geom a, Geom b)
		{
			Body ba = a.Body, bb = b.Body;
			float ia = Moves(ba) ? ba.InverseMass : 0f, ib = Moves(bb) ? bb.InverseMass : 0f;
			if (ia + ib <= 0f) return;
			Vector2 aMin, aMax, bMin, bMax;
			a.WorldVertices().GetBounds(out aMin, out aMax);
			b.WorldVertices().GetBounds(out bMin, out bMax);
			float dx = Math.Min(aMax.X, bMax.X) - Math.Max(aMin.X, bMin.X);
			float dy = Math.Min(aMax.Y, bMax.Y) - Math.Max(aMin.Y, bMin.Y);
			if (dx <= 0f || dy <= 0f) return;
			Vector2 normal = dx < dy
				? new Vector2(aMin.X + aMax.X < bMin.X + bMax.X ? 1f : -1f, 0f)
				: new Vector2(0f, aMin.Y + aMax.Y < bMin.Y + bMax.Y ? 1f : -1f);
			float depth = Math.Min(dx, dy) / (ia + ib);
			ba.Position -= normal * (depth * ia);
			bb.Position += normal * (depth * ib);
			Vector2 relative = bb.LinearVelocity - ba.LinearVelocity;
			float approach = relative.X * normal.X + relative.Y * normal.Y;
			if (approach >= 0f) return;
			float j = -approach / (ia + ib);
			ba.LinearVelocity -= normal * (j * ia);
			bb.LinearVelocity += normal * (j * ib);
		}
	}
}
