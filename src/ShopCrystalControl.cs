/*
 * Fills the grid with one crystal item per product module in Start. Each later enable scrolls the
 * grid back to the start. The flag skips the first enable, which runs before the grid is filled.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShopCrystalControl : ShopGroupBase
{
    public GridView gridView;
    bool isInitialized = false;
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < listProduct.Count; i++)
        {
            GameObject go = gridView.AddContent();
            ShopCrystalItem sci = go.GetComponent<ShopCrystalItem>();
            sci.productModule = listProduct[i];
        }
        isInitialized = true;
    }

    void OnEnable()
    {
        if (isInitialized)
        {
            gridView.ScrollToStart();
        }
    }
}
