/*
 * Runs a timed flight. ActivateFlying completes flyingCondition, fires onActivateFlying and
 * schedules DeactivateFlying after flightDuration seconds. If perchCondition is completed at
 * either end of that window, birdCondition is completed; if not, flyingCondition is uncompleted
 * when the window closes and onDeactivateFlying fires.
 */
using UnityEngine;

public class ElectricBird : MonoBehaviour
{
    public Condition perchCondition;
    public Condition birdCondition;
    public Condition flyingCondition;
    protected bool activatedFlying;
    public float flightDuration = 2;

    [System.Serializable]
    public class TriggerEvent : UnityEngine.Events.UnityEvent
    {

    }

    [UnityEngine.Serialization.FormerlySerializedAs("onActivateFlying")]
    [UnityEngine.SerializeField]
    protected TriggerEvent m_onActivateFlying = new TriggerEvent();

    public TriggerEvent onActivateFlying { get { return m_onActivateFlying; } set { m_onActivateFlying = value; } }

    [UnityEngine.Serialization.FormerlySerializedAs("onDeactivateFlying")]
    [UnityEngine.SerializeField]
    protected TriggerEvent m_onDeactivateFlying = new TriggerEvent();

    public TriggerEvent onDeactivateFlying { get { return m_onDeactivateFlying; } set { m_onDeactivateFlying = value; } }

    public void ActivateFlying()
    {
        // Calls during a flight are ignored, so they do not extend the window.
        if (!activatedFlying)
        {
            activatedFlying = true;
            // Drops any pending deactivation so only the one scheduled below runs.
            CancelInvoke("DeactivateFlying");
            
            flyingCondition.Complete();
            m_onActivateFlying.Invoke();

            Invoke("DeactivateFlying", flightDuration);

            if (perchCondition.completed)
            {
                birdCondition.Complete();
            }
        }
    }

    public void DeactivateFlying()
    {
        activatedFlying = false;

        if (!perchCondition.completed)
        {
            flyingCondition.Uncomplete();
            m_onDeactivateFlying.Invoke();
        } else
        {
            // Keeps birdCondition from being completed again after ActivateFlying already did it.
            if(!birdCondition.completed)
                birdCondition.Complete();
        }
    }
}
