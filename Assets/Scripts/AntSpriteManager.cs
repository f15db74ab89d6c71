using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.Storage;
using CodeStage.AntiCheat.ObscuredTypes;

public class AntSpriteManager : MonoBehaviour
{
    #region 개미 오브젝트들의 스프라이트 Sprite 리스트들.
    JsonData m_jd;
    JsonData m_jd_TrainerCustom;
    Dictionary<int, Dictionary<int, List<Sprite>>> m_dicAntStandSprite; // 개미의 대기 스프라이트 리스트.
    Dictionary<int, Dictionary<int, List<Sprite>>> m_dicAntMoveSprite; // 개미의 걷기 스프라이트 리스트.
    Dictionary<int, Dictionary<int, List<Sprite>>> m_dicAntAttackSprite; // 개미의 공격 스프라이트 리스트.
    #endregion

    #region 돌연변이 관련 사전 데이터들.
    public Dictionary<int, float> m_dicAntBaseHp;
    public Dictionary<int, float> m_dicAntBaseAtk;
    public Dictionary<int, int> m_dicAntMutantCodeNum;
    public Dictionary<int, int> m_dicAntMutantActivityProb;
    public Dictionary<int, float> m_dicAntMutantAbilityProb;
    public Dictionary<int, float> m_dicMercenaryAbility;
    Dictionary<int, float> m_dic_N_StepSpawn;
    #endregion

    #region 적 오브젝트들의 스프라이트 리스트들.
    Dictionary<int, List<Sprite>> m_dicEnemyStandSprite; // 적의 대기 스프라이트 리스트
    Dictionary<int, List<Sprite>> m_dicEnemyMoveSprite;  // 적의 이동 스프라이트 리스트
    Dictionary<int, List<Sprite>> m_dicEnemyAttackSprite; // 적의 공격 스프라이트 리스트
    #endregion

    #region 두더지 오브젝트들의 스프라이트 리스트들.
    ObscuredInt m_nTrainerAtkAnimNum = 8;
    ObscuredInt m_nTrainerStandAnimNum = 4;
    ObscuredInt m_nTrainerGoAnimNum = 7;

    List<Sprite> m_ListTrainerBodyAtkAnim;
    List<Sprite> m_ListTrainerBodyStandAim;
    List<Sprite> m_ListTrainerBodyGoAnim;

    Dictionary<int, List<Sprite>> m_dicTrainerHatAtkAnim;
    Dictionary<int, List<Sprite>> m_dicTrainerHatStandAnim;
    Dictionary<int, List<Sprite>> m_dicTrainerHatGoAnim;

    Dictionary<int, List<Sprite>> m_dicTrainerTopAtkAnim;
    Dictionary<int, List<Sprite>> m_dicTrainerTopStandAnim;
    Dictionary<int, List<Sprite>> m_dicTrainerTopGoAnim;

    Dictionary<int, List<Sprite>> m_dicTrainerBottomAtkAnim;
    Dictionary<int, List<Sprite>> m_dicTrainerBottomStandAnim;
    Dictionary<int, List<Sprite>> m_dicTrainerBottomGoAnim;

    Dictionary<int, List<Sprite>> m_dicTrainerWeaponAtkAnim;
    Dictionary<int, List<Sprite>> m_dicTrainerWeaponStandAnim;
    Dictionary<int, List<Sprite>> m_dicTrainerWeaponGoAnim;

    Dictionary<int, Sprite> m_dicTrainerCaseSprite;
    #endregion

    #region 보스 오브젝트들의 스프라이트 리스트들.
    Dictionary<int, List<Sprite>> m_dicBossStandAnim;
    Dictionary<int, List<Sprite>> m_dicBossMoveAnim;
    Dictionary<int, List<Sprite>> m_dicBossAttackAnim;
    #endregion

    #region 유저 기본 스테이터스를 위한 변수.
    public ObscuredFloat m_fAntRJHp = 0;         // Hp 관련
    public ObscuredFloat m_fShelter = 0;         // Hp 관련
    public ObscuredFloat m_fDefenseTraning = 0;  // Hp 관련

    public ObscuredFloat m_fAntRJAtk = 0;        // Atk 관련.
    public ObscuredFloat m_fBarrack = 0;         // Atk 관련.
    public ObscuredFloat m_fCombatTraning = 0;   // Atk 관련.

    public ObscuredFloat m_fAntSchool = 0;       // 훈련 관련.
    public ObscuredFloat m_fAntSleepRoom = 0;    // 훈련 관련.

    public ObscuredFloat m_fAntCriProb = -1;      // cri 확률 관련
    public ObscuredFloat m_fHuntGround = 0;      // cri 확률 관련

    public ObscuredFloat m_fAntCriDmg = 0;        // Cri 데미지 관련.
    public ObscuredFloat m_fHuntPracticeGround = 0; // Cri 데미지 관련.

    public ObscuredFloat m_fAntAtkSpeed = -1;     // 공격속도.

    public ObscuredFloat m_fAntResurrection = 0; // 개미 부활 관련
    public ObscuredFloat m_fCemetery = 0;        // 개미 부활 관련

    public ObscuredFloat m_fAntLevelCopy = 0;    // 레벨 복제 관련.
    public ObscuredFloat m_fAntGeneFusionRoom = 0; // 레벨 복제 관련.

    public ObscuredInt m_nComposeNextAntProb = -1;   // 조합 시 다음 단계 개미 생성 확률.
    public ObscuredInt m_nDoubleSpawnProb = 0;       // 더블 생성 확률

    public ObscuredInt m_nDispensary = 0;            // 조합 시 다음 단계 개미 생성 확률, 더블 생성 확률 공용.

    public ObscuredFloat m_fAnalysisRoom = -1;       // n단계 스폰 관련.

    public ObscuredFloat m_fTrainerBaseHp = -1;        // 훈련소 스텟 -- 기본 Hp
    public ObscuredFloat m_fTrainerPersentHp = 0;      // 훈련소 스텟 -- % Hp
    public ObscuredFloat m_fClothProdcutRoom = 0;      // 옷 제조실로 들어온 Hp보너스 스킬.

    public ObscuredFloat m_fTrainerBaseAtk = -1;      // 훈련소 스텟 -- 기본 Atk
    public ObscuredFloat m_fTrainerPersentAtk = 0;    // 훈련소 스텟 -- % Atk
    public ObscuredFloat m_fWeaponProductRoom = 0;    // 무기 제조실로 들어오는 Atk 보너스 스킬.

    public ObscuredFloat m_fTrainerAtkSpeed = -1;    // 훈련소 스텟 -- 공격 속도.

    public ObscuredFloat m_fTrainer_G_CriProb = 0;     // 훈련소 스텟 --기본 Cri 확률.
    public ObscuredFloat m_fTrainer_RJ_CriProb = 0;    // 훈련소 스텟 -- 추가 Cri 확률.
    public ObscuredFloat m_fAntWorkPlace = 0;          // 훈련소 스텟 -- 보너스 Cri 확률.

    public ObscuredFloat m_fTrainer_G_CriDmg = 0;     // 훈련소 스텟 -- 기본 CriDmg.
    public ObscuredFloat m_fTrainer_RJ_CriDmg = 0;    // 훈련소 스텟 -- 추가 CriDmg.
    public ObscuredFloat m_fEmploymentAgency = 0;     // 훈련소 스텟 -- 보너스 CriDmg.

    public ObscuredFloat m_fTrainerBaseGoldGain = -1;    // 훈련소 스텟 -- 기본 재화 획득.
    public ObscuredFloat m_fTrainerPersentGoldGain = -1; // 훈련소 스텟 -- 보너스 재화 획득.

    public ObscuredFloat m_fTrainerDmgReduce = 0;       // 훈련소 스텟 -- 데미지 감소 보너스.
    public ObscuredFloat m_fPheromoneUpgradeRoom = 0;   // 페로몬 강화실로 들어오는 데미지 감소 보너스.

    public ObscuredInt m_nTrainerSplash = -1;           // 훈련소 스텟 -- 스플래쉬 개체 수.

    public ObscuredFloat m_nPetAttckPoint = 1;         // 펫 공격 포인트.
    #endregion

    #region 코스튬을 위한 변수.
    public ObscuredInt m_nTariner_Curr_Hat;       // 현재 착용중인 모자 코드 넘버.
    public ObscuredInt m_nTariner_Curr_Top;       // 현재 착용중인 상의 코드 넘버.
    public ObscuredInt m_nTariner_Curr_Bottom;    // 현재 착용중인 하의 코드 넘버.
    public ObscuredInt m_nTariner_Curr_Weapon;    // 현재 착용중인 무기 코드 넘버.
    public ObscuredInt m_nTariner_Curr_Case;      // 현재 착용중인 등 코드 넘버.

    public Dictionary<int, float> m_dicHatAbility;    // 현재 착용중인 모자 능력치.
    public Dictionary<int, float> m_dicTopAbility;    // 현재 착용중인 상의 능력치.
    public Dictionary<int, float> m_dicBottomAbility; // 현재 착용중인 하의 능력치.
    public Dictionary<int, float> m_dicWeaponAbility; // 현재 착용중인 무기 능력치.
    public Dictionary<int, float> m_dicCaseAbility;  // 현재 착용중인 등 능력치.
    #endregion

    ObscuredFloat[] m_arrAntSampleAbility;

    public static AntSpriteManager Instance;

