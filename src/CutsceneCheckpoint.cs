/*
 * Plays one stage of a cutscene: a checkpoint runs its CutsceneData steps in order inside a single
 * coroutine, then calls cutscene.NextCheckpoint. Activate records where the character stands and
 * which side of the checkpoint it is on, then starts playback; Deactivate stops playback and hides
 * the object. Each step waits its delay and then acts on the cutscene, for instance walking the
 * character to the checkpoint or blocking until Continue is called. Nested step enumerators are
 * driven by hand so their yields reach Unity directly, which means stopping the checkpoint's one
 * coroutine also halts whichever step is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutsceneCheckpoint : MonoBehaviour {
    bool reached = false;
    [HideInInspector]
    public Cutscene cutscene;
    [HideInInspector]
    public List<CutsceneData> cutsceneData;
    protected Coroutine lastCoroutine;
    /// <summary>
    /// Set by Activate; only the sign of x is used, and it picks which way MoveToCoroutine walks.
    /// </summary>
    protected Vector2 targetDirection;
    [HideInInspector]
    public Vector2 characterStartPosition = Vector2.zero;
    protected bool _waiting = false;

    public bool waiting { get { return _waiting; } }

    public void Activate() {
        characterStartPosition = cutscene.character.position;
        gameObject.SetActive(true);
        reached = false;
        // Example: a checkpoint at x 5 and a character at x 2 give x 3, so the character walks
        // right; equal x gives 0 and no walk.
        targetDirection = (Vector2)transform.position - (Vector2)cutscene.character.transform.position;
        Play();
    }

    public void Deactivate() {
        _waiting = false;
        Stop();
        gameObject.SetActive(false);
    }

    public void Play() {
        // Stopping first keeps a repeated Play from running two step sequences at once.
        Stop();
        lastCoroutine = StartCoroutine(PlayCoroutine());
    }

    public void Stop() {
        _waiting = false;
        if (lastCoroutine != null)
            StopCoroutine(lastCoroutine);
    }

    /// <summary>
    /// Issues one move call per frame until the character's x reaches or passes the checkpoint's x,
    /// using the direction captured at Activate rather than recomputing it.
    /// </summary>
    protected internal IEnumerator MoveToCoroutine() {
        if (targetDirection.x > 0) {
            while (cutscene.character.position.x < transform.position.x) {
                yield return new WaitForEndOfFrame();
                cutscene.MoveCharacterRight();
            }
            yield return null;
        }
        else if (targetDirection.x < 0) {
            while (cutscene.character.position.x > transform.position.x) {
                yield return new WaitForEndOfFrame();
                cutscene.MoveCharacterLeft();
            }
            yield return null;
        }
        else {
            yield return null;
        }
    }

    protected internal IEnumerator WaitCoroutine() {
        // Ends once Continue, Stop or Deactivate clears the flag.
        while (_waiting) {
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }

    public void Wait() {
        _waiting = true;
    }

    public void Continue() {
        _waiting = false;
    }

    protected IEnumerator PlayCoroutine() {
        // With no steps the cutscene advances at once.
        if (cutsceneData == null || cutsceneData.Count == 0) {
            cutscene.NextCheckpoint();
            lastCoroutine = null;
            yield return null;
            yield break;
        }
        for (int i = 0; i < cutsceneData.Count; i++) {
            if (cutsceneData[i] == null) continue;
            IEnumerator dataRoutine = cutsceneData[i].Invoke();
            while (dataRoutine.MoveNext())
                yield return dataRoutine.Current;
        }
        cutscene.NextCheckpoint();
        lastCoroutine = null;
    }
}

[Serializable]
public class CutsceneData {
    /// <summary>
    /// Must point at the owning checkpoint before Invoke runs, since every type except CUSTOM goes
    /// through it.
    /// </summary>
    [HideInInspector]
    public CutsceneCheckpoint parent;
    public float delay;
    public CutsceneType type = CutsceneType.CUSTOM;
    public UnityEngine.Events.UnityEvent action = new UnityEngine.Events.UnityEvent();

    public IEnumerator Invoke() {
        yield return new WaitForSeconds(delay);
        IEnumerator moveRoutine;
        switch (type) {
            case CutsceneType.STOP:
                parent.cutscene.StopCharacter();
                break;
            case CutsceneType.MOVE_TO:
                moveRoutine = parent.MoveToCoroutine();
                while (moveRoutine.MoveNext())
                    yield return moveRoutine.Current;
                break;
            // Starts the jump, then walks to the checkpoint exactly as MOVE_TO does.
            case CutsceneType.JUMP_TO:
                parent.cutscene.JumpCharacter();
                moveRoutine = parent.MoveToCoroutine();
                while (moveRoutine.MoveNext())
                    yield return moveRoutine.Current;
                break;
            case CutsceneType.JUMP:               
                parent.cutscene.JumpCharacter();
                break;
            case CutsceneType.BARK:
                parent.cutscene.BarkCharacter();
                break;
            case CutsceneType.BACKFLIP:
                parent.cutscene.BackflipCharacter();
                break;
            case CutsceneType.CUSTOM:
                action.Invoke();
                break;
            // Blocks this step and all later ones until the checkpoint's Continue or Stop clears
            // the waiting flag.
            case CutsceneType.WAIT_FOREVER:
                parent.Wait();
                IEnumerator waitRoutine = parent.WaitCoroutine();
                while (waitRoutine.MoveNext())
                    yield return waitRoutine.Current;
                break;
            case CutsceneType.MOVE_LEFT:
                parent.cutscene.MoveCharacterLeft();
                break;
            case CutsceneType.MOVE_RIGHT:
                parent.cutscene.MoveCharacterRight();
                break;
        }
    }
}
