/*
 * Shows one wheel slot's reward, with its type's sprite sized by GameManager.SetNativeSize and its
 * quantity, giving 1000 or more in whole thousands, so 1500 shows "1k".
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinItem : MonoBehaviour
{
	public Image img;

	public Image iItemIcon;

	public Text tItemQuantity;

	public DailyRewardControl.DailyRewardItemStruct item;

	public void Init()
	{
		this.iItemIcon.sprite = GameManager.PackItemTypeToSprite(this.item.type);
		GameManager.SetNativeSize(this.iItemIcon, -1f, 52f);
		if (this.item.quantity < 1000)
		{
			this.tItemQuantity.text = this.item.quantity.ToString();
		}
		else
		{
			this.tItemQuantity.text = this.item.quantity / 1000 + "k";
		}
	}
}
