/*
 * Holds the player's currencies and fifteen ant sample counts in a persistent singleton, stored in
 * obscured types. Init loads every value by key through CustomUtile.ES2_Load with zero or empty
 * defaults, and Save writes them all back through ES2. Add methods change the value and refresh
 * the matching UI, leaving persistence to Save. Minus methods refuse to go below zero and, except
 * for samples, save the new value immediately. Check methods run the same test without changing
 * anything.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Trainer : MonoBehaviour
{
    private static Trainer m_Instance;

    /// <summary>
    /// On first access with no instance set, creates a GameObject named Trainer carrying this
    /// component and keeps it as the instance.
    /// </summary>
    public static Trainer Instance
    {
        get
        {
            if (m_Instance == null)
            {
                var obj = new GameObject("Trainer");
                m_Instance = obj.AddComponent<Trainer>();
            }
            return m_Instance;
        }
    }

    [Header("Trainer")]
    public string m_sName;
    public ObscuredDouble m_dGold;
    public ObscuredInt m_nRedJelly;
    public ObscuredInt m_nRainbowJelly;
    public ObscuredInt m_nJellyPeiece;
    public ObscuredInt m_nMileage;
    public ObscuredInt[] m_nArrAntSample;  // 개미 샘플 갯수

    private void Awake()
    {
        // Keeps the trainer and its loaded values across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {

    }

    public void Init(string _sName)
    {
        m_sName = _sName;
        m_dGold = CustomUtile.ES2_Load<double>("Gold_d", 0d);
        m_nRedJelly = CustomUtile.ES2_Load<int>("RedJelly", 0);
        m_nRainbowJelly = CustomUtile.ES2_Load<int>("RainbowJelly", 0);
        m_nJellyPeiece = CustomUtile.ES2_Load<int>("JellyPiece", 0);
        m_nMileage = CustomUtile.ES2_Load<int>("Mileage", 0);

        // Indices 0-4 hold the battle ant samples, 5-9 the fossil ant samples and 10-14 the queen
        // samples, matching the three keys Save writes.
        m_nArrAntSample = new ObscuredInt[15];
        // Save leaves a trailing comma, so "3,0,7,0,1," splits into six entries. The empty last
        // one is skipped and the rest fill indices 0-4. An empty stored string leaves every count
        // at zero.
        var arrSample = CustomUtile.ES2_Load<string>("BattleAntSample", string.Empty).Split(',');
        for (int i = 0; i < arrSample.Length; i++)
        {
            if(string.IsNullOrEmpty(arrSample[i]))
            {
                continue;
            }
            m_nArrAntSample[i] = int.Parse(arrSample[i]);
        }

        arrSample = CustomUtile.ES2_Load<string>("FossilAntSample", string.Empty).Split(',');
        for (int i = 0; i < arrSample.Length; i++)
        {
            if (string.IsNullOrEmpty(arrSample[i]))
            {
                continue;
            }
            // Same comma-terminated format, offset by 5 so entries land in indices 5-9.
            m_nArrAntSample[i + 5] = int.Parse(arrSample[i]);
        }

        arrSample = CustomUtile.ES2_Load<string>("AntQueenSample", string.Empty).Split(',');
        for (int i = 0; i < arrSample.Length; i++)
        {
            if (string.IsNullOrEmpty(arrSample[i]))
            {
                continue;
            }

            // Offset by 10 so queen entries land in indices 10-14.
            m_nArrAntSample[i + 10] = int.Parse(arrSample[i]);
        }
    }

    public void Save()
    {
        ES2.Save((double)m_dGold, "Gold_d");
        ES2.Save((int)m_nRedJelly, "RedJelly");
        ES2.Save((int)m_nRainbowJelly, "RainbowJelly");
        ES2.Save((int)m_nJellyPeiece, "JellyPiece");
        ES2.Save((int)m_nMileage, "Mileage");

        var StrBuilder = new System.Text.StringBuilder();

        // Each group of five is written as a comma-terminated list that Init splits back into the
        // same indices.
        for (int i = 0; i < 5; i++)
        {
            StrBuilder.Append((int)m_nArrAntSample[i]);
            StrBuilder.Append(',');
        }
        ES2.Save(StrBuilder.ToString(), "BattleAntSample");

        StrBuilder = new System.Text.StringBuilder();

        for (int i = 5; i < 10; i++)
        {
            StrBuilder.Append((int)m_nArrAntSample[i]);
            StrBuilder.Append(',');
        }
        ES2.Save(StrBuilder.ToString(), "FossilAntSample");

        StrBuilder = new System.Text.StringBuilder();

        for (int i = 10; i < 15; i++)
        {
            StrBuilder.Append((int)m_nArrAntSample[i]);
            StrBuilder.Append(',');
        }
        ES2.Save(StrBuilder.ToString(), "AntQueenSample");
    }

    public void AddGold(double _fGold)
    {
        m_dGold += _fGold;
        TopUI.Instance.SetTrainerGoldText();
    }

    public bool MinusGold(int _nGold)
    {
        // Returns false and changes nothing when the balance is short; equal amounts are allowed
        // and leave zero.
        if ((double)m_dGold - _nGold < 0.0f)
        {
            return false;
        }

        m_dGold -= _nGold;
        TopUI.Instance.SetTrainerGoldText();

        // Unlike AddGold, spending saves the new balance at once.
        ES2.Save<double>(m_dGold, "Gold_d");
        return true;
    }

    public void AddRedJelly(int _nRedJelly)
    {
        m_nRedJelly += _nRedJelly;
        TopUI.Instance.SetTrainerRedJellyText();
    }

    public bool MinusRedJelly(int _nRedJelly)
    {
        if (m_nRedJelly - _nRedJelly < 0)
        {
            return false;
        }

        m_nRedJelly -= _nRedJelly;
        TopUI.Instance.SetTrainerRedJellyText();

        ES2.Save<int>(m_nRedJelly, "RedJelly");

        return true;
    }

    /// <summary>
    /// Same test as MinusRedJelly without changing the balance, so a cost can be checked before
    /// spending.
    /// </summary>
    public bool CheckRedJellyNum(int _nRedJelly)
    {
        if (m_nRedJelly - _nRedJelly < 0)
        {
            return false;
        }

        return true;
    }

    public void AddRainbowJelly(int _RainbowJelly)
    {
        m_nRainbowJelly += _RainbowJelly;
        TopUI.Instance.SetTrainerRainbowJellyText();
    }

    public bool MinusRainbowJelly(int _RainbowJelly)
    {
        if (m_nRainbowJelly - _RainbowJelly < 0)
        {
            return false;
        }

        m_nRainbowJelly -= _RainbowJelly;
        TopUI.Instance.SetTrainerRainbowJellyText();

        ES2.Save<int>(m_nRainbowJelly, "RainbowJelly");

        return true;
    }

    public void AddJellyPiece(int _nJellyPiece)
    {
        m_nJellyPeiece += _nJellyPiece;
        // Jelly pieces are shown in two places, so both the mercenary controller text and the
        // battle manager text are refreshed.
        GameManager.Instance.m_mercenaryController.SetJellyPieceText();
        BattleManager.Instance.SetProssJellyText();
    }

    public bool MinusJellyPiece(int _nJellyPiece)
    {
        if (m_nJellyPeiece - _nJellyPiece < 0)
        {
            return false;
        }
        m_nJellyPeiece -= _nJellyPiece;
        GameManager.Instance.m_mercenaryController.SetJellyPieceText();
        BattleManager.Instance.SetProssJellyText();

        ES2.Save<int>(m_nJellyPeiece, "JellyPiece");

        return true;
    }

    public bool CheckRainbowJellyNum(int _RainbowJelly)
    {
        if (m_nRainbowJelly - _RainbowJelly < 0)
        {
            return false;
        }
        return true;
    }

    public void AddSample(int _nIndex, int _nNum)
    {
        // _nIndex must be 0-14, the range Init allocates; the UI is told the new count for that
        // slot.
        m_nArrAntSample[_nIndex] += _nNum;
        GameManager.Instance.m_antSampleController.SetSampleNum(_nIndex, m_nArrAntSample[_nIndex]);
    }

    /// <summary>
    /// Unlike the other Minus methods, this does not save; the new count is persisted only when
    /// Save runs.
    /// </summary>
    public bool MinusSample(int _nIndex, int _nNum)
    {
        if (m_nArrAntSample[_nIndex] - _nNum < 0)
        {
            return false;
        }

        m_nArrAntSample[_nIndex] -= _nNum;
        GameManager.Instance.m_antSampleController.SetSampleNum(_nIndex, m_nArrAntSample[_nIndex]);

        return true;
    }

    public bool CheckSampleNum(int _nIndex, int _nNum)
    {
        if (m_nArrAntSample[_nIndex] - _nNum < 0)
        {
            return false;
        }
        return true;
    }

    public void AddMileage(int _nNum)
    {
        m_nMileage += _nNum;
        StoreManager.Instance.SetMileageNumText();
    }

    public bool MinusMileage(int _nNum)
    {
        if (m_nMileage - _nNum < 0)
        {
            return false;
        }
        m_nMileage -= _nNum;

        // Mileage is saved before the store text refreshes, the reverse of the other Minus
        // methods' order.
        ES2.Save<int>(m_nMileage, "Mileage");

        StoreManager.Instance.SetMileageNumText();
        return true;
    }
}
