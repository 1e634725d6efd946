/*
 * Fills the grid with one gold item per product module in Start. Each later enable scrolls the
 * grid to the start. The flag skips the first enable, which comes before Start.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShopGoldControl : ShopGroupBase
{
    public GridView gridView;
    bool isInitialized = false;
    // Use this for initialization
	void Start ()
    {
        for(int i = 0; i < listProduct.Count; i ++)
        {
            GameObject go = gridView.AddContent();
            ShopGoldItem sgi = go.GetComponent<ShopGoldItem>();
            sgi.productModule = listProduct[i];
        }
        isInitialized = true;
    }
	
	void OnEnable ()
    {
        if(isInitialized)
            gridView.ScrollToStart();
    }
}
