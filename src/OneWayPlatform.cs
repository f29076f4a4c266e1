/*
 * CorePlatform that requires an EdgeCollider2D and exposes offset and size settings.
 */
using UnityEngine;

[RequireComponent(typeof(EdgeCollider2D))]
public class OneWayPlatform : CorePlatform {

    public EdgeCollider2D edgeCollider;

    public Vector2 offset = Vector2.zero;
    public float size = 1f;
}
