/*
 * Empty PropertyAttribute that marks fields such as achievementID in AchievementExample; it holds
 * no data.
 */
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;

public class AchievementProperty : PropertyAttribute
{
	public AchievementProperty ()
    {
	}
}
