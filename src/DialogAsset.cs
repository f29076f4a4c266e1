/*
 * Authored dialog data: speaker names, the wrong-answer bubble prefab and the ordered messages.
 */
using System.Collections.Generic;
using UnityEngine;
public class DialogAsset : ScriptableObject
{
	public string[] characters;
	public DialogMessageHolder wrongAnswerHolder;
	public List<DialogMessage> messages = new List<DialogMessage>();
}
