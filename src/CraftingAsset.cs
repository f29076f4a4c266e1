/*
 * Crafting element or product asset whose prefab is instantiated on merge or split.
 */
using UnityEngine;
using UnityEngine.Serialization;


public class CraftingAsset : GUIDAsset 
{
    [SerializeField]
    [FormerlySerializedAs("prefab")]
    protected GameObject _prefab;
    public GameObject prefab { get { return _prefab; } }
}
