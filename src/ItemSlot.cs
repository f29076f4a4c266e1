/*
 * A drop target that hands a dropped ItemDragger this slot when the dragger's VerifyDrop allows
 * it. It exposes onAdded and onRemoved events, which ItemDragger.Drop invokes as items move in and
 * out.
 */
using UnityEngine;
using System;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ItemSlot : UIBehaviour, IDropHandler 
	{
    /// <summary>
    /// A serializable subclass, so the inspector can show the one-argument event.
    /// </summary>
    [Serializable]
    public class DropEvent : UnityEvent<ItemDragger> {}
    
	[SerializeField, FormerlySerializedAs("onAdded")]
    protected DropEvent m_onAdded = new DropEvent();
    
    [SerializeField, FormerlySerializedAs("onRemoved")]
    protected DropEvent m_onRemoved = new DropEvent();

    public DropEvent onAdded {
        get { return m_onAdded; }
		set { m_onAdded = value; }
    }

	public DropEvent onRemoved {
        get { return m_onRemoved; }
        set { m_onRemoved = value; }
    }

    /// <summary>
    /// Accepts a dropped ItemDragger if it allows this slot.
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrop(PointerEventData eventData)
    {
        if (eventData.pointerDrag != null)
        {
			// Any dragged object without an ItemDragger is ignored.
			ItemDragger itemDragger = eventData.pointerDrag.GetComponent<ItemDragger>();
			if(itemDragger != null && itemDragger.VerifyDrop(this)) {
				itemDragger.Drop(this);
			}
        }
    }
}
