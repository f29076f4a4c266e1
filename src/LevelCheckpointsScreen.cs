using System;
using UnityEngine;

/// <summary>
/// The page of one level: a button per checkpoint. The first one is always open; a later one opens
/// for premium players once the save has visited it (CheckpointRenderer shows others it locked).
/// Play starts the level at its first checkpoint.
/// </summary>
public class LevelCheckpointsScreen : LevelScreen
{
    public ButtonCheckpoint checkpointButtonPrefab;
    public RectTransform checkpointHolder;
    public float animationDelay = 0.1f;

    [NonSerialized]
    public ButtonCheckpoint[] checkpointButtons;

    public override void Init()
    {
        LevelData levelData = SaveManager.GetLevel(level.guid);
        CheckpointAsset[] checkpoints = level.checkpoints;
        checkpointButtons = new ButtonCheckpoint[checkpoints.Length];

        for (int i = 0; i < checkpoints.Length; i++)
        {
            GameObject go = Instantiate(checkpointButtonPrefab.gameObject);
            go.transform.SetParent(checkpointHolder, false);
            ButtonCheckpoint button = go.GetComponent<ButtonCheckpoint>();
            button.checkpointScreen = this;
            button.Init(canvasControl, level, checkpoints[i]);

            if (i == 0 || (SaveManager.isPremium() && levelData != null && levelData.GetLevelStageData(checkpoints[i].guid) != null))
            {
                button.setUnlocked();
            }
            else
            {
                button.setLocked();
            }
            button.StartAnimation(i * animationDelay);
            checkpointButtons[i] = button;
        }

        play.onClick.RemoveAllListeners();
        play.onClick.AddListener(() => loadLevel(level, level.checkpoints[0]));
    }

    /// <summary>
    /// Levels started from here are standard play, also after a challenge.
    /// </summary>
    public void loadLevel(LevelAsset level, CheckpointAsset checkpoint)
    {
        Melderel.SceneManager.gameType = Melderel.SceneManager.GameType.STANDARD;
        levelMenu.FadeOut(tween => {
            BlackCam.visible = true;
            canvasControl.loadLevel(level, checkpoint);
        });
    }
}
