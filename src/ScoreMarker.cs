// A score flag at the right edge of the screen at the height of an earlier score, labelled with the player's name.
using DemoBaseXNA.ScreenSystem;
using Microsoft.Xna.Framework;

public sealed class ScoreMarker
{
	public Vector2 TextPosition;

	public string Name;

	public Vector2 Position;

	public ScoreMarker(string name, Vector2 position, int score, ScreenManager screenManager)
	{
		this.Position = position;
		this.Name = name ?? string.Empty;
		Vector2 size = screenManager.SpriteFonts.Arial.MeasureString(this.Name) * 0.4f;
		// Characters are dropped from the end until the name, at 0.4 scale, fits left of the flag
		// with 4 px to spare. At least one character is always kept, even if it still does not
		// fit.
		while (this.Name.Length > 1 && size.X > position.X - 4f)
		{
			this.Name = this.Name.Substring(0, this.Name.Length - 1);
			size = screenManager.SpriteFonts.Arial.MeasureString(this.Name) * 0.4f;
		}
		// The text ends 2 px left of the flag.
		this.TextPosition = new Vector2(position.X - size.X - 2f, position.Y);
	}
}
