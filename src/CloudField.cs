// Snow-theme weather layer: flakes drifting down the screen, in screen coordinates, following the camera's scroll.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Keeps FlakeCount flakes, each with its own speed, scale and sway phase, inside a 320 x 480 area.
/// </summary>
public sealed class CloudField
{
	private const int FlakeCount = 40;

	private Texture2D texture;

	private Vector2[] positions;

	private float[] speeds;

	private float[] scales;

	private float[] phases;

	public void Initialize(ContentManager content)
	{
		this.texture = Bootstrap.LoadContent<Texture2D>(content, GameplayScreen.ResolveAssetPath("snowflake"));
		this.positions = new Vector2[FlakeCount];
		this.speeds = new float[FlakeCount];
		this.scales = new float[FlakeCount];
		this.phases = new float[FlakeCount];
		for (int i = 0; i < FlakeCount; i++)
		{
			this.positions[i] = new Vector2(GameplayScreen.Rng.Next(0, 320), GameplayScreen.Rng.Next(0, 480));
			// Next's upper bound is exclusive, so scale runs 0.3 to 1.0 in steps of 0.1. Speed is
			// then 32 to 60 px/s.
			this.scales[i] = (float)GameplayScreen.Rng.Next(3, 11) / 10f;
			this.speeds[i] = 20f + 40f * this.scales[i];
			this.phases[i] = (float)GameplayScreen.Rng.NextDouble() * MathHelper.TwoPi;
		}
	}

	public void Update(GameTime gameTime)
	{
		float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
		float scroll = GameplayScreen.Instance.scrollDelta;
		for (int i = 0; i < FlakeCount; i++)
		{
			this.phases[i] = this.phases[i] + elapsed;
			// The sway is applied per update, not per second, so its width depends on the frame
			// rate.
			this.positions[i].X = this.positions[i].X + (float)Math.Sin(this.phases[i]) * 0.3f;
			// The camera scroll is multiplied by scale, so bigger flakes follow the scroll more
			// than small ones.
			this.positions[i].Y = this.positions[i].Y + this.speeds[i] * elapsed + scroll * this.scales[i];
			float height = (float)this.texture.Height * this.scales[i];
			// The overshoot is kept when wrapping. A flake leaving the bottom re-enters above the
			// top at a new random X. One more than its own height above the top reappears at the
			// bottom.
			if (this.positions[i].Y > 480f)
			{
				this.positions[i] = new Vector2(GameplayScreen.Rng.Next(0, 320), this.positions[i].Y - 480f - height);
			}
			else if (this.positions[i].Y < -height)
			{
				this.positions[i].Y = this.positions[i].Y + 480f + height;
			}
			if (this.positions[i].X > 320f)
			{
				this.positions[i].X = this.positions[i].X - 320f;
			}
			else if (this.positions[i].X < -(float)this.texture.Width)
			{
				this.positions[i].X = this.positions[i].X + 320f;
			}
		}
	}

	public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
	{
		for (int i = 0; i < FlakeCount; i++)
		{
			spriteBatch.Draw(this.texture, this.positions[i], null, Color.White, 0f, Vector2.Zero, this.scales[i], SpriteEffects.None, 0f);
		}
	}
}
