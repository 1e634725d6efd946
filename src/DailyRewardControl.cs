/*
 * Shows one grid cell per entry of listItems, colours each day as claimed, today or plain, and
 * lets today's reward be claimed once. Start makes the cells from the grid's template and
 * refreshes them. OnEnable sets the texts and refreshes only once Start has made the cells. Claim
 * marks today in listDailyGift, pays, saves and refreshes, so the claim button disappears until
 * dailyCount points to an unclaimed day.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily gift popup: 28 days of rewards over dataSave.listDailyGift; day dailyCount is today
/// and can be claimed once.
/// </summary>
public class DailyRewardControl : MonoBehaviour
{
    [Serializable]
    public struct DailyRewardItemStruct
    {
        public PackItemType type;
        public int quantity;
    }

    public List<DailyRewardItemStruct> listItems;
    public GridView gridView;
    public Text tTitle;
    public Text tClaim;
    public Button bClaim;
    public Color colorClaimed = new Color(0.5f, 0.5f, 0.5f, 1f);
    public Color colorToday = new Color(1f, 0.9f, 0.3f, 1f);

    /// <summary>
    /// Null until Start runs; OnEnable comes before Start on the first show, so it checks this
    /// before refreshing.
    /// </summary>
    List<SpinItem> listDays;

    /// <summary>
    /// Each day is a SpinItem cell (background, icon, quantity) copied from the grid's template.
    /// </summary>
    void Start()
    {
        listDays = new List<SpinItem>();
        for (int i = 0; i < listItems.Count; i++)
        {
            SpinItem day = gridView.AddContent().GetComponent<SpinItem>();
            day.name = "Day" + (i + 1);
            day.item = listItems[i];
            day.Init();
            listDays.Add(day);
        }
        Refresh();
    }

    void OnEnable()
    {
        tTitle.text = LanguageManager.GetText(LanguageKey.title_dailygift);
        tClaim.text = LanguageManager.GetText(LanguageKey.btn_claim);
        if (listDays != null)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        // dailyCount counts from 1: a dailyCount of 3 gives index 2, the third cell, as today.
        int today = GameManager.dataSave.dailyCount - 1;
        for (int i = 0; i < listDays.Count; i++)
        {
            // The claimed test comes first, so a day already claimed today is grey, not yellow.
            listDays[i].img.color = GameManager.dataSave.listDailyGift[i] != 0 ? colorClaimed : i == today ? colorToday : Color.white;
        }
        bClaim.gameObject.SetActive(GameManager.dataSave.listDailyGift[today] == 0);
    }

    public void Claim()
    {
        int today = GameManager.dataSave.dailyCount - 1;
        // Nonzero means claimed, so a second tap on the same day pays nothing.
        if (GameManager.dataSave.listDailyGift[today] != 0)
        {
            return;
        }
        DailyRewardItemStruct item = listItems[today];
        // Marked before paying, and both changes are saved by the one SaveData call below.
        GameManager.dataSave.listDailyGift[today] = 1;
        GameManager.UpdateSaveItem(item.type, item.quantity);
        GameManager.SaveData();
        SoundManager.instance.PlaySound(AudioClipType.DAILY_GIFT);
        GameManager.CreateRewardEffect(item.quantity, listDays[today].img.transform.position, GameManager.PackItemTypeToSprite(item.type), item.quantity);
        MenuControl.instance.InitUINotify();
        Refresh();
    }

    public void Close()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        PopupManager.instance.HidePopup(PopupName.POPUP_DAILY_REWARD);
    }
}
