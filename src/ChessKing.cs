/*
 * Drives a king's Animator. Fight, Attack and Defend each fire their trigger, clear the Idle flag
 * and schedule Idle by name 0.1 seconds later, while Loss leaves Idle cleared with nothing
 * scheduled.
 */
using UnityEngine;

public class ChessKing : MonoBehaviour
{
    public Animator animator;

    public void Fight()
    {
        animator.SetTrigger("Fight");
        animator.SetBool("Idle", false);
        Invoke("Idle", 0.1f);
    }

    public void Attack()
    {
        animator.SetTrigger("Attack");
        animator.SetBool("Idle", false);
        Invoke("Idle", 0.1f);
    }

    public void Defend()
    {
        animator.SetTrigger("Defend");
        animator.SetBool("Idle", false);
        Invoke("Idle", 0.1f);
    }

    public void Loss()
    {
        animator.SetTrigger("Loss");
        animator.SetBool("Idle", false);
    }

    public void Idle()
    {
        // Clears only the Defend and Attack triggers if they are still pending.
        animator.ResetTrigger("Defend");
        animator.ResetTrigger("Attack");
        animator.SetBool("Idle", true);
    }
}
