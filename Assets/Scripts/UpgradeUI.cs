/*
 * Drives the upgrade window: tab buttons swap which scroll view is shown, and a mutant check panel
 * compares an ant's saved mutant with a proposed one. OpenCheckMutantPanel stores the proposal in
 * fields. Ok writes it through ES2 under the same per-ant keys it was read from, tells the sprite,
 * dictionary and game managers, then closes through the cancel handler. Each open or close
 * repoints GameManager.OnCurrEscape so Escape closes the innermost open panel, falling back to
 * OnFinalEscape once the window closes.
 */
using UnityEngine;
using UnityEngine.UI;
using static GameManager;

public class UpgradeUI : MonoBehaviour
{
    /// <summary>
    /// Set in Init, called from Start, so it stays null until this object has started.
    /// </summary>
    public static UpgradeUI Instance;

    /// <summary>
    /// Indexed in parallel with m_TabImage; entry i is the scroll view shown by tab i.
    /// </summary>
    public GameObject[] m_scrollView;
    public Image[] m_TabImage;

    [Header("Mutant")]
    public GameObject m_mutantExplanationPanel;
    public GameObject m_mutantCheckPanel;
    public Image m_beforeMutantAntImage;
    public Image m_afterMutantAntImage;
    public Text m_beforeMutantNameText;
    public Text m_afterMutantNameText;
    public Text m_beforeMutantActivityText;
    public Text m_afterMutantActivityText;
    public Text m_beforeMutantAbilityText;
    public Text m_afterMutantAbilityText;

    Image m_currTabImage;
    GameObject m_currScrollView;

    /// <summary>
    /// Pending mutant choice, kept between OpenCheckMutantPanel and OnClick_CheckMutant_Ok.
    /// </summary>
    OpenAntMutant m_currOpenAntMutant;
    int m_nMutantAntCodeNum;
    int m_nMutantCodeNum;
    int m_nMutantActivityProb;
    float m_fMuantAbilityProb;

    private void Start()
    {
        Init();
    }

    public void OpenCheckMutantPanel(OpenAntMutant _openAntMutant, int _nAntCodeNum, int _nAfterMutantNum, int _nAfterActivityProb, float _fAfterAbilityProb)
    {
        m_currOpenAntMutant = _openAntMutant;
        m_nMutantAntCodeNum = _nAntCodeNum;
        m_nMutantCodeNum = _nAfterMutantNum;
        m_nMutantActivityProb = _nAfterActivityProb;
        m_fMuantAbilityProb = _fAfterAbilityProb;
        // Keys pad the ant code to three digits, e.g. ant 7 reads "Ant_007_MutantNum", with 0
        // passed as the default.
        int value = CustomUtile.ES2_Load<int>(string.Format("Ant_{0}_MutantNum", _nAntCodeNum.ToString("000")), 0);
        // Sprite names combine mutant and ant codes, e.g. mutant 2 of ant 7 is
        // "Mutant_02_007_S_0".
        m_beforeMutantAntImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset("Mutant_" + value.ToString("00") + "_" + _nAntCodeNum.ToString("000") + "_S_0");
        m_afterMutantAntImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset("Mutant_" + _nAfterMutantNum.ToString("00") + "_" + _nAntCodeNum.ToString("000") + "_S_0");
        // Table rows are one-based by mutant number, so mutant 3 reads rows[2].
        m_beforeMutantNameText.text = _openAntMutant.m_jd["rows"][value - 1]["Kor_Name"]["S"].ToString();
        m_afterMutantNameText.text = _openAntMutant.m_jd["rows"][_nAfterMutantNum - 1]["Kor_Name"]["S"].ToString();
        int nActivityProb = CustomUtile.ES2_Load<int>(string.Format("Ant_{0}_MutantProb", _nAntCodeNum.ToString("000")), 0);
        m_beforeMutantActivityText.text = string.Format("발동 확률 : {0}%", nActivityProb);
        m_afterMutantActivityText.text = string.Format("발동 확률 : {0}%", _nAfterActivityProb);
        float fAbilityProb = CustomUtile.ES2_Load<float>(string.Format("Ant_{0}_MutantAbilityProb", _nAntCodeNum.ToString("000")), 0f);
        m_beforeMutantAbilityText.text = _openAntMutant.GetAbilityToString(value, fAbilityProb);
        m_afterMutantAbilityText.text = _openAntMutant.GetAbilityToString(_nAfterMutantNum, _fAfterAbilityProb);

        // While the check panel is open, Escape cancels it instead of closing the window.
        GameManager.Instance.OnCurrEscape = OnClick_CheckMuant_Cancel;
        m_mutantCheckPanel.SetActive(true);
    }

