/// <summary>
/// How a highscore value reads: a plain number or a time in hundredths of a second.
/// </summary>
public enum HighscoreFormatType
{
    number,
    time
}
