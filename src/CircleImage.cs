using UnityEngine.UI;

/// <summary>
/// A UI image drawn as a circle (the checkpoint buttons' disc).
/// </summary>
public class CircleImage : Image
{
}
