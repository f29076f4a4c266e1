/*
 * Selects a UI element at the end of the frame through a coroutine run by Coroutiner, either on
 * enable when selectOnEnabled is set or on demand. After the wait it makes the element the event
 * system's first-selected object if the element is active, then selects it. Nothing happens when
 * CanvasSwitcher or its event system is missing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SelectUIElement : MonoBehaviour {
    public Selectable selectable;
    public bool selectOnEnabled = true;

    void OnEnable() {
        if (selectOnEnabled) {
            SelectUIElement.Select(selectable);
        }
    }

    void OnDisable() {
        StopAllCoroutines();
    }

    public void Select() {
        Debug.Log("Select");
        Select(selectable);
    }

    public static void Select(Selectable selectable) {
        // The static form needs no instance, so the coroutine is run by Coroutiner.
        Coroutiner.Add(SelectDelayed(selectable));
    }

    protected static IEnumerator SelectDelayed(Selectable selectable) {
        yield return new WaitForEndOfFrame();
        if (CanvasSwitcher.instance != null) {
            var eventSystem = CanvasSwitcher.instance.eventSystem;
            if (eventSystem != null) {
                if (selectable != null && selectable.isActiveAndEnabled) {
                    // The first-selected object is only updated for an active selectable; the
                    // Select call below runs for any selectable still there.
                    eventSystem.firstSelectedGameObject = selectable.gameObject;
                }
                if (selectable != null) {
                    selectable.Select();
                }
            }
        }
    }
}
