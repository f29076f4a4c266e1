/*
 * One save-slot tile that shows its one-based number, its progress and a color for its state, and
 * passes its select and delete buttons on to the owning SlotManager. initSlot must run first,
 * because it stores the manager and index, fetches the select graphic that setState colors, and
 * replaces the button listeners. After a select, or a confirmed delete, it closes every screen and
 * reopens MAIN once the frame has ended.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SlotPanel : MonoBehaviour 
{
	public enum State
	{
		UNUSED, USED, SELECTED
	}

	public Text slotNumber;
	public Text slotPercents;
	public Button selectButton;
	protected SVGImporter.VrSVGImage selectGraphics;
	public Button deleteButton;
	public SVGImporter.VrSVGImage selectRing;
	public State state;

	/// <summary>
	/// The defaults are given on the 0 to 255 scale of Color32, which converts them to Color's 0
	/// to 1: a dark, a light and an almost white grey.
	/// </summary>
	public Color emptySlotColor = new Color32(71, 71, 71, 255);
	public Color startedSlotColor = new Color32(193, 193, 193, 255);
	public Color selectedSlotColor = new Color32(245, 245, 245, 255);

	protected SlotManager manager;

	protected int number;

	public void initSlot (SlotManager manager, int number, float percents, State state)
	{
		this.manager = manager;
		this.number = number;
		if (slotNumber != null) slotNumber.text = (number+1).ToString();
		// F0 rounds to a whole number, so 42.4 shows as "42%"; the UNUSED state later blanks this
		// text.
		if (slotPercents != null) slotPercents.text = percents.ToString("F0")+"%";

		selectGraphics = selectButton.GetComponent<SVGImporter.VrSVGImage>();

		// SlotManager calls initSlot again on every refresh, so the old listeners are removed to
		// keep handlers from stacking up.
		selectButton.onClick.RemoveAllListeners();
		deleteButton.onClick.RemoveAllListeners();

		selectButton.onClick.AddListener(() => 
		{
			selectSlot();
		});

		deleteButton.onClick.AddListener(() =>
		{
			deleteSlot();
		});

		setState(state);
	}

	protected void setState (State newState)
	{
		state = newState;

		switch (state)
		{
			case State.UNUSED:
				// An unused slot hides its percentage and its delete button; only SELECTED shows
				// the ring.
				slotPercents.text = string.Empty;
				slotNumber.color = emptySlotColor;
				slotPercents.color = emptySlotColor;
				selectGraphics.color = emptySlotColor;
				deleteButton.gameObject.SetActive(false);
				selectRing.enabled = false;
				break;
			case State.USED:
				slotNumber.color = startedSlotColor;
				slotPercents.color = startedSlotColor;
				selectGraphics.color = startedSlotColor;
				deleteButton.gameObject.SetActive(true);
				selectRing.enabled = false;
				break;
			case State.SELECTED:
				slotNumber.color = selectedSlotColor;
				slotPercents.color = selectedSlotColor;
				selectGraphics.color = selectedSlotColor;
				deleteButton.gameObject.SetActive(true);
				selectRing.enabled = true;
				break;
		}
	}

	public void selectSlot ()
	{
		// manager.selectSlot returns early when this is already the current slot, but the screens
		// still switch to MAIN.
		manager.selectSlot(number);

		Coroutiner.Add(SelectSlotCoroutine());
	}

	private IEnumerator SelectSlotCoroutine () 
	{
		CanvasSwitcher.instance.closeAll();
		
		// MAIN is shown only after the frame in which closeAll ran has ended.
		yield return new WaitForEndOfFrame();

		CanvasSwitcher.instance.showScreen("MAIN", true);
	}

	public void deleteSlot ()
	{
		manager.deleteSlot(number, (completed) =>  
		{
			// Screens switch only when the deletion was confirmed and carried out; a cancel
			// changes nothing here.
			if (completed) { Coroutiner.Add(DeleteSlotCoroutine()); }
		});
	}

	private IEnumerator DeleteSlotCoroutine () 
	{
		CanvasSwitcher.instance.closeAll();
		
		yield return new WaitForEndOfFrame();

		CanvasSwitcher.instance.showScreen("MAIN", true);
	}
}
