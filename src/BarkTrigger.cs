using UnityEngine;

/// <summary>
/// Static hooks a bark goes through; BarkEffect listens on both while enabled.
/// </summary>
public class BarkTrigger : MonoBehaviour
{
    public delegate void BarkDelegate(Transform target);

    public static BarkDelegate barkDelegate;
    public static BarkDelegate barkWithoutEffectDelegate;

    // Called by a level's tap or trigger event.
    public void Bark()
    {
        if (barkDelegate != null)
            barkDelegate(transform);
    }

    public void BarkWithoutEffect()
    {
        if (barkWithoutEffectDelegate != null)
            barkWithoutEffectDelegate(transform);
    }
}
