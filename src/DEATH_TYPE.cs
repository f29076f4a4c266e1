/// <summary>
/// Which death animation is played when the character dies.
/// </summary>
public enum DEATH_TYPE
{
    DEFAULT,
    DROWN
}
