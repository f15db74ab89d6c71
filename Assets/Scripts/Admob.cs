using GoogleMobileAds.Api;
using System;
using UnityEngine;

/// <summary>
/// Runs AdMob rewarded videos and the top banner; a Unity Ads flag is checked too, so only one
/// network plays an ad at a time.
/// </summary>
public class Admob : MonoBehaviour
{
    private BannerView m_bannerView;
    private RewardBasedVideoAd rewardBasedVideo;



    public bool				m_isAds = false;
    private int             m_nitemCodeNum;

    private UnityAds.eAdsType m_eAdsType;
    public RewardAnt        m_rewardAnt;

    public bool m_isBannerAds = false;
    public string m_sAndroidBannerID;
    public string m_sIosBannerID;

    private void Awake()
    {
        // A saved value other than 0 means ad removal was bought, so the banner is never
        // requested.
        if (CustomUtile.ES2_Load("Removal_Ads_Package", 0) == 0)
        {
            m_isBannerAds = true;
        }
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;


        RequestRewardedVideo();
    }

    void Update()
    {
        if(m_isBannerAds == true)
        {
            // Clear the flag first so the banner is requested only once and not on every frame.
            m_isBannerAds = false;
            RequestBannerAd();
        }
    }

    public void RequestBannerAd()
    {
        string adUnitId = string.Empty;

        adUnitId = m_sAndroidBannerID;

        m_bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
        AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();

        m_bannerView.LoadAd(request);
    }

    public void HideBannerAd()
    {
        m_bannerView.Hide();
    }

    private void RequestRewardedVideo()
    {
        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";

        AdRequest.Builder Request = new AdRequest.Builder();
        AdRequest request = Request.AddTestDevice("SIMULATOR").AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
        rewardBasedVideo.LoadAd(Request.Build(), adUnitId);
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (m_eAdsType == UnityAds.eAdsType.E_STORE)
        {
            StoreManager.Instance.GetAdsReward(m_nitemCodeNum);
        }
        else if (m_eAdsType == UnityAds.eAdsType.E_REWARD_ANT)
        {
            m_rewardAnt.SuccessShowAds(true);
        }

        // Counts only rewarded views, not closes.
        StoreManager.Instance.m_nAdmobCount++;
        m_isAds = false;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // A close also fires after a rewarded video; the rewarded handler has cleared m_isAds by
        // then, so only an ad closed before its reward gives the normal reward.
        if (m_eAdsType == UnityAds.eAdsType.E_REWARD_ANT && m_isAds)
        {
            m_rewardAnt.SuccessShowAds(false);
        }
        m_isAds = false;
        // Load the next video right away so a later click finds one ready.
        RequestRewardedVideo();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        rewardBasedVideo.Show();
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {

    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {

    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        
    }





    public void OnClickAdsBtn(int _nItemCode, UnityAds.eAdsType _eAdsType = UnityAds.eAdsType.E_STORE)
    {
        // Ignore the click while either network is showing an ad, so one reward cannot be started
        // twice.
        if ((m_isAds == true) || (StoreManager.Instance.m_unityAds.m_isAds == true))
        {
            return;
        }


        if (rewardBasedVideo.IsLoaded())
        {
            // Item code and ad type are stored before Show so the reward and close handlers know
            // what the finished video grants.
            m_nitemCodeNum = _nItemCode;
            m_eAdsType = _eAdsType;
            m_isAds = true;
            rewardBasedVideo.Show();
        }
        else
        {
            // Nothing is ready yet: start a load and drop this click; the player has to click
            // again once it has loaded.
            RequestRewardedVideo();
        }

    }


    /// <summary>
    /// Returns false while loading, and also starts a new load when none is ready.
    /// </summary>
    public bool IsLoad()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            return true;
        }
        else
        {
            RequestRewardedVideo();
        }

        return false;
    }
}
