using UnityEngine;

/// <summary>
/// Anything TeleportTrigger can move at once to another place.
/// </summary>
public interface ITeleportable
{
    void Teleport(Vector3 position);
}
