/*
 * Holds references to a toggle and an animator; every method body here is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSwitchEveryPlay : MonoBehaviour {

  public Toggle toggle;
  public Animator animator;

  void OnEnable() {
  }

  void OnToggleValueChanged(bool value) {
  }

  public void ToggleEnabled(bool value) {
  }

  void OnDisable() {
  }
}
