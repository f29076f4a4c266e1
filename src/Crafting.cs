/*
 * Keeps a registry of ICraftable objects and uses a table of CraftingPairAsset entries to turn two
 * of them into a product, or a product back into its two elements. Awake registers the child
 * craftables, and Add and Remove keep each craftable's crafting back-reference in step with the
 * list. Merge finds a product for the two inputs' assets, in either order, and spawns it at their
 * midpoint under the first input's parent. It then registers the product, destroys both inputs and
 * raises onMerge. Split does the reverse using the first pair whose product matches, and raises
 * onSplit.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

public class Crafting : UIBehaviour 
{
    public CraftingPairAsset[] craftingPairs;

    protected List<ICraftable> _craftables;
    public List<ICraftable> craftables
    {
        get { return _craftables; }
    }

    [SerializeField]
    [FormerlySerializedAs("onMerge")]
    protected CraftMergeEvent m_onMerge = new CraftMergeEvent();
    public CraftMergeEvent onMerge { get { return m_onMerge; } set { m_onMerge = value; } }

    [SerializeField]
    [FormerlySerializedAs("onSplit")]
    protected CraftSplitEvent m_onSplit = new CraftSplitEvent();
    public CraftSplitEvent onSplit { get { return m_onSplit; } set { m_onSplit = value; } }
  
    /// <summary>
    /// Creates the list on first use. A craftable that is already listed is returned as is, and its
    /// back-reference is not set again.
    /// </summary>
    public ICraftable Add(ICraftable craftable)
    {
        if (_craftables == null)
            _craftables = new List<ICraftable>();

        if (_craftables.Contains(craftable))
            return craftable;

        _craftables.Add(craftable);
        craftable.crafting = this;

        return craftable;
    }

    /// <summary>
    /// If the list was never created, the craftable is returned untouched and its back-reference is
    /// left as it was.
    /// </summary>
    public ICraftable Remove(ICraftable craftable)
    {
        if (_craftables == null)
            return craftable;

        _craftables.Remove(craftable);
        craftable.crafting = null;

        return craftable;
    }

    /// <summary>
    /// Clears the back-reference of each non-null entry before emptying the list, so no craftable
    /// still points at this component.
    /// </summary>
    public void Clear()
    {
        if (_craftables == null || _craftables.Count == 0)
            return;

        for (int i = 0; i < craftables.Count; i++)
        {
            if (craftables[i] == null)
                continue;

            craftables[i].crafting = null;
        }

        craftables.Clear();
    }

    /// <summary>
    /// Returns null and changes nothing if no pair matches or the matched product has no prefab;
    /// neither input is touched in that case.
    /// </summary>
    public ICraftable Merge(ICraftable firstCraftable, ICraftable secondCraftable)
    {
        var product = GetProduct(firstCraftable, secondCraftable);
        if (product == null || product.prefab == null)
            return null;
        
        // Destroy only takes effect later in the frame, so the inputs are hidden now to keep them
        // from showing alongside the product.
        firstCraftable.gameObject.SetActive(false);
        secondCraftable.gameObject.SetActive(false);

        Debug.Log("Crafting Merge: firstCraftable: " + firstCraftable.gameObject.name + ", secondCraftable: " + secondCraftable.gameObject.name);

        var productParent = firstCraftable.transform.parent;
        var instance = Instantiate<GameObject>(product.prefab);
        instance.transform.SetParent(productParent);
        // Midpoint of the inputs; for example, (0,0,0) and (4,2,0) place the product at (2,1,0).
        instance.transform.position = Vector3.Lerp(firstCraftable.transform.position, secondCraftable.transform.position, 0.5f);

        ICraftable craftableProduct = instance.GetComponent(typeof(ICraftable)) as ICraftable;
        Add(craftableProduct);

        // Unregistering before Destroy clears each input's back-reference and removes it from the
        // list while the object still exists.
        Remove(firstCraftable);
        Destroy(firstCraftable.gameObject);

        Remove(secondCraftable);
        Destroy(secondCraftable.gameObject);

        m_onMerge.Invoke(craftableProduct);

        return craftableProduct;
    }

    /// <summary>
    /// Returns the product's position, or Vector3.zero with both outs null when nothing was split.
    /// A product standing at the origin also returns zero, so check the outs to tell the two cases
    /// apart.
    /// </summary>
    public Vector3 Split(ICraftable craftableProduct, out ICraftable firstCraftable, out ICraftable secondCraftable)
    {
        firstCraftable = secondCraftable = null;

        if (craftableProduct == null)
            return Vector3.zero;

        CraftingAsset firstCraftingAsset, secondCraftingAsset;
        GetCraftingAssets(craftableProduct, out firstCraftingAsset, out secondCraftingAsset);

        if (firstCraftingAsset == null || secondCraftingAsset == null ||
            firstCraftingAsset.prefab == null || secondCraftingAsset.prefab == null)
            return Vector3.zero;

        Debug.Log("Crafting Split: Product: " + craftableProduct.gameObject.name);

        var craftableProductParent = craftableProduct.transform.parent;
        var craftableProductPosition = craftableProduct.transform.position;
        // Parent and position are read before hiding, and both new pieces are placed at that same
        // point.
        craftableProduct.gameObject.SetActive(false);

        var firstInstance = Instantiate<GameObject>(firstCraftingAsset.prefab);
        firstInstance.transform.SetParent(craftableProductParent);
        firstInstance.transform.position = craftableProductPosition;

        firstCraftable = firstInstance.GetComponent(typeof(ICraftable)) as ICraftable;
        Add(firstCraftable);

        var secondInstance = Instantiate<GameObject>(secondCraftingAsset.prefab);
        secondInstance.transform.SetParent(craftableProductParent);
        secondInstance.transform.position = craftableProductPosition;

        secondCraftable = secondInstance.GetComponent(typeof(ICraftable)) as ICraftable;
        Add(secondCraftable);

        Remove(craftableProduct);
        Destroy(craftableProduct.gameObject);

        m_onSplit.Invoke(firstCraftable, secondCraftable);

        return craftableProductPosition;
    }

    /// <summary>
    /// Matching ignores order, so (A, B) and (B, A) find the same pair. The first matching entry in
    /// the array wins, and null entries are skipped.
    /// </summary>
    protected CraftingAsset GetProduct(ICraftable firstCraftable, ICraftable secondCraftable)
    {
        if (firstCraftable == null || firstCraftable.craftingAsset == null ||
            secondCraftable == null || secondCraftable.craftingAsset == null)
            return null;

        if (craftingPairs == null || craftingPairs.Length == 0)
            return null;

        for (int i = 0; i < craftingPairs.Length; i++)
        {
            if (craftingPairs[i] == null)
                continue;

            if ((craftingPairs[i].firstElement == firstCraftable.craftingAsset && craftingPairs[i].secondElement == secondCraftable.craftingAsset) ||
                (craftingPairs[i].firstElement == secondCraftable.craftingAsset && craftingPairs[i].secondElement == firstCraftable.craftingAsset))
            {
                return craftingPairs[i].product;
            }
        }

        return null;
    }

    /// <summary>
    /// Reverse lookup by product asset; the first entry whose product matches sets both outputs,
    /// otherwise both stay null.
    /// </summary>
    protected void GetCraftingAssets(ICraftable product, out CraftingAsset firstCraftingAsset, out CraftingAsset secondCraftingAsset)
    {
        firstCraftingAsset = secondCraftingAsset = null;

        if (product == null || product.craftingAsset == null)
            return;

        if (craftingPairs == null || craftingPairs.Length == 0)
            return;

        for (int i = 0; i < craftingPairs.Length; i++)
        {
            if (craftingPairs[i] == null)
                continue;

            if (craftingPairs[i].product == product.craftingAsset)
            {
                firstCraftingAsset = craftingPairs[i].firstElement;
                secondCraftingAsset = craftingPairs[i].secondElement;

                break;
            }
        }
    }

    /// <summary>
    /// Iterating a Transform visits only its direct children, so deeper descendants are not
    /// registered here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
		
        foreach (Transform child in transform)
        {
            if (child == null)
                continue;

            ICraftable craftable = child.GetComponent(typeof(ICraftable)) as ICraftable;
            if (craftable == null)
                continue;

            Add(craftable);
        }
    }
}
