/*
 * Serializable event carrying the two craftables produced by a split, so listeners can be assigned
 * in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class CraftSplitEvent : UnityEvent<ICraftable, ICraftable> {
}
