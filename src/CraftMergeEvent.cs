/*
 * Serializable event carrying the craftable produced by a merge, so listeners can be assigned in
 * the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class CraftMergeEvent : UnityEvent<ICraftable> {
}
