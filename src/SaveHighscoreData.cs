using System;

/// <summary>
/// Serializable structure storing an highscore and it's value.
/// </summary>
public class SaveHighscoreData {
    public string ID;
    public int value;

    /// <summary>
    /// Leaves ID null and value at zero.
    /// </summary>
    public SaveHighscoreData() {
    }

    public SaveHighscoreData(string ID, int value) {
        this.ID = ID;
        this.value = value;
    }
}
