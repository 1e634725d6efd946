using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level on the map, tapped through CameraDrag's ray on the button layer. Shows its number, its
/// saved stars and whether it is locked.
/// </summary>
public class LevelButton : MonoBehaviour
{
    public int level;
    public TextMesh tLevel;
    public GameObject lockIcon;
    public List<GameObject> listStar;

    void OnEnable()
    {
        tLevel.text = level.ToString();
        bool locked = level > GameManager.dataSave.levelMax.GetValue();
        lockIcon.SetActive(locked);
        // Stars are saved at listStage[level], as PopupWin writes them.
        int star = GameManager.dataSave.listStage[level].star.GetValue();
        for (int i = 0; i < listStar.Count; i++)
        {
            listStar[i].SetActive(!locked && i < star);
        }
    }

    /// <summary>
    /// Draws the map path from the previous level's button to this one on a child object, since a
    /// LineRenderer can't share the button's own renderer slot.
    /// </summary>
    public void CreateLine(LevelButton previous)
    {
        LineRenderer line = new GameObject("Line").AddComponent<LineRenderer>();
        line.transform.SetParent(transform, false);
        line.useWorldSpace = true;
        line.positionCount = 2;
        line.SetPosition(0, previous.transform.position);
        line.SetPosition(1, transform.position);
        line.startWidth = 0.1f;
        line.endWidth = 0.1f;
        line.material = GameDefine.instance.levelLineMaterial;
    }

    /// <summary>
    /// Only unlocked levels open the level popup; every fourth level is a boss level.
    /// </summary>
    public void OnClick()
    {
        if (level > GameManager.dataSave.levelMax.GetValue())
        {
            return;
        }
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        GameManager.currentLevel = level;
        GameManager.dataSave.currentLevel = new SafeInt(level);
        GameManager.isBossLevel = level % 4 == 0;
        PopupManager.instance.ShowPopup(PopupName.POPUP_LEVEL, 0.7f, 0f);
    }
}
