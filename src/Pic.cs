// Content asset names used directly in the code (no string table id).
public static class Pic
{
    /// <summary>
    /// Both are content asset names without file extensions.
    /// </summary>
    public const string Welcome = "Images/welcome";   // splash logo, loaded as is
    public const string Propeller = "propeller";         // propeller hat frames (2x2 of 32x32), relative to the theme folder
}
