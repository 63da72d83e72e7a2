/// <summary>
/// One score: player name, score, date (short date string) and the checksum of the score file's line.
/// </summary>
public sealed class ScoreEntry
{
    public string Name;
    public int Score;
    public string Date;
    public string checksum;

    /// <summary>
    /// Entries built without a checksum get an empty one.
    /// </summary>
    public ScoreEntry(string name, int score, string date)
        : this(name, score, date, string.Empty)
    {
    }

    public ScoreEntry(string name, int score, string date, string checksum)
    {
        this.Name = name;
        this.Score = score;
        this.Date = date;
        this.checksum = checksum;
    }
}
