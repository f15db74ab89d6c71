/*
 * A stage-select button that keeps its stage pair. On click it writes the pair into GameManager,
 * raises the move flag, then closes the stage panel.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class StageButtonController : MonoBehaviour {

    private int m_nStatusStage;
    private int m_nNumStage;

    public Text m_stageText;

    public void Init(int _nStatusStage,int _nNumStage)
    {
        m_nStatusStage = _nStatusStage;
        m_nNumStage = _nNumStage;
        // The shown number is status * 20 + num + 1, so status 1 with num 4 shows 25.
        m_stageText.text = (_nStatusStage * 20+(_nNumStage+1)).ToString();
    }

    public void OnClick_MoveToStage()
    {
        GameManager.Instance.m_nStatusStage = m_nStatusStage;
        GameManager.Instance.m_nNumStage = m_nNumStage;
        GameManager.Instance.m_isMoveToStage = true;
        StageManager.Instance.OnClick_CloseStagePanel();
    }
}
