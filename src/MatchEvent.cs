// World Cup banner event: a country label shown while the camera is inside the level chunk it was drawn for (Bootstrap.MatchEvents).
public sealed class MatchEvent
{
	public string Country;

	/// <summary>
	/// Bottom and Top bound the level chunk this label belongs to.
	/// </summary>
	public int Bottom;

	public int Top;
}
