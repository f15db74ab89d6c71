/*
 * Keeps the player's progress in step between local ES2 storage and the backend's game-info
 * tables, and also runs Google and custom login, the chart download, rankings, coupons, receipt
 * checks and log writes. Most backend replies arrive in callbacks that store a result in a field
 * and raise a boolean. FixedUpdate, through CheckSave, CheckLoad and CheckLoadIndate, turns each
 * raised flag into the next request or into a call on LoginManager, StoreManager or GameOption. A
 * cloud save runs StartSave, then one FindList per table to learn each row's inDate, then
 * SaveCharacter through SaveRank in a fixed order, and ends with a server-time request; a cloud
 * load runs LoadCharacter through LoadRank, and each reply is copied into ES2 keys by its
 * LoadToSave method. The inDate fields are the state both chains share: a load or a successful
 * Insert fills them, and a filled inDate turns the next save of that table into an Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using BackEnd;
using LitJson;
using System.Text;
using System.Globalization;

/// <summary>
/// Singleton bridge to the game backend. Backend callbacks mostly just store a result and raise a
/// flag, and FixedUpdate later acts on that flag, so the follow-up work that touches other managers
/// runs inside the Unity update loop instead of inside the callback.
/// </summary>
public class BackEndManager : MonoBehaviour
{
    /// <summary>
    /// Filled by AsyncGoogleSignUp with the Play Games ID token just before the backend sign-up.
    /// The sign-up handler in FixedUpdate compares it with the GoogleToken key in ES2 to decide
    /// whether to replace the stored token. It stays empty on the custom and coroutine sign-up
    /// paths.
    /// </summary>
    string m_sGoogleToken = string.Empty;
    /// <summary>
    /// Collects the comma-separated ant codes during a load. LoadToSaveAntTier_02 empties it and
    /// adds codes 15 and up; LoadToSaveAntTier_01 then appends codes 0-14 and writes the combined
    /// string to SwipeContentCodeNum. Outside a load its value is left over from the last one.
    /// </summary>
    string m_sLoadAnt = string.Empty;

    #region Singleton
    private static BackEndManager m_Instance; // 싱글톤 인스턴스

    /// <summary>
    /// Get instance.
    /// </summary>
    /// <value>The instance.</value>
    public static BackEndManager Instance
    {
        get
        {
            // Created on first access if no instance exists yet. Awake then marks it
            // DontDestroyOnLoad, so the same instance and its stored inDates survive scene
            // changes.
            if (m_Instance == null)
            {
                var obj = new GameObject("BackEndManager");
                m_Instance = obj.AddComponent<BackEndManager>();
            }
            return m_Instance;
        }
    }
    #endregion

    /// <summary>
    /// Every server call goes through this handle, so Initialize must run before any other method
    /// here.
    /// </summary>
    public BackEnd.Backend m_backend;

    /// <summary>
    /// Raised by the receipt-validation callback when the check fails. FixedUpdate clears it and
    /// hands m_sValidateFailStatusCode to StoreManager.FailPurchase on the next tick.
    /// </summary>
    bool m_isValidateFail;
    /// <summary>
    /// Status code of the failed validation reply, read in the same FixedUpdate pass that consumes
    /// m_isValidateFail. A second failure before that pass replaces it.
    /// </summary>
    string m_sValidateFailStatusCode;
    /// <summary>
    /// Raised when the purchase log write answers. FixedUpdate then calls the StoreManager success
    /// method that matches the current purchase type; this flag is the only route from a validated
    /// receipt to its reward.
    /// </summary>
    bool m_isAsyncInsertLogForPurchase;

    /// <summary>
    /// Raised by the AsyncGetChart callback once m_bro holds the chart reply. FixedUpdate caches
    /// the chart and starts the version check from it.
    /// </summary>
    bool m_isGetChart;
    /// <summary>
    /// Raised by the AsyncGoogleSignUp callback. FixedUpdate reads m_bro to choose between success,
    /// a blocked account and a Play Games sign-out with a login failure.
    /// </summary>
    bool m_isSignUpSuccess;
    /// <summary>
    /// Raised by the AsyncGoolgeLogin callback. On failure, FixedUpdate falls back to a full Play
    /// Games re-init and sign-up.
    /// </summary>
    bool m_isLoginSuccess;
    /// <summary>
    /// Raised by AsyncRefreshForGoogleLogin. FixedUpdate stores the new token only if m_bro reports
    /// success.
    /// </summary>
    bool m_isRefreshLoginSuccess;
    /// <summary>
    /// Raised by AsyncCreateNickName and AsyncUpdateNickName once the backend answers. Both share
    /// this one flag, so FixedUpdate cannot tell which of the two finished.
    /// </summary>
    bool m_isNicknameSuccess;

    /// <summary>
    /// One shared result slot used by sign-up, login, chart and every load step. Only one of those
    /// flows may be in flight at a time, or a later callback overwrites the result an earlier flag
    /// still expects to read.
    /// </summary>
    BackendReturnObject m_bro_Save;

#region Indate
    /// <summary>
    /// Row keys of this player's row in each cloud table. An empty value makes the matching Save
    /// method Insert a new row, and a filled one makes it Update that row.
    /// </summary>
    string m_sCharacterIndate;
    string m_sTrainerIndate;
    string m_sAntIndate;
    string m_sProductIndate;
    string m_sSkillIndate;
    /// <summary>
    /// Ant data is split over two tables: tier 01 holds ant codes 0-14 and tier 02 holds codes
    /// 15-27. Each tier has its own row and inDate.
    /// </summary>
    string m_sAntTier_01_Indate;
    string m_sAntTier_02_Indate;
    string m_sTrainerField_01_Indate;
    string m_sTrainerField_02_Indate;
    string m_sQuestIndate;
    string m_sStageIndate;
    string m_sRemainTimeIndate;
    string m_sStoreIndate;
    string m_sStore_02_Indate;
    string m_sAntMineIndate;
    string m_sMercenaryIndate;
    string m_sAntTunnelIndate;
    string m_sAttendanceIndate;
    string m_sDayOfWeekDungeonIndate;
    string m_sAntSampleIndate;
    string m_sPetIndate;
    /// <summary>
    /// Row key of the ranking table, which is the last table in both the save chain and the load
    /// chain.
    /// </summary>
    string m_sRankIndate;

    /// <summary>
    /// Save-chain completion flags, one per table. The Save method sets its flag and CheckSave
    /// consumes it to start the next table.
    /// </summary>
    bool m_isChracterComplete;
    bool m_isTrainerComplete;
    bool m_isAntComplete;
    bool m_isProductComplete;
    bool m_isSkillComplete;
    bool m_isAntTier_01_Complete;
    bool m_isAntTier_02_Complete;
    bool m_isTrainerField_01_Complete;
    bool m_isTrainerField_02_Complete;
    bool m_isQuestComplete;
    bool m_isStageComplete;
    bool m_isRemainTimeComplete;
    bool m_isStoreComplete;
    bool m_isStore_02_Complete;
    bool m_isAntMineComplete;
    bool m_isMercenaryComplete;
    bool m_isAntTunnelComplete;
    bool m_isAttendanceComplete;
    bool m_isDayOfWeekDungeonComplete;
    bool m_isAntSampleComplete;
    bool m_isPetComplete;
    /// <summary>
    /// Flag for the last table. When CheckSave consumes it without a 401 or a failure, it requests
    /// server time instead of starting another table.
    /// </summary>
    bool m_isRankComplete;

    /// <summary>
    /// Sticky failure for one save run. Once set, every later step in the chain ends the run
    /// instead of saving. Only StartSave clears it.
    /// </summary>
    public bool m_isSaveFail;

    /// <summary>
    /// Raised when the server-time request for the load-button decision finishes. Every path of
    /// AsyncGetServerTimeForLoad raises it, including offline and exceptions.
    /// </summary>
    bool m_isGetServerTimeForLoad;
    /// <summary>
    /// Raised together with m_isGetServerTimeForLoad when no server time was obtained. FixedUpdate
    /// clears it and hides the load button.
    /// </summary>
    bool m_isFailGetServerTimeForLoad;

    /// <summary>
    /// Server time as a current-culture string. FixedUpdate parses it back to measure how long ago
    /// the last load was.
    /// </summary>
    string m_sGetServerTimeForLoad;
    
    /// <summary>
    /// Latest callback result, used by sign-up, login, token refresh, chart, the
    /// character-existence checks and every load step. Each consumer reads it in FixedUpdate or
    /// CheckLoad after the matching flag rises, so a second reply arriving first replaces it.
    /// </summary>
    BackendReturnObject m_bro;
    /// <summary>
    /// Parsed JSON of the reply being copied. Each LoadToSave method reassigns it, and the GetUUID
    /// rank-list callback also parses into it.
    /// </summary>
    JsonData m_jd_Load;

    /// <summary>
    /// Time string written to LastServerSaveTime when a save run ends with every table written.
    /// </summary>
    public string m_sLastSaveTime;
    /// <summary>
    /// Time string for the local save, filled by AsyncGetServerTimeForLocalSave and written to ES2
    /// by FixedUpdate.
    /// </summary>
    public string m_sLastLocalSaveTime;
    
    /// <summary>
    /// Raised when m_sLastLocalSaveTime holds a value ready to be written; FixedUpdate writes it
    /// once and clears the flag.
    /// </summary>
    bool m_isLastLocalSaveTime;
    /// <summary>
    /// Raised by CheckLoadData when the character table has no rows. CheckLoad then opens the
    /// no-data panel from the update loop.
    /// </summary>
    bool m_isNoDataForLoad;
    /// <summary>
    /// Raised by CheckLoadData when a character row exists. CheckLoad then starts the full load
    /// with StartLoad.
    /// </summary>
    bool m_isContainsForLoad;

    /// <summary>
    /// Load-chain completion flags, one per table. CheckLoad consumes each one, copies the row into
    /// local storage and starts the next table.
    /// </summary>
    bool m_isCharacterLoadComplete;
    bool m_isTrainerLoadComplete;
    bool m_isAntLoadComplete;
    bool m_isProductLoadComplete;
    bool m_isSkillLoadComplete;
    bool m_isAntTier_01_LoadComplete;
    bool m_isAntTier_02_LoadComplete;
    bool m_isTrainerField_01_LoadComplete;
    bool m_isQuest_LoadComplete;
    bool m_isStage_LoadComplete;
    bool m_isRemainTime_LoadComplete;
    bool m_isStoreLoadComplete;
    bool m_isStore_02_LoadComplete;
    bool m_isAntMineLoadComplete;
    bool m_isMercenaryLoadComplete;
    bool m_isAntTunnelLoadComplete;
    bool m_isAttendanceLoadComplete;
    bool m_isDayOfWeekDungeonLoadComplete;
    bool m_isAntSampleLoadComplete;
    bool m_isPetLoadComplete;
    bool m_isRankLoadComplete;

    /// <summary>
    /// Raised by CheckLoadNewUserData with the character query in m_bro. CheckLoad compares cloud
    /// and local play time to choose between loading at once and offering the load button.
    /// </summary>
    bool m_isCheckNewUserLoad;
    /// <summary>
    /// Raised by CheckLoadUserData. CheckLoad only checks whether any character row exists and does
    /// not compare play time.
    /// </summary>
    bool m_isCheckUserLoad;
    /// <summary>
    /// Raised by LoadUserData. CheckLoad starts a full load and marks it as a new-user load.
    /// </summary>
    bool m_isLoadUserData;

    /// <summary>
    /// Chooses how LoadToSaveRank ends a load: true stays on the login screen and records
    /// LastLoadTime, false reloads through the loading scene. LoadToSaveRank clears it once used.
    /// </summary>
    bool m_isNewUserLoad;

    /// <summary>
    /// Raised when the closing server-time request has produced m_sLastSaveTime, and also when the
    /// save ends offline at that step. CheckSave then finishes the run.
    /// </summary>
    bool m_isSuccessGetTime;

    /// <summary>
    /// Sticky failure for one load run. StartLoad clears it, any LoadToSave step can set it, and
    /// while it is set CheckLoad starts no further table.
    /// </summary>
    bool m_isLoadFail;
    /// <summary>
    /// Raised by any load-step callback whose FindList reply failed. CheckLoad turns it into
    /// m_isLoadFail and reports the failure to LoginManager.
    /// </summary>
    bool m_isLoadReplyFail;
#endregion

    /// <summary>
    /// Raised by GetMyRank replies. FixedUpdate acts on it only once m_dicMyRank also holds 7
    /// entries.
    /// </summary>
    bool m_isGetRank;
    /// <summary>
    /// Maps each rank table's title to its uuid, as read from the RankList reply. A title that
    /// appears twice makes Add throw inside that callback.
    /// </summary>
    Dictionary<string, string> m_dicRankUUID;
    /// <summary>
    /// Top-row JSON per rank title, only for boards whose RankOne reply had rows. Written from
    /// several callbacks, so every write takes a lock on the dictionary.
    /// </summary>
    public Dictionary<string, JsonData> m_dicRankJsonData;
    /// <summary>
    /// The player's own rank per title. A failed GetMyRank request stores 0, so 0 means "no rank"
    /// as well as any real zero the server might send.
    /// </summary>
    public Dictionary<string, int> m_dicMyRank;
    
    /// <summary>
    /// One flag per table name in GameManager.m_sIndateTabeName. Only the slot at
    /// m_nLoadIndateIndex is ever raised, because the inDate lookups run strictly one after
    /// another.
    /// </summary>
    bool[] m_isArrLoadIndate;
    /// <summary>
    /// Position in GameManager.m_sIndateTabeName of the inDate lookup that is in flight. It is also
    /// cast to GameManager.Indate to choose which inDate field the reply fills.
    /// </summary>
    int m_nLoadIndateIndex;

    /// <summary>
    /// Server time as a current-culture string, set by GetServerTime and AsyncGetServerTime.
    /// </summary>
    public string m_sServerTime;

    /// <summary>
    /// Raised when a save run ends, whether it succeeded or not; m_isSaveFail tells which.
    /// StartSave clears it at the start of each run.
    /// </summary>
    public bool m_isSaveComplete;
    /// <summary>
    /// CheckLoadData clears it and raises it only on the no-data path. LoadToSaveRank sets it false
    /// when a load ends.
    /// </summary>
    public bool m_isLoadComplete;

    /// <summary>
    /// Set when a server call answers 401. The save chain then logs in again and restarts from the
    /// beginning instead of failing.
    /// </summary>
    bool m_isRefreshTokenExpiration;

    /// <summary>
    /// Keeps this object across scene loads and creates the three rank dictionaries, so
    /// FixedUpdate's Count check never meets null before GetUUID runs.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        m_dicRankUUID = new Dictionary<string, string>();
        m_dicRankJsonData = new Dictionary<string, JsonData>();
        m_dicMyRank = new Dictionary<string, int>();
    }

    /// <summary>
    /// Polls every flag set by the async callbacks. The save chain, load chain and inDate chain
    /// each advance at most one step per flag check here.
    /// </summary>
    public void FixedUpdate()
    {
        //뒤끝
        CheckSave();
        CheckLoad();
        // CheckLoadIndate runs after CheckSave in the same tick. A SaveCharacter it starts offline
        // raises its flag at once, and CheckSave picks that flag up on the next tick.
        CheckLoadIndate();

        #region LocalSave
        // Writes the local save time only after the async server-time request has filled
        // m_sLastLocalSaveTime.
        if(m_isLastLocalSaveTime)
        {
            m_isLastLocalSaveTime = false;
            // Written under LastSaveTime. SaveCharacter later uploads this same key as the
            // SaveTime column, and a load writes it back.
            ES2.Save(m_sLastLocalSaveTime, "LastSaveTime");
        }
        #endregion

        #region Purchase
        // Raised by the InsertLog callback regardless of its result. After a successful receipt
        // validation, the purchase reward is therefore granted even if the purchase log write
        // itself failed.
        if(m_isAsyncInsertLogForPurchase)
        {
            m_isAsyncInsertLogForPurchase = false;
            // Chooses the reward method by the store's current purchase type. A type other than
            // these two grants nothing here, although the flag is still consumed.
            switch (StoreManager.Instance.m_ePurchaseType)
            {
                case StoreManager.ePurchaseType.E_NORMAL:
                    StoreManager.Instance.SuccessPurchase();
                    break;
                case StoreManager.ePurchaseType.E_CUSTOM:
                    StoreManager.Instance.SuccessPurchaseCustom();
                    break;
            }
        }
        #endregion

        #region Login
        if (m_isSignUpSuccess)
        {
            // Cleared first, so each sign-up reply is handled exactly once even if the branches
            // below call back into this class.
            m_isSignUpSuccess = false;

            // Sign-up through the async Google path has finished; m_bro holds its result.
            if (m_bro.IsSuccess())
            {
                // Records the Google login outcome in ES2 under googleLogin; the failure branch
                // below writes false to the same key.
                ES2.Save(true, "googleLogin");
                Debug.Log("Async SignUp Success");

                // Any exception from reading or writing the token is swallowed, so the token step
                // can never stop the backend token save and nickname request that follow.
                try
                {
                    string sSaveToken = CustomUtile.ES2_Load<string>("GoogleToken", string.Empty);
                    // The stored token is replaced, and the inDates reset, only when an earlier
                    // token exists and differs from the new one. On a first sign-up, when no token
                    // is stored yet, nothing is written here.
                    if (!string.IsNullOrEmpty(sSaveToken) && !sSaveToken.Equals(m_sGoogleToken))
                    {
                        ES2.Save(m_sGoogleToken, "GoogleToken");
                        ResetIndate();
                    }
                }
                catch
                {}
                
                // The backend token is saved before the nickname request so that request is sent
                // as the newly signed-up user.
                m_backend.BMember.SaveToken(m_bro);
                AsyncCreateNickName();
            }
            else
            {
                // Failure path: googleLogin is cleared before the blocked-account or login-failure
                // report.
                ES2.Save(false, "googleLogin");
                Debug.LogError("SignUp Fail");
                // A 403 status is treated as a blocked account. Any other failure signs out of
                // Play Games and reports a plain login failure.
                if(m_bro.GetStatusCode().Equals("403"))
                {
                    LoginManager.Instance.UserBlock();
                }
                else
                {
                    PlayGamesPlatform.Instance.SignOut();
                    LoginManager.Instance.LoginFail();
                }
            }
        }
        if (m_isLoginSuccess)
        {
            m_isLoginSuccess = false;

            // Async login has finished. On success, the chart is fetched next, and the version
            // check then runs from the chart step.
            if (m_bro.IsSuccess())
            {
                ES2.Save(true, "googleLogin");
                Debug.Log("Async Login Success");
                AsyncGetChart();
            }
            else
            {
                ES2.Save(false, "googleLogin");
                Debug.LogError("GoogleLogin Fail");
                Debug.Log(m_bro.GetMessage());
                if (m_bro.GetStatusCode().Equals("403"))
                {
                    LoginManager.Instance.UserBlock();
                }
                else
                {
                    PlayGamesPlatform.Instance.SignOut();
                    // A failed backend login falls back to a full Play Games re-init and sign-up.
                    GoogleSignUpInit();
                    GoogleSignUp();
                }
            }
        }
        if(m_isRefreshLoginSuccess)
        {
            m_isRefreshLoginSuccess = false;

            // Token refresh result. Only a success is acted on, by storing the new token; a
            // failure leaves the old state as is.
            if (m_bro.IsSuccess())
            {
                m_backend.BMember.SaveToken(m_bro);
            }
        }
        #endregion

        #region Nickname
        // A nickname result of any kind continues to chart loading. The nickname callback raises
        // this flag without checking for success.
        if (m_isNicknameSuccess)
        {
            Debug.Log("Nickname Set Success");
            m_isNicknameSuccess = false;
            AsyncGetChart();
        }
        #endregion

        #region Chart
        if (m_isGetChart)
        {
            Debug.Log("GetChart Success");
            m_isGetChart = false;
            // The chart is cached before the version check, so anything that runs after the check
            // can read it.
            m_backend.Chart.SaveChart(m_bro);
            LoginManager.Instance.CheckVersion();
        }
        #endregion

        #region Rank
        // Waits until at least 7 personal ranks have arrived. Each GetMyRank callback adds exactly
        // one entry, success or not, so a rank table that comes back empty in GetRankOne never
        // adds one.
        if(m_isGetRank && m_dicMyRank.Count >= 7)
        {
            // Cleared before SetRank, so the ranking UI is filled once per GetUUID run. A later
            // GetUUID call starts from new dictionaries and can raise it again.
            m_isGetRank = false;
            GameOption.Instance.SetRank();
        }
        #endregion

        #region Purchase
        if (m_isValidateFail)
        {
            // Cleared first. If a second validation fails before this tick, only its status code
            // reaches FailPurchase, because both replies share the one status field.
            m_isValidateFail = false;
            StoreManager.Instance.FailPurchase(m_sValidateFailStatusCode);
        }
        #endregion

        #region Load
        if (m_isGetServerTimeForLoad)
        {
            // Decides whether the login screen offers the cloud load button. A failed server-time
            // request always hides it.
            m_isGetServerTimeForLoad = false;
            if (m_isFailGetServerTimeForLoad)
            {
                m_isFailGetServerTimeForLoad = false;
                // The same call is used when the cloud has no character row at all, so the player
                // sees no difference between the two cases.
                LoginManager.Instance.ReadyGameWithoutLoadButton();
            }
            else
            {
                // LastLoadTime is written only by LoadToSaveRank at the end of a new-user load, as
                // a current-culture string of server or device time.
                string sLastLoadTime = CustomUtile.ES2_Load<string>("LastLoadTime", string.Empty);

                // With no local load recorded yet, the load button is always offered.
                if (string.IsNullOrEmpty(sLastLoadTime))
                {
                    LoginManager.Instance.ReadyGameWithLoadButton();
                }
                else
                {
                    // The button appears only if the last load was at least 300 s (5 min) ago by
                    // server time. Example: last load 12:00:00 and server time 12:04:59 give 299
                    // s, so no button; 12:05:00 gives exactly 300 s, so it shows. Both strings go
                    // through DateTime.Parse, so they must use the same culture format as the
                    // ToString calls that wrote them.
                    DateTime dtSave = DateTime.Parse(sLastLoadTime);
                    TimeSpan span = DateTime.Parse(m_sGetServerTimeForLoad) - dtSave;
                    double nDiffTime = span.TotalSeconds;

                    if (nDiffTime >= 300)
                    {
                        LoginManager.Instance.ReadyGameWithLoadButton();
                    }
                    else
                    {
                        LoginManager.Instance.ReadyGameWithoutLoadButton();
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Replaces m_backend on each call; no other method in this class creates the handle. Passes
    /// the client app ID, signature key and hash key strings, with false as the last argument.
    /// </summary>
    public void Initialize()
    {
        m_backend = Backend.Initialize("BACKEND_CLIENT_APP_ID", "BACKEND_SIGNATURE_KEY", "BACKEND_HASH_KEY", false);
    }

    //공지사항을 받아오는 함수
    public JsonData GetNoticeJsonData()
    {
        // Synchronous call that blocks the calling frame until the server answers.
        BackEnd.BackendReturnObject BRO = m_backend.Notice.NoticeList();
        // The raw return value is parsed without checking IsSuccess, so the caller receives
        // whatever JSON the reply carried, and the frame waits for the request.
        JsonData json = JsonMapper.ToObject(BRO.GetReturnValue());
        return json;
    }


    //이벤트를 받아오는 함수
    public JsonData GetEventJsonData()
    {
        // Same pattern as the notice list: a blocking request whose return value is parsed without
        // a success check.
        BackEnd.BackendReturnObject BRO = m_backend.Event.EventList();
        JsonData json = JsonMapper.ToObject(BRO.GetReturnValue());
        return json;
    }
    
    //서버 시간을 받아오는 함수
    public void GetServerTime()
    {
        // Blocking request. Unlike GetReturnServerTime, it has no success check, no offline check
        // and no device-clock fallback.
        BackEnd.BackendReturnObject BRO = m_backend.Utils.ServerTime();
        JsonData json = JsonMapper.ToObject(BRO.GetReturnValue());
        // The server's utcTime value is turned into a string in the device's current-culture
        // format. Code that parses it back depends on the same culture.
        m_sServerTime = DateTime.Parse(json["utcTime"].ToString()).ToString();
    }

    public string GetReturnServerTime()
    {
        // Without network, the device's local clock is returned instead of server time. Callers
        // cannot tell which of the two they got.
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {

            return DateTime.Now.ToString();
        }

        // Synchronous request. Any failure or exception also falls back to the device's local
        // clock.
        try
        {
            BackendReturnObject BRO = m_backend.Utils.ServerTime();
            if (BRO.IsSuccess())
            {
                JsonData json = JsonMapper.ToObject(BRO.GetReturnValue());
                // utcTime is parsed and formatted again with the current culture, so the string
                // returned is in the device's date format, not the server's original text.
                DateTime dtSaveTime = DateTime.Parse(json["utcTime"].ToString());

                return dtSaveTime.ToString();
            }
            else
            {
                return DateTime.Now.ToString();
            }
        }
        catch
        {
            return DateTime.Now.ToString();
        }
    }

    /// <summary>
    /// Always sets the flag, with server time on success and device time otherwise, so FixedUpdate
    /// always writes LastSaveTime once per call.
    /// </summary>
    public void AsyncGetServerTimeForLocalSave()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_sLastLocalSaveTime = DateTime.Now.ToString();
            m_isLastLocalSaveTime = true;
            return;
        }

        // The callback only fills the field and raises the flag. The ES2 write happens later in
        // FixedUpdate, on the Unity update loop.
        m_backend.Utils.ServerTime((callback) =>
        {
            if (callback.IsSuccess())
            {
                JsonData json = JsonMapper.ToObject(callback.GetReturnValue());
                m_sLastLocalSaveTime = DateTime.Parse(json["utcTime"].ToString()).ToString();

                m_isLastLocalSaveTime = true;
            }
            else
            {
                m_sLastLocalSaveTime = DateTime.Now.ToString();
                m_isLastLocalSaveTime = true;
            }
        });
    }

    /// <summary>
    /// Last link of the save chain. CheckSave calls it after the ranking table's flag, and the run
    /// then ends through m_isSuccessGetTime.
    /// </summary>
    void AsyncGetServerTimeForSave()
    {
        // Offline counts as a save failure, but m_isSuccessGetTime is still raised so CheckSave
        // ends the run and sets m_isSaveComplete.
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isSuccessGetTime = true;
            return;
        }

        try
        {
            m_backend.Utils.ServerTime((callback) =>
            {
                if (callback.IsSuccess())
                {
                    JsonData json = JsonMapper.ToObject(callback.GetReturnValue());
                    m_sLastSaveTime = DateTime.Parse(json["utcTime"].ToString()).ToString();
                }
                else
                {
                    // A failed server-time reply does not fail the save; device time is stored
                    // instead.
                    m_sLastSaveTime = DateTime.Now.ToString();
                }

                // Raised on both branches, so the run always finishes once the reply arrives, and
                // a failed time reply still counts as a finished save.
                m_isSuccessGetTime = true;
            });

        }
        catch (Exception ex)
        {
            Debug.Log("Exceoption : " + ex.Message);
            m_sLastSaveTime = DateTime.Now.ToString();
            m_isSuccessGetTime = true;
        }
    }

    /// <summary>
    /// Every path ends by raising m_isGetServerTimeForLoad, so the login screen is never left
    /// waiting. The fail flag is raised first, so FixedUpdate sees both together.
    /// </summary>
    void AsyncGetServerTimeForLoad()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isFailGetServerTimeForLoad = true;
            m_isGetServerTimeForLoad = true;
            return;
        }

        try
        {
            m_backend.Utils.ServerTime((callback) =>
            {
                if (callback.IsSuccess())
                {
                    JsonData json = JsonMapper.ToObject(callback.GetReturnValue());
                    m_sGetServerTimeForLoad = DateTime.Parse(json["utcTime"].ToString()).ToString();
                }
                else
                {
                    m_isFailGetServerTimeForLoad = true;
                }

                m_isGetServerTimeForLoad = true;
            });
        }
        catch(Exception)
        {
            m_isFailGetServerTimeForLoad = true;
            m_isGetServerTimeForLoad = true;
        }
    }

    /// <summary>
    /// Fire-and-forget refresh of m_sServerTime. No flag is raised, so callers cannot tell when the
    /// new value has arrived.
    /// </summary>
    public void AsyncGetServerTime()
    {
        m_backend.Utils.ServerTime((callback) =>
        {
            // Parsed without a success check or fallback, unlike the other server-time methods
            // here.
            JsonData json = JsonMapper.ToObject(callback.GetReturnValue());
            m_sServerTime = DateTime.Parse(json["utcTime"].ToString()).ToString();
            Debug.Log("ServerTime : " + m_sServerTime);
        });
    }

    /*비동기 IsValidateGooglePurchase */
    public void IsValidateGooglePurchase(string _sReceipt, string _sLogType)
    {
        // Receipt check. Both outcomes are logged with name, product ID and transaction ID.
        // Success goes on to write the purchase log, which then grants the item through the
        // FixedUpdate purchase flag. Failure reports the status code to the store.
        m_backend.Receipt.IsValidateGooglePurchase(_sReceipt, "receiptDescription", (callback) => 
        {
            if (callback.IsSuccess())
            {
                Debug.Log("Success IsValidateGooglePurchase");

                Param param = new Param();
                param.Add("Google Name", Trainer.Instance.m_sName);
                // Reads the store's current item code and transaction ID when the callback runs,
                // not when the check was started, so a second purchase started meanwhile would be
                // logged with its own values.
                param.Add("Purchase Product ID", (string)StoreManager.Instance.m_sItemCode);
                param.Add("TransactionID", (string)StoreManager.Instance.m_sTransactionID);

                AsyncGetServerTimeForPurchase(_sLogType, param);
            }
            else
            {
                Debug.Log("Fail IsValidateGooglePurchase");
                Param param = new Param();
                param.Add("Google Name", Trainer.Instance.m_sName);
                param.Add("Purchase Product ID", (string)StoreManager.Instance.m_sItemCode);
                param.Add("TransactionID", (string)StoreManager.Instance.m_sTransactionID);

                // The failure log is written asynchronously, while the store is told about the
                // failure on the next FixedUpdate through the flags below.
                AsyncGetServerTimeForValidateFail(param);
                m_isValidateFail = true;
                m_sValidateFailStatusCode = callback.GetStatusCode();
            }
        });
    }
    //IsValidateGooglePurchase 에서 호출
    public void AsyncGetServerTimeForPurchase(string _sLogType, Param _param)
    {
        // The Param from the caller gets Time added and is then passed to
        // AsyncInsertLogForPurchase, whose reply raises the purchase flag FixedUpdate grants from.
        // A public caller can use it to log a purchase directly.
        m_backend.Utils.ServerTime((callback) =>
        {
            JsonData json = JsonMapper.ToObject(callback.GetReturnValue());
            // Time is added to the Param only after the server answers, so every purchase log
            // carries server time.
            _param.Add("Time", DateTime.Parse(json["utcTime"].ToString()).ToString());
            AsyncInsertLogForPurchase(_sLogType, _param);
        });
    }

    /// <summary>
    /// Mirrors the purchase path for a failed validation. The log goes out under
    /// Fail_Validate_Android through AsyncInsertLog, and nothing waits on its result.
    /// </summary>
    void AsyncGetServerTimeForValidateFail(Param param)
    {
        m_backend.Utils.ServerTime((callback) =>
        {
            JsonData json = JsonMapper.ToObject(callback.GetReturnValue());
            param.Add("Time", DateTime.Parse(json["utcTime"].ToString()).ToString());
            AsyncInsertLog("Fail_Validate_Android", param);
        });
    }

    /// <summary>
    /// Logs that a purchased item was handed out. The server time is formatted with the current
    /// culture and passed on as the Provide Time value.
    /// </summary>
    public void AsyncGetServerTimeForPurchaseProivde(string _sItemCode, string _sTranscationID)
    {
        m_backend.Utils.ServerTime((callback) =>
        {
            JsonData json = JsonMapper.ToObject(callback.GetReturnValue());
            AsyncInsertLogForPurchaseProvide(_sItemCode, _sTranscationID, DateTime.Parse(json["utcTime"].ToString()).ToString());
        });
    }

    /// <summary>
    /// Builds its own Param with the key names exactly as written here and sends it under
    /// PurchaseProvide_Android. Changing these keys changes what the log table stores.
    /// </summary>
    public void AsyncInsertLogForPurchaseProvide(string _sItemCode, string _transcationID, string Time)
    {
        Param param = new Param();
        param.Add("Google Name", Trainer.Instance.m_sName);
        param.Add("Purchase Item", _sItemCode);
        param.Add("TrasactionID", _transcationID);
        param.Add("Provide Time", Time);

        // The callback logs success without looking at the reply.
        m_backend.GameInfo.InsertLog("PurchaseProvide_Android", param, (callback) =>
        {
            Debug.Log("Success InsertLog For PurchaseProvide");
        });
    }

    /*비동기 로그 쌓기*/
    public void AsyncInsertLogForPurchase(string _sLogType, Param _param)
    {
        m_backend.GameInfo.InsertLog(_sLogType, _param, (callback) =>
        {
            Debug.Log("Success Insert Log");
            // The flag is raised without checking the reply. This flag is the only path from a
            // validated purchase to SuccessPurchase or SuccessPurchaseCustom.
            m_isAsyncInsertLogForPurchase = true;
        });
    }

    /// <summary>
    /// Writes the reported chat sender and message as a ChatReport log row.
    /// </summary>
    public void AsyncInsertLogForChatReport(string _sSender, string _sMsg)
    {
        Param param = new Param();
        param.Add("Sender", _sSender);
        param.Add("Message", _sMsg);

        // Fire-and-forget; the result is ignored.
        m_backend.GameInfo.InsertLog("ChatReport", param, (callback) => {});
    }

    /// <summary>
    /// Adds server time to the Param, then writes the log. The log is written only after the time
    /// request returns.
    /// </summary>
    public void InsertLog(string logType, Param param)
    {
        m_backend.Utils.ServerTime((callback) =>
        {
            JsonData json = JsonMapper.ToObject(callback.GetReturnValue());
            param.Add("Time", DateTime.Parse(json["utcTime"].ToString()).ToString());
            AsyncInsertLog(logType, param);
        });
    }

    /// <summary>
    /// Used by InsertLog, the validation-failure log and the coupon log. Exceptions from starting
    /// the request are caught and only printed.
    /// </summary>
    public void AsyncInsertLog(string logType, Param param)
    {
        // Offline log writes are dropped rather than queued.
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            return;
        }

        try
        {
            m_backend.GameInfo.InsertLog(logType, param, (callback) =>
            {
                Debug.Log("Success Insert Log");
            });
        }
        catch(Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    /// <summary>
    /// The whole coupon flow runs on the caller's frame, including a blocking redeem request. Every
    /// outcome is reported through GameOption's SuccessCoupon or FailCoupon.
    /// </summary>
    public void Coupon(string _sCouponCode)
    {
        // Checked against the coupon list cached in PlayerPrefs first, so an unknown code never
        // reaches the server. The cached JSON must contain rows[i].CouponNumber.S, or the lookup
        // throws.
        JsonData jd = JsonMapper.ToObject(PlayerPrefs.GetString("SingleCoupon"));
        bool isExist = false;
        // Linear scan of the cached rows. It stops at the first exact, case-sensitive match, and
        // an empty row list rejects every code.
        for(int i = 0; i < jd["rows"].Count; i++)
        {
            if(jd["rows"][i]["CouponNumber"]["S"].ToString().Equals(_sCouponCode))
            {
                isExist = true;
                break;
            }
        }

        if(!isExist)
        {
            GameOption.Instance.FailCoupon("존재하지 않는 쿠폰입니다.");
            return;
        }

        // Synchronous redeem call.
        BackendReturnObject BRO = m_backend.Coupon.CouponUse(_sCouponCode);

        if(BRO.IsSuccess())
        {
            // Success is reported before the UseCoupon log is sent. The log goes through
            // AsyncInsertLog, which drops it when offline.
            GameOption.Instance.SuccessCoupon(_sCouponCode);
            
            Param param = new Param();
            param.Add("Name", Trainer.Instance.m_sName);
            param.Add("CouponCode", _sCouponCode);
            AsyncInsertLog("UseCoupon", param);
        }
        else
        {
            Debug.Log("coupon error : " + BRO.GetStatusCode());
            // 404 is reported as "coupon does not exist" and 409 as "already used"; every other
            // status becomes a generic invalid-coupon message.
            if(BRO.GetStatusCode().Equals("404"))
            {
                GameOption.Instance.FailCoupon("존재하지 않는 쿠폰입니다.");
            }
            else if(BRO.GetStatusCode().Equals("409"))
            {
                GameOption.Instance.FailCoupon("이미 사용한 쿠폰입니다.");
            }
            else
            {
                GameOption.Instance.FailCoupon("올바르지 않은 쿠폰입니다.");
            }
        }
    }

    /*구글 초기화*/
    public void GoogleSignUpInit()
    {
        // Sign-up configuration requests an ID token, which the backend SignUp needs. The login
        // configuration below does not request one, so GetIdToken is usable only after this init.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                                        .RequestServerAuthCode(false)
                                        .RequestIdToken()
                                        .EnableSavedGames()
                                        .Build();

        // InitializeInstance followed by Activate makes Play Games the Social platform. The
        // Social.localUser calls and PlayGamesLocalUser casts in this class depend on that.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Common next step after every successful login or sign-up. The reply is stored in m_bro and
    /// handled by FixedUpdate, which caches the chart and starts the version check.
    /// </summary>
    public void AsyncGetChart()
    {
        m_backend.Chart.GetChartAndSave((callback) => 
        {
            m_bro = callback;
            m_isGetChart = true;
        });
    }

    /// <summary>
    /// Set up before GoogleLogin. Unlike GoogleSignUpInit it leaves out RequestIdToken and
    /// RequestServerAuthCode and only enables saved games.
    /// </summary>
    public void GoogleLoginInit()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                                        .EnableSavedGames()
                                        .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    public void CustomSignUp(string _sID, string _sPW)
    {
        // Sign-up is tried first. If it fails for any reason, for example because the ID already
        // exists, the same credentials are tried as a login.
        BackendReturnObject BRO = m_backend.BMember.CustomSignUp(_sID, _sPW, string.Empty);

        if (BRO.IsSuccess())
        {
            Debug.Log("SignUp Success");
            // customLogin records the outcome for the custom path, as googleLogin does for the
            // Google paths. Both the sign-up and the login fallback write true on success.
            ES2.Save(true, "customLogin");
            AsyncGetChart();
        }
        else
        {
            BRO = m_backend.BMember.CustomLogin(_sID, _sPW);
            if (BRO.IsSuccess())
            {
                Debug.Log("SignUp Success");
                ES2.Save(true, "customLogin");
                AsyncGetChart();
            }
            else
            {
                ES2.Save(false, "customLogin");
                Debug.LogError("SignUp Fail");
                Debug.Log("StatusCode : " + BRO.GetStatusCode());

                // 403 means a blocked account, as in the Google flows.
                if (BRO.GetStatusCode().Equals("403"))
                {
                    LoginManager.Instance.UserBlock();
                }
                else
                {
                    LoginManager.Instance.LoginFail();
                }
            }
        }
    }

    //디바이스로 서버에 로그인하는 함수
    public void CustomLogin(string _sID, string _sPW)
    {
        // Synchronous login. On success, the chart is fetched next.
        BackendReturnObject BRO = m_backend.BMember.CustomLogin(_sID, _sPW);

        if (BRO.IsSuccess())
        {
            ES2.Save(true, "customLogin");
            Debug.Log("Login Success");
            AsyncGetChart();
        }
        else
        {
            ES2.Save(false, "customLogin");
            Debug.LogError("Login Fail");
            Debug.LogError(m_bro);
            Debug.Log("StatusCode : " + BRO.GetStatusCode());
            if (BRO.GetStatusCode().Equals("403"))
            {
                LoginManager.Instance.UserBlock();
            }
            else
            {
                LoginManager.Instance.LoginFail();
            }
        }
    }

    public void GoogleSignUp()
    {
        // On authentication failure it signs out and calls itself again, with no retry limit.
        Social.localUser.Authenticate((success) =>
        {
            if (success)
            {
                // The ID token can arrive after authentication reports success, so it is polled
                // for in a coroutine.
                StartCoroutine(Co_CheckGoogleIdToken());
            }
            else
            {
                ES2.Save(false, "googleLogin");
                Debug.LogError("GoogleSignUp Fail");
                PlayGamesPlatform.Instance.SignOut();
                GoogleSignUp();
            }
        });
    }

    /// <summary>
    /// Authenticates with Play Games first; the backend login, the nickname update and the fallback
    /// to sign-up all run inside that callback. The backend login here is blocking.
    /// </summary>
    public void GoogleLogin()
    {
        Social.localUser.Authenticate((success) =>
        {
            if (success)
            {
                // Synchronous backend login run inside the authenticate callback. On success, the
                // nickname is updated to the current Play Games user name.
                BackendReturnObject bro = m_backend.BMember.Login();
                if (bro.IsSuccess())
                {
                    ES2.Save(true, "googleLogin");
                    Debug.Log("Login Success");
                    AsyncUpdateNickName();
                }
                else
                {
                    ES2.Save(false, "googleLogin");
                    Debug.LogError("GoogleLogin Fail");
                    Debug.Log(bro.GetMessage());

                    if (bro.GetStatusCode().Equals("403"))
                    {
                        LoginManager.Instance.UserBlock();
                    }
                    else
                    {
                        PlayGamesPlatform.Instance.SignOut();
                        LoginManager.Instance.LoginFail();
                    }
                }
            }
            else
            {
                // If Play Games authentication fails, the user is switched to the sign-up
                // configuration and the async sign-up path.
                ES2.Save(false, "googleLogin");
                Debug.LogError("GoogleLogin Fail");
                PlayGamesPlatform.Instance.SignOut();
                GoogleSignUpInit();
                AsyncGoogleSignUp();
            }
        });
    }

    public void AsyncGoogleSignUp()
    {
        // Like GoogleSignUp, this retries by calling itself after a failed authenticate, with no
        // limit.
        Social.localUser.Authenticate((success) =>
        {
            if (success)
            {
                // Kept in a field so the sign-up result handler in FixedUpdate can compare it with
                // the stored token.
                m_sGoogleToken = PlayGamesPlatform.Instance.GetIdToken();

                // The reply is handled in FixedUpdate through m_isSignUpSuccess, which reads it
                // from m_bro.
                m_backend.BMember.SignUp(m_sGoogleToken, BackEnd.FederationType.Google, string.Empty, (callback) =>
                {
                    m_isSignUpSuccess = true;
                    m_bro = callback;
                });
            }
            else
            {
                ES2.Save(false, "googleLogin");
                Debug.LogError("GoogleSignUp Fail");
                PlayGamesPlatform.Instance.SignOut();
                AsyncGoogleSignUp();
            }
        });
    }

    /// <summary>
    /// Only performs the backend login; it assumes Play Games authentication has already happened.
    /// </summary>
    public void AsyncGoolgeLogin()
    {
        Debug.Log("Authenticate Success");
        // The result is handled in FixedUpdate under m_isLoginSuccess.
        m_backend.BMember.Login((callback) =>
        {
            m_isLoginSuccess = true;
            m_bro = callback;
        });
    }
    // 액세스토큰 만료 -> 갱신
    public void AsyncRefreshForGoogleLogin()
    {
        // Re-logs in to get a new access token. Only a success is saved, in FixedUpdate.
        m_backend.BMember.Login((callback) => {
            m_bro = callback;
            m_isRefreshLoginSuccess = true;
        });
    }

    /*비동기 닉네임 설정*/
    void AsyncCreateNickName()
    {
        // The cast assumes the Play Games platform is active. Under any other Social platform it
        // throws.
        m_backend.BMember.CreateNickname(true, ((PlayGamesLocalUser)Social.localUser).userName, (callback) =>
        {
            m_isNicknameSuccess = true;
        });
    }
    /// <summary>
    /// Same flag as AsyncCreateNickName, so FixedUpdate continues to chart loading without knowing
    /// whether a create or an update finished.
    /// </summary>
    void AsyncUpdateNickName()
    {
        m_backend.BMember.UpdateNickname(true, ((PlayGamesLocalUser)Social.localUser).userName, (callback) =>
        {
            m_isNicknameSuccess = true;
        });
    }

    string GetGoogleToken()
    {
        // Returns null when not authenticated. Co_CheckGoogleIdToken treats null or empty as "keep
        // polling".
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            string token = PlayGamesPlatform.Instance.GetIdToken();
            return token;
        }
        else
        {
            Debug.Log("접속되어있지 않습니다. PlayGamesPlatform.Instance.localUser.authenticated :  fail");
            return null;
        }
    }

    public void GetUUID()
    {
        // For every rank table, the top rows are fetched, and the player's own rank is fetched
        // only when that table has rows. Each game scene calls this again, so it starts from empty
        // dictionaries.
        m_dicRankUUID = new Dictionary<string, string>();
        m_dicRankJsonData = new Dictionary<string, JsonData>();
        m_dicMyRank = new Dictionary<string, int>();
        m_backend.Rank.RankList((callback) => {
            // Parses into m_jd_Load, the same field the load chain uses for its replies.
            m_jd_Load = JsonMapper.ToObject(callback.GetReturnValue());
            for (int i = 0; i < m_jd_Load["rows"].Count; i++)
            {
                // Dictionary.Add throws on a repeated title, which stops this loop for the
                // remaining rows inside the callback.
                m_dicRankUUID.Add(m_jd_Load["rows"][i]["title"]["S"].ToString(), m_jd_Load["rows"][i]["uuid"]["S"].ToString());
                GetRankOne(m_jd_Load["rows"][i]["title"]["S"].ToString(), m_jd_Load["rows"][i]["uuid"]["S"].ToString());
            }
        });
    }    
    
    void GetRankOne(string _sTitile, string _sUuid)
    {
        m_backend.Rank.RankOne(_sUuid, (callback) => {
            JsonData jd = JsonMapper.ToObject(callback.GetReturnValue());

            // A board with no rows gets no entry in either dictionary, and no GetMyRank request is
            // made for it.
            if(jd["rows"].Count > 0)
            {
                // The seven boards answer on worker threads at once.
                lock (m_dicRankJsonData)
                {
                    m_dicRankJsonData.Add(_sTitile, jd);
                }
                GetMyRank(_sTitile, _sUuid);
            }
        });
    }

    void GetMyRank(string _sTitle, string  _sUuid)
    {
        // The flag is raised before the entry is added, but FixedUpdate also requires 7 entries,
        // so it does not act early.
        m_backend.Rank.GetMyRank(_sUuid, 0, (callback)=> {
            m_isGetRank = true;
            if (callback.IsSuccess())
            {
                // Takes the rank from the first returned row. A failed request records rank 0.
                int nMyRank = int.Parse(JsonMapper.ToObject(callback.GetReturnValue())["rows"][0]["rank"]["N"].ToString());
                lock (m_dicMyRank)
                {
                    m_dicMyRank.Add(_sTitle, nMyRank);
                }
            }
            else
            {
                lock (m_dicMyRank)
                {
                    m_dicMyRank.Add(_sTitle, 0);
                }
            }
        });
    }

    #region Save
    /// <summary>
    /// Synchronous re-login after a 401. On success, the whole save chain restarts from the inDate
    /// lookup, so tables already written are written again with fresh values.
    /// </summary>
    void RetryLoginForSave()
    {
        try
        {
            // Blocking call, made from FixedUpdate through CheckSave or CheckLoadIndate after a
            // reply answered 401.
            BackendReturnObject bro = m_backend.BMember.Login();
            if(bro.IsSuccess())
            {
                // StartSave clears m_isRefreshTokenExpiration and m_isSaveFail, so the restarted
                // run begins clean and looks up every inDate again.
                StartSave();
            }
            else
            {
                m_isSaveFail = true;
                // Both flags are set, so the run ends the same way as any other failed save and
                // callers polling m_isSaveComplete stop waiting.
                m_isSaveComplete = true;
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isSaveComplete = true;
        }
    }

    /// <summary>
    /// Save chain. The order is character, trainer, ant, product, skill, antTier_01, antTier_02,
    /// trainerField_01, quest, stage, remainTime, store, store_02, antMine, mercenary, antTunnel,
    /// attendance, dayOfWeekDungeon, antSample, pet, ranking, then server time. Each step starts
    /// the next only if no failure was flagged, so a failed table stops the run and the tables
    /// after it keep their old cloud values.
    /// </summary>
    public void CheckSave()
    {
        // Unlike the steps below, this first step does not check for 401, so a token expiry during
        // the character save is not retried until the trainer step.
        if (m_isChracterComplete)
        {
            m_isChracterComplete = false;
            if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                // Table 2 of 21 starts only after table 1's callback has returned, so only one
                // table write is ever in flight.
                SaveTrainer();
            }
        }

        if (m_isTrainerComplete)
        {
            m_isTrainerComplete = false;
            if(m_isRefreshTokenExpiration)
            {
                // The 401 check comes before the failure check, so an expired token restarts the
                // run even if a failure was flagged earlier in the same run.
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                // m_isSaveComplete tells callers that the chain has stopped. m_isSaveFail, still
                // set, tells them it stopped early.
                m_isSaveComplete = true;
            }
            else
            {
                // Table 3. If it fails, the character and trainer rows already hold the new values
                // while the other 18 tables keep their older cloud values.
                SaveAnt();
            }
        }

        if (m_isAntComplete)
        {
            m_isAntComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SaveProduct();
            }
        }

        if(m_isProductComplete)
        {
            m_isProductComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SaveSkill();
            }
        }

        if(m_isSkillComplete)
        {
            m_isSkillComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                // The save writes tier 01 before tier 02, while the load chain reads tier 02
                // first. The save order has no such dependency, because each tier builds its own
                // strings.
                SaveAntTier_01();
            }
        }

        if(m_isAntTier_01_Complete)
        {
            m_isAntTier_01_Complete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SaveAntTier_02();
            }
        }

        if(m_isAntTier_02_Complete)
        {
            m_isAntTier_02_Complete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SaveTrainerField_01();
            }
        }

        if(m_isTrainerField_01_Complete)
        {
            m_isTrainerField_01_Complete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                // Quest list lengths depend on QuestManager's charts being loaded by now. A null
                // chart throws inside SaveQuest, and its catch fails the run.
                SaveQuest();
            }
        }

        if(m_isQuestComplete)
        {
            m_isQuestComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SaveStage();
            }
        }

        if(m_isStageComplete)
        {
            m_isStageComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SaveRemainTime();
            }
        }

        if(m_isRemainTimeComplete)
        {
            m_isRemainTimeComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SaveStore();
            }
        }

        if(m_isStoreComplete)
        {
            m_isStoreComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                // store_02 is a separate row with its own inDate. It is also the first table the
                // load chain accepts as missing.
                SaveStore_02();
            }
        }

        if(m_isStore_02_Complete)
        {
            m_isStore_02_Complete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SaveAntMine();
            }
        }

        if(m_isAntMineComplete)
        {
            m_isAntMineComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SaveMercenary();
            }
        }

        if(m_isMercenaryComplete)
        {
            m_isMercenaryComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SaveAntTunnel();
            }
        }

        if(m_isAntTunnelComplete)
        {
            m_isAntTunnelComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SaveAttendance();
            }
        }

        if(m_isAttendanceComplete)
        {
            m_isAttendanceComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SaveDOWDungeon();
            }
        }

        if(m_isDayOfWeekDungeonComplete)
        {
            m_isDayOfWeekDungeonComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SaveAntSample();
            }
        }

        if(m_isAntSampleComplete)
        {
            m_isAntSampleComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                SavePet();
            }
        }

        if(m_isPetComplete)
        {
            m_isPetComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                // Ranking is table 21 of 21. After it, only the server-time request remains.
                SaveRank();
            }
        }

        if (m_isRankComplete)
        {
            m_isRankComplete = false;
            if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if (m_isSaveFail)
            {
                m_isSaveComplete = true;
            }
            else
            {
                // Last table written. The run ends once the server time for LastServerSaveTime has
                // arrived.
                AsyncGetServerTimeForSave();
            }
        }

        if (m_isSuccessGetTime)
        {
            m_isSuccessGetTime = false;

            // LastServerSaveTime is updated only for a save in which every table succeeded.
            // m_isSaveComplete is raised either way.
            if (!m_isSaveFail)
            {
                ES2.Save(m_sLastSaveTime, "LastServerSaveTime");
            }
            
            m_isSaveComplete = true;
        }
    }



    /// <summary>
    /// Entry point for a cloud save. Clears the run's flags, then looks up every table's inDate
    /// first, so Insert is used only where the cloud really has no row. That lookup ends by calling
    /// SaveCharacter.
    /// </summary>
    public void StartSave()
    {
        // Cleared at the start, so a caller polling m_isSaveComplete waits for this run rather
        // than seeing the previous run's result.
        m_isSaveComplete = false;
        m_isSaveFail = false;
        // Reset here, so a run restarted by RetryLoginForSave does not go straight back into
        // another re-login.
        m_isRefreshTokenExpiration = false;

        // 인데이트 체크
        StartLoadIndate();
    }

    /// <summary>
    /// First table of the save chain, started by CheckLoadIndate after the last inDate lookup. It
    /// builds one Param from in-memory managers and ES2 keys, then Inserts or Updates the character
    /// row. Every outcome raises m_isChracterComplete, so CheckSave always gets a step to act on.
    /// </summary>
    public void SaveCharacter()
    {
        // Offline: fail the run but still raise completion so the chain ends.
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isChracterComplete = true;
            // Only this first step shows an offline message. The later steps fail offline without
            // a reason text.
            GameOption.Instance.SaveFailReson("네트워크 연결 오류");
            return;
        }

        // Each field is read in its own try so the failure message can name the field whose owner
        // threw, for example a manager instance that is not loaded yet.
        Param param = new Param();
        try
        {
            param.Add("Name", Trainer.Instance.m_sName);
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_이름");
            return;
        }
        try
        {
            // Current equipment slots go up as ints under the Curr columns. LoadToSaveCharacter
            // writes them back to the Curr_Hat, Curr_Top, Curr_Bottom, Curr_Weapon and Curr_Case
            // keys.
            param.Add("CurrHat", (int)AntSpriteManager.Instance.m_nTariner_Curr_Hat);
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_착용모자");
            return;
        }
        try
        {
            param.Add("CurrTop", (int)AntSpriteManager.Instance.m_nTariner_Curr_Top);
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_착용상의");
            return;
        }
        try
        {
            param.Add("CurrBottom", (int)AntSpriteManager.Instance.m_nTariner_Curr_Bottom);
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_착용하의");
            return;
        }
        try
        {
            param.Add("CurrWeapon", (int)AntSpriteManager.Instance.m_nTariner_Curr_Weapon);
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_착용무기");
            return;
        }
        try
        {
            param.Add("CurrCase", (int)AntSpriteManager.Instance.m_nTariner_Curr_Case);
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_착용보관함");
            return;
        }
        try
        {
            // Owned-item lists come straight from ES2 as strings and default to "0" when absent.
            // The load side accepts these columns as either S or N.
            param.Add("Hat", CustomUtile.ES2_Load<string>("ProssHat", "0"));
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_보유모자");
            return;
        }
        try
        {
            param.Add("Top", CustomUtile.ES2_Load<string>("ProssTop", "0"));
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_보유상의");
            return;
        }
        try
        {
            param.Add("Bottom", CustomUtile.ES2_Load<string>("ProssBottom", "0"));
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_보유하의");
            return;
        }
        try
        {
            param.Add("Weapon", CustomUtile.ES2_Load<string>("ProssWeapon", "0"));
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_보유무기");
            return;
        }
        try
        {
            param.Add("Case", CustomUtile.ES2_Load<string>("ProssCase", "0"));
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_보유보관함");
            return;
        }
        try
        {
            // Gold is a double; the fractional part is dropped before upload, so 1234.9 is sent as
            // 1234.
            param.Add("Gold", Math.Truncate(Trainer.Instance.m_dGold));
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_골드");
            return;
        }
        try
        {
            // The order must match LoadToSaveCharacter: RedJelly, RainbowJelly, JellyPiece,
            // Mileage (indices 0-3).
            param.Add("Etc_Money", Trainer.Instance.m_nRedJelly + "," + Trainer.Instance.m_nRainbowJelly + "," + Trainer.Instance.m_nJellyPeiece + "," + Trainer.Instance.m_nMileage);
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_기타재화");
            return;
        }
        try
        {
            // The order must match the load side: RewardAnt, AntCompose, EggSpawn, KillEnemy.
            param.Add("Accumulate_Etc", GameManager.Instance.m_nAccumulateRewardAnt + "," + GameManager.Instance.m_nAccumulateAntCompose + "," + GameManager.Instance.m_nAccumulateEggSpawn + "," + GameManager.Instance.m_nAccumulateKillEnemy);
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_기타누적");
            return;
        }
        try
        {
            param.Add("BiggerAntCode", (int)GameManager.Instance.m_nBiggerAntCodeNum);
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_최고단계개미");
            return;
        }
        try
        {
            // Two values, boss first and many-amount second, joined by a comma. The load side
            // reads index 0 and index 1 in that order, so both must be present.
            param.Add("BiggerBattleCode", CustomUtile.ES2_Load<int>("BiggerBossCodeNum", 0) + "," + CustomUtile.ES2_Load<int>("BiggerManyAmountNum", 0));
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_기타최고단계");
            return;
        }
        try
        {
            // Uploads the local last-save time string, which the load side writes back to
            // LastSaveTime.
            param.Add("SaveTime", CustomUtile.ES2_Load<string>("LastSaveTime", string.Empty));
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_마지막저장시간");
            return;
        }
        try
        {
            // Win counts in the same boss-then-many-amount order as BiggerBattleCode. They are
            // restored to the BossWin and ManyAmountWin keys.
            param.Add("BattleWin", CustomUtile.ES2_Load<int>("BossWin", 0) + "," + CustomUtile.ES2_Load<int>("ManyAmountWin", 0));
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_보스승리수");
            return;
        }
        try
        {
            // Tutorial progress is read from ES2 and restored to the same key on load.
            param.Add("Begin_Tutorial", CustomUtile.ES2_Load<int>("Begin_Tutorial", 0));
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_튜토리얼");
            return;
        }
        try
        {
            param.Add("CurrSpawnEgg", (int)GameManager.Instance.m_nCurrSpawnEgg);
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_보유알");
            return;
        }
        try
        {
            param.Add("CurrAntPross", (int)GameManager.Instance.m_nCurrAntProssNum);
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_보유개미");
            return;
        }
        try
        {
            // GameManager's in-memory play time goes up here. A load restores it to the PlayTime
            // key, and CheckLoad compares that key with this column to choose between local and
            // cloud data.
            param.Add("PlayTime", (int)GameManager.Instance.m_nPalyTime);
        }
        catch
        {
            m_isChracterComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("캐릭터 저장 실패_플레이타임");
            return;
        }

        try
        {
            // No inDate means no row is known, so Insert is used and the new row's inDate is kept.
            // Later saves in this session then Update that row.
            if (string.IsNullOrEmpty(m_sCharacterIndate))
            {
                m_backend.GameInfo.Insert("character", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sCharacterIndate = callback.GetInDate();
                    }
                    else if(callback.GetStatusCode().Equals("401"))
                    {
                        // A 401 does not mark failure; it sets the refresh flag so CheckSave logs
                        // in again and restarts.
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isChracterComplete = true;
                });
            }
            else
            {
                // Update uses the cached inDate. A successful reply changes nothing locally; only
                // the completion flag is raised.
                m_backend.GameInfo.Update("character", m_sCharacterIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }
                    m_isChracterComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            // An exception while starting the request fails the run with no re-login attempt, even
            // if the token had expired.
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isChracterComplete = true;
        }
    }

    /// <summary>
    /// Second table: two comma lists of trainer upgrade levels, GoldLevel with 5 values and RJLevel
    /// with 10 values. LoadToSaveTrainer requires the first 7 RJLevel values and treats the last 3
    /// as optional.
    /// </summary>
    public void SaveTrainer()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isTrainerComplete = true;
            return;
        }

        Param param = new Param();

        try
        {
            // Comma-joined levels. The position of each value is its meaning, so new entries must
            // only be appended at the end, matching the index order in LoadToSaveTrainer.
            string strGoldLv = CustomUtile.ES2_Load<int>("Trainer_G_Hp_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Trainer_G_Atk_Lv", 0) + "," +
                            CustomUtile.ES2_Load<int>("Trainer_G_GoldGain_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Trainer_G_CriProb_Lv", 0) + "," +
                            CustomUtile.ES2_Load<int>("Trainer_G_CriDmg_Lv", 0);
            param.Add("GoldLevel", strGoldLv);

            string strRJLv = CustomUtile.ES2_Load<int>("Trainer_RJ_Hp_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Trainer_RJ_Atk_Lv", 0) + "," +
                            CustomUtile.ES2_Load<int>("Trainer_RJ_GoldGain_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Trainer_RJ_AtkSpeed_Lv", 0) + "," +
                            CustomUtile.ES2_Load<int>("Trainer_RJ_CriProb_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Trainer_RJ_CriDmg_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Trainer_RJ_Jackpot_Lv", 0)
                            + "," + + CustomUtile.ES2_Load<int>("Trainer_RJ_DmgReduce_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Trainer_RJ_Splash_Lv", 0)
                            + "," + CustomUtile.ES2_Load<int>("Trainer_RJ_PetAtk_Lv", 0);
            param.Add("RJLevel", strRJLv);
        }
        catch
        {
            // Any exception while reading the levels fails the whole run with one trainer message,
            // whichever level threw.
            m_isTrainerComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("트레이너 저장 실패");
            return;
        }
        
        try
        {
            // Same Insert-or-Update choice as the character table, keyed by m_sTrainerIndate.
            // Every later table repeats this pattern with its own inDate field.
            if (string.IsNullOrEmpty(m_sTrainerIndate))
            {
                m_backend.GameInfo.Insert("trainer", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sTrainerIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isTrainerComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("trainer", m_sTrainerIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isTrainerComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isTrainerComplete = true;
        }
    }

    /// <summary>
    /// Third table: the gene modification level as GoldLevel and six red-jelly ant upgrade levels
    /// as RJLevel.
    /// </summary>
    public void SaveAnt()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isAntComplete = true;
            return;
        }

        Param param = new Param();

        try
        {
            // Sent as a string here, while LoadToSaveAnt accepts the column as either S or N.
            string strGoldLv = CustomUtile.ES2_Load<int>("GeneModifi_Lv", 0).ToString();
            param.Add("GoldLevel", strGoldLv);

            // The sixth value, LvCopy, is the one LoadToSaveAnt treats as optional. Older rows
            // with only five values still load.
            string strRJLv = CustomUtile.ES2_Load<int>("Ant_RJ_Hp_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Ant_RJ_Atk_Lv", 0) + "," +
                CustomUtile.ES2_Load<int>("Ant_RJ_AtkSpeed_Lv", 0) + "," +
                CustomUtile.ES2_Load<int>("Ant_RJ_CriProb_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Ant_RJ_CriDmg_Lv", 0) + ","
                + CustomUtile.ES2_Load<int>("Ant_RJ_LvCopy_Lv", 0);
            param.Add("RJLevel", strRJLv);
        }
        catch
        {
            m_isAntComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("개미 강화정보 저장 실패");
            return;
        }
        
        try
        {
            if (string.IsNullOrEmpty(m_sAntIndate))
            {
                m_backend.GameInfo.Insert("ant", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sAntIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isAntComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("ant", m_sAntIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isAntComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isAntComplete = true;
        }
    }

    /// <summary>
    /// Production upgrades in three lists: 3 gold levels, 10 red-jelly levels and 2 rainbow-jelly
    /// levels. LoadToSaveProduct reads them back by index.
    /// </summary>
    public void SaveProduct()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isProductComplete = true;
            return;
        }

        Param param = new Param();
        try
        {
            string strGoldLv = CustomUtile.ES2_Load<int>("Prod_G_SpawnTime_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Prod_G_SpawnNum_Lv", 0) + "," +
                            CustomUtile.ES2_Load<int>("Prod_G_AntPross_Lv", 0);
            param.Add("GoldLevel", strGoldLv);

            // All ten positions are required on load. A row with fewer values makes
            // LoadToSaveProduct fail the whole load.
            string strRJLv = CustomUtile.ES2_Load<int>("Prod_RJ_02_StepSpawn_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Prod_RJ_03_StepSpawn_Lv", 0) + "," +
                CustomUtile.ES2_Load<int>("Prod_RJ_04_StepSpawn_Lv", 0) + "," +
                CustomUtile.ES2_Load<int>("Prod_RJ_05_StepSpawn_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Prod_RJ_06_StepSpawn_Lv", 0) + "," +
                CustomUtile.ES2_Load<int>("Prod_RJ_07_StepSpawn_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Prod_RJ_DoubleSpawn_Lv", 0) + ","
                + CustomUtile.ES2_Load<int>("Prod_RJ_CompNextAnt_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Prod_RJ_Resurrection_Lv", 0) + "," 
                + CustomUtile.ES2_Load<int>("Prod_RJ_FieldDoubleSpawn_Lv", 0);
            param.Add("RJLevel", strRJLv);

            string strRBJLv = CustomUtile.ES2_Load<int>("Prod_RBJ_AutoCompose_Lv", 0) + "," + CustomUtile.ES2_Load<int>("Prod_RBJ_AutoSpawn_Lv", 0);
            param.Add("RBJLevel", strRBJLv);
        }
        catch
        {
            m_isProductComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("생산 강화정보 저장 실패");
            return;
        }
        
        try
        {
            if (string.IsNullOrEmpty(m_sProductIndate))
            {
                m_backend.GameInfo.Insert("product", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sProductIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isProductComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("product", m_sProductIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isProductComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isProductComplete = true;
        }
    }

    /// <summary>
    /// Three skill levels and their three remaining times, in the same dark cloud, rage, bull order
    /// in both lists.
    /// </summary>
    public void SaveSkill()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isSkillComplete = true;
            return;
        }

        Param param = new Param();
        try
        {
            // Rage and Bull default to -1 when never stored, while DarkCloud defaults to 0.
            string strRJLv = CustomUtile.ES2_Load<int>("Skill_RJ_DarkCloud_Lv", 0) + ","
                            + CustomUtile.ES2_Load<int>("Skill_RJ_Rage_Lv", -1) + "," + CustomUtile.ES2_Load<int>("Skill_RJ_Bull_Lv", -1);
            
            // The floats are joined with default ToString, so their format follows the current
            // culture. LoadToSaveSkill parses them back with float.Parse, which uses the current
            // culture as well.
            string strRemainTime = SkillManager.Instance.m_fLightningRemainTime + "," + SkillManager.Instance.m_fRageRemainTime
                                        + "," + SkillManager.Instance.m_fCowRemainTime;

            param.Add("RJLevel", strRJLv);
            param.Add("RemainTime", strRemainTime);
        }
        catch
        {
            m_isSkillComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("스킬 저장 실패");
            return;
        }
        
        try
        {
            if (string.IsNullOrEmpty(m_sSkillIndate))
            {
                m_backend.GameInfo.Insert("skill", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sSkillIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isSkillComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("skill", m_sSkillIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isSkillComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isSkillComplete = true;
        }
    }

    /// <summary>
    /// Per-code data for ant codes 0-14. It uploads how many ants of each code are on the field and
    /// seven per-code values from ES2, each as a 15-entry comma list with a trailing comma.
    /// </summary>
    public void SaveAntTier_01()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isAntTier_01_Complete = true;
            return;
        }

        Param param = new Param();
        try
        {
            // Covers ant codes 0-14. Pooled (inactive) entries are skipped, and codes 15 and above
            // are counted in SaveAntTier_02.
            int[] nArrAntNum = new int[15];
            // Counts come from the live swipe-content list, not from ES2, so the save reflects the
            // ants on the field at this moment.
            for(int i = 0, n = GameManager.Instance.m_listSwipeContent.Count; i < n; i++)
            {
                if(!GameManager.Instance.m_listSwipeContent[i].m_isPool && GameManager.Instance.m_listSwipeContent[i].m_nAntCodeNum < 15)
                {
                    nArrAntNum[GameManager.Instance.m_listSwipeContent[i].m_nAntCodeNum]++;
                }
            }

            string strAntNum = string.Empty;
            string strAntUpgradeLv = string.Empty;
            string strSkillLv = string.Empty;
            string strMutantNum = string.Empty;
            string strMutantProb = string.Empty;
            string strMutantAbilityProb = string.Empty;
            string strLock = string.Empty;
            string strSkillExp = string.Empty;

            for(int i = 0; i < 15; i++)
            {
                // Every value gets a trailing comma. For example, counts 2,0,1 give "2,0,1,", and
                // Split returns a final empty element that the load side skips.
                strAntNum = string.Concat(strAntNum, nArrAntNum[i], ",");
                // The upgrade key has no underscore before UpgradeLevel, for example
                // Ant_003UpgradeLevel. The load side builds the same form, so both sides must
                // change together.
                strAntUpgradeLv = string.Concat(strAntUpgradeLv, CustomUtile.ES2_Load<int>("Ant_" + i.ToString("000")+ "UpgradeLevel", 0), ",");
                strSkillLv = string.Concat(strSkillLv, CustomUtile.ES2_Load<int>("Ant_" + i.ToString("000") + "_Skill_Lv", 0), ",");
                strMutantNum = string.Concat(strMutantNum, CustomUtile.ES2_Load<int>("Ant_" + i.ToString("000") + "_MutantNum", 0), ",");
                strMutantProb = string.Concat(strMutantProb, CustomUtile.ES2_Load<int>("Ant_" + i.ToString("000") + "_MutantProb", 0), ",");
                // Fixed to two decimals, so 0.125 is stored as "0.13". The load side float.Parse
                // uses the current culture, like this ToString call.
                strMutantAbilityProb = string.Concat(strMutantAbilityProb, 
                    CustomUtile.ES2_Load<float>("Ant_" + i.ToString("000") + "_MutantAbilityProb", 0f).ToString("0.00"), ",");
                strLock = string.Concat(strLock, CustomUtile.ES2_Load<int>("Ant_" + i.ToString("000") + "_Lock", 0), ",");
                strSkillExp = string.Concat(strSkillExp, CustomUtile.ES2_Load<int>("Ant_" + i.ToString("000") + "_SkillExp", 0), ",");
            }
                        
            param.Add("AntNum", strAntNum);
            param.Add("UpgradeLv", strAntUpgradeLv);
            param.Add("SkillLv", strSkillLv);
            param.Add("MutantNum", strMutantNum);
            // The per-code MutantProb values go up under the column name ActivityProb, and the
            // load side writes that column back to the _MutantProb keys.
            param.Add("ActivityProb", strMutantProb);
            param.Add("AbilityProb", strMutantAbilityProb);
            param.Add("AntLock", strLock);
            param.Add("SkillExp", strSkillExp);
        }
        catch
        {
            m_isAntTier_01_Complete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("개미저장 실패");
            return;
        }
        
        try
        {
            if (string.IsNullOrEmpty(m_sAntTier_01_Indate))
            {
                m_backend.GameInfo.Insert("antTier_01", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sAntTier_01_Indate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isAntTier_01_Complete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("antTier_01", m_sAntTier_01_Indate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isAntTier_01_Complete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isAntTier_01_Complete = true;
        }
    }

    /// <summary>
    /// Same layout as tier 01, for codes 15-27, with 13 entries per list.
    /// </summary>
    public void SaveAntTier_02()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isAntTier_02_Complete = true;
            return;
        }

        Param param = new Param();
        try
        {
            // Sized 28 so the ant code can index the array directly. Only slots 15-27 are filled
            // and uploaded, and the first uploaded value is for code 15.
            int[] nArrAntNum = new int[28];
            for (int i = 0, n = GameManager.Instance.m_listSwipeContent.Count; i < n; i++)
            {
                // Ants with codes 28 and above are counted in neither tier, so they are not in the
                // uploaded counts.
                if(!GameManager.Instance.m_listSwipeContent[i].m_isPool && GameManager.Instance.m_listSwipeContent[i].m_nAntCodeNum >= 15
                    && GameManager.Instance.m_listSwipeContent[i].m_nAntCodeNum < 28)
                {
                    nArrAntNum[GameManager.Instance.m_listSwipeContent[i].m_nAntCodeNum]++;
                }
            }

            string strAntNum = string.Empty;
            string strAntUpgradeLv = string.Empty;
            string strSkillLv = string.Empty;
            string strMutantNum = string.Empty;
            string strMutantProb = string.Empty;
            string strMutantAbilityProb = string.Empty;
            string strLock = string.Empty;
            string strSkillExp = string.Empty;

            for (int i = 15; i < 28; i++)
            {
                strAntNum = string.Concat(strAntNum, nArrAntNum[i], ",");
                strAntUpgradeLv = string.Concat(strAntUpgradeLv, CustomUtile.ES2_Load<int>("Ant_" + i.ToString("000") + "UpgradeLevel", 0), ",");
                strSkillLv = string.Concat(strSkillLv, CustomUtile.ES2_Load<int>("Ant_" + i.ToString("000") + "_Skill_Lv", 0), ",");
                strMutantNum = string.Concat(strMutantNum, CustomUtile.ES2_Load<int>("Ant_" + i.ToString("000") + "_MutantNum", 0), ",");
                strMutantProb = string.Concat(strMutantProb, CustomUtile.ES2_Load<int>("Ant_" + i.ToString("000") + "_MutantProb", 0), ",");
                strMutantAbilityProb = string.Concat(strMutantAbilityProb,
                    CustomUtile.ES2_Load<float>("Ant_" + i.ToString("000") + "_MutantAbilityProb", 0f).ToString("0.00"), ",");
                strLock = string.Concat(strLock, CustomUtile.ES2_Load<int>("Ant_" + i.ToString("000") + "_Lock", 0), ",");
                strSkillExp = string.Concat(strSkillExp, CustomUtile.ES2_Load<int>("Ant_" + i.ToString("000") + "_SkillExp", 0), ",");
            }

            param.Add("AntNum", strAntNum);
            param.Add("UpgradeLv", strAntUpgradeLv);
            param.Add("SkillLv", strSkillLv);
            param.Add("MutantNum", strMutantNum);
            param.Add("ActivityProb", strMutantProb);
            param.Add("AbilityProb", strMutantAbilityProb);
            param.Add("AntLock", strLock);
            param.Add("SkillExp", strSkillExp);
        }
        catch
        {
            m_isAntTier_02_Complete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("개미(동물화)저장 실패");
            return;
        }
        
        try
        {
            if (string.IsNullOrEmpty(m_sAntTier_02_Indate))
            {
                m_backend.GameInfo.Insert("antTier_02", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sAntTier_02_Indate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isAntTier_02_Complete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("antTier_02", m_sAntTier_02_Indate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isAntTier_02_Complete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isAntTier_02_Complete = true;
        }
    }

    /// <summary>
    /// Trainer field levels as one comma list under the column name RBJLevel.
    /// </summary>
    public void SaveTrainerField_01()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isTrainerField_01_Complete = true;
            return;
        }

        Param param = new Param();
        try
        {
            string strTrainerFieldLv = string.Empty;
            // A fixed 26 slots. LoadToSaveTrainerField_01 restores as many as it finds.
            for(int i = 0; i < 26; i++)
            {
                // Keys use a two-digit index, from TrainerField_00_Lv up to TrainerField_25_Lv.
                strTrainerFieldLv = string.Concat(strTrainerFieldLv, CustomUtile.ES2_Load<int>("TrainerField_" + i.ToString("00") + "_Lv", 0), ",");
            }

            param.Add("RBJLevel", strTrainerFieldLv);
        }
        catch
        {
            m_isTrainerField_01_Complete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("사육장 저장 실패");
            return;
        }

        try
        {
            if (string.IsNullOrEmpty(m_sTrainerField_01_Indate))
            {
                m_backend.GameInfo.Insert("trainerField_01", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sTrainerField_01_Indate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isTrainerField_01_Complete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("trainerField_01", m_sTrainerField_01_Indate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isTrainerField_01_Complete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isTrainerField_01_Complete = true;
        }
    }

    /// <summary>
    /// Quest progress in five lists plus the one-day all-clear flag. List lengths follow the quest
    /// charts loaded in QuestManager, so a chart with more rows uploads longer lists.
    /// </summary>
    public void SaveQuest()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isQuestComplete = true;
            return;
        }

        Param param = new Param();
        try
        {
            string strOneDayComplete = string.Empty;
            string strOneDayQuest = string.Empty;

            // Loop lengths come from the quest chart rows, so the uploaded list lengths follow the
            // current chart size.
            for(int i = 0; i < QuestManager.Instance.m_jd_OneDay["rows"].Count; i++)
            {
                strOneDayComplete = string.Concat(strOneDayComplete, CustomUtile.ES2_Load<int>("Quest_OneDay_" + i.ToString("00") + "_Complete", 0), ",");
                // One-day quest ids come from QuestManager's in-memory array, not from ES2. The
                // load side writes them to the Quest_OneDay_NN keys.
                strOneDayQuest = string.Concat(strOneDayQuest, QuestManager.Instance.m_nArr_OneDay_Base[i], ",");
            }

            param.Add("OneDayComplete", strOneDayComplete);
            param.Add("OneDayQuest", strOneDayQuest);
            // A single int, sent as a number column that LoadToSaveQuest reads back through N.
            param.Add("OneDayAllClear", CustomUtile.ES2_Load<int>("Quest_OneDay_AllClear_Complete", 0));

            string strGeneralQuestLv = string.Empty;
            for(int i = 0; i < QuestManager.Instance.m_jd_General["rows"].Count; i++)
            {
                strGeneralQuestLv = string.Concat(strGeneralQuestLv, CustomUtile.ES2_Load<int>("Quest_General_" + i.ToString("00") + "_Lv", 0), ",");
            }

            param.Add("GeneralQuestLevel", strGeneralQuestLv);

            string strRepeatQuest = string.Empty;
            for (int i = 0; i < QuestManager.Instance.m_jd_Repeat["rows"].Count; i++)
            {
                // Repeat-quest counters are taken from memory and restored to the
                // Quest_Repeat_Accumulate_NN keys on load.
                strRepeatQuest = string.Concat(strRepeatQuest, QuestManager.Instance.m_nRepeatAccumulate[i], ",");
            }

            param.Add("RepeatQuest", strRepeatQuest);

            string strPresent = string.Empty;
            for(int i =0; i < QuestManager.Instance.m_jd_Present["rows"].Count; i++)
            {
                strPresent = strPresent + CustomUtile.ES2_Load<int>("Present_" + i.ToString("00"), 0) + ",";
            }
            param.Add("Present", strPresent);
        }
        catch
        {
            m_isQuestComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("퀘스트 저장 실패");
            return;
        }
        
        try
        {
            if (string.IsNullOrEmpty(m_sQuestIndate))
            {
                m_backend.GameInfo.Insert("quest", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sQuestIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isQuestComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("quest", m_sQuestIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isQuestComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isQuestComplete = true;
        }
    }

    /// <summary>
    /// Three ints from the managers: stage status, stage number and the highest stage reached.
    /// </summary>
    public void SaveStage()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isStageComplete = true;
            return;
        }

        Param param = new Param();
        try
        {
            param.Add("StatusStage", (int)GameManager.Instance.m_nStatusStage);
            param.Add("NumStage", (int)GameManager.Instance.m_nNumStage);
            param.Add("ArrivalStage", StageManager.Instance.m_nArrivalStage);
        }
        catch
        {
            m_isStageComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("스테이지 저장 실패");
            return;
        }
        
        try
        {
            if (string.IsNullOrEmpty(m_sStageIndate))
            {
                m_backend.GameInfo.Insert("stage", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sStageIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isStageComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("stage", m_sStageIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isStageComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isStageComplete = true;
        }
    }

    /// <summary>
    /// Timers from several managers in four columns: three basic floats, five store ints, and
    /// per-boss and per-many-amount lists sized by BattleManager's charts.
    /// </summary>
    public void SaveRemainTime()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isRemainTimeComplete = true;
            return;
        }

        Param param = new Param();
        try
        {
            // The basic timers use ToString("0.00"), so 3.14159 goes up as "3.14".
            // LoadToSaveRemainTime parses them with the current culture.
            string strBasic = GameManager.Instance.m_fSpawnEggRemainTime.ToString("0.00") + "," + GameManager.Instance.m_fAutoSpawnRemainTime.ToString("0.00")
                + "," + GameManager.Instance.m_fAutoComposeRemainTime.ToString("0.00");
            param.Add("Basic", strBasic);

            // Five store timers in a fixed order, which LoadToSaveRemainTime reads back by index
            // 0-4.
            string strStore = StoreManager.Instance.m_nAds_G_RemainTime + "," + StoreManager.Instance.m_nAds_RJ_RemainTime + "," +
                StoreManager.Instance.m_nAds_RBJ_RemainTime + "," + StoreManager.Instance.m_nFree_RJ_RemainTime + "," + StoreManager.Instance.m_nFree_RBJ_RemainTime;
            param.Add("Store", strStore);

            string strBoss = string.Empty;
            for(int i = 0; i < BattleManager.Instance.m_jd_Boss["rows"].Count; i++)
            {
                strBoss = string.Concat(strBoss, BattleManager.Instance.m_nArr_Boss_RemainTime[i], ",");
            }
            param.Add("Boss", strBoss);

            string strManyAmount = string.Empty;
            for (int i = 0; i < BattleManager.Instance.m_jd_ManyAmount["rows"].Count; i++)
            {
                strManyAmount = string.Concat(strManyAmount, BattleManager.Instance.m_nArr_ManyAmount_RemainTime[i], ",");
            }
            param.Add("ManyAmount", strManyAmount);
        }
        catch
        {
            m_isRemainTimeComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("남은시간 저장 실패");
            return;
        }
        
        try
        {
            if (string.IsNullOrEmpty(m_sRemainTimeIndate))
            {
                m_backend.GameInfo.Insert("remainTime", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sRemainTimeIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isRemainTimeComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("remainTime", m_sRemainTimeIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isRemainTimeComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isRemainTimeComplete = true;
        }
    }

    /// <summary>
    /// A single Package column holding 19 positional values; all 19 are written on every save.
    /// </summary>
    public void SaveStore()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isStoreComplete = true;
            return;
        }

        Param param = new Param();
        try
        {
            // Positional layout that LoadToSaveStore reads by index: 0 Removal_Ads, 1 Start, 2-9
            // fixed "0", 10 Limited_JellyPiece, 11 Attendance, 12 Limited_Synthesize, 13
            // Limited_RedJelly, 14 fixed "0", 15 Limited_Synthesize_Small, 16
            // Limited_RainbowJelly, 17 Limited_RainbowJellyBomb, 18 Limited_RainbowJelly_Small.
            // The zero slots keep those indices in place.
            param.Add("Package", CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) + "," + CustomUtile.ES2_Load<int>("Start_Package", 0) + ",0,0,0,0,0,0,0,0,"
                + CustomUtile.ES2_Load<int>("Limited_JellyPiece_Package", 0) + "," + CustomUtile.ES2_Load<int>("Attendance_Package", 0)
                + "," + CustomUtile.ES2_Load<int>("Limited_Synthesize_Package", 0) + "," + CustomUtile.ES2_Load<int>("Limited_RedJelly_Package", 0) + ",0,"
                + CustomUtile.ES2_Load<int>("Limited_Synthesize_Small_Package", 0) + "," + CustomUtile.ES2_Load<int>("Limited_RainbowJelly_Package", 0)
                + "," + CustomUtile.ES2_Load<int>("Limited_RainbowJellyBomb_Package", 0) + "," + CustomUtile.ES2_Load<int>("Limited_RainbowJelly_Small_Package", 0));
        }
        catch
        {
            m_isStoreComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("상점정보 저장 실패");
            return;
        }

        try
        {
            if (string.IsNullOrEmpty(m_sStoreIndate))
            {
                m_backend.GameInfo.Insert("store", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sStoreIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isStoreComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("store", m_sStoreIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isStoreComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isStoreComplete = true;
        }
    }

    /// <summary>
    /// Second store table: ten package values in Package_01, two limited-package values in
    /// Limited_01, and a fixed "0" in the remaining columns.
    /// </summary>
    public void SaveStore_02()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isStore_02_Complete = true;
            return;
        }

        Param param = new Param();
        try
        {
            // LoadToSaveStore_02 reads these ten values back by index 0-9, so every position is
            // required once a row exists.
            param.Add("Package_01", CustomUtile.ES2_Load<int>("Rainbow_Package_00_01", 0) + "," + CustomUtile.ES2_Load<int>("Rainbow_Package_01_01", 0)
            + "," + CustomUtile.ES2_Load<int>("Rainbow_Package_02_01", 0) + "," + CustomUtile.ES2_Load<int>("Rainbow_Package_03_01", 0) + "," +
            CustomUtile.ES2_Load<int>("RedJelly_Package_01", 0) + "," +
            CustomUtile.ES2_Load<int>("synthesize_Package_00_01", 0) + "," +
            CustomUtile.ES2_Load<int>("synthesize_Package_01_01", 0) + "," +
            CustomUtile.ES2_Load<int>("synthesize_Package_02_01", 0) + "," +
            CustomUtile.ES2_Load<int>("synthesize_Package_03_01", 0) + "," +
            CustomUtile.ES2_Load<int>("JellyPiece_Package_01", 0));

            // Always written as "0". The load side never reads these columns.
            param.Add("Package_02", "0");
            param.Add("Package_03", "0");
            param.Add("Package_04", "0");
            param.Add("Package_05", "0");

            param.Add("Limited_01", CustomUtile.ES2_Load<int>("Limited_JellyPieceBomb_Package", 0) + "," +
                CustomUtile.ES2_Load<int>("Limited_JellyPiece_Small_Package", 0));
            param.Add("Limited_02", "0");
            param.Add("Limited_03", "0");
        }
        catch
        {
            m_isStore_02_Complete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("상점정보(2) 저장 실패");
            return;
        }

        try
        {
            if (string.IsNullOrEmpty(m_sStore_02_Indate))
            {
                m_backend.GameInfo.Insert("store_02", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sStore_02_Indate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }

                    m_isStore_02_Complete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("store_02", m_sStore_02_Indate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }
                    m_isStore_02_Complete = true;
                });
            }
        }
        catch(Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isStore_02_Complete = true;
            // Only this step's catch adds the exception message to the failure reason shown to the
            // player.
            GameOption.Instance.SaveFailReson(string.Format("상점정보(2) 저장 실패 ({0})", ex.Message));
        }
    }

    /// <summary>
    /// Mine levels for each chart row of the gold, red-jelly and rainbow-jelly mines, plus which of
    /// three mine boxes are open, the box each mine is working and each mine's remaining time.
    /// </summary>
    public void SaveAntMine()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isAntMineComplete = true;
            return;
        }

        Param param = new Param();
        try
        {
            //광산 골드
            string strGoldMineLv = string.Empty;
            for (int i = 0; i < AntMineManager.Instance.m_jd_Gold["rows"].Count; i++)
            {
                strGoldMineLv = string.Concat(strGoldMineLv, CustomUtile.ES2_Load<int>("AntGoldMine_" + i.ToString("00") + "_Lv", 0), ",");
            }
            param.Add("GoldMineLv", strGoldMineLv);

            //광산 붉은 젤리
            string strRJMineLv = string.Empty;
            for (int i = 0; i < AntMineManager.Instance.m_jd_RedJelly["rows"].Count; i++)
            {
                strRJMineLv = string.Concat(strRJMineLv, CustomUtile.ES2_Load<int>("AntRJMine_" + i.ToString("00") + "_Lv", 0), ",");
            }
            param.Add("RJMineLv", strRJMineLv);

            //광산 무지개 젤리
            string strRBJMineLv = string.Empty;
            for (int i = 0; i < AntMineManager.Instance.m_jd_RainbowJelly["rows"].Count; i++)
            {
                strRBJMineLv = string.Concat(strRBJMineLv, CustomUtile.ES2_Load<int>("AntRBJMine_" + i.ToString("00") + "_Lv", 0), ",");
            }
            param.Add("RBJMineLv", strRBJMineLv);

            //개방된 광산 상자
            string strOpenMine = CustomUtile.ES2_Load<int>("OpenMine_0", 0) + "," + CustomUtile.ES2_Load<int>("OpenMine_1", 0) + ","
                + CustomUtile.ES2_Load<int>("OpenMine_2", 0);
            param.Add("OpenMine", strOpenMine);

            //현재 채굴 중인 광산 상자 번호
            string strCurrBoxNum = AntMineManager.Instance.m_nArrCurrMiningNum[0] + "," + AntMineManager.Instance.m_nArrCurrMiningNum[1]
                + "," + AntMineManager.Instance.m_nArrCurrMiningNum[2];
            param.Add("CurrBoxNum", strCurrBoxNum);

            //광산 상자 남은 시간
            string strRemainTime = AntMineManager.Instance.m_fGoldMiningTime + "," + AntMineManager.Instance.m_fRJMiningTime
                + "," + AntMineManager.Instance.m_fRBJMiningTime;
            param.Add("RemainTime", strRemainTime);
        }
        catch
        {
            m_isAntMineComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("개미광산 저장 실패");
            return;
        }

        try
        {
            if (string.IsNullOrEmpty(m_sAntMineIndate))
            {
                m_backend.GameInfo.Insert("antMine", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sAntMineIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isAntMineComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("antMine", m_sAntMineIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isAntMineComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isAntMineComplete = true;
        }
    }

    /// <summary>
    /// The mercenary array as a comma list with a trailing comma, one int per array entry.
    /// </summary>
    void SaveMercenary()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isMercenaryComplete = true;
            return;
        }

        Param param = new Param();
        try
        {
            StringBuilder sb = new StringBuilder();

            // Each entry is cast to int and comma-joined. LoadToSaveMercenary keeps the string as
            // it is, minus empty parts.
            for (int i = 0, n = GameManager.Instance.m_mercenaryController.m_nArrProssMercenary.Length; i < n; i++)
            {
                sb.Append((int)GameManager.Instance.m_mercenaryController.m_nArrProssMercenary[i]);
                sb.Append(",");
            }
            param.Add("MercenaryNum", sb.ToString());
        }
        catch
        {
            m_isMercenaryComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("용병 저장 실패");
            return;
        }

        try
        {
            if (string.IsNullOrEmpty(m_sMercenaryIndate))
            {
                m_backend.GameInfo.Insert("mercenary", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sMercenaryIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isMercenaryComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("mercenary",  m_sMercenaryIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isMercenaryComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isMercenaryComplete = true;
        }
    }

    /// <summary>
    /// Tunnel floors, ticket count, ticket timer and the kill counter as separate columns.
    /// </summary>
    void SaveAntTunnel()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isAntTunnelComplete = true;
            return;
        }

        Param param = new Param();
        try
        {
            param.Add("BestFloor", (int)BattleManager.Instance.m_nAntTunnelBestFloor);
            param.Add("CurrFloor", (int)BattleManager.Instance.m_nAntTunnelCurrFloor);
            param.Add("CheckPointFloor", (int)BattleManager.Instance.m_nAntTunnelCheckPointFloor);
            param.Add("TicketNum", (int)BattleManager.Instance.m_nAntTunnelCurrTicketNum);
            // Passed as a float rather than cast to int like the values around it.
            // LoadToSaveAntTunnel parses it with the invariant culture.
            param.Add("TicketRemainTime", BattleManager.Instance.m_fAntTunnelTicketRemainTime);
            param.Add("AccumulateKillEnemyAnt", BattleManager.Instance.m_nAccumulateKillEnemyAnt);
        }
        catch
        {
            m_isAntTunnelComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("개미굴 저장 실패");
            return;
        }

        try
        {
            if (string.IsNullOrEmpty(m_sAntTunnelIndate))
            {
                m_backend.GameInfo.Insert("antTunnel", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sAntTunnelIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isAntTunnelComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("antTunnel", m_sAntTunnelIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isAntTunnelComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isAntTunnelComplete = true;
        }
    }

    /// <summary>
    /// The two attendance counters from the attendance controller, as ints.
    /// </summary>
    void SaveAttendance()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isAttendanceComplete = true;
            return;
        }

        Param param = new Param();
        try
        {
            param.Add("AttendanceNum", (int)GameManager.Instance.m_attendanceController.m_nAttendanceNum);
            param.Add("CheckAttendanceNum", (int)GameManager.Instance.m_attendanceController.m_nCheckAttendanceNum);
        }
        catch
        {
            m_isAttendanceComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("출석체크 저장 실패");
            return;
        }

        try
        {
            if (string.IsNullOrEmpty(m_sAttendanceIndate))
            {
                m_backend.GameInfo.Insert("attendance", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sAttendanceIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isAttendanceComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("attendance", m_sAttendanceIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isAttendanceComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isAttendanceComplete = true;
        }
    }

    /// <summary>
    /// Day-of-week dungeon ticket count, current and highest level, and ticket fill count, as four
    /// ints.
    /// </summary>
    void SaveDOWDungeon()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isDayOfWeekDungeonComplete = true;
            return;
        }

        Param param = new Param();
        try
        {
            param.Add("DOWCurrTicketNum", (int)BattleManager.Instance.m_nDOWDungeonCurrTicketNum);
            param.Add("DOWCurrLevel",(int)BattleManager.Instance.m_nDOWCurrLevel);
            param.Add("DOWArrivalLevel", (int)BattleManager.Instance.m_nDOWArrivalLevel);
            param.Add("DOWTicketFillCount", (int)BattleManager.Instance.m_nDOWDungeonTicketFillCount);
        }
        catch
        {
            m_isDayOfWeekDungeonComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("요일사냥 저장 실패");
            return;
        }

        try
        {
            if (string.IsNullOrEmpty(m_sDayOfWeekDungeonIndate))
            {
                m_backend.GameInfo.Insert("dayOfWeekDungeon", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sDayOfWeekDungeonIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isDayOfWeekDungeonComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("dayOfWeekDungeon", m_sDayOfWeekDungeonIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isDayOfWeekDungeonComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isDayOfWeekDungeonComplete = true;
        }
    }

    /// <summary>
    /// Each 15-entry array is split into three 5-entry lists, at indices 0-4, 5-9 and 10-14. Levels
    /// and counts give six columns in all.
    /// </summary>
    void SaveAntSample()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isAntSampleComplete = true;
            return;
        }

        Param param = new Param();
        try
        {
            StringBuilder sb = new StringBuilder();

            //전투
            for (int i = 0; i < 5; i++)
            {
                sb.Append((int)GameManager.Instance.m_antSampleController.m_nArrAntSampleLevel[i]);
                sb.Append(",");
            }
            param.Add("BattleAntSampleLv", sb.ToString());

            sb = new StringBuilder();

            //화석
            for (int i = 5; i < 10; i++)
            {
                sb.Append((int)GameManager.Instance.m_antSampleController.m_nArrAntSampleLevel[i]);
                sb.Append(",");
            }
            param.Add("FossilAntSampleLv", sb.ToString());

            sb = new StringBuilder();

            //여왕
            for (int i = 10; i < 15; i++)
            {
                sb.Append((int)GameManager.Instance.m_antSampleController.m_nArrAntSampleLevel[i]);
                sb.Append(",");
            }
            param.Add("AntQueenSampleLv", sb.ToString());

            sb = new StringBuilder();

            //전투
            for (int i = 0; i < 5; i++)
            {
                // Counts come from Trainer, while the levels above come from GameManager's sample
                // controller.
                sb.Append((int)Trainer.Instance.m_nArrAntSample[i]);
                sb.Append(",");
            }
            param.Add("BattleAntSampleNum", sb.ToString());

            sb = new StringBuilder();
            //화석
            for (int i = 5; i < 10; i++)
            {
                sb.Append((int)Trainer.Instance.m_nArrAntSample[i]);
                sb.Append(",");
            }
            param.Add("FossilAntSampleNum", sb.ToString());

            sb = new StringBuilder();
            //여왕
            for (int i = 10; i < 15; i++)
            {
                sb.Append((int)Trainer.Instance.m_nArrAntSample[i]);
                sb.Append(",");
            }
            param.Add("AntQueenSampleNum", sb.ToString());
        }
        catch
        {
            m_isAntSampleComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("개미표본 저장 실패");
            return;
        }

        try
        {
            if (string.IsNullOrEmpty(m_sAntSampleIndate))
            {
                m_backend.GameInfo.Insert("antSample", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sAntSampleIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isAntSampleComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("antSample", m_sAntSampleIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isAntSampleComplete = true;
                });
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isAntSampleComplete = true;
        }
    }

    /// <summary>
    /// The current pet and the owned-pet list, the list with a trailing comma.
    /// </summary>
    void SavePet()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isPetComplete = true;
            return;
        }
        Param param = new Param();
        try
        {
            StringBuilder sb = new StringBuilder();
            for(int i = 0, n = PetManager.Instance.m_listProssPet.Count; i < n; i++)
            {
                // Each entry is appended with its own ToString.
                sb.Append(PetManager.Instance.m_listProssPet[i]);
                sb.Append(",");
            }

            // m_nCurrPet is sent as is. The load side parses CurrPet as an integer column.
            param.Add("CurrPet", PetManager.Instance.m_nCurrPet);
            param.Add("ProssPet", sb.ToString());
        }
        catch
        {
            m_isPetComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("펫 저장 실패");
            return;
        }
        try
        {
            if (string.IsNullOrEmpty(m_sPetIndate))
            {
                m_backend.GameInfo.Insert("pet", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sPetIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isPetComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("pet", m_sPetIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isPetComplete = true;
                });

            }
        }
        catch(System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isPetComplete = true;
        }
    }

    /// <summary>
    /// Ranking columns, drawn from ES2, GameManager and StageManager. This is the last table before
    /// the closing server-time request.
    /// </summary>
    public void SaveRank()
    {
        if(Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            m_isSaveFail = true;
            m_isRankComplete = true;
            return;
        }

        Param param = new Param();
        try
        {
            // PlayTime is read from ES2 here, while the character table uses GameManager's
            // in-memory value.
            param.Add("PlayTime", CustomUtile.ES2_Load<int>("PlayTime", 0));
            param.Add("AntCompose", (int)GameManager.Instance.m_nAccumulateAntCompose);
            param.Add("EggSpawn", (int)GameManager.Instance.m_nAccumulateEggSpawn);
            param.Add("RewardAnt", (int)GameManager.Instance.m_nAccumulateRewardAnt);
            // Stores the last cleared stage: arrival stage 12 is sent as 11.
            param.Add("ClearStage", StageManager.Instance.m_nArrivalStage - 1);
            param.Add("KillEnemy", (int)GameManager.Instance.m_nAccumulateKillEnemy);
            param.Add("BossWin", CustomUtile.ES2_Load<int>("BossWin", 0));
            param.Add("ManyAmountWin", CustomUtile.ES2_Load<int>("ManyAmountWin", 0));
        }
        catch
        {
            m_isRankComplete = true;
            m_isSaveFail = true;
            GameOption.Instance.SaveFailReson("랭킹 저장 실패");
            return;
        }
        try
        {
            if (string.IsNullOrEmpty(m_sRankIndate))
            {
                m_backend.GameInfo.Insert("ranking", param, (callback) =>
                {
                    if (callback.IsSuccess())
                    {
                        m_sRankIndate = callback.GetInDate();
                    }
                    else if (callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else // 개별 실패 하면 전체 실패
                    {
                        m_isSaveFail = true;
                    }
                    m_isRankComplete = true;
                });
            }
            else
            {
                m_backend.GameInfo.Update("ranking", m_sRankIndate, param, (callback) =>
                {
                    if (!callback.IsSuccess()) // 개별 실패 하면 전체 실패
                    {
                        if (callback.GetStatusCode().Equals("401"))
                        {
                            m_isRefreshTokenExpiration = true;
                        }
                        else
                        {
                            m_isSaveFail = true;
                        }
                    }

                    m_isRankComplete = true;
                });
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log("Exception : " + ex.Message);
            m_isSaveFail = true;
            m_isRankComplete = true;
        }
    }
    #endregion

    #region Load
    /// <summary>
    /// Polled every FixedUpdate. It handles the pre-load checks first, then advances the load chain
    /// one table per completion flag.
    /// </summary>
    public void CheckLoad()
    {
        // The no-data panel is opened from the update loop rather than from CheckLoadData's
        // callback.
        if(m_isNoDataForLoad == true)
        {
            m_isNoDataForLoad = false;
            GameOption.Instance.Open_NoDataForLoadPanel();
        }

        if (m_isCheckNewUserLoad)
        {
            m_isCheckNewUserLoad = false;
            
            // m_bro holds the character FindList reply from CheckLoadNewUserData.
            JsonData jd = JsonMapper.ToObject(m_bro.GetReturnValue());

            // A character row exists in the cloud.
            if (jd["rows"].Count != 0)
            {
                // If local PlayTime is at least the cloud value, the local data is kept and only
                // the load button is considered. If the cloud has more play time, it is loaded at
                // once as a new-user load. Example: local 500 and cloud 800 give an immediate
                // load.
                if (CustomUtile.ES2_Load<int>("PlayTime", 0) >= int.Parse(jd["rows"][0]["PlayTime"]["N"].ToString()))
                {
                    // Keeps the local data and only asks for server time, to decide whether the
                    // login screen offers the load button.
                    AsyncGetServerTimeForLoad();
                }
                else
                {
                    m_isNewUserLoad = true;
                    StartLoad();
                }
            }
            else
            {
                // No cloud character row: the game starts without a load button and nothing is
                // loaded.
                LoginManager.Instance.ReadyGameWithoutLoadButton();
            }
        }

        if(m_isCheckUserLoad)
        {
            m_isCheckUserLoad = false;

            JsonData jd = JsonMapper.ToObject(m_bro.GetReturnValue());

            if (jd["rows"].Count != 0)
            {
                // Unlike the new-user check, play time is not compared; any existing row leads to
                // the load-button decision.
                AsyncGetServerTimeForLoad();
            }
            else
            {
                LoginManager.Instance.ReadyGameWithoutLoadButton();
            }
        }

        if(m_isLoadUserData)
        {
            m_isLoadUserData = false;
            // Forces the new-user ending, so LoadToSaveRank records LastLoadTime and stays on the
            // login screen instead of reloading the scene.
            m_isNewUserLoad = true;
            StartLoad();
        }
        
        #region LoadComplete
        // A failed FindList reply raises only this flag, never its table's complete flag, so no
        // further table is requested after it.
        if (m_isLoadReplyFail)
        {
            m_isLoadReplyFail = false;
            m_isLoadFail = true;
            LoginManager.Instance.UsserDataLoadFail();
        }

        if (m_isContainsForLoad == true)
        {
            m_isContainsForLoad = false;
            StartLoad();
        }

        if (m_isCharacterLoadComplete)
        {
            m_isCharacterLoadComplete = false;
            // Each step copies its row into local storage first, and starts the next table only if
            // that copy did not flag failure. A failed step ends the chain.
            LoadToSaveCharacter();
            if(!m_isLoadFail)
                LoadTrainer();
        }

        if(m_isTrainerLoadComplete)
        {
            m_isTrainerLoadComplete = false;
            LoadToSaveTrainer();
            if (!m_isLoadFail)
                LoadAnt();
        }

        if(m_isAntLoadComplete)
        {
            m_isAntLoadComplete = false;
            LoadToSaveAnt();
            if (!m_isLoadFail)
                LoadProduct();
        }

        if (m_isProductLoadComplete)
        {
            m_isProductLoadComplete = false;
            LoadToSaveProduct();
            if (!m_isLoadFail)
                LoadSkill();
        }

        if (m_isSkillLoadComplete)
        {
            m_isSkillLoadComplete = false;
            LoadToSaveSkill();
            // Tier 02 must load before tier 01. LoadToSaveAntTier_02 resets m_sLoadAnt and adds
            // codes 15+, and LoadToSaveAntTier_01 appends codes 0-14 and then stores the combined
            // list. Swapping them would lose the tier-02 ants or store a list without them.
            if (!m_isLoadFail)
                LoadAntTier_02();
        }

        if(m_isAntTier_02_LoadComplete)
        {
            m_isAntTier_02_LoadComplete = false;
            LoadToSaveAntTier_02();
            if (!m_isLoadFail)
                LoadAntTier_01();
        }

        if(m_isAntTier_01_LoadComplete)
        {
            m_isAntTier_01_LoadComplete = false;
            LoadToSaveAntTier_01();
            if (!m_isLoadFail)
                LoadTrainerField_01();
        }

        if(m_isTrainerField_01_LoadComplete)
        {
            m_isTrainerField_01_LoadComplete = false;
            LoadToSaveTrainerField_01();
            if (!m_isLoadFail)
                LoadQuest();
        }

        if(m_isQuest_LoadComplete)
        {
            m_isQuest_LoadComplete = false;
            LoadToSaveQuest();
            if (!m_isLoadFail)
                LoadStage();
        }

        if(m_isStage_LoadComplete)
        {
            m_isStage_LoadComplete = false;
            LoadToSaveStage();
            if (!m_isLoadFail)
                LoadRemainTime();
        }

        if(m_isRemainTime_LoadComplete)
        {
            m_isRemainTime_LoadComplete = false;
            LoadToSaveRemainTime();
            if (!m_isLoadFail)
                LoadStore();
        }

        if(m_isStoreLoadComplete)
        {
            m_isStoreLoadComplete = false;
            LoadToSaveStore();
            if (!m_isLoadFail)
                LoadStore_02();
        }

        if(m_isStore_02_LoadComplete)
        {
            m_isStore_02_LoadComplete = false;
            LoadToSaveStore_02();
            if (!m_isLoadFail)
                LoadAntMine();
        }

        if(m_isAntMineLoadComplete)
        {
            m_isAntMineLoadComplete = false;
            LoadToSaveAntMine();
            if (!m_isLoadFail)
                LoadMercenary();
        }

        if(m_isMercenaryLoadComplete)
        {
            m_isMercenaryLoadComplete = false;
            LoadToSaveMercenary();
            if (!m_isLoadFail)
                LoadAntTunnel();
        }

        if(m_isAntTunnelLoadComplete)
        {
            m_isAntTunnelLoadComplete = false;
            LoadToSaveAntTunnel();
            if (!m_isLoadFail)
                LoadAttendance();
        }
        
        if(m_isAttendanceLoadComplete)
        {
            m_isAttendanceLoadComplete = false;
            LoadToSaveAttendance();
            if (!m_isLoadFail)
                LoadDOWDungeon();
        }

        if(m_isDayOfWeekDungeonLoadComplete)
        {
            m_isDayOfWeekDungeonLoadComplete = false;
            LoadToSaveDOWDungeon();
            if (!m_isLoadFail)
                LoadAntSample();
        }

        if(m_isAntSampleLoadComplete)
        {
            m_isAntSampleLoadComplete = false;
            LoadToSaveAntSample();
            if (!m_isLoadFail)
                LoadPet();
        }

        if(m_isPetLoadComplete)
        {
            m_isPetLoadComplete = false;
            LoadToSavePet();
            if (!m_isLoadFail)
                LoadRank();
        }

        if(m_isRankLoadComplete)
        {
            m_isRankLoadComplete = false;
            // No next table follows; LoadToSaveRank itself ends the load, by staying on the login
            // screen or reloading the scene.
            LoadToSaveRank();
        }
        #endregion
    }

    /// <summary>
    /// Only checks whether a character row exists. If it does, the full load runs through
    /// m_isContainsForLoad; if not, the no-data panel opens and m_isLoadComplete is raised.
    /// </summary>
    public void CheckLoadData()
    {
        // Cleared before the request, so a caller waiting on m_isLoadComplete waits for this
        // reply.
        m_isLoadComplete = false;
        m_backend.GameInfo.FindList("character", (callback) => {
            
            if(callback.GetReturnValuetoJSON()["rows"].Count == 0)
            {
                m_isLoadComplete = true;
                m_isNoDataForLoad = true;
            }
            else
            {
                m_isContainsForLoad = true;
            }

        });
    }

    /// <summary>
    /// Reads the character table only to trigger CheckLoad's m_isLoadUserData step. That step does
    /// not inspect the reply, and LoadCharacter requests the table again.
    /// </summary>
    public void LoadUserData()
    {
        m_backend.GameInfo.FindList("character", (callback) =>
        {
            m_bro = callback;
            m_isLoadUserData = true;
        });
    }

    /// <summary>
    /// The reply drives CheckLoad's play-time comparison between the local PlayTime key and the
    /// cloud row.
    /// </summary>
    public void CheckLoadNewUserData()
    {
        m_backend.GameInfo.FindList("character", (callback) =>
        {
            m_bro = callback;
            m_isCheckNewUserLoad = true;
        });
    }

    /// <summary>
    /// The reply drives CheckLoad's row-exists check, which leads to the load-button decision.
    /// </summary>
    public void CheckLoadUserData()
    {
        m_backend.GameInfo.FindList("character", (callback) =>
        {
            m_bro = callback;
            m_isCheckUserLoad = true;
        });
    }

    /// <summary>
    /// Entry point for a full load. It clears the sticky failure flag and starts with the character
    /// table.
    /// </summary>
    public void StartLoad()
    {
        m_isLoadFail = false;
        LoadCharacter();
    }

    public void LoadCharacter()
    {
        // Cleared before each request. The step's callback replaces m_bro only on success; a failed
        // reply raises m_isLoadReplyFail, which Update reports as a failed load.
        m_bro.Clear();

        // Offline reports failure at once and raises no flag, so the chain stops here without
        // setting m_isLoadFail.
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            Debug.Log("NotReachable");
            return;
        }

        try
        {
            m_backend.GameInfo.FindList("character", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isCharacterLoadComplete = true;
                }
                else
                {
                    Debug.Log("LoadFail");
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            // An exception while starting the request reports failure but leaves m_isLoadFail
            // unchanged.
            Debug.Log("Exception");
            LoginManager.Instance.UsserDataLoadFail();
        }

    }

    //트레이너 강화 정보 로드
    public void LoadTrainer()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Trainer levels. On a good reply CheckLoad copies them with LoadToSaveTrainer, then
            // requests the ant table.
            m_backend.GameInfo.FindList("trainer", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isTrainerLoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadAnt()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Ant upgrade levels. CheckLoad copies them with LoadToSaveAnt, then requests the
            // product table.
            m_backend.GameInfo.FindList("ant", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isAntLoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadProduct()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Production levels. CheckLoad copies them with LoadToSaveProduct, then requests the
            // skill table.
            m_backend.GameInfo.FindList("product", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isProductLoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadSkill()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Skill levels and timers. CheckLoad copies them with LoadToSaveSkill, then requests
            // ant tier 02.
            m_backend.GameInfo.FindList("skill", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isSkillLoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadAntTier_01()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Ant codes 0-14. CheckLoad calls this after tier 02 has been copied, so the ant list
            // can be completed.
            m_backend.GameInfo.FindList("antTier_01", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isAntTier_01_LoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadAntTier_02()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Ant codes 15-27, requested first of the two tiers. CheckLoad copies them and then
            // requests tier 01.
            m_backend.GameInfo.FindList("antTier_02", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isAntTier_02_LoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadTrainerField_01()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Trainer field levels. CheckLoad copies them, then requests the quest table.
            m_backend.GameInfo.FindList("trainerField_01", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isTrainerField_01_LoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadQuest()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Quest progress. CheckLoad copies it, then requests the stage table.
            m_backend.GameInfo.FindList("quest", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isQuest_LoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadStage()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Stage progress. CheckLoad copies it, then requests the remaining-time table.
            m_backend.GameInfo.FindList("stage", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isStage_LoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadRemainTime()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Timers. CheckLoad copies them, then requests the first store table.
            m_backend.GameInfo.FindList("remainTime", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isRemainTime_LoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadStore()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // First store table, still required on copy. CheckLoad then requests store_02.
            m_backend.GameInfo.FindList("store", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isStoreLoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadStore_02()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Second store table. An empty result is accepted when it is copied, and the chain
            // goes on to the mine table.
            m_backend.GameInfo.FindList("store_02", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isStore_02_LoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadAntMine()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Mine data. An empty result still fails the load at the copy step.
            m_backend.GameInfo.FindList("antMine", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isAntMineLoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadMercenary()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Mercenaries, an optional table on copy. CheckLoad then requests the tunnel table.
            m_backend.GameInfo.FindList("mercenary", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isMercenaryLoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadAntTunnel()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Tunnel progress, optional on copy. CheckLoad then requests attendance.
            m_backend.GameInfo.FindList("antTunnel", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isAntTunnelLoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }
    
    public void LoadAttendance()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Attendance counters, optional on copy. CheckLoad then requests the day-of-week
            // dungeon table.
            m_backend.GameInfo.FindList("attendance", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isAttendanceLoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadDOWDungeon()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Day-of-week dungeon data, optional on copy. CheckLoad then requests the sample
            // table.
            m_backend.GameInfo.FindList("dayOfWeekDungeon", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isDayOfWeekDungeonLoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadAntSample()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Ant samples, optional on copy. CheckLoad then requests the pet table.
            m_backend.GameInfo.FindList("antSample", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isAntSampleLoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadPet()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Pets, optional on copy. CheckLoad then requests the ranking table.
            m_backend.GameInfo.FindList("pet", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isPetLoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    public void LoadRank()
    {
        m_bro.Clear();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            LoginManager.Instance.UsserDataLoadFail();
            return;
        }

        try
        {
            // Ranking row, the last request of the load chain. Its copy step ends the load.
            m_backend.GameInfo.FindList("ranking", (callback) =>
            {
                if (callback.IsSuccess())
                {
                    m_bro = callback;
                    m_isRankLoadComplete = true;
                }
                else
                {
                    m_isLoadReplyFail = true;
                }
            });
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
        }
    }

    /// <summary>
    /// Copies the character row into ES2 keys, keeps its inDate and initialises Trainer with the
    /// stored name.
    /// </summary>
    public void LoadToSaveCharacter()
    {
        // Assumes the character FindList result has a rows array. An empty array fails the whole
        // load.
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());

        // Returns before the try, so the failure is reported once and no key is written.
        if (m_jd_Load["rows"].Count == 0)
        {
            Debug.Log("JsonCount Zero");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }
        try
        {
            // Each value is written to ES2 as soon as it parses. An exception part-way leaves the
            // earlier keys already overwritten while the load is marked failed.
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["CurrHat"]["N"].ToString()), "Curr_Hat");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["CurrTop"]["N"].ToString()), "Curr_Top");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["CurrBottom"]["N"].ToString()), "Curr_Bottom");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["CurrWeapon"]["N"].ToString()), "Curr_Weapon");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["CurrCase"]["N"].ToString()), "Curr_Case");
            // Older rows may hold these columns as N instead of S. The S read throws in that case,
            // and the N value is stored instead.
            try { ES2.Save(m_jd_Load["rows"][0]["Hat"]["S"].ToString(), "ProssHat"); }
            catch { ES2.Save(m_jd_Load["rows"][0]["Hat"]["N"].ToString(), "ProssHat"); }
            try { ES2.Save(m_jd_Load["rows"][0]["Top"]["S"].ToString(), "ProssTop"); }
            catch { ES2.Save(m_jd_Load["rows"][0]["Top"]["N"].ToString(), "ProssTop"); }
            try { ES2.Save(m_jd_Load["rows"][0]["Bottom"]["S"].ToString(), "ProssBottom"); }
            catch { ES2.Save(m_jd_Load["rows"][0]["Bottom"]["N"].ToString(), "ProssBottom"); }
            try { ES2.Save(m_jd_Load["rows"][0]["Weapon"]["S"].ToString(), "ProssWeapon"); }
            catch { ES2.Save(m_jd_Load["rows"][0]["Weapon"]["N"].ToString(), "ProssWeapon"); }
            try { ES2.Save(m_jd_Load["rows"][0]["Case"]["S"].ToString(), "ProssCase"); }
            catch { ES2.Save(m_jd_Load["rows"][0]["Case"]["N"].ToString(), "ProssCase"); }

            // Parsed with the invariant culture. Values that went through Math.Truncate on save
            // have no fractional part.
            ES2.Save(double.Parse(m_jd_Load["rows"][0]["Gold"]["N"].ToString(), CultureInfo.InvariantCulture), "Gold_d");

            // The index 0-3 order matches Accumulate_Etc in SaveCharacter. Fewer than four values
            // fails the load.
            string[] arrAccumulateEtc = m_jd_Load["rows"][0]["Accumulate_Etc"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(arrAccumulateEtc[0]), "AccumulateRewardAnt");
            ES2.Save(int.Parse(arrAccumulateEtc[1]), "AccumulateAntCompose");
            ES2.Save(int.Parse(arrAccumulateEtc[2]), "AccumulateEggSpawn");
            ES2.Save(int.Parse(arrAccumulateEtc[3]), "AccumulateKillEnemy");

            arrAccumulateEtc = m_jd_Load["rows"][0]["Etc_Money"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(arrAccumulateEtc[0]), "RedJelly");
            ES2.Save(int.Parse(arrAccumulateEtc[1]), "RainbowJelly");
            ES2.Save(int.Parse(arrAccumulateEtc[2]), "JellyPiece");
            // Rows with only three values have no Mileage; the missing index is ignored and the
            // local Mileage is left unchanged.
            try { ES2.Save(int.Parse(arrAccumulateEtc[3]), "Mileage"); }
            catch{}

            ES2.Save(int.Parse(m_jd_Load["rows"][0]["BiggerAntCode"]["N"].ToString()), "BiggerAntCodeNum");

            string[] arrBiggerBattleCode = m_jd_Load["rows"][0]["BiggerBattleCode"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(arrBiggerBattleCode[0]), "BiggerBossCodeNum");
            ES2.Save(int.Parse(arrBiggerBattleCode[1]), "BiggerManyAmountNum");

            // Overwrites the local LastSaveTime with the time string uploaded from the device that
            // made the save.
            ES2.Save(m_jd_Load["rows"][0]["SaveTime"]["S"].ToString(), "LastSaveTime");

            string[] battleWin = m_jd_Load["rows"][0]["BattleWin"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(battleWin[0]), "BossWin");
            ES2.Save(int.Parse(battleWin[1]), "ManyAmountWin");

            ES2.Save(int.Parse(m_jd_Load["rows"][0]["Begin_Tutorial"]["N"].ToString()), "Begin_Tutorial");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["CurrSpawnEgg"]["N"].ToString()), "CurrSpawnEgg");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["CurrAntPross"]["N"].ToString()), "CurrAntPross");
            // Restored here, so the next CheckLoadNewUserData compares against the loaded play
            // time.
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["PlayTime"]["N"].ToString()), "PlayTime");

            // Keeps the loaded row's key so the next save Updates it instead of Inserting a
            // duplicate.
            m_sCharacterIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();

            // Runs last, after every value is stored, so Init sees the restored data.
            Trainer.Instance.Init(m_jd_Load["rows"][0]["Name"]["S"].ToString());
        }
        catch
        {
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }

    }

    /// <summary>
    /// Restores the 5 gold levels and up to 10 red-jelly trainer levels. RJLevel indices 0-6 are
    /// required.
    /// </summary>
    public void LoadToSaveTrainer()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());
        if (m_jd_Load["rows"].Count == 0)
        {
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }
        try
        {
            string[] strArr = m_jd_Load["rows"][0]["GoldLevel"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(strArr[0]), "Trainer_G_Hp_Lv");
            ES2.Save(int.Parse(strArr[1]), "Trainer_G_Atk_Lv");
            ES2.Save(int.Parse(strArr[2]), "Trainer_G_GoldGain_Lv");
            ES2.Save(int.Parse(strArr[3]), "Trainer_G_CriProb_Lv");
            ES2.Save(int.Parse(strArr[4]), "Trainer_G_CriDmg_Lv");

            strArr = m_jd_Load["rows"][0]["RJLevel"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(strArr[0]), "Trainer_RJ_Hp_Lv");
            ES2.Save(int.Parse(strArr[1]), "Trainer_RJ_Atk_Lv");
            ES2.Save(int.Parse(strArr[2]), "Trainer_RJ_GoldGain_Lv");
            ES2.Save(int.Parse(strArr[3]), "Trainer_RJ_AtkSpeed_Lv");
            ES2.Save(int.Parse(strArr[4]), "Trainer_RJ_CriProb_Lv");
            ES2.Save(int.Parse(strArr[5]), "Trainer_RJ_CriDmg_Lv");
            ES2.Save(int.Parse(strArr[6]), "Trainer_RJ_Jackpot_Lv");
            // Indices 7-9 may be missing from shorter rows. Those levels then keep their local
            // values, and the rest of the row still loads.
            try
            {
                ES2.Save(int.Parse(strArr[7]), "Trainer_RJ_DmgReduce_Lv");
                ES2.Save(int.Parse(strArr[8]), "Trainer_RJ_Splash_Lv");
                ES2.Save(int.Parse(strArr[9]), "Trainer_RJ_PetAtk_Lv");
            }
            catch (Exception ex)
            {
                Debug.Log("Exception : " + ex.Message);
            }

            m_sTrainerIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch
        {
            Debug.Log("Exception 2");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// Restores the gene level and the ant upgrade levels. RJLevel indices 0-4 are required and
    /// index 5 is optional.
    /// </summary>
    public void LoadToSaveAnt()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());

        if (m_jd_Load["rows"].Count == 0)
        {
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }
        try
        {
            try
            {
                // The column may be S or N, as on the save side, where it is sent as a string.
                ES2.Save(int.Parse(m_jd_Load["rows"][0]["GoldLevel"]["S"].ToString()), "GeneModifi_Lv");
            }
            catch
            {
                ES2.Save(int.Parse(m_jd_Load["rows"][0]["GoldLevel"]["N"].ToString()), "GeneModifi_Lv");
            }

            string[] strArr = m_jd_Load["rows"][0]["RJLevel"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(strArr[0]), "Ant_RJ_Hp_Lv");
            ES2.Save(int.Parse(strArr[1]), "Ant_RJ_Atk_Lv");
            ES2.Save(int.Parse(strArr[2]), "Ant_RJ_AtkSpeed_Lv");
            ES2.Save(int.Parse(strArr[3]), "Ant_RJ_CriProb_Lv");
            ES2.Save(int.Parse(strArr[4]), "Ant_RJ_CriDmg_Lv");

            try
            {
                // Index 5 may be missing; its local value is then kept.
                ES2.Save(int.Parse(strArr[5]), "Ant_RJ_LvCopy_Lv");
            }
            catch { }

            m_sAntIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch
        {
            Debug.Log("Exception 3");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }
    }

    /// <summary>
    /// All 15 values across the three lists must be present; any missing one fails the load.
    /// </summary>
    public void LoadToSaveProduct()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());
        if (m_jd_Load["rows"].Count == 0)
        {
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }
        try
        {
            string[] strArr = m_jd_Load["rows"][0]["GoldLevel"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(strArr[0]), "Prod_G_SpawnTime_Lv");
            ES2.Save(int.Parse(strArr[1]), "Prod_G_SpawnNum_Lv");
            ES2.Save(int.Parse(strArr[2]), "Prod_G_AntPross_Lv");

            strArr = m_jd_Load["rows"][0]["RJLevel"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(strArr[0]), "Prod_RJ_02_StepSpawn_Lv");
            ES2.Save(int.Parse(strArr[1]), "Prod_RJ_03_StepSpawn_Lv");
            ES2.Save(int.Parse(strArr[2]), "Prod_RJ_04_StepSpawn_Lv");
            ES2.Save(int.Parse(strArr[3]), "Prod_RJ_05_StepSpawn_Lv");
            ES2.Save(int.Parse(strArr[4]), "Prod_RJ_06_StepSpawn_Lv");
            ES2.Save(int.Parse(strArr[5]), "Prod_RJ_07_StepSpawn_Lv");
            ES2.Save(int.Parse(strArr[6]), "Prod_RJ_DoubleSpawn_Lv");
            ES2.Save(int.Parse(strArr[7]), "Prod_RJ_CompNextAnt_Lv");
            ES2.Save(int.Parse(strArr[8]), "Prod_RJ_Resurrection_Lv");
            ES2.Save(int.Parse(strArr[9]), "Prod_RJ_FieldDoubleSpawn_Lv");

            strArr = m_jd_Load["rows"][0]["RBJLevel"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(strArr[0]), "Prod_RBJ_AutoCompose_Lv");
            ES2.Save(int.Parse(strArr[1]), "Prod_RBJ_AutoSpawn_Lv");

            m_sProductIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch
        {
            Debug.Log("Exception 4");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// Three levels, then three remaining times, read in SaveSkill's order.
    /// </summary>
    public void LoadToSaveSkill()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());

        if (m_jd_Load["rows"].Count == 0)
        {
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }

        try
        {
            string[] strArr = m_jd_Load["rows"][0]["RJLevel"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(strArr[0]), "Skill_RJ_DarkCloud_Lv");
            ES2.Save(int.Parse(strArr[1]), "Skill_RJ_Rage_Lv");
            ES2.Save(int.Parse(strArr[2]), "Skill_RJ_Bull_Lv");

            strArr = m_jd_Load["rows"][0]["RemainTime"]["S"].ToString().Split(',');
            // float.Parse uses the current culture, so it reads correctly only if the saving
            // device formatted the value in the same way.
            ES2.Save(float.Parse(strArr[0]), "LightningRemainTime");
            ES2.Save(float.Parse(strArr[1]), "RageRemainTime");
            ES2.Save(float.Parse(strArr[2]), "CowRemainTime");

            m_sSkillIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch
        {
            Debug.Log("Exception 5");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// Restores per-code values for codes 15-27 and starts the ant list that tier 01 completes.
    /// </summary>
    public void LoadToSaveAntTier_02()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());

        if (m_jd_Load["rows"].Count == 0)
        {
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }
        try
        {
            string[] arrAntNum = m_jd_Load["rows"][0]["AntNum"]["S"].ToString().Split(',');
            string[] arrAntUpgradeLv = m_jd_Load["rows"][0]["UpgradeLv"]["S"].ToString().Split(',');
            string[] arrSkillLv = m_jd_Load["rows"][0]["SkillLv"]["S"].ToString().Split(',');
            string[] arrMutantNum = m_jd_Load["rows"][0]["MutantNum"]["S"].ToString().Split(',');
            string[] arrActivityProb = m_jd_Load["rows"][0]["ActivityProb"]["S"].ToString().Split(',');
            string[] arrAbilityProb = m_jd_Load["rows"][0]["AbilityProb"]["S"].ToString().Split(',');
            string[] arrAntLock = m_jd_Load["rows"][0]["AntLock"]["S"].ToString().Split(',');
            string[] arrSkillExp = m_jd_Load["rows"][0]["SkillExp"]["S"].ToString().Split(',');
            // The ant list is rebuilt from scratch here. LoadToSaveAntTier_01 appends to it
            // afterwards.
            m_sLoadAnt = string.Empty;
            
            // Walks from the highest code down and writes each code once per owned ant, offset by
            // 15. Example: AntNum "2,0,1," gives "17," then "15,15,", i.e. "17,15,15,".
            for (int i = arrAntNum.Length - 1; i >= 0; i--)
            {
                // Skips the empty part that follows the trailing comma.
                if(string.IsNullOrEmpty(arrAntNum[i]))
                {
                    continue;
                }
                // The count is parsed on every loop check. A value that is not a number fails the
                // load.
                for(int j = 0; j < int.Parse(arrAntNum[i]); j++)
                {
                    m_sLoadAnt = m_sLoadAnt + (i + 15) + ",";
                }
            }

            // Runs over the UpgradeLv positions, and the other six per-code lists are indexed by
            // the same i, so each must be at least as long.
            for (int i = 0; i < arrAntUpgradeLv.Length; i++)
            {
                if(string.IsNullOrEmpty(arrAntUpgradeLv[i]))
                {
                    continue;
                }
                // Position i maps to ant code i + 15, so key Ant_015 comes from the first value.
                ES2.Save(int.Parse(arrAntUpgradeLv[i]), "Ant_" + (i + 15).ToString("000") + "UpgradeLevel");
                ES2.Save(int.Parse(arrSkillLv[i]), "Ant_" + (i + 15).ToString("000") + "_Skill_Lv");
                ES2.Save(int.Parse(arrMutantNum[i]), "Ant_" + (i + 15).ToString("000") + "_MutantNum");
                ES2.Save(int.Parse(arrActivityProb[i]), "Ant_" + (i + 15).ToString("000") + "_MutantProb");
                // AbilityProb was saved with two decimals and is parsed here with the current
                // culture.
                ES2.Save(float.Parse(arrAbilityProb[i]), "Ant_" + (i + 15).ToString("000") + "_MutantAbilityProb");
                ES2.Save(int.Parse(arrAntLock[i]), "Ant_" + (i + 15).ToString("000") + "_Lock");
                ES2.Save(int.Parse(arrSkillExp[i]), "Ant_" + (i + 15).ToString("000") + "_SkillExp");
            }

            m_sAntTier_02_Indate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch
        {
            Debug.Log("Exception 6");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// Restores per-code values for codes 0-14, finishes the ant list and writes it to ES2.
    /// </summary>
    public void LoadToSaveAntTier_01()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());

        if (m_jd_Load["rows"].Count == 0)
        {
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }
        try
        {
            string[] arrAntNum = m_jd_Load["rows"][0]["AntNum"]["S"].ToString().Split(',');
            string[] arrAntUpgradeLv = m_jd_Load["rows"][0]["UpgradeLv"]["S"].ToString().Split(',');
            string[] arrSkillLv = m_jd_Load["rows"][0]["SkillLv"]["S"].ToString().Split(',');
            string[] arrMutantNum = m_jd_Load["rows"][0]["MutantNum"]["S"].ToString().Split(',');
            string[] arrActivityProb = m_jd_Load["rows"][0]["ActivityProb"]["S"].ToString().Split(',');
            string[] arrAbilityProb = m_jd_Load["rows"][0]["AbilityProb"]["S"].ToString().Split(',');
            string[] arrAntLock = m_jd_Load["rows"][0]["AntLock"]["S"].ToString().Split(',');
            string[] arrSkillExp = m_jd_Load["rows"][0]["SkillExp"]["S"].ToString().Split(',');

            // Also walks highest code first, so codes 14 down to 0 follow the tier-02 codes.
            // Example: tier 02 gave "17,15,15," and AntNum "1,2," here appends "1,1,0,", storing
            // "17,15,15,1,1,0,".
            for (int i = arrAntNum.Length - 1; i >= 0; i--)
            {
                if (string.IsNullOrEmpty(arrAntNum[i]))
                {
                    continue;
                }
                for (int j = 0; j < int.Parse(arrAntNum[i]); j++)
                {
                    // Codes 0-14 are appended after the tier-02 codes. The combined string then
                    // becomes the list of ants on the field.
                    m_sLoadAnt = m_sLoadAnt + i + ",";
                }
            }

            // Written once both tiers have been parsed. If tier 02 failed, the chain stopped
            // before this step.
            ES2.Save(m_sLoadAnt, "SwipeContentCodeNum");

            for (int i = 0; i < arrAntUpgradeLv.Length; i++)
            {
                if(string.IsNullOrEmpty(arrAntUpgradeLv[i]))
                {
                    continue;
                }
                ES2.Save(int.Parse(arrAntUpgradeLv[i]), "Ant_" + i.ToString("000") + "UpgradeLevel");
                ES2.Save(int.Parse(arrSkillLv[i]), "Ant_" + i.ToString("000") + "_Skill_Lv");
                ES2.Save(int.Parse(arrMutantNum[i]), "Ant_" + i.ToString("000") + "_MutantNum");
                ES2.Save(int.Parse(arrActivityProb[i]), "Ant_" + i.ToString("000") + "_MutantProb");
                ES2.Save(float.Parse(arrAbilityProb[i]), "Ant_" + i.ToString("000") + "_MutantAbilityProb");
                ES2.Save(int.Parse(arrAntLock[i]), "Ant_" + i.ToString("000") + "_Lock");
                ES2.Save(int.Parse(arrSkillExp[i]), "Ant_" + i.ToString("000") + "_SkillExp");
            }

            m_sAntTier_01_Indate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch
        {
            Debug.Log("Exception 7");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// Restores as many trainer field levels as the list holds, skipping empty parts. A list longer
    /// than 26 writes extra keys.
    /// </summary>
    public void LoadToSaveTrainerField_01()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());

        if (m_jd_Load["rows"].Count == 0)
        {
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }
        try
        {
            string[] arrRBJLevel = m_jd_Load["rows"][0]["RBJLevel"]["S"].ToString().Split(',');
            for (int i = 0; i < arrRBJLevel.Length; i++ )
            {
                if(string.IsNullOrEmpty(arrRBJLevel[i]))
                {
                    continue;
                }
                ES2.Save(int.Parse(arrRBJLevel[i]), "TrainerField_" + i.ToString("00") + "_Lv");
            }

            m_sTrainerField_01_Indate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch
        {
            Debug.Log("Exception 8");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// Positions map to two-digit keys, for example position 3 of GeneralQuestLevel to
    /// Quest_General_03_Lv.
    /// </summary>
    public void LoadToSaveQuest()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());
        if (m_jd_Load["rows"].Count == 0)
        {
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }
        try
        {
            string[] arrOneDayComplete = m_jd_Load["rows"][0]["OneDayComplete"]["S"].ToString().Split(',');
            string[] OneDayQuest = m_jd_Load["rows"][0]["OneDayQuest"]["S"].ToString().Split(',');
            for (int i = 0; i < arrOneDayComplete.Length; i++)
            {
                if(string.IsNullOrEmpty(arrOneDayComplete[i]))
                {
                    continue;
                }
                ES2.Save(int.Parse(arrOneDayComplete[i]), "Quest_OneDay_" + i.ToString("00") + "_Complete");
                // OneDayQuest is indexed by the positions of arrOneDayComplete, so both lists must
                // be the same length.
                ES2.Save(int.Parse(OneDayQuest[i]), "Quest_OneDay_" + i.ToString("00"));
            }

            // The all-clear flag is a number column read through N, unlike the string lists around
            // it.
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["OneDayAllClear"]["N"].ToString()), "Quest_OneDay_AllClear_Complete");

            string[] strGeneralQuestLv = m_jd_Load["rows"][0]["GeneralQuestLevel"]["S"].ToString().Split(',');
            for (int i = 0; i < strGeneralQuestLv.Length; i++)
            {
                if(string.IsNullOrEmpty(strGeneralQuestLv[i]))
                {
                    continue;
                }
                ES2.Save(int.Parse(strGeneralQuestLv[i]), "Quest_General_" + i.ToString("00") + "_Lv");
            }

            string[] strRepeatQuest = m_jd_Load["rows"][0]["RepeatQuest"]["S"].ToString().Split(',');
            for (int i = 0; i < strRepeatQuest.Length; i++)
            {
                if(string.IsNullOrEmpty(strRepeatQuest[i]))
                {
                    continue;
                }
                ES2.Save(int.Parse(strRepeatQuest[i]), "Quest_Repeat_Accumulate_" + i.ToString("00"));
            }

            string[] strPresent = m_jd_Load["rows"][0]["Present"]["S"].ToString().Split(',');
            for(int i = 0; i < strPresent.Length; i++)
            {
                if(string.IsNullOrEmpty(strPresent[i]))
                {
                    continue;
                }
                ES2.Save(int.Parse(strPresent[i]), "Present_" + i.ToString("00"));
            }

            m_sQuestIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch
        {
            Debug.Log("Exception 9");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// Three ints back to the Status_Stage, Num_Stage and ArrivalStage keys.
    /// </summary>
    public void LoadToSaveStage()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());

        if (m_jd_Load["rows"].Count == 0)
        {
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }
        try
        {
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["StatusStage"]["N"].ToString()), "Status_Stage");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["NumStage"]["N"].ToString()), "Num_Stage");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["ArrivalStage"]["N"].ToString()), "ArrivalStage");

            m_sStageIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch
        {
            Debug.Log("Exception 10");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// The first two lists are read by fixed index; the boss and many-amount lists are read by
    /// position, however long they are.
    /// </summary>
    public void LoadToSaveRemainTime()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());
        if (m_jd_Load["rows"].Count == 0)
        {
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }
        try
        {
            string[] strArr = m_jd_Load["rows"][0]["Basic"]["S"].ToString().Split(',');
            ES2.Save(float.Parse(strArr[0]), "SpawnEggRemainTime");
            ES2.Save(float.Parse(strArr[1]), "AutoSpawnRemainTime");
            ES2.Save(float.Parse(strArr[2]), "AutoComposeRemainTime");

            strArr = m_jd_Load["rows"][0]["Store"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(strArr[0]), "Ads_G_RemainTime");
            ES2.Save(int.Parse(strArr[1]), "Ads_RJ_RemainTime");
            ES2.Save(int.Parse(strArr[2]), "Ads_RBJ_RemainTime");
            ES2.Save(int.Parse(strArr[3]), "Free_RJ_RemainTime");
            ES2.Save(int.Parse(strArr[4]), "Free_RBJ_RemainTime");
            
            strArr = m_jd_Load["rows"][0]["Boss"]["S"].ToString().Split(',');
            for(int i = 0; i < strArr.Length; i++)
            {
                if(string.IsNullOrEmpty(strArr[i]))
                {
                    continue;
                }
                // Every non-empty position gets a key, so a list longer than the current boss
                // chart still writes keys for the extra positions.
                ES2.Save(int.Parse(strArr[i]), "Boss_" + i.ToString("00") + "_RemainTime");
            }

            strArr = m_jd_Load["rows"][0]["ManyAmount"]["S"].ToString().Split(',');
            for (int i = 0; i < strArr.Length; i++)
            {
                if(string.IsNullOrEmpty(strArr[i]))
                {
                    continue;
                }
                ES2.Save(int.Parse(strArr[i]), "ManyAmount_" + i.ToString("00") + "_RemainTime");
            }

            m_sRemainTimeIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch
        {
            Debug.Log("Exception 11");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    public void LoadToSaveStore()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());

        if (m_jd_Load["rows"].Count == 0)
        {
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }
        try
        {
            string[] strArr = m_jd_Load["rows"][0]["Package"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(strArr[0]), "Removal_Ads_Package");
            ES2.Save(int.Parse(strArr[1]), "Start_Package");
            // Reads the fixed positions written by SaveStore, skipping the zero slots 2-9 and 14.
            // A row too short for these indices keeps the local values for the missing packages.
            try
            {
                ES2.Save(int.Parse(strArr[10]), "Limited_JellyPiece_Package");
                ES2.Save(int.Parse(strArr[11]), "Attendance_Package");
                ES2.Save(int.Parse(strArr[12]), "Limited_Synthesize_Package");
                ES2.Save(int.Parse(strArr[13]), "Limited_RedJelly_Package");
                ES2.Save(int.Parse(strArr[15]), "Limited_Synthesize_Small_Package");
                ES2.Save(int.Parse(strArr[16]), "Limited_RainbowJelly_Package");
                ES2.Save(int.Parse(strArr[17]), "Limited_RainbowJellyBomb_Package");
                ES2.Save(int.Parse(strArr[18]), "Limited_RainbowJelly_Small_Package");
            }
            catch(Exception ex)
            {
                Debug.Log("Exception : " + ex.Message);
            }

            m_sStoreIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch
        {
            Debug.Log("Exception 12");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    public void LoadToSaveStore_02()
    {
        // Returning here does not set m_isLoadFail, so CheckLoad goes on to the mine table.
        if(m_bro == null)
        {
            return;
        }
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());

        // From store_02 on, a missing row is not a failure. The inDate is cleared so the next save
        // Inserts, and the chain still moves on through CheckLoad.
        if (m_jd_Load["rows"].Count == 0)
        {
            m_sStore_02_Indate = string.Empty;
            return;
        }
        try
        {
            string[] strArr = m_jd_Load["rows"][0]["Package_01"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(strArr[0]), "Rainbow_Package_00_01");
            ES2.Save(int.Parse(strArr[1]), "Rainbow_Package_01_01");
            ES2.Save(int.Parse(strArr[2]), "Rainbow_Package_02_01");
            ES2.Save(int.Parse(strArr[3]), "Rainbow_Package_03_01");
            ES2.Save(int.Parse(strArr[4]), "RedJelly_Package_01");
            ES2.Save(int.Parse(strArr[5]), "synthesize_Package_00_01");
            ES2.Save(int.Parse(strArr[6]), "synthesize_Package_01_01");
            ES2.Save(int.Parse(strArr[7]), "synthesize_Package_02_01");
            ES2.Save(int.Parse(strArr[8]), "synthesize_Package_03_01");
            ES2.Save(int.Parse(strArr[9]), "JellyPiece_Package_01");

            strArr = m_jd_Load["rows"][0]["Limited_01"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(strArr[0]), "Limited_JellyPieceBomb_Package");
            ES2.Save(int.Parse(strArr[1]), "Limited_JellyPiece_Small_Package");

            m_sStore_02_Indate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch
        {
            Debug.Log("Exception 12");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// The mine table is still required: an empty result fails the load, unlike store_02 before it.
    /// </summary>
    public void LoadToSaveAntMine()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());

        if (m_jd_Load["rows"].Count == 0)
        {
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
            return;
        }
        try
        {
            string[] arrStrTemp = m_jd_Load["rows"][0]["GoldMineLv"]["S"].ToString().Split(',');
            for(int i = 0; i < arrStrTemp.Length; i++)
            {
                if(string.IsNullOrEmpty(arrStrTemp[i]))
                {
                    continue;
                }
                ES2.Save(int.Parse(arrStrTemp[i]), "AntGoldMine_" + i.ToString("00") + "_Lv");
            }

            arrStrTemp = m_jd_Load["rows"][0]["RJMineLv"]["S"].ToString().Split(',');
            for(int i = 0; i < arrStrTemp.Length; i++)
            {
                if(string.IsNullOrEmpty(arrStrTemp[i]))
                {
                    continue;
                }
                ES2.Save(int.Parse(arrStrTemp[i]), "AntRJMine_" + i.ToString("00") + "_Lv");
            }

            arrStrTemp = m_jd_Load["rows"][0]["RBJMineLv"]["S"].ToString().Split(',');
            for(int i = 0; i < arrStrTemp.Length; i++)
            {
                if(string.IsNullOrEmpty(arrStrTemp[i]))
                {
                    continue;
                }
                ES2.Save(int.Parse(arrStrTemp[i]), "AntRBJMine_" + i.ToString("00") + "_Lv");
            }

            arrStrTemp = m_jd_Load["rows"][0]["OpenMine"]["S"].ToString().Split(',');
            for(int i = 0; i < arrStrTemp.Length; i++)
            {
                if(string.IsNullOrEmpty(arrStrTemp[i]))
                {
                    continue;
                }
                // OpenMine keys have no zero padding: OpenMine_0, OpenMine_1, OpenMine_2.
                ES2.Save(int.Parse(arrStrTemp[i]), "OpenMine_" + i);
            }

            arrStrTemp = m_jd_Load["rows"][0]["CurrBoxNum"]["S"].ToString().Split(',');
            ES2.Save(int.Parse(arrStrTemp[0]), "CurrGoldMineNum");
            ES2.Save(int.Parse(arrStrTemp[1]), "CurrRJMineNum");
            ES2.Save(int.Parse(arrStrTemp[2]), "CurrRBJMineNum");

            arrStrTemp = m_jd_Load["rows"][0]["RemainTime"]["S"].ToString().Split(',');
            ES2.Save(float.Parse(arrStrTemp[0]), "GoldMineRemainTime");
            ES2.Save(float.Parse(arrStrTemp[1]), "RJMineRemainTime");
            ES2.Save(float.Parse(arrStrTemp[2]), "RBJMineRemainTime");

            m_sAntMineIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch
        {
            Debug.Log("Exception 13");
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// Optional table: an empty result clears the inDate and leaves the local ProssMercenary key as
    /// it was.
    /// </summary>
    public void LoadToSaveMercenary()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());
        if(m_jd_Load["rows"].Count == 0)
        {
            m_sMercenaryIndate = string.Empty;
            return;
        }
        try
        {
            StringBuilder sb = new StringBuilder();
            string[] strArr = m_jd_Load["rows"][0]["MercenaryNum"]["S"].ToString().Split(',');

            // Keeps the trailing-comma layout of the saved string; empty parts are dropped.
            for(int i = 0; i < strArr.Length; i++)
            {
                if(string.IsNullOrEmpty(strArr[i]))
                {
                    continue;
                }
                sb.Append(strArr[i]);
                sb.Append(",");
            }
            ES2.Save(sb.ToString(), "ProssMercenary");
            
            m_sMercenaryIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch(Exception ex)
        {
            Debug.Log("Exception 14");
            Debug.Log(ex.Message);
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// Optional table restoring the six tunnel values.
    /// </summary>
    public void LoadToSaveAntTunnel()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());

        if (m_jd_Load["rows"].Count == 0)
        {
            m_sAntTunnelIndate = string.Empty;
            return;
        }
        try
        {
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["BestFloor"]["N"].ToString()), "AntTunnelBestFloor");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["CurrFloor"]["N"].ToString()), "AntTunnelCurrFloor");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["CheckPointFloor"]["N"].ToString()), "AntTunnelCheckPointFloor");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["TicketNum"]["N"].ToString()), "AntTunnelTicket");
            // The ticket timer is the one value in this table parsed with the invariant culture.
            ES2.Save(float.Parse(m_jd_Load["rows"][0]["TicketRemainTime"]["N"].ToString(), CultureInfo.InvariantCulture), "TicketRemainTime");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["AccumulateKillEnemyAnt"]["N"].ToString()), "AccumulateKillEnemyAnt");

            m_sAntTunnelIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch(Exception ex)
        {
            Debug.Log("Exception 15");
            Debug.Log(ex.Message);
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// Optional table; restores the two attendance counters.
    /// </summary>
    void LoadToSaveAttendance()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());
        if (m_jd_Load["rows"].Count == 0)
        {
            m_sAttendanceIndate = string.Empty;
            return;
        }
        try
        {
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["AttendanceNum"]["N"].ToString()), "AttendanceNum");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["CheckAttendanceNum"]["N"].ToString()), "CheckAttendanceNum");

            m_sAttendanceIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch(Exception ex)
        {
            Debug.Log("Exception 16");
            Debug.Log(ex.Message);
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// Optional table; restores the four dungeon ints.
    /// </summary>
    void LoadToSaveDOWDungeon()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());
        if (m_jd_Load["rows"].Count == 0)
        {
            m_sDayOfWeekDungeonIndate = string.Empty;
            return;
        }
        try
        {
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["DOWCurrTicketNum"]["N"].ToString()), "DOWCurrTicketNum");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["DOWCurrLevel"]["N"].ToString()), "DOWCurrLevel");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["DOWArrivalLevel"]["N"].ToString()), "DOWArrivalLevel");
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["DOWTicketFillCount"]["N"].ToString()), "DOWTicketFillCount");

            m_sDayOfWeekDungeonIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch (Exception ex)
        {
            Debug.Log("Exception 17");
            Debug.Log(ex.Message);
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    void LoadToSaveAntSample()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());
        if (m_jd_Load["rows"].Count == 0)
        {
            m_sAntSampleIndate = string.Empty;
            return;
        }
        // Sample strings are stored as they come. Parsing them is left to whoever reads these
        // keys.
        try
        {
            ES2.Save(m_jd_Load["rows"][0]["BattleAntSampleLv"]["S"].ToString(), "BattleAntSampleLv");
            ES2.Save(m_jd_Load["rows"][0]["FossilAntSampleLv"]["S"].ToString(), "FossilAntSampleLv");
            ES2.Save(m_jd_Load["rows"][0]["AntQueenSampleLv"]["S"].ToString(), "AntQueenSampleLv");
            
            ES2.Save(m_jd_Load["rows"][0]["BattleAntSampleNum"]["S"].ToString(), "BattleAntSample");
            ES2.Save(m_jd_Load["rows"][0]["FossilAntSampleNum"]["S"].ToString(), "FossilAntSample");
            ES2.Save(m_jd_Load["rows"][0]["AntQueenSampleNum"]["S"].ToString(), "AntQueenSample");

            m_sAntSampleIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch (Exception ex)
        {
            Debug.Log("Exception 18");
            Debug.Log(ex.Message);
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    /// <summary>
    /// Optional table. CurrPet must be a number column, while ProssPet may be either type.
    /// </summary>
    void LoadToSavePet()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());
        if (m_jd_Load["rows"].Count == 0)
        {
            m_sPetIndate = string.Empty;
            return;
        }
        try
        {
            ES2.Save(int.Parse(m_jd_Load["rows"][0]["CurrPet"]["N"].ToString()), "CurrPet");
            // ProssPet may come back as S or N.
            try
            {
                ES2.Save(m_jd_Load["rows"][0]["ProssPet"]["S"].ToString(), "ProssPet");
            }
            catch
            {
                ES2.Save(m_jd_Load["rows"][0]["ProssPet"]["N"].ToString(), "ProssPet");
            }

            m_sPetIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        }
        catch (Exception ex)
        {
            Debug.Log("Exception 19");
            Debug.Log(ex.Message);
            LoginManager.Instance.UsserDataLoadFail();
            m_isLoadFail = true;
        }
    }

    public void LoadToSaveRank()
    {
        m_jd_Load = JsonMapper.ToObject(m_bro.GetReturnValue());
        // Last load step. The rank inDate is cleared when there is no row, and either path then
        // ends the load.
        if (m_jd_Load["rows"].Count <= 0)
        {
            m_sRankIndate = string.Empty;
            m_isLoadComplete = false;
            // New-user loads stay on the login screen, and every other load restarts through the
            // loading scene so all managers re-read local storage.
            if (m_isNewUserLoad)
            {
                m_isNewUserLoad = false;
                LoginManager.Instance.ReadyGameWithoutLoadButton();
            }
            else
            {
                SceneManager.LoadScene("scLoading");
            }
            return;
        }

        m_sRankIndate = m_jd_Load["rows"][0]["inDate"]["S"].ToString();
        m_isLoadComplete = false;
        if (m_isNewUserLoad)
        {
            m_isNewUserLoad = false;
            // Blocking server-time request. Offline or on failure it records the device clock
            // instead.
            string strUTCServerTime = GetReturnServerTime();
            // Records when this load happened. FixedUpdate compares it to server time for the 300
            // s load-button rule.
            ES2.Save(strUTCServerTime, "LastLoadTime");
            LoginManager.Instance.ReadyGameWithoutLoadButton();
        }
        else
        {
            SceneManager.LoadScene("scLoading");
        }
    }
    #endregion

    /// <summary>
    /// Writes every cached inDate to local storage under fixed keys. Any exception marks the
    /// current save run as failed.
    /// </summary>
    public void SaveIndate()
    {
        // Key names differ from the field names in places: the trainer field inDate goes to
        // TrainerFieldIndate and the day-of-week dungeon inDate to DOWDungeonIndate.
        try
        {
            ES2.Save(m_sCharacterIndate, "CharacterIndate");
            ES2.Save(m_sTrainerIndate, "TrainerIndate");
            ES2.Save(m_sAntIndate, "AntIndate");
            ES2.Save(m_sProductIndate, "ProductIndate");
            ES2.Save(m_sSkillIndate, "SkillIndate");
            ES2.Save(m_sAntTier_01_Indate, "AntTier_01_Indate");
            ES2.Save(m_sAntTier_02_Indate, "AntTier_02_Indate");
            ES2.Save(m_sTrainerField_01_Indate, "TrainerFieldIndate");
            ES2.Save(m_sQuestIndate, "QuestIndate");
            ES2.Save(m_sStageIndate, "StageIndate");
            ES2.Save(m_sRemainTimeIndate, "RemainTimeIndate");
            ES2.Save(m_sStoreIndate, "StoreIndate");
            ES2.Save(m_sStore_02_Indate, "Store_02_Indate");
            ES2.Save(m_sAntMineIndate, "AntMineIndate");
            ES2.Save(m_sMercenaryIndate, "MercenaryIndate");
            ES2.Save(m_sAntTunnelIndate, "AntTunnelIndate");
            ES2.Save(m_sAttendanceIndate, "AttendanceIndate");
            ES2.Save(m_sDayOfWeekDungeonIndate, "DOWDungeonIndate");
            ES2.Save(m_sAntSampleIndate, "AntSampleIndate");
            ES2.Save(m_sPetIndate, "PetIndate");
            ES2.Save(m_sRankIndate, "RankIndate");
        }
        catch
        {
            m_isSaveFail = true;
        }
    }

    void ResetIndate()
    {
        ES2.Save(m_sCharacterIndate, string.Empty);
        ES2.Save(m_sTrainerIndate, string.Empty);
        ES2.Save(m_sAntIndate, string.Empty);
        ES2.Save(m_sProductIndate, string.Empty);
        ES2.Save(m_sSkillIndate, string.Empty);
        ES2.Save(m_sAntTier_01_Indate, string.Empty);
        ES2.Save(m_sAntTier_02_Indate, string.Empty);
        ES2.Save(m_sTrainerField_01_Indate, string.Empty);
        ES2.Save(m_sQuestIndate, string.Empty);
        ES2.Save(m_sStageIndate, string.Empty);
        ES2.Save(m_sRemainTimeIndate, string.Empty);
        ES2.Save(m_sStoreIndate, string.Empty);
        ES2.Save(m_sAntMineIndate, string.Empty);
        ES2.Save(m_sMercenaryIndate, string.Empty);
        ES2.Save(m_sAntTunnelIndate, string.Empty);
        ES2.Save(m_sAttendanceIndate, string.Empty);
        ES2.Save(m_sDayOfWeekDungeonIndate, string.Empty);
        ES2.Save(m_sAntSampleIndate, string.Empty);
        ES2.Save(m_sPetIndate, string.Empty);
        ES2.Save(m_sRankIndate, string.Empty);
    }

    /*새로운 유저 데이터(ES2) 세팅*/
    public void SetTrainer()
    {
        // The cast assumes Play Games is the active Social platform.
        Trainer.Instance.Init(((PlayGamesLocalUser)Social.localUser).userName);
    }

    #region LoadIndate
    /// <summary>
    /// Looks up each table's row key in GameManager.m_sIndateTabeName order, one request at a time,
    /// before anything is written. The flag array is sized once, from that name list's length on
    /// first use.
    /// </summary>
    void StartLoadIndate()
    {
        if(m_isArrLoadIndate == null)
        {
            m_isArrLoadIndate = new bool[GameManager.Instance.m_sIndateTabeName.Length];
        }

        // Every slot is cleared, so a flag left from an earlier run cannot advance this one.
        for(int i = 0, n = m_isArrLoadIndate.Length; i < n; i++)
        {
            m_isArrLoadIndate[i] = false;
        }
        m_nLoadIndateIndex = 0;
        // Only the first lookup starts here; CheckLoadIndate starts each following one after the
        // previous reply.
        AsyncLoadIndate(GameManager.Instance.m_sIndateTabeName[m_nLoadIndateIndex]);
    }

    void CheckLoadIndate()
    {
        // Null until the first StartLoadIndate, so nothing happens before the first save.
        if(m_isArrLoadIndate == null)
        {
            return;
        }

        // Advances only when the slot for the current index is raised. A failure or 401 at any
        // table stops the lookup before the next one.
        if(m_isArrLoadIndate[m_nLoadIndateIndex])
        {
            m_isArrLoadIndate[m_nLoadIndateIndex] = false;
            // The failure check comes before the 401 check here, the reverse of CheckSave's order.
            if(m_isSaveFail)
            {
                GameOption.Instance.SaveFailReson(string.Format("Error : {0}_LoadIndate", GameManager.Instance.m_sIndateTabeName[m_nLoadIndateIndex]));
                m_isSaveComplete = true;
            }
            else if (m_isRefreshTokenExpiration)
            {
                RetryLoginForSave();
            }
            else if(m_nLoadIndateIndex >= m_isArrLoadIndate.Length - 1)
            {
                SaveCharacter();
            }
            else
            {
                m_nLoadIndateIndex++;
                AsyncLoadIndate(GameManager.Instance.m_sIndateTabeName[m_nLoadIndateIndex]);
            }
        }
    }

    /// <summary>
    /// Looks up one table's row and stores its inDate through SubstitueIndate. Every outcome raises
    /// the slot for the current index, so CheckLoadIndate always gets a step.
    /// </summary>
    void AsyncLoadIndate(string _stable)
    {
        try
        {
            m_backend.GameInfo.FindList(_stable, (callback) =>
            {
                // A null reply is treated as "no row" rather than an error.
                if (callback == null)
                {
                    SubstitueIndate(string.Empty);
                    // The callback writes the slot at the current index, which is correct only
                    // because a single lookup is in flight at a time.
                    m_isArrLoadIndate[m_nLoadIndateIndex] = true;
                }
                else if(callback.IsSuccess())
                {
                    // An empty result clears the cached inDate, so that table's save will Insert.
                    if (JsonMapper.ToObject(callback.GetReturnValue())["rows"].Count == 0)
                    {
                        SubstitueIndate(string.Empty);
                    }
                    else
                    {
                        // Only the first row's inDate is kept.
                        SubstitueIndate(JsonMapper.ToObject(callback.GetReturnValue())["rows"][0]["inDate"]["S"].ToString());
                    }
                    m_isArrLoadIndate[m_nLoadIndateIndex] = true;
                }
                else
                {
                    // A 401 sets the refresh flag, so CheckLoadIndate logs in again and restarts
                    // the save instead of failing it.
                    if(callback.GetStatusCode().Equals("401"))
                    {
                        m_isRefreshTokenExpiration = true;
                    }
                    else
                    {
                        m_isSaveFail = true;
                    }
                    
                    m_isArrLoadIndate[m_nLoadIndateIndex] = true;
                }
            });
        }
        catch
        {
            // An exception while starting the request is treated like a failed reply: the run
            // fails and the slot is raised so the lookup ends.
            m_isSaveFail = true;
            m_isArrLoadIndate[m_nLoadIndateIndex] = true;
        }
    }

    void SubstitueIndate(string _sIndate)
    {
        // Logs the table name with the inDate, which is empty when no row was found. A position
        // with no matching case below is logged but stored nowhere.
        Debug.Log(string.Format("{0}_Indate {1}", GameManager.Instance.m_sIndateTabeName[m_nLoadIndateIndex], _sIndate));
        // Casts the list position to GameManager.Indate, so that enum's order must match the order
        // of m_sIndateTabeName.
        switch ((GameManager.Indate)(m_nLoadIndateIndex))
        {
            case GameManager.Indate.character:
                m_sCharacterIndate = _sIndate;
                break;
            case GameManager.Indate.trainer:
                m_sTrainerIndate = _sIndate;
                break;
            case GameManager.Indate.ant:
                m_sAntIndate = _sIndate;
                break;
            case GameManager.Indate.product:
                m_sProductIndate = _sIndate;
                break;
            case GameManager.Indate.skill:
                m_sSkillIndate = _sIndate;
                break;
            case GameManager.Indate.antTier_01:
                m_sAntTier_01_Indate = _sIndate;
                break;
            case GameManager.Indate.antTier_02:
                m_sAntTier_02_Indate = _sIndate;
                break;
            case GameManager.Indate.trainerField_01:
                m_sTrainerField_01_Indate = _sIndate;
                break;
            case GameManager.Indate.quest:
                m_sQuestIndate = _sIndate;
                break;
            case GameManager.Indate.stage:
                m_sStageIndate = _sIndate;
                break;
            case GameManager.Indate.remainTime:
                m_sRemainTimeIndate = _sIndate;
                break;
            case GameManager.Indate.store:
                m_sStoreIndate = _sIndate;
                break;
            case GameManager.Indate.store_02:
                m_sStore_02_Indate = _sIndate;
                break;
            case GameManager.Indate.antMine:
                m_sAntMineIndate = _sIndate;
                break;
            case GameManager.Indate.mercenary:
                m_sMercenaryIndate = _sIndate;
                break;
            case GameManager.Indate.antTunnel:
                m_sAntTunnelIndate = _sIndate;
                break;
            case GameManager.Indate.attendance:
                m_sAttendanceIndate = _sIndate;
                break;
            case GameManager.Indate.dayOfWeekDungeon:
                m_sDayOfWeekDungeonIndate = _sIndate;
                break;
            case GameManager.Indate.antSample:
                m_sAntSampleIndate = _sIndate;
                break;
            case GameManager.Indate.pet:
                m_sPetIndate = _sIndate;
                break;
            case GameManager.Indate.ranking:
                m_sRankIndate = _sIndate;
                break;
        }
    }
    #endregion

    /// <summary>
    /// Polls for the Play Games ID token every 0.1 s. After 30 tries (about 3 s), it uses the
    /// stored token under "AT" if there is one, or else tries a direct backend login. A failed
    /// login reports the failure and ends the loop.
    /// </summary>
    IEnumerator Co_CheckGoogleIdToken()
    {
        int nCount = 0;
        string sToken;
        BackendReturnObject bro;
        while (true)
        {
            sToken = GetGoogleToken();
            if (!string.IsNullOrEmpty(sToken))
            {
                break;
            }

            yield return YieldInstructionCache.WaitForSeconds(0.1f);
            nCount++;
            if (nCount >= 30)
            {
                // AT holds the token stored after an earlier sign-up attempt by this coroutine.
                sToken = CustomUtile.ES2_Load<string>("AT", string.Empty);
                if (!string.IsNullOrEmpty(sToken))
                {
                    // Leaves the loop with the stored token and goes on to the sign-up below.
                    break;
                }

                // Blocking login inside the coroutine; success skips the sign-up and goes straight
                // to chart loading.
                bro = m_backend.BMember.Login();
                if (bro.IsSuccess())
                {
                    ES2.Save(true, "googleLogin");
                    Debug.Log("Login Success");
                    AsyncGetChart();
                    yield break;
                }
                else
                {
                    ES2.Save(false, "googleLogin");
                    Debug.LogError("GoogleLogin Fail");
                    PlayGamesPlatform.Instance.SignOut();
                    LoginManager.Instance.LoginFail();
                    yield break;
                }
            }
        }

        // Synchronous sign-up with the token obtained above.
        bro = m_backend.BMember.SignUp(sToken, FederationType.Google, string.Empty);

        // Yielding a value that is not a yield instruction makes Unity resume the coroutine on the
        // next frame; the sign-up result is already in bro.
        yield return bro;

        // The token is stored whether or not the sign-up succeeded, so it becomes the fallback for
        // the next attempt.
        ES2.Save(sToken, "AT");

        if (bro.IsSuccess())
        {
            Debug.Log("SignUp Success");
            ES2.Save(true, "googleLogin");
            // The nickname result is not checked; chart loading continues either way.
            bro = m_backend.BMember.CreateNickname(true, ((PlayGamesLocalUser)Social.localUser).userName);
            AsyncGetChart();
        }
        else
        {
            ES2.Save(false, "googleLogin");
            Debug.LogError("SignUp Fail");
            PlayGamesPlatform.Instance.SignOut();
            // On failure the user is signed out and the whole Google sign-up starts over.
            GoogleSignUp();
        }
    }
}
