// A score flag at the right edge of the screen at the height of an earlier score, labelled with the player's name.
using DemoBaseXNA.ScreenSystem;
using Microsoft.Xna.Framework;

public sealed class ScoreMarker
{
	public Vector2 dh;

	public string di;

	public Vector2 dk;

	public ScoreMarker(string name, Vector2 position, int score, ScreenManager screenManager)
	{
		this.dk = position;
		this.di = name ?? string.Empty;
		Vector2 size = screenManager.SpriteFonts.Arial.MeasureString(this.di) * 0.4f;
		while (this.di.Length > 1 && size.X > position.X - 4f)
		{
			this.di = this.di.Substring(0, this.di.Length - 1);
			size = screenManager.SpriteFonts.Arial.MeasureString(this.di) * 0.4f;
		}
		this.dh = new Vector2(position.X - size.X - 2f, position.Y);
	}
}
