/*
 * Fills the pack grid in Start, but only when listPack and listProduct have the same length.
 * Otherwise the grid stays empty and isInitialized stays false, so later enables never scroll.
 * Each item gets the module and pack contents at the same index. Its title and info keys are
 * chosen by that index in the switch, so the inspector order of products must follow the cases. An
 * index above 9 gets no keys here.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShopPackControl : ShopGroupBase
{
    public GridView gridView;
    bool isInitialized = false;
    [System.Serializable]
    public struct PackItemStruct
    {
        public PackItemType type;
        public int num;
    }
    [System.Serializable]
    public struct PackStruct
    {
        /// <summary>
        /// The keys stored in the pack are hidden in the inspector; Start gives each item its keys
        /// by index instead.
        /// </summary>
        [HideInInspector]
        public LanguageKey title;
        [HideInInspector]
        public LanguageKey info;
        public List<PackItemStruct> listItems;
    }
    public List<PackStruct> listPack;
    void Start ()
    {
        // A length mismatch skips the whole setup instead of pairing products and packs wrongly.
        if (listPack.Count == listProduct.Count)
        {
            for (int i = 0; i < listPack.Count; i ++)
            {
                GameObject go = gridView.AddContent();
                ShopPackItem spi = go.GetComponent<ShopPackItem>();
                spi.productModule = listProduct[i];
                spi.pack = listPack[i];
                switch (i)
                {
                    case 0:
                        spi.title = LanguageKey.txt_legendary_pack;
                        spi.info = LanguageKey.txt_content_legendary;
                        break;
                    case 1:
                        spi.title = LanguageKey.title_king_pack;
                        spi.info = LanguageKey.msg_x10_pirate_king_terminaror;
                        break;
                    case 2:
                        spi.title = LanguageKey.title_battlecruiser_pack;
                        spi.info = LanguageKey.msg_terminator_pirate_king_gold;
                        break;
                    case 3:
                        spi.title = LanguageKey.title_milionaire_pack;
                        spi.info = LanguageKey.msg_250000_gold;
                        break;
                    case 4:
                        spi.title = LanguageKey.title_spaceship_pack;
                        spi.info = LanguageKey.msg_unlocks_thunder_blade;
                        break;
                    case 5:
                        spi.title = LanguageKey.title_supply_pack;
                        spi.info = LanguageKey.msg_adds_b_hearts_shields;
                        break;
                    case 6:
                        spi.title = LanguageKey.title_ultra_pack;
                        spi.info = LanguageKey.msg_unlocks_phantom_assassin;
                        break;
                    case 7:
                        spi.title = LanguageKey.title_lite_pack;
                        spi.info = LanguageKey.msg_adds_b_hearts_gold;
                        break;
                    case 8:
                        spi.title = LanguageKey.title_trial_pack;
                        spi.info = LanguageKey.msg_add_trial;
                        break;
                    case 9:
                        spi.title = LanguageKey.title_breaker_pack;
                        spi.info = LanguageKey.msg_unlock_sound_breaker;
                        break;
                }
            }
            isInitialized = true;
        }
	}

    void OnEnable ()
    {
        // Scrolling only happens after a successful Start, never on the first enable.
        if(isInitialized)
        {
            gridView.ScrollToStart();
        }
    }
}
