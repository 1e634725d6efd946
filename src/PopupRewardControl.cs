/*
 * Shows a reward popup whose icon slots are filled one at a time by AddItem. Each enable retitles
 * the popup, resets the count and hides every slot. Items added before the popup is enabled are
 * therefore cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class PopupRewardControl : MonoBehaviour
{
    public static PopupRewardControl instance;
    public Text tTitle;
    public List<Image> listRewardIcon;
    public List<Text> listRewardText;
    public RectTransform rewardItemsGroup;
    public Text tButtonOk;

    public int itemCount;
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        tTitle.text = LanguageManager.GetText(LanguageKey.title_reward);
        tButtonOk.text = LanguageManager.GetText(LanguageKey.title_ok);
        itemCount = 0;
        for (int i = 0; i < listRewardIcon.Count; i++)
        {
            listRewardIcon[i].gameObject.SetActive(false);
        }
    }

    public void AddItem(Sprite spr, int value)
    {
        // Items beyond the number of icon slots are dropped.
        if (itemCount < listRewardIcon.Count)
        {
            listRewardIcon[itemCount].sprite = spr;
            listRewardIcon[itemCount].SetNativeSize();
            // The icon is first set to its native size, then scaled to 72 wide with the same
            // aspect: a 144×96 sprite gives ratio 1.5 and ends up 72×48.
            float ratio = listRewardIcon[itemCount].rectTransform.sizeDelta.x / listRewardIcon[itemCount].rectTransform.sizeDelta.y;
            listRewardIcon[itemCount].rectTransform.sizeDelta = new Vector2(72, 72 / ratio);
            // A value of zero or less shows no number, for items that don't carry a count.
            listRewardText[itemCount].text = value > 0 ? value.ToString() : string.Empty;
            listRewardIcon[itemCount].gameObject.SetActive(true);
            // The group shifts left 55 units for each item already placed: adding the third item
            // (itemCount 2) moves it to x = -110.
            rewardItemsGroup.anchoredPosition = new Vector2(-55 * itemCount, rewardItemsGroup.anchoredPosition.y);
            itemCount++;
        }
    }

    public void Close()
    {
        PopupManager.instance.HidePopup(PopupName.POPUP_REWARDED);
    }

}
