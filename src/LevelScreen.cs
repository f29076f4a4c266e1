using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One page of the level menu. LevelMenu spawns it disabled, fills in its level and position,
/// calls Init and then enables it.
/// </summary>
public class LevelScreen : UIBehaviour
{
    [NonSerialized]
    public LevelMenu levelMenu;
    [NonSerialized]
    public CanvasControl canvasControl;
    [NonSerialized]
    public DrumScroller mainScrollRect;
    [NonSerialized]
    public LevelAsset level;
    [NonSerialized]
    public int positionIndex;

    public Button play;

    public virtual void Init()
    {
    }
}
