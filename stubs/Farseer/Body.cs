// Stand-in for Farseer Physics 2.x (Dynamics.Body): a rigid body with mass, queued impulses, torque, static/enabled flags and disposal.
using System;
using FarseerGames.FarseerPhysics.Mathematics;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Dynamics
{
	public class Body : IDisposable
	{
		public Vector2 LinearVelocity;
		public Vector2 Position;
		internal float AngularVelocity;
		internal float MomentOfInertia;
		internal Vector2 Impulse;
		internal float Torque;
		private float rotation;

		internal Body(float mass, float momentOfInertia)
		{
			Mass = mass;
			MomentOfInertia = momentOfInertia;
		}

		public float Rotation { get { return rotation; } set { rotation = Vertices.WrapAngle(value); } }
		public float Mass { get; set; }
		public bool IsStatic { get; set; }
		public bool Enabled { get; set; } = true;
		public bool IgnoreGravity { get; set; }
		public float RotationalDragCoefficient { get; set; } = 0.001f;
		public bool IsDisposed { get; private set; }
		public event EventHandler<EventArgs> Disposed;

		internal float InverseMass { get { return IsStatic || Mass <= 0f ? 0f : 1f / Mass; } }

		public void ApplyImpulse(Vector2 impulse) { lock (PhysicsSimulator.Sync) Impulse += impulse; }
		public void ApplyTorque(float torque) { lock (PhysicsSimulator.Sync) Torque += torque; }
		// the only force is gravity, which the step adds itself; nothing else accumulates forces
		public void ClearForce() { }
		public void ClearImpulse() { lock (PhysicsSimulator.Sync) Impulse = Vector2.Zero; }
		public void ClearTorque() { lock (PhysicsSimulator.Sync) Torque = 0f; }

		public void Dispose()
		{
			if (IsDisposed) return;
			IsDisposed = true;
			EventHandler<EventArgs> handler = Disposed;
			if (handler != null) handler(this, EventArgs.Empty);
		}
	}
}
