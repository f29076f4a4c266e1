/*
 * Component holding two private GameObject references and no behaviour.
 */
using UnityEngine;

public class SplineCutter : MonoBehaviour 
{
	private GameObject cutter1;
	private GameObject cutter2;
}
