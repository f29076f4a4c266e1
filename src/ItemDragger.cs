/*
 * Lets a UI element be dragged by the pointer and dropped into ItemSlots. Starting a drag
 * reparents it to the root and turns off raycast blocking, so slots underneath receive the drop. A
 * slot that accepts calls Drop, which sets the destination before OnEndDrag runs. Ending the drag
 * tweens the element from the release point to the chosen parent, or back to its start parent if
 * no slot took it, and reparents it when the tween ends.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ItemDragger : UIBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler {
	public ItemSlot[] slots;
	public CanvasGroup canvasGroup;
	public bool dragable = true;
	protected bool _interactive = true;
	Vector2 startDragLocalPosition;
	Vector2 endDragPosition;
	Transform startDragParent;
	Transform endDropParent;
	protected ItemSlot _lastItemSlot;
	public bool justDropped;
	TinyTween tween;
	protected bool _dragging;
	
	protected override void Awake() {
		base.Awake();
		// The update callback lerps from the release point to the target parent and blocks new
		// drags until completion reparents the item at local zero.
		tween = new TinyTween(0.25f, null, TinyTween.WrapMode.ONCE, null, delegate (TinyTween t) {
			this.transform.position = Vector2.Lerp(endDragPosition, endDropParent.position, tween.normalizedProgress);
			_interactive = false;
		}, delegate (TinyTween t) {
			this.transform.SetParent(endDropParent);
			this.transform.localPosition = Vector3.zero;
			_interactive = true;
		});
		tween.target = this;
		tween.unscaledTime = true;
		tween.Stop();
    }
    
    protected override void OnDestroy() {
		base.OnDestroy();
		if(tween != null) {
			tween.Destroy();
			tween.Stop();
		}
    }
    
	public void OnBeginDrag(PointerEventData eventData) {
		if(_interactive == false || dragable == false) return;
		_dragging = true;
		// Raycasts must pass through the dragged item, or the slot beneath would never get OnDrop.
		canvasGroup.blocksRaycasts = false;
		// Start parent and local position are kept as the fallback destination.
		startDragParent = this.transform.parent;
        startDragLocalPosition = transform.localPosition;
        this.transform.SetParent(this.transform.root);
	} 

	public void OnDrag(PointerEventData eventData) {
       if(_interactive == false || dragable == false || _dragging == false) return;
		_dragging = true;
       transform.position = eventData.position;
    }

	public void OnEndDrag(PointerEventData eventData) {
		// A drag that OnBeginDrag refused has nothing to drop or return.
		if(_dragging == false) return;
		if(_dragging == true) {
			if(_interactive == false || dragable == false) return;
		}
		endDragPosition = transform.position;
        canvasGroup.blocksRaycasts = true;
        // justDropped is set by Drop during the same pointer release; without it the item returns
        // to startDragParent. Resetting it here makes the next drag start fresh.
        if (justDropped == false) {
			endDropParent = startDragParent;
		} else {
			justDropped = false;
		}
		tween.duration = 0.25f;
		tween.Restart();
		_dragging = false;
    }

	public void Drop(ItemSlot slot) {
		justDropped = true;
		// Moving to a new slot fires onRemoved on the previous slot, then onAdded on the new one;
		// dropping into the same slot fires both on it.
		if(_lastItemSlot != null) _lastItemSlot.onRemoved.Invoke(this);
		endDropParent = slot.transform;
		_lastItemSlot = slot;
		if (_lastItemSlot != null) _lastItemSlot.onAdded.Invoke(this);
	}

	/// <summary>
	/// A drop is accepted only mid-drag; a null or empty slots array allows any slot, otherwise the
	/// slot must be listed.
	/// </summary>
	public bool VerifyDrop(ItemSlot slot) {
		if(_dragging == false) return false;
		if(slots == null || slots.Length == 0) return true;
		for(int i = 0; i < slots.Length; i++) {
			if (slots[i] == slot) return true;
		}
		return false;
    }
}
