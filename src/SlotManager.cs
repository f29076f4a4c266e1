/*
 * Spawns one SlotPanel under each slot position and keeps the panels in step with the save slots
 * reported by SaveManager. updateSlotsBySaves sets each panel's state and progress and rebuilds
 * the controller navigation, and it runs again after every selection. Selecting a slot switches
 * SaveManager.CurrentUser and loads it. Deleting first asks for confirmation through
 * CanvasControl, then deletes and loads inside a coroutine and reports the outcome to the caller's
 * callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using System;

public class SlotManager : MonoBehaviour 
{
	public RectTransform[] slotPositions;
	public SlotPanel slotPrefab;
	public CanvasControl canvasControl;
	public Navigation navigation;
	public Selectable tabButton;
	
	protected SlotPanel[] slots;

	public void Awake ()
	{
		initSlotsBySaves();
	}

	public void initSlotsBySaves ()
	{
		slots = new SlotPanel[slotPositions.Length];
		
		for (int i = 0; i < slotPositions.Length; i++)
		{
			slots[i] = spawnSlotPrefab(slotPositions[i]);
		}

		updateSlotsBySaves();
	}

	public void updateSlotsBySaves ()
	{
		Navigation n;

		for (int i = 0; i < slotPositions.Length; i++)
		{
			bool exists = SaveManager.UserExists(i);
			SlotPanel.State state = SlotPanel.State.UNUSED;
			float percents = 0f;

			if (exists) 
			{
				if (SaveManager.CurrentUser == i)
				{
					state = SlotPanel.State.SELECTED;
				}
				else
				{
					state = SlotPanel.State.USED;
				}

				// Progress is multiplied by 100 for display; for example, 0.42 becomes 42 and
				// SlotPanel shows it as "42%".
				percents = SaveManager.UserGameProgress(i) * 100f;

				// Each existing slot overwrites this target in turn, so the tab's down target ends
				// on the highest-numbered existing slot. If no slot exists, the tab keeps its
				// previous target.
				n = tabButton.navigation;
				n.selectOnDown = slots[i].selectButton;
				tabButton.navigation = n;
			}

			slots[i].initSlot(this, i, percents, state);
		}

		// The links use the fixed indices 0 to 2, so at least three positions are required. Any
		// slot past the third gets no links.
		n = slots[0].selectButton.navigation;
		n.selectOnUp = navigation.selectOnUp;
		n.selectOnLeft = navigation.selectOnLeft;
		n.selectOnRight = slots[1].selectButton;
		slots[0].selectButton.navigation = n;

		n = slots[1].selectButton.navigation;
		n.selectOnUp = navigation.selectOnUp;
		n.selectOnLeft = slots[0].selectButton;
		n.selectOnRight = slots[2].selectButton;
		slots[1].selectButton.navigation = n;

		n = slots[2].selectButton.navigation;
		n.selectOnUp = navigation.selectOnUp;
		n.selectOnLeft = slots[1].selectButton;
		n.selectOnRight = navigation.selectOnRight;
		slots[2].selectButton.navigation = n;

	}

	protected SlotPanel spawnSlotPrefab (RectTransform parentTransform)
	{
		GameObject go = (GameObject)Instantiate(slotPrefab.gameObject, parentTransform.position, Quaternion.identity);
		go.transform.SetParent(parentTransform);
		go.transform.localScale = Vector3.one;

		return go.GetComponent<SlotPanel>();
	}

	public void selectSlot (int index)
	{
		Debug.Log("selecting slot " + index + " (curr: " + SaveManager.CurrentUser + ")");

		if (index == SaveManager.CurrentUser) return;

		// Both branches set CurrentUser; only a slot without a save is also written with Save
		// before Load runs.
		if (SaveManager.UserExists(index))
		{
			SaveManager.CurrentUser = index;
		}
		else
		{
			SaveManager.CurrentUser = index;
			SaveManager.Save();
		}

		// *** IMPORTANT: Always load after setting a new current game, it will intialize the game structure ***
		SaveManager.Load();

		updateSlotsBySaves();
	}

	public void deleteSlot (int index, Action<bool> onComplete)
	{
		Debug.Log ("deleting slot "+index+" (curr: "+SaveManager.CurrentUser+")");
		canvasControl.showConfirmDialog(DIALOG_TYPE.OK_CANCEL, LocalizationManager.GetTermTranslation("POPUP/DELETE_SLOT"), 
			(popup) => 
			{
				Coroutiner.Add(deleteSlotCoroutine(index, onComplete));
			},
			(popup) => 
			{
				Debug.Log ("[dialog canceled]");

				onComplete.Invoke(false);
			});
	}

	IEnumerator deleteSlotCoroutine(int index, Action<bool> onComplete)
	{
		Debug.Log ("[deleting save: "+index+"]");

		// Deletion waits for the end of the frame before DeleteSlot and Load run. The callback
		// then receives true, while cancelling the dialog reports false instead.
		yield return new WaitForEndOfFrame();

		SaveManager.DeleteSlot(index);

		// *** IMPORTANT: Always load after setting a new current game, it will intialize the game structure ***
		SaveManager.Load();

		onComplete.Invoke(true);
	}
}
