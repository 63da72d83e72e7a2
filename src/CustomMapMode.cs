/// <summary>
/// Which level chunks are played (Settings.useCustomMaps).
/// </summary>
public enum CustomMapMode
{
    GameLevels = 0,
    GameAndCustomLevels = 1,
    CustomLevelsOnly = 2
}
