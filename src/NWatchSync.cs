/*
 * An empty component; EasterEggController holds a reference to one.
 */
using UnityEngine;

public class NWatchSync : MonoBehaviour {
}