    private void Awake()
    {
        // The static Instance points to the most recently awakened copy. Callers reach this cache
        // only through it.
        Instance = this;
        // Both tables are parsed once, when the component wakes. This has to happen before any
        // name or costume ability lookup, which index these rows by code.
        m_jd = JsonMapper.ToObject(PlayerPrefs.GetString("AntInfo"));
        m_jd_TrainerCustom = JsonMapper.ToObject(PlayerPrefs.GetString("Trainer_Custom"));

        m_dicAntStandSprite = new Dictionary<int, Dictionary<int, List<Sprite>>>();
        m_dicAntMoveSprite = new Dictionary<int, Dictionary<int, List<Sprite>>>();
        m_dicAntAttackSprite = new Dictionary<int, Dictionary<int, List<Sprite>>>();

        m_dicAntBaseHp = new Dictionary<int, float>();
        m_dicAntBaseAtk = new Dictionary<int, float>();

        m_dicAntMutantCodeNum = new Dictionary<int, int>();
        m_dicAntMutantActivityProb = new Dictionary<int, int>();
        m_dicAntMutantAbilityProb = new Dictionary<int, float>();

        m_dicEnemyStandSprite = new Dictionary<int, List<Sprite>>();
        m_dicEnemyMoveSprite = new Dictionary<int, List<Sprite>>();
        m_dicEnemyAttackSprite = new Dictionary<int, List<Sprite>>();
    }

    #region 코스튬을 위한 함수.
    public void Save()
    {
        // The obscured values are cast to plain int before saving, so the stored keys hold
        // ordinary integers.
        ES2.Save((int)m_nTariner_Curr_Hat, "Curr_Hat");
        ES2.Save((int)m_nTariner_Curr_Top, "Curr_Top");
        ES2.Save((int)m_nTariner_Curr_Bottom, "Curr_Bottom");
        ES2.Save((int)m_nTariner_Curr_Weapon, "Curr_Weapon");
        ES2.Save((int)m_nTariner_Curr_Case, "Curr_Case");
    }
    #endregion

    #region User Info JsonData으로부터 데이터를 가져오기 위한 함수들.
    /// <summary>
    /// 개미 이름(코드 넘버로) 가져오기.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버</param>
    /// <returns>개미 이름 리턴</returns>
    public string GetAntName(int _nAntCodeNum)
    {
        return m_jd["rows"][_nAntCodeNum]["KorName"]["S"].ToString();
    }
    #endregion

