/*
 * Defines a MonoBehaviour whose Start and Update bodies are empty, so it has no runtime effect.
 */
using UnityEngine;
using Rewired;

public class DragBulbHelp : MonoBehaviour
{
		void Start () {
	
		}
	
		void Update () {
		}
}
