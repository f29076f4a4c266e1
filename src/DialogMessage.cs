/*
 * One dialog step. Its delay is multiplied by Dialog.messageDelay; a delay of zero or less waits
 * until the message is skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DialogMessage
{
	[HideInInspector]
	public DialogAsset parent;
	public DialogMessageType type;
	public AudioClip audioClip;
	public DialogMessageHolder messageHolder;
	public string character;
	public string answeringCharacter;
	public float delay = 1;
	public List<DialogAnswer> answers = new List<DialogAnswer>();
}
