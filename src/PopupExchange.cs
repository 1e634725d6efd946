/*
 * Fills the exchange popup in `Start` with one `ExchangeItem` per database entry. Since `Start`
 * runs once, `Close` only hides the popup and the items stay built for the next time it opens.
 */
using UnityEngine;

public class PopupExchange : MonoBehaviour
{
    public GameObject board;
    public GameObject exchangeItemPrefap;
    public OtherGameDatabase database;

    void Start()
    {
        for (int i = 0; i < this.database.listOtherGames.Count; i++)
        {
            var itemObject = GameObject.Instantiate(this.exchangeItemPrefap, this.board.transform);
            var controller = itemObject.GetComponent<ExchangeItem>();
            // Setting `info` triggers each item's delayed icon load.
            controller.info = this.database.listOtherGames[i];
        }
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
