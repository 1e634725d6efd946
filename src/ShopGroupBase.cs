/*
 * Base for shop tab groups, holding the product modules each tab lists.
 */
using UnityEngine;
using System.Collections.Generic;
public abstract class ShopGroupBase : MonoBehaviour
{
    public List<IAPProductModule> listProduct;
}
