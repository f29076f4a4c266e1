/// <summary>
/// What a cutscene checkpoint makes the character do.
/// </summary>
public enum CutsceneType
{
    STOP,
    MOVE_TO,
    JUMP_TO,
    JUMP,
    BARK,
    BACKFLIP,
    CUSTOM,
    WAIT_FOREVER,
    MOVE_LEFT,
    MOVE_RIGHT
}
