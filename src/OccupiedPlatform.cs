using UnityEngine;
/// <summary>
/// Pairs a platform with a flag marking whether it is occupied.
/// </summary>
public class OccupiedPlatform
{
    public CorePlatform platform;
    public bool occupied;
    public OccupiedPlatform(CorePlatform platform)
    {
        this.platform = platform;
    }
}
