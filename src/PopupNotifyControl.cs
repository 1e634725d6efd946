/*
 * Shows a localized or plain message with an OK button. For the not-enough-crystal and
 * not-enough-gold messages, OK also opens the shop on the matching tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupNotifyControl : MonoBehaviour {
    
    public Text tInfo;  
    public Text tTitle;
    public Text tOk;
    /// <summary>
    /// Remembers which message is shown so `Ok` can choose a follow-up.
    /// </summary>
    private LanguageKey lgKey;

    public void SetText(LanguageKey infoKey, string title = "Caution")
    {
        this.lgKey = infoKey;
        this.tOk.text = LanguageManager.GetText(LanguageKey.title_ok);
        this.tInfo.text = LanguageManager.GetText(infoKey);
        this.tTitle.text = title;
    }

    public void SetText(string info, string title = "Caution")
    {
        // `btn_no` matches none of the keys checked in `Ok`, so plain-text messages just close.
        this.lgKey = LanguageKey.btn_no;
        this.tOk.text = LanguageManager.GetText(LanguageKey.title_ok);
        this.tInfo.text = info;
        this.tTitle.text = title;
    }

    public void Ok()
    {
        if (lgKey == LanguageKey.msg_not_enough_crystal || lgKey == LanguageKey.msg_not_enough_crystal_1 || lgKey == LanguageKey.msg_not_enough_x_crystal)
        {
            // The shop popup is shown before the notify popup is hidden, and its tab is set on the
            // returned object.
            PopupManager.instance.ShowPopup(PopupName.POPUP_SHOP, 1f).GetComponent<PopupShopControl>().tab = ShopTab.CRYSTAL;
        }
        if (lgKey == LanguageKey.msg_not_enough_gold || lgKey == LanguageKey.msg_not_enough_gold_1 || lgKey == LanguageKey.msg_not_enough_x_gold)
        {
            PopupManager.instance.ShowPopup(PopupName.POPUP_SHOP, 1f).GetComponent<PopupShopControl>().tab = ShopTab.GOLD;
        }
        PopupManager.instance.HidePopup(PopupName.POPUP_NOTIFY);
    }

    public void Close()
    {        
        PopupManager.instance.HidePopup(PopupName.POPUP_NOTIFY);
    }
}
