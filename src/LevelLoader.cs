/*
 * Loads a scene by name, suited to being called from UI events.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour 
{
    public void LoadLevel(string name)
    {
        Application.LoadLevel(name);
    }
}
