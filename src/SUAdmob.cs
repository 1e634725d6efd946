/*
 * Runs the game's ads through Google Mobile Ads (banner, interstitial and rewarded video) and
 * starts Unity Ads. Init has to run before any show or request method, because it creates the
 * rewarded-video instance, the banner and the first interstitial. Banners and interstitials are
 * replaced by detaching handlers, destroying the old object and creating a new one, and closing
 * either starts a fresh request. Before a video is shown, rewardVideoType records which reward the
 * player asked for. The reward callbacks switch on it to revive the player, add a spin, or reward
 * the bonus or X2 button.
 */
using System;
using System.Collections;
using DG.Tweening;
using GoogleMobileAds.Api;
using GoogleMobileAds;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SUAdmob : BaseSUUnit
{

    [HideInInspector]

    public bool EnableFB;
    [HideInInspector]

    public string FBInterstitialID;

    [SerializeField] string Android_AppId;
    [SerializeField] string IOS_appId;

    [SerializeField] string AndroidBannerId;
    [SerializeField] string AndroidIadsId;

    [SerializeField] string IOSBannerId;
    [SerializeField] string IOSIadsId;


    [SerializeField] string AndroidVideoID;
    [SerializeField] string IOSVideoID;


    [SerializeField] string Admob_AdroidUnit;
    [SerializeField] string Admob_IOSunit;

    /// <summary>
    /// Rewarded-video unit ID, copied from AndroidVideoID in Init. Every rewarded LoadAd call uses
    /// it, so it is unset until Init runs.
    /// </summary>
    string admob_VideoUnit;
    public delegate void FreeCoinDelegate(int value);

    //delegate cua ham freecoin


    private BannerView GA_Banner;
    private InterstitialAd GA_Iad;

    string adUnitId;

    /// <summary>
    /// Set to true in Init; HideBannerinWorld hides the banner only when this is true.
    /// </summary>
    bool isNetwordConnected;
    /// <summary>
    /// True from the moment an interstitial opens until it closes.
    /// </summary>
    public bool isShowingFullAds;
    // rewarded video.

    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Per-store Unity Ads game IDs; Init reads only GooglePlayStoreID.
    /// </summary>
    public UnityAdsStruct UnityAdsIDs;
    string unityAdsId;
    /// <summary>
    /// The reward kind of the most recent request. Both reward handlers read it when the ad
    /// finishes, so it must be set before Show is called.
    /// </summary>
    RewardVideoType rewardVideoType;
    int count;
    int loadCount;
    bool isBannerLoaded;

    private static string BuyCoin = "BuyCoin";

    public static event FreeCoinDelegate onWatchVideo;
    //event cua ham freecoin

    [Serializable]
    public struct UnityAdsStruct
    {
        public string AppleStoreID;
        public string GooglePlayStoreID;
        public string MiGameCenterID;
    }


    /// <summary>
    /// Starts the SDKs and preloads one rewarded video, one banner if configured, and one
    /// interstitial. It should run once: the rewarded-video object is a shared instance, so a
    /// second call attaches the handlers again and each reward is then granted twice.
    /// </summary>
    public override void Init()
    {
        string appId = string.Empty;

        // Only the Google Play and Android IDs are selected here.
        unityAdsId = UnityAdsIDs.GooglePlayStoreID;
        appId = Android_AppId;
        admob_VideoUnit = AndroidVideoID;




        // On iOS, pauses the Unity app while a full-screen ad is displayed.
        MobileAds.SetiOSAppPauseOnBackground(true);

        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);
        isNetwordConnected = true;

        //
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        AdRequest request = new AdRequest.Builder().Build();


        // Handlers are attached before the first LoadAd, so the events of that load and of later
        // shows reach this class.
        InitHandler();
        rewardBasedVideo.LoadAd(request, admob_VideoUnit);
        // The banner is built only when an Android banner ID is set; otherwise GA_Banner stays
        // null and the show and hide methods do nothing.
        if (AndroidBannerId != string.Empty)
        {
            GA_Banner = new BannerView(AndroidBannerId, AdSize.SmartBanner, AdPosition.Bottom);
            AdRequest adRequest = new AdRequest.Builder().Build();
            // Load an ad into the AdMob banner view.
            GA_Banner.LoadAd(adRequest);
            // When the banner is closed, a new one is built and loaded.
            GA_Banner.OnAdClosed += GA_Banner_OnAdClosed;
            GA_Banner.OnAdLeavingApplication += GA_Banner_OnAdLeavingApplication;

        }


        // google ads.
        RequestInterstitial();




        // Unity Ads uses a separate game ID from AdMob and is started here after the AdMob setup.
        Advertisement.Initialize(unityAdsId);
    }


    /// <summary>
    /// Shows the AdMob rewarded video; one not loaded yet is loaded and shown if it comes in time.
    /// </summary>
    public void ShowRewardedVideo(RewardVideoType rewardType)
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardVideoType = rewardType;
            rewardBasedVideo.Show();
        }
        else
        {
            // Load cached video instead
            rewardVideoType = rewardType;
            StartCoroutine(WaitToLoadVideo());
        }
    }

    /// <summary>
    /// Freezes game time while a Unity Ads ad plays, then restores the scale that was in effect
    /// before, not a fixed 1. The first yield gives Advertisement.isShowing a frame to become true
    /// before the loop checks it.
    /// </summary>
    IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;

        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing)
        {
            yield return null;
        }

        Time.timeScale = currentTimeScale;
    }

    /// <summary>
    /// Returns false before Init, because rewardBasedVideo is still null then.
    /// </summary>
    public bool isRewardedVideoReady
    {
        get
        {
            if (rewardBasedVideo != null)
            {
                return rewardBasedVideo.IsLoaded();
            }
            else
                return false;
        }
    }

    /// <summary>
    /// Revives the player after a reward, called by name through Invoke. It counts one more
    /// continue, places the player below the play area with a rebirth shield, and moves it up to y
    /// = -4 over 2 s. The game state returns to PLAYING only when that move finishes.
    /// </summary>
    void ResumeGame()
    {
        Time.timeScale = 1;
        GameplayControl.instance.continuePlayLevel++;
        GameplayControl.instance.player.gameObject.SetActive(true);
        GameplayControl.instance.player.gameObject.transform.position = new Vector3(0, -10f, 0);
        Player.Instance.checkActive = false;
        Player.Instance.ActiveShield(Player.ShieldType.REBIRTH);
        // SetUpdate(true) makes the DOTween tween run on unscaled time, so it still moves if
        // Time.timeScale is 0.
        GameplayControl.instance.player.gameObject.transform.DOMove(new Vector3(0, -4f, 0), 2f).SetUpdate(true).OnComplete(() =>
        {
            GameManager.gameState = GameState.PLAYING;
        });
    }

    /// <summary>
    /// Grants the AdMob reward for the stored rewardVideoType; a type without a case grants
    /// nothing.
    /// </summary>
    void VideoRewardCallBackHandler()
    {
        switch (rewardVideoType)
        {
            case RewardVideoType.AddOneLife:
                PopupManager.instance.HidePopup(PopupName.POPUP_SAVE_LIFE);
                Time.timeScale = 1;
                // Invoke finds the method by its string name, so renaming ResumeGame stops this
                // call without a compile error.
                Invoke("ResumeGame", 0.5f);

                break;
            case RewardVideoType.AddOneSpin:
                SpinControl.AddOneSpin();
                break;
            case RewardVideoType.Bonus:
                ButtonBonus.instance.Reward();
                break;
            case RewardVideoType.X2Gold:
                ButtonX2.instance.Reward();
                break;


        }
    }

    /// <summary>
    /// Handles the result of a Unity Ads show. A reward is granted only for Finished; the
    /// AddOneLife case here goes through PopupSaveMe.ResumeGame, not this class's ResumeGame.
    /// </summary>
    void AdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");
                switch (rewardVideoType)
                {
                    case RewardVideoType.AddOneLife:
                        PopupSaveMe.ResumeGame();
                        break;
                    case RewardVideoType.AddOneSpin:
                        SpinControl.AddOneSpin();
                        break;
                    case RewardVideoType.Bonus:
                        ButtonBonus.instance.Reward();
                        break;
                    case RewardVideoType.X2Gold:
                        ButtonX2.instance.Reward();
                        break;

                }

                break;
            case ShowResult.Skipped:
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                break;
            case ShowResult.Failed:
                Debug.Log("I swear this has never happened to me before");
                break;
        }
    }

    #region event

    /// <summary>
    /// Subscribes once to every rewarded-video event; several of the handlers are empty.
    /// </summary>
    void InitHandler()
    {
        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += RewardBasedVideo_OnAdLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += RewardBasedVideo_OnAdFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening += RewardBasedVideo_OnAdOpening;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted += RewardBasedVideo_OnAdStarted;

        rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed;
        rewardBasedVideo.OnAdLeavingApplication += RewardBasedVideo_OnAdLeavingApplication;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
    }

    bool leaveAd;
    private void GA_Banner_OnAdLeavingApplication(object sender, EventArgs e)
    {
        leaveAd = true;

    }

    private void RewardBasedVideo_OnAdRewarded(object sender, Reward e)
    {

        VideoRewardCallBackHandler();
        Debug.Log("reward coin for watching video");
    }

    private void RewardBasedVideo_OnAdLeavingApplication(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// An AdMob rewarded ad cannot be shown twice, so a new one is requested as soon as the current
    /// one closes.
    /// </summary>
    private void RewardBasedVideo_OnAdClosed(object sender, EventArgs e)
    {

        AdRequest request = new AdRequest.Builder().Build();



        rewardBasedVideo.LoadAd(request, admob_VideoUnit);
    }

    private void RewardBasedVideo_OnAdStarted(object sender, EventArgs e)
    {
    }

    private void RewardBasedVideo_OnAdOpening(object sender, EventArgs e)
    {
    }

    private void RewardBasedVideo_OnAdLoaded(object sender, EventArgs e)
    {
    }

    private void RewardBasedVideo_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
    }
    #endregion
    // google ads.
    #region Google ads.

    private void GA_Iad_OnAdClosed(object sender, EventArgs e)
    {
        // Clears the flag first, then loads the next interstitial so it is ready for the following
        // call.
        isShowingFullAds = false;
        Debug.Log("close Ad");
        RequestInterstitial();

    }

    private void GA_Banner_OnAdOpening(object sender, EventArgs e)
    {
    }

    private void GA_Banner_OnAdClosed(object sender, EventArgs e)
    {
        RequestBanner();

    }

    private void GA_Banner_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
    }
    private void GA_Banner_OnAdLoaded(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Does nothing once the player has bought ad removal. If no interstitial is loaded it only
    /// logs and starts no new request.
    /// </summary>
    public void ShowIads()
    {
        if (GameManager.dataSave.isRemoveAds)
        {
            return;
        }
        Debug.Log("Call ShowIads");
        if (GA_Iad != null)
        {

            if (GA_Iad.IsLoaded())
            {
                Debug.Log("Thoa man dieu kien ,show ad");
                leaveAd = true;
                GA_Iad.Show();
            }
            else
            {

                Debug.Log("Khong show ads vi isloaded == false,reload and show");

            }
        }
        else
        {
            Debug.Log("Khong show ads vi Ga_iad == null,reload and show");

        }

    }
    /// <summary>
    /// Unlike ShowIads, this does not check isRemoveAds.
    /// </summary>
    public void ShowFullScreen()
    {
        if (GA_Iad != null && GA_Iad.IsLoaded())
        {
            GA_Iad.Show();
        }
    }

    /// <summary>
    /// A loaded interstitial is kept and nothing else happens. Otherwise the old ad's handlers are
    /// removed before Destroy, so a destroyed ad cannot call into this class, and a new ad is
    /// created and loaded.
    /// </summary>
    public void RequestInterstitial()
    {

        if (GA_Iad != null)
        {

            Debug.Log("if GA_Iad != null");

            if (GA_Iad.IsLoaded())
            {
                Debug.Log("Return because isloaded == true");
                return;
            }
            GA_Iad.OnAdClosed -= GA_Iad_OnAdClosed;
            GA_Iad.OnAdFailedToLoad -= GA_Iad_OnAdFailedToLoad;
            GA_Iad.OnAdLoaded -= GA_Iad_OnAdLoaded;
            GA_Iad.OnAdOpening -= GA_Iad_OnAdOpening;
            GA_Iad.Destroy();
        }


        // The interstitial always uses the Android unit ID.
        GA_Iad = new InterstitialAd(AndroidIadsId);

        GA_Iad.OnAdClosed += GA_Iad_OnAdClosed;
        GA_Iad.OnAdFailedToLoad += GA_Iad_OnAdFailedToLoad;
        GA_Iad.OnAdLoaded += GA_Iad_OnAdLoaded;
        GA_Iad.OnAdOpening += GA_Iad_OnAdOpening;
        Debug.Log("Call load new ad");
        GA_Iad.LoadAd(new AdRequest.Builder().Build());
    }



    private void GA_Iad_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
    }

    private void GA_Iad_OnAdOpening(object sender, EventArgs e)
    {
        isShowingFullAds = true;
    }

    private void GA_Iad_OnAdLoaded(object sender, EventArgs e)
    {
        Debug.Log("Ad load sccess " + e.ToString());
    }

    /// <summary>
    /// Builds a new bottom smart banner and shows it at once, replacing any existing one.
    /// </summary>
    void RequestBanner()
    {
        if (GA_Banner != null)
        {
            GA_Banner.OnAdClosed -= GA_Banner_OnAdClosed;

            GA_Banner.OnAdLeavingApplication -= GA_Banner_OnAdLeavingApplication;

            GA_Banner.Destroy();

        }

        GA_Banner = new BannerView(AndroidBannerId, AdSize.SmartBanner, AdPosition.Bottom);
        // Called when the user returned from the app after an ad click.
        GA_Banner.OnAdClosed += GA_Banner_OnAdClosed;

        GA_Banner.OnAdLeavingApplication += GA_Banner_OnAdLeavingApplication;
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        GA_Banner.LoadAd(request);
        GA_Banner.Show();
    }

    /// <summary>
    /// RequestInterstitial only starts an asynchronous load. IsLoaded is therefore true here only
    /// if an already loaded ad made RequestInterstitial return early, so a fresh request is never
    /// shown in the same call.
    /// </summary>
    void LoadAndShowIad()
    {
        RequestInterstitial();
        if (GA_Iad.IsLoaded())
        {
            leaveAd = true;
            GA_Iad.Show();
        }
    }
    void LoadandShow()
    {
        RequestInterstitial();
        if (GA_Iad.IsLoaded())
        {
            leaveAd = true;
            GA_Iad.Show();

        }
    }

    /// <summary>
    /// Requires GA_Iad to be set, that is, Init must have run first.
    /// </summary>
    public void ShowGoogleIads()
    {
        if (GA_Iad.IsLoaded())
        {
            GA_Iad.Show();
        }
    }

    public bool isFullScreenLoaded()
    {
        if (GA_Iad != null)
            return GA_Iad.IsLoaded();
        return false;
    }

    public void ShowBanner()
    {
        if (GA_Banner != null)
        {
            GA_Banner.Show();
        }
    }
    public void HideBanner()
    {
        if (GA_Banner != null)
        {
            GA_Banner.Hide();
        }
    }

    /// <summary>
    /// Unlike HideBanner, this also requires isNetwordConnected, which Init sets.
    /// </summary>
    public void HideBannerinWorld()
    {
        if (isNetwordConnected && GA_Banner != null)
        {
            GA_Banner.Hide();

        }

    }


    /// <summary>
    /// Unlike ShowRewardedVideo, this leaves rewardVideoType unchanged, so the reward granted is
    /// for the type stored by the last call that set it.
    /// </summary>
    public void ShowVideoAds()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            // Load cached video instead
            StartCoroutine(WaitToLoadVideo());
        }
    }

    /// <summary>
    /// Starts a new load request even if one is already pending, then waits for it.
    /// </summary>
    IEnumerator WaitToLoadVideo()
    {

        AdRequest request = new AdRequest.Builder().Build();

        rewardBasedVideo.LoadAd(request, admob_VideoUnit);
        int attempts = 0;
        // Polls at most three times, 0.5 s apart, so the wait gives up after about 1.5 s and shows
        // nothing. The wait runs on real time, so it also advances while Time.timeScale is 0.
        while (!rewardBasedVideo.IsLoaded())
        {
            attempts++;
            if (attempts > 3)
            {
                yield break;
            }
            yield return new WaitForSecondsRealtime(0.5f);
        }
        rewardBasedVideo.Show();
    }
    #endregion
    private void OnApplicationFocus(bool hasFocus)
    {
    }
}
