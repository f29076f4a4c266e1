/*
 * Builds the skin picker grid and its controller navigation. Awake creates one SkinItem per skin,
 * in this order: the default skin, then each level's skins in level order, then the unique skins.
 * It then links each button to its grid neighbours, with cells on the edges pointing outward to
 * the targets held in navigation. Items call UpdateSkins after a selection so that every cell
 * redraws, and focusing an item scrolls the list to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkinManager : UIBehaviour 
{
	public GameObject skinItemPrefab;
	public ScrollRectEx scrollRect;
	public RectTransform content;
	public int collumnCount = 3;
	public Navigation navigation;
	public Selectable tabButton;

	private List<SkinItem> skinItems;

	private void Awake()
	{
		CreateSkins();
		UpdateSkinsNavigation();
	}

	/// <summary>
	/// Clears each item's back-reference before destroying it and then empties the list, so
	/// CreateSkins can run again without leaving duplicates behind.
	/// </summary>
	private void ClearSkins () 
	{
		if (skinItems == null || skinItems.Count == 0) return;

		for (int i = 0; i < skinItems.Count; i++) 
		{
			if (skinItems[i] == null) continue;

			skinItems[i].skinManager = null;
			GameObject.Destroy(skinItems[i].gameObject);
			skinItems[i] = null;
		}

		skinItems.Clear();
	}

	private void CreateSkins () 
	{
		ClearSkins();

		if (skinItems == null) skinItems = new List<SkinItem>();

		// Add level skins
		LevelAsset[] levels = GameAsset.Instance.levels;

		AddSkin(GameAsset.Instance.defaultSkin);

		for (int j = 0; j < levels.Length; j++) 
		{
			// Null levels and levels without skins are skipped; null entries inside a level's
			// skins array are dropped by AddSkin.
			if (levels[j] == null) continue;

			SkinAsset[] skins = GameAsset.Instance.levels[j].skins;

			if (skins == null || skins.Length == 0) continue;

			for (int i = 0; i < skins.Length; i++)
				AddSkin(skins[i]);
		}

		// Add skins
		SkinAsset[] uniqueSkins = GameAsset.Instance.uniqueSkins;

		if (uniqueSkins != null) 
		{
			for (int i = 0; i < uniqueSkins.Length; i++) 
			{
				if (uniqueSkins[i] == null) continue;

				AddSkin(uniqueSkins[i]);
			}
		}
	}
	
	/// <summary>
	/// Items are laid out row by row. With 3 columns, item 4 sits at col 1, row 1, so its left is
	/// item 3, right item 5, up item 1 and down item 7, or null if there are fewer than 8 items.
	/// </summary>
	public void UpdateSkinsNavigation() 
	{
		int lastColumnIndex = collumnCount - 1;
		int col;
		int row;
		
		for (int i = 0; i < skinItems.Count; i++) 
		{
			col = i % collumnCount;
			row = Mathf.FloorToInt((float) i / collumnCount);

			Navigation n = skinItems[i].button.navigation;

			// Cells in column 0 exit left to navigation.selectOnLeft, and cells in the last column
			// exit right to navigation.selectOnRight. Because the first branch is checked first, a
			// single-column grid takes only the left exit.
			if (col == 0)
			{
				n.selectOnLeft = navigation.selectOnLeft;
				n.selectOnRight = GetItemByCoords(col + 1, row);
			}
			else  if (col == lastColumnIndex)
			{
				n.selectOnLeft = GetItemByCoords(col - 1, row);
				n.selectOnRight = navigation.selectOnRight;
			}
			else
			{
				n.selectOnLeft = GetItemByCoords(col - 1, row);
				n.selectOnRight = GetItemByCoords(col + 1, row);
			}
			
			// The top row leads up to navigation.selectOnUp. Down is null wherever no item sits
			// below, because GetItemByCoords returns null past the end of the list.
			if (row == 0)
			{
				n.selectOnUp = navigation.selectOnUp;
				n.selectOnDown = GetItemByCoords(col, row+1);
			}
			else
			{
				n.selectOnUp = GetItemByCoords(col, row - 1);
				n.selectOnDown = GetItemByCoords(col, row + 1);
			}

			skinItems[i].button.navigation = n;
		}

		// Points the tab button's down target at the first item, so focus can enter the grid from
		// the tab.
		if (skinItems.Count > 0)
		{
			Navigation n = tabButton.navigation;
			n.selectOnDown = skinItems[0].button;
			tabButton.navigation = n;
		}
	}

	private Selectable GetItemByCoords (int x, int y) 
	{
		// For example, x 2 and y 1 with 3 columns gives index 5. Only the flat index is
		// range-checked, and callers keep x inside the columns. An out-of-range index returns
		// null, which Navigation treats as having no target.
		int index = y * collumnCount + x;

		if (index < 0 || index >= skinItems.Count) return null;

		return skinItems[index].button;
	}

	public void UpdateSkins () 
	{
		if (skinItems == null || skinItems.Count == 0) return;

		for (int i = 0; i < skinItems.Count; i++) 
		{
			if (skinItems[i] == null) continue;

			skinItems[i].UpdateItem();
		}
	}

	private void AddSkin (SkinAsset skinAsset) 
	{
		if (skinAsset == null) return;

		// SetParent keeps the world position by default, which can change the local scale, so the
		// scale is reset to one afterwards. The prefab must carry a SkinItem component.
		GameObject go = (GameObject) Instantiate(skinItemPrefab);
		go.transform.SetParent(content);
		go.transform.localScale = Vector3.one;

		SkinItem item = go.GetComponent<SkinItem>();
		item.skinManager = this;
		item.skin = skinAsset;
		item.thumbnail.vectorGraphics = skinAsset.thumbnail;
		skinItems.Add(item);

		item.enabled = true;

		// On Select Event
		EventTrigger trigger = item.gameObject.AddComponent<EventTrigger>();
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.Select;
		entry.callback = new EventTrigger.TriggerEvent();
		entry.callback.AddListener((eventData) => { this.scrollRect.ScrollToVertical(item.gameObject.transform as RectTransform);});
		trigger.triggers.Add(entry);
	}
}
