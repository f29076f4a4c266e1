/*
 * Saves the SkinAsset held by this object's Collectible as the selected skin and applies it to the
 * player's renderer; other asset types do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Melderel;

public class SkinTrigger : MonoBehaviour
{
	public void TriggerSkinCollectible()
	{
		SkinAsset skinAsset = GetComponent<Collectible>().collectibleAsset as SkinAsset;
		if (skinAsset != null) {
			SaveManager.SelectSkin(skinAsset);
			SceneManager.GetPlayer().caldazaRenderer.ChangeSkin(skinAsset);
		}
	}
}