    #region 개미 오브젝트들 Sprite 리스트 딕셔너리
    /// <summary>
    /// 개미 오브젝트에 대한 Stand 스프라이트 리스트.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버</param>
    /// <returns>해당 개미에 대한 스프라이트 리스트</returns>
    public List<Sprite> GetStandSpriteList(int _nAntCodeNum, int _nMutantCodeNum)
    {
        // The cache is nested by ant code and then by mutant code. A new mutant of a known ant
        // adds only its inner entry. Mutant 0 uses the plain "Ant_" frame names, and any other
        // mutant uses the "Mutant_" names.
        if (m_dicAntStandSprite.ContainsKey(_nAntCodeNum))
        {
            if (m_dicAntStandSprite[_nAntCodeNum].ContainsKey(_nMutantCodeNum))
                return m_dicAntStandSprite[_nAntCodeNum][_nMutantCodeNum];
            List<Sprite> temp = new List<Sprite>();
            if (_nMutantCodeNum == 0)
            {
                // The frame count is read from the ant table's MaxStandNum. If it is 0, an empty
                // list is cached, and GetAntStandIndex_0 would then throw.
                for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["MaxStandNum"]["S"].ToString()); ++i)
                    temp.Add(AssetBundleManager.Instance.LoadSpriteAsset("Ant_" + _nAntCodeNum.ToString("000") + "_S_" + i));
            }
            else
            {
                for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["MaxStandNum"]["S"].ToString()); ++i)
                    temp.Add(AssetBundleManager.Instance.LoadSpriteAsset("Mutant_" + _nMutantCodeNum.ToString("00") + "_" + _nAntCodeNum.ToString("000") + "_S_" + i));
            }

            // Inserting the list before returning means the next call returns this same list
            // object. Callers therefore share one instance.
            m_dicAntStandSprite[_nAntCodeNum].Add(_nMutantCodeNum, temp);
            return temp;
        }
        else
        {
            Dictionary<int, List<Sprite>> dic = new Dictionary<int, List<Sprite>>();
            List<Sprite> temp = new List<Sprite>();
            if (_nMutantCodeNum == 0)
            {
                for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["MaxStandNum"]["S"].ToString()); ++i)
                    temp.Add(AssetBundleManager.Instance.LoadSpriteAsset("Ant_" + _nAntCodeNum.ToString("000") + "_S_" + i));
            }
            else
            {
                for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["MaxStandNum"]["S"].ToString()); ++i)
                    temp.Add(AssetBundleManager.Instance.LoadSpriteAsset("Mutant_" + _nMutantCodeNum.ToString("00") + "_" + _nAntCodeNum.ToString("000") + "_S_" + i));
            }


            dic.Add(_nMutantCodeNum, temp);
            m_dicAntStandSprite.Add(_nAntCodeNum, dic);
            return temp;
        }
    }
    /// <summary>
    /// 개미 오브젝트에 대한 Move 스프라이트 리스트.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버</param>
    /// <returns>해당 개미에 대한 스프라이트 리스트</returns>
    public List<Sprite> GetMoveSpriteList(int _nAntCodeNum, int _nMutantCodeNum)
    {
        if (m_dicAntMoveSprite.ContainsKey(_nAntCodeNum))
        {
            if (m_dicAntMoveSprite[_nAntCodeNum].ContainsKey(_nMutantCodeNum))
                return m_dicAntMoveSprite[_nAntCodeNum][_nMutantCodeNum];
            List<Sprite> temp = new List<Sprite>();
            if (_nMutantCodeNum == 0)
            {
                for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["MaxMoveNum"]["S"].ToString()); ++i)
                    temp.Add(AssetBundleManager.Instance.LoadSpriteAsset("Ant_" + _nAntCodeNum.ToString("000") + "_M_" + i));
            }
            else
            {
                for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["MaxMoveNum"]["S"].ToString()); ++i)
                    temp.Add(AssetBundleManager.Instance.LoadSpriteAsset("Mutant_" + _nMutantCodeNum.ToString("00") + "_" + _nAntCodeNum.ToString("000") + "_M_" + i));
            }


            m_dicAntMoveSprite[_nAntCodeNum].Add(_nMutantCodeNum, temp);
            return temp;
        }
        else
        {
            Dictionary<int, List<Sprite>> dic = new Dictionary<int, List<Sprite>>();
            List<Sprite> temp = new List<Sprite>();
            if (_nMutantCodeNum == 0)
            {
                for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["MaxMoveNum"]["S"].ToString()); ++i)
                    temp.Add(AssetBundleManager.Instance.LoadSpriteAsset("Ant_" + _nAntCodeNum.ToString("000") + "_M_" + i));
            }
            else
            {
                for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["MaxMoveNum"]["S"].ToString()); ++i)
                    temp.Add(AssetBundleManager.Instance.LoadSpriteAsset("Mutant_" + _nMutantCodeNum.ToString("00") + "_" + _nAntCodeNum.ToString("000") + "_M_" + i));
            }


            dic.Add(_nMutantCodeNum, temp);
            m_dicAntMoveSprite.Add(_nAntCodeNum, dic);
            return temp;
        }
    }
    /// <summary>
    /// 개미 오브젝트에 대한 Attack 스프라이트 리스트.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버</param>
    /// <returns>해당 개미에 대한 스프라이트 리스트</returns>
    public List<Sprite> GetAttackSpriteList(int _nAntCodeNum, int _nMutantCodeNum)
    {
        if (m_dicAntAttackSprite.ContainsKey(_nAntCodeNum))
        {
            if (m_dicAntAttackSprite[_nAntCodeNum].ContainsKey(_nMutantCodeNum))
                return m_dicAntAttackSprite[_nAntCodeNum][_nMutantCodeNum];
            List<Sprite> temp = new List<Sprite>();
            if (_nMutantCodeNum == 0)
            {
                for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["MaxAtkNum"]["S"].ToString()); ++i)
                    temp.Add(AssetBundleManager.Instance.LoadSpriteAsset("Ant_" + _nAntCodeNum.ToString("000") + "_A_" + i));
            }
            else
            {
                for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["MaxAtkNum"]["S"].ToString()); ++i)
                    temp.Add(AssetBundleManager.Instance.LoadSpriteAsset("Mutant_" + _nMutantCodeNum.ToString("00") + "_" + _nAntCodeNum.ToString("000") + "_A_" + i));
            }


            m_dicAntAttackSprite[_nAntCodeNum].Add(_nMutantCodeNum, temp);
            return temp;
        }
        else
        {
            Dictionary<int, List<Sprite>> dic = new Dictionary<int, List<Sprite>>();
            List<Sprite> temp = new List<Sprite>();
            if (_nMutantCodeNum == 0)
            {
                for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["MaxAtkNum"]["S"].ToString()); ++i)
                    temp.Add(AssetBundleManager.Instance.LoadSpriteAsset("Ant_" + _nAntCodeNum.ToString("000") + "_A_" + i));
            }
            else
            {
                for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["MaxAtkNum"]["S"].ToString()); ++i)
                    temp.Add(AssetBundleManager.Instance.LoadSpriteAsset("Mutant_" + _nMutantCodeNum.ToString("00") + "_" + _nAntCodeNum.ToString("000") + "_A_" + i));
            }

            dic.Add(_nMutantCodeNum, temp);
            m_dicAntAttackSprite.Add(_nAntCodeNum, dic);
            return temp;
        }
    }

    /// <summary>
    /// 개미 오브젝트에 대한 Stand_0 스프라이트.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버</param>
    /// <returns>해당 개미에 대한 0번 스프라이트</returns>
    public Sprite GetAntStandIndex_0(int _nAntCodeNum, int _nMutantCodeNum)
    {
        // This depends on the list having at least one frame.
        return GetStandSpriteList(_nAntCodeNum, _nMutantCodeNum)[0];
    }
    #endregion

    #region 두더지 스프라이트 리스트

    /// <summary>
    /// 두더지 본체 오브젝트에 대한 공격 스프라이트 리스트.
    /// </summary>
    /// <returns>두더지 본체 오브젝트에 대한 스프라이트 리스트</returns>
    public List<Sprite> GetTrainerBodyAtkAnim()
    {
        // The body frames are loaded on first request. The stand, go and attack counts are fixed
        // at 4, 7 and 8 frames, and they are shared with every costume piece so the layers stay in
        // step.
        if (m_ListTrainerBodyAtkAnim == null)
        {
            m_ListTrainerBodyAtkAnim = new List<Sprite>();
            for( int i = 0; i < m_nTrainerAtkAnimNum;i++)
            {
                m_ListTrainerBodyAtkAnim.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Body_A_{0}", i)));
            }

            return m_ListTrainerBodyAtkAnim;
        }
        else
            return m_ListTrainerBodyAtkAnim;
    }

    /// <summary>
    /// 두더지 본체 오브젝트에 대한 대기 스프라이트 리스트.
    /// </summary>
    /// <returns>두더지 본체 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerBodyStandAnim()
    {
        if (m_ListTrainerBodyStandAim == null)
        {
            m_ListTrainerBodyStandAim = new List<Sprite>();
            for (int i = 0; i < m_nTrainerStandAnimNum; i++)
            {
                m_ListTrainerBodyStandAim.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Body_S_{0}", i)));
            }

            return m_ListTrainerBodyStandAim;
        }
        else
            return m_ListTrainerBodyStandAim;
    }

    /// <summary>
    /// 두덜지 본체 오브젝트에 대한 이동 스프라이트 리스트.
    /// </summary>
    /// <returns>두덜지 본체 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerBodyGoAnim()
    {
        if (m_ListTrainerBodyGoAnim == null)
        {
            m_ListTrainerBodyGoAnim = new List<Sprite>();
            for (int i = 0; i < m_nTrainerGoAnimNum; i++)
            {
                m_ListTrainerBodyGoAnim.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Body_G_{0}", i)));
            }

            return m_ListTrainerBodyGoAnim;
        }
        else
            return m_ListTrainerBodyGoAnim;
    }

    /// <summary>
    /// 두더지 모자에 대한 공격 스프라이트 리스트.
    /// </summary>
    /// <param name="_nItemCode">모자 아이템 코드 넘버.</param>
    /// <returns>두더지 모자 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerHatAtkAnim(int _nItemCode)
    {
        // Each costume dictionary is created lazily because Awake does not set it up. A cached
        // item code returns the same list on every call.
        if (m_dicTrainerHatAtkAnim == null)
            m_dicTrainerHatAtkAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicTrainerHatAtkAnim.ContainsKey(_nItemCode))
            return m_dicTrainerHatAtkAnim[_nItemCode];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < m_nTrainerAtkAnimNum; i++)
            {
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Hat_{0}_A_{1}", _nItemCode.ToString("000"), i)));
            }

            m_dicTrainerHatAtkAnim.Add(_nItemCode, temp);
            return temp;
        }
    }

    /// <summary>
    /// 두더지 모자에 대한 대기 스프라이트 리스트.
    /// </summary>
    /// <param name="_nItemCode">모자 아이템 코드 넘버.</param>
    /// <returns>두더지 모자 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerHatStandAnim(int _nItemCode)
    {
        if (m_dicTrainerHatStandAnim == null)
            m_dicTrainerHatStandAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicTrainerHatStandAnim.ContainsKey(_nItemCode))
            return m_dicTrainerHatStandAnim[_nItemCode];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < m_nTrainerStandAnimNum; i++)
            {
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Hat_{0}_S_{1}", _nItemCode.ToString("000"), i)));
            }

            m_dicTrainerHatStandAnim.Add(_nItemCode, temp);
            return temp;
        }
    }

    /// <summary>
    /// 두더지 모자에 대한 이동 스프라이트 리스트.
    /// </summary>
    /// <param name="_nItemCode">모자 아이템 코드 넘버.</param>
    /// <returns>두더지 모자 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerHatGoAnim(int _nItemCode)
    {
        if (m_dicTrainerHatGoAnim == null)
            m_dicTrainerHatGoAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicTrainerHatGoAnim.ContainsKey(_nItemCode))
            return m_dicTrainerHatGoAnim[_nItemCode];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < m_nTrainerGoAnimNum; i++)
            {
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Hat_{0}_G_{1}", _nItemCode.ToString("000"), i)));
            }

            m_dicTrainerHatGoAnim.Add(_nItemCode, temp);
            return temp;
        }
    }

    /// <summary>
    /// 두더지 상의에 대한 공격 스프라이트 리스트.
    /// </summary>
    /// <param name="_nItemCode">상의 아이템 코드 넘버.</param>
    /// <returns>두더지 상의 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerTopAtkAnim(int _nItemCode)
    {
        if (m_dicTrainerTopAtkAnim == null)
            m_dicTrainerTopAtkAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicTrainerTopAtkAnim.ContainsKey(_nItemCode))
            return m_dicTrainerTopAtkAnim[_nItemCode];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < m_nTrainerAtkAnimNum; i++)
            {
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Top_{0}_A_{1}", _nItemCode.ToString("000"), i)));
            }

            m_dicTrainerTopAtkAnim.Add(_nItemCode, temp);
            return temp;
        }
    }

    /// <summary>
    /// 두더지 상의에 대한 대기 스프라이트 리스트.
    /// </summary>
    /// <param name="_nItemCode">상의 아이템 코드 넘버.</param>
    /// <returns>두더지 상의 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerTopStandAnim(int _nItemCode)
    {
        if (m_dicTrainerTopStandAnim == null)
            m_dicTrainerTopStandAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicTrainerTopStandAnim.ContainsKey(_nItemCode))
            return m_dicTrainerTopStandAnim[_nItemCode];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < m_nTrainerStandAnimNum; i++)
            {
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Top_{0}_S_{1}", _nItemCode.ToString("000"), i)));
            }

            m_dicTrainerTopStandAnim.Add(_nItemCode, temp);
            return temp;
        }
    }

    /// <summary>
    /// 두더지 상의에 대한 이동 스프라이트 리스트.
    /// </summary>
    /// <param name="_nItemCode">상의 아이템 코드 넘버.</param>
    /// <returns>두더지 상의 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerTopGoAnim(int _nItemCode)
    {
        if (m_dicTrainerTopGoAnim == null)
            m_dicTrainerTopGoAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicTrainerTopGoAnim.ContainsKey(_nItemCode))
            return m_dicTrainerTopGoAnim[_nItemCode];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < m_nTrainerGoAnimNum; i++)
            {
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Top_{0}_G_{1}", _nItemCode.ToString("000"), i)));
            }

            m_dicTrainerTopGoAnim.Add(_nItemCode, temp);
            return temp;
        }
    }

    /// <summary>
    /// 두더지 하의에 대한 공격 스프라이트 리스트.
    /// </summary>
    /// <param name="_nItemCode">하의 아이템 코드 넘버.</param>
    /// <returns>두더지 하의 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerBottomAtkAnim(int _nItemCode)
    {
        if (m_dicTrainerBottomAtkAnim == null)
            m_dicTrainerBottomAtkAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicTrainerBottomAtkAnim.ContainsKey(_nItemCode))
            return m_dicTrainerBottomAtkAnim[_nItemCode];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < m_nTrainerAtkAnimNum; i++)
            {
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Bottom_{0}_A_{1}", _nItemCode.ToString("000"), i)));
            }

            m_dicTrainerBottomAtkAnim.Add(_nItemCode, temp);
            return temp;
        }
    }

    /// <summary>
    /// 두더지 하의에 대한 대기 스프라이트 리스트.
    /// </summary>
    /// <param name="_nItemCode">하의 아이템 코드 넘버.</param>
    /// <returns>두더지 하의 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerBottomStandAnim(int _nItemCode)
    {
        if (m_dicTrainerBottomStandAnim == null)
            m_dicTrainerBottomStandAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicTrainerBottomStandAnim.ContainsKey(_nItemCode))
            return m_dicTrainerBottomStandAnim[_nItemCode];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < m_nTrainerStandAnimNum; i++)
            {
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Bottom_{0}_S_{1}", _nItemCode.ToString("000"), i)));
            }

            m_dicTrainerBottomStandAnim.Add(_nItemCode, temp);
            return temp;

        }
    }

    /// <summary>
    /// 두더지 하의에 대한 이동 스프라이트 리스트.
    /// </summary>
    /// <param name="_nItemCode">하의 아이템 코드 넘버.</param>
    /// <returns>두더지 하의 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerBottomGoAnim(int _nItemCode)
    {
        if (m_dicTrainerBottomGoAnim == null)
            m_dicTrainerBottomGoAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicTrainerBottomGoAnim.ContainsKey(_nItemCode))
            return m_dicTrainerBottomGoAnim[_nItemCode];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < m_nTrainerGoAnimNum; i++)
            {
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Bottom_{0}_G_{1}", _nItemCode.ToString("000"), i)));
            }

            m_dicTrainerBottomGoAnim.Add(_nItemCode, temp);
            return temp;
        }
    }

    /// <summary>
    /// 두더지 무기에 대한 공격 스프라이트 리스트.
    /// </summary>
    /// <param name="_nItemCode">무기 아이템 코드 넘버.</param>
    /// <returns>두더지 무기 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerWeaponAtkAnim(int _nItemCode)
    {
        if (m_dicTrainerWeaponAtkAnim == null)
            m_dicTrainerWeaponAtkAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicTrainerWeaponAtkAnim.ContainsKey(_nItemCode))
            return m_dicTrainerWeaponAtkAnim[_nItemCode];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < m_nTrainerAtkAnimNum; i++)
            {
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Weapon_{0}_A_{1}", _nItemCode.ToString("000"), i)));
            }

            m_dicTrainerWeaponAtkAnim.Add(_nItemCode, temp);
            return temp;
        }
    }

    /// <summary>
    /// 두더지 무기에 대한 대기 스프라이트 리스트.
    /// </summary>
    /// <param name="_nItemCode">무기 아이템 코드 넘버.</param>
    /// <returns>두더지 무기 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerWeaponStandAnim(int _nItemCode)
    {
        if (m_dicTrainerWeaponStandAnim == null)
            m_dicTrainerWeaponStandAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicTrainerWeaponStandAnim.ContainsKey(_nItemCode))
            return m_dicTrainerWeaponStandAnim[_nItemCode];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < m_nTrainerStandAnimNum; i++)
            {
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Weapon_{0}_S_{1}", _nItemCode.ToString("000"), i)));
            }

            m_dicTrainerWeaponStandAnim.Add(_nItemCode, temp);
            return temp;
        }
    }

    /// <summary>
    /// 두더지 무기에 대한 이동 스프라이트 리스트.
    /// </summary>
    /// <param name="_nItemCode">무기 아이템 코드 넘버.</param>
    /// <returns>두더지 무기 오브젝트에 대한 스프라이트 리스트.</returns>
    public List<Sprite> GetTrainerWeaponGoAnim(int _nItemCode)
    {
        if (m_dicTrainerWeaponGoAnim == null)
            m_dicTrainerWeaponGoAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicTrainerWeaponGoAnim.ContainsKey(_nItemCode))
            return m_dicTrainerWeaponGoAnim[_nItemCode];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < m_nTrainerGoAnimNum; i++)
            {
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Trainer_Weapon_{0}_G_{1}", _nItemCode.ToString("000"), i)));
            }

            m_dicTrainerWeaponGoAnim.Add(_nItemCode, temp);
            return temp;
        }
    }

    /// <summary>
    /// 두더지 등에 대한 스프라이트.
    /// </summary>
    /// <param name="_nItemCode">등 아이템 코드 넘버.</param>
    /// <returns>두더지 등 오브젝트에 대한 스프라이트.(대기 or 이동 or 공격에 상관 없이.)</returns>
    public Sprite GetTrainerCaseSprite(int _nItemCode)
    {
        if (m_dicTrainerCaseSprite == null)
            m_dicTrainerCaseSprite = new Dictionary<int, Sprite>();

        if (m_dicTrainerCaseSprite.ContainsKey(_nItemCode))
            return m_dicTrainerCaseSprite[_nItemCode];
        else
        {
            // The case piece uses one sprite for all three actions, so there is no frame index in
            // its name.
            Sprite temp = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Case_{0}", _nItemCode.ToString("000")));
            m_dicTrainerCaseSprite.Add(_nItemCode, temp);
            return temp;
        }
    }
    #endregion

    #region 적 오브젝트들 Sprite 리스트 딕셔너리.
    /// <summary>
    /// 적 오브젝트에 대한 Stand 스프라이트 리스트.
    /// </summary>
    /// <param name="_nEnemyCodeNum">적 코드 넘버</param>
    /// <returns>해당 적에 대한 스프라이트 리스트</returns>
    public List<Sprite> GetEnemyStandSpriteList(int _nEnemyCodeNum)
    {
        if (m_dicEnemyStandSprite.ContainsKey(_nEnemyCodeNum))
            return m_dicEnemyStandSprite[_nEnemyCodeNum];
        else
        {
            List<Sprite> temp = new List<Sprite>();

            // The frame count comes from the enemy table. Enemy codes are formatted to three
            // digits in asset names.
            for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Enemy_Info["rows"][_nEnemyCodeNum]["Stand_Num"]["S"].ToString()); ++i)
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Enemy_{0}_S_{1}", _nEnemyCodeNum.ToString("000"), i)));

            m_dicEnemyStandSprite.Add(_nEnemyCodeNum, temp);
            return temp;
        }
    }
    /// <summary>
    /// 적 오브젝트에 대한 Stand_0 스프라이트.
    /// </summary>
    /// <param name="_nEnemyCodeNum">적 코드 넘버</param>
    /// <returns>해당 적에 대한 0번 스프라이트</returns>
    public Sprite GetEnmeyStandSpriteIndex_0(int _nEnemyCodeNum)
    {
        return GetEnemyStandSpriteList(_nEnemyCodeNum)[0];
    }
    /// <summary>
    /// 적 오브젝트에 대한 Move 스프라이트 리스트.
    /// </summary>
    /// <param name="_nEnemyCodeNum">적 코드 넘버</param>
    /// <returns>해당 적에 대한 스프라이트 리스트</returns>
    public List<Sprite> GetEnemyMoveSpriteList(int _nEnemyCodeNum)
    {
        if (m_dicEnemyMoveSprite.ContainsKey(_nEnemyCodeNum))
            return m_dicEnemyMoveSprite[_nEnemyCodeNum];
        else
        {
            List<Sprite> temp = new List<Sprite>();

            for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Enemy_Info["rows"][_nEnemyCodeNum]["Move_Num"]["S"].ToString()); ++i)
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Enemy_{0}_M_{1}", _nEnemyCodeNum.ToString("000"), i)));

            m_dicEnemyMoveSprite.Add(_nEnemyCodeNum, temp);
            return temp;
        }
    }
    /// <summary>
    /// 적 오브젝트에 대한 Attack 스프라이트 리스트.
    /// </summary>
    /// <param name="_nEnemyCodeNum">적 코드 넘버</param>
    /// <returns>해당 적에 대한 스프라이트 리스트</returns>
    public List<Sprite> GetEnemyAttackSpriteList(int _nEnemyCodeNum)
    {
        if (m_dicEnemyAttackSprite.ContainsKey(_nEnemyCodeNum))
            return m_dicEnemyAttackSprite[_nEnemyCodeNum];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < int.Parse(GameManager.Instance.m_jd_Enemy_Info["rows"][_nEnemyCodeNum]["Atk_Num"]["S"].ToString()); ++i)
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Enemy_{0}_A_{1}", _nEnemyCodeNum.ToString("000"), i)));

            m_dicEnemyAttackSprite.Add(_nEnemyCodeNum, temp);
            return temp;
        }
    }
    #endregion

    #region 보스 스프라이트들
    public List<Sprite> GetBossStandAnim(int _nBossCodeNum)
    {
        if (m_dicBossStandAnim == null)
            m_dicBossStandAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicBossStandAnim.ContainsKey(_nBossCodeNum))
            return m_dicBossStandAnim[_nBossCodeNum];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            // The boss frame count is read from BattleManager's table, so that table has to be
            // loaded first. Boss codes use two digits in asset names.
            for (int i = 0; i < int.Parse(BattleManager.Instance.m_jd_Boss["rows"][_nBossCodeNum]["StandNum"]["S"].ToString()); i++)
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Boss_{0}_S_{1}", _nBossCodeNum.ToString("00"), i)));
            
            m_dicBossStandAnim.Add(_nBossCodeNum, temp);
            return temp;
        }
    }

    public List<Sprite> GetBossMoveAnim(int _nBossCodeNum)
    {
        if (m_dicBossMoveAnim == null)
            m_dicBossMoveAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicBossMoveAnim.ContainsKey(_nBossCodeNum))
            return m_dicBossMoveAnim[_nBossCodeNum];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < int.Parse(BattleManager.Instance.m_jd_Boss["rows"][_nBossCodeNum]["MoveNum"]["S"].ToString()); i++)
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Boss_{0}_M_{1}", _nBossCodeNum.ToString("00"), i)));

            m_dicBossMoveAnim.Add(_nBossCodeNum, temp);
            return temp;
        }
    }

    public List<Sprite> GetBossAttackAnim(int _nBossCodeNum)
    {
        if (m_dicBossAttackAnim == null)
            m_dicBossAttackAnim = new Dictionary<int, List<Sprite>>();

        if (m_dicBossAttackAnim.ContainsKey(_nBossCodeNum))
            return m_dicBossAttackAnim[_nBossCodeNum];
        else
        {
            List<Sprite> temp = new List<Sprite>();
            for (int i = 0; i < int.Parse(BattleManager.Instance.m_jd_Boss["rows"][_nBossCodeNum]["AtkNum"]["S"].ToString()); i++)
                temp.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Boss_{0}_A_{1}", _nBossCodeNum.ToString("00"), i)));

            m_dicBossAttackAnim.Add(_nBossCodeNum, temp);
            return temp;
        }
    }
    #endregion

    #region 현재 착용중인 상태템들의 능력치를 계산하기 위한 함수들.
    /// <summary>
    /// 현재 장착 중인 장비들의 능력치를 계산하기 위해 Dic 리스트를 구성해주는 함수.
    /// </summary>
    public void SetCustomAbility()
    {
        // All five dictionaries are rebuilt from save. Entries added through the Add*Ability
        // methods but not yet saved are lost.
        m_dicHatAbility = new Dictionary<int, float>();
        m_dicTopAbility = new Dictionary<int, float>();
        m_dicBottomAbility = new Dictionary<int, float>();
        m_dicWeaponAbility = new Dictionary<int, float>();
        m_dicCaseAbility = new Dictionary<int, float>();

        // A missing save gives "0", so item 0 is always read from the table unless a save exists.
        // Empty pieces from stray commas are skipped, and repeated codes are kept once, so a
        // duplicate adds no extra bonus.
        string[] temp = CustomUtile.ES2_Load<string>("ProssHat", "0").Split(',');
        int nItemNum = 0;
        for(int i = 0; i < temp.Length; ++i)
        {
            if(string.IsNullOrEmpty(temp[i]))
                continue;

            // A piece that is not an integer throws here, as does a code with no table row. The
            // dictionary keeps whatever was added before that point.
            nItemNum = int.Parse(temp[i]);
            if(m_dicHatAbility.ContainsKey(nItemNum))
                continue;

            m_dicHatAbility.Add(nItemNum, float.Parse(m_jd_TrainerCustom["rows"][nItemNum]["Hat_Ab"]["S"].ToString(), CultureInfo.InvariantCulture));
        }

        temp = CustomUtile.ES2_Load<string>("ProssTop", "0").Split(',');
        for (int i = 0; i < temp.Length; ++i)
        {
            if (string.IsNullOrEmpty(temp[i]))
                continue;

            nItemNum = int.Parse(temp[i]);
            if (m_dicTopAbility.ContainsKey(nItemNum))
                continue;

            m_dicTopAbility.Add(nItemNum, float.Parse(m_jd_TrainerCustom["rows"][nItemNum]["Top_Ab"]["S"].ToString(), CultureInfo.InvariantCulture));
        }

        temp = CustomUtile.ES2_Load<string>("ProssBottom", "0").Split(',');
        for (int i = 0; i < temp.Length; ++i)
        {
            if (string.IsNullOrEmpty(temp[i]))
                continue;

            nItemNum = int.Parse(temp[i]);
            if (m_dicBottomAbility.ContainsKey(nItemNum))
                continue;

            m_dicBottomAbility.Add(nItemNum, float.Parse(m_jd_TrainerCustom["rows"][nItemNum]["Bottom_Ab"]["S"].ToString(), CultureInfo.InvariantCulture));
        }

        temp = CustomUtile.ES2_Load<string>("ProssWeapon", "0").Split(',');
        for (int i = 0; i < temp.Length; ++i)
        {
            if (string.IsNullOrEmpty(temp[i]))
                continue;

            nItemNum = int.Parse(temp[i]);
            if (m_dicWeaponAbility.ContainsKey(nItemNum))
                continue;

            m_dicWeaponAbility.Add(nItemNum, float.Parse(m_jd_TrainerCustom["rows"][nItemNum]["Weapon_Ab"]["S"].ToString(), CultureInfo.InvariantCulture));
        }

        temp = CustomUtile.ES2_Load<string>("ProssCase", "0").Split(',');
        for (int i = 0; i < temp.Length; ++i)
        {
            if (string.IsNullOrEmpty(temp[i]))
                continue;

            nItemNum = int.Parse(temp[i]);
            if (m_dicCaseAbility.ContainsKey(nItemNum))
                continue;

            m_dicCaseAbility.Add(nItemNum, float.Parse(m_jd_TrainerCustom["rows"][nItemNum]["Case_Ab"]["S"].ToString(), CultureInfo.InvariantCulture));
        }
    }

    #region 현재 착용중 모자 능력치.
    /// <summary>
    /// 리스트에 추가 되어 있는 모든 Key값과 Value값을 더해서 반환.
    /// </summary>
    /// <returns>모자 능력치를 리턴</returns>
    public float GetHatAbility()
    {
        if (m_dicHatAbility == null)
            SetCustomAbility();

        float result = 0;
        // The bonus is the plain sum of every owned hat entry. Owning codes with 2 and 3 gives 5.
        foreach(KeyValuePair<int, float> temp in m_dicHatAbility)
        {
            result += temp.Value;
        }
        return result;
    }

    public void AddHatAbility(int _nNum)
    {
        // This assumes SetCustomAbility has already run. Unlike the getters, it does not build the
        // dictionary when it is null. A code already present is ignored, so its bonus is never
        // counted twice.
        if (m_dicHatAbility.ContainsKey(_nNum))
            return;

        float temp = float.Parse(m_jd_TrainerCustom["rows"][_nNum]["Hat_Ab"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_dicHatAbility.Add(_nNum, temp);
    }
    #endregion

    #region 현재 착용중 상의 능력치.
    /// <summary>
    /// 리스트에 추가 되어 있는 모든 Key값과 Value값을 더해서 반환.
    /// </summary>
    /// <returns>상의 능력치를 리턴</returns>
    public float GetTopAbility()
    {
        if (m_dicTopAbility == null)
            SetCustomAbility();

        float result = 0;
        foreach (KeyValuePair<int, float> temp in m_dicTopAbility)
        {
            result += temp.Value;
        }
        return result;
    }

    public void AddTopAbility(int _nNum)
    {
        if (m_dicTopAbility.ContainsKey(_nNum))
            return;

        float temp = float.Parse(m_jd_TrainerCustom["rows"][_nNum]["Top_Ab"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_dicTopAbility.Add(_nNum, temp);
    }
    #endregion

    #region 현재 착용중 하의 능력치.
    /// <summary>
    /// 리스트에 추가 되어 있는 모든 Key값과 Value값을 더해서 반환.
    /// </summary>
    /// <returns>하의 능력치를 리턴</returns>
    public float GetBottomAbility()
    {
        if (m_dicBottomAbility == null)
            SetCustomAbility();

        float result = 0;
        foreach (KeyValuePair<int, float> temp in m_dicBottomAbility)
        {
            result += temp.Value;
        }
        return result;
    }

    public void AddBottomAbility(int _nNum)
    {
        if (m_dicBottomAbility.ContainsKey(_nNum))
            return;

        float temp = float.Parse(m_jd_TrainerCustom["rows"][_nNum]["Bottom_Ab"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_dicBottomAbility.Add(_nNum, temp);
    }
    #endregion

    #region 현재 착용중 무기 능력치.
    /// <summary>
    /// 리스트에 추가 되어 있는 모든 Key값과 Value값을 더해서 반환.
    /// </summary>
    /// <returns>무기 능력치를 리턴</returns>
    public float GetWeaponAbility()
    {
        if (m_dicWeaponAbility == null)
            SetCustomAbility();

        float result = 0;
        foreach (KeyValuePair<int, float> temp in m_dicWeaponAbility)
        {
            result += temp.Value;
        }
        return result;
    }

    public void AddWeaponAbility(int _nNum)
    {
        if (m_dicWeaponAbility.ContainsKey(_nNum))
            return;

        float temp = float.Parse(m_jd_TrainerCustom["rows"][_nNum]["Weapon_Ab"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_dicWeaponAbility.Add(_nNum, temp);
    }
    #endregion

    #region 현재 착용중 등 능력치.
    /// <summary>
    /// 리스트에 추가 되어 있는 모든 Key값과 Value값을 더해서 반환.
    /// </summary>
    /// <returns>등 능력치를 리턴</returns>
    public float GetCaseAbility()
    {
        if (m_dicCaseAbility == null)
            SetCustomAbility();

        float result = 0;
        foreach (KeyValuePair<int, float> temp in m_dicCaseAbility)
        {
            result += temp.Value;
        }
        return result;
    }

    public void AddCaseAbility(int _nNum)
    {
        if (m_dicCaseAbility.ContainsKey(_nNum))
            return;

        float temp = float.Parse(m_jd_TrainerCustom["rows"][_nNum]["Case_Ab"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_dicCaseAbility.Add(_nNum, temp);
    }
    #endregion

    #region 세트로 착용중인지 체크해주는 함수.
    /// <summary>
    /// 세트로 착용중인지 체크해주는 함수.
    /// </summary>
    /// <param name="_nNum">아이템 코드 넘버.</param>
    /// <returns>세트로 착용중이라면 true, 아니면 false</returns>
    public bool IsProssCustomPackage(int _nNum)
    {
        // Only the hat dictionary is checked. The five are always built together in
        // SetCustomAbility, so a non-null hat dictionary implies the others exist too.
        if (m_dicHatAbility == null)
            SetCustomAbility();

        int num = 0;

        if (m_dicHatAbility.ContainsKey(_nNum))
            num++;

        if(m_dicTopAbility.ContainsKey(_nNum))
            num++;

        if (m_dicBottomAbility.ContainsKey(_nNum))
            num++;

        if (m_dicWeaponAbility.ContainsKey(_nNum))
            num++;

        if (m_dicCaseAbility.ContainsKey(_nNum))
            num++;

        // True only when the same item code is owned in all five slots: hat, top, bottom, weapon
        // and case.
        if (num == 5)
            return true;
        else
            return false;
    }

    /// <summary>
    /// 현재 착용 중인 모자인지 체크해주는 함수.
    /// </summary>
    /// <param name="_nNum">아이템 코드 넘버.</param>
    /// <returns>착용 중이라면 true, 아니라면 false.</returns>
    public bool IsProssHat(int _nNum)
    {
        if (m_dicHatAbility == null)
            SetCustomAbility();

        if (m_dicHatAbility.ContainsKey(_nNum))
            return true;
        else
            return false;
    }

    /// <summary>
    /// 현재 착용 중인 상의인지 체크해주는 함수.
    /// </summary>
    /// <param name="_nNum">아이템 코드 넘버.</param>
    /// <returns> 착용 중이라면 true, 아니라면 false.</returns>
    public bool IsProssTop(int _nNum)
    {
        if (m_dicTopAbility == null)
            SetCustomAbility();

        if (m_dicTopAbility.ContainsKey(_nNum))
            return true;
        else
            return false;
    }

    /// <summary>
    /// 현재 착용 중인 하의인지 체크해주는 함수.
    /// </summary>
    /// <param name="_nNum">아이템 코드 넘버.</param>
    /// <returns>착용 중이라면 true, 아니라면 false.</returns>
    public bool IsProssBottom(int _nNum)
    {
        if (m_dicBottomAbility == null)
            SetCustomAbility();

        if (m_dicBottomAbility.ContainsKey(_nNum))
            return true;
        else
            return false;
    }

    /// <summary>
    /// 현재 착용 중인 무기인지 체크해주는 함수.
    /// </summary>
    /// <param name="_nNum">아이템 코드 넘버.</param>
    /// <returns>착용 중이라면 true, 아니라면 false.</returns>
    public bool IsProssWeapon(int _nNum)
    {
        if (m_dicWeaponAbility == null)
            SetCustomAbility();

        if (m_dicWeaponAbility.ContainsKey(_nNum))
            return true;
        else
            return false;
    }

    /// <summary>
    /// 현재 착용 중인 등인지 체크해주는 함수.
    /// </summary>
    /// <param name="_nNum">아이템 코드 넘버.</param>
    /// <returns>착용 중이라면 true, 아니라면 false.</returns>
    public bool IsProssCase(int _nNum)
    {
        if (m_dicCaseAbility == null)
            SetCustomAbility();

        if (m_dicCaseAbility.ContainsKey(_nNum))
            return true;
        else
            return false;
    }
    #endregion

    /// <summary>
    /// 모든 Curr값을 갱신해주는 함수.
    /// </summary>
    public void AllUpdateCurrCustom(int _nNum)
    {
        // One code is written to all five worn slots, as when a full set is put on.
        m_nTariner_Curr_Hat = _nNum;
        m_nTariner_Curr_Top = _nNum;
        m_nTariner_Curr_Bottom = _nNum;
        m_nTariner_Curr_Weapon = _nNum;
        m_nTariner_Curr_Case = _nNum;
    }
    #endregion

    #region 개미 및 트레이너 능력치 관련 함수들.
    /// <summary>
    /// 해당 개미의 Base Hp를 가져오는 함수.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버</param>
    /// <returns>Hp값</returns>
    public float GetAntBaseHp(int _nAntCodeNum)
    {
        if (m_dicAntBaseHp.ContainsKey(_nAntCodeNum))
            return m_dicAntBaseHp[_nAntCodeNum];
        else
        {
            int nLevel = CustomUtile.ES2_Load<int>(string.Format("Ant_{0}UpgradeLevel", _nAntCodeNum.ToString("000")), 0);
            // Base Hp is the table Hp plus IncreaseHp times the saved upgrade level, where a
            // missing save gives level 0. For example, 100 + 15 × 4 gives 160. The result is
            // cached, so later level changes must go through UpdateAntBaseHp.
            float fHp = float.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture) +
                       float.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["IncreaseHp"]["S"].ToString(), CultureInfo.InvariantCulture) * nLevel;
            m_dicAntBaseHp.Add(_nAntCodeNum, fHp);
            return fHp;
        }
    }
    /// <summary>
    /// 해당 개미의 Base Hp 값을 변경해주는 함수.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버</param>
    /// <param name="_nUpgardeLevel">업그레이드 레벨</param>
    public void UpdateAntBaseHp(int _nAntCodeNum, int _nUpgardeLevel)
    {
        if(m_dicAntBaseHp.ContainsKey(_nAntCodeNum))
        {
            // The upgrade level comes from the caller and not from save. This keeps the cache in
            // step when the saved level has not been written yet.
            float fHp = float.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture) +
                           float.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["IncreaseHp"]["S"].ToString(), CultureInfo.InvariantCulture) * _nUpgardeLevel;
            m_dicAntBaseHp[_nAntCodeNum] = fHp;
        }
        else
        {
            float fHp = float.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture) +
                           float.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["IncreaseHp"]["S"].ToString(), CultureInfo.InvariantCulture) * _nUpgardeLevel;
            m_dicAntBaseHp.Add(_nAntCodeNum, fHp);
        }
    }

    /// <summary>
    /// 해당 개미의 % Hp를 가져오는 함수.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버.</param>
    /// <returns>% Hp값.</returns>
    public float GetAntPersentHp(int _nAntCodeNum)
    {
        int nUpgradeLevel = DictionaryManager.Instance.GetSkillLevel(_nAntCodeNum);
        float fTemp = (float)m_fAntRJHp +
                      (float)m_fShelter;

        // The skill level and the defense training bonus count only once the ant has at least one
        // skill level. With level 0, only the RJ and shelter values are summed. For example, with
        // RJ 5, shelter 3, level 2 and training 4, the result is 5 + 3 + 2 + 4 = 14.
        if (nUpgradeLevel > 0)
            fTemp += nUpgradeLevel + (float)m_fDefenseTraning;

        return fTemp;
    }

    /// <summary>
    /// 해당 개미의 Base Atk를 가져오는 함수.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버.</param>
    /// <returns>Atk값.</returns>
    public float GetAntBaseAtk(int _nAntCodeNum)
    {
        if (m_dicAntBaseAtk.ContainsKey(_nAntCodeNum))
            return m_dicAntBaseAtk[_nAntCodeNum];
        else
        {
            int nLevel = CustomUtile.ES2_Load<int>(string.Format("Ant_{0}UpgradeLevel", _nAntCodeNum.ToString("000")), 0);

            // Base Atk is the table Atk plus IncreaseAtk times the saved upgrade level. For
            // example, 10 + 2 × 5 gives 20. The value is cached until UpdateAntBaseAtk replaces
            // it.
            float fAtk = float.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture) +
                       float.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["IncreaseAtk"]["S"].ToString(), CultureInfo.InvariantCulture) * nLevel;
            m_dicAntBaseAtk.Add(_nAntCodeNum, fAtk);
            return fAtk;
        }
    }
    /// <summary>
    /// 해당 개미의 Base Atk값을 변경해주는 함수.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버.</param>
    /// <param name="_nUpgradeLevel">업그레이드 레벨.</param>
    public void UpdateAntBaseAtk(int _nAntCodeNum, int _nUpgradeLevel)
    {
        if (m_dicAntBaseAtk.ContainsKey(_nAntCodeNum))
        {
            float fAtk = float.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture) +
                           float.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["IncreaseAtk"]["S"].ToString(), CultureInfo.InvariantCulture) * _nUpgradeLevel;
            m_dicAntBaseAtk[_nAntCodeNum] = fAtk;
        }
        else
        {
            float fAtk = float.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture) +
                           float.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][_nAntCodeNum]["IncreaseAtk"]["S"].ToString(), CultureInfo.InvariantCulture) * _nUpgradeLevel;
            m_dicAntBaseAtk.Add(_nAntCodeNum, fAtk);
        }
    }
    /// <summary>
    /// 해당 개미의 % Atk를 가져오는 함수.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버.</param>
    /// <returns>% Atk값.</returns>
    public float GetAntPersentAtk(int _nAntCodeNum)
    {
        int nUpgradeLevel = DictionaryManager.Instance.GetSkillLevel(_nAntCodeNum);
        float fTemp = (float)m_fAntRJAtk +
                      (float)m_fBarrack;

        // The gate matches GetAntPersentHp. Level and combat training are added only above level
        // 0, so with RJ 5, barrack 3, level 0 and training 4, the result is 8.
        if (nUpgradeLevel > 0)
            fTemp += nUpgradeLevel + (float)m_fCombatTraning;

        return fTemp;
    }

    /// <summary>
    /// Cri의 확률 퍼센트를 가져오는 함수.
    /// </summary>
    /// <returns>Cri 확률.</returns>
    public float GetAntCriProb()
    {
        float fTemp = (float)m_fAntCriProb +
                      (float)m_fHuntGround;
        return fTemp;
    }
    /// <summary>
    /// CriDmg 퍼센트를 가져오는 함수.
    /// </summary>
    /// <returns>Cri 데미지 확률.</returns>
    public float GetAntCriDmg()
    {
        float fTemp = (float)m_fAntCriDmg +
                      (float)m_fHuntPracticeGround;
        return fTemp;
    }

    /// <summary>
    /// 레벨 업 확률을 가져오는 함수.
    /// </summary>
    /// <returns>레벨 업 확률.</returns>
    public float GetAntLevelCopy()
    {
        float fTemp = (float)m_fAntLevelCopy +
                      (float)m_fAntGeneFusionRoom;
        return fTemp;
    }
    /// <summary>
    /// 공격 속도를 가져오는 함수.
    /// </summary>
    /// <returns>공격 속도.</returns>
    public float GetAntAtkSpeed()
    {
        // -1 marks "not loaded yet". A saved speed of 0 or more is returned as is, and when
        // nothing is saved the speed falls back to 1.
        if ((float)m_fAntAtkSpeed >= 0)
            return (float)m_fAntAtkSpeed;
        else
        {
            // This assignment fills the cache, so later calls skip the save lookup until
            // UpdateAntAtkSpeed reloads it.
            m_fAntAtkSpeed = CustomUtile.ES2_Load<float>("Ant_RJ_AtkSpeed", 1f);
            return (float)m_fAntAtkSpeed;
        }
    }

    public void UpdateAntAtkSpeed()
    {
        m_fAntAtkSpeed = CustomUtile.ES2_Load<float>("Ant_RJ_AtkSpeed", 1f);
    }
    /// <summary>
    /// 해당 개미의 돌연변이 코드 넘버를 가져오는 함수.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버.</param>
    /// <returns>돌연변이 코드 넘버를 가져옴.</returns>
    public int GetAntMutantCodeNum(int _nAntCodeNum)
    {
        if (m_dicAntMutantCodeNum.ContainsKey(_nAntCodeNum))
            return m_dicAntMutantCodeNum[_nAntCodeNum];
        else
        {
            // A missing save gives mutant 0, which the sprite getters treat as the plain ant.
            int num = CustomUtile.ES2_Load<int>(string.Format("Ant_{0}_MutantNum", _nAntCodeNum.ToString("000")), 0);
            m_dicAntMutantCodeNum.Add(_nAntCodeNum, num);
            return num;
        }
    }
    /// <summary>
    /// 해당 개미의 돌연변이 코드 넘버 값을 변경해주는 함수.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버</param>
    public void UpdateAntMutantCodeNum(int _nAntCodeNum)
    {
        if(m_dicAntMutantCodeNum.ContainsKey(_nAntCodeNum))
        {
            int temp = CustomUtile.ES2_Load<int>(string.Format("Ant_{0}_MutantNum", _nAntCodeNum.ToString("000")), 0);
            m_dicAntMutantCodeNum[_nAntCodeNum] = temp;
        }
        else
        {
            int num = CustomUtile.ES2_Load<int>(string.Format("Ant_{0}_MutantNum", _nAntCodeNum.ToString("000")), 0);
            m_dicAntMutantCodeNum.Add(_nAntCodeNum, num);
        }
    }

    /// <summary>
    /// 해당 개미의 돌연변이 활성화 확률을 가져오는 함수.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버.</param>
    /// <returns>돌연변이 활성화 확률 리턴.</returns>
    public int GetAntMutantActivityProb(int _nAntCodeNum)
    {
        if (m_dicAntMutantActivityProb.ContainsKey(_nAntCodeNum))
            return m_dicAntMutantActivityProb[_nAntCodeNum];
        else
        {
            // The per-ant mutant chance is added to the shared "TrainerField_RBJ_08" bonus. That
            // bonus is a float truncated toward zero before the add, so 3 + 2.9 gives 5, not 5.9.
            int num = CustomUtile.ES2_Load<int>(string.Format("Ant_{0}_MutantProb", _nAntCodeNum.ToString("000")), 0) +
                      (int)CustomUtile.ES2_Load<float>("TrainerField_RBJ_08", 0f);
            m_dicAntMutantActivityProb.Add(_nAntCodeNum, num);
            return num;
        }
    }
    /// <summary>
    /// 해당 개미의 돌연변이 활성화 확률을 변경해주는 함수.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버.</param>
    public void UpdateAntMutantActivityProb(int _nAntCodeNum)
    {
        if (m_dicAntMutantActivityProb.ContainsKey(_nAntCodeNum))
        {
            // This must stay the same formula as GetAntMutantActivityProb, otherwise cached and
            // refreshed values would disagree for the same ant.
            int num = CustomUtile.ES2_Load<int>(string.Format("Ant_{0}_MutantProb", _nAntCodeNum.ToString("000")), 0) +
                      (int)CustomUtile.ES2_Load<float>("TrainerField_RBJ_08", 0f);
            m_dicAntMutantActivityProb[_nAntCodeNum] = num;
        }
        else
        {
            int num = CustomUtile.ES2_Load<int>(string.Format("Ant_{0}_MutantProb", _nAntCodeNum.ToString("000")), 0) +
                      (int)CustomUtile.ES2_Load<float>("TrainerField_RBJ_08", 0f);
            m_dicAntMutantActivityProb.Add(_nAntCodeNum, num);
        }
    }

    /// <summary>
    /// 해당 개미의 돌연변이 능력치 확률을 가져오는 함수.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버.</param>
    /// <returns>돌연변이 능력치 확률을 리턴.</returns>
    public float GetAntMutantAbilityProb(int _nAntCodeNum)
    {
        if (m_dicAntMutantAbilityProb.ContainsKey(_nAntCodeNum))
            return m_dicAntMutantAbilityProb[_nAntCodeNum];
        else
        {
            float temp = CustomUtile.ES2_Load<float>(string.Format("Ant_{0}_MutantAbilityProb", _nAntCodeNum.ToString("000")), 0);
            m_dicAntMutantAbilityProb.Add(_nAntCodeNum, temp);
            return temp;
        }
    }
    /// <summary>
    /// 해당 개미의 돌연변이 능력치 확률을 변경해주는 함수.
    /// </summary>
    /// <param name="_nAntCodeNum">개미 코드 넘버.</param>
    public void UpdateAntMutantAbilityProb(int _nAntCodeNum)
    {
        if (m_dicAntMutantAbilityProb.ContainsKey(_nAntCodeNum))
        {
            float temp = CustomUtile.ES2_Load<float>(string.Format("Ant_{0}_MutantAbilityProb", _nAntCodeNum.ToString("000")), 0);
            m_dicAntMutantAbilityProb[_nAntCodeNum] = temp;
        }
        else
        {
            float temp = CustomUtile.ES2_Load<float>(string.Format("Ant_{0}_MutantAbilityProb", _nAntCodeNum.ToString("000")), 0);
            m_dicAntMutantAbilityProb.Add(_nAntCodeNum, temp);
        }
    }

    /// <summary>
    /// N단계 스폰 확률을 가져오는 함수.
    /// </summary>
    /// <returns>N단계 스폰 확률을 리턴.</returns>
    public float GetAnalysisRoom()
    {
        // Negative means unloaded, and the field starts at -1. A saved value of 0 stays cached and
        // is not read again.
        if ((float)m_fAnalysisRoom < 0)
        {
            m_fAnalysisRoom = CustomUtile.ES2_Load<float>("TrainerField_RBJ_07", 0f);
            return (float)m_fAnalysisRoom;
        }
        else
            return (float)m_fAnalysisRoom;
    }

    /// <summary>
    /// N단계 스폰 확률을 변경해주는 함수.
    /// </summary>
    public void UpdateAnalysisRoom()
    {
        m_fAnalysisRoom = CustomUtile.ES2_Load<float>("TrainerField_RBJ_07", 0f);
    }

    /// <summary>
    /// 개미 부활 확률을 퍼센트를 가져오는 함수.
    /// </summary>
    /// <returns>개미 부활 확률.</returns>
    public float GetAntResurrection()
    {
        float fTemp = (float)m_fAntResurrection +
                      (float)m_fCemetery;
        return fTemp;
    }
    /// <summary>
    /// 조합 시 무작위로 담긴 다음 개미가 생성될 확률 퍼센트를 가져오는 함수.
    /// </summary>
    /// <returns>조합 시 무작위로 담긴 다음 개미가 생성될 확률.</returns>
    public int GetComposeNextAntProb()
    {
        if ((int)m_nComposeNextAntProb < 0)
        {
            // Each saved float is cast to int on its own before the sum, so 1.6 + 1.6 gives 2, not
            // 3. The cache is only refilled while the field is negative, and it starts at -1.
            m_nComposeNextAntProb = (int)CustomUtile.ES2_Load<float>("Prod_RJ_CompNextAnt", 0f) +
                                    (int)CustomUtile.ES2_Load<float>("TrainerField_RBJ_02", 0f);
            return (int)m_nComposeNextAntProb;
        }
        else
            return (int)m_nComposeNextAntProb;
    }

    /// <summary>
    /// 조합 시 무작위로 담긴 다음 개미가 생성될 확률 퍼센트를 변경해주는 함수.
    /// </summary>
    public void UpdateComposeNextAntProb()
    {
        // This is the same sum as the lazy path in GetComposeNextAntProb. It runs even when the
        // cache already holds a value, so it also serves as the refresh after an upgrade.
        m_nComposeNextAntProb = (int)CustomUtile.ES2_Load<float>("Prod_RJ_CompNextAnt", 0f) +
                                (int)CustomUtile.ES2_Load<float>("TrainerField_RBJ_02", 0f);
    }
    /// <summary>
    /// 더블 스폰에 대한 확률을 가져오는 함수.
    /// </summary>
    /// <returns>더블 스폰 확률.</returns>
    public int GetDoubleSpawnProb()
    {
        // This is the double spawn value plus the shared dispensary bonus, as whole numbers.
        return (int)m_nDoubleSpawnProb + (int)m_nDispensary;
    }

    /// <summary>
    /// N단계 스폰 확률 퍼센트를 가져오는 함수. 
    /// </summary>
    /// <param name="_nKey">key</param>
    /// <returns>N단계 스폰 확률.</returns>
    public float Get_N_StepSpawnProb(int _nKey)
    {
        if(m_dic_N_StepSpawn == null)
        {
            m_dic_N_StepSpawn = new Dictionary<int, float>();

            // Keys 2 through 7 are loaded from save on first use. The upper bound 8 is exclusive,
            // so six entries are read, "Prod_RJ_02_StepSpawn" through "Prod_RJ_07_StepSpawn", and
            // any missing save key becomes 0.
            for (int i = 2; i < 8; ++i)
            {
                float temp_1 = CustomUtile.ES2_Load<float>("Prod_RJ_" + i.ToString("00") + "_StepSpawn", 0f);
                m_dic_N_StepSpawn.Add(i, temp_1);
            }
        }
        

        if(m_dic_N_StepSpawn.ContainsKey(_nKey))
        {
            return m_dic_N_StepSpawn[_nKey];
        }
        else
        {
            // A key outside 2..7 is read from save once and then cached. Later saves under that
            // key are not seen until Update_N_StepSpawnProb writes a new value.
            float temp = CustomUtile.ES2_Load<float>("Prod_RJ_" + _nKey.ToString("00") + "_StepSpawn", 0f);
            m_dic_N_StepSpawn.Add(_nKey, temp);
            return temp;
        }
    }

    /// <summary>
    /// N단계 스폰 확률 퍼센트를 변경해주는 함수.
    /// </summary>
    /// <param name="_nKey"></param>
    /// <param name="_fProb"></param>
    public void Update_N_StepSpawnProb(int _nKey, float _fProb)
    {
        if (m_dic_N_StepSpawn == null)
        {
            m_dic_N_StepSpawn = new Dictionary<int, float>();

            // This seeds the same six keys as Get_N_StepSpawnProb, so the first call of either
            // method leaves the cache in the same state. Without it, an early update would hide
            // the saved values for the other steps.
            for (int i = 2; i < 8; ++i)
            {
                float temp_1 = CustomUtile.ES2_Load<float>("Prod_RJ_" + i.ToString("00") + "_StepSpawn", 0f);
                m_dic_N_StepSpawn.Add(i, temp_1);
            }
        }

        if (m_dic_N_StepSpawn.ContainsKey(_nKey))
        {
            // Only the in-memory cache changes here. Nothing is written back to save, so the
            // caller has to persist _fProb itself if it must outlive the session.
            m_dic_N_StepSpawn[_nKey] = _fProb;
        }
        else
        {
            m_dic_N_StepSpawn.Add(_nKey, _fProb);
        }
    }

    /// <summary>
    /// 트레이너 Base Hp 가져오는 함수.
    /// </summary>
    /// <returns>트레이너 Base Hp를 리턴.</returns>
    public float GetTrainerBaseHp()
    {
        // Negative means unloaded, and the field starts at -1. The first read uses the saved
        // "Trainer_G_Hp", or 20 when there is none.
        if((float)m_fTrainerBaseHp < 0)
        {
            m_fTrainerBaseHp = CustomUtile.ES2_Load<float>("Trainer_G_Hp", 20);
            return (float)m_fTrainerBaseHp;
        }
        else
            return (float)m_fTrainerBaseHp;
    }
    /// <summary>
    /// 트레이너 Base Hp 변경해주는 함수.
    /// </summary>
    public void UpdateTrainerBaseHp(float _fBaseHp)
    {
        // Setting a negative value makes the next GetTrainerBaseHp reload from save.
        m_fTrainerBaseHp = _fBaseHp;
    }
    /// <summary>
    /// 트레이너 % Hp 가져오는 함수.
    /// </summary>
    /// <returns>트레이너 % Hp 리턴.</returns>
    public float GetTrainerPersentHp()
    {
        return (float)m_fTrainerPersentHp +
               (float)m_fClothProdcutRoom;
    }

    /// <summary>
    /// 트레이너 Base Atk 가져오는 함수.
    /// </summary>
    /// <returns>트레이너 Base Atk를 리턴.</returns>
    public float GetTrainerBaseAtk()
    {
        // Lazy load works as for base Hp, with a default of 5 when "Trainer_G_Atk" is missing.
        if ((float)m_fTrainerBaseAtk < 0)
        {
            m_fTrainerBaseAtk = CustomUtile.ES2_Load<float>("Trainer_G_Atk", 5);
            return (float)m_fTrainerBaseAtk;
        }
        else
            return (float)m_fTrainerBaseAtk;
    }
    /// <summary>
    /// 트레이너 Base Atk 변경해주는 함수.
    /// </summary>
    public void UpdateTrainerBaseAtk(float _fBaseAtk)
    {
        m_fTrainerBaseAtk = _fBaseAtk;
    }
    /// <summary>
    /// 트레이너 % Atk 가져오는 함수.
    /// </summary>
    /// <returns>트레이너 % Atk 리턴.</returns>
    public float GetTrainerPersentAtk()
    {
        return (float)m_fTrainerPersentAtk +
               (float)m_fWeaponProductRoom;
    }

    /// <summary>
    /// 트레이너 공격 속도 가져오는 함수.
    /// </summary>
    /// <returns>공격 속도 리턴.</returns>
    public float GetTrainerAtkSpeed()
    {
        // Lazy load with a default of 1.5 when "Trainer_RJ_AtkSpeed" is missing.
        if((float)m_fTrainerAtkSpeed < 0)
        {
            m_fTrainerAtkSpeed = CustomUtile.ES2_Load<float>("Trainer_RJ_AtkSpeed", 1.5f);
            return (float)m_fTrainerAtkSpeed;
        }
        else
            return (float)m_fTrainerAtkSpeed;
    }

    /// <summary>
    /// 트레이너 공격 속도 변경해주는 함수.
    /// </summary>
    public void UpdateTrainerAtkSpeed(float _fAtkSpeed)
    {
        m_fTrainerAtkSpeed = _fAtkSpeed;
    }

    /// <summary>
    /// 트레이너 Cri 확률 퍼센트를 가져오는 함수.
    /// </summary>
    /// <returns>Cri 확률.</returns>
    public float GetTrainerCriProb()
    {
        float fTemp = (float)m_fTrainer_G_CriProb +
                      (float)m_fTrainer_RJ_CriProb +
                      (float)m_fAntWorkPlace;
        return fTemp;
    }
    /// <summary>
    /// 트레이너 CriDmg 퍼센트를 가져오는 함수.
    /// </summary>
    /// <returns>Cri 데미지 확률.</returns>
    public float GetTrainerCriDmg()
    {
        float fTemp = (float)m_fTrainer_G_CriDmg +
                      (float)m_fTrainer_RJ_CriDmg +
                      (float)m_fEmploymentAgency;
        return fTemp;
    }


    /// <summary>
    /// 트레이너 Base GoldGain 가져오는 함수.
    /// </summary>
    /// <returns>트레이너 Base GoldGain를 리턴.</returns>
    public float GetTrainerBaseGoldGain()
    {
        // Lazy load with a default of 10 when "Trainer_G_GoldGain" is missing.
        if ((float)m_fTrainerBaseGoldGain < 0)
        {
            m_fTrainerBaseGoldGain = CustomUtile.ES2_Load<float>("Trainer_G_GoldGain", 10);
            return (float)m_fTrainerBaseGoldGain;
        }
        else
            return (float)m_fTrainerBaseGoldGain;
    }
    /// <summary>
    /// 트레이너 Base Gold_Gain 변경해주는 함수.
    /// </summary>
    public void UpdateTrainerBaseGoldGain(float _fBaseGodGain)
    {
        m_fTrainerBaseGoldGain = _fBaseGodGain;
    }
    /// <summary>
    /// 트레이너 % Gold_Gain 가져오는 함수.
    /// </summary>
    /// <returns>트레이너 % GoldGain 리턴.</returns>
    public float GetTrainerPersentGoldGain()
    {
        if ((float)m_fTrainerPersentGoldGain < 0)
        {
            // The percent gain is the saved RJ value plus the "TrainerField_RBJ_04" bonus, both as
            // floats. It starts at -1 so the first call loads it.
            m_fTrainerPersentGoldGain = CustomUtile.ES2_Load<float>("Trainer_RJ_GoldGain", 0f) +
                                        CustomUtile.ES2_Load<float>("TrainerField_RBJ_04", 0f);
            return (float)m_fTrainerPersentGoldGain;
        }
        else
            return (float)m_fTrainerPersentGoldGain;
    }
    /// <summary>
    /// 트레이너 Persent Gold_Gain 변경해주는 함수.
    /// </summary>
    /// <param name="_fPersentGodGain"></param>
    public void UpdateTrainerPersentGoldGain(float _fPersentGodGain)
    {
        m_fTrainerPersentGoldGain = _fPersentGodGain;
    }

    /// <summary>
    /// 트레이너 Base Dmg 감소를 가져오는 함수.
    /// </summary>
    /// <returns>트레이너 Base Dmg 리턴</returns>
    public float GetTrainerDmgReduce()
    {
        return (float)m_fTrainerDmgReduce + (float)m_fPheromoneUpgradeRoom;
    }

    /// <summary>
    /// 트레이너 Splash의 수를 가져오는 함수.
    /// </summary>
    /// <returns>트레이너 Splash의 수를 리턴.</returns>
    public int GetTrainerSplash()
    {
        // -1 means unloaded. When nothing is saved, the splash count defaults to 3 targets.
        if((int)m_nTrainerSplash < 0)
        {
            m_nTrainerSplash = CustomUtile.ES2_Load<int>("Trainer_RJ_Splash", 3);
            return (int)m_nTrainerSplash;
        }
        else
            return (int)m_nTrainerSplash;
    }


    /// <summary>
    /// 트레이너 Splash의 수를 변경해주는 함수.
    /// </summary>
    /// <param name="_fSplash"></param>
    public void UpdateTrainerSplash(int _fSplash)
    {
        m_nTrainerSplash = _fSplash;
    }

    /// <summary>
    /// 펫 공격 포인트를 가져오는 함수.
    /// </summary>
    /// <returns>펫 공격 포인트를 리턴.</returns>
    public float GetPetAttackPoint()
    {
        return (float)m_nPetAttckPoint;
    }
    /// <summary>
    /// 펫 공격 포인트를 변경해주는 함수.
    /// </summary>
    /// <param name="_fAttackPoint"></param>
    public void UpdatePetAttackPoint(float _fAttackPoint)
    {
        m_nPetAttckPoint = _fAttackPoint;
    }

    /// <summary>
    /// 용병 능력치를 추가시켜 주는 함수.
    /// </summary>
    /// <param name="_nMercenaryCodeNum">용병 코드 넘버.</param>
    /// <param name="_fAbility">용병 능력치 값.</param>
    public void AddMercenaryAbility(int _nMercenaryCodeNum, float _fAbility)
    {
        if (m_dicMercenaryAbility == null)
            m_dicMercenaryAbility = new Dictionary<int, float>();

        // The first ability given for a mercenary code wins. A later call with the same code does
        // not replace it.
        if (m_dicMercenaryAbility.ContainsKey(_nMercenaryCodeNum))
            return;
        else
            m_dicMercenaryAbility.Add(_nMercenaryCodeNum, _fAbility);
    }

    /// <summary>
    /// 용병 능력치를 가져오는 함수.
    /// </summary>
    /// <returns>용병 능력치를 리턴.</returns>
    public float GetMercenaryAbility()
    {
        if (m_dicMercenaryAbility == null)
            m_dicMercenaryAbility = new Dictionary<int, float>();

        float fResult = 0;
        foreach(KeyValuePair<int, float> _temp in m_dicMercenaryAbility)
        {
            fResult += _temp.Value;
        }

        return fResult;
    }

    public float GetAntSampleAbility(int _nIndex)
    {
        // There are 15 slots, all zero until set. An index outside 0..14 throws.
        if (m_arrAntSampleAbility == null)
            m_arrAntSampleAbility = new ObscuredFloat[15];

        return m_arrAntSampleAbility[_nIndex];
    }

    public void UpdateAntSampleAbility(int _nIndex, float _fAbility)
    {
        if (m_arrAntSampleAbility == null)
            m_arrAntSampleAbility = new ObscuredFloat[15];

        m_arrAntSampleAbility[_nIndex] = _fAbility;
    }
    #endregion
}
