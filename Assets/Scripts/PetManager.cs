/*
 * Tracks owned pets and the selected pet, sums their Ability values from the "Pet" JSON in
 * PlayerPrefs, caches stand and attack sprite lists per pet, and pools pet missiles. Owned pets
 * are stored as row index + 1 in a comma-separated saved string, and the current pet uses the same
 * + 1 code. Sprite, attack index and missile lookups instead take the raw index their caller
 * passes. Awake rebuilds the owned list and the ability total from the saved string, AddPet
 * extends both, and Save writes the selection and list back.
 */
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using UnityEngine;
using LitJson;

public class PetManager : MonoBehaviour
{
    public static PetManager Instance;

    /// <summary>
    /// Caches built on first request per pet index, so each sprite is loaded from the asset bundle
    /// only once.
    /// </summary>
    private Dictionary<int, List<Sprite>> m_dicPetStandSprite;
    private Dictionary<int, List<Sprite>> m_dicPetAtkSprite;

    
    /// <summary>
    /// Owned pet entries, each the JSON row index + 1. A 0 entry is kept in the list but adds no
    /// ability.
    /// </summary>
    public List<int>            m_listProssPet;
    private float               m_fCurrAbility;
    public int                  m_nCurrPet;
    
    public JsonData             m_jd_Pet;

    public GameObject[]         m_arrMissilePrefab;
    private Dictionary<int, List<PetMissile>> m_dicPetMissle;

    public PetAI                m_petAI;

    private void Awake()
    {
        Instance = this;

        m_jd_Pet = JsonMapper.ToObject(PlayerPrefs.GetString("Pet"));
        m_nCurrPet = CustomUtile.ES2_Load<int>("CurrPet", 0);

        // Defaults to "0" when nothing is saved. A trailing comma from Save yields an empty last
        // element, which the loop skips.
        string[] ProssPetArr = CustomUtile.ES2_Load<string>("ProssPet", "0").Split(',');

        m_listProssPet = new List<int>();
        for (int i = 0, max = ProssPetArr.Length; i < max; ++i)
        {
            if (string.IsNullOrEmpty(ProssPetArr[i]))
                continue;

            int num = int.Parse(ProssPetArr[i]);
            if (num == 0)
            {
                m_listProssPet.Add(num);
            }
            else
            {
                // Entry num maps to row num − 1, e.g. a saved 3 reads Ability from row 2. Parsing
                // uses the invariant culture so "1.5" reads the same on every device locale.
                var ability = float.Parse(m_jd_Pet["rows"][num-1]["Ability"]["S"].ToString(), CultureInfo.InvariantCulture);
                
                m_fCurrAbility += ability;

                m_listProssPet.Add(num);
            }
            
        }
    }

    public void Save()
    {
        ES2.Save<int>(m_nCurrPet, "CurrPet");

        StringBuilder sb = new StringBuilder();
        // Each entry is followed by a comma, e.g. [0, 2, 5] is saved as "0,2,5,", which Awake can
        // read back.
        for (int i = 0, max = m_listProssPet.Count; i < max; ++i)
        {
            sb.Append(m_listProssPet[i]);
            sb.Append(",");
        }
        ES2.Save<string>(sb.ToString(), "ProssPet");
    }

    public List<Sprite> GetStandSprite(int _nIndex)
    {
        if (m_dicPetStandSprite == null)
        {
            m_dicPetStandSprite = new Dictionary<int, List<Sprite>>();
        }

        if (m_dicPetStandSprite.ContainsKey(_nIndex))
        {
            return m_dicPetStandSprite[_nIndex];
        }
        else
        {
            List<Sprite> listStandSprite = new List<Sprite>();
            // StandNum gives the frame count. Frames are named with a three-digit index, e.g.
            // index 3 loads "Pet_003_S_0", "Pet_003_S_1" and so on.
            int nStandNum = int.Parse(m_jd_Pet["rows"][_nIndex]["StandNum"]["S"].ToString());
            for (int i = 0; i < nStandNum; i++)
            {
                listStandSprite.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Pet_{0}_S_{1}", _nIndex.ToString("000"), i)));
            }
            m_dicPetStandSprite.Add(_nIndex, listStandSprite);

            return listStandSprite;
        }
    }

