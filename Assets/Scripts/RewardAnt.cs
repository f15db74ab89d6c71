/*
 * A reward ant walks across the screen and grants gold or a jelly when clicked. Init places it at
 * m_startTr, and the StartDelay coroutine holds the walk while a save is in progress. FixedUpdate
 * then animates it leftward until it passes m_endTr. On a click with the ad-removal flag set, the
 * tripled reward is spawned at once. Otherwise the reward panel opens and the Escape handler is
 * swapped to claim the normal reward. The receive handlers grant the normal reward or start an ad,
 * and SuccessShowAds pays out the ad result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardAnt : MonoBehaviour
{
    public GameObject m_rewardAntPanel;
    public Image m_rewardImage;
    public Text m_rewardNumText;
    public Transform m_startTr;
    public Transform m_endTr;

    public Sprite[] m_arrSprite;

    public GameObject m_adsLockPanel;

    private Image m_Image;

    /// <summary>
    /// Seconds between animation frames, which is faster than the 0.1 s used by the game pickups.
    /// </summary>
    private float m_fElapsedTime = 0.03f;

    /// <summary>
    /// Walking speed in units per second, scaled by Time.deltaTime.
    /// </summary>
    private float m_fMoveSpeed = 1.2f;

    private bool m_isAnim;
    private int m_nAnimIndex;
    private float m_fAnimTime;

    private int m_nRewardCode = 0;      // 골드 : 0 , 레드 : 1, 레인보우 : 2
    private int m_nRewardNum = 0;

    /// <summary>
    /// Holds the Escape handler that was active before the panel opened. Both receive handlers
    /// restore it.
    /// </summary>
    private GameManager.voidvoid m_onPrevEscape;

    private void FixedUpdate()
    {
        if( m_isAnim)
        {
            m_fAnimTime += Time.deltaTime;

            if( m_fAnimTime >= m_fElapsedTime)
            {
                m_fAnimTime = 0;

                m_nAnimIndex++;

                if(m_nAnimIndex >= m_arrSprite.Length)
                {
                    m_nAnimIndex = 0;
                }

                m_Image.sprite = m_arrSprite[m_nAnimIndex];
            }

            // Translating along -right moves the ant leftward at 1.2 units per second.
            transform.Translate(transform.right * -m_fMoveSpeed * Time.deltaTime);

            // Reaching or passing the end marker's x ends the walk without any reward.
            if(transform.position.x <= m_endTr.position.x)
            {
                m_isAnim = false;

                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Places the ant at the start marker. The walk stays paused, because m_isAnim is false, until
    /// StartDelay sees that no save is running.
    /// </summary>
    public void Init()
    {
        if( m_Image == null)
        {
            m_Image = GetComponent<Image>();
        }

        m_nAnimIndex = 0;
        m_isAnim = false;
        m_fAnimTime = 0f;

        transform.position = m_startTr.position;

        gameObject.SetActive(true);

        StartCoroutine(StartDelay());
    }

    /// <summary>
    /// Pays out the reward chosen in OnClick_RewardAnt. Passing true grants three times
    /// m_nRewardNum, for example 1 red jelly becomes 3. Passing false grants the plain amount, as
    /// when an ad fails to load. These calls pass no fourth argument to SpawnJelly.
    /// </summary>
    public void SuccessShowAds(bool _isSuccess = true)
    {
        if (_isSuccess)
        {
            switch (m_nRewardCode)
            {
                case 0:
                    QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_GOLD, m_nRewardNum * 3, m_rewardImage.transform.position);
                    break;
                case 1:
                    QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RED_JELLY, m_nRewardNum * 3, m_rewardImage.transform.position);

                    break;
                case 2:
                    QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RAINBOW_JELLY, m_nRewardNum * 3, m_rewardImage.transform.position);

                    break;
            }
        }
        else
        {
            switch (m_nRewardCode)
            {
                case 0:
                    QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_GOLD, m_nRewardNum, m_rewardImage.transform.position);
                    break;
                case 1:
                    QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RED_JELLY, m_nRewardNum, m_rewardImage.transform.position);

                    break;
                case 2:
                    QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RAINBOW_JELLY, m_nRewardNum, m_rewardImage.transform.position);

                    break;
            }
        }
    }

    public void OnClick_RewardAnt()
    {
        // The integer Random.Range excludes 100, so 0–69 selects gold (70%), 70–84 selects red
        // jelly (15%) and 85–99 selects rainbow jelly (15%).
        int _nRate = UnityEngine.Random.Range(0, 100);

        GameManager.Instance.m_nAccumulateRewardAnt++;
        
        // 광고제거 한 사람.
        if( CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) == 1 )
        {
            // When the saved Removal_Ads_Package value is 1, the tripled amount an ad would give
            // is granted immediately, without the panel or sound.
            if( _nRate < 70)
            {
                float _fBaseGold = AntSpriteManager.Instance.GetTrainerBaseGoldGain();

                // 메달성장에 필요한 골드량
                float _fPersentGold = (_fBaseGold / 100f) * (AntSpriteManager.Instance.GetTrainerPersentGoldGain());

                // 50배시켜줘
                float _fGold = (_fBaseGold + _fPersentGold) * 50f;
                
                // With base gold 100 and percent gain 10, this grants (100 + 10) × 50 × 3 = 16500.
                QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_GOLD, (int)(_fGold * 3), transform.position, true);
            }
            else if( _nRate >= 70 && _nRate <85)
            {
                QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RED_JELLY, 3, transform.position, true);
            }
            else if( _nRate >= 85)
            {
                QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RAINBOW_JELLY, 3, transform.position, true);
            }

            m_isAnim = false;
            gameObject.SetActive(false);

            return;
        }

        // From here on the panel path is taken: the reward is chosen now and granted later by a
        // receive handler.
        GameManager.Instance.PlaySoundNewAnt();

        if ( _nRate < 70) // 70% 골드
        {
            float _fBaseGold = AntSpriteManager.Instance.GetTrainerBaseGoldGain();

            // 메달성장에 필요한 골드량
            float _fPersentGold = (_fBaseGold / 100f) * (AntSpriteManager.Instance.GetTrainerPersentGoldGain());

            // 50배시켜줘.
            float _fGold = (_fBaseGold + _fPersentGold) * 50f;

            // The cast truncates the value, so 5500.7 becomes 5500.
            m_nRewardNum = (int)_fGold;
            m_nRewardCode = 0;

            m_rewardImage.sprite = Resources.Load<Sprite>("Images/UI/Gold");
        }
        else if (_nRate >= 70 && _nRate < 85) // 15% 레드 젤리
        {
            m_nRewardCode = 1;
            m_nRewardNum = 1;

            m_rewardImage.sprite = Resources.Load<Sprite>("Images/UI/RJ");
        }
        else if (_nRate >= 85) // 15% 레인보우 젤리
        {
            m_nRewardCode = 2;
            m_nRewardNum = 1;

            m_rewardImage.sprite = Resources.Load<Sprite>("Images/UI/RBJ");
        }

        m_rewardNumText.text = "+" + m_nRewardNum;

        // While the panel is open, Escape claims the normal reward.
        m_onPrevEscape = GameManager.Instance.OnCurrEscape;
        GameManager.Instance.OnCurrEscape = new GameManager.voidvoid(OnClick_Receive_Normal);

        // The ad button is blocked only when both m_nAdmobCount and m_nAdsCount are above 25.
        if (StoreManager.Instance.m_nAdmobCount <= 25)
        {
            m_adsLockPanel.SetActive(false);
        }
        else if( StoreManager.Instance.m_nAdsCount <= 25)
        {
            m_adsLockPanel.SetActive(false);
        }
        else
        {
            m_adsLockPanel.SetActive(true);
        }

        // Stops the walk and hides the ant, leaving only the panel visible.
        m_isAnim = false;
        m_rewardAntPanel.SetActive(true);
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Grants the untripled reward at the panel image's position and closes the panel.
    /// </summary>
    public void OnClick_Receive_Normal()
    {
        // 보상을 받습니다.
        switch (m_nRewardCode)
        {
            case 0:

                QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_GOLD, m_nRewardNum, m_rewardImage.transform.position , true);

                break;
            case 1:

                QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RED_JELLY, m_nRewardNum, m_rewardImage.transform.position, true);
                break;
            case 2:

                QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RAINBOW_JELLY, m_nRewardNum, m_rewardImage.transform.position, true);
                break;
        }

        GameManager.Instance.OnCurrEscape = m_onPrevEscape;
        m_rewardAntPanel.SetActive(false);
    }

    /// <summary>
    /// AdMob is used while m_nAdmobCount is 25 or less, and Unity Ads otherwise. If AdMob has not
    /// loaded, a notice is shown and the normal reward is granted at once.
    /// </summary>
    public void OnClick_Receive_ShowAds()
    {
        if (StoreManager.Instance.m_nAdmobCount <= 25)
        {
            if (StoreManager.Instance.m_admob.IsLoad())
            {
                StoreManager.Instance.m_admob.OnClickAdsBtn(0, UnityAds.eAdsType.E_REWARD_ANT);
            }
            else
            {
                GameManager.Instance.SetNotice("광고를 불러오는데 실패하였습니다.");
                SuccessShowAds(false);
            }
        }
        else
        {
            StoreManager.Instance.m_unityAds.ShowRewardedAd(0, UnityAds.eAdsType.E_REWARD_ANT);
        }


        // The Escape handler is restored and the panel is closed right after the ad request,
        // before any ad result arrives.
        GameManager.Instance.OnCurrEscape = m_onPrevEscape;
        m_rewardAntPanel.SetActive(false);
    }

    /// <summary>
    /// Checks GameOption.Instance.m_isSave every 0.01 s and starts the walk only once it is false.
    /// </summary>
    IEnumerator StartDelay()
    {
        while( GameOption.Instance.m_isSave)
        {
            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }

        m_isAnim = true;
    }
}
