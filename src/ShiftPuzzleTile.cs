/*
 * Holds one sliding-puzzle tile's grid indices: current, in-move and solved.
 */
using UnityEngine;

public class ShiftPuzzleTile : MonoBehaviour
{

    public int finalPosition;
    public int position;
    /// <summary>
    /// Set while a move animates, then copied into position afterward.
    /// </summary>
    public int newPosition;
}
