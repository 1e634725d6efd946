/*
 * Shows one other-game entry as a clickable icon that opens its store page. Assigning `info`
 * schedules `Init` 0.1 s later, and `Init` starts `LoadIcon` only while the object is active in
 * the hierarchy. `LoadIcon` first looks for a cached copy in PlayerPrefs, keyed by the icon URL
 * and stored as Base64 JPG. If there is none, it downloads the icon and caches it with
 * `SaveTexture`. An empty URL or a failed download falls back to the first database entry's icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExchangeItem : MonoBehaviour
{
    public Image iGameIcon;
    private OtherGameModule _info;

    public OtherGameModule info {
        get
        {
            return _info;
        }
        // The delayed `Invoke` lets the spawned item settle before it starts loading.
        set
        {
            this._info = value;
            this.Invoke("Init", 0.1f);
        }
    }

    public void Init()
    {
        // `StartCoroutine` cannot run on an inactive object, so an item that is hidden at that
        // moment keeps its prefab sprite.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(LoadIcon(info.iconUrl));
        }
    }

    private string GetAppPackage(string playStoreUrl)
    {
        // For "x?id=pkg", `index` is 1, so `Substring(5)` returns "pkg".
        int index = playStoreUrl.IndexOf("?id=");
        return playStoreUrl.Substring(index + 4);
    }

    private IEnumerator LoadIcon(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            Debug.Log("Dùng default icon vì url null");
            // The fallback needs `SelectLevelControl` to exist; otherwise the sprite stays
            // unchanged.
            if (SelectLevelControl.instance != null)
            {
                this.iGameIcon.sprite = SelectLevelControl.instance.otherGameDatabase.listOtherGames[0].appIcon;
            }            
            yield break;
        }
        var cachedTexture = this.LoadTexture(url);
        if (cachedTexture != null)
        {
            Debug.Log("Load thành công icon local");
            Sprite sprt = Sprite.Create(cachedTexture, new Rect(0, 0, cachedTexture.width, cachedTexture.height), new Vector2(.5f, .5f));
            this.iGameIcon.sprite = sprt;
        }
        else
        {
            var www = new WWW(url);
            yield return www;
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                var texture = www.texture;
                Debug.Log("Load thành công icon from server");
                Sprite sprt = Sprite.Create(www.texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                this.iGameIcon.sprite = sprt;
                // Only successful downloads are cached, so a failed fetch is retried on the next
                // load.
                this.SaveTexture(texture, url);
            }
            else
            {
                Debug.Log("Load icon from server thất bại,dùng icon mặc định");
                if (SelectLevelControl.instance != null)
                {
                    this.iGameIcon.sprite = SelectLevelControl.instance.otherGameDatabase.listOtherGames[0].appIcon;
                }
            }
        }
        
    }

    private void SaveTexture(Texture2D texture, string keyName)
    {
        byte[] jpg = texture.EncodeToJPG();
        // save to local
        PlayerPrefs.SetString(keyName, System.Convert.ToBase64String(jpg));
        // `Save` writes PlayerPrefs to disk right away rather than waiting for a normal quit.
        PlayerPrefs.Save();
    }

    private Texture2D LoadTexture(string keyName)
    {
        string imgB64 = PlayerPrefs.GetString(keyName, string.Empty);
        if (imgB64 == string.Empty)
        {
            return null;
        }
        byte[] jpg = System.Convert.FromBase64String(imgB64);
        // The 100x100 size is only a placeholder; `LoadImage` resizes the texture to the decoded
        // image.
        Texture2D texture = new Texture2D(100, 100);
        bool loaded = texture.LoadImage(jpg);
        if (loaded)
        {
            return texture;
        }
        return null;
    }


    public void OnClick()
    {
        SUGame.Get<SUAnalytics>().TryOtherGame();
        Application.OpenURL(this._info.playStoreUrl);
    }
}
