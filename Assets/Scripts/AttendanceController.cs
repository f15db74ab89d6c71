/*
 * Runs a 15-day attendance cycle with two saved counters. m_nAttendanceNum is the current day
 * index and m_nCheckAttendanceNum is the last claimed index; -1 means none is claimed, and equal
 * values mean today's reward is taken. Init and CheckPrevDayToNowDay move to the next day when the
 * calendar day changes and the current day is claimed, wrapping after index 14. Init builds one
 * AttendanceContent per table row, keyed by row index, and OnClick_ReceiveItem hands out the
 * current row's reward and logs it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class AttendanceController : MonoBehaviour
{
    public JsonData m_jd_Attendance;

    public ObscuredInt m_nAttendanceNum;
    public ObscuredInt m_nCheckAttendanceNum;
    private Dictionary<int, AttendanceContent> m_dicAttendanceContent;
    public GameObject m_attendancePanel;
    public GameObject m_attendanceContentPrefab;
    public Transform m_contentTr;
    public ObscuredBool m_isAttendanceDouble = false;
    private GameManager.voidvoid m_onPrevEscape;

    public void Init()
    {
        m_jd_Attendance = JsonMapper.ToObject(PlayerPrefs.GetString("Attendance_02"));

        m_nAttendanceNum = CustomUtile.ES2_Load("AttendanceNum", 0);
        m_nCheckAttendanceNum = CustomUtile.ES2_Load("CheckAttendanceNum", -1);

        string sTime = CustomUtile.ES2_Load("LastSaveTime", string.Empty);
        string sServerTime = BackEndManager.Instance.m_sServerTime;

        // With no saved LastSaveTime nothing advances; otherwise only the day of the month of the
        // saved time and of the server time is compared.
        if (!string.IsNullOrEmpty(sTime))
        {
            int nPrevDay = System.DateTime.Parse(sTime).Day;
            int nNowDay = System.DateTime.Parse(sServerTime).Day;

            if (nPrevDay != nNowDay && m_nAttendanceNum == m_nCheckAttendanceNum)
            {
                ++m_nAttendanceNum;
                // Wrap example: day 14 is claimed, a new day moves the index to 15, and both
                // counters reset to 0 and -1.
                if(m_nAttendanceNum > 14)
                {
                    m_nAttendanceNum = 0;
                    m_nCheckAttendanceNum = -1;
                    ES2.Save((int)m_nCheckAttendanceNum, "CheckAttendanceNum");
                }
                ES2.Save((int)m_nAttendanceNum, "AttendanceNum");
            }
        }

        // The counters are settled before the cells are built, so each cell's lock state matches
        // them and no CloseLockPanel call is needed on a wrap here.
        m_dicAttendanceContent = new Dictionary<int, AttendanceContent>();
        for (int i = 0, iCount = m_jd_Attendance["rows"].Count; i < iCount; i++)
        {
            var sArrItem = new string[3];
            var nArrItemNum = new int[3];

            for (int j = 0; j < 3; j++) 
            {
                // Each row has three item columns, Item_01 to Item_03, with counts in Item_01_Num
                // to Item_03_Num, each read from its "S" field.
                sArrItem[j] = m_jd_Attendance["rows"][i][string.Format("Item_{0}", (j + 1).ToString("00"))]["S"].ToString();
                nArrItemNum[j] = int.Parse(m_jd_Attendance["rows"][i][string.Format("Item_{0}_Num", (j + 1).ToString("00"))]["S"].ToString());
            }
            var attendanceContent = Instantiate(m_attendanceContentPrefab, m_contentTr);
            attendanceContent.GetComponent<AttendanceContent>().Init(i, m_nAttendanceNum, m_nCheckAttendanceNum, sArrItem, nArrItemNum);
            m_dicAttendanceContent.Add(i, attendanceContent.GetComponent<AttendanceContent>());
        }

    }
    /// <summary>
    /// Opens only while an unclaimed reward exists and the device has a network connection.
    /// </summary>
    public void Open()
    {
        if (m_nAttendanceNum == m_nCheckAttendanceNum) return;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameManager.Instance.SetNotice("네트워크에 연결되어 있지 않아 출석 보상을 받으실 수 없습니다.");
            return;
        }
        m_attendancePanel.SetActive(true);
    }
    /// <summary>
    /// Shows the panel even when today's reward is claimed, so it can be viewed, but still needs a
    /// network connection.
    /// </summary>
    public void OpenForGameOption()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameManager.Instance.SetNotice("네트워크에 연결되어 있지 않아 출석 보상을 확인할 수 없습니다.");
            return;
        }
        m_attendancePanel.SetActive(true);
    }
    public void Close()
    {
        m_attendancePanel.SetActive(false);
    }
    public void OnClick_ReceiveItem()
    {
        if (m_nAttendanceNum == m_nCheckAttendanceNum)
        {
            GameManager.Instance.SetNotice("획득할 수 있는 보상이 없습니다.");
            Close();
            return;
        }
        // The dictionary key is the row index, so the current day index selects the cell that
        // grants the reward; the day is marked claimed and saved right after.
        m_dicAttendanceContent[m_nAttendanceNum].ReceiveItem(m_isAttendanceDouble);
        m_nCheckAttendanceNum = m_nAttendanceNum;
        ES2.Save((int)m_nCheckAttendanceNum, "CheckAttendanceNum");
        if (m_isAttendanceDouble)
        {
            GameManager.Instance.SetNotice(string.Format("{0}일차 출석체크 보상을 2배로 획득하였습니다.", m_nAttendanceNum + 1));
        }
        else
        {
            GameManager.Instance.SetNotice(string.Format("{0}일차 출석체크 보상을 획득하였습니다.", m_nAttendanceNum + 1));
        }
        Close();
        GameManager.Instance.PlaySoundNewAnt();

        BackEnd.Param param = new BackEnd.Param();
        // The backend log records device local time, the day counted from 1, and whether the
        // reward was doubled, as text.
        param.Add("LocalTime", System.DateTime.Now.ToString());
        param.Add("Day", m_nCheckAttendanceNum + 1);
        if (m_isAttendanceDouble)
        {
            param.Add("DoubleReward", "true");
        }
        else
        {
            param.Add("DoubleReward", "false");
        }
        BackEndManager.Instance.AsyncInsertLog("AttendanceReward", param);
    }

    /// <summary>
    /// Advances and wraps the same way as Init, but is skipped during the tutorial or on an
    /// unchanged day. Here the cells already exist, so a wrap also unlocks each one. Open then
    /// shows the panel if a reward is unclaimed, including one left from an earlier day.
    /// </summary>
    public void CheckPrevDayToNowDay(int _nPrevDay, int _nNowDay)
    {
        if (TutorialManager.Instance.m_isTutorial) return;
        if (_nPrevDay == _nNowDay) return;
        if (m_nAttendanceNum == m_nCheckAttendanceNum)
        {
            ++m_nAttendanceNum;
            if (m_nAttendanceNum > 14)
            {
                m_nAttendanceNum = 0;
                m_nCheckAttendanceNum = -1;
                ES2.Save((int)m_nCheckAttendanceNum, "CheckAttendanceNum");
                for (int i = 0, iCount = m_dicAttendanceContent.Count; i < iCount; i++) m_dicAttendanceContent[i].CloseLockPanel();
            }
            ES2.Save((int)m_nAttendanceNum, "AttendanceNum");
        }

        Open();
    }
}
