/*
 * Wraps Unity Ads rewarded video. ShowRewardedAd stores the item code and reward kind and marks an
 * ad as running; HandleShowResult uses them when the ad ends to reward either a store item or the
 * reward ant.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
    private const string android_game_id = "YOUR_ANDROID_GAME_ID";
    private const string ios_game_id = "YOUR_IOS_GAME_ID";
    private const string rewarded_video_id = "rewardedVideo";
    private int m_nitemCodeNum;
    public enum eAdsType { E_STORE, E_REWARD_ANT };
    private eAdsType m_eAdsType;
    public bool m_isAds;
    public RewardAnt m_rewardAnt;

    void Start()
    {
        Initialize();
    }
    // Initialize the Ads service:
    private void Initialize()
    {
        Advertisement.Initialize(android_game_id);
    }
    /// <summary>
    /// Does nothing while an ad is running here or in the store's AdMob component, or when no
    /// rewarded video is ready; the caller gets no signal in either case.
    /// </summary>
    public void ShowRewardedAd(int _nItemCode, eAdsType _eAdsType = eAdsType.E_STORE)
    {
        if (m_isAds || StoreManager.Instance.m_admob.m_isAds) return;

        if (Advertisement.IsReady(rewarded_video_id))
        {
            m_eAdsType = _eAdsType;
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            m_nitemCodeNum = _nItemCode;
            m_isAds = true;
            Advertisement.Show(rewarded_video_id, options);
        }
    }
    public bool CheckIsReady()
    {
        return Advertisement.IsReady(rewarded_video_id);
    }
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a finished ad pays out and adds to the store's ad count; each branch clears
            // m_isAds so another ad can start.
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // 광고를 시청하고 나서 발생시키길 원하는 이벤트를 진행. 예) 게임 재화 증정 등.
                m_isAds = false;
                if (m_eAdsType == eAdsType.E_STORE)
                {
                    StoreManager.Instance.GetAdsReward(m_nitemCodeNum);
                }
                else if (m_eAdsType == eAdsType.E_REWARD_ANT)
                {
                    m_rewardAnt.SuccessShowAds(true);
                }
                StoreManager.Instance.m_nAdsCount += 1;
                break;
            // A skipped or failed ad tells the reward ant it failed, while a store request simply
            // gets nothing.
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                if (m_eAdsType == eAdsType.E_REWARD_ANT)
                {
                    m_rewardAnt.SuccessShowAds(false);
                }
                m_isAds = false;
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                if (m_eAdsType == eAdsType.E_REWARD_ANT)
                {
                    m_rewardAnt.SuccessShowAds(false);
                }
                m_isAds = false;
                break;
        }
    }
}
