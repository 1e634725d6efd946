/*
 * Shows and hides popup panels looked up by PopupName in an inspector-filled list, each pairing a
 * root object whose Image is the dimmed background with a board that slides in. ShowPopup
 * activates a hidden popup, blocks the back button until its board drops into place, and appends
 * the name to listPopupsShowing. HidePopup deactivates it, removes the name, restores time scale
 * once no popup is active, and brings the Menu window back on some screens; several popups hide
 * that window while open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System;

[Serializable]
public class PopupStruct
{
    public PopupName popup;
    public GameObject popupObj;
    public GameObject board;
}

public class PopupManager : MonoBehaviour
{
    public static PopupManager instance;
    public List<PopupStruct> listPopup;
    public List<PopupName> listPopupsShowing;
    private GameObject shownPopupObj;
    public LayerMask popupMask;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        listPopupsShowing = new List<PopupName>();
    }

    private Color col = new Color(1, 1, 1, 0.7f);
    private Color transparent = new Color(1, 1, 1, 0);

    public GameObject ShowPopup(PopupName _popup, float backgroundAlpa = 0.7f, float delayTime = 0)
    {
        shownPopupObj = GetPopupObject(_popup);

        // A popup that is already active is left as is and not appended again.
        if (shownPopupObj != null && !shownPopupObj.activeInHierarchy)
        {
            GameManager.canClickBackButton = false;
            shownPopupObj.SetActive(true);

            if (_popup == PopupName.POPUP_OTHER || _popup == PopupName.POPUP_SPIN_CHEST || _popup == PopupName.POPUP_SHOP ||
                _popup == PopupName.POPUP_QUEST)
            {
                WindowManager.GetWindowObject("Menu").gameObject.SetActive(false);
            }

            if (_popup == PopupName.POPUP_DAILY_REWARD)
            {
                GameObject otherPopup = instance.GetPopupObject(PopupName.POPUP_OTHER);
                if (otherPopup.activeInHierarchy)
                {
                    HidePopup(PopupName.POPUP_OTHER);
                }
                WindowManager.GetWindowObject("Menu").gameObject.SetActive(false);
            }

            Image background = shownPopupObj.GetComponent<Image>();
            background.color = new Color(background.color.r, background.color.g, background.color.b, backgroundAlpa);

            GameObject board = GetPopupBoard(_popup);
            // The resting position is recorded before the board is moved 15 units above the
            // camera; only y is tweened back, so the board ends at world x 0.
            Vector3 targetPos = new Vector3(board.transform.position.x, board.transform.position.y, 0);
            board.transform.position = new Vector3(0, Camera.main.transform.position.y + 15f, board.transform.position.z);
            
            // SetUpdate(true) runs the tween on unscaled time, so it still plays while
            // Time.timeScale is 0.
            board.transform.DOMoveY(targetPos.y, 1f).SetEase(Ease.OutQuint).SetUpdate(true).OnComplete(() => { GameManager.canClickBackButton = true; }).SetDelay(delayTime);
            listPopupsShowing.Add(_popup);
        }

        return shownPopupObj;
    }

    private bool HaveOtherPopupShow()
    {
        foreach (PopupStruct popup in listPopup)
        {
            if (popup.popupObj.activeInHierarchy)
            {
                return true;
            }
        }
        return false;
    }

    public PopupStruct GetShowingPopup()
    {
        if (listPopupsShowing.Count > 0)
        {
            // The most recently shown popup that is still open.
            return GetPopupStruct(listPopupsShowing[listPopupsShowing.Count - 1]);
        }
        else
        {
            return null;
        }
    }

    private PopupStruct GetPopupStruct(PopupName _name)
    {
        for (int i = 0; i < listPopup.Count; i++)
        {
            if (listPopup[i].popup == _name)
            {
                return listPopup[i];
            }
        }

        return null;
    }

    public void HidePopup(PopupName _popup)
    {
        GameObject popupObj = GetPopupObject(_popup);
        if (popupObj != null)
        {
            popupObj.gameObject.SetActive(false);
            // Checked after deactivating, so the popup being hidden does not count.
            if (!HaveOtherPopupShow())
            {
                Time.timeScale = 1;
            }
            if (listPopupsShowing.Contains(_popup))
            {
                listPopupsShowing.Remove(_popup);
            }

            GameWindow window = WindowManager.GetOpeningWindow();
            if (window != GameWindow.GW_MENU && window != GameWindow.GW_SELECT_LEVEL && window != GameWindow.GW_PLAY &&
                listPopupsShowing.Count == 0)
            {
                WindowManager.GetWindowObject("Menu").gameObject.SetActive(true);
            }
        }
    }

    public void CloseAllShowingPopup()
    {
        // Walks backwards because HidePopup removes each name from the list; a forward loop would
        // skip entries.
        for (int i = listPopupsShowing.Count - 1; i >= 0; i--)
        {
            Debug.Log("close popup " + listPopupsShowing[i]);
            HidePopup(listPopupsShowing[i]);
        }
    }

    private PopupStruct _popupStruct;

    public GameObject GetPopupObject(PopupName _popup)
    {
        int count = listPopup.Count;
        for (int i = 0; i < count; i++)
        {
            _popupStruct = listPopup[i];
            if (_popupStruct.popup == _popup)
            {
                return _popupStruct.popupObj;
            }
        }
        return null;
    }

    public GameObject GetPopupBoard(PopupName _popup)
    {
        foreach (PopupStruct popup in listPopup)
        {
            if (popup.popup == _popup)
            {
                return popup.board;
            }
        }

        return null;
    }
}
