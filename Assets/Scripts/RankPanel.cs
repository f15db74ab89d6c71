/*
 * Fills one ranking row's rank, nickname and score texts; GameOption.SetRank creates and
 * initialises one per row.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankPanel : MonoBehaviour
{
    public Text m_rankText;
    public Text m_nickNameText;
    public Text m_scoreText;

    public void Init(string _nRank, string _sNickName, string _sScore)
    {
        m_rankText.text = _nRank;
        m_nickNameText.text = _sNickName;
        m_scoreText.text = _sScore;
    }
}
