public class HighscoresConstants {

	/*

		This file is used to add the supported highscore types,
		You can use the highscore type ID's specified in the highscore asset anywhere
		in your game if that enables more easy processing of score types

	 */

	// Define supported Highscore types here
    public const string TEST = "TEST_ID";


	// do not modify code below!
	public const string AssetPath = "Highscores";
	/// <summary>
	/// Every constant above must also be listed here, otherwise GetIndex returns -1 for it.
	/// </summary>
	public static string[] array = new string[] {
        TEST
	};

	/// <summary>
	/// Returns -1 when the name is not found.
	/// </summary>
	public static int GetIndex (string name) {
		int index = -1;
		for (int i = 0; i < array.Length; i++) {
			if (array[i] == name){
				index = i;
				break;
			}
		}
		return index;
	}
}
