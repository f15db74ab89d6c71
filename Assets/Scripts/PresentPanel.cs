/*
 * Shows one row of a present list. Init reads the saved received flag, shows the name and count,
 * and either locks the row as done or enables the button and adds a quest alarm. OnClick_Receive
 * saves the flag, spawns m_nNum rainbow jellies at m_redJellyTr and locks the row. It also removes
 * that alarm with -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PresentPanel : MonoBehaviour
{
    private int m_nPresentNum;
    private int m_nNum;

    public Text m_nameText;
    public Text m_numText;
    public Text m_receiveText;

    public Transform m_redJellyTr;

    public GameObject m_lockPanel;

    public Button m_receiveButton;

    public void Init(int _nPresentNum,string _sName, int _nNum)
    {
        m_nPresentNum = _nPresentNum;
        // The key pads the number to two digits, so present 7 uses Present_07; a missing value
        // loads 0, which means not yet received.
        int isC = CustomUtile.ES2_Load(string.Format("Present_{0}", _nPresentNum.ToString("00")), 0);
        m_nameText.text = _sName;
        m_nNum = _nNum;
        m_numText.text = _nNum + "개";
        if (isC != 0)
        {
            m_receiveButton.enabled = false;
            m_lockPanel.SetActive(true);
            m_receiveText.text = "완 료";
        }
        else
        {
            QuestManager.Instance.AddQuestAlarm(1, 3);
            m_receiveButton.enabled = true;
            m_lockPanel.SetActive(false);
            m_receiveText.text = "받 기";
        }
    }

    public void OnClick_Receive()
    {
        ES2.Save(1, string.Format("Present_{0}", m_nPresentNum.ToString("00")));
        QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RAINBOW_JELLY, m_nNum, m_redJellyTr.position, true);
        m_receiveButton.enabled = false;
        m_lockPanel.SetActive(true);
        m_receiveText.text = "완 료";
        QuestManager.Instance.AddQuestAlarm(-1, 3);

    }

}
