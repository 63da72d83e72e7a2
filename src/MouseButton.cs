/// <summary>
/// The mouse buttons InputState tells apart.
/// </summary>
public enum MouseButton
{
    /// <summary>
    /// Values follow declaration order, so Left is 0 and XB2 is 4.
    /// </summary>
    Left,
    Middle,
    Right,
    XB1,
    XB2
}
