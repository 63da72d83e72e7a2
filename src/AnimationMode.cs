/// <summary>
/// How a RepeatingSprite repeats its texture to fill its bounds.
/// </summary>
public enum AnimationMode
{
    /// <summary>
    /// Entry order fixes the underlying values. Reordering changes any stored numbers.
    /// </summary>
    None,
    Horizontal,
    Vertical,
    Both,
    Scale
}
