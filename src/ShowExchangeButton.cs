/*
 * Builds a row of game icons as the exchange button's face and opens the exchange popup on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowExchangeButton : MonoBehaviour
{
    public OtherGameDatabase database;
    public PopupExchange popupExchange;

    void Start()
    {
        for (int i = 0; i < this.database.listOtherGames.Count; i++)
        {
            // One child `Image` is made per database entry, showing that game's icon.
            var go = new GameObject();
            go.transform.SetParent(this.transform);
            // `SetParent` keeps the world scale by default, so the local scale is reset to 1.
            go.transform.localScale = new Vector3(1, 1, 1);
            var image = go.AddComponent<Image>();
            image.sprite = this.database.listOtherGames[i].appIcon;
        }
    }

    public void OnClick()
    {
        // Activating the popup runs its `Start` the first time, which builds its items.
        this.popupExchange.gameObject.SetActive(true);
    }
}
