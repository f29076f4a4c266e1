/*
 * Declares an empty attribute for marking fields, built on Unity's PropertyAttribute.
 */
using UnityEngine;

public class HighscoreProperty : PropertyAttribute {
	/// <summary>
	/// Takes no arguments, so the attribute carries no settings.
	/// </summary>
	public HighscoreProperty() {
	}
}
