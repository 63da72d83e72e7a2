/// <summary>
/// One score: player name, score, date (short date string) and the checksum of the score file's line.
/// </summary>
public sealed class ScoreEntry
{
    public string Name;
    public int Score;
    public string Place;
    public string checksum;

    public ScoreEntry(string name, int score, string time)
        : this(name, score, time, string.Empty)
    {
    }

    public ScoreEntry(string name, int score, string time, string checksum)
    {
        this.Name = name;
        this.Score = score;
        this.Place = time;
        this.checksum = checksum;
    }
}
