/*
 * Loads the scene named in level as soon as this component wakes.
 */
using UnityEngine;

public class LoadLevelOnLoad : MonoBehaviour 
{
	public string level;
	
    public void Awake()
    {
       Application.LoadLevel(level);
    }
}
