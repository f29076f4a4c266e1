/*
 * Shows the current save slot as a 1-based number, so CurrentUser 0 shows 1. It refreshes on Start
 * and whenever the CanvasControl screen is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveSlotNumberLabel : MonoBehaviour {
    public CanvasControl control;
    public Text label;

    void Start() {
        control.OnScreenEnabled += OnCanvasEnable;
        OnCanvasEnable();
    }

    public void OnCanvasEnable() {
        label.text = ""+(SaveManager.CurrentUser+1);
    }
}
