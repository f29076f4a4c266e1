/*
 * Fills three labels with the skins and bones collected out of the loaded level's totals and the
 * bulbs still available. It refreshes on Start and each time the CanvasControl reports its screen
 * enabled, and does nothing while no scene is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
public class MenuPauseStats : MonoBehaviour {
    public CanvasControl canvasControl;
    public Text skinCountLabel;
    public Text boneCountLabel;
    public Text bulbCountLabel;

    public void Start() {
        canvasControl.OnScreenEnabled += OnCanvasEnable;
        OnCanvasEnable();
    }

    public void OnCanvasEnable() {
        if(Melderel.SceneManager.loadedScene == null) {
            return;
        }
        var level = Melderel.SceneManager.loadedScene.level;
        var skins = SaveManager.GetSkinsInLevel(level);
        var skinsMax = level.skins.Length;
        skinCountLabel.text = skins+"/"+skinsMax;
        
        var bones = SaveManager.GetBonesInLevel(level);
        var bonesMax = level.bones.Length;
        boneCountLabel.text = bones+"/"+bonesMax;
        // Remaining bulbs are the total minus those spent, clamped at 0 so the label never shows a
        // negative count.
        bulbCountLabel.text = Mathf.Clamp(SaveManager.GetBulbsTotal() - SaveManager.GetSpentBulbs(), 0, int.MaxValue)+"" ;
        
    }

}
