/// <summary>
/// Which kind of device a CALDAZAInput reads.
/// </summary>
public enum CALDAZAInputType
{
    TOUCH,
    GAME_PAD,
    APPLE_TV
}
