/*
 * Holds a crafting recipe: two input CraftingAsset elements and the product they make, set in the
 * editor and exposed read-only. FormerlySerializedAs lets data saved under the plain field names
 * load into the underscored fields.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class CraftingPairAsset : GUIDAsset
{
	[SerializeField]
	[FormerlySerializedAs("firstElement")]
	protected CraftingAsset _firstElement;

	public CraftingAsset firstElement { get { return _firstElement; } }

	[SerializeField]
	[FormerlySerializedAs("secondElement")]
	protected CraftingAsset _secondElement;

	public CraftingAsset secondElement { get { return _secondElement; } }

	[SerializeField]
	[FormerlySerializedAs("product")]
	protected CraftingAsset _product;

	public CraftingAsset product { get { return _product; } }
}
