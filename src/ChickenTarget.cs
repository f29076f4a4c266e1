/*
 * Steps a chicken along an ordered list of target transforms, one index per accepted call. Once
 * Activate has stored the character's rigidbody transform, SelectTarget raises the index when the
 * chicken is right of the character and lowers it otherwise, but only while the chicken is not
 * moving.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChickenTarget : MonoBehaviour
{
    public MoveToPosition chicken;
    public Transform character;
    public List<Transform> targets;
    public int selectedIndex;
    /// <summary>
    /// Both step methods share this, so at most one step happens per frame however often
    /// SelectTarget is called.
    /// </summary>
    private int lastFrame;
    private bool activated;

    public void Activate(Collider2D collider)
    {
        activated = true;
        character = collider.attachedRigidbody.transform;
    }

    public void SelectTarget()
    {
        if (!activated)
        {
            return;
        }

        if (!chicken.moving)
        {
            if (chicken.transform.position.x > character.position.x)
            {
                MoveRight();
            }
            else
            {
                MoveLeft();
            }
        }
    }

    private void MoveLeft()
    {
        if (lastFrame == Time.frameCount)
        {
            return;
        }

        lastFrame = Time.frameCount;

        // Stops at the ends of the list; lastFrame is still marked, so no step follows in this
        // frame.
        if (selectedIndex == 0)
        {
            return;
        }

        selectedIndex--;
        chicken.target = targets[selectedIndex];
    }

    private void MoveRight()
    {
        if (lastFrame == Time.frameCount)
        {
            return;
        }

        lastFrame = Time.frameCount;

        if (selectedIndex == targets.Count - 1)
        {
            return;
        }

        selectedIndex++;
        chicken.target = targets[selectedIndex];
    }
}
