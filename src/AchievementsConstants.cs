/// <summary>
/// Keeps the game's seventeen achievement identifiers in one static string array, read in order. An
/// entry's position is its place on the statistics screen, so inserting or reordering entries
/// shifts every later one.
/// </summary>
public class AchievementsConstants {

	/*

		Achievement IDs in the order the statistics screen lists them.

	 */

	public static string[] array = new string[] {
		"com.brarelia.melderel2.firstfivefinished",
		"com.brarelia.melderel2.firstfivecleared",
		"com.brarelia.melderel2.fashionguru",
		"com.brarelia.melderel2.challenge",
		"com.brarelia.melderel2.resurected",
		"com.brarelia.melderel2.ressurectionroutine",
		"com.brarelia.melderel2.revenant",
		"com.brarelia.melderel2.cloudrider",
		"com.brarelia.melderel2.cloudridermaster",
		"com.brarelia.melderel2.cloudriderexpert",
		"com.brarelia.melderel2.humanrider",
		"com.brarelia.melderel2.eastereggforest",
		"com.brarelia.melderel2.eastereggocean",
		"com.brarelia.melderel2.eastereggfairytale",
		"com.brarelia.melderel2.eastereggelectricity",
		"com.brarelia.melderel2.eastereggcastle",
		"com.brarelia.melderel2.alleastereggs"
	};
}
