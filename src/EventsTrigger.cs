/*
 * Plays a list of items in order inside one coroutine, optionally starting on Awake and repeating
 * when loop is set. Trigger restarts the sequence from the first item, and Deactivate stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventsTrigger : MonoBehaviour
{
    public bool triggerOnAwake;
    public bool loop;
    public List<EventsTriggerItem> events;
    protected Coroutine lastCoroutine;
    public bool isPaused;

    void Awake()
    {
        if(triggerOnAwake) Trigger();
    }

    public void Deactivate()
    {
        if(lastCoroutine != null)
        {
            StopCoroutine(lastCoroutine);
            lastCoroutine = null;
        }
    }

    public void Pause(bool pause)
    {
        isPaused = pause;
    }

    public void Trigger()
    {
        if (lastCoroutine != null)
        {
            StopCoroutine(lastCoroutine);
            lastCoroutine = null;
        }

        lastCoroutine = StartCoroutine(TriggerCoroutine());
    }

    IEnumerator TriggerCoroutine()
    {
        if(events == null || events.Count == 0)
        {
            lastCoroutine = null;
            yield return null;
        }

        for(int i = 0; i < events.Count; i++)
        {
            if (events[i] == null) continue;

            // Each item gets a reference back to this trigger before it runs.
            events[i].parentEventTrigger = this;
            IEnumerator enumerator = events[i].TriggerCoroutine();
            // The item's enumerator is stepped here instead of being started as its own coroutine,
            // so stopping lastCoroutine also halts the item that is running.
            while (enumerator.MoveNext())
                yield return enumerator.Current;
        }

        // Cleared first so the Trigger call below does not stop this still-running coroutine
        // before it starts the next pass.
        lastCoroutine = null;

        if (loop) Trigger();
    }
}
