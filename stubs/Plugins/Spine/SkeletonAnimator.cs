// Stand-in for the Spine runtime's SkeletonAnimator component and Spine.Skeleton: holds the skeleton's horizontal flip, nothing is drawn.
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public bool FlipX { get; set; }
    }
}

public class SkeletonAnimator : MonoBehaviour
{
    public Spine.Skeleton skeleton = new Spine.Skeleton();
}
