/// <summary>
/// A moving platform that waits until something activates its movement.
/// </summary>
public class ElevatorPlatform : MovingPlatform
{
}
