/*
 * Runs a first-launch tutorial as a chain of numbered steps driven by JSON message rows.
 * Co_Message shows a run of rows with timed pauses, then StartTutorial dispatches on
 * m_nTutorialNum to set up that step. The public EndTutorial is also reached through CheckCompose
 * and from the setups of steps 7 to 10; it advances the number and starts the next message run.
 * Setups move buttons onto the tutorial panel and toggle swiping, and ends put them back. The last
 * step saves a flag, starts the game and connects chat, and the flag keeps later launches out of
 * the tutorial.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Collections.Generic;
using System.Globalization;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Parsed tutorial JSON. Rows are read by m_nMessageIdx, and each row needs Message, MessageNum
    /// and MessageTime entries that hold an S string.
    /// </summary>
    private JsonData m_jd;
    /// <summary>
    /// Compose events counted in the current swipe step; the step ends once this reaches
    /// m_nComposeTotalCount.
    /// </summary>
    private int m_nComposeCount = 0;
    private int m_nComposeTotalCount = 0;
    private bool m_isScrollView = false;
    private bool m_isArrowAlphaUp = false;
    private float m_fArrowAlpha = 1.0f;

    public static TutorialManager Instance;

    public GameObject m_tutorialPanel;
    public GameObject m_arrow;
    public Text m_messageText;
    public Transform m_textTopPos;
    public Transform m_textMiddlePos;

    /// <summary>
    /// Next JSON row to show. It only grows, so each row is shown once across all steps.
    /// </summary>
    public int m_nMessageIdx;
    /// <summary>
    /// Current step, 0 to 10; any other value makes StartTutorial and EndTutorial do nothing.
    /// </summary>
    public int m_nTutorialNum;
    public bool m_isTutorial;

    // Tutorial_0.
    [Header("Tutorial_0")]
    public Transform m_spawnButtonParent;
    public Transform m_SpawnButton;
    // Tutorial_4.
    [Header("Tutorial_4")]
    public Transform m_upgradeButtonParent;
    public Transform m_upgradeButton;
    // Tutorial_5.
    [Header("Tutorial_5")]
    public Transform m_antUpgardeButtonParent;
    public Transform m_antUpgradeButton;
    // Tutorial_6.
    [Header("Tutorial_6")]
    public Transform m_antScrollViewParent;
    public Transform m_antScrolLView;
    public Transform m_ant_01_UpgradeButton;
    //Tutorail_7.
    [Header("Tutorial_7")]
    public Transform m_skill_01_ButtonParent;
    public Transform m_skill_01_Button;
    // Tutorial_8.
    [Header("Tutorail_8")]
    public Transform m_stageButtonParent;
    public Transform m_stageButton;
    // Tutorial_9.
    [Header("Tutoraial_9")]
    public Transform m_battleButtonTr;
    public Transform m_antMineButtonTr;
    public Transform m_battleButtonParent;
    public Transform m_antMineButtonParent;

    private void Awake()
    {
        Instance = this;

        // The saved flag defaults to 0 when absent, so a fresh install starts the tutorial;
        // EndTutorial_10 writes 1.
        int nBegin_Tutorial = CustomUtile.ES2_Load<int>("Begin_Tutorial", 0);


        if (nBegin_Tutorial == 0)
        {
            m_isTutorial = true;
        }
        else
        {
            m_isTutorial = false;
        }
    }

    void Start()
    {
        if (m_isTutorial == true)
        {
            // The JSON comes from the PlayerPrefs key "Tutorial". Only Co_Message needs it, so it
            // is parsed only when the tutorial runs.
            m_jd = LitJson.JsonMapper.ToObject(PlayerPrefs.GetString("Tutorial"));

            m_tutorialPanel.SetActive(true);
            // Swiping stays off until a step that asks for a compose turns it on.
            SwipeManager.Instance.m_isSwipe = false;
            m_messageText.transform.position = m_textMiddlePos.position;

            StartCoroutine(Co_Message());
        }


    }

    /// <summary>
    /// While step 6 is active, keeps the arrow on the ant upgrade button's x, with y held no lower
    /// than -4.93. It also fades the arrow's alpha by 0.05 per fixed step between 0 and 1, taking
    /// 20 steps each way.
    /// </summary>
    void FixedUpdate()
    {
        if(m_isScrollView == true)
        {

            if (m_ant_01_UpgradeButton.position.y < -4.93)
            {
                m_arrow.transform.position = new Vector2(m_ant_01_UpgradeButton.position.x, -4.93f);
            }
            else
            {
                m_arrow.transform.position = new Vector2(m_ant_01_UpgradeButton.position.x, m_ant_01_UpgradeButton.transform.position.y);
            }

            if (m_isArrowAlphaUp)
            {
                m_fArrowAlpha += 0.05f;

                if (m_fArrowAlpha >= 1.0f)
                {
                    m_fArrowAlpha = 1.0f;
                    m_isArrowAlphaUp = false;
                }

            }
            else
            {
                m_fArrowAlpha -= 0.05f;

                if (m_fArrowAlpha <= 0.0f)
                {
                    m_fArrowAlpha = 0.0f;
                    m_isArrowAlphaUp = true;
                }
                
            }
            m_arrow.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, m_fArrowAlpha);
           


        }

    }

    /// <summary>
    /// Counts one compose. Steps 1 and 3 set the total to 1 and reset the count to 0, so the first
    /// compose ends the step. Until a step sets a total it is 0, so any call ends the current step
    /// at once.
    /// </summary>
    public void CheckCompose()
    {
        m_nComposeCount += 1;

        if (m_nComposeCount >= m_nComposeTotalCount)
        {
            EndTutorial();
        }
    }

    public void StartTutorial()
    {


        switch (m_nTutorialNum)
        {
            case 0:
                StartTutorial_0();
                break;
            case 1:
                StartTutorial_1();
                break;

            case 2:
                StartTutorial_2();
                break;

            case 3:
                StartTutorial_3();
                break;
            case 4:
                StartTutorial_4();
                break;
            case 5:
                StartTutorial_5();
                break;
            case 6:
                StartTutorial_6();
                break;
            case 7:
                StartTutorial_7();
                break;
            case 8:
                StartTutorial_8();
                break;
            case 9:
                StartTutorial_9();
                break;
            case 10:
                StartTutorial_10();
                break;
        }
    }

    public void EndTutorial()
    {
        switch (m_nTutorialNum)
        {
            case 0:
                EndTutorial_0();
                break;
            case 1:
                EndTutorial_1();
                break;

            case 2:
                EndTutorial_2();
                break;
            case 3:
                EndTutorial_3();
                break;
            case 4:
                EndTutorial_4();
                break;
            case 5:
                EndTutorial_5();
                break;
            case 6:
                EndTutorial_6();
                break;
            case 7:
                EndTutorial_7();
                break;
            case 8:
                EndTutorial_8();
                break;
            case 9:
                EndTutorial_9();
                break;
            case 10:
                EndTutorial_10();
                break;
        }
    }

    void StartTutorial_0()
    {
        // Moving the button under the tutorial panel puts it in the panel's hierarchy for this
        // step; the matching end returns it to its saved parent.
        m_SpawnButton.SetParent(m_tutorialPanel.transform);
    }

    void EndTutorial_0()
    {
        m_nTutorialNum += 1;
        m_SpawnButton.SetParent(m_spawnButtonParent);
        m_messageText.transform.position = m_textTopPos.position;
        StartCoroutine(Co_Message());
    }

    void StartTutorial_1()
    {
        SwipeManager.Instance.m_isSwipe = true;
        m_nComposeTotalCount = 1;
        m_nComposeCount = 0;

        // A fully transparent panel color lets the board be seen and swiped; EndTutorial_1
        // restores alpha 210.
        m_tutorialPanel.GetComponent<Image>().color = new Color32(0, 0, 0, 0);
    }

    void EndTutorial_1()
    {
        m_nTutorialNum += 1;
        SwipeManager.Instance.m_isSwipe = false;
        // Brings back the dimmed panel at alpha 210 of 255, after swiping was blocked again,
        // before the next messages.
        m_tutorialPanel.GetComponent<Image>().color = new Color32(0, 0, 0, 210);

        m_messageText.transform.position = m_textMiddlePos.position;
        StartCoroutine(Co_Message());
    }

    void StartTutorial_2()
    {

        SwipeManager.Instance.m_isSwipe = false;

    }


    void EndTutorial_2()
    {
        m_nTutorialNum += 1;
        m_messageText.transform.position = m_textTopPos.position;
        StartCoroutine(Co_Message());
    }

    void StartTutorial_3()
    {
        SwipeManager.Instance.m_isSwipe = true;
        m_nComposeTotalCount = 1;
        m_nComposeCount = 0;

        m_tutorialPanel.GetComponent<Image>().color = new Color32(0, 0, 0, 0);
    }
    void EndTutorial_3()
    {
        m_nTutorialNum += 1;
        SwipeManager.Instance.m_isSwipe = false;
        m_tutorialPanel.GetComponent<Image>().color = new Color32(0, 0, 0, 210);

        m_messageText.transform.position = m_textMiddlePos.position;
        StartCoroutine(Co_Message());
    }

    void StartTutorial_4()
    {
        m_upgradeButton.SetParent(m_tutorialPanel.transform);
    }

    void EndTutorial_4()
    {
        m_nTutorialNum += 1;
        m_upgradeButton.SetParent(m_upgradeButtonParent);
        m_messageText.transform.position = m_textTopPos.position;
        StartCoroutine(Co_Message());
    }

    void StartTutorial_5()
    {
        m_antUpgradeButton.SetParent(m_tutorialPanel.transform);
    }

    void EndTutorial_5()
    {
        m_nTutorialNum += 1;
        m_antUpgradeButton.SetParent(m_antUpgardeButtonParent);

        StartCoroutine(Co_Message());
    }

    void StartTutorial_6()
    {
        m_antScrolLView.SetParent(m_tutorialPanel.transform);
        m_arrow.transform.SetParent(m_antScrollViewParent);
        m_arrow.transform.SetParent(m_tutorialPanel.transform);
        // The arrow starts at the -4.93 floor under the button, and FixedUpdate then tracks the
        // button.
        m_arrow.transform.position = new Vector2(m_ant_01_UpgradeButton.transform.position.x, -4.93f);
        m_isScrollView = true;
        m_arrow.SetActive(true);
    }

    void EndTutorial_6()
    {
        m_nTutorialNum += 1;

        m_antScrolLView.SetParent(m_antScrollViewParent);
        // Stops FixedUpdate's arrow tracking before the arrow is hidden.
        m_isScrollView = false;
        m_arrow.SetActive(false);
        // Step 7's button is moved here, so it is already on the panel while step 7's messages
        // play.
        m_skill_01_Button.SetParent(m_tutorialPanel.transform);
        StartCoroutine(Co_Message());

    }
    void StartTutorial_7()
    {
        // Steps 7 to 10 wait for no action and end as soon as they start.
        EndTutorial_7();
    }
    void EndTutorial_7()
    {
        m_nTutorialNum += 1;
        m_skill_01_Button.SetParent(m_skill_01_ButtonParent);
        m_stageButton.SetParent(m_tutorialPanel.transform);
        StartCoroutine(Co_Message());

    }
    void StartTutorial_8()
    {
        EndTutorial_8();
    }
    void EndTutorial_8()
    {
        m_nTutorialNum += 1;
        m_stageButton.SetParent(m_stageButtonParent.transform);
        m_battleButtonTr.SetParent(m_tutorialPanel.transform);
        m_antMineButtonTr.SetParent(m_tutorialPanel.transform);
        StartCoroutine(Co_Message());

    }

    void StartTutorial_9()
    {
        EndTutorial_9();
    }

    void EndTutorial_9()
    {

        m_nTutorialNum += 1;
        m_battleButtonTr.SetParent(m_battleButtonParent.transform);
        m_antMineButtonTr.SetParent(m_antMineButtonParent.transform);
        StartCoroutine(Co_Message());
    }

    void StartTutorial_10()
    {
        EndTutorial_10();
    }

    void EndTutorial_10()
    {
        m_isTutorial = false;

        // Stores upgrade level 1 under Ant_001UpgradeLevel and sets that ant's base hp and attack
        // with arguments 1, 1 before the game starts.
        ES2.Save<int>(1, "Ant_001UpgradeLevel");
        AntSpriteManager.Instance.UpdateAntBaseHp(1, 1);
        AntSpriteManager.Instance.UpdateAntBaseAtk(1, 1);


        m_tutorialPanel.SetActive(false);


        GameManager.Instance.m_upgradeMutant.AddMutantContent(1);
        // Saving 1 here is what makes Awake skip the tutorial on later launches.
        ES2.Save<int>(1, "Begin_Tutorial");
        GameManager.Instance.StartGame();

        GameManager.Instance.m_nBiggerAntCodeNum = 1;
        GameManager.Instance.m_InCase.Init(GameManager.Instance.m_nBiggerAntCodeNum);

        // Invokes OnCurrEscape until it equals OnFinalEscape; the loop ends only if those calls
        // reassign OnCurrEscape to OnFinalEscape.
        while (GameManager.Instance.OnCurrEscape != GameManager.Instance.OnFinalEscape)
        {
            GameManager.Instance.OnCurrEscape();
            
        }

        SwipeManager.Instance.m_isSwipe = true;
        SaveLoadManager.Instance.SaveLocalSwipeContent();

        GameManager.Instance.m_attendanceController.Open();

        PhotonChatManager.Instance.Connect();
    }

    /// <summary>
    /// Shows the rows starting at m_nMessageIdx, as many as the first row's MessageNum, each for
    /// its MessageTime seconds, then starts the step. Example: index 3 with MessageNum "2" gives
    /// maxIndex 5, shows rows 3 and 4, and leaves the index at 5.
    /// </summary>
    private IEnumerator Co_Message()
    {
        // int.Parse throws on a non-numeric MessageNum, which ends the coroutine before the step
        // starts.
        int maxIndex = m_nMessageIdx + int.Parse(m_jd["rows"][m_nMessageIdx]["MessageNum"]["S"].ToString());

        while (m_nMessageIdx < maxIndex)
        {
            m_messageText.text = m_jd["rows"][m_nMessageIdx]["Message"]["S"].ToString();

            // MessageTime is seconds, parsed with float.Parse under the invariant culture.
            yield return YieldInstructionCache.WaitForSeconds(float.Parse(m_jd["rows"][m_nMessageIdx]["MessageTime"]["S"].ToString(), CultureInfo.InvariantCulture));

            m_nMessageIdx += 1;
        }

        StartTutorial();
    }




}
