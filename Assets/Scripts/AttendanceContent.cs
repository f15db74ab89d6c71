/*
 * Shows one attendance day. Init fills item slots and the day label, and locks the cell if its day
 * is already claimed; ReceiveItem grants the day's items through Trainer and locks the cell again.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class AttendanceContent : MonoBehaviour
{
    private ObscuredInt m_nContentNum = 0;
    private string[] m_sArrItem;
    private int[] m_nArrItemNum;

    public GameObject[] m_arrItemObj;
    public Image[] m_arrItemImage;
    public Text[] m_arrItemNumText;
    public Text m_dayText;
    public GameObject m_lockPanel;
    public void Init(int _nContentNum, int _nAttendanceNum, int _nCheckAttendanceNum, string[] _sArrItem, int[] _nArrItemNum)
    {
        m_nContentNum = _nContentNum;
        m_sArrItem = _sArrItem;
        m_nArrItemNum = _nArrItemNum;

        int nCount = 0;
        // Slots fill in order and skip "null" entries, so items {"RJ","null","JP"} fill slots 0
        // and 1; the slot index nCount can differ from the item index i.
        for (int i = 0; i < m_sArrItem.Length; i++) 
        {
            if (m_sArrItem[i].Equals("null")) continue;
            m_arrItemImage[nCount].sprite = Resources.Load<Sprite>(string.Format("Images/UI/{0}", m_sArrItem[i]));
            m_arrItemNumText[nCount].text = string.Format("+ {0}", m_nArrItemNum[i]);
            m_arrItemObj[nCount].SetActive(true);
            ++nCount;
        }

        m_dayText.text = string.Format("{0}일차", m_nContentNum + 1);
        // The day label counts from 1, and every cell up to the last claimed index gets the lock
        // panel.
        if (m_nContentNum <= _nCheckAttendanceNum) m_lockPanel.SetActive(true);
    }
    public void CloseLockPanel()
    {
        m_lockPanel.SetActive(false);
    }
    /// <summary>
    /// Codes RJ, RBJ and JP map to red jelly, rainbow jelly and jelly pieces, doubled when asked;
    /// any other code grants nothing. The cell is locked afterward to mark the claim.
    /// </summary>
    public void ReceiveItem(bool _isDouble = false)
    {
        if (_isDouble)
        {
            for (int i = 0; i < m_sArrItem.Length; i++)
            {
                if (m_sArrItem[i].Equals("null")) continue;
                if (m_sArrItem[i].Equals("RJ")) Trainer.Instance.AddRedJelly(m_nArrItemNum[i] * 2);
                else if (m_sArrItem[i].Equals("RBJ")) Trainer.Instance.AddRainbowJelly(m_nArrItemNum[i] * 2);
                else if (m_sArrItem[i].Equals("JP")) Trainer.Instance.AddJellyPiece(m_nArrItemNum[i] * 2);
            }
        }
        else
        {
            for (int i = 0; i < m_sArrItem.Length; i++)
            {
                if (m_sArrItem[i].Equals("null")) continue;
                if (m_sArrItem[i].Equals("RJ")) Trainer.Instance.AddRedJelly(m_nArrItemNum[i]);
                else if (m_sArrItem[i].Equals("RBJ")) Trainer.Instance.AddRainbowJelly(m_nArrItemNum[i]);
                else if (m_sArrItem[i].Equals("JP")) Trainer.Instance.AddJellyPiece(m_nArrItemNum[i]);
            }
        }
        m_lockPanel.SetActive(true);
    }
}
