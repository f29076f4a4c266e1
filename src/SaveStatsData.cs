/// <summary>
/// Serializable structure storing the stats about the game.
/// </summary>
public class SaveStatsData {
    public int deaths;
    public float cloudDistance;
    public float riderDistance;
    public int vinylSwitchs;
    public int feededCoconuts;
    /// <summary>
    /// No array is created here, so this stays null until it is assigned.
    /// </summary>
    public string[] openedEasterEggs;
}
