// World Cup banner event: a country label shown while the camera is inside the level chunk it was drawn for (Bootstrap.Entries).
public sealed class MatchEvent
{
	public string aic;

	public int aid;

	public int aie;
}
