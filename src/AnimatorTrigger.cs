/*
 * Sets one named Animator parameter from a bool, float or integer, so single-argument events can
 * drive the animator.
 */
using UnityEngine;

public class AnimatorTrigger : MonoBehaviour
{
    public Animator target;
    public string valueName;

    public void SetBool(bool value)
    {
        target.SetBool(valueName, value);
    }

    public void SetFloat(float value)
    {
        target.SetFloat(valueName, value);
    }

    public void SetInteger(int value)
    {
        target.SetInteger(valueName, value);
    }
}
