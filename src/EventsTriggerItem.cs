/*
 * One serializable entry of an event list. Its UnityEvent fires at once through Trigger, or after
 * a wait through TriggerCoroutine, which also holds back while the parent EventsTrigger reports
 * isPaused.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

[Serializable]
public class EventsTriggerItem {
    [Serializable]
    public class TriggerEvent : UnityEvent { }

    public float delay;

    public bool waitForEndOfFrame;

    // reference to a parent event trigger

    [HideInInspector]
    public EventsTrigger parentEventTrigger;

    [SerializeField]
    [FormerlySerializedAs("onTrigger")]
    protected TriggerEvent m_onTrigger = new TriggerEvent();

    public TriggerEvent onTrigger { get { return m_onTrigger; } set { m_onTrigger = value; } }

    public void Trigger() {
        this.m_onTrigger.Invoke();
    }

    /// <summary>
    /// waitForEndOfFrame takes precedence, and delay is then ignored. parentEventTrigger must be
    /// set before this runs, and a MonoBehaviour must drive it as a coroutine.
    /// </summary>
    public IEnumerator TriggerCoroutine() {
        if (this.waitForEndOfFrame) {
            yield return new WaitForEndOfFrame();
        } else if (this.delay > 0) {
            yield return new WaitForSeconds(this.delay);
        }

        while (this.parentEventTrigger.isPaused) {
            yield return new WaitForEndOfFrame();
        }

        this.m_onTrigger.Invoke();

        yield return null;
    }
}
