/*
 * Represents one ant entry in the dictionary list. Init loads the ant's saved skill level,
 * experience and lock flag, picks the normal or mutant sprite and reads the Korean name from the
 * AntInfo JSON. SetSkillExp adds one experience point per call and levels the ant up when it
 * reaches the threshold from DictionaryManager's table. It also refreshes an open detail panel for
 * this ant. The new values are written only when Save is called. The click handlers pass this
 * entry's state to DictionaryManager's lock and detail panels.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using UnityEngine.UI;


public class DictionaryContent : MonoBehaviour
{
    private ObscuredInt m_nSkillLevel;                                                      // 스킬 레벨
    private ObscuredInt m_nCurrSkillExp;                                                    // 스킬 경험치
    private ObscuredInt m_nMutantCodeNum = 0;

    public Image m_lockImage;
    public Image m_antImage;
    public Text m_levelText;
    public Text m_nameText;
    public ObscuredString m_sName;

    public Sprite m_lockSprite;
    public Sprite m_openSprite;

    public ObscuredInt m_nAntCodeNum;
    public ObscuredBool m_isLock = false;


    // 초기화
    public void Init(int _nAntCodeNum)
    {
        // The whole AntInfo string from PlayerPrefs is parsed on every Init, only to read this
        // ant's KorName below.
        JsonData jd = JsonMapper.ToObject(PlayerPrefs.GetString("AntInfo"));

        // 개미 번호
        m_nAntCodeNum = _nAntCodeNum;

        // 자물쇠 스프라이트
        m_openSprite = Resources.Load<Sprite>("Images/UI/Open_2");
        m_lockSprite = Resources.Load<Sprite>("Images/UI/Lock_2");

        // 레벨 불러오기
        m_nSkillLevel = CustomUtile.ES2_Load<int>("Ant_" + m_nAntCodeNum.ToString("000") + "_Skill_Lv", 0);
        m_nCurrSkillExp = CustomUtile.ES2_Load<int>("Ant_" + m_nAntCodeNum.ToString("000") + "_SkillExp", 0);
        
        // 자물쇠 확인
        if (CustomUtile.ES2_Load<int>("Ant_" + m_nAntCodeNum.ToString("000") + "_Lock", 0) == 0)     // 열림
        {
            m_lockImage.sprite = m_openSprite;
            m_isLock = false;
        }
        else   // 잠김
        {
            m_lockImage.sprite = m_lockSprite;
            m_isLock = true;
        }

        // 개미 그림
        int mutantCodeNum = AntSpriteManager.Instance.GetAntMutantCodeNum(_nAntCodeNum);
        // A mutant code of 0 means no mutant. For example, ant 7 with mutant 2 loads
        // Mutant_02_007_S_0, and ant 7 without a mutant loads Ant_007_S_0.
        if (mutantCodeNum == 0)
            m_antImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset("Ant_" + m_nAntCodeNum.ToString("000") + "_S_0");
        else
            m_antImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset("Mutant_" + mutantCodeNum.ToString("00") + "_" + m_nAntCodeNum.ToString("000") + "_S_0");

        // 이름
        m_sName = jd["rows"][(int)m_nAntCodeNum]["KorName"]["S"].ToString();

        // 레벨 표시
        m_levelText.text = "Lv." + m_nSkillLevel;
        m_nameText.text = m_sName;
    }

    public int GetSkillLevel()
    {
        return m_nSkillLevel;
    }

    public int GetSkillExp()
    {
        return m_nCurrSkillExp;
    }

    public void Save()
    {
        // Uses the same key names that Init loads from, so a saved level and experience return on
        // the next Init. SetSkillExp does not call Save itself.
        ES2.Save((int)m_nSkillLevel, string.Format("Ant_{0}_Skill_Lv", m_nAntCodeNum.ToString("000")));
        ES2.Save((int)m_nCurrSkillExp, string.Format("Ant_{0}_SkillExp", m_nAntCodeNum.ToString("000")));
    }

    public void SetMutantAntImage(int nMutantCodeNum)
    {
        // Compares against the last code passed to this method, which starts at 0. Init does not
        // set this field.
        if(m_nMutantCodeNum == nMutantCodeNum)
        {
            return;
        }

        m_nMutantCodeNum = nMutantCodeNum;
        m_antImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset("Mutant_" + nMutantCodeNum.ToString("00") + "_" + m_nAntCodeNum.ToString("000") + "_S_0");
    }

    public void SetSkillExp()
    {
        // Experience needed for the next level is BaseExp plus IncreaseExp times the current
        // level. With 10 and 5 at level 2 the threshold is 20, so the twentieth point raises the
        // level to 3 and experience restarts at 0.
        int levelUpExp = int.Parse(DictionaryManager.Instance.m_jd_AntInfo["rows"][(int)m_nAntCodeNum]["BaseExp"]["S"].ToString()) +
                            (int.Parse(DictionaryManager.Instance.m_jd_AntInfo["rows"][(int)m_nAntCodeNum]["IncreaseExp"]["S"].ToString()) * (int)m_nSkillLevel);
        ++m_nCurrSkillExp;

        if (m_nCurrSkillExp >= levelUpExp)
        {
            m_nCurrSkillExp = 0;
            ++m_nSkillLevel;
            m_levelText.text = string.Format("Lv.{0}",m_nSkillLevel);
        }

        // 해당 창 열려있다면 값 수정해주기
        if(DictionaryManager.Instance.m_nOpenAntCodeNum == (int)m_nAntCodeNum)
        {
            DictionaryManager.Instance.ResetDetailPanel(m_nAntCodeNum, m_nSkillLevel, m_nCurrSkillExp);
        }
    }

    public void OnClickLock()
    {
        if (m_isLock)
        {
            DictionaryManager.Instance.OpenAntLockPanel(this, false);
        }
        else 
        {
            DictionaryManager.Instance.OpenAntLockPanel(this, true);
        }
    }

    public void OnClick_OpenDetail()
    {
        DictionaryManager.Instance.OpenAntDetailPanel(m_nAntCodeNum, m_sName, m_nSkillLevel, m_nCurrSkillExp);
    }
}
