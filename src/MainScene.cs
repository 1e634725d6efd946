/*
 * Builds the whole game in code at start-up. Load first reads the save, boss info, level
 * definitions and achievements and counts the launch. It then adds every manager, window, popup
 * and pooled template under a root that stays inactive, so none of their components wakes until
 * everything is wired. The helpers share state: Popup sets board, the parent that later Btns, Fill
 * and Tapped calls use, while popupRoot and prefabs hold the containers and pm the PopupManager.
 * Apply reads values from Resources/Inspector JSON, Fill creates a child for each empty reference
 * field, and Defaults gives the remaining serialized fields the empty values a loaded scene would
 * hold, before the root is activated and the menu opened.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The game's start: does what the scene and its prefabs did. Loads the data in the order the code
/// reads it, builds every scene object under one inactive root (inspector values from
/// Resources/Inspector), then activates it and opens the menu.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Layer numbers for level buttons, enemies, stones and bosses; the masks built from them (1
    /// &lt;&lt; 8 = 256 for buttons) select these layers in CameraDrag and PlayerController.
    /// </summary>
    const int ButtonLayer = 8, EnemyLayer = 9, StoneLayer = 10, BossLayer = 11;

    /// <summary>
    /// Index i is the price of (ItemType)i, so IT_POWER costs 300 and IT_START_SHIP costs 0.
    /// </summary>
    static readonly int[] itemPrice = { 300, 600, 500, 400, 500, 0 };
    /// <summary>
    /// Component types Fill creates as a child for an empty field; those deriving from Graphic,
    /// such as Text and Image, also get a RectTransform.
    /// </summary>
    static readonly Type[] childTypes = { typeof(Text), typeof(Image), typeof(Button), typeof(Toggle), typeof(TextMesh), typeof(Animator),
        typeof(SpriteRenderer), typeof(ParticleSystem), typeof(LineRenderer), typeof(TrailRenderer), typeof(SkeletonAnimation), typeof(SkeletonGraphic) };

    /// <summary>
    /// Each Popup call resets board, and the helpers that follow put their children on it, so all
    /// of a popup's parts must be built before the next Popup call.
    /// </summary>
    static Transform popupRoot, board, prefabs;
    /// <summary>
    /// Set in Load before BuildPopups, which registers every popup in its listPopup and wires the
    /// close buttons to it.
    /// </summary>
    static PopupManager pm;

    public static GameObject Load()
    {
        // Created active and outside the root, so its Awake sets GameDefine.instance at once,
        // before the data loads below.
        GameDefine def = new GameObject("GameDefine").AddComponent<GameDefine>();
        Apply(def, "GameDefine");
        // Data is loaded before any object is built, since components such as LevelButton read
        // dataSave in OnEnable.
        GameManager.LoadData();
        GameManager.LoadBossInfo();
        LoadGameData.LoadLevelDefineData();
        // Inspector/Achievements holds the tiers in the {"items":[...]} form that Items<T> reads.
        GameManager.AchievementDataList = JsonUtility.FromJson<LoadGameData.Items<AchievementModule>>(Text("Achievements")).items;
        // Counted and saved once per launch, before anything is built.
        GameManager.dataSave.openGameCount++;
        GameManager.SaveData();

        GameObject root = new GameObject("Game");
        // Inactive from the start: components added under it run neither Awake nor OnEnable until
        // SetActive(true) at the end of Load.
        root.SetActive(false);
        Transform r = root.transform;
        def.transform.SetParent(r, false);
        prefabs = Obj("Prefabs", r).transform;
        // Stays inactive for good, so the templates kept under it never wake.
        prefabs.gameObject.SetActive(false);
        // Loaded by name (item0 to item5, bonus0 to bonus10); a missing sprite leaves a null
        // entry.
        def.listItemsSpr = Sprites("item", 6);
        def.listBonusSprites = Sprites("bonus", 11);
        Obj("GameManager", r, typeof(GameManager));
        Obj("LanguageManager", r, typeof(LanguageManager));
        SoundManager sound = Add<SoundManager>("SoundManager", r);
        sound.AS_MUSIC = Add<AudioSource>("Music", sound.transform);
        sound.AS_SOUND = Add<AudioSource>("Sound", sound.transform);
        // One clip per AudioClipType name, loaded under that name; GetNames lists names in value
        // order, so listAudioClip[i] belongs to the enum's i-th value.
        sound.listAudioClip = new List<AudioClip>(Array.ConvertAll(Enum.GetNames(typeof(AudioClipType)), clip => Resources.Load<AudioClip>(clip)));
        PoolManager pool = Add<PoolManager>("PoolManager", r);
        // Starts empty; BuildPrefabs adds each pooled template.
        pool.listPrefap = new List<GameObject>();
        TimeCountExtension.TimeCountExtension timeCount = Add<TimeCountExtension.TimeCountExtension>("TimeCountExtension", r);
        // Timers come from Inspector/TimeCount; Load later wires entries 0 to 2, so the JSON must
        // define at least three.
        Apply(timeCount, "TimeCount");
        Transform su = Obj("SUGame", r, typeof(SUGame)).transform;
        Obj("SUAdmob", su, typeof(SUAdmob));
        Obj("SUAnalytics", su, typeof(SUAnalytics));
        Apply(Add<SURemoteConfig>("SURemoteConfig", su), "SURemoteConfig");
        Obj("EventSystem", r, typeof(EventSystem));
        WindowManager wm = Add<WindowManager>("WindowManager", r);
        pm = Add<PopupManager>("PopupManager", r);
        pm.listPopup = new List<PopupStruct>();
        OtherGameDatabase database = new OtherGameDatabase();
        Apply(database, "OtherGames");
        // Each other game's icon is the sprite named after its appName.
        foreach (OtherGameModule game in database.listOtherGames)
        {
            game.appIcon = Spr(game.appName);
        }

        TopBarControl top = Add<TopBarControl>("TopBar", r);
        // ShowShop:0 calls ShowShop with the int 0, and ShowShop:3 with 3.
        Btns(top, top.transform, "bBack=Back", "bShopCoin=ShowShop:0", "bShopCrystal=ShowShop:3");
        // Fill runs after Btns, so the button fields already hold their buttons and are skipped;
        // only references still empty get new children.
        Fill(top, top.transform);
        def.topBar = top.gameObject;

        MenuControl menu = Add<MenuControl>("Menu", r);
        Transform mt = menu.transform;
        Apply(menu, "Menu");
        Btns(menu, mt, "bPlay=Play", "bUpgrade=ShowUpgradeShipPopup", "bSpin=ShowSpin", "bSetting=ShowSetting", "bDailyTask=ShowDailyTask",
            "bRate=ShowRate", "bTop=ShowTop", "bDailyGift=ShowDailyGift", "bOther=ShowOther", "bPolicy=OpenPolicySite", "bShipIcon=StartShipIconAni");
        Fill(menu, mt);
        ShowExchangeButton exchangeButton = Tapped<ShowExchangeButton>("bExchange", mt, "OnClick");
        // One OtherGameDatabase instance is shared by this button, the map's otherGameItem and the
        // exchange popup.
        exchangeButton.database = database;

        // Level map, mode tabs, endless and boss panels. The map has its own camera for CameraDrag to
        // scroll, so gameplay keeps the main camera at the origin.
        SelectLevelControl sel = Add<SelectLevelControl>("SelectLevel", r);
        Transform st = sel.transform;
        Camera mapCamera = Add<Camera>("MapCamera", st);
        mapCamera.tag = "MainCamera";
        // A size of 6.4 shows 12.8 world units from top to bottom, the same as the gameplay
        // camera.
        mapCamera.orthographicSize = 6.4f;
        mapCamera.transform.position = new Vector3(0f, 0f, -10f);
        sel.cameraDrag = mapCamera.gameObject.AddComponent<CameraDrag>();
        // A mask, not a layer number: 1 << 8 is 256, the bit of ButtonLayer, which every level
        // button gets below.
        sel.cameraDrag.buttonLayer = 1 << ButtonLayer;
        sel.cameraDrag.minPoint = new Vector3(0f, -6.4f, 0f);
        sel.levelButtonGroup = Obj("LevelButtons", st);
        for (int i = 1; i <= 50; i++)
        {
            LevelButton lb = Add<LevelButton>("Level" + i, sel.levelButtonGroup.transform);
            lb.level = i;
            lb.gameObject.layer = ButtonLayer;
            // The buttons snake up the map: x = 1.8·sin((i-1)·0.8), and y rises 2.2 per level from
            // -4, so level 1 sits at (0, -4) and level 2 at about (1.29, -1.8).
            lb.transform.localPosition = new Vector3(1.8f * Mathf.Sin((i - 1) * 0.8f), -4f + (i - 1) * 2.2f, 0f);
            lb.gameObject.AddComponent<SpriteRenderer>();
            // The 1.2 × 1.2 collider is what CameraDrag's ray on the button layer hits.
            lb.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
            lb.listStar = new List<GameObject>();
            for (int s = 0; s < 3; s++)
            {
                // Three star objects, listStar[0] to [2]; LevelButton shows as many as the saved
                // star count.
                lb.listStar.Add(Obj("Star" + s, lb.transform, typeof(SpriteRenderer)));
            }
            // Gives tLevel and lockIcon their own child objects; level and listStar are already
            // set.
            Fill(lb, lb.transform);
        }
        string[] tabs = { "bTabCampaign", "bTabEndless", "bTabBoss" };
        sel.listTabButton = new List<Button>();
        for (int i = 0; i < tabs.Length; i++)
        {
            // Tab i calls ShowGameModeUI(i), and 0, 1 and 2 are the values of GameMode's CAMPAIGN,
            // ENDLESS and BOSS.
            sel.listTabButton.Add(Btn(tabs[i], st, sel, "ShowGameModeUI", i));
        }
        sel.campaignUI = Obj("campaignUI", st);
        // Only tTotalStar goes under campaignUI; Fill(sel, st) at the end puts sel's other empty
        // fields on the panel itself.
        Fill(sel, sel.campaignUI.transform, "tTotalStar");
        EndlessMenuControl endless = Add<EndlessMenuControl>("endlessUI", st);
        Btns(endless, endless.transform, "bPlay=Play", "bClaim=Claim");
        // tClaim is placed under the claim button first, so the full Fill that follows skips it.
        Fill(endless, endless.bClaim.transform, "tClaim");
        Fill(endless, endless.transform);
        sel.endlessUI = endless.gameObject;
        BossMenuControl bossMenu = Add<BossMenuControl>("bossUI", st);
        Transform bt = bossMenu.transform;
        // claimGroup is made first so that Btns puts bClaim inside it.
        bossMenu.claimGroup = Obj("claimGroup", bt);
        Btns(bossMenu, bossMenu.claimGroup.transform, "bClaim=Claim");
        Fill(bossMenu, bossMenu.bClaim.transform, "tClaim");
        Btns(bossMenu, bt, "bNext=NextBoss", "bBack=BackBoss", "bEasy=Play:1", "bMedium=Play:2", "bHard=Play:3");
        // Three entries each, matching the three Play buttons for arguments 1 to 3.
        bossMenu.listCrystalDropText = Many<Text>(bt, "tCrystalDrop", 3);
        bossMenu.listCystalDropPercentText = Many<Text>(bt, "tDropPercent", 3);
        bossMenu.listStar = Many<Image>(bt, "iStar", 3);
        Fill(bossMenu, bt);
        sel.bossUI = bossMenu.gameObject;
        sel.otherGameItem = Tapped<ExchangeItem>("otherGameItem", st, "OnClick");
        Fill(sel.otherGameItem, sel.otherGameItem.transform);
        sel.otherGameDatabase = database;
        Fill(sel, st);

        // Gameplay: the player wakes before GameplayControl, whose OnEnable starts a run
        GameObject play = Obj("GamePlay", r);
        Transform gt = play.transform;
        Player player = BuildPlayer(gt);
        GameplayPopupControl hud = Add<GameplayPopupControl>("HUD", gt);

        popupRoot = Obj("Popups", r).transform;
        BuildPopups(menu, hud, database, def);
        // BuildPopups has made the spin and chest controls by now; the true argument searches the
        // still inactive tree.
        SpinControl spin = root.GetComponentInChildren<SpinControl>(true);
        ChestGroupControl chest = root.GetComponentInChildren<ChestGroupControl>(true);
        // Timer 0 ends in SpinControl.NewFreeSpin, and timers 1 and 2 in ChestGroupControl's
        // normal and epic chest setters.
        timeCount.listTimeCount[0].onCountCompleted.AddPersistentListener(spin, "NewFreeSpin");
        timeCount.listTimeCount[1].onCountCompleted.AddPersistentListener(chest, "SetCanOpenNormalChest");
        timeCount.listTimeCount[2].onCountCompleted.AddPersistentListener(chest, "SetCanOpenEpicChest");

        hud.listEndlessModeLife = Many<Image>(hud.transform, "iLife", 3);
        def.bossHpBar = Add<Image>("bossHpBar", hud.transform);
        def.bossHpBarValue = Add<Image>("bossHpBarValue", def.bossHpBar.transform);
        def.bossHpBar2 = Add<Image>("bossHpBar2", hud.transform);
        def.bossHpBarValue2 = Add<Image>("bossHpBarValue2", def.bossHpBar2.transform);
        def.bossHpBar.gameObject.SetActive(false);
        def.bossHpBar2.gameObject.SetActive(false);
        Fill(hud, hud.transform);
        // tWaveName exists only after the Fill call, so it is hidden here.
        hud.tWaveName.gameObject.SetActive(false);
        // The boss entry point lies 3.5 units above the gameplay origin.
        def.bossStartPoint = At(Obj("BossStartPoint", gt), 0f, 3.5f, 0f).transform;
        // The pause button sits at the top right (3.1, 5.9); z -1 puts it nearer than objects at z
        // 0 to a camera at z -10.
        GameObject pause = At(Obj("Pause", gt, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Pause)), 3.1f, 5.9f, -1f);
        def.gameplayPauseButton = pause;
        Obj("HUDFPS", gt, typeof(HUDFPS));
        GameplayControl gc = Add<GameplayControl>("GameplayControl", gt);
        gc.player = player;
        gc.playerController = player.GetComponent<PlayerController>();
        gc.gameplayPopupControl = hud;
        gc.bPauseWorld = pause;
        gc.loopBackgroundControl = Obj("Background", gt, typeof(SpriteRenderer));
        // Fill creates the four enemy warnings and warningEffect; the warnings are then placed at
        // the edges (x ±3.3, y ±6) and all five hidden.
        Fill(gc, gt);
        At(gc.enemyWarningLeft, -3.3f, 0f, 0f).SetActive(false);
        At(gc.enemyWarningRight, 3.3f, 0f, 0f).SetActive(false);
        At(gc.enemyWarningTop, 0f, 6f, 0f).SetActive(false);
        At(gc.enemyWarningBottom, 0f, -6f, 0f).SetActive(false);
        gc.warningEffect.SetActive(false);

        // Runs after def.listBonusSprites is set, since BonusController copies it as an array.
        BuildPrefabs(pool, def);

        // Made after the map's camera: while the map shows, Camera.main is the map's.
        Camera cam = Add<Camera>("MainCamera", r);
        cam.tag = "MainCamera";
        cam.orthographicSize = 6.4f;
        cam.transform.position = new Vector3(0f, 0f, -10f);

        // Ship s gets sprites ship{s}_0 to _3, bullet{s}_0 to _3 and subBullet{s}_0 to _1, plus
        // four Spine assets named ship{s}_k; the ship count comes from the Inspector/GameDefine
        // JSON.
        for (int s = 0; s < def.listShipInfo.Count; s++)
        {
            ShipInfo ship = def.listShipInfo[s];
            ship.listSkinSprites = Sprites("ship" + s + "_", 4);
            ship.listSkinBulletSprites = Sprites("bullet" + s + "_", 4);
            ship.listSubBulletSprites = Sprites("subBullet" + s + "_", 2);
            ship.listSkinSpineDataAsset = new List<SkeletonDataAsset>();
            for (int k = 0; k < 4; k++)
            {
                ship.listSkinSpineDataAsset.Add(new SkeletonDataAsset { name = "ship" + s + "_" + k });
            }
        }
        // The material LevelButton.CreateLine puts on its path lines.
        def.levelLineMaterial = new Material { name = "levelLine" };
        // Runs last for def, so sprite fields the JSON left empty get the sprite of their own
        // name, such as sprCoin from Resources/sprCoin.
        Fill(def, def.transform);

        // Listed in GameWindow's order: menu, select level, play.
        wm.listWindow = new List<GameObject> { menu.gameObject, sel.gameObject, play };
        foreach (GameObject window in wm.listWindow)
        {
            // All windows are turned off before the root is activated, so activating it does not
            // enable their contents.
            window.SetActive(false);
        }
        // Runs while the root is still inactive, so components find their fields filled when they
        // first wake; depth 0 starts the three-level limit of Defaults.
        foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            Defaults(b, 0);
        }
        root.SetActive(true);
        WindowManager.OpenWindow(GameWindow.GW_MENU);
        return root;
    }

    static Player BuildPlayer(Transform parent)
    {
        // Starts at (0, -8), below the 6.4 half-height view, so off screen.
        GameObject go = At(Obj("Player", parent, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Player), typeof(PlayerController)), 0f, -8f, 0f);
        go.tag = "Player";
        go.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        Player player = go.GetComponent<Player>();
        PlayerController pc = go.GetComponent<PlayerController>();
        // A mask of the enemy, stone and boss layers: 512 | 1024 | 2048 = 3584.
        pc.maskCheck = (1 << EnemyLayer) | (1 << StoneLayer) | (1 << BossLayer);
        // The beam of ship 8 hurts by ray (PlayerController), so its object has no collider and its
        // BulletController stays off (a live one would pool the beam once the ship leaves the screen).
        player.lazer8 = At(Obj("lazer8", go.transform, typeof(SpriteRenderer), typeof(BulletController)), 0f, 0.5f, 0f);
        // The trail is set before the BulletController is turned off, so its field is already
        // filled when the object is copied or woken.
        player.lazer8.GetComponent<BulletController>().trail = Add<TrailRenderer>("trail", player.lazer8.transform);
        player.lazer8.GetComponent<BulletController>().enabled = false;
        player.lazer8.SetActive(false);
        player.useItemGroup = Obj("useItemGroup", go.transform);
        // The buttons go inside useItemGroup, and Player's fields of the same names get them when
        // Player has such fields.
        Btns(player, player.useItemGroup.transform, "btUseItemShield=UseItemShield", "btUseItemMissile=UseItemMissile");
        player.shieldShip8 = Shield("shieldShip8", go.transform);
        player.shieldItem = Shield("shieldItem", go.transform);
        player.shieldRebirth = Shield("shieldRebirth", go.transform);
        // Runs after the shields and groups are set, so only the fields still empty, such as
        // lazer4, get new children.
        Fill(player, go.transform);
        Fill(pc, go.transform);
        // lazer4 exists only after Fill, so it is hidden here.
        player.lazer4.gameObject.SetActive(false);
        return player;
    }

    /// <summary>
    /// Shields are tagged "Shield", get a 1.6 × 1.6 collider (twice the player's 0.8) and start
    /// hidden.
    /// </summary>
    static GameObject Shield(string name, Transform parent)
    {
        GameObject go = Obj(name, parent, typeof(SpriteRenderer), typeof(BoxCollider2D));
        go.tag = "Shield";
        go.GetComponent<BoxCollider2D>().size = new Vector2(1.6f, 1.6f);
        go.SetActive(false);
        return go;
    }

    static void BuildPopups(MenuControl menu, GameplayPopupControl hud, OtherGameDatabase database, GameDefine def)
    {
        PopupLevel level = Popup<PopupLevel>(PopupName.POPUP_LEVEL);
        level.campaignUI = Obj("campaignUI", board);
        level.endlessUI = Obj("endlessUI", board);
        Btns(level, level.campaignUI.transform, "bNextDifficult=NextDifficult", "bBackDifficult=BackDifficult");
        // Only these named fields go under campaignUI; the level popup's other fields fall to the
        // final Fill on the board.
        Fill(level, level.campaignUI.transform, "tDificult", "tRequireStar");
        Fill(level, level.endlessUI.transform, "tChooseBoosters");
        Btns(level, board, "bPlay=Play", "bClose=Close");
        level.listItems = new List<ItemModule>();
        for (int i = 0; i < itemPrice.Length; i++)
        {
            // One ItemModule per price: six buttons named after ItemType (ItemIT_POWER and so on),
            // with no listener since method is null.
            ItemModule item = Tapped<ItemModule>("Item" + (ItemType)i, board, null);
            item.type = (ItemType)i;
            item.price = itemPrice[i];
            // iItemIcon is made before Fill so that Fill skips it, and its sprite is the
            // listItemsSpr entry at the same index.
            item.iItemIcon = Add<Image>("iItemIcon", item.transform);
            item.iItemIcon.sprite = def.listItemsSpr[i];
            Fill(item, item.transform);
            level.listItems.Add(item);
        }
        Fill(level, board);

        PopupWin win = Popup<PopupWin>(PopupName.POPUP_WIN);
        Btns(win, board, "bNext=Next", "bReplay=Replay", "bHome=GotoMenu", "bUpgrade=Upgrade");
        foreach (string row in new[] { "tTime", "tGold", "tBossKill", "tTotalGold" })
        {
            // Each result text sits in its own row, such as tTime under tTimeRow.
            Fill(win, Obj(row + "Row", board).transform, row);
        }
        ButtonBonus bonus = Tapped<ButtonBonus>("bBonus", board, "OnClick");
        Fill(bonus, bonus.transform);
        // Hidden at first; ButtonBonus sets its text in OnEnable each time it is shown.
        bonus.gameObject.SetActive(false);
        win.bBonus = bonus.gameObject;
        win.buttonX2 = Tapped<ButtonX2>("buttonX2", board, "OnClick");
        Fill(win.buttonX2, win.buttonX2.transform);
        // Hidden at first; unlike ButtonBonus, ButtonX2 writes its text only when Init is called.
        win.buttonX2.gameObject.SetActive(false);
        Fill(win, board);
        hud.winPopup = win.gameObject;

        // The lose popup replays through PopupWin, whose Replay and Next also close POPUP_LOSE.
        hud.losePopup = Popup<Transform>(PopupName.POPUP_LOSE).gameObject;
        Btns(hud, board, "bHome=GotoMenu");
        // win.bReplay already holds the win popup's button, so this call only wires the lose
        // popup's button to PopupWin.Replay.
        Btns(win, board, "bReplay=Replay");
        hud.pausePopup = Popup<Transform>(PopupName.POPUP_PAUSE).gameObject;
        Btns(hud, board, "bHome=GotoMenu");

        PopupSaveMe saveMe = Popup<PopupSaveMe>(PopupName.POPUP_SAVE_LIFE);
        Btns(saveMe, board, "bWatchVideo=WatchVideo", "bClose=Close");
        Fill(saveMe, board);
        hud.saveLifePopup = saveMe.gameObject;

        PopupRewardControl reward = Popup<PopupRewardControl>(PopupName.POPUP_REWARDED);
        // Adding a RectTransform replaces the object's Transform, so the cast holds.
        reward.rewardItemsGroup = (RectTransform)Obj("rewardItemsGroup", board, typeof(RectTransform)).transform;
        // Five reward slots, each an icon with a tValue text under it.
        reward.listRewardIcon = Many<Image>(reward.rewardItemsGroup, "iReward", 5);
        reward.listRewardText = reward.listRewardIcon.ConvertAll(icon => Add<Text>("tValue", icon.transform));
        Btns(reward, board, "bOk=Close");
        Fill(reward, board);

        PopupNotifyControl notify = Popup<PopupNotifyControl>(PopupName.POPUP_NOTIFY);
        Btns(notify, board, "bOk=Ok", "bClose=Close");
        Fill(notify, board);

        PopupBuyItemControl buy = Popup<PopupBuyItemControl>(PopupName.POPUP_BUY_ITEM);
        Btns(buy, board, "bBuy=Buy", "bClose=Close");
        Fill(buy, board);

        Popup<Transform>(PopupName.POPUP_SELECT_START_SHIP);
        // Eight start ships, ids 1 to 8, priced 1000 × id: ship 1 costs 1000 and ship 8 costs
        // 8000.
        for (int id = 1; id < 9; id++)
        {
            SelectStartShipItem ship = Tapped<SelectStartShipItem>("Ship" + id, board, null);
            ship.id = id;
            ship.price = 1000 * id;
            Fill(ship, ship.transform);
        }
        // POPUP_SELECT_START_SHIP is not an int, so Btns passes HidePopup the string.
        Btns(pm, board, "bClose=HidePopup:POPUP_SELECT_START_SHIP");

        PopupUpgradeShip upgrade = Popup<PopupUpgradeShip>(PopupName.POPUP_UPGRADE_SHIP);
        upgrade.locked = Obj("locked", board);
        upgrade.unlocked = Obj("unlocked", board);
        Btns(upgrade, upgrade.locked.transform, "bUnlock=Unlock");
        Btns(upgrade, upgrade.unlocked.transform, "bUpgradeLevelLimit=UpgradeLevelMLimit", "bUpgradePower=UpgradePower");
        Btns(upgrade, board, "bNextId=NextId", "bBackId=BackId");
        Btns(pm, board, "bClose=HidePopup:POPUP_UPGRADE_SHIP");
        upgrade.listShipSmallButton = new List<Button>();
        // Nine small ship buttons, Ship0 to Ship8, each with an icon image and no listener, since
        // target is null.
        for (int i = 0; i < 9; i++)
        {
            Button small = Btn("Ship" + i, board, null, null);
            Obj("icon", small.transform, typeof(Image));
            upgrade.listShipSmallButton.Add(small);
        }
        Fill(upgrade, upgrade.unlocked.transform, "tUpgrade1", "tUpgrade2", "tUpgradeLevelLimitPrice", "tUpgradePowerPrice");
        Fill(upgrade, upgrade.locked.transform, "tUnlockPrice", "tUnlockPriceAlpha", "iUnlockPriceIcon");
        Fill(upgrade, board);

        PopupShopControl shop = Popup<PopupShopControl>(PopupName.POPUP_SHOP);
        shop.listButtonTabImage = new List<Image>();
        for (int i = 0; i < 4; i++)
        {
            // Tab i calls OPENTAB(i), and its Image joins listButtonTabImage; the name comes from
            // ShopTab, as in "bTab" + (ShopTab)0.
            shop.listButtonTabImage.Add(Btn("bTab" + (ShopTab)i, board, shop, "OPENTAB", i).image);
        }
        Btns(pm, board, "bClose=HidePopup:POPUP_SHOP");
        // The groups run gold, pack, misc, crystal; the indices 0 to 3 below depend on this order.
        shop.listShopGroup = new List<ShopGroupBase>
        {
            ShopGroup<ShopGoldControl, ShopGoldItem>("goldGroup", "ShopGold"),
            ShopGroup<ShopPackControl, ShopPackItem>("packGroup", "ShopPack"),
            ShopGroup<ShopMiscControl, ShopMiscItem>("miscGroup", "ShopMisc"),
            ShopGroup<ShopCrystalControl, ShopCrystalItem>("crystalGroup", "ShopCrystal")
        };
        // The pack template is reached through the grid that ShopGroup built; its four icons go
        // into itemsRect, which Fill set inside Grid.
        ShopPackItem packItem = shop.listShopGroup[1].GetComponent<ShopPackControl>().gridView.itemTemplate.GetComponent<ShopPackItem>();
        packItem.listItemIcon = Many<Image>(packItem.itemsRect, "iItem", 4);
        packItem.listItemValue = packItem.listItemIcon.ConvertAll(icon => Add<Text>("tValue", icon.transform));
        shop.goldGroup = shop.listShopGroup[0].gameObject;
        shop.packGroup = shop.listShopGroup[1].gameObject;
        shop.miscGroup = shop.listShopGroup[2].gameObject;
        shop.crystalGroup = shop.listShopGroup[3].gameObject;
        Fill(shop, board);

        SpinChestControl spinChest = Popup<SpinChestControl>(PopupName.POPUP_SPIN_CHEST);
        SpinControl spin = Add<SpinControl>("Spin", board);
        Apply(spin, "Spin");
        spin.itemGroup = Obj("itemGroup", spin.transform);
        spin.iArrow = Add<Image>("iArrow", spin.transform);
        // The arrow sits at y 2.9, just above the spin item icon at y 2.
        spin.iArrow.transform.localPosition = new Vector3(0f, 2.9f, 0f);
        // The SpinItem template lives under Prefabs, so it never wakes itself.
        SpinItem spinItem = Add<SpinItem>("SpinItem", prefabs);
        spinItem.iItemIcon = Add<Image>("iItemIcon", spinItem.transform);
        spinItem.iItemIcon.transform.localPosition = new Vector3(0f, 2f, 0f);
        Fill(spinItem, spinItem.transform);
        spin.spinItemPrefap = spinItem.gameObject;
        Btns(spin, spin.transform, "bFree=GetFreeSpin", "bVideo=WatchVideoGetMoreSpin", "bBuy=BuySpin", "bSpin=StartSpin");
        Fill(spin, spin.transform);
        ChestGroupControl chest = Add<ChestGroupControl>("Chest", board);
        Btns(chest, chest.transform, "bNormalBuy=BuyNormal", "bEpicBuy=BuyEpic", "bOpenNormal=OpenNormal", "bOpenEpic=OpenEpic");
        foreach (Button b in new[] { chest.bNormalBuy, chest.bEpicBuy, chest.bOpenNormal, chest.bOpenEpic })
        {
            // Each chest button shows the sprite named after the button, such as bNormalBuy.
            b.image.sprite = Spr(b.name);
        }
        Fill(chest, chest.transform);
        Fill(spinChest, board);
        Btns(pm, board, "bClose=HidePopup:POPUP_SPIN_CHEST");

        DailyRewardControl daily = Popup<DailyRewardControl>(PopupName.POPUP_DAILY_REWARD);
        Apply(daily, "DailyReward");
        // The grid has no tap method, so day cells have no listener; claiming goes through bClaim.
        daily.gridView = Grid<SpinItem>(board, null);
        Btns(daily, board, "bClaim=Claim", "bClose=Close");
        Fill(daily, daily.bClaim.transform, "tClaim");
        Fill(daily, board);

        QuestControl quest = Popup<QuestControl>(PopupName.POPUP_QUEST);
        // Sits on the quest board, so its OnEnable hands each row the quest at its stt, 0 to 4.
        board.gameObject.AddComponent<DailyQuestControl>();
        for (int i = 0; i < 5; i++)
        {
            DailyQuestItem row = Add<DailyQuestItem>("Quest" + i, board);
            row.stt = i;
            Fill(row, row.transform);
        }
        Btns(pm, board, "bClose=HidePopup:POPUP_QUEST");
        Fill(quest, board);

        PopupSettingControl setting = Popup<PopupSettingControl>(PopupName.POPUP_SETTING);
        Btns(setting, board, "bClose=Close", "bLanguage=ChooseLanguage");
        Fill(setting, board);
        Popup<Transform>(PopupName.POPUP_CHOOSE_LANGUAGE);
        // No tap method: ChooseLanguageItem wires Choose itself in Awake.
        setting.gridView = Grid<ChooseLanguageItem>(board, null);
        Btns(pm, board, "bClose=HidePopup:POPUP_CHOOSE_LANGUAGE");

        PopupOtherControl other = Popup<PopupOtherControl>(PopupName.POPUP_OTHER);
        // The other popup gets its own button for the menu's ShowDailyGift; a MenuControl
        // bDailyGift field, if it exists, already holds the menu's button and keeps it.
        Btns(menu, board, "bDailyGift=ShowDailyGift");
        Btns(other, board, "bInviteFriends=InviteFriendFB", "bInviteFirebase=InviteFirebase", "bLikePage=ViewFanPage", "bRateUs=Rate",
            "bMoreGames=MoreGames", "bShareGame=Share", "bMessenger=ShareViaFBMessenger");
        Btns(pm, board, "bClose=HidePopup:POPUP_OTHER");
        Fill(other, board);

        PopupMailUsControl mail = Popup<PopupMailUsControl>(PopupName.POPUP_MAIL_US);
        Btns(mail, board, "bMailUs=MailUs", "bNotNow=NotNoew");
        PopupRateControl rate = Popup<PopupRateControl>(PopupName.POPUP_RATE);
        rate.popupMailUsControl = mail;
        // Five star buttons, Star0 to Star4, with no listener.
        rate.listStars = Many<Button>(board, "Star", 5);
        Btns(pm, board, "bClose=HidePopup:POPUP_RATE");
        Fill(rate, board);

        // Built without Popup, so it is not in pm.listPopup, and board still points at the rate
        // popup's board; it starts hidden.
        PopupExchange exchange = Add<PopupExchange>("Exchange", popupRoot);
        exchange.database = database;
        ExchangeItem exchangeItem = Tapped<ExchangeItem>("ExchangeItem", prefabs, "OnClick");
        Fill(exchangeItem, exchangeItem.transform);
        exchange.exchangeItemPrefap = exchangeItem.gameObject;
        Btns(exchange, exchange.transform, "bClose=Close");
        Fill(exchange, exchange.transform);
        exchange.gameObject.SetActive(false);
        // Links the menu's exchange button, made in Load, to this popup.
        menu.GetComponentInChildren<ShowExchangeButton>(true).popupExchange = exchange;
    }

    static void BuildPrefabs(PoolManager pool, GameDefine def)
    {
        // The enemy gets a 1 × 1 collider and no tag.
        GameObject enemy = Pooled(pool, "Enemy", 1f, 1f, null, typeof(Rigidbody2D), typeof(SkeletonAnimation), typeof(EnemyFly), typeof(EnemyFlyAnimation), typeof(Enemy));
        enemy.layer = EnemyLayer;
        EnemyFlyAnimation skins = enemy.GetComponent<EnemyFlyAnimation>();
        skins.listEnemySkin = new List<EnemyFlyAnimation.EnemySkinStruct>();
        // Ten skins, enemy0 to enemy9, each its own hidden SpriteRenderer child.
        for (int i = 0; i < 10; i++)
        {
            SpriteRenderer body = Add<SpriteRenderer>("Skin" + i, enemy.transform);
            body.sprite = Spr("enemy" + i);
            body.gameObject.SetActive(false);
            skins.listEnemySkin.Add(new EnemyFlyAnimation.EnemySkinStruct { than = body });
        }
        GameObject stone = Pooled(pool, "Stone", 1f, 1f, null, typeof(Rigidbody2D), typeof(Stone));
        stone.layer = StoneLayer;
        stone.GetComponent<Stone>().sprites = Sprites("stone", 3).ToArray();
        // Player bullets get a 0.2 × 0.5 collider, the tag bull and the sprites bull0 to bull2.
        Pooled(pool, "BulletController", 0.2f, 0.5f, "bull", typeof(Rigidbody2D), typeof(BulletController)).GetComponent<BulletController>().imageBull = Sprites("bull", 3).ToArray();
        Pooled(pool, "EnemyBullet", 0.2f, 0.3f, null, typeof(Rigidbody2D), typeof(EnemyBullet)).GetComponent<EnemyBullet>().sprites = Sprites("enemyBullet", 3).ToArray();
        Pooled(pool, "BossBullet", 0.3f, 0.3f, "BossBull", typeof(Rigidbody2D), typeof(BossBullet));
        Pooled(pool, "BullShield9", 0.4f, 0.4f, "Shield", typeof(Rigidbody2D), typeof(BullShield9));
        BonusController bonus = Pooled(pool, "BonusController", 0.6f, 0.6f, null, typeof(BonusController)).GetComponent<BonusController>();
        bonus.powerEffect = Add<SpriteRenderer>("powerEffect", bonus.transform);
        bonus.shipEffect = Add<SpriteRenderer>("shipEffect", bonus.transform);
        bonus.sprites = def.listBonusSprites.ToArray();
        // A width of 0 means the effects get no collider.
        Pooled(pool, "HitEnemyEffect", 0f, 0f, null, typeof(HitEnemyEffect));
        Add<ParticleSystem>("particle", Pooled(pool, "HitBossEffect", 0f, 0f, null, typeof(HitBossEffect)).transform);
        Pooled(pool, "EnemyClearEffect", 0f, 0f, null, typeof(AudioSource), typeof(EnemyClearEffect)).GetComponent<EnemyClearEffect>().listSprites = Sprites("explosion", 5);
        Pooled(pool, "StoneClearEffect", 0f, 0f, null, typeof(AudioSource), typeof(StoneClearEffect));
        // Four more effects, each pooled under its type's name.
        foreach (Type t in new[] { typeof(RocketHitEnemy), typeof(RewardEffect), typeof(StarMoveEffect), typeof(ShipDieEffect) })
        {
            Pooled(pool, t.Name, 0f, 0f, null, t);
        }
        // Each MonoBehaviour of every template is filled on the template's own transform, and the
        // template is set inactive, so copies made from it start inactive too.
        foreach (GameObject prefab in pool.listPrefap)
        {
            foreach (MonoBehaviour b in prefab.GetComponents<MonoBehaviour>())
            {
                Fill(b, prefab.transform);
            }
            prefab.SetActive(false);
        }

        // Instantiated as they are: active copies under the never-active Prefabs object
        def.enemy10GunPrefap = Obj("Enemy10Gun", prefabs, typeof(BossGun));
        // The gun's settings come from Inspector/Enemy10Gun.
        Apply(def.enemy10GunPrefap.GetComponent<BossGun>(), "Enemy10Gun");
        def.bossDieEffectPrefap = Obj("BossDieEffect", prefabs, typeof(SpriteRenderer));
        def.listBossPrefap = new List<GameObject>();
        // Twelve bosses, Boss0 to Boss11, each with a 3 × 2 collider, the tag Boss, the boss
        // layer, and controller, gun and move settings from Inspector/Boss0 to Boss11.
        for (int i = 0; i < 12; i++)
        {
            GameObject boss = Obj("Boss" + i, prefabs, typeof(SpriteRenderer), typeof(SkeletonAnimation), typeof(BoxCollider2D), typeof(BossController), typeof(BossGun), typeof(BossMove));
            boss.tag = "Boss";
            boss.layer = BossLayer;
            boss.GetComponent<BoxCollider2D>().size = new Vector2(3f, 2f);
            boss.GetComponent<SkeletonAnimation>().skeletonDataAsset = new SkeletonDataAsset { name = boss.name };
            Apply(boss.GetComponent<BossController>(), boss.name);
            Apply(boss.GetComponent<BossGun>(), boss.name);
            Apply(boss.GetComponent<BossMove>(), boss.name);
            def.listBossPrefap.Add(boss);
        }
    }

    /// <summary>
    /// Makes a template under Prefabs with a SpriteRenderer, a width × height box collider only
    /// when width &gt; 0, the tag only when it is not null, and no gravity on a Rigidbody2D if
    /// types holds one; the template joins pool.listPrefap.
    /// </summary>
    static GameObject Pooled(PoolManager pool, string name, float width, float height, string tag, params Type[] types)
    {
        GameObject go = Obj(name, prefabs, types);
        go.AddComponent<SpriteRenderer>();
        if (width > 0f)
        {
            go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        }
        if (tag != null)
        {
            go.tag = tag;
        }
        Rigidbody2D body = go.GetComponent<Rigidbody2D>();
        if (body != null)
        {
            body.gravityScale = 0f;
        }
        pool.listPrefap.Add(go);
        return go;
    }

    /// <summary>
    /// A popup object (its Image is the dimmed background) with its control and a Board child,
    /// registered with PopupManager; later helpers place their children on that board.
    /// </summary>
    static T Popup<T>(PopupName name) where T : Component
    {
        GameObject go = Obj(name.ToString(), popupRoot, typeof(Image));
        board = Obj("Board", go.transform, typeof(Image)).transform;
        T control = go.AddComponent<T>();
        pm.listPopup.Add(new PopupStruct { popup = name, popupObj = go, board = board.gameObject });
        // Registered and then hidden, so every popup starts closed.
        go.SetActive(false);
        return control;
    }

    static G ShopGroup<G, I>(string name, string data) where G : ShopGroupBase where I : ShopItemBase
    {
        G group = Add<G>(name, board);
        Apply(group, data);
        // Set by reflection, so G needs a public instance field named gridView; otherwise GetField
        // returns null and the call throws.
        typeof(G).GetField("gridView").SetValue(group, Grid<I>(group.transform, "BuyProduct"));
        return group;
    }

    /// <summary>
    /// A GridView whose inactive item template (a button with a T, its children filled) sits in
    /// its content.
    /// </summary>
    static GridView Grid<T>(Transform parent, string method) where T : Component
    {
        GridView grid = Add<GridView>("gridView", parent);
        // Adding a RectTransform replaces the Transform, so the cast holds.
        grid.content = (RectTransform)Obj("content", grid.transform, typeof(RectTransform)).transform;
        T item = Tapped<T>("item", grid.content, method);
        Fill(item, item.transform);
        grid.itemTemplate = item.gameObject;
        grid.itemTemplate.SetActive(false);
        return grid;
    }

    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        foreach (Type t in types)
        {
            if (t == typeof(Button) || t == typeof(Toggle))
            {
                go.AddComponent<Image>();
            }
            go.AddComponent(t);
        }
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent, typeof(T)).GetComponent<T>();
    }

    static GameObject At(GameObject go, float x, float y, float z)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static List<T> Many<T>(Transform parent, string prefix, int count) where T : Component
    {
        List<T> list = new List<T>();
        for (int i = 0; i < count; i++)
        {
            // Named prefix0 to prefix(count-1), such as iLife0 to iLife2.
            list.Add(Add<T>(prefix + i, parent));
        }
        return list;
    }

    static Button Btn(string name, Transform parent, Object target, string method, object arg = null)
    {
        Button button = Add<Button>(name, parent);
        if (target != null)
        {
            // With a null target no listener is added, as for the ship and star buttons.
            button.onClick.AddPersistentListener(target, method, arg);
        }
        return button;
    }

    /// <summary>
    /// Buttons with their scene listener, from "field=Method" or "field=Method:arg"; the button is
    /// set on the target's field of that name when it has one.
    /// </summary>
    static void Btns(Component target, Transform parent, params string[] specs)
    {
        foreach (string spec in specs)
        {
            // Splits on '=' and ':': "bEasy=Play:1" gives [bEasy, Play, 1] with the int 1 as
            // argument, "bClose=HidePopup:POPUP_SHOP" keeps the string, and "bPlay=Play" passes
            // null.
            string[] p = spec.Split('=', ':');
            int n;
            object arg = p.Length < 3 ? null : int.TryParse(p[2], out n) ? (object)n : p[2];
            Button button = Btn(p[0], parent, target, p[1], arg);
            FieldInfo f = target.GetType().GetField(p[0]);
            // Only an empty field is set, so a second button of the same name leaves the first in
            // place; GameObject fields get the button's object, other fields the Button.
            if (f != null && (f.GetValue(target) as Object) == null)
            {
                f.SetValue(target, f.FieldType == typeof(GameObject) ? (object)button.gameObject : button);
            }
        }
    }

    static T Tapped<T>(string name, Transform parent, string method) where T : Component
    {
        T control = Obj(name, parent, typeof(Button), typeof(T)).GetComponent<T>();
        if (method != null)
        {
            // With a method given, a tap calls that method on T itself, which shares the button's
            // object.
            control.GetComponent<Button>().onClick.AddPersistentListener(control, method);
        }
        return control;
    }

    /// <summary>
    /// Gives each still-empty public reference of c (or only the named ones) a child named after the
    /// field carrying that component; Transform and SpriteRenderer fields take c's own when it has
    /// one, sprites a placeholder of the field's name.
    /// </summary>
    static void Fill(Component c, Transform parent, params string[] only)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            // Non-Object fields such as int or List read as null here but match no branch below,
            // so they stay as they are.
            if ((f.GetValue(c) as Object) != null || (only.Length > 0 && Array.IndexOf(only, f.Name) < 0))
            {
                continue;
            }
            object value = null;
            if (t == typeof(Sprite))
            {
                // Loaded by field name; a missing resource leaves the field null.
                value = Spr(f.Name);
            }
            else if (t == typeof(GameObject))
            {
                value = Obj(f.Name, parent);
            }
            else if (t == typeof(Transform) || (t == typeof(SpriteRenderer) && c.GetComponent(t) != null))
            {
                value = c.GetComponent(t);
            }
            else if (t == typeof(RectTransform))
            {
                value = Obj(f.Name, parent, t).transform;
            }
            else if (Array.IndexOf(childTypes, t) >= 0)
            {
                // Graphic types get a RectTransform first, as UI objects do; others, such as
                // TextMesh or Animator, become plain children.
                value = typeof(Graphic).IsAssignableFrom(t) ? Obj(f.Name, parent, typeof(RectTransform), t).GetComponent(t) : Obj(f.Name, parent, t).GetComponent(t);
            }
            if (value != null)
            {
                f.SetValue(c, value);
            }
        }
    }

    /// <summary>
    /// What a loaded scene holds in an empty serialized field: "" strings, empty arrays and lists,
    /// and instances of plain serializable classes, filled the same way.
    /// </summary>
    static void Defaults(object o, int depth)
    {
        // Walks from the runtime type up through its bases and stops at MonoBehaviour or object,
        // so fields declared there and above are never touched.
        for (Type type = o.GetType(); type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
        {
            // DeclaredOnly visits each level's own fields once, private ones included.
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                Type t = f.FieldType;
                // Skips readonly fields, [NonSerialized] fields, and private fields without
                // [SerializeField], following Unity's rule for which fields it serializes.
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                {
                    continue;
                }
                // plain means a [Serializable] class or struct from this assembly that is neither
                // an enum nor a UnityEngine.Object; DailyRewardItemStruct counts, Vector3 does
                // not.
                bool plain = t.IsDefined(typeof(SerializableAttribute), false) && !t.IsEnum && !typeof(Object).IsAssignableFrom(t)
                    && t.Assembly == typeof(MainScene).Assembly;
                object value = f.GetValue(o);
                if (value == null)
                {
                    if (t == typeof(string))
                    {
                        value = "";
                    }
                    else if (t.IsArray)
                    {
                        value = Array.CreateInstance(t.GetElementType(), 0);
                    }
                    else if ((plain || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) && t.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(t);
                    }
                    else
                    {
                        continue;
                    }
                    f.SetValue(o, value);
                }
                // Recurses into plain values while depth is below 3, so at most three nested
                // levels below a component are filled; the value is written back because GetValue
                // returns a boxed copy of a struct.
                if (plain && depth < 3)
                {
                    Defaults(value, depth + 1);
                    f.SetValue(o, value);
                }
            }
        }
    }

    static void Apply(object target, string name)
    {
        // Overwrites only the fields the JSON names; the others keep their current values.
        JsonUtility.FromJsonOverwrite(Text(name), target);
    }

    static string Text(string name)
    {
        // Resources.Load returns null for a missing asset and .text then throws, so every name
        // passed to Apply and Text must exist under Resources/Inspector.
        return Resources.Load<TextAsset>("Inspector/" + name).text;
    }

    static Sprite Spr(string name)
    {
        return Resources.Load<Sprite>(name);
    }

    static List<Sprite> Sprites(string prefix, int count)
    {
        List<Sprite> list = new List<Sprite>();
        for (int i = 0; i < count; i++)
        {
            // Named prefix0 to prefix(count-1); a missing sprite adds a null entry.
            list.Add(Spr(prefix + i));
        }
        return list;
    }
}
