/*
 * Base for input sources: holds the controlled character and a moveable flag, and Activate and
 * Deactivate raise the scene manager's enable and disable callbacks with the character and this
 * source.
 */
using UnityEngine;

public abstract class CALDAZAInput : MonoBehaviour
{
    public CALDAZAInputType type;

    public CALDAZACharacterController characterController;

    public bool moveable = true;

    public virtual void Activate()
    {
        if (Melderel.SceneManager.OnInputEnabled != null)
            Melderel.SceneManager.OnInputEnabled(characterController, this);
    }
    public virtual void Deactivate()
    {
        if (Melderel.SceneManager.OnInputDisabled != null)
            Melderel.SceneManager.OnInputDisabled(characterController, this);
    }
}
