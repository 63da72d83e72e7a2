// The game's themes, in the order of Bootstrap.SetTheme's switch (Default = 0; Ooga is the secret last one).
public enum Themes
{
    /// <summary>
    /// Values follow declaration order, so inserting or reordering members shifts the numbers the
    /// switch relies on.
    /// </summary>
    Default,
    Snow,
    Water,
    Halloween,
    Bunny,
    Creeps,
    WorldCup,
    Jungle,
    Space,
    Ghost,
    Ooga
}
