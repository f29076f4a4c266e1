/*
 * Both unlock actions run as coroutines that mark every level unlocked, save, close all screens
 * and reopen "MAIN" at the end of the frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnlockCheckpointsMenu : MonoBehaviour {

  public void Unlock() {
    Coroutiner.Add(UnlockCoroutine());
  }

  IEnumerator UnlockCoroutine() {
    SaveManager.UnlockAllLevels();
    SaveManager.Save();

    CanvasSwitcher.instance.closeAll();
    yield return new WaitForEndOfFrame();
    CanvasSwitcher.instance.showScreen("MAIN", true);
  }

  public void UnlockHiddenLevels() {
    Coroutiner.Add(UnlockHiddenLevelsCoroutine());
  }

  IEnumerator UnlockHiddenLevelsCoroutine() {
    // The hidden variant differs only in setting this flag before the shared steps.
    CanvasSwitcher.showHiddenLevels = true;
    SaveManager.UnlockAllLevels();
    SaveManager.Save();

    CanvasSwitcher.instance.closeAll();
    yield return new WaitForEndOfFrame();
    CanvasSwitcher.instance.showScreen("MAIN", true);
  }

}
