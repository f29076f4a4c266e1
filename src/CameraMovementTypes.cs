/// <summary>
/// The camera behaviours CameraController switches between.
/// </summary>
public enum CameraMovementTypes
{
    target,
    trajectory,
    custom
}
