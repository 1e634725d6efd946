/*
 * Drives a boss-selection panel that pages through the boss prefabs in GameDefine by the index
 * bossLevel. Init rebuilds every label, the Spine preview, the star row, the three difficulty
 * buttons and the claim area from GameManager.bossInfo and GameManager.dataSave. It runs on
 * enable, after each page turn and after a claim. Play starts a boss level only once campaign
 * progress has passed that boss and enough stars are held. Claim pays the boss reward, marks it
 * claimed and saves.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossMenuControl : MonoBehaviour
{
    /// <summary>
    /// Index shared by listBossPrefap, bossInfo.bossInfo and listBossSaveData; it starts at 0 and
    /// OnEnable does not reset it, so the panel reopens on the last boss viewed.
    /// </summary>
    int bossLevel;
    public Text tLevel;
    public Text tBossName;

    public Text tRewardValue;
    public Image iRewardIcon;

    public List<Text> listCrystalDropText;
    public List<Text> listCystalDropPercentText;

    public SkeletonAnimation ani;
    public SkeletonGraphic aniUi;
    private SkeletonRenderer skeletonRenderer;

    public Button bNext, bBack, bClaim;
    public Button bEasy, bMedium, bHard;

    public List<Image> listStar;
    public GameObject claimGroup;
    public Sprite star0, star1;

    Material easyMat, mediumMat, hardMat, bClaimMat;
    string bossName = "Marucdit";

    public Text tClaim;
    public Text tDrop;

    public Text tEasy;
    public Text tMedium;
    public Text tHard;

    private void InitText()
    {
        tClaim.text = LanguageManager.GetText(LanguageKey.btn_claim);
        tEasy.text = LanguageManager.GetText(LanguageKey.btn_easy);
        tMedium.text = LanguageManager.GetText(LanguageKey.btn_medium);
        tHard.text = LanguageManager.GetText(LanguageKey.btn_hard);
    }
    private void Awake()
    {
        // Each button gets its own copy of its material so that the SetFloat calls in Init change
        // only that button; editing the shared asset would affect every image that uses it.
        easyMat = Instantiate(bEasy.image.material);
        bEasy.image.material = easyMat;

        mediumMat = Instantiate(bMedium.image.material);
        bMedium.image.material = mediumMat;

        hardMat = Instantiate(bHard.image.material);
        bHard.image.material = hardMat;

        bClaimMat = Instantiate(bClaim.image.material);
        bClaim.image.material = bClaimMat;
    }
    private void OnEnable()
    {
        Init();
        
        InitText();
    }

    public void ChangeDataAsset(SkeletonDataAsset skeleton)
    {
        aniUi.skeletonDataAsset = skeleton;
        aniUi.Initialize(true);
    }
    void Init()
    {
        bNext.gameObject.SetActive(bossLevel < GameDefine.instance.listBossPrefap.Count - 1 ? true : false);
        bBack.gameObject.SetActive(bossLevel > 0 ? true : false);

        tLevel.text = LanguageManager.GetText(LanguageKey.title_level) + " " + (bossLevel + 1).ToString();
        tBossName.text = GameManager.bossInfo.bossInfo[bossLevel].bossName;

        SkeletonAnimation skeleton = GameDefine.instance.listBossPrefap[bossLevel].GetComponent<SkeletonAnimation>();
        ChangeDataAsset(skeleton.skeletonDataAsset);
        
        listCrystalDropText[0].text = GameManager.dataSave.listBossSaveData[bossLevel].easyCrystalDropCount + "/" 
            + GameManager.bossInfo.bossInfo[bossLevel].easyMax;
        listCrystalDropText[1].text = GameManager.dataSave.listBossSaveData[bossLevel].mediumCrystalDropCount + "/" 
            + GameManager.bossInfo.bossInfo[bossLevel].mediumMax;
        listCrystalDropText[2].text = GameManager.dataSave.listBossSaveData[bossLevel].hardCrystalDropCount + "/" 
            + GameManager.bossInfo.bossInfo[bossLevel].hardMax;

        // The three drop labels fill the {0} slot of the same msg_drop template with that
        // difficulty's percent; indexes 0, 1 and 2 are easy, medium and hard, as in the count
        // labels above.
        listCystalDropPercentText[0].text = LanguageManager.GetText(LanguageKey.msg_drop).Replace("{0}", GameManager.bossInfo.bossInfo[bossLevel].easyCrystalDropPercent.ToString());
        listCystalDropPercentText[1].text = LanguageManager.GetText(LanguageKey.msg_drop).Replace("{0}", GameManager.bossInfo.bossInfo[bossLevel].mediumCrystalDropPercent.ToString());
        listCystalDropPercentText[2].text = LanguageManager.GetText(LanguageKey.msg_drop).Replace("{0}", GameManager.bossInfo.bossInfo[bossLevel].hardCrystalDropPercent.ToString());
        tRewardValue.text = GameManager.bossInfo.bossInfo[bossLevel].rewardValue.ToString();
        iRewardIcon.sprite = GameManager.PackItemTypeToSprite(GameManager.bossInfo.bossInfo[bossLevel].rewardItemType);
        iRewardIcon.SetNativeSize();

        // After SetNativeSize the width is fixed at 62 and the height scaled to keep the sprite's
        // aspect: a 124×62 sprite gives ratio 2 and ends up 62×31.
        float ratio = iRewardIcon.rectTransform.sizeDelta.x / iRewardIcon.rectTransform.sizeDelta.y;
        iRewardIcon.rectTransform.sizeDelta = new Vector2(62f, 62f/ratio);

        // Fills the three star slots from the saved star count: with star = 2, slots 0 and 1 get
        // star1 and slot 2 gets star0.
        for (int i = 0; i < 3; i++)
        {
            if (i < GameManager.dataSave.listBossSaveData[bossLevel].star)
            {
                listStar[i].sprite = star1;
            }
            else
            {
                listStar[i].sprite = star0;
            }
        }

        // Gray button
        int state; 
        // The boss at bossLevel is played as campaign level 4*(bossLevel+1) (see Play) and stays
        // locked until levelMax passes it: for bossLevel 1 the gate is 8, so levelMax 8 gives
        // state 0 and levelMax 9 gives star + 1.
        if (GameManager.dataSave.levelMax.GetValue() <= 4*(bossLevel + 1))
        {
            state = 0;
        }
        else
        {
            state = GameManager.dataSave.listBossSaveData[bossLevel].star + 1;
        }

        // state is how many buttons, easy first, get _EffectAmount 0 while the rest get 1: state 0
        // leaves all three at 1, state 2 clears easy and medium, and any value above 3 falls to
        // default and clears all three, as state 3 does.
        switch (state)
        {
            case 0:
                bEasy.image.materialForRendering.SetFloat("_EffectAmount", 1f);
                bMedium.image.materialForRendering.SetFloat("_EffectAmount", 1f);
                bHard.image.materialForRendering.SetFloat("_EffectAmount", 1f);
                break;
            case 1:
                bEasy.image.materialForRendering.SetFloat("_EffectAmount", 0f);
                bMedium.image.materialForRendering.SetFloat("_EffectAmount", 1f);
                bHard.image.materialForRendering.SetFloat("_EffectAmount", 1f);
                break;
            case 2:
                bEasy.image.materialForRendering.SetFloat("_EffectAmount", 0f);
                bMedium.image.materialForRendering.SetFloat("_EffectAmount", 0f);
                bHard.image.materialForRendering.SetFloat("_EffectAmount", 1f);
                break;
            case 3:
                bEasy.image.materialForRendering.SetFloat("_EffectAmount", 0f);
                bMedium.image.materialForRendering.SetFloat("_EffectAmount", 0f);
                bHard.image.materialForRendering.SetFloat("_EffectAmount", 0f);
                break;
            default:
                bEasy.image.materialForRendering.SetFloat("_EffectAmount", 0f);
                bMedium.image.materialForRendering.SetFloat("_EffectAmount", 0f);
                bHard.image.materialForRendering.SetFloat("_EffectAmount", 0f);
                break;
        }

        if (state == 0)
        {
            aniUi.color = new Color(0, 0, 0, 1);
        }
        else
        {
            aniUi.color = new Color(1, 1, 1, 1);
        }

        // With no stars the claim group shows at 1 and canClaim is false; with stars and no claim
        // it is set to 0 and canClaim is true; once claimed the group is hidden.
        if (GameManager.dataSave.listBossSaveData[bossLevel].star == 0)
        {
            claimGroup.SetActive(true);
            bClaim.image.materialForRendering.SetFloat("_EffectAmount", 1f);
            canClaim = false;
        }
        else
        {
            if (GameManager.dataSave.listBossSaveData[bossLevel].claimed == false)
            {
                claimGroup.SetActive(true);
                bClaim.image.materialForRendering.SetFloat("_EffectAmount", 0f);
                canClaim = true;
            }
            else
            {
                claimGroup.SetActive(false);
            }
        }
    }

    int aniUiTweenId;
    public void NextBoss()
    {
        if (bossLevel < GameDefine.instance.listBossPrefap.Count - 1)
        {
            // Kills any running tween with id abc so quick repeated taps don't stack moves, then
            // places the preview at x 360 and slides it to local x 0 over 0.2 seconds; BackBoss
            // does the same from -360.
            DOTween.Kill("abc");
            aniUi.rectTransform.anchoredPosition = new Vector2(360, aniUi.rectTransform.anchoredPosition.y);
            aniUi.rectTransform.DOLocalMoveX(0f, 0.2f).SetId("abc");
            bossLevel++;
            Init();
        }
    }

    public void BackBoss()
    {
        if (bossLevel > 0)
        {
            DOTween.Kill("abc");
            aniUi.rectTransform.anchoredPosition = new Vector2(-360, aniUi.rectTransform.anchoredPosition.y);
            aniUi.rectTransform.DOLocalMoveX(0f, 0.2f).SetId("abc");
            bossLevel--;
            Init();
        }
    }

    public void Play(int difficult)
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        // The click sound plays even when the level is refused. The checks match Init: progress
        // past 4*(bossLevel+1), and star of at least difficult - 1, so difficult 1 needs no stars
        // and difficult 3 needs two.
        if (GameManager.dataSave.levelMax.GetValue() > 4 * (bossLevel + 1)
            && GameManager.dataSave.listBossSaveData[bossLevel].star >= difficult - 1)
        {
            GameManager.difficultLevelCampaign = difficult;
            // Difficulty and level index are set in GameManager before the GamePlay window opens;
            // bossLevel 2 plays level 12.
            GameManager.currentLevel = 4 * (bossLevel + 1);

            WindowManager.OpenWindow("GamePlay");
        }
    }

    bool canClaim;
    public void Claim()
    {
        if(canClaim)
        {
            int rewardValue = GameManager.bossInfo.bossInfo[bossLevel].rewardValue;
            PackItemType rewardType = GameManager.bossInfo.bossInfo[bossLevel].rewardItemType;

            Sprite rewardSpr = GameManager.PackItemTypeToSprite(GameManager.bossInfo.bossInfo[bossLevel].rewardItemType);

            // The effect shows at most five icons, starting at the reward icon, while passing the
            // full amount: a reward of 12 shows five icons for 12.
            GameManager.CreateRewardEffect(rewardValue > 5 ? 5 : rewardValue, this.iRewardIcon.transform.position, rewardSpr, rewardValue, true);
            switch (rewardType)
            {
                case PackItemType.Coin:
                    GameManager.dataSave.coin += new SafeInt(rewardValue);
                    break;
                case PackItemType.Crystal:
                    GameManager.dataSave.crystal += new SafeInt(rewardValue);
                    break;
                case PackItemType.ChestEpic:
                    GameManager.dataSave.chestEpicCount += new SafeInt(rewardValue);
                    break;
                case PackItemType.ChestNormal:
                    GameManager.dataSave.chestNormalCount += new SafeInt(rewardValue);
                    break;
            }
            // claimed is set before Init so the refresh hides the claim group, and the save
            // follows so the payout and the flag are written together.
            GameManager.dataSave.listBossSaveData[bossLevel].claimed = true;
            Init();
            GameManager.SaveData();
        }
    }
}
/// <summary>
/// Per-boss progress kept in dataSave.listBossSaveData and indexed by bossLevel; star drives the
/// star row and the difficulty gate, and claimed records the one-time reward.
/// </summary>
[System.Serializable]
public class BossModeSaveData
{
    public bool claimed;
    public int star;

    public int easyCrystalDropCount;
    public int mediumCrystalDropCount;
    public int hardCrystalDropCount;
}
/// <summary>
/// Per-boss config read from GameManager.bossInfo.bossInfo by bossLevel; the Max values are the
/// denominators of the count/max labels and the percents fill the msg_drop text.
/// </summary>
[System.Serializable]
public class BossModeInfoModule
{
    public string bossName;
    public PackItemType rewardItemType;
    public int rewardValue;

    public int easyMax = 4;
    public int mediumMax;
    public int hardMax;

    public float easyCrystalDropPercent;
    public float mediumCrystalDropPercent;
    public float hardCrystalDropPercent;
}
