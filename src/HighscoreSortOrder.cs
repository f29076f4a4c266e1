/// <summary>
/// Which of two scores is the better one.
/// </summary>
public enum HighscoreSortOrder
{
    lowToHigh,
    highToLow
}
