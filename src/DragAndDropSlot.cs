using UnityEngine;

/// <summary>
/// A place a DragAndDropPlatform can be dropped into; holds one platform at a time.
/// </summary>
public class DragAndDropSlot : MonoBehaviour
{
    [HideInInspector]
    public DragAndDropPlatform filledDroppable;

    public void Drop(DragAndDropPlatform droppable)
    {
        filledDroppable = droppable;
    }

    public void Take()
    {
        filledDroppable = null;
    }
}
