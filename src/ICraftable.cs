using UnityEngine;

/// <summary>
/// Something Crafting can merge with another craftable or split into its parts.
/// </summary>
public interface ICraftable
{
    Crafting crafting { get; set; }
    CraftingAsset craftingAsset { get; }
    GameObject gameObject { get; }
    Transform transform { get; }
}