    void Init()
    {
        Instance = this;

        m_currTabImage = m_TabImage[0];
        m_currScrollView = m_scrollView[0];

        // Every tab is reset to white and every scroll view hidden before tab 0 is highlighted;
        // m_scrollView needs at least as many entries as m_TabImage.
        for(int i = 0; i < m_TabImage.Length; i++)
        {
            m_TabImage[i].color = Color.white;
            m_scrollView[i].SetActive(false);
        }

        m_currTabImage.color = Color.grey;
        m_currScrollView.SetActive(true);
    }

    /// <summary>
    /// 업그레이드 창 오픈 버튼
    /// </summary>
    public void OnClickOpenUpgradePanel()
    {
        gameObject.SetActive(true);

        if (TutorialManager.Instance.m_isTutorial)
        {
            TutorialManager.Instance.EndTutorial();
        }
        // 스와이프 XX
        SwipeManager.Instance.m_isSwipe = false;

        // ESC 이벤트
        GameManager.Instance.OnCurrEscape = OnClickCloseUpgradePanel;
    }
    /// <summary>
    /// 업그레이드 창 닫기 버튼
    /// </summary>
    public void OnClickCloseUpgradePanel()
    {
        // 스와이프 OO
        SwipeManager.Instance.m_isSwipe = true;
        // ESC 이벤트 원래대로..
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 스크롤뷰 오픈 버튼
    /// </summary>
    /// <param name="index">어떤 스크롤뷰인지 인덱스</param>
    public void OnClickOpenScrollView(int index)
    {
        // The previous tab is un-highlighted and hidden first, so exactly one tab is grey and one
        // view active; clicking the current tab just shows it again.
        m_currTabImage.color = Color.white;
        m_currTabImage = m_TabImage[index];
        m_currTabImage.color = Color.grey;

        m_currScrollView.SetActive(false);
        m_currScrollView = m_scrollView[index];
        m_currScrollView.SetActive(true);

        // A running tutorial ends when the second tab (index 1) is opened.
        if(TutorialManager.Instance.m_isTutorial && index == 1)
        {
            TutorialManager.Instance.EndTutorial();
        }
    }

    public void OnClickOpenMutantExplanation()
    {
        GameManager.Instance.OnCurrEscape = OnClickCloseMutantExplanation;
        m_mutantExplanationPanel.SetActive(true);
    }

    public void OnClickCloseMutantExplanation()
    {
        // Escape goes back to closing the whole upgrade window.
        GameManager.Instance.OnCurrEscape = OnClickCloseUpgradePanel;
        m_mutantExplanationPanel.SetActive(false);
    }

    /// <summary>
    /// 뮤턴트 확인창 확인
    /// </summary>
    public void OnClick_CheckMutant_Ok()
    {
        // 변이 개체 저장
        ES2.Save<int>(m_nMutantCodeNum, string.Format("Ant_{0}_MutantNum", m_nMutantAntCodeNum.ToString("000")));
        ES2.Save<int>(m_nMutantActivityProb, string.Format("Ant_{0}_MutantProb", m_nMutantAntCodeNum.ToString("000")));
        ES2.Save<float>(m_fMuantAbilityProb, string.Format("Ant_{0}_MutantAbilityProb", m_nMutantAntCodeNum.ToString("000")));

        // Runs after the three saves, then each view showing this ant is updated with the new
        // mutant number.
        AntSpriteManager.Instance.UpdateAntMutantCodeNum(m_nMutantAntCodeNum);
        AntSpriteManager.Instance.UpdateAntMutantActivityProb(m_nMutantAntCodeNum);
        AntSpriteManager.Instance.UpdateAntMutantAbilityProb(m_nMutantAntCodeNum);

        m_currOpenAntMutant.Init(m_nMutantAntCodeNum);

        GameManager.Instance.SetMutantForSwipeContent(m_nMutantAntCodeNum, m_nMutantCodeNum);
        GameManager.Instance.m_upgradeAnt.SetOpenAntUpgradePanelMutant(m_nMutantAntCodeNum, m_nMutantCodeNum);
        DictionaryManager.Instance.SetDictionaryContentMutant(m_nMutantAntCodeNum, m_nMutantCodeNum);
        GameManager.Instance.m_InCase.ChangeAntImage(m_nMutantAntCodeNum, m_nMutantCodeNum);

        // Reuses the cancel handler to hide the panel and restore Escape to closing the window.
        OnClick_CheckMuant_Cancel();
    }

    /// <summary>
    /// 뮤턴트 확인창 취소
    /// </summary>
    public void OnClick_CheckMuant_Cancel()
    {
        GameManager.Instance.OnCurrEscape = OnClickCloseUpgradePanel;
        m_mutantCheckPanel.SetActive(false);
    }
}
