/// <summary>
/// The idle animations CALDAZAAnimationController can play; DEFAULT is plain standing.
/// </summary>
public enum IDLE_TYPE
{
    DEFAULT,
    SIT,
    SNIFF,
    HOWL,
    PISS,
    BACKFLIP
}
