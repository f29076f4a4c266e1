/// <summary>
/// Role of a checkpoint in its level: the level start, one on the way, or the level end.
/// </summary>
public enum CheckpointType
{
    NORMAL,
    BEGINNING,
    ENDING
}
