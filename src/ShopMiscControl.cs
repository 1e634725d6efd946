/*
 * Fills the misc grid in Start, giving each item its list index, the item type at the same index
 * in listMisc, and its module, so listMisc needs at least as many entries as listProduct. Index 5
 * is skipped once ads are removed and index 6 once double gold is owned. This keeps those one-time
 * purchases from showing again. Later enables scroll the grid to the start.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShopMiscControl : ShopGroupBase
{
    public GridView gridView;
    bool isInitialized = false;
    public List<ItemType> listMisc;
    public static ShopMiscControl instance;
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }
	void Start ()
    {
        for (int i = 0; i < listProduct.Count; i ++)
        {
            if(i == 5 && GameManager.dataSave.isRemoveAds)
            {
                continue;
            }
            if(i == 6 && GameManager.dataSave.isDoubleGoldForever)
            {
                continue;
            }
            GameObject go = gridView.AddContent();
            ShopMiscItem smi = go.GetComponent<ShopMiscItem>();
            smi.id = i;
            smi.itemType = listMisc[i];
            smi.productModule = listProduct[i];
        }
        isInitialized = true;
    }
	
	void OnEnable ()
    {
        if(isInitialized)
            gridView.ScrollToStart();
    }
}
