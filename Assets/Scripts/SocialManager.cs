/*
 * Runs a friend and message screen on the BackEnd social API. It loads friend lists, incoming
 * friend requests, and sent and received messages, and lets the player search a nickname, send or
 * answer requests, unfriend, and write or delete messages. Each server call follows one path: a
 * method checks reachability and starts a BackEnd call, whose callback only stores the
 * BackendReturnObject and sets a completion flag. Update polls the flags and, on success, builds
 * or edits UI rows; on status code 401 it calls
 * BackEndManager.Instance.AsyncRefreshForGoogleLogin. Several calls share one result field and the
 * single m_sFriendIndate target, so the row acted on is whichever target was set last. Escape is
 * routed through GameManager.Instance.OnCurrEscape, which each panel points at its own close
 * method.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using BackEnd;
using LitJson;

public class SocialManager : MonoBehaviour
{
    /// <summary>
    /// Each flag is set to true by a BackEnd callback when its call finishes, and is read and
    /// cleared by Update, which then runs the matching UI step. The flags carry no result
    /// themselves; that sits in the m_bro_ fields below.
    /// </summary>
    bool m_isCompleteReceiveFriendList; // 친구 불러오기 완료
    bool m_isCompleteRequestFriendList; // 요청받은 친구 불러오기 완료
    bool m_isCompleteSearchFriend; // 친구 검색 완료
    bool m_isCompleteRequestFriend; // 친구 요청 완료
    bool m_isCompleteRequestFriendRefuse; // 친구 요청 거절 완료
    bool m_isCompleteRequestFriendAcceptance; // 친구 요청 수락 완료
    bool m_isCompleteRemoveFriend; // 친구 삭제 완료
    bool m_isCompleteWriteMessage; // 메시지 보내기 완료
    bool m_isCompleteSendMessaageList; // 보낸 메시지 불러오기 완료
    bool m_isCompleteReceiveMessageList; // 받은 메시지 불러오기 완료
    bool m_isCompleteRemoveSendMessage; // 보낸 메시지 삭제 완료
    bool m_isCompleteRemoveReceiveMessage; // 받은 메시지 삭제 완료

    /// <summary>
    /// Latest result for each group of calls, and several are written by more than one call.
    /// m_bro_friendList is written by GetFriendList and BreakFriend. m_bro_requestFriendList is
    /// written by the request list, RejectFriend and AcceptFriend. m_bro_searchFriend is written by
    /// the nickname lookup and the friend request. m_bro_sendMessage is written by sending, listing
    /// and deleting sent messages. Update therefore reads whichever callback wrote last.
    /// </summary>
    BackendReturnObject m_bro_friendList;
    BackendReturnObject m_bro_requestFriendList;
    BackendReturnObject m_bro_searchFriend;
    BackendReturnObject m_bro_writeMessage;
    BackendReturnObject m_bro_sendMessage;
    BackendReturnObject m_bro_receiveMessage;

    #region 친구
    /// <summary>
    /// Row components now on screen, in the order of the server rows they were last filled from.
    /// Both lists stay null until the first matching Create method runs.
    /// </summary>
    List<FriendListContent> m_listFriendListContent;
    List<RequestFriendListContent> m_listRequestFriendListContent;

    string m_sSearchFriendName; // 찾을 친구 닉네임
    /// <summary>
    /// Target inDate for the latest refuse, accept, unfriend or message deletion.
    /// DeleteRequestFriend and RemoveFriendListContent compare row inDates against it when their
    /// result arrives.
    /// </summary>
    string m_sFriendIndate;
    #endregion //친구

    public static SocialManager Instance;
    private void Awake()
    {
        // Each Awake overwrites the static reference, so with several instances the last one
        // awakened is the one other scripts reach through Instance.
        Instance = this;
    }

    public GameObject m_friendPanel;
    /// <summary>
    /// Parallel arrays indexed by tab number. OnClick_Tab loops over the image array's length and
    /// uses the same index into the panel array, so the panel array needs at least as many entries.
    /// </summary>
    public Image[] m_arrButtonImage;
    public GameObject[] m_arrPanel;

    private void Start()
    {

        // Selecting index 0 in each tab group greys that button, shows its panel and hides the
        // rest, so the screen opens on a known tab before any data arrives.
        OnClick_Tab(0);
        OnClick_Tab_FriendList(0);
        OnClick_Tab_Message(0);

        // The four loads start together. Each result is applied later by Update when its flag is
        // set, in whatever order the callbacks finish.
        RefreshFriendList();
        RefreshRequstFriendList();
        RefreshSendMessage();
        RefreshReceiveMessage();
    }

    #region 친구
    [Header("FriendList")]
    public Image[] m_arrFriendListSubButtonImage;
    public GameObject[] m_arrFriendListSubPanel;
    public GameObject m_friendListContentPrefab;
    public Transform m_friendListContentTr;
    public GameObject m_requestFriendListContentPrefab;
    public Transform m_requestFriendListContentTr;

    public GameObject m_friendRemoveCheckPanel;
    public Text m_removeFriendNameText;

    [Header("SearchFriend")]
    public InputField m_searchInputField;
    public GameObject m_searchFriendPanel;
    public Text m_searchFriendNameText;
    public Text m_searchFrindRequestText;
    public Button m_searchFriendRequestButton;
    public string m_sSearchFriendIndate;
    #endregion // 친구

    #region 메세지
    [Header("Message")]
    public GameObject m_writeMessagePanel;
    public Text m_writeMessageText;
    public Text m_writeMessageToName;
    public InputField m_writeMessageInputField;
    string m_sWriteMessageToIndate;

    public Image[] m_arrMessageButtonImage;
    public GameObject[] m_arrMessageScrollView;

    List<FriendMessage> m_listReceiveMessage;
    List<FriendMessage> m_listSendMessage;
    public GameObject m_sendMessageContentPrefab;
    public GameObject m_receiveMessageContentPrefab;
    public Transform m_sendMessageContentTr;
    public Transform m_receiveMessageContentTr;

    public GameObject m_messageViewPanel;
    public Text m_messageViewNameText;
    public Text m_messageViewContentText;
    #endregion // 메세지

    /// <summary>
    /// Checks the completion flags once per frame in a fixed order. Each branch clears its flag
    /// first so a result is handled once, then runs the UI step on success or asks BackEndManager
    /// to refresh login on 401. Any other failure leaves the UI unchanged with the flag cleared.
    /// </summary>
    private void Update()
    {
        if (m_isCompleteReceiveFriendList)
        {
            m_isCompleteReceiveFriendList = false;

            if (m_bro_friendList.IsSuccess())
            {
                CreateFriendList();
            }
            else if (m_bro_friendList.GetStatusCode().Equals("401"))
            {
                // The failed call is not repeated here after the login refresh is requested.
                BackEndManager.Instance.AsyncRefreshForGoogleLogin();
            }
        }
        if (m_isCompleteRequestFriendList)
        {
            m_isCompleteRequestFriendList = false;
            if (m_bro_requestFriendList.IsSuccess())
            {
                CreateRequestFriendList();
            }
            else if (m_bro_requestFriendList.GetStatusCode().Equals("401"))
            {
                BackEndManager.Instance.AsyncRefreshForGoogleLogin();
            }
        }
        if (m_isCompleteRequestFriendRefuse)
        {
            m_isCompleteRequestFriendRefuse = false;
            // Refuse and accept both report through m_bro_requestFriendList, the same field the
            // request list load uses.
            if (m_bro_requestFriendList.IsSuccess())
            {
                DeleteRequestFriend();
            }
            else if (m_bro_requestFriendList.GetStatusCode().Equals("401"))
            {
                BackEndManager.Instance.AsyncRefreshForGoogleLogin();
            }
        }
        if (m_isCompleteRequestFriendAcceptance)
        {
            m_isCompleteRequestFriendAcceptance = false;
            if (m_bro_requestFriendList.IsSuccess())
            {
                // Accepting removes the request row for m_sFriendIndate, then reloads the friend
                // list so the new friend shows once the next GetFriendList result is handled.
                DeleteRequestFriend();
                RefreshFriendList();
            }
            else if (m_bro_requestFriendList.GetStatusCode().Equals("401"))
            {
                BackEndManager.Instance.AsyncRefreshForGoogleLogin();
            }
        }
        if (m_isCompleteSearchFriend)
        {
            m_isCompleteSearchFriend = false;
            if (m_bro_searchFriend.IsSuccess())
            {
                ShowSearchFriend();
            }
            else if (m_bro_searchFriend.GetStatusCode().Equals("401"))
            {
                BackEndManager.Instance.AsyncRefreshForGoogleLogin();
            }
        }
        if (m_isCompleteRequestFriend)
        {
            m_isCompleteRequestFriend = false;
            // The friend request result arrives in m_bro_searchFriend, shared with the nickname
            // lookup. Success switches the search panel's button to its sent state.
            if (m_bro_searchFriend.IsSuccess())
            {
                SuccessRequestFriend();
            }
            else if (m_bro_searchFriend.GetStatusCode().Equals("401"))
            {
                BackEndManager.Instance.AsyncRefreshForGoogleLogin();
            }
        }
        if (m_isCompleteRemoveFriend)
        {
            m_isCompleteRemoveFriend = false;
            // BreakFriend reports through m_bro_friendList. On success only the local row for
            // m_sFriendIndate is removed; the list is not reloaded.
            if (m_bro_friendList.IsSuccess())
            {
                RemoveFriendListContent();
            }
            else if (m_bro_friendList.GetStatusCode().Equals("401"))
            {
                BackEndManager.Instance.AsyncRefreshForGoogleLogin();
            }
        }
        if (m_isCompleteWriteMessage)
        {
            m_isCompleteWriteMessage = false;
            if (m_bro_sendMessage.IsSuccess())
            {
                // A sent message is not added locally. The whole sent list is fetched again and
                // rebuilt by CreateSendMessage.
                RefreshSendMessage();
            }
            else if (m_bro_sendMessage.GetStatusCode().Equals("401"))
            {
                BackEndManager.Instance.AsyncRefreshForGoogleLogin();
            }
        }
        if (m_isCompleteSendMessaageList)
        {
            m_isCompleteSendMessaageList = false;
            if (m_bro_sendMessage.IsSuccess())
            {
                CreateSendMessage();
            }
            else if (m_bro_sendMessage.GetStatusCode().Equals("401"))
            {
                BackEndManager.Instance.AsyncRefreshForGoogleLogin();
            }
        }
        if (m_isCompleteRemoveSendMessage)
        {
            m_isCompleteRemoveSendMessage = false;
            if (m_bro_sendMessage.IsSuccess())
            {
                // Deleting a sent message also re-fetches the sent list instead of removing the
                // row by inDate.
                RefreshSendMessage();
            }
            else if (m_bro_sendMessage.GetStatusCode().Equals("401"))
            {
                BackEndManager.Instance.AsyncRefreshForGoogleLogin();
            }
        }
        if (m_isCompleteReceiveMessageList)
        {
            m_isCompleteReceiveMessageList = false;
            if (m_bro_receiveMessage.IsSuccess())
            {
                CreateReceiveMessage();
            }
            else if (m_bro_receiveMessage.GetStatusCode().Equals("401"))
            {
                BackEndManager.Instance.AsyncRefreshForGoogleLogin();
            }
        }
        if (m_isCompleteRemoveReceiveMessage)
        {
            m_isCompleteRemoveReceiveMessage = false;
            if (m_bro_receiveMessage.IsSuccess())
            {
                // A deleted received message is handled the same way: the received list is fetched
                // again and rebuilt by CreateReceiveMessage.
                RefreshReceiveMessage();
            }
            else if (m_bro_receiveMessage.GetStatusCode().Equals("401"))
            {
                BackEndManager.Instance.AsyncRefreshForGoogleLogin();
            }
        }
    }

    #region 친구
    public void RefreshFriendList()
    {
        // When offline it returns without setting any flag, so the shown rows stay as they are.
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }

        BackEndManager.Instance.m_backend.Social.Friend.GetFriendList(delegate (BackendReturnObject callback)
        {
            m_bro_friendList = callback;
            m_isCompleteReceiveFriendList = true;
        });
    }
    /// <summary>
    /// Brings the friend rows in line with the rows array of the latest result by reusing row
    /// objects by position. Example: with 2 rows shown and 3 returned, rows 0 and 1 are
    /// re-initialised and one new row is instantiated for JSON row 2.
    /// </summary>
    private void CreateFriendList()
    {
        if (m_listFriendListContent == null)
        {
            m_listFriendListContent = new List<FriendListContent>();
        }
        if (m_bro_friendList == null) { return; }

        JsonData _json = JsonMapper.ToObject(m_bro_friendList.GetReturnValue());
        // An empty result with rows on screen deletes every row and clears the list. An empty
        // result with nothing shown falls through to the creation loop, which runs zero times.
        if (_json["rows"].Count == 0 && m_listFriendListContent.Count > 0)
        {
            int _listFriendListContentCount = m_listFriendListContent.Count;
            for (int i = 0; i < _listFriendListContentCount; ++i)
            {
                m_listFriendListContent[i].Delete();
            }
            m_listFriendListContent.Clear();
            return;
        }

        if (m_listFriendListContent.Count == 0) // 최초 생성
        {
            for (int i = 0; i < _json["rows"].Count; ++i)
            {
                FriendListContent _listContent = Instantiate(m_friendListContentPrefab, m_friendListContentTr).GetComponent<FriendListContent>();
                // Each field's value sits under an "S" key inside the returned row.
                _listContent.Init(_json["rows"][i]["nickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString());
                m_listFriendListContent.Add(_listContent);
            }
        }
        else
        {
            int _rowsCount = _json["rows"].Count;           // 이번에 친구 수
            int _listFriendListContentCount = m_listFriendListContent.Count;    // 이전에 친구 수
            // Shrinking case: the first _rowsCount rows are refilled, then the surplus rows are
            // deleted and removed in one RemoveRange. For example, 5 shown and 2 returned removes
            // indexes 2 to 4.
            if (_listFriendListContentCount > _rowsCount)
            {
                for (int i = 0; i < _rowsCount; ++i)
                {
                    m_listFriendListContent[i].Init(_json["rows"][i]["nickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString());
                }
                for (int i = _rowsCount; i < _listFriendListContentCount; ++i)
                {
                    m_listFriendListContent[i].Delete();
                }
                m_listFriendListContent.RemoveRange(_rowsCount, _listFriendListContentCount - _rowsCount);
            }
            else
            {
                // Growing or equal case: every existing row is refilled and _rowsCount counts down
                // to the number still missing. For example, 5 returned and 3 shown leaves 2.
                for (int i = 0; i < _listFriendListContentCount; ++i)
                {
                    m_listFriendListContent[i].Init(_json["rows"][i]["nickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString());
                    _rowsCount--;
                }
                if (_rowsCount > 0)
                {
                    // New rows take JSON indexes from the old row count up to the returned count,
                    // continuing where the refill stopped.
                    for (int i = _listFriendListContentCount; i < _listFriendListContentCount + _rowsCount; ++i)
                    {
                        FriendListContent _listContent = Instantiate(m_friendListContentPrefab, m_friendListContentTr).GetComponent<FriendListContent>();
                        _listContent.Init(_json["rows"][i]["nickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString());
                        m_listFriendListContent.Add(_listContent);
                    }
                }
            }
        }
    }

    public void RefreshRequstFriendList()
    {
        // Offline it returns with no flag set, leaving the request rows unchanged.
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }

        BackEndManager.Instance.m_backend.Social.Friend.GetRequestedFrinedList(delegate (BackendReturnObject callback)
        {
            m_bro_requestFriendList = callback;
            m_isCompleteRequestFriendList = true;
        });
    }
    /// <summary>
    /// Fills the requested-friend rows by position, like CreateFriendList: rows beyond the returned
    /// count are removed, so an empty result clears every row.
    /// </summary>
    public void CreateRequestFriendList()
    {
        if (m_listRequestFriendListContent == null)
        {
            m_listRequestFriendListContent = new List<RequestFriendListContent>();
        }
        if (m_bro_requestFriendList == null) { return; }

        JsonData _json = JsonMapper.ToObject(m_bro_requestFriendList.GetReturnValue());
        // Nothing returned and nothing shown: returns without touching the list.
        if (_json["rows"].Count == 0 && m_listRequestFriendListContent.Count == 0) { return; }

        if (m_listRequestFriendListContent.Count == 0) // 최초 생성
        {
            for (int i = 0; i < _json["rows"].Count; ++i)
            {
                RequestFriendListContent _listContent = Instantiate(m_requestFriendListContentPrefab, m_requestFriendListContentTr).GetComponent<RequestFriendListContent>();
                _listContent.Init(_json["rows"][i]["nickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString());
                m_listRequestFriendListContent.Add(_listContent);
            }
        }
        else
        {
            int _rowsCount = _json["rows"].Count;           // 이번에 친구 수
            int _listFriendListContentCount = m_listRequestFriendListContent.Count;    // 이전에 친구 수
            if (_listFriendListContentCount > _rowsCount)
            {
                for (int i = _rowsCount; i < _listFriendListContentCount; ++i)
                {
                    m_listRequestFriendListContent[i].Delete();
                }
                m_listRequestFriendListContent.RemoveRange(_rowsCount, _listFriendListContentCount - _rowsCount);
                // After trimming, the refill below covers only the rows that remain, so _rowsCount
                // reaches zero and no new rows are made.
                _listFriendListContentCount = _rowsCount;
            }
            // Rows beyond the returned count were removed above, so every remaining row has a
            // matching JSON row.
            for (int i = 0; i < _listFriendListContentCount; ++i)
            {
                m_listRequestFriendListContent[i].Init(_json["rows"][i]["nickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString());
                // _rowsCount ends as the number of JSON rows with no row object yet. For example,
                // 4 returned and 1 shown leaves 3 to instantiate.
                _rowsCount--;
            }
            if (_rowsCount > 0)
            {
                for (int i = _listFriendListContentCount; i < _listFriendListContentCount + _rowsCount; ++i)
                {
                    RequestFriendListContent _listContent = Instantiate(m_requestFriendListContentPrefab, m_requestFriendListContentTr).GetComponent<RequestFriendListContent>();
                    _listContent.Init(_json["rows"][i]["nickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString());
                    m_listRequestFriendListContent.Add(_listContent);
                }
            }
        }
    }

    /// <summary>
    /// Looks up a nickname's inDate on the server. It skips the lookup when the name is the
    /// player's own (Trainer.Instance.m_sName) or matches a shown friend row, and those cases
    /// return with no feedback. The name is stored before the checks so ShowSearchFriend can
    /// display it.
    /// </summary>
    void SearchFriend(string _sName)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }

        m_sSearchFriendName = _sName;
        if (m_sSearchFriendName.Equals(Trainer.Instance.m_sName))
        {
            return;
        }
        if (m_listFriendListContent != null)
        {
            int _friendListCount = m_listFriendListContent.Count;
            for (int i = 0; i < _friendListCount; ++i)
            {
                if (m_sSearchFriendName.Equals(m_listFriendListContent[i].m_sNickname))
                {
                    return;
                }
            }
        }
        // The result is handled by ShowSearchFriend from Update.
        BackEndManager.Instance.m_backend.Social.GetGamerIndateByNickname(m_sSearchFriendName, delegate (BackendReturnObject callback)
        {
            m_bro_searchFriend = callback;
            m_isCompleteSearchFriend = true;
        });
    }
    /// <summary>
    /// Opens the search result panel for the first returned row. An empty rows array leaves the
    /// panel and m_sSearchFriendIndate as they were.
    /// </summary>
    void ShowSearchFriend()
    {
        if (m_bro_searchFriend == null) { return; }

        JsonData _json = JsonMapper.ToObject(m_bro_searchFriend.GetReturnValue());
        if (_json["rows"].Count == 0) { return; }

        // This inDate is what RequestFriend sends and what OnClick_RequestFriend checks before
        // sending.
        m_sSearchFriendIndate = _json["rows"][0]["inDate"]["S"].ToString();
        m_searchFriendNameText.text = m_sSearchFriendName;
        m_searchFrindRequestText.text = "친구\n요청";
        // Re-enables the button, since SuccessRequestFriend disables it after an earlier request.
        m_searchFriendRequestButton.enabled = true;
        m_searchFriendPanel.SetActive(true);
    }
    /// <summary>
    /// Sends a friend request to the last searched player's inDate. The result lands in
    /// m_bro_searchFriend and is handled by SuccessRequestFriend.
    /// </summary>
    void RequestFriend()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }

        BackEndManager.Instance.m_backend.Social.Friend.RequestFrined(m_sSearchFriendIndate, delegate (BackendReturnObject callback)
        {
            m_bro_searchFriend = callback;
            m_isCompleteRequestFriend = true;
        });
    }
    /// <summary>
    /// Marks the request as sent and disables the button, so the same result can't be requested
    /// again until another search shows the panel.
    /// </summary>
    void SuccessRequestFriend()
    {
        m_searchFrindRequestText.text = "요청\n보냄";
        m_searchFriendRequestButton.enabled = false;
    }

    public void RequestFriend_Refuse(string m_sIndate) // 친구 요청 거절하기
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }
        // The inDate is stored before the call so DeleteRequestFriend can find the row when Update
        // handles the result.
        m_sFriendIndate = m_sIndate;
        BackEndManager.Instance.m_backend.Social.Friend.RejectFriend(m_sFriendIndate, delegate (BackendReturnObject callback)
        {
            m_bro_requestFriendList = callback;
            m_isCompleteRequestFriendRefuse = true;
        });
    }
    public void RequestFriend_Acceptance(string m_sIndate) // 친구 요청 수락하기
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }
        m_sFriendIndate = m_sIndate;
        // Uses the same stored target as refusing; on success Update removes the request row and
        // reloads the friends.
        BackEndManager.Instance.m_backend.Social.Friend.AcceptFriend(m_sFriendIndate, delegate (BackendReturnObject callback)
        {
            m_bro_requestFriendList = callback;
            m_isCompleteRequestFriendAcceptance = true;
        });
    }
    /// <summary>
    /// Finds the first request row whose inDate equals m_sFriendIndate, calls its Delete and drops
    /// it from the list; with no match nothing changes. Called after a refuse or accept succeeds.
    /// </summary>
    public void DeleteRequestFriend()
    {
        // Returns at once when no request rows exist, which also covers a result arriving before
        // the request list was first built.
        if (m_listRequestFriendListContent == null || m_listRequestFriendListContent.Count == 0) { return; }

        int _requestFriendListCount = m_listRequestFriendListContent.Count;
        int _indexNumber = -1;
        for (int i = 0; i < _requestFriendListCount; ++i)
        {
            if (m_sFriendIndate.Equals(m_listRequestFriendListContent[i].m_sIndate))
            {
                m_listRequestFriendListContent[i].Delete();
                _indexNumber = i;
                break;
            }
        }
        if (_indexNumber >= 0)
            m_listRequestFriendListContent.RemoveAt(_indexNumber);
    }

    /// <summary>
    /// Opens the unfriend confirmation for one friend row. The inDate is kept in m_sFriendIndate
    /// for RemoveFriend, and Escape now acts as the No button. An empty inDate opens nothing.
    /// </summary>
    public void OpenFriendRemoveCheckPanel(string _sName, string _sIndate) // 친구삭제 확인창
    {
        if (string.IsNullOrEmpty(_sIndate)) { return; }

        m_sFriendIndate = _sIndate;
        m_removeFriendNameText.text = _sName;
        GameManager.Instance.OnCurrEscape = OnClick_RemoveFriend_No;
        m_friendRemoveCheckPanel.SetActive(true);
    }
    /// <summary>
    /// Breaks the friendship with m_sFriendIndate, the target set by OpenFriendRemoveCheckPanel.
    /// The result arrives in m_bro_friendList.
    /// </summary>
    void RemoveFriend() // 친구 삭제
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }
        BackEndManager.Instance.m_backend.Social.Friend.BreakFriend(m_sFriendIndate, delegate (BackendReturnObject callback)
        {
            m_bro_friendList = callback;
            m_isCompleteRemoveFriend = true;
        });
    }
    /// <summary>
    /// Friend-row counterpart of DeleteRequestFriend: the first row with a matching inDate is
    /// deleted and removed, otherwise nothing changes. It reads m_listFriendListContent.Count with
    /// no null check, so CreateFriendList must have run first.
    /// </summary>
    void RemoveFriendListContent()
    {
        int _friendListCount = m_listFriendListContent.Count;
        int _indexNumber = -1;
        for (int i = 0; i < _friendListCount; ++i)
        {
            if (m_sFriendIndate.Equals(m_listFriendListContent[i].m_sIndate))
            {
                m_listFriendListContent[i].Delete();
                _indexNumber = i;
                break;
            }
        }
        if (_indexNumber >= 0)
            m_listFriendListContent.RemoveAt(_indexNumber);
    }
    #endregion // 친구

    #region 메세지
    /// <summary>
    /// Prepares the compose panel for one recipient. It clears the input and its preview, shows
    /// "To." with the name, stores the recipient inDate for SendFriendMessage, and routes Escape to
    /// closing the panel.
    /// </summary>
    public void OpenWriteMessagePanel(string _sName, string _sIndate)
    {
        if (string.IsNullOrEmpty(_sIndate)) { return; }
        m_writeMessageInputField.text = string.Empty;
        m_writeMessageText.text = string.Empty;
        m_writeMessageToName.text = string.Format("To. {0}", _sName);
        m_sWriteMessageToIndate = _sIndate;
        GameManager.Instance.OnCurrEscape = OnClick_WriteMessage_Close;
        m_writeMessagePanel.SetActive(true);
    }
    /// <summary>
    /// Sends the current input text to m_sWriteMessageToIndate. The text is read when the call
    /// starts, so closing the panel afterwards does not change what is sent.
    /// </summary>
    public void SendFriendMessage()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }

        BackEndManager.Instance.m_backend.Social.Message.SendMessage(m_sWriteMessageToIndate, m_writeMessageInputField.text, delegate (BackendReturnObject callback)
        {
            m_bro_sendMessage = callback;
            m_isCompleteWriteMessage = true;
        });
    }
    /// <summary>
    /// Starts loading sent messages. It is also used after a send or delete succeeds, to rebuild
    /// the sent list.
    /// </summary>
    public void RefreshSendMessage()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }

        BackEndManager.Instance.m_backend.Social.Message.GetSentMessageList(delegate (BackendReturnObject callback)
        {
            m_bro_sendMessage = callback;
            m_isCompleteSendMessaageList = true;
        });
    }
    /// <summary>
    /// Same position-based reuse as CreateFriendList, for sent messages. Each row gets
    /// receiverNickname, inDate and content, with true as the last Init argument. Example: 4 shown
    /// and 2 returned refills rows 0 and 1 and deletes rows 2 and 3.
    /// </summary>
    public void CreateSendMessage()
    {
        if (m_listSendMessage == null)
        {
            m_listSendMessage = new List<FriendMessage>();
        }
        if (m_bro_sendMessage == null) { return; }

        JsonData _json = JsonMapper.ToObject(m_bro_sendMessage.GetReturnValue());
        // An empty result with rows shown deletes them all and clears the list.
        if (_json["rows"].Count == 0 && m_listSendMessage.Count > 0)
        {
            int _listReceiveMessageCount = m_listSendMessage.Count;
            for (int i = 0; i < _listReceiveMessageCount; ++i)
            {
                m_listSendMessage[i].Delete();
            }
            m_listSendMessage.Clear();
            return;
        }

        if (m_listSendMessage.Count == 0) // 최초 생성
        {
            for (int i = 0; i < _json["rows"].Count; ++i)
            {
                FriendMessage _message = Instantiate(m_sendMessageContentPrefab, m_sendMessageContentTr).GetComponent<FriendMessage>();
                _message.Init(_json["rows"][i]["receiverNickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString(), _json["rows"][i]["content"]["S"].ToString(), true);
                m_listSendMessage.Add(_message);
            }
        }
        else
        {
            int _rowsCount = _json["rows"].Count;           // 이번에 메시지 수
            int _listSendMessageCount = m_listSendMessage.Count;    // 이전에 메시지 수
            if (_listSendMessageCount > _rowsCount)
            {
                for (int i = 0; i < _rowsCount; ++i)
                {
                    m_listSendMessage[i].Init(_json["rows"][i]["receiverNickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString(), _json["rows"][i]["content"]["S"].ToString(), true);
                }
                for (int i = _rowsCount; i < _listSendMessageCount; ++i)
                {
                    m_listSendMessage[i].Delete();
                }
                m_listSendMessage.RemoveRange(_rowsCount, _listSendMessageCount - _rowsCount);
            }
            else
            {
                for (int i = 0; i < _listSendMessageCount; ++i)
                {
                    m_listSendMessage[i].Init(_json["rows"][i]["receiverNickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString(), _json["rows"][i]["content"]["S"].ToString(), true);
                    _rowsCount--;
                }
                if (_rowsCount > 0)
                {
                    // Appends JSON rows from the old count up to the returned count. For example,
                    // 2 shown and 5 returned adds rows for indexes 2, 3 and 4.
                    for (int i = _listSendMessageCount; i < _listSendMessageCount + _rowsCount; ++i)
                    {
                        FriendMessage _message = Instantiate(m_sendMessageContentPrefab, m_sendMessageContentTr).GetComponent<FriendMessage>();
                        _message.Init(_json["rows"][i]["receiverNickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString(), _json["rows"][i]["content"]["S"].ToString(), true);
                        m_listSendMessage.Add(_message);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deletes one sent message by inDate. The inDate goes into m_sFriendIndate before the
    /// reachability check, so it changes even when offline. On success the sent list is re-fetched
    /// rather than matched against it.
    /// </summary>
    public void RemoveSendMessage(string _sIndate)
    {
        if (string.IsNullOrEmpty(_sIndate)) { return; }
        m_sFriendIndate = _sIndate;
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }

        BackEndManager.Instance.m_backend.Social.Message.DeleteSentMessage(m_sFriendIndate, delegate (BackendReturnObject callback)
        {
            m_bro_sendMessage = callback;
            m_isCompleteRemoveSendMessage = true;
        });
    }

    /// <summary>
    /// Starts loading received messages; it is also called after a received message is deleted.
    /// </summary>
    public void RefreshReceiveMessage()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }

        BackEndManager.Instance.m_backend.Social.Message.GetRecievedMessageList(delegate (BackendReturnObject callback)
        {
            m_bro_receiveMessage = callback;
            m_isCompleteReceiveMessageList = true;
        });
    }
    /// <summary>
    /// Mirror of CreateSendMessage for received messages. Rows read senderNickname instead of
    /// receiverNickname and pass false as the last Init argument; they are reused, trimmed or added
    /// by position in the same way.
    /// </summary>
    void CreateReceiveMessage()
    {
        if (m_listReceiveMessage == null)
        {
            m_listReceiveMessage = new List<FriendMessage>();
        }
        if (m_bro_receiveMessage == null) { return; }

        JsonData _json = JsonMapper.ToObject(m_bro_receiveMessage.GetReturnValue());
        if (_json["rows"].Count == 0 && m_listReceiveMessage.Count > 0)
        {
            int _listReceiveMessageCount = m_listReceiveMessage.Count;
            for (int i = 0; i < _listReceiveMessageCount; ++i)
            {
                m_listReceiveMessage[i].Delete();
            }
            m_listReceiveMessage.Clear();
            return;
        }

        if (m_listReceiveMessage.Count == 0) // 최초 생성
        {
            for (int i = 0; i < _json["rows"].Count; ++i)
            {
                FriendMessage _message = Instantiate(m_receiveMessageContentPrefab, m_receiveMessageContentTr).GetComponent<FriendMessage>();
                _message.Init(_json["rows"][i]["senderNickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString(), _json["rows"][i]["content"]["S"].ToString(), false);
                m_listReceiveMessage.Add(_message);
            }
        }
        else
        {
            int _rowsCount = _json["rows"].Count;           // 이번에 메시지 수
            int _listReceiveMessageCount = m_listReceiveMessage.Count;    // 이전에 메시지 수
            if (_listReceiveMessageCount > _rowsCount)
            {
                for (int i = 0; i < _rowsCount; ++i)
                {
                    m_listReceiveMessage[i].Init(_json["rows"][i]["senderNickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString(), _json["rows"][i]["content"]["S"].ToString(), false);
                }
                for (int i = _rowsCount; i < _listReceiveMessageCount; ++i)
                {
                    m_listReceiveMessage[i].Delete();
                }
                m_listReceiveMessage.RemoveRange(_rowsCount, _listReceiveMessageCount - _rowsCount);
            }
            else
            {
                for (int i = 0; i < _listReceiveMessageCount; ++i)
                {
                    m_listReceiveMessage[i].Init(_json["rows"][i]["senderNickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString(), _json["rows"][i]["content"]["S"].ToString(), false);
                    _rowsCount--;
                }
                if (_rowsCount > 0)
                {
                    for (int i = _listReceiveMessageCount; i < _listReceiveMessageCount + _rowsCount; ++i)
                    {
                        FriendMessage _message = Instantiate(m_receiveMessageContentPrefab, m_receiveMessageContentTr).GetComponent<FriendMessage>();
                        _message.Init(_json["rows"][i]["senderNickname"]["S"].ToString(), _json["rows"][i]["inDate"]["S"].ToString(), _json["rows"][i]["content"]["S"].ToString(), false);
                        m_listReceiveMessage.Add(_message);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deletes one received message by inDate. As with RemoveSendMessage, the inDate is stored even
    /// when offline, and success reloads the received list.
    /// </summary>
    public void RemoveReceiveMessage(string _sIndate)
    {
        if (string.IsNullOrEmpty(_sIndate)) { return; }
        m_sFriendIndate = _sIndate;
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }

        BackEndManager.Instance.m_backend.Social.Message.DeleteReceivedMessage(m_sFriendIndate, delegate (BackendReturnObject callback)
        {
            m_bro_receiveMessage = callback;
            m_isCompleteRemoveReceiveMessage = true;
        });
    }

    /// <summary>
    /// Shows a sent message with a "To." header. Both view methods share one panel and route Escape
    /// to OnClick_MessageView_Close.
    /// </summary>
    public void OpenSendMessageView(string _sName, string _sMsg)
    {
        GameManager.Instance.OnCurrEscape = OnClick_MessageView_Close;
        m_messageViewNameText.text = string.Format("To. {0}", _sName);
        m_messageViewContentText.text = _sMsg;
        m_messageViewPanel.SetActive(true);
    }
    /// <summary>
    /// Same panel with a "From." header, for a received message.
    /// </summary>
    public void OpenReceiveMessageView(string _sName, string _sMsg)
    {
        GameManager.Instance.OnCurrEscape = OnClick_MessageView_Close;
        m_messageViewNameText.text = string.Format("From. {0}", _sName);
        m_messageViewContentText.text = _sMsg;
        m_messageViewPanel.SetActive(true);
    }
    #endregion // 메세지

    #region 이벤트
    /// <summary>
    /// Opens the social panel and makes Escape close it.
    /// </summary>
    public void Onclick_OpenFriendPanel()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseFriendPanel;
        m_friendPanel.SetActive(true);
    }
    public void OnClick_CloseFriendPanel()
    {
        // Hands Escape back to GameManager.Instance.OnFinalEscape. It also hides the search result
        // and empties the search box, so the next opening shows no old search.
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        m_friendPanel.SetActive(false);
        m_searchFriendPanel.SetActive(false);
        m_searchInputField.text = string.Empty;

    }
    /// <summary>
    /// Greys the chosen top tab and shows only its panel; _nIndex must be within both arrays.
    /// Switching tabs also hides the search result and clears the search input.
    /// </summary>
    public void OnClick_Tab(int _nIndex)
    {
        int _buttonImageCount = m_arrButtonImage.Length;
        for (int i = 0; i < _buttonImageCount; ++i)
        {
            m_arrButtonImage[i].color = Color.white;
            m_arrPanel[i].SetActive(false);
        }
        m_arrButtonImage[_nIndex].color = Color.gray;
        m_arrPanel[_nIndex].SetActive(true);
        m_searchFriendPanel.SetActive(false);
        m_searchInputField.text = string.Empty;
    }
    /// <summary>
    /// Same pattern for the friend-list sub tabs; m_arrFriendListSubPanel needs at least as many
    /// entries as the button images.
    /// </summary>
    public void OnClick_Tab_FriendList(int _nIndex)
    {
        int _buttonImageCount = m_arrFriendListSubButtonImage.Length;
        for (int i = 0; i < _buttonImageCount; ++i)
        {
            m_arrFriendListSubButtonImage[i].color = Color.white;
            m_arrFriendListSubPanel[i].SetActive(false);
        }
        m_arrFriendListSubButtonImage[_nIndex].color = Color.gray;
        m_arrFriendListSubPanel[_nIndex].SetActive(true);
    }
    /// <summary>
    /// Same pattern for the message tabs, switching which scroll view is visible.
    /// </summary>
    public void OnClick_Tab_Message(int _nIndex)
    {
        int _buttonImageCount = m_arrMessageButtonImage.Length;
        for (int i = 0; i < _buttonImageCount; ++i)
        {
            m_arrMessageButtonImage[i].color = Color.white;
            m_arrMessageScrollView[i].SetActive(false);
        }
        m_arrMessageButtonImage[_nIndex].color = Color.gray;
        m_arrMessageScrollView[_nIndex].SetActive(true);
    }
    public void OnClick_FriendSearch()
    {
        // Ignores an empty search box; the own-name and existing-friend checks happen inside
        // SearchFriend.
        if (string.IsNullOrEmpty(m_searchInputField.text)) { return; }
        SearchFriend(m_searchInputField.text);
    }
    public void OnClick_RequestFriend()
    {
        // No request is sent until a search result has set m_sSearchFriendIndate.
        if (string.IsNullOrEmpty(m_sSearchFriendIndate)) { return; }
        RequestFriend();
    }

    public void OnClick_RemoveFriend_Ok()
    {
        // The confirmation closes and Escape is reset before the call starts; the target inDate
        // stays in m_sFriendIndate for RemoveFriend.
        OnClick_RemoveFriend_No();
        RemoveFriend();
    }

    public void OnClick_RemoveFriend_No()
    {
        // Closing the confirmation returns Escape to closing the whole social panel.
        GameManager.Instance.OnCurrEscape = OnClick_CloseFriendPanel;
        m_friendRemoveCheckPanel.SetActive(false);
    }
    public void OnClick_WriteMessage_Send()
    {
        // An empty message is not sent, and the compose panel stays open.
        if (string.IsNullOrEmpty(m_writeMessageInputField.text)) { return; }

        // The send starts before the panel closes. Closing does not clear the input;
        // OpenWriteMessagePanel does that on the next opening.
        SendFriendMessage();
        OnClick_WriteMessage_Close();
    }
    public void OnClick_WriteMessage_Close()
    {
        // Escape goes back to closing the social panel, as with the other sub-panels.
        GameManager.Instance.OnCurrEscape = OnClick_CloseFriendPanel;
        m_writeMessagePanel.SetActive(false);
    }

    public void OnClick_MessageView_Close()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseFriendPanel;
        m_messageViewPanel.SetActive(false);
    }

    /// <summary>
    /// Copies the input field's text into m_writeMessageText on each change; OpenWriteMessagePanel
    /// clears both.
    /// </summary>
    public void OnChanged_WriteMessage(InputField _inputField)
    {
        m_writeMessageText.text = _inputField.text;
    }
    #endregion //이벤트
}
