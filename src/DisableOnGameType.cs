/*
 * On Awake, when the scene's game type equals gameType, activates enableGO and deactivates
 * disableGO, skipping null entries, and then raises OnActivate; for any other game type it does
 * nothing.
 */
using UnityEngine;
using Melderel;
using UnityEngine.Serialization;
using UnityEngine.Events;

public class DisableOnGameType : MonoBehaviour {
    public SceneManager.GameType gameType;
    public GameObject[] enableGO;
    public GameObject[] disableGO;

    [FormerlySerializedAs("OnActivate")]
    [SerializeField]
    protected UnityEvent m_OnActivate = new UnityEvent();

    public UnityEvent OnActivate { get { return this.m_OnActivate; } set { this.m_OnActivate = value; } }

    void Awake() {
        if (SceneManager.gameType != this.gameType) return;
        if (this.enableGO != null) {
            for (int i = 0; i < this.enableGO.Length; i++) {
                if (this.enableGO[i] == null)
                    continue;
                this.enableGO[i].SetActive(true);
            }
        }
        // Runs after the enable pass, so an object listed in both arrays ends up inactive.
        if (this.disableGO != null) {
            for (int j = 0; j < this.disableGO.Length; j++) {
                if (this.disableGO[j] == null)
                    continue;
                this.disableGO[j].SetActive(false);
            }
        }
        this.m_OnActivate.Invoke();
    }
}
