/*
 * Drives the login screen from sign-in to game start. Awake picks Google sign-up or login setup
 * from the saved "googleLogin" flag. StartLogin starts the matching backend call. CheckVersion
 * then either shows the store update panel or runs CheckAssetBundles, which compares the bundle
 * list stored in PlayerPrefs with the files on disk and queues missing or outdated bundles in a
 * shared list. After any download, or when none is needed, saved play time decides between the
 * new-user check and loading existing user data. The remaining public methods are panel and button
 * handlers that AssetBundleManager, BackEndManager or the UI call as each step ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;

public class LoginManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently woken LoginManager.
    /// </summary>
    public static LoginManager Instance;

    /// <summary>
    /// One bundle to fetch, built from a row of the "AssetBundle" JSON. The whole list of these is
    /// handed to AssetBundleManager.DownloadAssetBundles.
    /// </summary>
    public struct DownloadAsset
    {
        public string sUrl;
        public string sFileName;
        public int nVersion;
    }

    public GameObject           m_gameStartBtn;
    public GameObject           m_failLoginPanel;    
    public GameObject           m_updatePanel;
    public GameObject           m_downloadPanel;
    public GameObject           m_downloadIndetifyPanel;
    public GameObject           m_downloadFailPanel;
    public GameObject           m_userBlockPanel;
    public GameObject           m_ServerLoadButton;
    public GameObject           m_ServerLoadCheckPanel;   
    public GameObject           m_ServerLoadFailPanel;

    public Image                m_progressImage;
    public Text                 m_progressText;
    public Text                 m_NetworkStateText;
    public Text                 m_currVersionText;
    public Text                 m_updateVersionText;    
    public Text                 m_noticeText;
    public GameObject           m_gameStartTextObj;

    /// <summary>
    /// Once true, Update stops reading the download request, so the finished progress bar is not
    /// overwritten.
    /// </summary>
    public bool                 m_isDownloadComplete;

    public AudioClip            m_loginBgm;        
    /// <summary>
    /// Filled only by CheckAssetBundles and passed unchanged to both the first download and every
    /// retry.
    /// </summary>
    private List<DownloadAsset> m_listDownloadAsset = new List<DownloadAsset>();

    private void Awake()
    {
        Instance = this;

        OptionManager.Instance.SetScreenNeverSleep();
        // The height is derived from the width with integer division before multiplying, e.g.
        // width 1080 gives 1080 / 3 * 5 = 1800, and width 1081 also gives 1800.
        Screen.SetResolution(Screen.width, Screen.width / 3 * 5, true);

        // The same saved flag is read again in StartLogin, so sign-up init is followed by sign-up
        // and login init by login.
        if (!CustomUtile.ES2_Load<bool>("googleLogin", false))
        {
            BackEndManager.Instance.GoogleSignUpInit();
        }
        else
        {
            BackEndManager.Instance.GoogleLoginInit();
        }                  

        BackEndManager.Instance.Initialize();

        var testTime = System.DateTime.Parse("2018-07-09T09:55:34.230Z");
        Debug.Log(testTime.ToString());
    }
    
    private void Update()
    {
        // Progress is shown only while AssetBundleManager holds a request and the download has not
        // been marked complete.
        if (!m_isDownloadComplete && AssetBundleManager.Instance.m_request != null)
        {
            m_progressImage.fillAmount = AssetBundleManager.Instance.m_request.downloadProgress;
            // downloadProgress is a 0–1 fraction and bytes are divided by 1,000,000. For example,
            // 0.425 and 12,345,678 bytes display as "42.5%" and "12.3MB".
            m_progressText.text = "리소스 다운로드 중  " + (AssetBundleManager.Instance.m_request.downloadProgress * 100f).ToString("0.0") + "% (" + ((float)AssetBundleManager.Instance.m_request.downloadedBytes / 1000000f).ToString("0.0") + "MB)";
        }
    }

    public void StartSound()
    {
        OptionManager.Instance.PlayBGM(m_loginBgm);
    }

    public void StartLogin()
    {
        m_noticeText.enabled = true;
        // The pulsing coroutine loops with no exit, so it runs as long as this component is
        // active.
        StartCoroutine(Co_AlphaUpDownText());

        if (!CustomUtile.ES2_Load<bool>("googleLogin", false))
        {
            BackEndManager.Instance.AsyncGoogleSignUp();
        }
        else
        {
            BackEndManager.Instance.GoogleLogin();
        }
    }
    
    //버전 체크
    public void CheckVersion()
    {
        //버전이 맞다면
        if (OptionManager.Instance.CheckVersion())
        {   
            //어셋번들이 업데이트가 필요한지 체크한다.   -> 업데이트가 필요하다면 다운로드 진행
            CheckAssetBundles();                                                    
        }
        else //버전이 다를 시 앱스토어에 가게끔 유도한다.
        {
            ViewUpdatePanel();
        }
    }
    
    public void ViewUpdatePanel()
    {
        // Shows m_sUpdateVersion, which OptionManager.CheckVersion fills, so that check must run
        // before this panel opens.
        m_currVersionText.text = "현재 버전 : " + OptionManager.Instance.m_sVersion;
        m_updateVersionText.text = "업데이트 버전 : " + OptionManager.Instance.m_sUpdateVersion;
        m_updatePanel.SetActive(true);
    }
    
    public void ReadyGameWithoutLoadButton()
    {
        AssetBundleManager.Instance.Load();
        m_noticeText.gameObject.SetActive(false);
        m_gameStartBtn.SetActive(true);
    }

    /// <summary>
    /// Same as ReadyGameWithoutLoadButton, but also shows the button that offers loading saved data
    /// from the server.
    /// </summary>
    public void ReadyGameWithLoadButton()
    {
        AssetBundleManager.Instance.Load();
        m_noticeText.gameObject.SetActive(false);
        m_gameStartBtn.SetActive(true);
        m_ServerLoadButton.SetActive(true);
    }

    public void LoginFail()
    {
        m_failLoginPanel.SetActive(true);
    }
    
    public void CheckAssetBundles()
    {
        // Expects a "rows" array whose entries hold FileName, URL and Version, each as a string
        // under "S". A Version that is not an integer makes int.Parse throw.
        JsonData jd_Asset = JsonMapper.ToObject(PlayerPrefs.GetString("AssetBundle"));

        bool isDownload = false;
        for (int i = 0; i < jd_Asset["rows"].Count; i++)
        {
            // A bundle file missing under persistentDataPath/Bundle always needs a download,
            // whatever its version.
            if (!File.Exists(Application.persistentDataPath + "/Bundle/" + jd_Asset["rows"][i]["FileName"]["S"].ToString()))
            {
                isDownload = true;

                // The network label is set only when at least one bundle needs downloading. It is
                // meant for the download confirmation panel, so the user can see whether mobile
                // data would be used.
                if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    m_NetworkStateText.text = "현재 모바일 데이터 사용 중";
                }
                else if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    m_NetworkStateText.text = "현재 WiFi 사용 중";                    
                }
                else
                {
                    m_NetworkStateText.text = "네트워크에 연결 되어 있지 않음";
                }

                var downloadAsset = new DownloadAsset();
                downloadAsset.sUrl = jd_Asset["rows"][i]["URL"]["S"].ToString();
                downloadAsset.sFileName = jd_Asset["rows"][i]["FileName"]["S"].ToString();
                downloadAsset.nVersion = int.Parse(jd_Asset["rows"][i]["Version"]["S"].ToString());
                m_listDownloadAsset.Add(downloadAsset);
            }
            else if (File.Exists(Application.persistentDataPath + "/Bundle/" + jd_Asset["rows"][i]["FileName"]["S"].ToString()))
            {
                // For a file named X, the saved version is read from the PlayerPrefs key
                // "X_Version" and defaults to 0. A file on disk whose row Version is 0 therefore
                // counts as current when no key was saved.
                if (PlayerPrefs.GetInt(jd_Asset["rows"][i]["FileName"]["S"].ToString() + "_Version", 0) != int.Parse(jd_Asset["rows"][i]["Version"]["S"].ToString()))
                {
                    isDownload = true;

                    if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                    {
                        m_NetworkStateText.text = "현재 모바일 데이터 사용 중";
                    }
                    else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                    {
                        m_NetworkStateText.text = "현재 WiFi 사용 중";
                    }
                    else
                    {
                        m_NetworkStateText.text = "네트워크에 연결 되어 있지 않음";
                    }

                    var downloadAsset = new DownloadAsset();
                    downloadAsset.sUrl = jd_Asset["rows"][i]["URL"]["S"].ToString();
                    downloadAsset.sFileName = jd_Asset["rows"][i]["FileName"]["S"].ToString();
                    downloadAsset.nVersion = int.Parse(jd_Asset["rows"][i]["Version"]["S"].ToString());
                    m_listDownloadAsset.Add(downloadAsset);
                }
            }            
        }

        // The download does not start here. The confirmation panel waits for OnClickDownloadOk or
        // OnClickDownloadCancel.
        if (isDownload)
        {
            m_noticeText.enabled = false;
            m_downloadIndetifyPanel.SetActive(true);
        }
        else
        {
            //로컬에 저장되어있는 마지막 플레이 시간이 없다 -> 신규 유저
            if (CustomUtile.ES2_Load<int>("PlayTime", 0) == 0)
            {
                m_noticeText.gameObject.SetActive(true);
                m_noticeText.text = "데이터를 확인 중입니다.";
                StartCoroutine(Co_StartDelayCheckLoadData());
            }
            else
            {
                BackEndManager.Instance.CheckLoadUserData();
            }            
        }
    }

    public void DownloadCompleteAssetBundles()
    {
        // Stops Update from writing progress again now that the download is finished.
        m_isDownloadComplete = true;
        m_downloadPanel.SetActive(false);

        //로컬에 저장되어있는 마지막 플레이 시간이 없다 -> 신규 유저
        if (CustomUtile.ES2_Load<int>("PlayTime", 0) == 0)
        {
            m_noticeText.gameObject.SetActive(true);
            m_noticeText.text = "데이터를 확인 중입니다.";
            StartCoroutine(Co_StartDelayCheckLoadData());
        }
        else
        {
            BackEndManager.Instance.CheckLoadUserData();
        }        
    }

    public void DownloadFailAssetBundles()
    {
        m_downloadPanel.SetActive(false);
        m_downloadFailPanel.SetActive(true);
    }

    public void OnClickReStartDownloadOk()
    {
        m_downloadFailPanel.SetActive(false);
        // Retries the whole list built by CheckAssetBundles, including entries already fetched on
        // the earlier attempt.
        AssetBundleManager.Instance.DownloadAssetBundles(m_listDownloadAsset);
        m_downloadPanel.SetActive(true);
    }

    public void UserBlock()
    {
        m_userBlockPanel.SetActive(true);
    }

    public void OnClick_LoadUserData()
    {
        m_ServerLoadCheckPanel.SetActive(true);
    }

    public void OnClick_LoadUsetData_Ok()
    {
        m_ServerLoadFailPanel.SetActive(false);
        m_ServerLoadCheckPanel.SetActive(false);
        m_noticeText.gameObject.SetActive(true);
        m_noticeText.text = "데이터를 불러오는 중입니다.";
        m_gameStartBtn.SetActive(false);
        m_ServerLoadButton.SetActive(false);
        BackEndManager.Instance.LoadUserData();
    }

    public void OnClick_LoadUserData_No()
    {
        m_ServerLoadCheckPanel.SetActive(false);
    }

    public void UsserDataLoadFail()
    {
        m_ServerLoadFailPanel.SetActive(true);
        // After a failed server load, the screen returns to the ready state with the load button
        // visible, so the user can retry or start without the server data.
        ReadyGameWithLoadButton();
    }

    public void OnClickGameStart()
    {
        // The backend trainer and server-time requests are issued first. The scene change follows
        // after a 1 s delay in Co_StartDealyGameStart.
        BackEndManager.Instance.SetTrainer();
        BackEndManager.Instance.GetServerTime();
        m_gameStartBtn.SetActive(false);
        m_ServerLoadButton.SetActive(false);
        m_gameStartTextObj.SetActive(true);
        
        StartCoroutine(Co_StartDealyGameStart());
    }

    public void OnClick_FailLoginOk()
    {
        Application.Quit();
    }

    public void OnClick_UpgradeOk()
    {
        Application.OpenURL("market://details?id=com.example.antgame");
        Application.Quit();
    }

    public void OnClickDownloadOk()
    {
        m_downloadIndetifyPanel.SetActive(false);
        AssetBundleManager.Instance.DownloadAssetBundles(m_listDownloadAsset);
        m_downloadPanel.SetActive(true);
    }

    public void OnClickDownloadCancel()
    {
        Application.Quit();
    }


    private IEnumerator Co_AlphaUpDownText()
    {
        // Alpha steps by 5 every 0.01 s (at least one frame), so a full fade from 255 to 0 takes
        // 51 steps.
        int bAlpha = 255;
        bool isAlphaUp = false;

        while (true)
        {
            m_noticeText.color = new Color32(255, 255, 255, (byte)bAlpha);

            if (isAlphaUp)
            {
                bAlpha += 5;
            }
            else
            {
                bAlpha -= 5;
            }

            // A step past either end is clamped and reverses direction, e.g. 0 − 5 = −5 becomes 0
            // and the fade turns upward.
            if (bAlpha > 255)
            {
                bAlpha = 255;
                isAlphaUp = false;
            }
            else if(bAlpha < 0)
            {
                bAlpha = 0;
                isAlphaUp = true;
            }

            yield return new WaitForSeconds(0.01f);
        }
    }

    private IEnumerator Co_StartDelayCheckLoadData()
    {
        yield return new WaitForSeconds(0.2f);
        BackEndManager.Instance.CheckLoadNewUserData();
    }

    private IEnumerator Co_StartDealyGameStart()
    {
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene("scLoading");
    }
}
