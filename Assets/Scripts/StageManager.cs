/*
 * Tracks the furthest stage reached, stores it with ES2 and builds one stage-board button per
 * twenty stages in a reusable scroll list. Awake sets the singleton and runs Init, which loads the
 * saved value and creates the boards. CheckStage later advances progress and appends new boards.
 * The open and close handlers gate the panel and swap the escape handler.
 */
using UnityEngine;

public class StageManager : MonoBehaviour
{
    public static StageManager Instance;
    /// <summary>
    /// Index of the highest board that has a button, so CheckStage knows when to add one.
    /// </summary>
    private int m_nBestStatusNum;
    public int m_nArrivalStage;
    public GameObject m_StagePanel;
    public GameObject m_stageButtonObj;
    public StageButtonController m_arrivalStageButtonController;
    public Transform m_contentTr;
    public ReuseScroll m_reuseScroll;

    void Awake()
    {
        Instance = this;

        Init();
    }

    #region 데이터
    public void Save()
    {
        ES2.Save(m_nArrivalStage, "ArrivalStage");
    }
    #endregion

    #region 신, 스테이지 오브젝트 버튼
    void Init()//스테이지 로드
    {
        // Defaults to 1 when nothing is saved. Example: a saved 45 gives boards 0 to 2
        // (44-1)/20=2, and the marker at board 2, slot 44%20=4.
        m_nArrivalStage = CustomUtile.ES2_Load<int>("ArrivalStage", 1);//최대 도달점

        int nArrivalStage = m_nArrivalStage - 1;
        // With m_nArrivalStage of 1 this is (-1)/20, which truncates to 0, so one board is still
        // made.
        int nStatusStage = (nArrivalStage - 1) / 20;// 0은 스테이지 1 20까지

        for (int i = 0; i < nStatusStage + 1; i++)
        {
            GameObject obj = Instantiate(m_stageButtonObj, m_contentTr);

            obj.GetComponent<StageButtonController>().Init(i, 0);
            m_reuseScroll.m_arrReuseContent.Add(obj.GetComponent<ReuseContent>());
        }

        m_nBestStatusNum = nStatusStage;

        nStatusStage = (m_nArrivalStage - 1) / 20;
        int nNumStage = (m_nArrivalStage - 1) % 20;


        m_arrivalStageButtonController.Init(nStatusStage, nNumStage);
    }

    public void CheckStage(int _nStatusStage, int _nNumStage)
    {
        // Example: board 2, slot 4 gives 2*20+4+1 = 45.
        int nStage = _nStatusStage * 20 + _nNumStage + 1;

        if (nStage > m_nArrivalStage)//스테이지 갱신
        {
            // Progress moves by one stage, not to nStage.
            ++m_nArrivalStage;
            GameManager.Instance.m_mercenaryController.Refresh(m_nArrivalStage);

            m_arrivalStageButtonController.Init(_nStatusStage, _nNumStage);
        }


        // A board is added only once its second slot (slot 1 or later) is reached.
        if (_nStatusStage > m_nBestStatusNum && _nNumStage > 0)//스테이지판 추가
        {
            m_nBestStatusNum = _nStatusStage;

            GameObject obj = Instantiate(m_stageButtonObj, m_contentTr);

            obj.GetComponent<StageButtonController>().Init(m_nBestStatusNum, 0);
            m_reuseScroll.m_arrReuseContent.Add(obj.GetComponent<ReuseContent>());
        }
    }
    #endregion

    #region 메뉴버튼 오픈
    public void OnClick_OpenStagePanel()
    {
        if (TutorialManager.Instance.m_isTutorial)//튜토리얼
            return;
        if (BattleManager.Instance.m_isBoss)//보스
        {
            GameManager.Instance.SetNotice("보스와 전투 중에는 스테이지 기능을 사용하실 수 없습니다.");
            return;
        }

        if (BattleManager.Instance.m_isManyAmount)//물량
        {
            GameManager.Instance.SetNotice("물량전 중에는 스테이지 기능을 사용하실 수 없습니다.");
            return;
        }

        if (BattleManager.Instance.m_isAntTunnel)//개미굴
        {
            GameManager.Instance.SetNotice("개미굴 도전 중에는 스테이지 기능을 사용하실 수 없습니다.");
            return;
        }

        if (BattleManager.Instance.m_isDOWDungeon)//요던
        {
            GameManager.Instance.SetNotice("요일 사냥 중에는 스테이지 기능을 사용하실 수 없습니다.");
            return;
        }

        // Runs each pending escape handler until the chain is back at the final one, closing other
        // open panels first.
        while (GameManager.Instance.OnCurrEscape != GameManager.Instance.OnFinalEscape)
        {
            GameManager.Instance.OnCurrEscape();
        }

        GameManager.Instance.OnCurrEscape = OnClick_CloseStagePanel;

        m_StagePanel.SetActive(true);
    }
    #endregion

    #region 버튼 클릭
    public void OnClick_CloseStagePanel()
    {
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        m_StagePanel.SetActive(false);
    }
    #endregion
}
