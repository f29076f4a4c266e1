/*
 * Activates the targets while CameraController.instance reports this transform with the given
 * bounds inside the camera frustum, and deactivates them otherwise; targets are toggled only when
 * that result changes.
 */
using UnityEngine;

public class GameObjectCulling : MonoBehaviour {
    public GameObject[] targets;
    public Bounds bounds = new Bounds(Vector3.zero, Vector3.one * 2);
    protected bool inFrustum;
    bool lastInFrustum;

    void Start() {
        // Forced because lastInFrustum starts false, so an out-of-view start would otherwise leave
        // the targets active.
        CheckFrustum(true);
    }

    void Update() {
        CheckFrustum();
    }

    void CheckFrustum(bool force = false) {
        if (targets == null || targets.Length == 0) return;
        inFrustum = CameraController.instance.CheckFrustum(transform, bounds);
        if (inFrustum == lastInFrustum && !force)
            return;
        SetActiveTargets(inFrustum);
        lastInFrustum = inFrustum;
    }

    void SetActiveTargets(bool value) {
        if (targets == null || targets.Length == 0) return;
        for (int i = 0; i < targets.Length; i++) {
            if (targets[i] == null)
                continue;
            targets[i].SetActive(value);
        }
    }
}
