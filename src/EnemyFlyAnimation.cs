/*
 * Switches which body-part renderers of a flying enemy are visible. Setting skinID hides the parts
 * of the current listEnemySkin entry and then shows those of the new one, skipping any null part.
 * Both the old and new values must be valid indices into listEnemySkin.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyFlyAnimation : MonoBehaviour
{
    [System.Serializable]
    public struct EnemySkinStruct
    {
        /// <summary>
        /// The six part renderers of one skin; any of them may be left empty.
        /// </summary>
        public SpriteRenderer canhTrai, canhPhai, canhTraiSau, canhPhaiSau, duoi, than;
    }
    public List<EnemySkinStruct> listEnemySkin;

    private int _skinID;
    public int skinID
    {
        get
        {
            return _skinID;
        }
        set
        {
            // ChangeSkin runs before _skinID is stored so it still gets the old index. Setting the
            // same ID hides the parts and then shows them again, so they end visible.
            ChangeSkin(_skinID, value);
            _skinID = value;
        }
    }

    public void ChangeSkin(int oldSkinId, int newSkinID)
    {
        EnemySkinStruct oldSkin = listEnemySkin[oldSkinId];
        EnemySkinStruct newSkin = listEnemySkin[newSkinID];
        if (oldSkin.canhTrai != null)
        {
            oldSkin.canhTrai.gameObject.SetActive(false);
        }
        if (oldSkin.canhPhai != null)
        {
            oldSkin.canhPhai.gameObject.SetActive(false);
        }
        if (oldSkin.canhTraiSau != null)
        {
            oldSkin.canhTraiSau.gameObject.SetActive(false);
        }
        if (oldSkin.canhPhaiSau != null)
        {
            oldSkin.canhPhaiSau.gameObject.SetActive(false);
        }
        if (oldSkin.duoi != null)
        {
            oldSkin.duoi.gameObject.SetActive(false);
        }
        if (oldSkin.than != null)
        {
            oldSkin.than.gameObject.SetActive(false);
        }

        // New parts are shown after old ones are hidden, so a renderer shared by both skins ends
        // active.
        if (newSkin.canhTrai != null)
        {
            newSkin.canhTrai.gameObject.SetActive(true);
        }
        if (newSkin.canhPhai != null)
        {
            newSkin.canhPhai.gameObject.SetActive(true);
        }
        if (newSkin.canhTraiSau != null)
        {
            newSkin.canhTraiSau.gameObject.SetActive(true);
        }
        if (newSkin.canhPhaiSau != null)
        {
            newSkin.canhPhaiSau.gameObject.SetActive(true);
        }
        if (newSkin.duoi != null)
        {
            newSkin.duoi.gameObject.SetActive(true);
        }
        if (newSkin.than != null)
        {
            newSkin.than.gameObject.SetActive(true);
        }
    }
}
