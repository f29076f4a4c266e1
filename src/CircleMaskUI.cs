using UnityEngine;

/// <summary>
/// The level menu's circular reveal: progress 0 hides everything, 1 shows the whole screen.
/// </summary>
public class CircleMaskUI : MonoBehaviour
{
    [Range(0, 1)]
    public float progress;
}
