/*
 * Defines highscore entries and an asset that stores them. Entries can be looked up by local ID or
 * by REST API ID, and each entry keeps the better of two scores according to its sort order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SVGImporter;

[Serializable]
public class Highscore {
	public string name;

    public VrSVGAsset icon;

	// ID is used internally for local highscore objects
	public string ID;

	// use restApiID to retrieve - and submit scores
	public string restApiID;

    public HighscoreFormatType format;
    public HighscoreSortOrder order;

	[LanguageKeyProperty]
	public string captionKey;

	[LanguageKeyProperty]
	public string descriptionKey;

    /// <summary>
    /// Returns newScore only when it is strictly better. With highToLow, old 50 and new 70 give 70;
    /// with any other order they give 50. Ties keep oldScore.
    /// </summary>
    public int Get (int oldScore, int newScore) {

		if (this.order == HighscoreSortOrder.highToLow) {
			if (newScore > oldScore)
                return newScore;
		}else {
            if (newScore < oldScore)
                return newScore;
        }

        return oldScore;
    }
}

public class HighscoreAsset : ScriptableObject {

	public List<Highscore> highscores;

	public Highscore GetHighscore (string ID) {

		if (highscores == null)
			return null;

		for (int i = 0; i < highscores.Count; i++) {
			// Null entries and blank IDs are skipped; when IDs are duplicated, the first entry
			// wins.
			if (highscores[i] == null || highscores[i].ID == null || highscores[i].ID.Length == 0)
				continue;
			if (highscores[i].ID == ID)
				return highscores[i];
		}

		return null;
	}

	public Highscore GetHighscoreRestAPI (string ID) {

		if (highscores == null)
			return null;

		for (int i = 0; i < highscores.Count; i++) {
			// Same scan as GetHighscore, but matched on restApiID.
			if (highscores[i] == null || highscores[i].restApiID == null || highscores[i].restApiID.Length == 0)
				continue;
			if (highscores[i].restApiID == ID)
				return highscores[i];
		}

		return null;
	}
}