    public List<Sprite> GetAtkSprite(int _nIndex)
    {
        if (m_dicPetAtkSprite == null)
        {
            m_dicPetAtkSprite = new Dictionary<int, List<Sprite>>();
        }

        if (m_dicPetAtkSprite.ContainsKey(_nIndex))
        {
            return m_dicPetAtkSprite[_nIndex];
        }
        else
        {
            List<Sprite> listStandSprite = new List<Sprite>();
            int nStandNum = int.Parse(m_jd_Pet["rows"][_nIndex]["AtkNum"]["S"].ToString());
            for (int i = 0; i < nStandNum; i++)
            {
                // Attack frames use "_A_" in place of "_S_", e.g. "Pet_003_A_0", with AtkNum
                // giving the frame count.
                listStandSprite.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Pet_{0}_A_{1}", _nIndex.ToString("000"), i)));
            }
            m_dicPetAtkSprite.Add(_nIndex, listStandSprite);

            return listStandSprite;
        }
    }

    public int GetAtkIndex(int _nIndex)
    {
        return int.Parse(m_jd_Pet["rows"][_nIndex]["AtkIndex"]["S"].ToString());
    }

    public void SetPetAI(double _dAtkPoint, float _fAtkSpeed, float _fCriProb, float _fCriDmg)
    {
        // Passes m_nCurrPet, which holds the row index + 1 code set by SetCurrPet or loaded in
        // Awake.
        m_petAI.Init(m_nCurrPet, _dAtkPoint, _fAtkSpeed, _fCriProb, _fCriDmg);
    }

    public float GetAbility()
    {
        return m_fCurrAbility;
    }

    public void AddPet(int _nIndex)
    {
        // Stores index + 1 so the entry matches the saved format and IsPross. The Ability comes
        // from row _nIndex itself.
        m_listProssPet.Add(_nIndex + 1);
        m_fCurrAbility += float.Parse(m_jd_Pet["rows"][_nIndex]["Ability"]["S"].ToString(), CultureInfo.InvariantCulture);
    }

    public bool IsPross(int _nIndex)
    {
        for (int i = 0, max = m_listProssPet.Count; i < max; ++i)
        {
            // _nIndex is a row index and is matched against stored codes, e.g. row 4 matches a
            // stored 5.
            if (m_listProssPet[i] == _nIndex+1)
            {
                return true;
            }
        }
        return false;
    }

    public void SetCurrPet(int _nPetCodeNum)
    {
        // Stores the + 1 code, so row 0 becomes 1.
        m_nCurrPet = _nPetCodeNum + 1;
    }

    public void FireMissile(int _nPetCodeNum, double _dDmg, float _fCriProb, float _fCriDmg, Vector2 _firePos)
    {
        if(m_dicPetMissle == null)
        {
            m_dicPetMissle = new Dictionary<int, List<PetMissile>>();
        }

        // Missiles are pooled per pet code, and the same code indexes m_arrMissilePrefab. The
        // first missile whose m_isPool is set is reused.
        if (m_dicPetMissle.ContainsKey(_nPetCodeNum))
        {
            for (int i = 0, max = m_dicPetMissle[_nPetCodeNum].Count; i < max; ++i)
            {
                if (m_dicPetMissle[_nPetCodeNum][i].m_isPool)
                {
                    m_dicPetMissle[_nPetCodeNum][i].Init(_firePos, _dDmg, _fCriProb, _fCriDmg);
                    return;
                }
            }
            // 만약 미사일 풀이 없다면? 새로 생성
            GameObject missileObj = Instantiate(m_arrMissilePrefab[_nPetCodeNum]);
            missileObj.GetComponent<PetMissile>().Init(_firePos, _dDmg, _fCriProb, _fCriDmg);
            m_dicPetMissle[_nPetCodeNum].Add(missileObj.GetComponent<PetMissile>());
        }
        else
        {
            List<PetMissile> tempList = new List<PetMissile>();
            GameObject missileObj = Instantiate(m_arrMissilePrefab[_nPetCodeNum]);
            missileObj.GetComponent<PetMissile>().Init(_firePos, _dDmg, _fCriProb, _fCriDmg);
            tempList.Add(missileObj.GetComponent<PetMissile>());
            m_dicPetMissle.Add(_nPetCodeNum, tempList);

        }
    }

    public void ReleasePetMissile()
    {
        if (m_dicPetMissle == null)
            return;

        // Calls Stop on every pooled missile of every pet. The missiles stay in the pools.
        foreach(var dicPetMissileValue in m_dicPetMissle)
        {
            for (int i = 0, max = dicPetMissileValue.Value.Count; i < max; ++i)
            {
                dicPetMissileValue.Value[i].Stop();
            }
        }
    }
}
