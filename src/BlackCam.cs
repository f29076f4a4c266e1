/*
 * Keeps one persistent copy of the blackCam prefab that survives scene loads and can be shown or
 * hidden as a cover. The instance property creates that copy on demand, while visible never
 * creates it.
 */
using System;
using UnityEngine;

public class BlackCam : MonoBehaviour
{
    
    public static BlackCam instance
    {
        get
        {
            BlackCam.Create();
            return BlackCam._instance;
        }
    }

    public static void Create()
    {
        // Only one copy is made. Later calls do nothing until Destroy clears the reference.
        if (BlackCam._instance == null)
        {
            GameObject original = Resources.Load<GameObject>("blackCam");
            GameObject cover = UnityEngine.Object.Instantiate(original);
            BlackCam._instance = cover.GetComponent<BlackCam>();
        }
    }

    public static void Destroy()
    {
        if (BlackCam._instance != null)
        {
            UnityEngine.Object.Destroy(BlackCam._instance.gameObject);
            BlackCam._instance = null;
        }
    }

    
    public static bool visible
    {
        get
        {
            // Reads false when there is no instance, and the setter ignores the value in that
            // case.
            return BlackCam._instance != null && BlackCam._instance.gameObject.activeSelf;
        }
        set
        {
            if (BlackCam._instance != null)
            {
                BlackCam._instance.gameObject.SetActive(value);
            }
        }
    }

    private void Awake()
    {
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }

    protected static BlackCam _instance;
}
