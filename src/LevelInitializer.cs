/*
 * Only logs a message when its object wakes up.
 */
using UnityEngine;
using Parse;

public class LevelInitializer : MonoBehaviour
{
    void Awake()
    {
        Debug.Log("initing level");
    }
}
