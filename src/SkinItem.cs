/*
 * One cell of the skin picker, showing whether its skin is selected, owned or locked. A click
 * selects the skin through SaveManager and has the owning SkinManager redraw every cell; the state
 * is recomputed on enable and on each UpdateItem call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkinItem : UIBehaviour 
{
	public SkinManager skinManager;
	public SVGImporter.VrSVGImage thumbnail;
	public SVGImporter.VrSVGImage selection;
	public SVGImporter.VrSVGImage lockImage;
	public Button button;
	public SkinAsset skin;

	public void Click () 
	{
		// The lock image's enabled flag serves as the ownership test, so a click only selects once
		// UpdateItem has unlocked the cell.
		if(!lockImage.enabled)
		{
			SaveManager.SelectSkin(skin);
			skinManager.UpdateSkins();
		}
	}

	private void OnEnable () 
	{
		UpdateItem();
	}

	public void UpdateItem () 
	{
		SkinAsset curSkin = GameAsset.Instance.GetSkin(SaveManager.selectedSkin);

		// The default skin is never locked, and it shows as selected only when GetSkin returns
		// null for the saved skin.
		if (skin == GameAsset.Instance.defaultSkin) 
		{
			if (curSkin == null) 
			{
				selection.enabled = true;
				lockImage.enabled = false;
			} 
			else 
			{
				selection.enabled = false;
				lockImage.enabled = false;
			}
		} 
		else if (curSkin == skin) 
		{
			selection.enabled = true;
			lockImage.enabled = false;
		}
		else if (SaveManager.HasSkin(skin.guid))
		{
			selection.enabled = false;
			lockImage.enabled = false;
		}
		else
		{
			selection.enabled = false;
			lockImage.enabled = true;
		}
	}
}
