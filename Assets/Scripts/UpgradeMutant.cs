/*
 * Builds the mutant-upgrade list. UpgradeMutant creates one OpenAntMutant row per ant code and
 * registers each row with the scroll view. Each row reads a mutant table from PlayerPrefs as JSON
 * and the ant's saved mutant number, activation chance and ability value from ES2 keys of the form
 * "Ant_NNN_...". It then fills the name, chance, ability and price texts from these values.
 * OnClickMutant spends rainbow jelly and rolls a new mutant. With no earlier mutant it saves the
 * roll and refreshes the other managers; otherwise it hands the roll to UpgradeUI's check panel.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

/// <summary>
/// Init must run before OnClickMutant, because it sets m_jd and m_nPrice, which the click handler
/// reads.
/// </summary>
public class OpenAntMutant : MonoBehaviour
{
    private Sprite m_mutantSprite;
    /// <summary>
    /// The row for mutant code N is at index N-1, and every field is read through its "S" entry as
    /// a string.
    /// </summary>
    public JsonData m_jd;
    public Image m_antImage;
    public Text m_mutantNameText;
    public Text m_probabilityText;
    public Text m_ablilityText;
    public Text m_priceText;
    public int m_nAntCodeNum;
    /// <summary>
    /// This is the cost OnClickMutant charges. With no mutant it is row 0's Price; otherwise it is
    /// the Price of the current mutant's row.
    /// </summary>
    public int m_nPrice;
    int m_nMutantNum;

    public void Init(int _nAntCodeNum)
    {
        m_jd = JsonMapper.ToObject(PlayerPrefs.GetString("Mutant_ForRBJ_Upgrade"));

        m_nAntCodeNum = _nAntCodeNum;
        // The ant code is padded to three digits, so ant 7 reads "Ant_007_MutantNum". The default
        // of 0 means the ant has no mutant yet.
        int nMutnatNum = CustomUtile.ES2_Load<int>(string.Format("Ant_{0}_MutantNum", m_nAntCodeNum.ToString("000")), 0);

        // The plain ant sprite is set first and is replaced below when a mutant exists.
        m_antImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset("Ant_" + m_nAntCodeNum.ToString("000") + "_S_0");

        if (nMutnatNum < 1)
        {
            m_mutantNameText.text = "돌연변이 : 없음";
            m_probabilityText.text = "발동확률 : 없음";
            m_ablilityText.text = "없음";
            // Without a mutant, the price of the first roll is taken from the first table row.
            m_nPrice = int.Parse(m_jd["rows"][0]["Price"]["S"].ToString());
            m_priceText.text = OptionManager.Instance.CalcMoneyToString(m_nPrice);
        }
        else
        {
            if(m_nMutantNum != nMutnatNum)
            {
                // The sprite name uses a two-digit mutant code and a three-digit ant code, so
                // mutant 3 on ant 7 loads "Mutant_03_007_S_0".
                m_mutantSprite = AssetBundleManager.Instance.LoadSpriteAsset("Mutant_" + nMutnatNum.ToString("00") + "_" + m_nAntCodeNum.ToString("000") + "_S_0");
            }

            m_antImage.sprite = m_mutantSprite;
            m_mutantNameText.text = "돌연변이 : " + m_jd["rows"][nMutnatNum - 1]["Kor_Name"]["S"].ToString();
            // The activation chance is the saved integer percentage, and it shows as 0 when
            // nothing is saved.
            m_probabilityText.text = "발동확률 : " + CustomUtile.ES2_Load<int>(string.Format("Ant_{0}_MutantProb", m_nAntCodeNum.ToString("000")), 0) + "%";
            m_ablilityText.text = GetAbilityToString(nMutnatNum);
            m_nPrice = int.Parse(m_jd["rows"][nMutnatNum - 1]["Price"]["S"].ToString());
            m_priceText.text = OptionManager.Instance.CalcMoneyToString(m_nPrice);
        }
    }

    /// <summary>
    /// Each case reads the same saved ability value and puts it into a different text. A code
    /// outside 1–7 returns an empty string.
    /// </summary>
    public string GetAbilityToString(int _nMutantCodeNum)
    {
        string szResultStr = string.Empty;

        switch (_nMutantCodeNum)
        {
            case 1:
                szResultStr = CustomUtile.ES2_Load<float>(string.Format("Ant_{0}_MutantAbilityProb", m_nAntCodeNum.ToString("000")), 0.0f) + "초간 기절";
                break;
            case 2:
                szResultStr = "공격력의 " + CustomUtile.ES2_Load<float>(string.Format("Ant_{0}_MutantAbilityProb", m_nAntCodeNum.ToString("000")), 0.0f) + "% 추가 피해";
                break;
            case 3:
                szResultStr = "공격력의 " + CustomUtile.ES2_Load<float>(string.Format("Ant_{0}_MutantAbilityProb", m_nAntCodeNum.ToString("000")), 0.0f) + "% 피해";
                break;
            case 4:
                szResultStr = "공격력의 " + CustomUtile.ES2_Load<float>(string.Format("Ant_{0}_MutantAbilityProb", m_nAntCodeNum.ToString("000")), 0.0f) + "% 회복";
                break;
            case 5:
                szResultStr = "피격시 대상 공격력의 " + CustomUtile.ES2_Load<float>(string.Format("Ant_{0}_MutantAbilityProb", m_nAntCodeNum.ToString("000")), 0.0f) + "% 회복";
                break;
            case 6:
                szResultStr = "피격시 공격력 " + CustomUtile.ES2_Load<float>(string.Format("Ant_{0}_MutantAbilityProb", m_nAntCodeNum.ToString("000")), 0.0f) + "%씩 증가";
                break;
            case 7:
                szResultStr = "피격시 피해량의 " + CustomUtile.ES2_Load<float>(string.Format("Ant_{0}_MutantAbilityProb", m_nAntCodeNum.ToString("000")), 0.0f) + "% 반사";
                break;
        }

        return szResultStr;
    }

    /// <summary>
    /// This gives the same texts as the overload above, but it formats the given value instead of
    /// reading the saved one.
    /// </summary>
    public string GetAbilityToString(int _nMutantCodeNum, float AbilityProb)
    {
        string szResultStr = string.Empty;

        switch (_nMutantCodeNum)
        {
            case 1:
                szResultStr = AbilityProb + "초간 기절";
                break;
            case 2:
                szResultStr = "공격력의 " + AbilityProb + "% 추가 피해";
                break;
            case 3:
                szResultStr = "공격력의 " + AbilityProb + "% 피해";
                break;
            case 4:
                szResultStr = "공격력의 " + AbilityProb + "% 회복";
                break;
            case 5:
                szResultStr = "피격시 대상 공격력의 " + AbilityProb + "% 회복";
                break;
            case 6:
                szResultStr = "피격시 공격력 " + AbilityProb + "%씩 증가";
                break;
            case 7:
                szResultStr = "피격시 피해량의 " + AbilityProb + "% 반사";
                break;
        }

        return szResultStr;
    }

    /// <summary>
    /// For codes 1–7 the value is formatted with one decimal and parsed back, which rounds it, so
    /// 12.37 becomes 12.4. Any other code returns the value unchanged.
    /// </summary>
    public float FloorToAbility(int _nMutnatCodeNum, float _fAbility)
    {
        switch (_nMutnatCodeNum)
        {
            case 1:
                _fAbility = float.Parse(_fAbility.ToString("0.0"));
                break;
            case 2:
                _fAbility = float.Parse(_fAbility.ToString("0.0"));
                break;
            case 3:
                _fAbility = float.Parse(_fAbility.ToString("0.0"));
                break;
            case 4:
                _fAbility = float.Parse(_fAbility.ToString("0.0"));
                break;
            case 5:
                _fAbility = float.Parse(_fAbility.ToString("0.0"));
                break;
            case 6:
                _fAbility = float.Parse(_fAbility.ToString("0.0"));
                break;
            case 7:
                _fAbility = float.Parse(_fAbility.ToString("0.0"));
                break;
        }

        return _fAbility;
    }

    public void OnClickMutant()
    {
        // If the jelly cannot be spent, a notice says rainbow jelly is short, and nothing is
        // rolled or saved.
        if (!Trainer.Instance.MinusRainbowJelly(m_nPrice))
        {
            GameManager.Instance.SetNotice("무지개 젤리가 부족합니다.");
            return;
        }
        GameManager.Instance.PlaySoundForUpgrade();
        // The integer Random.Range excludes its upper bound, so with 7 rows the result is 1 to 7.
        int nMutantCodeNum = Random.Range(1, m_jd["rows"].Count + 1); //무작위 돌연변이 코드번호
        int nMutantProb = Random.Range(3, 16);//돌연변이 확률 3~15%
        // The bounds are parsed with the invariant culture, so a "." decimal point in the table is
        // read the same way in every locale.
        float fAbilityProb = Random.Range(float.Parse(m_jd["rows"][nMutantCodeNum - 1]["Min_Prob"]["S"].ToString(), CultureInfo.InvariantCulture), float.Parse(m_jd["rows"][nMutantCodeNum - 1]["Max_Prob"]["S"].ToString(), CultureInfo.InvariantCulture));

        //float 소숫점 잘라야하는 넘들이 있음
        fAbilityProb = FloorToAbility(nMutantCodeNum, fAbilityProb);


        //기존 돌연변이가 없을 때
        int nMutantNum_Before = CustomUtile.ES2_Load<int>(string.Format("Ant_{0}_MutantNum", m_nAntCodeNum.ToString("000")), 0);
        // Only a first mutant is saved here directly; a replacement goes through the check panel
        // in the else branch.
        if (nMutantNum_Before == 0)
        {
            //돌연변이 번호
            ES2.Save<int>(nMutantCodeNum, string.Format("Ant_{0}_MutantNum", m_nAntCodeNum.ToString("000")));
            ES2.Save<int>(nMutantProb, string.Format("Ant_{0}_MutantProb", m_nAntCodeNum.ToString("000"))); //확률
            ES2.Save<float>(fAbilityProb, string.Format("Ant_{0}_MutantAbilityProb", m_nAntCodeNum.ToString("000"))); //확률
            // Init runs after the three saves because it reads them back to refresh this row.
            Init(m_nAntCodeNum);
            GameManager.Instance.SetMutantForSwipeContent(m_nAntCodeNum, nMutantCodeNum);
            GameManager.Instance.m_upgradeAnt.SetOpenAntUpgradePanelMutant(m_nAntCodeNum, nMutantCodeNum);
            DictionaryManager.Instance.SetDictionaryContentMutant(m_nAntCodeNum, nMutantCodeNum);
            AntSpriteManager.Instance.UpdateAntMutantCodeNum(m_nAntCodeNum);
            AntSpriteManager.Instance.UpdateAntMutantActivityProb(m_nAntCodeNum);
            AntSpriteManager.Instance.UpdateAntMutantAbilityProb(m_nAntCodeNum);
            GameManager.Instance.m_InCase.ChangeAntImage(m_nAntCodeNum, nMutantCodeNum);
        }
        else
        {
            //이전 돌연변이와 새로 변경 번호 체크
            //체크 패널 오픈
            UpgradeUI.Instance.OpenCheckMutantPanel(this, m_nAntCodeNum, nMutantCodeNum, nMutantProb, fAbilityProb);
        }
    }
}

/// <summary>
/// Fills the scroll content with one mutant row per unlocked ant code.
/// </summary>
public class UpgradeMutant : MonoBehaviour
{
    public GameObject m_mutantContent;
    public Transform m_contentTr;

    public void Init()
    {
        // The bound includes BiggerAntCodeNum, so a saved value of 4 creates rows for codes 0 to
        // 4. If nothing is saved, only code 0 is created.
        for (int i = 0; i < CustomUtile.ES2_Load<int>("BiggerAntCodeNum", 0) + 1; i++)
        {
            AddMutantContent(i);
        }
    }

    public void AddMutantContent(int _nAntCodeNum)
    {
        GameObject pObject = Instantiate(m_mutantContent, Vector3.zero, Quaternion.identity, m_contentTr);
        pObject.GetComponent<OpenAntMutant>().Init(_nAntCodeNum);
        // Each new row's ReuseContent is added to the ReuseScroll on this same object, in creation
        // order.
        GetComponent<ReuseScroll>().m_arrReuseContent.Add(pObject.GetComponent<ReuseContent>());
    }
}
