/*
 * Runs the core loop of the game. Eggs hatch into swipe ants, pairs of equal ants merge into
 * higher codes, and the stored ants and active mercenaries are sent against waves of pooled
 * enemies. Awake and Start load data tables from PlayerPrefs and counters through ES2, then credit
 * offline time to the egg, auto-spawn and auto-merge timers using the server time. Looping
 * coroutines then run the egg bar, auto spawn, auto merge, tips, reward ants, a 10 s server-time
 * check and a 20 minute server save. Battles run as a chain of coroutines: a spawner for the
 * active mode, a result check, and a fade that returns every unit and effect to its pool and
 * starts the next mode. Other scripts switch modes only by raising request or escape flags through
 * the Set and Escape methods, which whichever coroutine is running polls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using System.Globalization;

/// <summary>
/// Keep one GameManager in the scene. Awake assigns Instance to itself, so if two copies exist the
/// one that wakes last is the one every other script talks to.
/// </summary>
public class GameManager : MonoBehaviour {

    /// <summary>
    /// Callback type with no arguments and no result. The Escape key handlers are stored in fields
    /// of this type so they can be swapped at run time.
    /// </summary>
    public delegate void voidvoid();
    /// <summary>
    /// Assigned in Awake. Other scripts must not read it before this object has woken, and it keeps
    /// pointing at this object for as long as the scene lives.
    /// </summary>
    public static GameManager Instance;
    /// <summary>
    /// Awake points it at OnClickGameExit. OnClickGameExit_No copies it back into OnCurrEscape when
    /// the exit prompt closes and no options panel is open.
    /// </summary>
    public GameManager.voidvoid OnFinalEscape;
    /// <summary>
    /// Update calls this on Escape without a null check. Whoever swaps it, such as OnClickGameExit
    /// or the options panel, must always leave a handler in place.
    /// </summary>
    public GameManager.voidvoid OnCurrEscape;

    // The order of m_sIndateTabeName: BackEndManager.SubstitueIndate casts the list position to it.
    public enum Indate { character, trainer, ant, product, skill, antTier_01, antTier_02, trainerField_01, quest, stage, remainTime, store, store_02, antMine, mercenary, antTunnel, attendance, dayOfWeekDungeon, antSample, pet, ranking }

    #region Data
    /// <summary>
    /// Start fills nine tables. Normal waves pick the table from the stage band. Horde,
    /// boss-minion, tunnel and dungeon spawns take the table index from their own data or caller.
    /// </summary>
    private JsonData[] m_arr_jd_Enemy_Status;       // 적 Status 정보
    /// <summary>
    /// Indexed by m_nNumStage (0–19) only. Every block of 20 stages reads the same 20 rows, so only
    /// the stage within a block decides the wave size.
    /// </summary>
    private JsonData m_jd_Enemy_Num;                // 적 스폰 수
    /// <summary>
    /// Co_OpenTip reads the Information column of row m_nTipCount. The row count also bounds the
    /// random start index chosen in Start.
    /// </summary>
    private JsonData m_jd_Tip;
    #endregion

    #region AudioClip
    /// <summary>
    /// Awake loads these clips by name through AssetBundleManager. The PlaySound methods hand them
    /// to OptionManager, which plays them as effects.
    /// </summary>
    private AudioClip m_composeClip;
    private AudioClip m_newAntClip;
    private AudioClip m_eggSpawnClip;

    /// <summary>
    /// BG_01 to BG_07, indexed like m_arrBackground, so a background index also chooses its music.
    /// Index 6 is the track for stages past 2100.
    /// </summary>
    private AudioClip[] m_arrBgmAudioClip;
    /// <summary>
    /// PlayerAttackShot_01 to _04. PlaySoundForAntAtk picks one of them at random on each call.
    /// </summary>
    private AudioClip[] m_arrAntAtkClip;
    private AudioClip m_gainGoldClip;
    /// <summary>
    /// PlaySoundForGainJelly checks this clip for null before playing it. The other clips are
    /// played without that check.
    /// </summary>
    private AudioClip m_gainJellyClip;
    #endregion

    #region Ant In Case
    /// <summary>
    /// Highest ant code reached so far. It caps the code a hatched egg can get, turns a rolled
    /// double merge back into a single step when the jump would pass it, and Save stores it as
    /// BiggerAntCodeNum.
    /// </summary>
    [HideInInspector]
    public ObscuredInt m_nBiggerAntCodeNum;
    #endregion

    #region Prefab
    /// <summary>
    /// Cloned under m_swipeZone at m_eggSpawnTr only when no pooled swipe object is free. Pooled
    /// swipe objects are always tried first.
    /// </summary>
    public GameObject m_swipeContentPrefab;     // 스와이프 프리팹
    /// <summary>
    /// Shown by OnClickGameExit and hidden by OnClickGameExit_No. OnClickGameExit_Save hides it
    /// through OnClickGameExit_No.
    /// </summary>
    public GameObject m_GameExitPanel;
    /// <summary>
    /// The four prefab caches start null. Each is created by its Get*Prefab method on the first
    /// call, and a loaded prefab is kept for later calls.
    /// </summary>
    private Dictionary<int, GameObject> m_dicAntPrefab;
    private Dictionary<int, GameObject> m_dicEnemyPrefab;
    private Dictionary<int, GameObject> m_dicMercenaryPrefab;
    private Dictionary<int, GameObject> m_dicEnemyAntPrefab;
    #endregion

    #region SwipeZone
    public Transform m_swipeZone;       // 스와이프 존
    /// <summary>
    /// New and reused eggs both start here. Spawn then moves each one to a random point inside
    /// SwipeManager's spawn bounds.
    /// </summary>
    public Transform m_eggSpawnTr;  // 알 생성 위치
    /// <summary>
    /// Holds live and pooled (m_isPool) swipe objects together. Pooled entries stay in the list and
    /// are reused by the next hatch. ComposeAnt keeps the list sorted by descending code.
    /// </summary>
    public List<SwipeContent> m_listSwipeContent;       // 리스트
    #endregion

    #region Accumulate
    /// <summary>
    /// Play time in seconds. Co_StartSaveTimeTo_10_Second loads and advances it, and Save stores it
    /// as PlayTime.
    /// </summary>
    public ObscuredInt m_nPalyTime;
    /// <summary>
    /// 21 names, matching the Indate members one for one and in the same order.
    /// </summary>
    public string[] m_sIndateTabeName = { "character", "trainer", "ant", "product", "skill", "antTier_01", "antTier_02", "trainerField_01", "quest", "stage", "remainTime", "store", "store_02", "antMine", "mercenary", "antTunnel", "attendance", "dayOfWeekDungeon", "antSample", "pet", "ranking" };
    /// <summary>
    /// Raised once per successful ComposeAnt call and stored as AccumulateAntCompose. A double
    /// merge still counts once.
    /// </summary>
    public ObscuredInt m_nAccumulateAntCompose;
    /// <summary>
    /// Raised once per hatched ant, so a double spawn adds 2 from a single egg.
    /// </summary>
    public ObscuredInt m_nAccumulateEggSpawn;
    #endregion

    #region Notice
    /// <summary>
    /// SetNotice and Co_StartNotice drive this panel and its text.
    /// </summary>
    [Header("Notice")]
    public GameObject m_noticePanel;
    public Text m_noticeText;
    /// <summary>
    /// Set by SetNotice and emptied by Co_StartNotice when its panel closes. While it holds a text,
    /// the same text cannot be shown again.
    /// </summary>
    public ObscuredString m_sPrevNotice;
    #endregion

    #region Tip
    [Header("Tip")]
    public GameObject m_tipPanel;
    public Text m_tipText;
    /// <summary>
    /// Index of the next tip row. Co_CloseTip advances it after each tip and Co_OpenTip wraps it to
    /// 0 past the last row.
    /// </summary>
    public ObscuredInt m_nTipCount = 0;
    #endregion

    #region RewardAnt
    /// <summary>
    /// Co_StartSpawnRewardAnt calls m_rewardAnt.Init every m_fRewardAntSpawnTime seconds.
    /// </summary>
    [Header("RewardAnt")]
    public RewardAnt m_rewardAnt;
    /// <summary>
    /// Within this class it is only loaded in Start and written in Save.
    /// </summary>
    public ObscuredInt m_nAccumulateRewardAnt;
    #endregion

    #region Egg Spawn & Enqueue Ant
    [Header("EggProdcut")]
    public Image m_spawnProgressImage;      // 알 생성바 
    public Text m_spawnEggText;             // 알 생성 현황 
    public Text m_antProssText;             // 보관 생셩 현황
    /// <summary>
    /// Counts manual hatches during the tutorial. It is not saved, so it always starts at 0 when
    /// the scene loads.
    /// </summary>
    private ObscuredInt m_nTutorialSpawnNum = 0;
    /// <summary>
    /// Cleared and refilled on every spawn call. The trainer-field bonus added to its entries
    /// therefore never builds up across calls.
    /// </summary>
    private List<int> m_listStepSpawnProb = new List<int>();

    /// <summary>
    /// Seconds between units sent by Co_StartSpawnAnt, for mercenaries and ants alike.
    /// </summary>
    private ObscuredFloat m_fAntSpawnTime = 0.6f;
    /// <summary>
    /// Eggs ready to hatch. SetCurrSpawnEgg keeps it within 0..m_nMaxSpawnEgg and refreshes the
    /// label.
    /// </summary>
    public ObscuredInt m_nCurrSpawnEgg = 0;
    /// <summary>
    /// Egg cap: the production upgrade plus the truncated trainer-field bonus. SetMaxSpawnEgg moves
    /// it later.
    /// </summary>
    public ObscuredInt m_nMaxSpawnEgg = 0;
    /// <summary>
    /// Live swipe ants in storage. Hatching raises it by the number of ants spawned, and each merge
    /// lowers it by one.
    /// </summary>
    public ObscuredInt m_nCurrAntProssNum = 0;
    /// <summary>
    /// Storage cap. Manual hatching is refused with a notice once m_nCurrAntProssNum reaches it,
    /// and auto hatching quietly waits.
    /// </summary>
    public ObscuredInt m_nMaxAntProssNum = 0;
    /// <summary>
    /// Seconds gathered toward the next egg. Save stores it, and SetSpawnEggRemainTime adds the
    /// offline gap on load.
    /// </summary>
    public ObscuredFloat m_fSpawnEggRemainTime;
    /// <summary>
    /// Base seconds per egg, from Prod_G_SpawnTime. The real interval is this value minus
    /// m_fSunLightRoomTime.
    /// </summary>
    public ObscuredFloat m_fSpawnTime = 0f;
    /// <summary>
    /// Seconds cut from m_fSpawnTime. The egg interval everywhere is m_fSpawnTime minus this value.
    /// </summary>
    public ObscuredFloat m_fSunLightRoomTime = 0f;
    #endregion

    #region AutoSPawn/AutoCompose
    [Header("Auto Content")]
    public GameObject m_autoSpawnOffPanel;
    /// <summary>
    /// Shown while auto merge is off. It is kept in step with m_isAutoComposeOn the same way.
    /// </summary>
    public GameObject m_autoComposeOffPanel;
    /// <summary>
    /// Fill of the auto-spawn bar from 0 to 1, updated every 0.1 s by Co_StartAutoSpawn.
    /// </summary>
    public Image m_autoSpawnProgressImage;
    /// <summary>
    /// Fill of the auto-merge bar from 0 to 1, updated every 0.1 s by Co_StartAutoCompose.
    /// </summary>
    public Image m_autoComposeProgressImage;

    /// <summary>
    /// Seconds between enemies in a normal wave. Horde and dungeon spawns use their own fixed 0.3 s
    /// and tunnel spawns use 0.6 s.
    /// </summary>
    private ObscuredFloat m_fEnemySpawnTime = 0.6f;
    /// <summary>
    /// Seconds gathered toward the next auto spawn. On load it receives the offline gap, capped at
    /// one full interval.
    /// </summary>
    public ObscuredFloat m_fAutoSpawnRemainTime;
    /// <summary>
    /// Seconds gathered toward the next auto merge, restored on load with the same one-interval
    /// cap.
    /// </summary>
    public ObscuredFloat m_fAutoComposeRemainTime;
    /// <summary>
    /// Auto-spawn interval: the production value minus the trainer-field reduction. Set in
    /// Init_AutoContent and again by SetAutoSpawnTime.
    /// </summary>
    public ObscuredFloat m_fAutoSpawnTime = 0f;
    /// <summary>
    /// Auto-merge interval, built the same way from Prod_RBJ_AutoComposeTime and
    /// TrainerField_RBJ_13.
    /// </summary>
    public ObscuredFloat m_fAutoComposeTime = 0f;
    /// <summary>
    /// Stored as isAutoSpawn, with 1 for on and 0 for off.
    /// </summary>
    public ObscuredBool m_isAutoSpawnOn = false;
    /// <summary>
    /// Stored as isAutoCompose, with 1 for on and 0 for off.
    /// </summary>
    public ObscuredBool m_isAutoComposeOn = false;
    #endregion

    #region Stage
    [Header("Stage")]
    public GameObject m_enemySoulPrefab;
    public GameObject m_antSoulPrefab;
    public GameObject m_resurrectionSoulPrefab;
    public GameObject m_goldPrefab;
    public GameObject m_DamagPrefab;
    public GameObject m_mileagePrefab;

    /// <summary>
    /// Block of 20 stages. Co_CheckGameOver raises it after the 20th cleared stage of a block, and
    /// Save stores it as Status_Stage.
    /// </summary>
    public ObscuredInt m_nStatusStage;                      
    /// <summary>
    /// Stage inside the block, 0–19. A trainer death in a normal wave resets it to 0 and keeps the
    /// block.
    /// </summary>
    public ObscuredInt m_nNumStage;                         
    /// <summary>
    /// Within this class it is only loaded in Start and written in Save.
    /// </summary>
    public ObscuredInt m_nAccumulateKillEnemy;              
    /// <summary>
    /// Enemies left in the current wave or round. Spawners set it to the full count, a value of 0
    /// or less ends the wave, and the normal wave and its result check force it to 0 when a mode
    /// switch arrives.
    /// </summary>
    public ObscuredInt m_nStageEnemy = 0;                   
    /// <summary>
    /// Request to restart the normal stage through a fade. The first battle coroutine that sees it
    /// clears it and acts on it.
    /// </summary>
    public ObscuredBool m_isMoveToStage = false;            

    /// <summary>
    /// At most one of these is active. Background, boss and horde code hide them all before
    /// enabling a single index.
    /// </summary>
    public GameObject[] m_arrBackground;                    
    /// <summary>
    /// Its row count sets the enemy pool keys in Start.
    /// </summary>
    public JsonData m_jd_Enemy_Info;                        
    /// <summary>
    /// Its row count sets the keys of both the ant pool and the enemy-ant pool.
    /// </summary>
    public JsonData m_jd_Ant_Info;                          
    /// <summary>
    /// Its m_isDie ends any running mode as a loss. Every fade calls its ResetStatus while the
    /// screen is black.
    /// </summary>
    public TrainerAI m_trainerAI;
    /// <summary>
    /// Objects stay in their code's list after death and are reused once m_isDie is true. Every
    /// fade calls SetDie on the ones still alive.
    /// </summary>
    public Dictionary<int, List<GameObject>> m_dicEnemy;    
    public Dictionary<int, List<GameObject>> m_dicAnt;      
    /// <summary>
    /// Keys follow the mercenary table's row count from m_mercenaryController.
    /// </summary>
    public Dictionary<int, List<GameObject>> m_dicMercenary; 
    /// <summary>
    /// Tunnel and dungeon enemies. Keys follow the ant-info row count, so their codes must stay
    /// below that count.
    /// </summary>
    private Dictionary<int, List<GameObject>> m_dicEnemyAnt; 
    /// <summary>
    /// Queue of ant codes to send, front at index 0. SetSpawnAnt fills it, AddSpawnAnt pushes to
    /// the front, Co_StartSpawnAnt takes from the front, and every fade clears it.
    /// </summary>
    public List<int> m_listSpawnAntCodeNum;                 
    /// <summary>
    /// Mercenary queue with the same rules. Co_StartSpawnAnt empties it before it takes any ant.
    /// </summary>
    public List<int> m_listSpawnMercenaryCodeNum;           
    /// <summary>
    /// Every fade hides each active entry of the soul and damage lists and marks it pooled again.
    /// </summary>
    public List<Soul> m_listEnemySoul;                      
    public List<Soul> m_listAntSoul;
    public List<ResurrectionSoul> m_listResurrectionSoul;
    /// <summary>
    /// The fades do not reset gold or mileage pickups, unlike the soul and damage lists.
    /// </summary>
    public List<Gold> m_listGold;
    public List<Mileage> m_listMileage;
    public List<Damage> m_listDamage;
    /// <summary>
    /// Target point that gold and mileage pickups fly toward.
    /// </summary>
    public Transform m_trainerGetGoldTr;                    
    /// <summary>
    /// Spawn point for normal, horde, tunnel and dungeon enemies.
    /// </summary>
    public Transform m_enemySpawnTr;                        
    /// <summary>
    /// Start point for ants and mercenaries.
    /// </summary>
    public Transform m_antSpawnTr;                          
    /// <summary>
    /// Handed to every Damage.Init call, whether the damage text is reused or new.
    /// </summary>
    public Transform m_normalDmgSpawnTr;             

    /// <summary>
    /// Shows the absolute stage number. The normal wave writes it through CalcMoneyToString and the
    /// normal fade writes the plain number.
    /// </summary>
    public Text m_stageNumText;                             

    /// <summary>
    /// Full-screen black image. All five fade coroutines share it, along with m_fFadeInOutAlpha and
    /// m_fadeInOutColor, so each one ends itself with yield break before starting another.
    /// </summary>
    public Image m_blackAlphaPanel;
    private ObscuredFloat m_fFadeInOutAlpha = 0f;           
    /// <summary>
    /// Only the alpha channel is changed. RGB stays black.
    /// </summary>
    private Color m_fadeInOutColor = new Color(0f, 0f, 0f, 0f);
    /// <summary>
    /// Assigned in the Inspector, while Awake loads the other effect clips from the asset bundle.
    /// </summary>
    public AudioClip m_gainMileageClip;

    /// <summary>
    /// Started for 3 s when the mileage enemy spawns in a normal wave.
    /// </summary>
    public Unroll m_giantMobWarningPanel;
    /// <summary>
    /// Kills since the last mileage enemy. It is not saved, so it starts at 0 each session.
    /// </summary>
    private ObscuredInt m_nAccumulateMileageMob = 0;
    /// <summary>
    /// Set by SetMileageMonster and cleared by the next normal-wave spawn. That enemy is
    /// initialised with true in its last Init argument.
    /// </summary>
    private ObscuredBool m_isMileageMob = false;            
    /// <summary>
    /// Kill count at which the next mileage enemy is flagged. SetGoalMileageMonster re-rolls it
    /// after each one.
    /// </summary>
    private ObscuredInt m_nGoalMileageMob = 0;              
    #endregion

    #region Boss
    [Header("Boss")]
    public GameObject[] m_arrBossPrefab;
    /// <summary>
    /// Position passed to BossInfo.Init for every fight.
    /// </summary>
    public Transform m_SpawnBossTr;
    /// <summary>
    /// Boss objects by code. SetStage_Boss fills it on a boss's first fight and reuses the entry
    /// afterwards.
    /// </summary>
    Dictionary<int, BossInfo> m_dicBoss;

    /// <summary>
    /// Boss of the running fight. SetStage_Boss sets it, and the boss fade or Co_CheckGameOver_Boss
    /// sets it back to null when the fight ends.
    /// </summary>
    [HideInInspector]
    public BossInfo m_currBoss;                             
    /// <summary>
    /// Boss code chosen by SetBoss. It selects the prefab, the cache entry and the record check.
    /// </summary>
    private ObscuredInt m_nCurrBossCodeNum;                 
    /// <summary>
    /// Background index the boss fade switches to.
    /// </summary>
    private ObscuredInt m_nBossBGNum;                       
    /// <summary>
    /// Boss request. The first battle coroutine that sees it clears it and starts the boss fade.
    /// </summary>
    public ObscuredBool m_isBoss = false;                   
    private ObscuredBool m_isBossSet = false;               
    /// <summary>
    /// Escape request polled by the boss fade and Co_CheckGameOver_Boss.
    /// </summary>
    private ObscuredBool m_isEscapeBoss = false;            
    #endregion

    #region ManyMob
    /// <summary>
    /// Row of the horde table chosen by SetManyAmount.
    /// </summary>
    private ObscuredInt m_nCurrManyAmountNum;
    /// <summary>
    /// Background index the horde fade switches to.
    /// </summary>
    private ObscuredInt m_nManyAmountBGNum;
    [Header("ManyAmount")]
    public ObscuredBool m_isManyAmount = false;
    private ObscuredBool m_isManyAmountSet = false;
    /// <summary>
    /// Escape request polled by the horde fade and Co_StartSpanwManyAmount.
    /// </summary>
    private ObscuredBool m_isEscapeManyAmount = false;
    #endregion

    #region Ant Tunnel
    [Header("AntTunnel")]
    public GameObject m_antTunnelBG;
    public JsonData m_jd_Mutant;
    private JsonData m_currAntTunnelJD;
    /// <summary>
    /// Current floor. Multiples of 10 bring the queen and multiples of 5 bring mutated enemies, so
    /// floor 10 has both.
    /// </summary>
    private ObscuredInt m_nCurrAntTunnelFloor;
    /// <summary>
    /// Enemy-ant codes for the floor, one per kind, paired by index with m_listAntTunnelMobCount.
    /// </summary>
    private List<int> m_listAntTunnelMobCode;
    /// <summary>
    /// Per-kind counts. SetAntTunnel keeps the caller's list object, so the spawner's decrements
    /// also change the caller's list.
    /// </summary>
    private List<int> m_listAntTunnelMobCount;
    /// <summary>
    /// Enemy_Status table index used for tunnel enemies.
    /// </summary>
    private ObscuredInt m_nAntTunnelStatusNum;
    /// <summary>
    /// Status stage whose row, taken mod 50, gives the stats of tunnel enemies.
    /// </summary>
    private ObscuredInt m_nAntTunnelStatusStage;

    /// <summary>
    /// Tunnel request. The first battle coroutine that sees it clears it and starts the tunnel
    /// fade.
    /// </summary>
    public ObscuredBool m_isAntTunnel = false;              
    private ObscuredBool m_isEscapeAntTunnel = false;            
    private ObscuredBool m_isAntTunnelSet = false;          
    /// <summary>
    /// Shared by the tunnel and the DOW dungeon. When set, their spawners end only on the queen's
    /// death.
    /// </summary>
    private ObscuredBool m_isSpawnAntQueen = false;         

    /// <summary>
    /// Also played for the first DOW dungeon round.
    /// </summary>
    private AudioClip m_antTunnelBGM;
    #endregion

    #region DayOfWeekDungeon
    [Header("DayOfWeekDungeon")]
    public GameObject m_DOWBG;

    /// <summary>
    /// Dungeon table given by SetDOWDungeon. Rows are picked by level - 1.
    /// </summary>
    private JsonData m_jd_DOWDungeon;
    /// <summary>
    /// Level starting at 1, so level 1 reads row 0 of m_jd_DOWDungeon.
    /// </summary>
    private int m_nCurrDOWDungeonLevel;

    private ObscuredBool m_isDOWDungeon = false;
    private ObscuredBool m_isEscapeDOWDungeon = false;
    private ObscuredBool m_isDOWDungeonSet = false;
    /// <summary>
    /// Round counter starting at 0. It picks the round's mob-count column and shifts the stats row
    /// down by one per round.
    /// </summary>
    private ObscuredInt m_nDOWDungeonRoundCount = 0;

    /// <summary>
    /// Surviving and queued ant codes gathered between rounds and re-queued for the next round.
    /// </summary>
    private List<int> m_listDOWAnt = new List<int>();
    private List<int> m_listDOWMercenary = new List<int>();
    #endregion

    #region New Ant Panle
    [Header("New Ant")]
    public GameObject m_newAntPanelPrefab;
    public Transform m_newAntPos;
    /// <summary>
    /// Limits the tutorial to a single new-ant panel.
    /// </summary>
    private ObscuredInt m_nNewAntPanelCount = 0;
    #endregion

    #region BG
    /// <summary>
    /// -1 matches no background, so the first SetBackGround call always switches.
    /// </summary>
    private ObscuredInt m_nCurrBG = -1;
    #endregion

    #region Upgrade Trainer
    [Header("Trainer Upgrade")]
    private AudioClip m_upgradeClip;
    /// <summary>
    /// Each upgrade panel's Init runs at the top of Start, before the dictionary and the
    /// controllers.
    /// </summary>
    public UpgradeTrainer m_upgradeTrainer;
    #endregion

    #region Upgrade Ant
    [Header("Ant Upgrade")]
    public UpgradeAnt m_upgradeAnt;
    #endregion

    #region Upgrade Product
    [Header("Product Upgrade")]
    public UpgradeProduct m_upgradeProduct;
    #endregion

    #region Upgrade Skill
    [Header("Prodcut Upgrade")]
    public UpgradeSkill m_upgradeSkill;
    #endregion

    #region Upgrade Mutant
    [Header("Mutant Upgrade")]
    public UpgradeMutant m_upgradeMutant;
    #endregion

    #region Upgrade TrainerField
    [Header("TrainerField Upgrade")]
    public TrainerFieldUI m_trainerFieldUI;
    #endregion

    #region Mercenary
    [Header("Mercenary Controller")]
    public MercenaryController m_mercenaryController;
    #endregion

    #region Attendance
    [Header("Attendance")]
    public AttendanceController m_attendanceController;
    #endregion

    #region AntSample
    [Header("AntSample Controller")]
    public AntSampleController m_antSampleController;
    #endregion

    #region Final biger
    /// <summary>
    /// Seconds between reward-ant appearances.
    /// </summary>
    private ObscuredInt m_fRewardAntSpawnTime = 300;
    /// <summary>
    /// Highest ant code. Ants of this code are never merged further.
    /// </summary>
    private ObscuredInt m_nLimitComposeAntCodeNum = 26;
    #endregion

    #region InCase
    /// <summary>
    /// Ant counts per code. Hatching adds one per ant, and a merge subtracts two of the old code
    /// and adds one of the result.
    /// </summary>
    public InCase m_InCase;
    #endregion

    #region AutoQuit
    /// <summary>
    /// Shown by Co_Start_AutoAppOff before the game quits when there is no network at start.
    /// </summary>
    public GameObject m_autoAppOffPanel;
    /// <summary>
    /// Shown while the network is lost during play and hidden once it returns.
    /// </summary>
    public GameObject m_autoAppOffPanel_02;
    #endregion

    /// <summary>
    /// Colour presets for damage text types. The fields are static, so they are read without
    /// creating a DamageColor.
    /// </summary>
    public struct DamageColor
    {
        public static Color32 stun = new Color32(255, 153, 000, 255);
        public static Color32 blow = new Color32(50, 100, 255, 255);
        public static Color32 bomb = new Color32(000, 150, 000, 255);
        public static Color32 blood = new Color32(102, 000, 255, 255);
        public static Color32 cure = new Color32(000, 200, 200, 255);
        public static Color32 rage = new Color32(255, 000, 000, 255);
        public static Color32 reflect = new Color32(200, 200, 000, 255);
        public static Color32 critiacl = new Color32(255, 50, 50, 255);
    }

    /// <summary>
    /// Unity runs Awake before Start, so other scripts can use Instance and the tables loaded here
    /// from their own Start.
    /// </summary>
    void Awake()
    {
        Instance = this;
        // Escape handling is a swappable delegate. OnFinalEscape is the base action that panels
        // return to.
        OnFinalEscape = OnClickGameExit;
        OnCurrEscape = OnFinalEscape;
        // Clips are looked up by name in the loaded bundles, so AssetBundleManager must be ready
        // before this scene wakes.
        m_composeClip = AssetBundleManager.Instance.LoadAudioClip("Compose");
        m_newAntClip = AssetBundleManager.Instance.LoadAudioClip("NewAnt");
        m_eggSpawnClip = AssetBundleManager.Instance.LoadAudioClip("Spawn");
        m_gainGoldClip = AssetBundleManager.Instance.LoadAudioClip("CoinGain");
        m_upgradeClip = AssetBundleManager.Instance.LoadAudioClip("Upgrade");
        m_gainJellyClip = AssetBundleManager.Instance.LoadAudioClip("JellyGain");

        // All data tables are read from JSON in PlayerPrefs, so they must have been stored there
        // before this scene loads.
        m_jd_Enemy_Num = JsonMapper.ToObject(PlayerPrefs.GetString("Enemy_Num"));
        m_jd_Enemy_Info = JsonMapper.ToObject(PlayerPrefs.GetString("Enemy_Info"));
        m_jd_Ant_Info = JsonMapper.ToObject(PlayerPrefs.GetString("AntInfo"));
        m_jd_Mutant = JsonMapper.ToObject(PlayerPrefs.GetString("Mutant_ForRBJ_Upgrade"));
        m_jd_Tip = JsonMapper.ToObject(PlayerPrefs.GetString("Tip"));

        // Array sizes match the loop counts below: 4 attack clips and 7 background tracks.
        m_arrAntAtkClip = new AudioClip[4];
        m_arrBgmAudioClip = new AudioClip[7];
        // Names are zero-padded, so i = 0 loads PlayerAttackShot_01.
        for (int i = 0; i < 4; i++)
            m_arrAntAtkClip[i] =
                AssetBundleManager.Instance.LoadAudioClip("PlayerAttackShot_" + (i + 1).ToString("00"));
        for (int i = 0; i < 7; i++)
            m_arrBgmAudioClip[i] = AssetBundleManager.Instance.LoadAudioClip("BG_" + (i + 1).ToString("00"));
        m_antTunnelBGM = AssetBundleManager.Instance.LoadAudioClip("AntTunnelBGM");

    }
    /// <summary>
    /// Order matters here. Stage and highest-ant values load first, then panels and controllers
    /// initialise, pools are sized from the tables, swipe content is loaded, offline progress is
    /// applied, and only then do the coroutines start.
    /// </summary>
    void Start()
    {
        // Defaults of 0 and 0 mean stage 1 on a first run.
        m_nStatusStage = CustomUtile.ES2_Load<int>("Status_Stage", 0);
        m_nNumStage = CustomUtile.ES2_Load<int>("Num_Stage", 0);
        m_nBiggerAntCodeNum = CustomUtile.ES2_Load<int>("BiggerAntCodeNum", 0);

        #region Init Upgrade
        m_upgradeTrainer.Init();
        m_upgradeAnt.Init();
        m_upgradeProduct.Init();
        m_upgradeSkill.Init();
        m_upgradeMutant.Init();
        #endregion

        #region Init Dictionary & Antsample Of Mercenary
        DictionaryManager.Instance.Init();
        m_antSampleController.Init();
        m_mercenaryController.Init();
        #endregion

        #region Init TrainerField
        m_trainerFieldUI.Init();
        #endregion

        #region Init AI
        // The trainer is set up before any battle coroutine checks its m_isDie.
        m_trainerAI.Init();
        #endregion

        #region Data Load
        // Enemy_Status_01 to _09 are loaded into indices 0–8. The stage, horde and dungeon status
        // numbers index this array.
        m_arr_jd_Enemy_Status = new JsonData[9];
        // Names are zero-padded, so i = 0 reads Enemy_Status_01.
        for (int i = 0; i < 9; i++)
            m_arr_jd_Enemy_Status[i] = JsonMapper.ToObject(PlayerPrefs.GetString("Enemy_Status_" + (i + 1).ToString("00")));
        #endregion

        #region Init Setting
        // The runtime lists are created here in Start, so nothing may spawn effects or units
        // through this class before Start has run.
        m_listSpawnAntCodeNum = new List<int>();
        m_listSpawnMercenaryCodeNum = new List<int>();
        m_listEnemySoul = new List<Soul>();
        m_listAntSoul = new List<Soul>();
        m_listResurrectionSoul = new List<ResurrectionSoul>();
        m_listGold = new List<Gold>();
        m_listDamage = new List<Damage>();

        m_dicBoss = new Dictionary<int, BossInfo>();
        m_dicEnemy = new Dictionary<int, List<GameObject>>();
        // Pools have keys 0..rows-1 for every code. Spawners and cleanup loops index by code
        // without checks.
        for (int i = 0; i < m_jd_Enemy_Info["rows"].Count; i++)
            m_dicEnemy.Add(i, new List<GameObject>());
        m_dicAnt = new Dictionary<int, List<GameObject>>();
        // Ant pool keys follow the ant-info row count.
        for (int i = 0; i < m_jd_Ant_Info["rows"].Count; i++)
            m_dicAnt.Add(i, new List<GameObject>());
        m_dicMercenary = new Dictionary<int, List<GameObject>>();
        // Mercenary pool keys come from the controller's own table, after
        // m_mercenaryController.Init above.
        for (int i = 0; i < m_mercenaryController.m_jd_MercenaryInfo["rows"].Count; i++)
            m_dicMercenary.Add(i, new List<GameObject>());
        m_dicEnemyAnt = new Dictionary<int, List<GameObject>>();
        for (int i = 0; i < m_jd_Ant_Info["rows"].Count; i++)
            m_dicEnemyAnt.Add(i, new List<GameObject>());


        // Created before LoadLocalSwipeContent is called and before Init_ProssAnt_And_SpawnEgg
        // counts its live entries.
        m_listSwipeContent = new List<SwipeContent>();

        SaveLoadManager.Instance.LoadLocalSwipeContent();

        // Read once here. It feeds all three offline calculations and the first day value in
        // Co_StartSaveTimeTo_10_Second.
        string sServerTime = BackEndManager.Instance.m_sServerTime;

        m_nAccumulateAntCompose = CustomUtile.ES2_Load<int>("AccumulateAntCompose", 0);
        m_nAccumulateEggSpawn = CustomUtile.ES2_Load<int>("AccumulateEggSpawn", 0);
        m_nAccumulateRewardAnt = CustomUtile.ES2_Load<int>("AccumulateRewardAnt", 0);
        m_nAccumulateKillEnemy = CustomUtile.ES2_Load<int>("AccumulateKillEnemy", 0);
        // Needs the highest ant code loaded above.
        m_InCase.Init(m_nBiggerAntCodeNum);

        // First mileage goal of the session.
        SetGoalMileageMonster();

        // Egg and storage counts are restored before the timer coroutines start, because those
        // coroutines read the remaining times set here.
        Init_ProssAnt_And_SpawnEgg(sServerTime);
        Init_AutoContent(sServerTime);

        StartCoroutine(Co_StartFillSapwnPrgressBar());
        // Besides the 10 s loop, this coroutine initialises the attendance, mine, quest, battle
        // and store managers, or quits the app when there is no network.
        StartCoroutine(Co_StartSaveTimeTo_10_Second(sServerTime));
        StartCoroutine(Co_StartAutoSave_20_Min());
        StartCoroutine(Co_StartAutoSpawn());
        StartCoroutine(Co_StartAutoCompose());
        #endregion

        #region Start Content
        // The tutorial skips chat, attendance, tips, reward ants and battle. StartGame starts them
        // later.
        if (!TutorialManager.Instance.m_isTutorial)
        {
            // Chat and attendance start only outside the tutorial.
            PhotonChatManager.Instance.Connect();
            m_attendanceController.Open();
            #region Set BG
            SetBackGround(m_nStatusStage, m_nNumStage);
            #endregion

            #region Coroutine Start
            
            // Random start tip. Random.Range with ints excludes the row count, so the index is
            // always a valid row.
            m_nTipCount = UnityEngine.Random.Range(0, m_jd_Tip["rows"].Count);
            StartCoroutine(Co_StartSpawnRewardAnt());
            StartCoroutine(Co_OpenTip());
            StartCoroutine(Co_StartSpawnAnt());
            #endregion

            #region Set Stage
            SetStage_Normal();
            #endregion
        }
        else
        {
            // The tutorial uses background index 0 for its BGM without activating a background
            // panel.
            m_nCurrBG = 0;
            OptionManager.Instance.PlayBGM(m_arrBgmAudioClip[m_nCurrBG]);
        }
        #endregion

    }


    void Update()
    {
        // Escape is ignored during the tutorial and while a save or load is running.
        if (Input.GetKeyDown(KeyCode.Escape))
            if (!TutorialManager.Instance.m_isTutorial)
                if (!GameOption.Instance.m_isSave && !GameOption.Instance.m_isLoad)              // 실행중이 아닐 때만
                    OnCurrEscape();
    }

    /// <summary>
    /// Saves on quit as well as on pause and resume.
    /// </summary>
    void OnApplicationQuit()
    {
        Save();
    }


    void OnApplicationPause(bool pause)
    {
        // The game saves on both pause and resume.
        if (pause)
        {
            Save();
            System.GC.Collect();
        }
        else
        {
            Save();
            System.GC.Collect();
        }
    }

    #region Save
    /// <summary>
    /// Writes this class's timers and counters with ES2, then calls Save on each other manager in
    /// turn. It runs on quit, pause, resume, every 20 cleared stages and from the exit prompt.
    /// </summary>
    public void Save()
    {
        Debug.Log("Save Start");
        #region Save Content
        #region Egg Spawn Remain Time
        // Saved so the egg bar resumes from its partial fill.
        ES2.Save<float>(m_fSpawnEggRemainTime, "SpawnEggRemainTime");
        #endregion

        #region AutoSpawn/Compose Remin Time
        ES2.Save<float>(m_fAutoSpawnRemainTime, "AutoSpawnRemainTime");
        ES2.Save<float>(m_fAutoComposeRemainTime, "AutoComposeRemainTime");
        #endregion

        #region Accumulate
        // Stage position and highest ant code, read back in Start.
        ES2.Save<int>(m_nStatusStage, "Status_Stage");
        ES2.Save<int>(m_nNumStage, "Num_Stage");
        ES2.Save<int>(m_nBiggerAntCodeNum, "BiggerAntCodeNum");

        ES2.Save<int>(m_nAccumulateAntCompose, "AccumulateAntCompose");
        ES2.Save<int>(m_nAccumulateEggSpawn, "AccumulateEggSpawn");
        ES2.Save<int>(m_nAccumulateRewardAnt, "AccumulateRewardAnt");
        ES2.Save<int>(m_nAccumulateKillEnemy, "AccumulateKillEnemy");
        // The storage count is saved too, but Init_ProssAnt_And_SpawnEgg recounts it from the
        // swipe content on load.
        ES2.Save<int>(m_nCurrSpawnEgg, "CurrSpawnEgg");
        ES2.Save<int>(m_nCurrAntProssNum, "CurrAntPross");
        ES2.Save<int>(m_nPalyTime, "PlayTime");
        #endregion

        #region Save SwipeContent
        // Swipe content is not saved during the tutorial, so tutorial ants are not kept.
        if (TutorialManager.Instance != null)
        {
            if (!TutorialManager.Instance.m_isTutorial)
            {
                SaveLoadManager.Instance.SaveLocalSwipeContent();
            }
        }
        else if (TutorialManager.Instance == null)
        {
            SaveLoadManager.Instance.SaveLocalSwipeContent();
        }
        #endregion

        #region Save Battle
        // Each manager below writes its own data.
        BattleManager.Instance.Save();
        #endregion

        #region Store
        StoreManager.Instance.Save();
        #endregion

        #region Skill
        SkillManager.Instance.Save();
        #endregion

        #region AntMine
        AntMineManager.Instance.Save();
        #endregion

        #region AntSprite
        AntSpriteManager.Instance.Save();
        #endregion

        #region Quest
        QuestManager.Instance.Save();
        #endregion

        #region Stage
        StageManager.Instance.Save();
        #endregion

        #region Trainer
        Trainer.Instance.Save();
        #endregion

        #region Dictionary
        DictionaryManager.Instance.Save();
        #endregion

        #region Mercenary
        PetManager.Instance.Save();
        #endregion

        #region MercenaryController
        m_mercenaryController.Save();
        #endregion

        #region AntSample
        m_antSampleController.Save();
        #endregion

        Debug.Log("End Save");
        #endregion
    }
    #endregion

    #region BG
    /// <summary>
    /// Chooses the background and BGM from the absolute stage and switches only when the index
    /// changes. Boss and horde fades set m_nCurrBG to their own index, and the tunnel and dungeon
    /// set -1, so the next call here always switches back.
    /// </summary>
    public void SetBackGround(int _nStatusStage, int _nNumStage)
    {
        // Absolute stage number from the two saved counters: 20 stages per status step, and the
        // stage number is 1-based. Example: status 3, num 4 gives 3*20 + 5 = 65.
        int nCurrStage = (_nStatusStage * 20) + (_nNumStage + 1);
        // Beyond stage 2100 the last background (index 6) stays on. The m_nCurrBG < 6 check stops
        // the panel and BGM from being switched again on every call.
        if (nCurrStage > 2100)
        {
            if (m_nCurrBG < 6)
            {
                // All panels are hidden first, so only one stays active.
                for (int i = 0; i < m_arrBackground.Length; i++)
                    m_arrBackground[i].SetActive(false);
                m_nCurrBG = 6;
                m_arrBackground[m_nCurrBG].SetActive(true);
                OptionManager.Instance.PlayBGM(m_arrBgmAudioClip[m_nCurrBG]);
            }
        }
        else
        {
            // Each background covers 300 stages. Stages 1–300 give index 0, 301–600 give index 1,
            // and 1801–2100 give index 6.
            int nCurrBG = (nCurrStage - 1) / 300;        // 몇 번째 배경인지

            //Set BG
            if (m_nCurrBG != nCurrBG)
            {
                for (int i = 0; i < m_arrBackground.Length; i++)
                    m_arrBackground[i].SetActive(false);
                m_nCurrBG = nCurrBG;
                m_arrBackground[m_nCurrBG].SetActive(true);
                OptionManager.Instance.PlayBGM(m_arrBgmAudioClip[m_nCurrBG]);
            }
        }

    }
    #endregion

    #region StartGame
    /// <summary>
    /// Starts the loops and the normal stage that Start skipped during the tutorial. Call it once
    /// only: each call starts another set of looping coroutines.
    /// </summary>
    public void StartGame()
    {
        StartCoroutine(Co_StartSpawnRewardAnt());
        StartCoroutine(Co_OpenTip());
        StartCoroutine(Co_StartSpawnAnt());
        SetStage_Normal();
    }
    #endregion

    #region Init & Set
    /// <summary>
    /// Restores egg and storage counts and caps, writes both labels, then credits offline egg
    /// production through SetSpawnEggRemainTime.
    /// </summary>
    private void Init_ProssAnt_And_SpawnEgg(string serverTime)
    {
        if (!TutorialManager.Instance.m_isTutorial)
        {
            // Saved egg count, 0 when none is stored.
            m_nCurrSpawnEgg = CustomUtile.ES2_Load<int>("CurrSpawnEgg", 0);
            // A negative stored count is clamped to 0 and written back.
            if (m_nCurrSpawnEgg <= 0) m_nCurrSpawnEgg = 0;
            ES2.Save<int>(m_nCurrSpawnEgg, "CurrSpawnEgg");
        }
        else
        {
            // The tutorial always starts with 4 eggs, matching the 4 spawns that end it.
            m_nCurrSpawnEgg = 4;
        }
        // Max eggs are the production upgrade plus the trainer-field bonus, which is stored as a
        // float and truncated.
        m_nMaxSpawnEgg = CustomUtile.ES2_Load<int>("Prod_G_SpawnNum", 0) + ((int)CustomUtile.ES2_Load<float>("TrainerField_RBJ_10", 0));
        if (!TutorialManager.Instance.m_isTutorial)
        {
            // Storage use is counted again from live (non-pooled) swipe objects, not taken from
            // the saved counter.
            int nCount = m_listSwipeContent.Count;
            int nCurrProssNum = 0;
            for (int i = 0; i < nCount; i++)
            {
                if (!m_listSwipeContent[i].m_isPool)
                    nCurrProssNum++;
            }
            // Saved at once, so the stored value matches the live swipe objects.
            m_nCurrAntProssNum = nCurrProssNum;
            ES2.Save<int>(m_nCurrAntProssNum, "CurrAntPross");
        }
        else
        {
            m_nCurrAntProssNum = 0;
        }
        // Same pattern as the egg cap. Example: upgrade 30 plus a bonus of 5.9 gives 30 + 5 = 35.
        m_nMaxAntProssNum = CustomUtile.ES2_Load<int>("Prod_G_AntProssNum", 0) + ((int)CustomUtile.ES2_Load<float>("TrainerField_RBJ_11", 0));

        // Both labels read current / max.
        m_spawnEggText.text = m_nCurrSpawnEgg + " / " + m_nMaxSpawnEgg;
        m_antProssText.text = m_nCurrAntProssNum + " / " + m_nMaxAntProssNum;

        // 알 소환 시간 셋팅
        m_fSpawnTime = CustomUtile.ES2_Load<float>("Prod_G_SpawnTime", 0f);
        // Sunlight-room reduction of the egg interval.
        m_fSunLightRoomTime = CustomUtile.ES2_Load<float>("TrainerField_RBJ_00", 0f);
        // Runs after both times are loaded, because it divides by their difference.
        SetSpawnEggRemainTime(serverTime);

    }

    /// <summary>
    /// Loads both intervals and on/off flags, shows the off panels to match, then credits offline
    /// time. Example interval: 120 s production minus 20 s trainer field gives 100 s.
    /// </summary>
    private void Init_AutoContent(string serverTime)
    {
        // 자동 소환 시간
        m_fAutoSpawnTime = CustomUtile.ES2_Load<float>("Prod_RBJ_AutoSpawnTime", 0f) - CustomUtile.ES2_Load<float>("TrainerField_RBJ_12", 0f);
        // 자동 조합 시간
        m_fAutoComposeTime = CustomUtile.ES2_Load<float>("Prod_RBJ_AutoComposeTime", 0f) - CustomUtile.ES2_Load<float>("TrainerField_RBJ_13", 0f);

        // Stored as 1 for on. Any other value, including a missing key, means off.
        if (CustomUtile.ES2_Load<int>("isAutoSpawn", 0) == 1)
        {
            m_isAutoSpawnOn = true;
            m_autoSpawnOffPanel.SetActive(false);
        }
        else
        {
            m_isAutoSpawnOn = false;
            m_autoSpawnOffPanel.SetActive(true);
        }

        if (CustomUtile.ES2_Load<int>("isAutoCompose", 0) == 1)
        {
            m_isAutoComposeOn = true;
            m_autoComposeOffPanel.SetActive(false);
        }
        else
        {
            m_isAutoComposeOn = false;
            m_autoComposeOffPanel.SetActive(true);
        }

        // Runs after the intervals are loaded, because the offline credit is capped at them.
        SetAutoSpawnRemainTime(serverTime);
        SetAutoComposeRemainTime(serverTime);
    }


    /// <summary>
    /// Adds offline seconds to the saved egg timer, turns whole intervals into eggs, and keeps the
    /// remainder as the new timer.
    /// </summary>
    private void SetSpawnEggRemainTime(string serverTime)
    {
        m_fSpawnEggRemainTime = CustomUtile.ES2_Load<float>("SpawnEggRemainTime", 0f);
        // A negative saved timer is treated as 0.
        if (m_fSpawnEggRemainTime < 0) m_fSpawnEggRemainTime = 0;

        // 마지막 접속 시간
        string lastSaveTime = CustomUtile.ES2_Load<string>("LastSaveTime", string.Empty);
        // With no LastSaveTime stored (first run), offline time is not added and only the saved
        // remainder is used.
        if (lastSaveTime == string.Empty)
            return;
        // DateTime.Parse uses the current culture and throws FormatException on text it cannot
        // read, so the saved time and the server time must both be in a format it accepts.
        DateTime lastSaveDateTime = DateTime.Parse(lastSaveTime);

        DateTime serverDateTime = DateTime.Parse(serverTime);
        // The gap is the current server time minus the last local save time.
        TimeSpan timeToLast = serverDateTime - lastSaveDateTime;

        // Saved remainder plus the seconds between the last local save and the current server
        // time. A negative result, from the server time being earlier than the save, is floored at
        // 0.
        float fTotalTime = m_fSpawnEggRemainTime + (float)timeToLast.TotalSeconds;
        if (fTotalTime < 0) fTotalTime = 0;

        // Offline egg production. The interval is the spawn time minus the sun-light-room
        // reduction, and both parts are truncated to int before dividing. Example: interval 60 -
        // 10 = 50 and total 230 s give 4 eggs with 30 s carried over. The interval must stay at
        // least 1 s after truncation. SetCurrSpawnEgg caps the result at the max.
        SetCurrSpawnEgg((int)fTotalTime / (int)((float)m_fSpawnTime - (float)m_fSunLightRoomTime));
        // Float % keeps the fraction, so 230.5 s with a 50 s interval leaves 30.5 s.
        m_fSpawnEggRemainTime = fTotalTime % ((float)m_fSpawnTime - (float)m_fSunLightRoomTime);
    }

    /// <summary>
    /// Adds the offline gap to the saved auto-spawn timer, capped at one interval.
    /// </summary>
    private void SetAutoSpawnRemainTime(string serverTime)
    {
        m_fAutoSpawnRemainTime = CustomUtile.ES2_Load<float>("AutoSpawnRemainTime", 0f);
        // 마지막 접속 시간
        string lastSaveTime = CustomUtile.ES2_Load<string>("LastSaveTime", string.Empty);
        if (lastSaveTime == string.Empty)
            return;
        DateTime lastSaveDateTime = DateTime.Parse(lastSaveTime);

        DateTime serverDateTime = DateTime.Parse(serverTime);
        TimeSpan timeToLast = serverDateTime - lastSaveDateTime;

        // Example: saved 40 s plus a 30 s gap with a 60 s interval gives 70, capped to 60, so the
        // bar starts full.
        float fTotalTime = m_fAutoSpawnRemainTime + (float)timeToLast.TotalSeconds;

        // Offline time fills the auto-spawn bar at most once. Any surplus beyond one full cycle is
        // dropped, so at most one auto spawn is pending on resume.
        if (fTotalTime >= m_fAutoSpawnTime)
            m_fAutoSpawnRemainTime = m_fAutoSpawnTime;
        else
            m_fAutoSpawnRemainTime = fTotalTime;

        // The capped value is written back at once, so a restart before the next Save does not
        // credit the same offline time twice.
        ES2.Save<float>(m_fAutoSpawnRemainTime, "AutoSpawnRemainTime");
    }

    /// <summary>
    /// Same offline handling as SetAutoSpawnRemainTime, for the auto-merge timer.
    /// </summary>
    private void SetAutoComposeRemainTime(string serverTime)
    {
        m_fAutoComposeRemainTime = CustomUtile.ES2_Load<float>("AutoComposeRemainTime", 0f);
        // 마지막 접속 시간
        string lastSaveTime = CustomUtile.ES2_Load<string>("LastSaveTime", string.Empty);
        if (lastSaveTime == string.Empty)
            return;
        DateTime lastSaveDateTime = DateTime.Parse(lastSaveTime);

        DateTime serverDateTime = DateTime.Parse(serverTime);
        TimeSpan timeToLast = serverDateTime - lastSaveDateTime;

        float fTotalTime = m_fAutoComposeRemainTime + (float)timeToLast.TotalSeconds;

        // Same cap as for auto spawn: at most one full auto-compose cycle is credited from offline
        // time.
        if (fTotalTime >= m_fAutoComposeTime)
            m_fAutoComposeRemainTime = m_fAutoComposeTime;
        else
            m_fAutoComposeRemainTime = fTotalTime;

        ES2.Save<float>(m_fAutoComposeRemainTime, "AutoComposeRemainTime");
    }


    /// <summary>
    /// Refills both queues from the current roster and starts a fresh normal wave. Start, StartGame
    /// and the end of the normal fade call it.
    /// </summary>
    public void SetStage_Normal()
    {
        #region Set Mercenary
        // Mercenaries are queued first. Co_StartSpawnAnt also sends them before any ant.
        SetSpawnMercenary();
        #endregion

        #region Set Ant
        SetSpawnAnt();
        #endregion

        #region Start Coroutine Stage
        // The wave coroutine copies the stage counters as they are at this moment.
        StartCoroutine(Co_StartSpanwEnemy());
        #endregion
    }
    #endregion

    #region Boss SetStage
    /// <summary>
    /// Only records the request. The running battle coroutine sees m_isBoss and starts the boss
    /// fade.
    /// </summary>
    public void SetBoss(int _nBossNum, int _nBossBGNum)
    {
        m_nCurrBossCodeNum = _nBossNum;
        m_nBossBGNum = _nBossBGNum;
        m_isBoss = true;
        m_isBossSet = true;
    }

    /// <summary>
    /// The boss fade or Co_CheckGameOver_Boss picks this up and reports a failed fight.
    /// </summary>
    public void EscapeBoss()
    {
        m_isEscapeBoss = true;
    }

    /// <summary>
    /// Called from the boss fade while the screen is black. It clears both boss flags, so no other
    /// coroutine starts a second boss fade.
    /// </summary>
    public void SetStage_Boss()
    {
        #region Init 
        m_isBoss = false;
        m_isBossSet = false;
        // Each boss object is created once per code and reused on later fights.
        if (m_dicBoss.ContainsKey(m_nCurrBossCodeNum))
        {
            // A cached boss is initialised again at the spawn point.
            m_dicBoss[m_nCurrBossCodeNum].Init(m_nCurrBossCodeNum, m_SpawnBossTr.position);
            m_currBoss = m_dicBoss[m_nCurrBossCodeNum];
        }
        else
        {
            // The boss code doubles as the prefab index.
            GameObject currGO = Instantiate(m_arrBossPrefab[m_nCurrBossCodeNum]);
            currGO.GetComponent<BossInfo>().Init(m_nCurrBossCodeNum, m_SpawnBossTr.position);
            m_currBoss = currGO.GetComponent<BossInfo>();
            m_dicBoss.Add(m_nCurrBossCodeNum, currGO.GetComponent<BossInfo>());
        }
        #endregion
    }

    /// <summary>
    /// Spawns one boss-room minion and reuses a dead enemy of the chosen code when there is one.
    /// Stats are parsed as float here, while the other spawners parse double.
    /// </summary>
    public void SpawnBossMob(int _nStatusNum, int _nStatusStage, int _nBGNum, int nSpawnNum, Vector2 m_spawnPos)
    {
        #region Set Boss Mob
        // Boss-room minions are taken from the 6 enemy codes of the boss background. Example:
        // background 2 gives codes 12–17.
        int nEnemyCodeNum = (_nBGNum * 6) + UnityEngine.Random.Range(0, 6);
        int nStatusNum = _nStatusNum;

        // The stage row wraps every 50 status steps, as in normal stages.
        float fHp = float.Parse(m_arr_jd_Enemy_Status[nStatusNum]["rows"][((_nStatusStage) % 50)]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture);
        float fMinAtk = float.Parse(m_arr_jd_Enemy_Status[nStatusNum]["rows"][((_nStatusStage) % 50)]["AtkMin"]["S"].ToString(), CultureInfo.InvariantCulture);
        float fMaxAtk = float.Parse(m_arr_jd_Enemy_Status[nStatusNum]["rows"][((_nStatusStage) % 50)]["AtkMax"]["S"].ToString(), CultureInfo.InvariantCulture);

        // The first dead enemy of this code is reused and the method returns.
        for (int i = 0; i < m_dicEnemy[nEnemyCodeNum].Count; i++)
        {
            if (m_dicEnemy[nEnemyCodeNum][i].GetComponent<Enemy>().m_isDie)
            {
                m_dicEnemy[nEnemyCodeNum][i].GetComponent<Enemy>().Init(
                    nEnemyCodeNum,
                    fHp,
                    fMinAtk,
                    fMaxAtk,
                    m_spawnPos,
                    nSpawnNum, false);
                return;
            }
        }

        // No dead enemy was free, so a new one is created and joins the pool.
        GameObject neweObj = Instantiate(GetEnemyPrefab(nEnemyCodeNum), m_spawnPos, Quaternion.identity);
        neweObj.GetComponent<Enemy>().Init(
            nEnemyCodeNum,
            fHp,
            fMinAtk,
            fMaxAtk,
            m_spawnPos,
            nSpawnNum, false);
        m_dicEnemy[nEnemyCodeNum].Add(neweObj);
        #endregion
    }
    #endregion

    #region ManyAmount
    /// <summary>
    /// Records the horde request. The running battle coroutine starts the horde fade.
    /// </summary>
    public void SetManyAmount(int _nManyAmountNum, int _nManyAmountBGNum)
    {
        m_nCurrManyAmountNum = _nManyAmountNum;
        m_nManyAmountBGNum = _nManyAmountBGNum;
        m_isManyAmount = true;
        m_isManyAmountSet = true;
    }

    /// <summary>
    /// The horde fade or Co_StartSpanwManyAmount picks this up and reports a failed horde.
    /// </summary>
    public void EscapeManyAmount()
    {
        m_isEscapeManyAmount = true;
    }

    /// <summary>
    /// Clears both horde flags. Unlike SetStage_Boss, it creates nothing.
    /// </summary>
    public void SetStage_ManyAmount()
    {
        #region Init 
        m_isManyAmount = false;
        m_isManyAmountSet = false;
        #endregion
    }
    #endregion

    #region AntTunnel
    /// <summary>
    /// Stores the floor's data and raises the tunnel request. The queen flag is decided here from
    /// the floor number.
    /// </summary>
    public void SetAntTunnel(int _nCurrAntTunnelFloor, JsonData _currJD , List<int> _listMobCode, List<int> _listMobCount, int _nAntTunnelStatusNum, int _nAntTunnelStatusStage)
    {
        m_nCurrAntTunnelFloor = _nCurrAntTunnelFloor;
        m_currAntTunnelJD = _currJD;
        m_listAntTunnelMobCode = _listMobCode;
        m_listAntTunnelMobCount = _listMobCount;
        m_nAntTunnelStatusNum = _nAntTunnelStatusNum;
        m_nAntTunnelStatusStage = _nAntTunnelStatusStage;

        m_isAntTunnel = true;
        m_isAntTunnelSet = true;
        // Every tenth floor (10, 20, …) is a queen floor.
        if (_nCurrAntTunnelFloor % 10 == 0)
            m_isSpawnAntQueen = true;
        else m_isSpawnAntQueen = false;
    }

    /// <summary>
    /// The tunnel fade or Co_StartSpawnAntTunnel picks this up and reports a failed floor.
    /// </summary>
    public void EscapeAntTunnel()
    {
        m_isEscapeAntTunnel = true;
    }
    #endregion

    #region DayOfWeekDungeon
    /// <summary>
    /// Starts a new dungeon run at round 0 and raises the dungeon request.
    /// </summary>
    public void SetDOWDungeon(int _nCurrDowLevel, JsonData _DOWDungeonJD)
    {
        m_isDOWDungeon = true;
        m_isDOWDungeonSet = true;
        // Clears any leftover escape, so the new run does not end at once.
        m_isEscapeDOWDungeon = false;

        m_jd_DOWDungeon = _DOWDungeonJD;
        m_nCurrDOWDungeonLevel = _nCurrDowLevel;
        m_nDOWDungeonRoundCount = 0;

        // A new dungeon run always starts without the queen. She is added from the fifth round.
        m_isSpawnAntQueen = false;
    }

    /// <summary>
    /// The dungeon fade or Co_StartSpawnDOWDungeon picks this up and reports a failed run.
    /// </summary>
    public void EscapeDOWDungeon()
    {
        m_isEscapeDOWDungeon = true;
    }
    #endregion

    #region Mileage Monster
    /// <summary>
    /// Called in Start and after each mileage enemy, so every cycle gets a fresh random goal.
    /// </summary>
    public void SetGoalMileageMonster()
    {
        // Int Random.Range excludes the top value, so a mileage mob comes every 500–699 kills.
        m_nGoalMileageMob = UnityEngine.Random.Range(500, 700);
    }

    /// <summary>
    /// Each call counts one kill toward the goal.
    /// </summary>
    public void SetMileageMonster()
    {
        m_nAccumulateMileageMob++;
        // The count keeps rising during boss or horde fights, and the flag is set at the first
        // qualifying kill after returning.
        if (m_nAccumulateMileageMob >= m_nGoalMileageMob)
        {
            if (!BattleManager.Instance.m_isBoss && !BattleManager.Instance.m_isManyAmount)
            {
                m_isMileageMob = true;
                m_nAccumulateMileageMob = 0;
                SetGoalMileageMonster();
            }
        }
    }
    #endregion

    #region SettingSpawn
    /// <summary>
    /// Queues one ant per live swipe object, so every stored ant fights once per wave.
    /// </summary>
    public void SetSpawnAnt()
    {
        m_listSpawnAntCodeNum.Clear();
        System.GC.Collect();
        int nCount = m_listSwipeContent.Count;
        for (int i = 0; i < nCount; i++)
        {
            // Pooled swipe objects are empty slots and are skipped.
            if (!m_listSwipeContent[i].m_isPool)
                m_listSpawnAntCodeNum.Add(m_listSwipeContent[i].m_nAntCodeNum);
        }
        // Descending order sends the strongest ants first.
        if (m_listSpawnAntCodeNum.Count > 0) m_listSpawnAntCodeNum.Sort((int a, int b) => { return a.CompareTo(b) * -1; });
    }

    /// <summary>
    /// Scans the controller's per-mercenary state array.
    /// </summary>
    public void SetSpawnMercenary()
    {
        m_listSpawnMercenaryCodeNum.Clear();
        System.GC.Collect();
        int nCount = m_mercenaryController.m_nArrProssMercenary.Length;
        for (int i = 0; i < nCount; i++)
        {
            if (m_mercenaryController.m_nArrProssMercenary[i] == 2)
                m_listSpawnMercenaryCodeNum.Add(i);
        }
        // Only mercenaries whose state value is 2 join. The index is used as the mercenary code,
        // strongest first.
        if (m_listSpawnMercenaryCodeNum.Count > 0) m_listSpawnMercenaryCodeNum.Sort((int a, int b) => { return a.CompareTo(b) * -1; });

    }

    /// <summary>
    /// In low-spec mode the soul effect is skipped. Otherwise the first pooled soul is reused, and
    /// only when none is free is a new one created and kept in the list.
    /// </summary>
    public void SetSpawnEnemySoul(Vector2 _pos)
    {
        if (GameOption.Instance.m_lowSpecToggle.isOn) return;

        for (int i = 0; i < m_listEnemySoul.Count; i++)
        {
            if (m_listEnemySoul[i].m_isPool)
            {
                m_listEnemySoul[i].Init(_pos);
                return;
            }
        }

        GameObject newSoul = Instantiate(m_enemySoulPrefab, Vector2.zero, Quaternion.identity);
        newSoul.GetComponent<Soul>().Init(_pos);
        m_listEnemySoul.Add(newSoul.GetComponent<Soul>());
    }

    /// <summary>
    /// Same pooling as the enemy soul, with its own list.
    /// </summary>
    public void SetSpawnAntSoul(Vector2 _pos)
    {
        if (GameOption.Instance.m_lowSpecToggle.isOn) return;

        for (int i = 0; i < m_listAntSoul.Count; i++)
        {
            if (m_listAntSoul[i].m_isPool)
            {
                m_listAntSoul[i].Init(_pos);
                return;
            }
        }

        GameObject newSoul = Instantiate(m_antSoulPrefab, Vector2.zero, Quaternion.identity);
        newSoul.GetComponent<Soul>().Init(_pos);
        m_listAntSoul.Add(newSoul.GetComponent<Soul>());
    }

    /// <summary>
    /// There is no low-spec skip here, so resurrection souls appear in every mode. The last Init
    /// argument is true for ant codes.
    /// </summary>
    public void SetSpawnResurrectionSoul(Vector2 _pos, int _nAntCodeNum)
    {

        for (int i = 0; i < m_listResurrectionSoul.Count; i++)
        {
            if (m_listResurrectionSoul[i].m_isPool)
            {
                m_listResurrectionSoul[i].Init(_pos, _nAntCodeNum, true);
                return;
            }
        }

        GameObject newSoul = Instantiate(m_resurrectionSoulPrefab, Vector2.zero, Quaternion.identity);
        newSoul.GetComponent<ResurrectionSoul>().Init(_pos, _nAntCodeNum, true);
        m_listResurrectionSoul.Add(newSoul.GetComponent<ResurrectionSoul>());
    }

    /// <summary>
    /// Shares the resurrection pool with ants. The last Init argument is false for mercenary codes.
    /// </summary>
    public void SetSpawnResurrectionSoulForMercenary(Vector2 _pos, int _nMercenaryCodeNum)
    {

        for (int i = 0; i < m_listResurrectionSoul.Count; i++)
        {
            if (m_listResurrectionSoul[i].m_isPool)
            {
                m_listResurrectionSoul[i].Init(_pos, _nMercenaryCodeNum, false);
                return;
            }
        }

        GameObject newSoul = Instantiate(m_resurrectionSoulPrefab, Vector2.zero, Quaternion.identity);
        newSoul.GetComponent<ResurrectionSoul>().Init(_pos, _nMercenaryCodeNum, false);
        m_listResurrectionSoul.Add(newSoul.GetComponent<ResurrectionSoul>());
    }

    /// <summary>
    /// In low-spec mode it pays gold at once. Otherwise it spawns a pooled coin aimed at
    /// m_trainerGetGoldTr.
    /// </summary>
    public void SetSpawnGold(Vector2 _pos)
    {
        // No gold or mileage drops in boss or horde fights.
        if (BattleManager.Instance.m_isBoss || BattleManager.Instance.m_isManyAmount)
            return;

        #region 최적화
        if (GameOption.Instance.m_lowSpecToggle.isOn)
        {
            int nCurrStage = (m_nStatusStage * 20) + (m_nNumStage + 1);
            // Stage bonus is 1 % per 100 stages by integer division. Example: stage 250 gives 2.
            float fStagePersent = ((nCurrStage / 100) * 1);
            // Base gold gain and percent bonuses come from AntSpriteManager.
            float fBase = AntSpriteManager.Instance.GetTrainerBaseGoldGain();
            // Low-spec mode pays gold directly without the flying coin. Example: base 100 with
            // bonuses 10 + 2 + 0 gives 100 + 1 * 12 = 112.
            float fTotal = (fBase / 100) * (AntSpriteManager.Instance.GetTrainerPersentGoldGain() + fStagePersent + AntSpriteManager.Instance.GetAntSampleAbility(4));
            float fRealGetGold = fBase + fTotal;
            Trainer.Instance.AddGold(fRealGetGold);
            return;
        }
        #endregion

        for (int i = 0; i < m_listGold.Count; i++)
        {
            if (m_listGold[i].m_isPool)
            {
                m_listGold[i].Init(_pos, m_trainerGetGoldTr.position);
                return;
            }
        }


        GameObject newGold = Instantiate(m_goldPrefab, Vector2.zero, Quaternion.identity);
        newGold.GetComponent<Gold>().Init(_pos, m_trainerGetGoldTr.position);
        m_listGold.Add(newGold.GetComponent<Gold>());
    }

    /// <summary>
    /// Same mode check as for gold. The pickup also receives the absolute stage.
    /// </summary>
    public void SetSpawnMileage(Vector2 _pos)
    {
        if (BattleManager.Instance.m_isBoss || BattleManager.Instance.m_isManyAmount)
            return;

        // Created on first use, since Start does not create this list.
        if (ReferenceEquals(m_listMileage, null))
            m_listMileage = new List<Mileage>();

        int nCurrStage =  (m_nStatusStage * 20) + (m_nNumStage + 1);
        for (int i = 0; i < m_listMileage.Count; i++)
        {
            if (m_listMileage[i].m_isPool)
            {
                m_listMileage[i].Init(_pos, m_trainerGetGoldTr.position, nCurrStage);
                return;
            }
        }


        GameObject newMilage = Instantiate(m_mileagePrefab, Vector2.zero, Quaternion.identity);
        newMilage.GetComponent<Mileage>().Init(_pos, m_trainerGetGoldTr.position, nCurrStage);
        m_listMileage.Add(newMilage.GetComponent<Mileage>());
    }

    /// <summary>
    /// Skipped in low-spec mode. Otherwise the first pooled damage text is reused.
    /// </summary>
    public void SetSpawnDamage(Vector2 _pos, ulong _nDmg, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isLerp = false, bool _isPlus = false)
    {
        if (GameOption.Instance.m_lowSpecToggle.isOn) return;

        for (int i = 0; i < m_listDamage.Count; i++)
        {
            if (m_listDamage[i].m_isPool)
            {
                m_listDamage[i].Init(_nDmg, m_normalDmgSpawnTr, _pos, _eType, _sMutant, _isCri, _isLerp, _isPlus);
                return;
            }
        }

        GameObject newDamag = Instantiate(m_DamagPrefab, Vector2.zero, Quaternion.identity);
        newDamag.GetComponent<Damage>().Init(_nDmg, m_normalDmgSpawnTr, _pos, _eType, _sMutant, _isCri, _isLerp, _isPlus);
        m_listDamage.Add(newDamag.GetComponent<Damage>());
    }

    /// <summary>
    /// Adds an ant during a fight. Every fade clears the queue, so the insert only lasts for the
    /// current fight.
    /// </summary>
    public void AddSpawnAnt(int _nAntCodeNum)
    {
        // Inserted at the front so the next spawn pass sends this ant.
        m_listSpawnAntCodeNum.Insert(0, _nAntCodeNum);
    }

    /// <summary>
    /// Front insert as for ants. Mercenaries still go before every queued ant.
    /// </summary>
    public void AddMercenary(int _nMercenaryCodeNum)
    {
        m_listSpawnMercenaryCodeNum.Insert(0, _nMercenaryCodeNum);
    }
    #endregion

    #region Ant
    #region Compose
    /// <summary>
    /// Merges two swipe ants of code _nAntNumCode into one ant one code up, or two codes up after a
    /// lucky roll. It updates storage, in-case counts, discovery, quests, sound and effect. pos is
    /// where the effect plays. Nothing changes when the gene check or the tier limit refuses the
    /// merge.
    /// </summary>
    public void ComposeAnt(int _nAntNumCode, Vector2 pos, SwipeContent deleteAnt_01, SwipeContent deleteAnt_02)
    {
        if (!CheckPossibleNextAnt(_nAntNumCode))
        {
            SetNotice("유전자 변이가 필요합니다. 강화 -> 개미 탭에서 유전자 변이를 해주세요!");
            return;
        }
        // The last tier (m_nLimitComposeAntCodeNum, 26) cannot merge further. This is checked
        // after the gene check, so the gene message takes priority.
        if (_nAntNumCode == m_nLimitComposeAntCodeNum)
        {
            SetNotice("현재 마지막 단계의 개미입니다.");
            return;
        }

        // The default result is one step up.
        int nComposePlus = 1;
        #region CalcComposeBigger
        int nProb = AntSpriteManager.Instance.GetComposeNextAntProb();
        int nRandom = UnityEngine.Random.Range(1, 101);
        // Random.Range(1, 101) returns 1–100 and the test is strict, so a probability value p
        // succeeds p - 1 times in 100.
        if (nRandom < nProb)
        {
            nComposePlus = 2;
        }

        // A double jump is reduced to a single one if it would pass the highest ant already
        // discovered. Only single steps can open a new tier.
        if (m_nBiggerAntCodeNum < _nAntNumCode + nComposePlus) nComposePlus = 1;
        #endregion

        #region Delete
        // Both inputs have the same code. The second is returned to the pool and the first is
        // reused as the result, which is why the in-case count drops by 2 for the old code.
        deleteAnt_02.m_isPool = true;
        // Hidden at once, so the next hatch can reuse it.
        deleteAnt_02.gameObject.SetActive(false);
        m_InCase.MinusAntInCase(deleteAnt_02.m_nAntCodeNum, 2);
        // The merged ant appears where the second (target) ant was.
        deleteAnt_01.transform.position = deleteAnt_02.gameObject.transform.position;

        #endregion

        #region Ds/Size So Create
        // The first input becomes the result, so the number of live objects drops by one.
        // SetCurrAntPross(-1) below matches this.
        deleteAnt_01.InIt(_nAntNumCode + nComposePlus);
        // The list is kept sorted by descending code. AutoCompose re-sorts ascending for its
        // search and then restores this order.
        m_listSwipeContent.Sort((SwipeContent a, SwipeContent b) => { return a.m_nAntCodeNum.CompareTo(b.m_nAntCodeNum) * -1; });
        #endregion

        #region InCase
        // A new highest tier opens the upgrade, mutant and dictionary entries and shows the
        // new-ant panel.
        if (m_nBiggerAntCodeNum < _nAntNumCode + nComposePlus)
        {
            // Dictionary experience is skipped in the tutorial.
            if (!TutorialManager.Instance.m_isTutorial)
                DictionaryManager.Instance.CalcNextAntExp(m_nBiggerAntCodeNum, _nAntNumCode + nComposePlus);
            m_nBiggerAntCodeNum = _nAntNumCode + nComposePlus;
            // Opens the upgrade panel for the new tier and checks gene modification again.
            m_upgradeAnt.AddOpenAntUpgradePanel(_nAntNumCode + nComposePlus);
            m_upgradeAnt.CheckModification();
            if(!TutorialManager.Instance.m_isTutorial)
                m_upgradeMutant.AddMutantContent(_nAntNumCode + nComposePlus);
            DictionaryManager.Instance.AddDictionaryContent(_nAntNumCode + nComposePlus);
            PlaySoundNewAnt();
            // The quest check receives the new highest code.
            QuestManager.Instance.Check_General_Compose(m_nBiggerAntCodeNum);
            if (!TutorialManager.Instance.m_isTutorial)
            {
                // Outside the tutorial the new ant is counted and announced with a panel.
                m_InCase.AddAntInCase(_nAntNumCode + nComposePlus);
                CreateNewAntPanel(_nAntNumCode + nComposePlus);
            }
            else
            {
                // During the tutorial the new-ant panel shows only once. The highest code is then
                // reset to 0, so tutorial merges are not kept as real progress.
                if (m_nNewAntPanelCount < 1)
                {
                    CreateNewAntPanel(_nAntNumCode + nComposePlus);
                    m_nNewAntPanelCount++;
                    m_nBiggerAntCodeNum = 0;
                }
            }
        }
        else
        {
            // For an already known tier, only the in-case count of the result code is raised.
            m_InCase.PlusAntInCase(_nAntNumCode + nComposePlus, 1);
        }
        #endregion

        #region Update
        // Two ants became one, so storage drops by one.
        SetCurrAntPross(-1);

        #region Quest
        QuestManager.Instance.Check_OnDayQuest(2, 1);
        QuestManager.Instance.Check_Repeat_Quest(2, 1);
        #endregion

        OptionManager.Instance.PlayEffectSound(m_composeClip);
        // Lifetime merge count, stored by Save.
        m_nAccumulateAntCompose++;

        // Heart burst for a single step, star burst for a double.
        if (nComposePlus == 1)
        {
            EffectManager.Instance.SpawnBoombHeart(pos, new Vector2(0.8f, 0.8f));
        }
        else if (nComposePlus == 2)
        {
            EffectManager.Instance.SpawnBoombStar(pos, new Vector2(0.8f, 0.8f));
        }

        // 튜토리얼 자동조합 체크
        if (TutorialManager.Instance.m_isTutorial)
        {
            TutorialManager.Instance.CheckCompose();
        }


        // From tier 15 upward, the swipe content is saved right away so that a high merge is not
        // lost on a crash.
        if (_nAntNumCode + nComposePlus >= 15)
        {
            SaveLoadManager.Instance.SaveLocalSwipeContent();
        }
        #endregion
    }

    /// <summary>
    /// Codes below 14 always merge. Codes 14–26 need gene modification level 1, and codes 27 and up
    /// need level 2.
    /// </summary>
    private bool CheckPossibleNextAnt(int _nAntCodeNum)
    {
        if (_nAntCodeNum < 14)
        {
            return true;
        }

        else if (_nAntCodeNum >= 14 && _nAntCodeNum < 27)
        {
            // The gene level is read from save on each call, so an upgrade applies at once.
            if (CustomUtile.ES2_Load<int>("GeneModifi_Lv", 0) >= 1)
            {
                return true;
            }
            return false;
        }

        else if (_nAntCodeNum >= 27)
        {
            if (CustomUtile.ES2_Load<int>("GeneModifi_Lv", 0) >= 2)
            {
                return true;
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// Each call creates a new panel, parented to m_newAntPos. Panels are not pooled.
    /// </summary>
    private void CreateNewAntPanel(int _nAntCodeNum)
    {
        GameObject newPanel = Instantiate(m_newAntPanelPrefab, Vector3.zero, Quaternion.identity, m_newAntPos);
        newPanel.GetComponent<NewAntUI>().Init(_nAntCodeNum);
        newPanel.GetComponent<ScaleLerpUI>().Open();
    }
    #endregion

    /// <summary>
    /// Applies to every swipe object with this code, pooled ones included.
    /// </summary>
    public void OpenLockSwipeContent(int _nAntCodeNum)
    {
        int nCount = m_listSwipeContent.Count;
        for (int i = 0; i < nCount; i++)
        {
            if (m_listSwipeContent[i].m_nAntCodeNum == _nAntCodeNum)
                m_listSwipeContent[i].OpenLock();
        }
    }

    /// <summary>
    /// Applies to every swipe object with this code, pooled ones included.
    /// </summary>
    public void CloseLockSwipeContent(int _nAntCodeNum)
    {
        int nCount = m_listSwipeContent.Count;
        for (int i = 0; i < nCount; i++)
        {
            if (m_listSwipeContent[i].m_nAntCodeNum == _nAntCodeNum)
                m_listSwipeContent[i].CloseLock();
        }
    }
    #endregion

    #region SetEggSpawn
    // 알 생성바 셋팅
    public void SetCurrSpawnEgg(int _nNum)
    {
        // Negative values use up eggs. Example: 3 of max 5 plus 4 gives 7, which is clamped to 5.
        m_nCurrSpawnEgg += _nNum;
        // The count is kept within 0..max. Offline production beyond the max is lost.
        if (m_nCurrSpawnEgg > m_nMaxSpawnEgg)
            m_nCurrSpawnEgg = m_nMaxSpawnEgg;
        else if (m_nCurrSpawnEgg < 0)
            m_nCurrSpawnEgg = 0;

        m_spawnEggText.text = string.Format("{0} / {1}", m_nCurrSpawnEgg, m_nMaxSpawnEgg);
    }

    /// <summary>
    /// Adds _nNum to the cap and redraws the label.
    /// </summary>
    public void SetMaxSpawnEgg(int _nNum)
    {
        m_nMaxSpawnEgg += _nNum;

        m_spawnEggText.text = m_nCurrSpawnEgg + " / " + m_nMaxSpawnEgg;
    }

    // 개미 보관 바 셋팅
    public void SetCurrAntPross(int _nNum)
    {
        // Kept within 0..max storage, like the egg count.
        m_nCurrAntProssNum += _nNum;
        // Example: 10 of max 10 plus 2 is clamped to 10.
        if (m_nCurrAntProssNum > m_nMaxAntProssNum)
            m_nCurrAntProssNum = m_nMaxAntProssNum;
        else if (m_nCurrAntProssNum < 0)
            m_nCurrAntProssNum = 0;

        m_antProssText.text = m_nCurrAntProssNum + " / " + m_nMaxAntProssNum;
    }

    /// <summary>
    /// Adds _nNum to the storage cap and redraws the label.
    /// </summary>
    public void SetMaxAntPross(int _nNum)
    {
        m_nMaxAntProssNum += _nNum;

        m_antProssText.text = m_nCurrAntProssNum + " / " + m_nMaxAntProssNum;
    }

    /// <summary>
    /// Reloaded after an upgrade. Co_StartFillSapwnPrgressBar reads the field on every tick, so the
    /// new interval applies at once.
    /// </summary>
    public void SetSpawnTime()
    {
        // 알 소환 시간 셋팅
        m_fSpawnTime = CustomUtile.ES2_Load<float>("Prod_G_SpawnTime", 0f);
    }

    /// <summary>
    /// Same for the sunlight reduction. The egg bar uses the new value on its next tick.
    /// </summary>
    public void SetSunLightRoomTime(float _fSunLightRoomTime)
    {
        m_fSunLightRoomTime = _fSunLightRoomTime;
    }

    /// <summary>
    /// Co_StartAutoSpawn divides by this on every tick, so the new interval applies at once.
    /// </summary>
    public void SetAutoSpawnTime()
    {
        m_fAutoSpawnTime = CustomUtile.ES2_Load<float>("Prod_RBJ_AutoSpawnTime", 0f) - CustomUtile.ES2_Load<float>("TrainerField_RBJ_12", 0f);
    }

    /// <summary>
    /// Co_StartAutoCompose divides by this on every tick, so the new interval applies at once.
    /// </summary>
    public void SetAutoComposeTime()
    {
        m_fAutoComposeTime = CustomUtile.ES2_Load<float>("Prod_RBJ_AutoComposeTime", 0f) - CustomUtile.ES2_Load<float>("TrainerField_RBJ_13", 0f);
    }
    #endregion

    #region Notice
    /// <summary>
    /// Shows a message for 3 s.
    /// </summary>
    public void SetNotice(string _sNotice)
    {
        // The same notice is ignored while shown. m_sPrevNotice is cleared when it closes.
        if (m_sPrevNotice == _sNotice) return;

        // Remembered, so the same message is ignored until the panel closes.
        m_sPrevNotice = _sNotice;
        StartCoroutine(Co_StartNotice(_sNotice));
    }
    #endregion

    #region AutoSpawnCompose
    /// <summary>
    /// Hatches one egg automatically. It follows the same steps as OnClickEggSpawn, but without the
    /// full-storage notice or the tutorial counter, and adds two per-call quest checks at the end.
    /// </summary>
    public bool AutoSpawn()
    {
        // Auto spawn returns false when it did nothing. The caller then keeps the bar full and
        // tries again on the next tick.
        if (m_nCurrSpawnEgg <= 0) return false;
        // Full storage also blocks the hatch, with no notice.
        if (m_nCurrAntProssNum >= m_nMaxAntProssNum) return false;

        int nSpawnPlus = 1;
        #region ProbCalc
        int nProb = AntSpriteManager.Instance.GetDoubleSpawnProb();
        int nRandom = UnityEngine.Random.Range(1, 101);
        // Example: probability 20 gives a double on rolls 1–19.
        if (nRandom < nProb)
        {
            nSpawnPlus = 2;
        }

        // Double spawn is reduced to one egg when two would not fit in storage. One egg is still
        // used.
        if (m_nCurrAntProssNum + nSpawnPlus > m_nMaxAntProssNum) nSpawnPlus = 1;
        #endregion

        #region Set
        // A single egg is used for one or two ants. The storage count rises by the number actually
        // spawned.
        SetCurrSpawnEgg(-1);
        SetCurrAntPross(nSpawnPlus);
        #endregion

        #region StepCalc
        int nCodeNum = 0;
        m_listStepSpawnProb.Clear();
        // Loads the tier chances for steps 2–7 into indices 0–5. A hit at index k spawns code k +
        // 1.
        for (int i = 2; i < 8; i++)
        {
            // The cast truncates fractional chances.
            m_listStepSpawnProb.Add((int)AntSpriteManager.Instance.Get_N_StepSpawnProb(i));
        }

        int nRandomStep = 0;

        // Rolls from the highest tier downward with a fresh roll for each tier. The first success
        // wins. If every roll fails, the code stays 0, the base ant.
        for (int i = m_listStepSpawnProb.Count - 1; i >= 0; i--)
        {
            // Each tier gets a fresh 1–100 roll, so lower tiers still get a chance after a higher
            // one fails.
            nRandomStep = UnityEngine.Random.Range(1, 101);
            // The trainer-field bonus is added only to tiers that already have a chance, so locked
            // tiers (0) stay impossible.
            if (m_listStepSpawnProb[i] > 0) m_listStepSpawnProb[i] += (int)CustomUtile.ES2_Load<float>("TrainerField_RBJ_01", 0);
            // Example: a chance of 5 hits on rolls 1–4.
            if (nRandomStep < m_listStepSpawnProb[i])
            {
                nCodeNum = i + 1;
                break;
            }
        }
        // A spawned egg can never be above the highest tier discovered.
        if (nCodeNum > m_nBiggerAntCodeNum) nCodeNum = m_nBiggerAntCodeNum;

        #endregion

        #region Spawn
        // A pooled swipe object is reused before a new one is created. Pooled objects count as
        // empty slots everywhere else.
        bool isFind = false;
        // One pass per ant. Both ants of a double hatch share the rolled code.
        for (int i = 0; i < nSpawnPlus; i++)
        {
            // Float Random.Range includes both bounds.
            float fX = UnityEngine.Random.Range(SwipeManager.Instance.m_fBoundarySpawnLeft, SwipeManager.Instance.m_fBoundarySpawnRight);
            float fY = UnityEngine.Random.Range(SwipeManager.Instance.m_fBoundarySpawnBottom, SwipeManager.Instance.m_fBoundarySpawnTop);
            Vector2 randomPos = new Vector2(fX, fY);

            isFind = false;
            int nCount = m_listSwipeContent.Count;
            for (int j = 0; j < nCount; j++)
            {
                if (m_listSwipeContent[j].m_isPool)
                {
                    // The pooled object is initialised again with the new code.
                    m_listSwipeContent[j].InIt(nCodeNum);
                    // Moved back to the egg point, so a reused object starts where a new one
                    // would.
                    m_listSwipeContent[j].transform.position = m_eggSpawnTr.position;
                    m_listSwipeContent[j].Spawn(randomPos);
                    isFind = true;
                    break;
                }
            }
            if (!isFind)
            {
                // No pooled slot was free, so a new object is created under the swipe zone.
                GameObject eggObj = Instantiate(m_swipeContentPrefab, m_eggSpawnTr.position, Quaternion.identity, m_swipeZone);
                eggObj.GetComponent<SwipeContent>().InIt(nCodeNum);
                eggObj.GetComponent<SwipeContent>().Spawn(randomPos);
                m_listSwipeContent.Add(eggObj.GetComponent<SwipeContent>());
            }

            //Quest
            QuestManager.Instance.Check_OnDayQuest(1, 1);
            // Quest counters here rise once per hatched ant.
            QuestManager.Instance.Check_Repeat_Quest(1, 1);
            m_nAccumulateEggSpawn++;
            // In-case count rises by one per ant.
            m_InCase.PlusAntInCase(nCodeNum, 1);
        }

        #endregion
        // These quest counters rise once per auto-spawn call. The counters inside the loop rise
        // once per ant.
        QuestManager.Instance.Check_Repeat_Quest(7, 1);
        QuestManager.Instance.Check_OnDayQuest(6, 1);
        // One sound per call, even for a double.
        PlaySoundForEggSpawn();
        return true;
    }
    #endregion

    #region Ant HpBar
    /// <summary>
    /// Walks all four pools, dead objects included.
    /// </summary>
    public void EnableHpBar()
    {
        foreach (var item in m_dicAnt)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                item.Value[i].GetComponent<Ant>().EnableHpBar();
            }
        }
        foreach (var item in m_dicEnemy)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                item.Value[i].GetComponent<Enemy>().EnableHpBar();
            }
        }
        foreach (var item in m_dicMercenary)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                item.Value[i].GetComponent<Mercenary>().EnableHpBar();
            }
        }
        foreach (var item in m_dicEnemyAnt)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                item.Value[i].GetComponent<EnemyAnt>().EnableHpBar();
            }
        }
    }

    /// <summary>
    /// Walks all four pools, dead objects included.
    /// </summary>
    public void DisableHpBar()
    {
        foreach (var item in m_dicAnt)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                item.Value[i].GetComponent<Ant>().DisableHpBar();
            }
        }
        foreach (var item in m_dicEnemy)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                item.Value[i].GetComponent<Enemy>().DisableHpBar();
            }
        }
        foreach (var item in m_dicMercenary)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                item.Value[i].GetComponent<Mercenary>().DisableHpBar();
            }
        }
        foreach (var item in m_dicEnemyAnt)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                item.Value[i].GetComponent<EnemyAnt>().DisableHpBar();
            }
        }
    }
    #endregion

    #region SetMutant
    /// <summary>
    /// Applies to every swipe object of the code, pooled ones included.
    /// </summary>
    public void SetMutantForSwipeContent(int _nAntCodeNum, int _nMutantCodeNum)
    {
        int nCount = m_listSwipeContent.Count;
        for (int i = 0; i < nCount; i++)
        {
            if (m_listSwipeContent[i].m_nAntCodeNum == _nAntCodeNum)
                m_listSwipeContent[i].SetMutant();
        }
    }
    #endregion

    #region GetPrefab
    /// <summary>
    /// Prefabs load once per code and are cached. Code 7 loads Ant_007.
    /// </summary>
    public GameObject GetAntPrefab(int _nAntCodeNum)
    {
        // The cache is created on the first call.
        if (ReferenceEquals(m_dicAntPrefab, null))
            m_dicAntPrefab = new Dictionary<int, GameObject>();

        if (m_dicAntPrefab.ContainsKey(_nAntCodeNum))
            return m_dicAntPrefab[_nAntCodeNum];

        GameObject antPrefab = AssetBundleManager.Instance.LoadGameObject(string.Format("Ant_{0}",
            _nAntCodeNum.ToString("000")));
        m_dicAntPrefab.Add(_nAntCodeNum, antPrefab);

        return antPrefab;
    }

    /// <summary>
    /// Same cache as GetAntPrefab. Code 12 loads Enemy_012.
    /// </summary>
    public GameObject GetEnemyPrefab(int _nEnemyCodeNum)
    {
        if (ReferenceEquals(m_dicEnemyPrefab, null))
            m_dicEnemyPrefab = new Dictionary<int, GameObject>();

        if (m_dicEnemyPrefab.ContainsKey(_nEnemyCodeNum))
            return m_dicEnemyPrefab[_nEnemyCodeNum];

        GameObject enemyPrefab = AssetBundleManager.Instance.LoadGameObject(string.Format("Enemy_{0}",
            _nEnemyCodeNum.ToString("000")));
        m_dicEnemyPrefab.Add(_nEnemyCodeNum, enemyPrefab);

        return enemyPrefab;
    }

    /// <summary>
    /// Same cache, with the AntTunnel_Enemy_ prefix.
    /// </summary>
    public GameObject GetEnemyAntPrefab(int _nEnemyAntCodeNum)
    {
        if (ReferenceEquals(m_dicEnemyAntPrefab, null))
            m_dicEnemyAntPrefab = new Dictionary<int, GameObject>();

        if (m_dicEnemyAntPrefab.ContainsKey(_nEnemyAntCodeNum))
            return m_dicEnemyAntPrefab[_nEnemyAntCodeNum];

        GameObject AntPrefab = AssetBundleManager.Instance.LoadGameObject(string.Format("AntTunnel_Enemy_{0}",
            _nEnemyAntCodeNum.ToString("000")));
        m_dicEnemyAntPrefab.Add(_nEnemyAntCodeNum, AntPrefab);

        return AntPrefab;
    }

    /// <summary>
    /// Same cache, with the Mercenary_ prefix.
    /// </summary>
    public GameObject GetMercenaryPrefab(int _nMercenaryCodeNum)
    {
        if (ReferenceEquals(m_dicMercenaryPrefab, null))
            m_dicMercenaryPrefab = new Dictionary<int, GameObject>();

        if (m_dicMercenaryPrefab.ContainsKey(_nMercenaryCodeNum))
            return m_dicMercenaryPrefab[_nMercenaryCodeNum];

        GameObject MercenaryPrefab = AssetBundleManager.Instance.LoadGameObject(string.Format("Mercenary_{0}",
            _nMercenaryCodeNum.ToString("000")));
        m_dicMercenaryPrefab.Add(_nMercenaryCodeNum, MercenaryPrefab);

        return MercenaryPrefab;
    }
    #endregion

    #region ButtonEvent
    /// <summary>
    /// Hatches one egg on a button press.
    /// </summary>
    public void OnClickEggSpawn()
    {
        // With no egg nothing happens, and no notice is shown.
        if (m_nCurrSpawnEgg <= 0) return;
        // Full storage shows a notice instead of hatching.
        if (m_nCurrAntProssNum >= m_nMaxAntProssNum)
        {
            SetNotice("더 이상 개미를 보유 할 수 없습니다. 강화 -> 생산 탭에서 개미 보관 최대치를 강화 해주세요!");
            return;
        }

        int nSpawnPlus = 1;
        #region ProbCalc
        int nProb = AntSpriteManager.Instance.GetDoubleSpawnProb();
        int nRandom = UnityEngine.Random.Range(1, 101);
        if (nRandom < nProb)
        {
            nSpawnPlus = 2;
        }

        // Same single-egg reduction as in AutoSpawn when storage has room for only one more.
        if (m_nCurrAntProssNum + nSpawnPlus > m_nMaxAntProssNum) nSpawnPlus = 1;
        #endregion

        #region Set
        SetCurrSpawnEgg(-1);
        SetCurrAntPross(nSpawnPlus);
        #endregion

        #region StepCalc
        int nCodeNum = 0;
        m_listStepSpawnProb.Clear();
        for (int i = 2; i < 8; i++)
        {
            m_listStepSpawnProb.Add((int)AntSpriteManager.Instance.Get_N_StepSpawnProb(i));
        }

        int nRandomStep = 0;

        // Same top-down tier rolls as AutoSpawn.
        for (int i = m_listStepSpawnProb.Count - 1; i >= 0; i--)
        {
            nRandomStep = UnityEngine.Random.Range(1, 101);
            if (m_listStepSpawnProb[i] > 0) m_listStepSpawnProb[i] += (int)CustomUtile.ES2_Load<float>("TrainerField_RBJ_01", 0);
            if (nRandomStep < m_listStepSpawnProb[i])
            {
                nCodeNum = i + 1;
                break;
            }
        }
        if (nCodeNum > m_nBiggerAntCodeNum) nCodeNum = m_nBiggerAntCodeNum;
        #endregion

        #region Spawn
        bool isFind = false;
        for (int i = 0; i < nSpawnPlus; i++)
        {
            float fX = UnityEngine.Random.Range(SwipeManager.Instance.m_fBoundarySpawnLeft, SwipeManager.Instance.m_fBoundarySpawnRight);
            float fY = UnityEngine.Random.Range(SwipeManager.Instance.m_fBoundarySpawnBottom, SwipeManager.Instance.m_fBoundarySpawnTop);
            Vector2 randomPos = new Vector2(fX, fY);

            isFind = false;
            int nCount = m_listSwipeContent.Count;
            for (int j = 0; j < nCount; j++)
            {
                if (m_listSwipeContent[j].m_isPool)
                {
                    m_listSwipeContent[j].InIt(nCodeNum);
                    m_listSwipeContent[j].transform.position = m_eggSpawnTr.position;
                    m_listSwipeContent[j].Spawn(randomPos);
                    isFind = true;
                    break;
                }
            }
            if (!isFind)
            {
                GameObject eggObj = Instantiate(m_swipeContentPrefab, m_eggSpawnTr.position, Quaternion.identity, m_swipeZone);
                eggObj.GetComponent<SwipeContent>().InIt(nCodeNum);
                eggObj.GetComponent<SwipeContent>().Spawn(randomPos);
                m_listSwipeContent.Add(eggObj.GetComponent<SwipeContent>());
            }

            //Quest
            QuestManager.Instance.Check_OnDayQuest(1, 1);
            QuestManager.Instance.Check_Repeat_Quest(1, 1);
            m_nAccumulateEggSpawn++;
            m_InCase.PlusAntInCase(nCodeNum, 1);
        }
        #endregion

        PlaySoundForEggSpawn();

        // The tutorial starts with 4 eggs (see Init_ProssAnt_And_SpawnEgg). It ends after the
        // fourth manual spawn.
        if (TutorialManager.Instance.m_isTutorial)
        {
            // Counts manual hatches during the tutorial.
            m_nTutorialSpawnNum++;
            if (m_nTutorialSpawnNum >= 4)
            {
                TutorialManager.Instance.EndTutorial();
            }
        }
    }

    /// <summary>
    /// Toggles the flag and saves it. The bar keeps filling either way, and Co_StartAutoCompose
    /// merges only while the flag is on.
    /// </summary>
    public void OnClickAutoComposeOnOff(Image btnImage)
    {
        if (m_isAutoComposeOn)
        {
            m_isAutoComposeOn = false;
            m_autoComposeOffPanel.SetActive(true);
            ES2.Save(0, "isAutoCompose");
        }
        else
        {
            m_isAutoComposeOn = true;
            m_autoComposeOffPanel.SetActive(false);
            ES2.Save(1, "isAutoCompose");
        }

    }

    /// <summary>
    /// Same toggle for auto spawn. Co_StartAutoSpawn hatches only while the flag is on.
    /// </summary>
    public void OnClickAutoSpawnOnOff(Image btnImage)
    {
        if (m_isAutoSpawnOn)
        {
            m_isAutoSpawnOn = false;
            m_autoSpawnOffPanel.SetActive(true);
            ES2.Save(0, "isAutoSpawn");
        }
        else
        {
            m_isAutoSpawnOn = true;
            m_autoSpawnOffPanel.SetActive(false);
            ES2.Save(1, "isAutoSpawn");
        }
    }

    /// <summary>
    /// Opens the exit prompt.
    /// </summary>
    public void OnClickGameExit()
    {
        // While the exit panel is open, Escape closes it instead of opening it again.
        OnCurrEscape = OnClickGameExit_No;
        this.m_GameExitPanel.SetActive(true);
    }

    /// <summary>
    /// Saves, then releases bundles and unused assets before quitting.
    /// </summary>
    public void OnClickGameExit_Yes()
    {
        Save();
        AssetBundleManager.Instance.UnLoad();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        Application.Quit();

    }

    public void OnClickGameExit_No()
    {
        // Closing the exit panel returns Escape to the options panel if that is still open,
        // otherwise to the exit prompt.
        if (GameOption.Instance.m_isGameOptionOpen)
        {
            OnCurrEscape = GameOption.Instance.OnClickCloseGameOption;
        }
        else
        {
            OnCurrEscape = OnFinalEscape;
        }

        this.m_GameExitPanel.SetActive(false);
    }

    /// <summary>
    /// Closes the exit prompt and opens the save and load view, opening the options panel first
    /// when it is closed.
    /// </summary>
    public void OnClickGameExit_Save()
    {
        OnClickGameExit_No();
        if (GameOption.Instance.m_isGameOptionOpen)
        {
            GameOption.Instance.OnClickOepn_SaveAndLoad();
        }
        else
        {
            GameOption.Instance.OnClickOpenGameOption();
            GameOption.Instance.OnClickOepn_SaveAndLoad();
        }

    }
    #endregion

    #region Sound
    public void PlaySoundForGainGold()
    {
        OptionManager.Instance.PlayEffectSound(m_gainGoldClip);
    }

    public void PlaySoundForEggSpawn()
    {
        OptionManager.Instance.PlayEffectSound(m_eggSpawnClip);
    }

    public void PlaySoundForUpgrade()
    {
        OptionManager.Instance.PlayEffectSound(m_upgradeClip);
    }

    /// <summary>
    /// Picks one of the 4 attack clips at random.
    /// </summary>
    public void PlaySoundForAntAtk()
    {
        // Picks one of the 4 attack clips at random.
        int antClipIndex = UnityEngine.Random.Range(0, m_arrAntAtkClip.Length);
        OptionManager.Instance.PlayEffectSound(m_arrAntAtkClip[antClipIndex]);
    }

    public void PlaySoundNewAnt()
    {
        OptionManager.Instance.PlayEffectSound(m_newAntClip);
    }

    public void PlaySoundForGainJelly()
    {
        if (m_gainJellyClip == null) return;
        OptionManager.Instance.PlayEffectSound(m_gainJellyClip);
    }

    public void PlaySoundForGainMileage()
    {
        OptionManager.Instance.PlayEffectSound(m_gainMileageClip);
    }

    #endregion

    #region Coroutine
    #region NormalStage
    #region Spawn
    /// <summary>
    /// Sends one queued unit every m_fAntSpawnTime seconds, mercenaries before ants. It has no exit
    /// of its own and serves every mode, since each fade refills the queues.
    /// </summary>
    IEnumerator Co_StartSpawnAnt()
    {
        bool isFindPool = false;

        while (true)
        {
            #region Summon Mercenary
            // Reset at the top of every pass, so the ant section also starts from false.
            isFindPool = false;
            if (m_listSpawnMercenaryCodeNum.Count > 0)
            {
                // Mercenaries are always sent before ants. Each pass spawns exactly one unit, then
                // waits m_fAntSpawnTime.
                int nMercenaryCount = m_dicMercenary[m_listSpawnMercenaryCodeNum[0]].Count;
                for (int i = 0; i < nMercenaryCount; i++)
                {
                    if (m_dicMercenary[m_listSpawnMercenaryCodeNum[0]][i].GetComponent<Mercenary>().m_isDie)
                    {
                        // Init receives the queue length before the front entry is removed.
                        m_dicMercenary[m_listSpawnMercenaryCodeNum[0]][i].GetComponent<Mercenary>().Init(
                            m_antSpawnTr.position, m_listSpawnMercenaryCodeNum.Count);
                        isFindPool = true;
                        break;
                    }
                }
                if (!isFindPool)
                {
                    GameObject mercenaryObj = Instantiate(GetMercenaryPrefab(m_listSpawnMercenaryCodeNum[0]));
                    mercenaryObj.GetComponent<Mercenary>().Init(m_antSpawnTr.position, m_listSpawnMercenaryCodeNum.Count);
                    m_dicMercenary[m_listSpawnMercenaryCodeNum[0]].Add(mercenaryObj);
                }

                // The highest ant code is given here, not a mercenary code.
                DictionaryManager.Instance.SetAntSkillExp(m_nBiggerAntCodeNum);
                // Removed after spawning, so the front entry is the unit just sent.
                m_listSpawnMercenaryCodeNum.RemoveAt(0);
                // m_trainerAI.SetGo runs after every unit sent.
                m_trainerAI.SetGo();
                yield return YieldInstructionCache.WaitForSeconds(m_fAntSpawnTime);
                continue;
            }
            #endregion

            // With an empty queue, the coroutine polls every 0.1 s and stays alive for the whole
            // session.
            if (m_listSpawnAntCodeNum.Count == 0)
            {
                yield return YieldInstructionCache.WaitForSeconds(0.1f);
                continue;
            }

            #region StandardSpawn
            // Reuses a dead ant of the same code before creating a new one. m_dicAnt has a key for
            // every ant-info row (built in Start).
            int nAntCount = m_dicAnt[m_listSpawnAntCodeNum[0]].Count;
            for (int i = 0; i < nAntCount; i++)
            {
                if (m_dicAnt[m_listSpawnAntCodeNum[0]][i].GetComponent<Ant>().m_isDie)
                {
                    m_dicAnt[m_listSpawnAntCodeNum[0]][i].GetComponent<Ant>().Init(m_antSpawnTr.position, m_listSpawnAntCodeNum.Count);
                    isFindPool = true;
                    break;
                }
            }

            if (!isFindPool)
            {
                GameObject newObj = Instantiate(GetAntPrefab(m_listSpawnAntCodeNum[0]), m_antSpawnTr.position, Quaternion.identity);
                newObj.GetComponent<Ant>().Init(m_antSpawnTr.position, m_listSpawnAntCodeNum.Count);
                m_dicAnt[m_listSpawnAntCodeNum[0]].Add(newObj);
            }

            // SetAntSkillExp is called with the code of each ant sent.
            DictionaryManager.Instance.SetAntSkillExp(m_listSpawnAntCodeNum[0]);
            // The queue is used from the front. AddSpawnAnt inserts at index 0, so a freshly added
            // ant goes next.
            m_listSpawnAntCodeNum.RemoveAt(0);
            m_trainerAI.SetGo();
            yield return YieldInstructionCache.WaitForSeconds(m_fAntSpawnTime);
            #endregion
        }
    }

    /// <summary>
    /// Normal wave: reads the stage stats once, spawns nSpawnNum enemies 0.6 s apart while watching
    /// the mode flags, then hands off to Co_CheckGameOver.
    /// </summary>
    IEnumerator Co_StartSpanwEnemy()
    {
        #region Set Data
        // Copied once, so changes to the counters during the wave do not alter it.
        int nStatusStage = m_nStatusStage;
        int nNumStage = m_nNumStage;
        int nCurrStage = (nStatusStage * 20) + (nNumStage + 1);

        // Every block reuses these 20 rows: stage 3 and stage 23 both read row 2.
        int nSpawnNum = int.Parse((m_jd_Enemy_Num["rows"][nNumStage]["Num"]["S"]).ToString());

        int nEnemyCodeNum = 0;
        // Picks one of the 9 Enemy_Status tables, one per 1000 stages. Stage 1000 uses table 0 and
        // stage 1001 uses table 1. Stages above 9000 would index past the array.
        int nStatusNum = (nCurrStage - 1) / 1000;
        // Row index repeats every 50 status steps within a table. Example: status stage 73 reads
        // row 23.
        double fHp = double.Parse(m_arr_jd_Enemy_Status[nStatusNum]["rows"][((nStatusStage) % 50)]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture);
        double fMinAtk = double.Parse(m_arr_jd_Enemy_Status[nStatusNum]["rows"][((nStatusStage) % 50)]["AtkMin"]["S"].ToString(), CultureInfo.InvariantCulture);
        double fMaxAtk = double.Parse(m_arr_jd_Enemy_Status[nStatusNum]["rows"][((nStatusStage) % 50)]["AtkMax"]["S"].ToString(), CultureInfo.InvariantCulture);
        bool isFindPool = false;
        // Enemy group changes every 300 stages, the same bands as the background, so enemies match
        // the scenery.
        int nRoundMob = (nCurrStage - 1) / 300;
        // Adds 0, 1 or 2 extra enemy kinds in a cycle of 5 status steps. Status 0–4 gives 0, 5–9
        // gives 1, 10–14 gives 2, then it repeats.
        int nNextMob = ((nStatusStage / 5) % 3);

        // The remaining count starts at the full wave size before any enemy appears.
        m_nStageEnemy = nSpawnNum;
        #endregion

        #region BG
        // Written through CalcMoneyToString here, while the normal fade writes the plain number.
        m_stageNumText.text =  OptionManager.Instance.CalcMoneyToString(nCurrStage);
        #endregion

        #region Normal Spawn
        // Mode flags are checked before every spawn. Any mode switch stops this wave, clears the
        // remaining-enemy count and hands control to that mode's fade coroutine.
        while (nSpawnNum > 0)
        {
            #region Check
            if (m_isBoss)
            {
                m_isBoss = false;
                m_nStageEnemy = 0;
                StartCoroutine(Co_StartFadeIn_Out_Boss());
                yield break;
            }

            if (m_isManyAmount)
            {
                m_isManyAmount = false;
                m_nStageEnemy = 0;
                StartCoroutine(Co_StartFadeIn_Out_ManyAmount());
                yield break;
            }

            if (m_isAntTunnel)
            {
                m_isAntTunnel = false;
                m_nStageEnemy = 0;
                StartCoroutine(Co_StartFadeIn_Out_AntTunnel());
                yield break;
            }

            if (m_isDOWDungeon)
            {
                m_isDOWDungeon = false;
                m_nStageEnemy = 0;
                StartCoroutine(Co_StartFadeIn_Out_DOFDungeon());
                yield break;
            }

            if (m_isMoveToStage)
            {
                m_isMoveToStage = false;
                m_nStageEnemy = 0;
                StartCoroutine(Co_StartFadeIn_Out());
                yield break;
            }

            // Cleared for each spawn.
            isFindPool = false;

            #region MobCode Calc
            // Random.Range with ints excludes the top value. Example: round 1 and extra 2 give
            // codes 6 to 11. After stage 2100 the codes are 36–41.
            if (nCurrStage <= 2100) nEnemyCodeNum = UnityEngine.Random.Range((nRoundMob * 6), (nRoundMob * 6) + 4 + nNextMob);
            else nEnemyCodeNum = UnityEngine.Random.Range(36, 42);
            #endregion

            // Reuses the first dead enemy of the code.
            for (int i = 0; i < m_dicEnemy[nEnemyCodeNum].Count; i++)
            {
                if (m_dicEnemy[nEnemyCodeNum][i].GetComponent<Enemy>().m_isDie)
                {
                    #region Mileage Mob
                    // The mileage flag is used by only one enemy. It is cleared before Init, so
                    // the next spawn is normal.
                    if (m_isMileageMob)
                    {
                        m_isMileageMob = false;
                        // The warning panel runs for 3 s.
                        m_giantMobWarningPanel.Start(3f);
                        m_dicEnemy[nEnemyCodeNum][i].GetComponent<Enemy>().Init(
                            nEnemyCodeNum,
                            fHp,
                            fMinAtk,
                            fMaxAtk,
                            m_enemySpawnTr.position,
                            nSpawnNum,
                            true);
                    }
                    #endregion
                    else
                    {
                        m_dicEnemy[nEnemyCodeNum][i].GetComponent<Enemy>().Init(
                            nEnemyCodeNum,
                            fHp,
                            fMinAtk,
                            fMaxAtk,
                            m_enemySpawnTr.position,
                            nSpawnNum, false);
                    }
                    isFindPool = true;
                    break;
                }
            }

            // No dead enemy of the code, so a new one is created and added to the pool.
            if (!isFindPool)
            {
                GameObject newObj = Instantiate(GetEnemyPrefab(nEnemyCodeNum), m_enemySpawnTr.position, Quaternion.identity);

                if (m_isMileageMob)
                {
                    m_isMileageMob = false;
                    m_giantMobWarningPanel.Start(3f);
                    newObj.GetComponent<Enemy>().Init(
                        nEnemyCodeNum,
                        fHp,
                        fMinAtk,
                        fMaxAtk,
                        m_enemySpawnTr.position,
                        nSpawnNum,
                        true);
                }
                else
                {
                    newObj.GetComponent<Enemy>().Init(
                        nEnemyCodeNum,
                        fHp,
                        fMinAtk,
                        fMaxAtk,
                        m_enemySpawnTr.position,
                        nSpawnNum, false);
                }

                m_dicEnemy[nEnemyCodeNum].Add(newObj);
            }


            #endregion
            // The count drops after the wait, so the last enemy still has one full interval before
            // the kill check starts.
            yield return YieldInstructionCache.WaitForSeconds(m_fEnemySpawnTime);
            nSpawnNum--;

        }

        // After the last spawn, Co_CheckGameOver waits for kills, death or a mode switch.
        StartCoroutine(Co_CheckGameOver());
        #endregion
    }


    /// <summary>
    /// Horde fight: stats and spawn data come from the horde row, and one enemy spawns per 0.3 s
    /// tick until nSpawnNum is used up. It ends on escape, on a full clear or on trainer death,
    /// then starts the normal fade.
    /// </summary>
    IEnumerator Co_StartSpanwManyAmount()
    {
        #region Set Data
        // Horde stages always use stage number 0 of their status step. The status table and row
        // come from the horde data row.
        int nStatusStage = int.Parse((BattleManager.Instance.m_jd_ManyAmount["rows"][m_nCurrManyAmountNum]["StatusStage"]["S"]).ToString());
        int nNumStage = 0;
        int nCurrStage = (nStatusStage * 20) + (nNumStage + 1);
        // Spawn count for this horde.
        int nSpawnNum = int.Parse((BattleManager.Instance.m_jd_ManyAmount["rows"][m_nCurrManyAmountNum]["SpawnMob"]["S"]).ToString());

        int nEnemyCodeNum = 0;
        int nStatusNum = int.Parse((BattleManager.Instance.m_jd_ManyAmount["rows"][m_nCurrManyAmountNum]["StatusNum"]["S"]).ToString());
        double fHp = double.Parse(m_arr_jd_Enemy_Status[nStatusNum]["rows"][(nStatusStage % 50)]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture);
        double fMinAtk = double.Parse(m_arr_jd_Enemy_Status[nStatusNum]["rows"][(nStatusStage % 50)]["AtkMin"]["S"].ToString(), CultureInfo.InvariantCulture);
        double fMaxAtk = double.Parse(m_arr_jd_Enemy_Status[nStatusNum]["rows"][(nStatusStage % 50)]["AtkMax"]["S"].ToString(), CultureInfo.InvariantCulture);
        bool isFindPool = false;

        // Enemy code range for this horde, both ends included.
        int nMinMobNum = int.Parse(BattleManager.Instance.m_jd_ManyAmount["rows"][m_nCurrManyAmountNum]["MinMobNum"]["S"].ToString());
        int nMaxMobNum = int.Parse(BattleManager.Instance.m_jd_ManyAmount["rows"][m_nCurrManyAmountNum]["MaxMobNum"]["S"].ToString());


        m_nStageEnemy = nSpawnNum;
        #endregion

        #region ManyAmount Spawn
        while (true)
        {
            #region Check
            // An escape counts as a failed horde.
            if (m_isEscapeManyAmount)
            {
                m_nStageEnemy = 0;

                m_isEscapeManyAmount = false;
                m_isManyAmount = false;
                m_isManyAmountSet = false;
                BattleManager.Instance.GameSet_ManyAmount(false, m_nCurrManyAmountNum);
                break;
            }

            // Cleared when every spawned enemy is dead. nSpawnNum can already be 0 while enemies
            // remain.
            if (m_nStageEnemy <= 0)
            {
                #region Stage Bigger
                int nBiggerManyAmountNum = CustomUtile.ES2_Load<int>("BiggerManyAmountNum", 0);
                // Only the first clear of the highest horde raises the stored record and opens the
                // next horde. Replays do not.
                if (m_nCurrManyAmountNum + 1 > nBiggerManyAmountNum)
                {
                    nBiggerManyAmountNum++;
                    ES2.Save(nBiggerManyAmountNum, "BiggerManyAmountNum");
                    BattleManager.Instance.OpenManyAmount(m_nCurrManyAmountNum);
                }
                #endregion

                QuestManager.Instance.Check_General_ManyAmount();
                QuestManager.Instance.Check_Repeat_Quest(8, 1);

                // The reset runs before the win is reported.
                BattleManager.Instance.ResetManyAmount(m_nCurrManyAmountNum);
                BattleManager.Instance.GameSet_ManyAmount(true, m_nCurrManyAmountNum);
                EffectManager.Instance.PlayConfettiParticle();
                break;
            }

            if (m_trainerAI.m_isDie)
            {
                OptionManager.Instance.StartVibe();
                BattleManager.Instance.SetAlarm(1, 0);
                BattleManager.Instance.GameSet_ManyAmount(false, m_nCurrManyAmountNum);
                Debug.Log("Trainer Die");
                break;
            }

            // Spawning stops at 0, but the loop keeps checking the end conditions.
            if (nSpawnNum > 0)
            {
                isFindPool = false;

                #region MobCode Calc
                // Random.Range with ints excludes the top value, so + 1 makes MaxMobNum inclusive.
                nEnemyCodeNum = UnityEngine.Random.Range(nMinMobNum, nMaxMobNum + 1);
                #endregion

                for (int i = 0; i < m_dicEnemy[nEnemyCodeNum].Count; i++)
                {
                    if (m_dicEnemy[nEnemyCodeNum][i].GetComponent<Enemy>().m_isDie)
                    {
                        m_dicEnemy[nEnemyCodeNum][i].GetComponent<Enemy>().Init(
                            nEnemyCodeNum,
                            fHp,
                            fMinAtk,
                            fMaxAtk,
                            m_enemySpawnTr.position,
                            nSpawnNum, false);
                        isFindPool = true;
                        break;
                    }
                }

                if (!isFindPool)
                {
                    GameObject newObj = Instantiate(GetEnemyPrefab(nEnemyCodeNum), m_enemySpawnTr.position, Quaternion.identity);

                    newObj.GetComponent<Enemy>().Init(
                        nEnemyCodeNum,
                        fHp,
                        fMinAtk,
                        fMaxAtk,
                        m_enemySpawnTr.position,
                        nSpawnNum, false);
                    m_dicEnemy[nEnemyCodeNum].Add(newObj);
                }
                nSpawnNum--;
            }
            
            #endregion

            // Both spawning and result checks tick every 0.3 s.
            yield return YieldInstructionCache.WaitForSeconds(0.3f);
        }

        // Every exit returns through the normal fade.
        StartCoroutine(Co_StartFadeIn_Out());
        #endregion
    }

    #endregion

    /// <summary>
    /// Tunnel floor: spawns each enemy kind in list order, one per 0.6 s. It ends on escape, on the
    /// queen's death on queen floors or a full clear on other floors, or on trainer death. The
    /// queen and the survivors are released before the normal fade.
    /// </summary>
    IEnumerator Co_StartSpawnAntTunnel()
    {
        #region Set Data
        // Stats stay the same for the whole floor.
        double fHp = double.Parse(m_arr_jd_Enemy_Status[m_nAntTunnelStatusNum]["rows"][(m_nAntTunnelStatusStage % 50)]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture);
        double fMinAtk = double.Parse(m_arr_jd_Enemy_Status[m_nAntTunnelStatusNum]["rows"][(m_nAntTunnelStatusStage % 50)]["AtkMin"]["S"].ToString(), CultureInfo.InvariantCulture);
        double fMaxAtk = double.Parse(m_arr_jd_Enemy_Status[m_nAntTunnelStatusNum]["rows"][(m_nAntTunnelStatusStage % 50)]["AtkMax"]["S"].ToString(), CultureInfo.InvariantCulture);

        bool isFindPool = false;

        int nSpawnNum = 0;
        // Total enemies is the sum of the per-kind counts for this floor.
        for (int i = 0, j = m_listAntTunnelMobCount.Count; i < j; i++)
            nSpawnNum += m_listAntTunnelMobCount[i];
        m_nStageEnemy = nSpawnNum;

        // Position in the kind lists.
        int nSpawnlistIndex = 0;
        int nEnemyCodeNum = 0;
        // 0 is the base variant.
        int nMutantCode = 0;

        #endregion

        #region AntTunnel Spawn
        while (true)
        {
            #region Check
            if (m_isEscapeAntTunnel)
            {
                m_nStageEnemy = 0;

                m_isEscapeAntTunnel = false;
                m_isAntTunnel = false;
                m_isAntTunnelSet = false;
                BattleManager.Instance.GameSet_AntTunnel(false);
                break;
            }

            // With the queen present, the floor ends only when the queen dies, whatever the
            // remaining count.
            if (m_isSpawnAntQueen)
            {
                if (BattleManager.Instance.m_antQueen.m_isDie)
                {
                    BattleManager.Instance.GameSet_AntTunnel(true);
                    EffectManager.Instance.PlayConfettiParticle();
                    break;
                }
            }
            else if (m_nStageEnemy <= 0)
            {
                BattleManager.Instance.GameSet_AntTunnel(true);
                EffectManager.Instance.PlayConfettiParticle();
                break;
            }


            if (m_trainerAI.m_isDie)
            {
                OptionManager.Instance.StartVibe();
                BattleManager.Instance.GameSet_AntTunnel(false);
                break;
            }
            #endregion

            if (nSpawnNum > 0)
            {
                isFindPool = false;
                #region Set EnemyAnt

                // Every fifth floor spawns mutated enemies with a random variant 1–7. Other floors
                // use 0, the base variant.
                if (m_nCurrAntTunnelFloor % 5 == 0)
                {
                    nMutantCode = UnityEngine.Random.Range(1, 8);       // 0:기본 , 1~7:변이
                }
                else nMutantCode = 0;

                // When a kind runs out, the list moves to the next kind, one step per tick. After
                // the last kind, the coroutine only waits for the end checks.
                if (m_listAntTunnelMobCount[nSpawnlistIndex] <= 0)
                {
                    nSpawnlistIndex++;
                    if(nSpawnlistIndex >= m_listAntTunnelMobCode.Count)     // 개미 소환 끝났을 때
                    {
                        yield return YieldInstructionCache.WaitForSeconds(0.3f);
                        continue;
                    }
                }
                // Code of the current kind.
                nEnemyCodeNum = m_listAntTunnelMobCode[nSpawnlistIndex];
                int nCount = m_dicEnemyAnt[nEnemyCodeNum].Count;
                for (int i = 0; i < nCount; i++)
                {
                    if (m_dicEnemyAnt[nEnemyCodeNum][i].GetComponent<EnemyAnt>().m_isDie)
                    {
                        m_dicEnemyAnt[nEnemyCodeNum][i].GetComponent<EnemyAnt>().Init(
                            m_enemySpawnTr.position,
                            nSpawnNum,
                            fHp,
                            fMinAtk,
                            fMaxAtk,
                            nMutantCode);
                        isFindPool = true; break;
                    }
                }

                if (!isFindPool)
                {
                    GameObject newObj = Instantiate(GetEnemyAntPrefab(nEnemyCodeNum));
                    newObj.GetComponent<EnemyAnt>().Init(
                        m_enemySpawnTr.position,
                        nSpawnNum,
                        fHp,
                        fMinAtk,
                        fMaxAtk,
                        nMutantCode);
                    m_dicEnemyAnt[nEnemyCodeNum].Add(newObj);
                }                
                // One fewer of this kind and of the total.
                m_listAntTunnelMobCount[nSpawnlistIndex]--;
                nSpawnNum--;
                // 0.6 s between tunnel spawns.
                yield return YieldInstructionCache.WaitForSeconds(0.6f);
                #endregion
                continue;
            }
            // After the last spawn, the end checks run every physics step.
            yield return YieldInstructionCache.WaitForFixedUpdate;
        }

        // The queen is released before the survivors are cleared, on win, loss or escape.
        if (m_isSpawnAntQueen)
        {
            BattleManager.Instance.ReleaseAntQueen();
        }

        // This relies on m_dicEnemyAnt having contiguous keys 0..Count-1, as built in Start.
        int nDicCount = m_dicEnemyAnt.Count;
        int nListCount = 0;
        // Any enemy ant still alive is killed.
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicEnemyAnt[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicEnemyAnt[i][j].GetComponent<EnemyAnt>().m_isDie)
                    m_dicEnemyAnt[i][j].GetComponent<EnemyAnt>().SetDie();
            }
        }

        StartCoroutine(Co_StartFadeIn_Out());

        #endregion
    }

    /// <summary>
    /// One dungeon round: stats and mob count come from the level row and the round number, and
    /// enemies spawn 0.3 s apart. Clearing a round starts the next one through the dungeon fade.
    /// Escape, trainer death or the queen's death end the run and go to the normal fade.
    /// </summary>
    IEnumerator Co_StartSpawnDOWDungeon()
    {
        #region Set Data
        // Level starts at 1, hence level - 1.
        int nStatusNum = int.Parse((m_jd_DOWDungeon["rows"][m_nCurrDOWDungeonLevel - 1]["StatusNum"]["S"]).ToString());
        int nStatusStage = int.Parse((m_jd_DOWDungeon["rows"][m_nCurrDOWDungeonLevel - 1]["StatusStage"]["S"]).ToString());

        // Each round moves one row further down the status table from the level's base row.
        // Example: base status stage 60 in round 2 reads row 10 + 2 = 12.
        double fHp = double.Parse(m_arr_jd_Enemy_Status[nStatusNum]["rows"][(nStatusStage % 50) + m_nDOWDungeonRoundCount]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture);
        double fMinAtk = double.Parse(m_arr_jd_Enemy_Status[nStatusNum]["rows"][(nStatusStage % 50) + m_nDOWDungeonRoundCount]["AtkMin"]["S"].ToString(), CultureInfo.InvariantCulture);
        double fMaxAtk = double.Parse(m_arr_jd_Enemy_Status[nStatusNum]["rows"][(nStatusStage % 50) + m_nDOWDungeonRoundCount]["AtkMax"]["S"].ToString(), CultureInfo.InvariantCulture);

        bool isFindPool = false;

        // Column names are 1-based. Round counter 0 reads Round_1_MobNum.
        int nSpawnNum = int.Parse((m_jd_DOWDungeon["rows"][m_nCurrDOWDungeonLevel - 1][string.Format("Round_{0}_MobNum", m_nDOWDungeonRoundCount + 1)]["S"]).ToString());

        m_nStageEnemy = nSpawnNum;

        int nCount = 0;
        int nListCount = 0;

        // Enemy-ant code range, both ends included.
        int nMinEnemyAntCode = int.Parse((m_jd_DOWDungeon["rows"][m_nCurrDOWDungeonLevel - 1]["Min_AntCode"]["S"]).ToString());
        int nMaxEnemyAntCode = int.Parse((m_jd_DOWDungeon["rows"][m_nCurrDOWDungeonLevel - 1]["Max_AntCode"]["S"]).ToString());
        int nEnemyCodeNum = 0;
        int nMutantNum = 0;

        #endregion

        #region DOWDungeon Spawn
        while (true)
        {
            #region Check
            if (m_isEscapeDOWDungeon)
            {
                m_nStageEnemy = 0;

                m_isEscapeDOWDungeon = false;
                m_isDOWDungeon = false;
                m_isDOWDungeonSet = false;
                BattleManager.Instance.GameSet_DOWDungeon(false);
                break;
            }

            // Once the queen is in, the dungeon ends only on her death.
            if (m_isSpawnAntQueen)
            {
                if (BattleManager.Instance.m_antQueen.m_isDie)
                {
                    // The count is forced to 0 when the queen dies.
                    m_nStageEnemy = 0;
                    BattleManager.Instance.GameSet_DOWDungeon(true);
                    EffectManager.Instance.PlayConfettiParticle();
                    break;
                }
            }
            else  if (m_nStageEnemy <= 0)
            {
                // Clearing a round moves to the next one through a fresh fade. The survivors are
                // carried over there.
                m_nDOWDungeonRoundCount++;

                // The round label is updated before the next round's fade.
                BattleManager.Instance.SetDOWStageNameText((int)m_nDOWDungeonRoundCount);
                // yield break skips the cleanup below, which runs only when the whole run ends.
                StartCoroutine(Co_StartFadeIn_Out_DOFDungeon());
                yield break;
            }


            if (m_trainerAI.m_isDie)
            {
                OptionManager.Instance.StartVibe();
                BattleManager.Instance.GameSet_DOWDungeon(false);
                break;
            }
            #endregion

            if (nSpawnNum > 0)
            {
                isFindPool = false;

                #region Set EnemyAnt
                // + 1 makes Max_AntCode inclusive.
                nEnemyCodeNum = UnityEngine.Random.Range(nMinEnemyAntCode, nMaxEnemyAntCode + 1);

                nCount = m_dicEnemyAnt[nEnemyCodeNum].Count;
                for (int i = 0; i < nCount; i++)
                {
                    if (m_dicEnemyAnt[nEnemyCodeNum][i].GetComponent<EnemyAnt>().m_isDie)
                    {
                        if(m_isSpawnAntQueen)
                        {
                            // Enemies in the queen round are always mutated (1–7). Earlier rounds
                            // use the base variant 0.
                            nMutantNum = UnityEngine.Random.Range(1, 8);       // 0:기본 , 1~7:변이
                            m_dicEnemyAnt[nEnemyCodeNum][i].GetComponent<EnemyAnt>().Init(
                            m_enemySpawnTr.position,
                            nSpawnNum,
                            fHp,
                            fMinAtk,
                            fMaxAtk,
                            nMutantNum);

                        }
                        else
                        {
                            m_dicEnemyAnt[nEnemyCodeNum][i].GetComponent<EnemyAnt>().Init(
                            m_enemySpawnTr.position,
                            nSpawnNum,
                            fHp,
                            fMinAtk,
                            fMaxAtk,
                            0);

                        }
                        isFindPool = true; break;
                    }
                }

                if (!isFindPool)
                {
                    GameObject newObj = Instantiate(GetEnemyAntPrefab(nEnemyCodeNum));

                    if (m_isSpawnAntQueen)
                    {
                        nMutantNum = UnityEngine.Random.Range(1, 8);       // 0:기본 , 1~7:변이
                        newObj.GetComponent<EnemyAnt>().Init(
                        m_enemySpawnTr.position,
                        nSpawnNum,
                        fHp,
                        fMinAtk,
                        fMaxAtk,
                        nMutantNum);
                    }
                    else
                    {
                        newObj.GetComponent<EnemyAnt>().Init(
                        m_enemySpawnTr.position,
                        nSpawnNum,
                        fHp,
                        fMinAtk,
                        fMaxAtk,
                        0);
                    }
                    m_dicEnemyAnt[nEnemyCodeNum].Add(newObj);
                }
                #endregion
                nSpawnNum--;
                // 0.3 s between dungeon spawns.
                yield return YieldInstructionCache.WaitForSeconds(0.3f);
                continue;
            }                
            // After the last spawn, the end checks run every physics step.
            yield return YieldInstructionCache.WaitForFixedUpdate;
        }

        if (m_isSpawnAntQueen)
        {
            BattleManager.Instance.ReleaseAntQueen();
        }

        // The counters are reused for the cleanup pass.
        nCount = m_dicEnemyAnt.Count;
        nListCount = 0;
        for (int i = 0; i < nCount; i++)
        {
            nListCount = m_dicEnemyAnt[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicEnemyAnt[i][j].GetComponent<EnemyAnt>().m_isDie)
                    m_dicEnemyAnt[i][j].GetComponent<EnemyAnt>().SetDie();
            }
        }

        StartCoroutine(Co_StartFadeIn_Out());
            #endregion
    }

    /// <summary>
    /// Runs after a normal wave's last spawn. It polls every 0.1 s for a mode switch, a cleared
    /// wave or a trainer death, then runs the normal fade unless a mode fade has taken over.
    /// </summary>
    IEnumerator Co_CheckGameOver()
    {
        while (true)
        {
            #region Check
            // A restart request leaves the stage counters unchanged.
            if (m_isMoveToStage)
            {
                m_isMoveToStage = false;
                m_nStageEnemy = 0;
                break;
            }

            if (m_isBoss)
            {
                m_isBoss = false;
                m_nStageEnemy = 0;
                StartCoroutine(Co_StartFadeIn_Out_Boss());
                yield break;
            }

            if (m_isManyAmount)
            {
                m_isManyAmount = false;
                m_nStageEnemy = 0;
                StartCoroutine(Co_StartFadeIn_Out_ManyAmount());
                yield break;
            }

            if (m_isAntTunnel)
            {
                m_isAntTunnel = false;
                m_nStageEnemy = 0;
                StartCoroutine(Co_StartFadeIn_Out_AntTunnel());
                yield break;
            }

            if (m_isDOWDungeon)
            {
                m_isDOWDungeon = false;
                m_nStageEnemy = 0;
                StartCoroutine(Co_StartFadeIn_Out_DOFDungeon());
                yield break;
            }

            // m_nStageEnemy is lowered elsewhere as enemies die. At zero the stage is cleared.
            if (m_nStageEnemy <= 0)
            {
                // A cleared wave moves on to the next stage.
                m_nNumStage++;

                // Every 20 cleared stages, the status step goes up and the game saves. Example:
                // num 19 → 20 wraps to 0 and status 3 → 4.
                if (m_nNumStage >= 20)
                {
                    m_nNumStage = 0;
                    m_nStatusStage++;

                    // Save
                    Save();
                }

                #region Stage Bigger
                // Reports the new position to StageManager.
                StageManager.Instance.CheckStage(m_nStatusStage, m_nNumStage);
                #endregion

                QuestManager.Instance.Check_General_Stage();

                break;
            }

            if (m_trainerAI.m_isDie)
            {
                // On trainer death only the stage within the current status step resets. The
                // status step is kept.
                m_nNumStage = 0;
                // Trainer death also vibrates the device.
                OptionManager.Instance.StartVibe();
                break;
            }
            #endregion

            yield return YieldInstructionCache.WaitForSeconds(0.1f);
        }

        // Every exit path that breaks out of the loop goes through the shared fade, which rebuilds
        // the normal stage.
        StartCoroutine(Co_StartFadeIn_Out());
    }

    /// <summary>
    /// Checks the boss fight every 0.1 s. Escape or trainer death reports a loss and the boss's
    /// death a win, then the normal fade runs.
    /// </summary>
    IEnumerator Co_CheckGameOver_Boss()
    {
        while (true)
        {
            #region Check
            if (m_isEscapeBoss)
            {
                // The boss is stopped before the escape is reported.
                m_currBoss.m_Boss.SetStop();
                m_isEscapeBoss = false;
                BattleManager.Instance.GameSet_Boss(false, m_nCurrBossCodeNum);
                break;
            }

            if (m_currBoss.m_Boss.m_isDie)
            {
                #region Stage Bigger
                int nBiggerBossCodeNum = CustomUtile.ES2_Load<int>("BiggerBossCodeNum", 0);
                // Example: record 3 and boss code 3 give 4 > 3, so the record becomes 4 and
                // OpenBoss(3) runs. A replay of boss 1 changes nothing.
                if (m_nCurrBossCodeNum + 1 > nBiggerBossCodeNum)
                {
                    nBiggerBossCodeNum++;
                    ES2.Save(nBiggerBossCodeNum, "BiggerBossCodeNum");
                    BattleManager.Instance.OpenBoss(m_nCurrBossCodeNum);
                }
                #endregion

                QuestManager.Instance.Check_General_Boss();
                QuestManager.Instance.Check_Repeat_Quest(4, 1);

                BattleManager.Instance.ResetBoss(m_nCurrBossCodeNum);
                BattleManager.Instance.GameSet_Boss(true, m_nCurrBossCodeNum);
                EffectManager.Instance.PlayConfettiParticle();
                break;
            }

            if (m_trainerAI.m_isDie)
            {
                OptionManager.Instance.StartVibe();
                BattleManager.Instance.SetAlarm(0, 0);
                BattleManager.Instance.GameSet_Boss(false, m_nCurrBossCodeNum);
                // The boss is stopped after the loss is reported.
                m_currBoss.m_Boss.SetStop();
                break;
            }
            #endregion

            yield return YieldInstructionCache.WaitForSeconds(0.1f);
        }

        // Cleared so later fades do not stop a boss from a finished fight.
        m_currBoss = null;
        StartCoroutine(Co_StartFadeIn_Out());
    }

    /// <summary>
    /// Normal fade: darkens the screen, returns every unit and effect to its pool, clears the
    /// queues, resets the trainer, sets the background and stage label, brightens again and
    /// rebuilds the normal stage. A mode or restart request seen during either half starts that
    /// fade instead.
    /// </summary>
    IEnumerator Co_StartFadeIn_Out()
    {
        // The fade adds 0.08 alpha about every 0.01 s. Thirteen steps (1.04) reach full black,
        // which is then clamped to 1.
        m_fFadeInOutAlpha = 0f;

        while (true)
        {
            // A mode requested during fade-out takes over immediately. The normal stage is not
            // rebuilt.
            if (m_isBoss)
            {
                m_isBoss = false;
                StartCoroutine(Co_StartFadeIn_Out_Boss());
                yield break;
            }
            if (m_isManyAmount)
            {
                m_isManyAmount = false;
                StartCoroutine(Co_StartFadeIn_Out_ManyAmount());
                yield break;
            }
            if (m_isAntTunnel)
            {
                m_isAntTunnel = false;
                m_nStageEnemy = 0;
                StartCoroutine(Co_StartFadeIn_Out_AntTunnel());
                yield break;
            }
            if (m_isDOWDungeon)
            {
                m_isDOWDungeon = false;
                m_nStageEnemy = 0;
                StartCoroutine(Co_StartFadeIn_Out_DOFDungeon());
                yield break;
            }
            // A restart request begins a new fade from alpha 0.
            if (m_isMoveToStage)
            {
                m_isMoveToStage = false;
                StartCoroutine(Co_StartFadeIn_Out());
                yield break;
            }
            if (m_fFadeInOutAlpha >= 1)
            {
                m_fFadeInOutAlpha = 1;
                m_fadeInOutColor.a = m_fFadeInOutAlpha;
                m_blackAlphaPanel.color = m_fadeInOutColor;
                break;
            }

            m_fFadeInOutAlpha += 0.08f;
            m_fadeInOutColor.a = m_fFadeInOutAlpha;
            m_blackAlphaPanel.color = m_fadeInOutColor;

            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }

        // A short hold on full black before cleanup.
        yield return YieldInstructionCache.WaitForSeconds(0.1f);

        // While the screen is black, every live unit, soul, damage text and pet missile goes back
        // to its pool, so the next stage starts empty.
        EffectManager.Instance.ResetEffect();
        // Hiding the tunnel and dungeon backgrounds restores the stage view after those modes.
        m_antTunnelBG.SetActive(false);
        m_DOWBG.SetActive(false);
        int nDicCount = m_dicEnemy.Count;
        int nListCount = 0;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicEnemy[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicEnemy[i][j].GetComponent<Enemy>().m_isDie)
                    m_dicEnemy[i][j].GetComponent<Enemy>().SetDie();
            }
        }

        nDicCount = m_dicAnt.Count;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicAnt[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicAnt[i][j].GetComponent<Ant>().m_isDie)
                    m_dicAnt[i][j].GetComponent<Ant>().SetDie();
            }
        }

        nDicCount = m_dicMercenary.Count;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicMercenary[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicMercenary[i][j].GetComponent<Mercenary>().m_isDie)
                    m_dicMercenary[i][j].GetComponent<Mercenary>().SetDie();
            }
        }

        #region Set Soul
        // Active souls and damage texts are hidden and marked pooled.
        nListCount = m_listEnemySoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listEnemySoul[i].m_isPool)
            {
                m_listEnemySoul[i].m_isPool = true;
                m_listEnemySoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listAntSoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listAntSoul[i].m_isPool)
            {
                m_listAntSoul[i].m_isPool = true;
                m_listAntSoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listResurrectionSoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listResurrectionSoul[i].m_isPool)
            {
                m_listResurrectionSoul[i].m_isPool = true;
                m_listResurrectionSoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listDamage.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listDamage[i].m_isPool)
            {
                m_listDamage[i].m_isPool = true;
                m_listDamage[i].gameObject.SetActive(false);
            }
        }
        #endregion

        #region Set Pet
        PetManager.Instance.ReleasePetMissile();
        #endregion

        // Both queues are emptied. SetStage_Normal refills them after the fade-in.
        m_listSpawnAntCodeNum.Clear();
        m_listSpawnMercenaryCodeNum.Clear();
        System.GC.Collect();

        m_trainerAI.ResetStatus();

        // The stage label is recomputed after Co_CheckGameOver may have moved the counters.
        int nCurrStage = (m_nStatusStage * 20) + (m_nNumStage + 1);

        #region BG
        SetBackGround(m_nStatusStage, m_nNumStage);
        // Stage label as a plain number.
        m_stageNumText.text = nCurrStage.ToString();
        #endregion
        // 0.5 s on black before the fade-in.
        yield return YieldInstructionCache.WaitForSeconds(0.5f);
        // The fade-in polls the same requests, so a mode chosen now skips the normal rebuild.
        while (true)
        {
            if (m_isBoss)
            {
                m_isBoss = false;
                StartCoroutine(Co_StartFadeIn_Out_Boss());
                yield break;
            }
            if (m_isManyAmount)
            {
                m_isManyAmount = false;
                StartCoroutine(Co_StartFadeIn_Out_ManyAmount());
                yield break;
            }
            if (m_isAntTunnel)
            {
                m_isAntTunnel = false;
                m_nStageEnemy = 0;
                StartCoroutine(Co_StartFadeIn_Out_AntTunnel());
                yield break;
            }
            if (m_isDOWDungeon)
            {
                m_isDOWDungeon = false;
                m_nStageEnemy = 0;
                StartCoroutine(Co_StartFadeIn_Out_DOFDungeon());
                yield break;
            }
            if (m_isMoveToStage)
            {
                m_isMoveToStage = false;
                StartCoroutine(Co_StartFadeIn_Out());
                yield break;
            }
            // Example: 1 minus 13 steps of 0.08 is below 0, so it is clamped to 0.
            if (m_fFadeInOutAlpha <= 0)
            {
                m_fFadeInOutAlpha = 0;
                m_fadeInOutColor.a = m_fFadeInOutAlpha;
                m_blackAlphaPanel.color = m_fadeInOutColor;
                break;
            }

            m_fFadeInOutAlpha -= 0.08f;
            m_fadeInOutColor.a = m_fFadeInOutAlpha;
            m_blackAlphaPanel.color = m_fadeInOutColor;

            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }

        // The normal stage is rebuilt only after the fade-in ends and no mode was requested.
        SetStage_Normal();
    }


    /// <summary>
    /// Boss fade: darkens, clears the field like the normal fade, shows the boss background, places
    /// the boss and its HP bar, brightens, then starts minions, queues units and starts
    /// Co_CheckGameOver_Boss. An escape in either half aborts to the normal fade.
    /// </summary>
    IEnumerator Co_StartFadeIn_Out_Boss()
    {
        m_fFadeInOutAlpha = 0f;

        while (true)
        {
            if (m_isEscapeBoss)
            {
                // During the fade-out the boss may not be assigned yet, so it is stopped only if
                // present.
                if (m_currBoss != null)
                    m_currBoss.m_Boss.SetStop();
                m_isEscapeBoss = false;
                m_isBoss = false;
                m_isBossSet = false;
                m_currBoss = null;
                // An escape before the fight is reported as a failed boss.
                BattleManager.Instance.GameSet_Boss(false, m_nCurrBossCodeNum);

                StartCoroutine(Co_StartFadeIn_Out());
                yield break;
            }

            if (m_fFadeInOutAlpha >= 1)
            {
                m_fFadeInOutAlpha = 1;
                m_fadeInOutColor.a = m_fFadeInOutAlpha;
                m_blackAlphaPanel.color = m_fadeInOutColor;
                break;
            }

            m_fFadeInOutAlpha += 0.08f;
            m_fadeInOutColor.a = m_fFadeInOutAlpha;
            m_blackAlphaPanel.color = m_fadeInOutColor;

            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }

        yield return YieldInstructionCache.WaitForSeconds(0.1f);

        EffectManager.Instance.ResetEffect();
        // Same pooled cleanup as the normal fade, but the tunnel and dungeon backgrounds are left
        // as they are.
        int nDicCount = m_dicEnemy.Count;
        int nListCount = 0;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicEnemy[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicEnemy[i][j].GetComponent<Enemy>().m_isDie)
                    m_dicEnemy[i][j].GetComponent<Enemy>().SetDie();
            }
        }

        nDicCount = m_dicAnt.Count;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicAnt[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicAnt[i][j].GetComponent<Ant>().m_isDie)
                    m_dicAnt[i][j].GetComponent<Ant>().SetDie();
            }
        }

        nDicCount = m_dicMercenary.Count;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicMercenary[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicMercenary[i][j].GetComponent<Mercenary>().m_isDie)
                    m_dicMercenary[i][j].GetComponent<Mercenary>().SetDie();
            }
        }

        #region Set Soul
        nListCount = m_listEnemySoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listEnemySoul[i].m_isPool)
            {
                m_listEnemySoul[i].m_isPool = true;
                m_listEnemySoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listAntSoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listAntSoul[i].m_isPool)
            {
                m_listAntSoul[i].m_isPool = true;
                m_listAntSoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listResurrectionSoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listResurrectionSoul[i].m_isPool)
            {
                m_listResurrectionSoul[i].m_isPool = true;
                m_listResurrectionSoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listDamage.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listDamage[i].m_isPool)
            {
                m_listDamage[i].m_isPool = true;
                m_listDamage[i].gameObject.SetActive(false);
            }
        }
        #endregion

        #region Set Pet
        PetManager.Instance.ReleasePetMissile();
        #endregion

        // Queues are cleared here and refilled after the fade-in.
        m_listSpawnAntCodeNum.Clear();
        m_listSpawnMercenaryCodeNum.Clear();
        m_trainerAI.ResetStatus();

        yield return YieldInstructionCache.WaitForSeconds(0.5f);


        #region BG
        // The boss room uses its own background index. m_nCurrBG is updated so that SetBackGround
        // swaps back afterwards.
        if (m_nCurrBG != m_nBossBGNum)
        {
            for (int i = 0; i < m_arrBackground.Length; i++)
                m_arrBackground[i].SetActive(false);
            m_arrBackground[m_nBossBGNum].SetActive(true);
            m_nCurrBG = m_nBossBGNum;
            OptionManager.Instance.PlayBGM(m_arrBgmAudioClip[m_nCurrBG]);
        }
        #endregion

        #region Set Boss
        // The boss is placed while the screen is black. Its minion spawning starts only after the
        // fade-in.
        SetStage_Boss();
        #endregion

        #region HpBar
        // Boss HP display is enabled before the fade-in.
        BattleManager.Instance.EnableBossHp();
        #endregion

        #region Set FadeIn
        while (true)
        {
            if (m_isEscapeBoss)
            {
                if (m_currBoss != null)
                    m_currBoss.m_Boss.SetStop();
                m_isEscapeBoss = false;
                m_isBoss = false;
                m_isBossSet = false;
                m_currBoss = null;
                BattleManager.Instance.GameSet_Boss(false, m_nCurrBossCodeNum);

                StartCoroutine(Co_StartFadeIn_Out());
                yield break;
            }

            if (m_fFadeInOutAlpha <= 0)
            {
                m_fFadeInOutAlpha = 0;
                m_fadeInOutColor.a = m_fFadeInOutAlpha;
                m_blackAlphaPanel.color = m_fadeInOutColor;
                break;
            }

            m_fFadeInOutAlpha -= 0.08f;
            m_fadeInOutColor.a = m_fFadeInOutAlpha;
            m_blackAlphaPanel.color = m_fadeInOutColor;

            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }
        #endregion

        #region Start Boss Mob Spawn
        // Minions start only once the screen is clear.
        m_currBoss.m_Boss.StartMobSpawn();
        #endregion

        #region Set Mercenary
        SetSpawnMercenary();
        #endregion

        #region Set Ant
        SetSpawnAnt();
        #endregion

        // Result checks begin after units are queued.
        StartCoroutine(Co_CheckGameOver_Boss());
    }

    /// <summary>
    /// Horde fade: same shape as the boss fade, with the horde background and the remaining-enemy
    /// text, then it starts Co_StartSpanwManyAmount.
    /// </summary>
    IEnumerator Co_StartFadeIn_Out_ManyAmount()
    {
        m_fFadeInOutAlpha = 0f;

        while (true)
        {
            if (m_isEscapeManyAmount)
            {
                m_isEscapeManyAmount = false;
                m_isManyAmount = false;
                m_isManyAmountSet = false;
                BattleManager.Instance.GameSet_ManyAmount(false, m_nCurrManyAmountNum);

                StartCoroutine(Co_StartFadeIn_Out());
                yield break;
            }

            if (m_fFadeInOutAlpha >= 1)
            {
                m_fFadeInOutAlpha = 1;
                m_fadeInOutColor.a = m_fFadeInOutAlpha;
                m_blackAlphaPanel.color = m_fadeInOutColor;
                break;
            }

            m_fFadeInOutAlpha += 0.08f;
            m_fadeInOutColor.a = m_fFadeInOutAlpha;
            m_blackAlphaPanel.color = m_fadeInOutColor;

            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }

        yield return YieldInstructionCache.WaitForSeconds(0.1f);

        EffectManager.Instance.ResetEffect();
        int nDicCount = m_dicEnemy.Count;
        int nListCount = 0;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicEnemy[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicEnemy[i][j].GetComponent<Enemy>().m_isDie)
                    m_dicEnemy[i][j].GetComponent<Enemy>().SetDie();
            }
        }

        nDicCount = m_dicAnt.Count;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicAnt[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicAnt[i][j].GetComponent<Ant>().m_isDie)
                    m_dicAnt[i][j].GetComponent<Ant>().SetDie();
            }
        }

        nDicCount = m_dicMercenary.Count;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicMercenary[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicMercenary[i][j].GetComponent<Mercenary>().m_isDie)
                    m_dicMercenary[i][j].GetComponent<Mercenary>().SetDie();
            }
        }

        #region Set Soul
        nListCount = m_listEnemySoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listEnemySoul[i].m_isPool)
            {
                m_listEnemySoul[i].m_isPool = true;
                m_listEnemySoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listAntSoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listAntSoul[i].m_isPool)
            {
                m_listAntSoul[i].m_isPool = true;
                m_listAntSoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listResurrectionSoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listResurrectionSoul[i].m_isPool)
            {
                m_listResurrectionSoul[i].m_isPool = true;
                m_listResurrectionSoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listDamage.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listDamage[i].m_isPool)
            {
                m_listDamage[i].m_isPool = true;
                m_listDamage[i].gameObject.SetActive(false);
            }
        }
        #endregion

        #region Set Pet
        PetManager.Instance.ReleasePetMissile();
        #endregion

        m_listSpawnAntCodeNum.Clear();
        m_listSpawnMercenaryCodeNum.Clear();
        m_trainerAI.ResetStatus();

        yield return YieldInstructionCache.WaitForSeconds(0.5f);


        #region BG
        // Same background handling as the boss room, using the horde's background index.
        if (m_nCurrBG != m_nManyAmountBGNum)
        {
            for (int i = 0; i < m_arrBackground.Length; i++)
                m_arrBackground[i].SetActive(false);
            m_arrBackground[m_nManyAmountBGNum].SetActive(true);
            m_nCurrBG = m_nManyAmountBGNum;
            OptionManager.Instance.PlayBGM(m_arrBgmAudioClip[m_nCurrBG]);
        }
        #endregion

        #region HpBar
        // Remaining-enemy text is shown before the fade-in.
        BattleManager.Instance.EnableManyAmountRemainEnemyText();
        #endregion

        #region Set FadeIn
        while (true)
        {
            if (m_isEscapeManyAmount)
            {
                m_isEscapeManyAmount = false;
                m_isManyAmount = false;
                m_isManyAmountSet = false;
                BattleManager.Instance.GameSet_ManyAmount(false, m_nCurrManyAmountNum);

                StartCoroutine(Co_StartFadeIn_Out());
                yield break;
            }

            if (m_fFadeInOutAlpha <= 0)
            {
                m_fFadeInOutAlpha = 0;
                m_fadeInOutColor.a = m_fFadeInOutAlpha;
                m_blackAlphaPanel.color = m_fadeInOutColor;
                break;
            }

            m_fFadeInOutAlpha -= 0.08f;
            m_fadeInOutColor.a = m_fFadeInOutAlpha;
            m_blackAlphaPanel.color = m_fadeInOutColor;

            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }
        #endregion

        #region Set Mercenary
        SetSpawnMercenary();
        #endregion

        #region Set Ant
        SetSpawnAnt();
        #endregion

        // The horde spawner takes over once units are queued.
        StartCoroutine(Co_StartSpanwManyAmount());
    }

    /// <summary>
    /// Tunnel fade: switches to the tunnel BGM and background, clears the field, sets up the queen
    /// on queen floors, brightens, queues units and starts Co_StartSpawnAntTunnel.
    /// </summary>
    IEnumerator Co_StartFadeIn_Out_AntTunnel()
    {
        m_fFadeInOutAlpha = 0f;

        while (true)
        {
            if (m_isEscapeAntTunnel)
            {
                m_isEscapeAntTunnel = false;
                m_isAntTunnel = false;
                m_isAntTunnelSet = false;
                BattleManager.Instance.GameSet_AntTunnel(false);

                StartCoroutine(Co_StartFadeIn_Out());
                yield break;
            }

            if (m_fFadeInOutAlpha >= 1)
            {
                m_fFadeInOutAlpha = 1;
                m_fadeInOutColor.a = m_fFadeInOutAlpha;
                m_blackAlphaPanel.color = m_fadeInOutColor;
                break;
            }

            m_fFadeInOutAlpha += 0.08f;
            m_fadeInOutColor.a = m_fFadeInOutAlpha;
            m_blackAlphaPanel.color = m_fadeInOutColor;

            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }

        yield return YieldInstructionCache.WaitForSeconds(0.1f);

        // m_nCurrBG = -1 matches no background index, so the next SetBackGround call after the
        // tunnel always restores the stage background and BGM.
        m_nCurrBG = -1;
        // The tunnel has its own BGM.
        OptionManager.Instance.PlayBGM(m_antTunnelBGM);
        EffectManager.Instance.ResetEffect();
        m_antTunnelBG.SetActive(true);
        int nDicCount = m_dicEnemy.Count;
        int nListCount = 0;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicEnemy[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicEnemy[i][j].GetComponent<Enemy>().m_isDie)
                    m_dicEnemy[i][j].GetComponent<Enemy>().SetDie();
            }
        }

        nDicCount = m_dicAnt.Count;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicAnt[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicAnt[i][j].GetComponent<Ant>().m_isDie)
                    m_dicAnt[i][j].GetComponent<Ant>().SetDie();
            }
        }

        nDicCount = m_dicMercenary.Count;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicMercenary[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicMercenary[i][j].GetComponent<Mercenary>().m_isDie)
                    m_dicMercenary[i][j].GetComponent<Mercenary>().SetDie();
            }
        }

        #region Set Soul
        nListCount = m_listEnemySoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listEnemySoul[i].m_isPool)
            {
                m_listEnemySoul[i].m_isPool = true;
                m_listEnemySoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listAntSoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listAntSoul[i].m_isPool)
            {
                m_listAntSoul[i].m_isPool = true;
                m_listAntSoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listResurrectionSoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listResurrectionSoul[i].m_isPool)
            {
                m_listResurrectionSoul[i].m_isPool = true;
                m_listResurrectionSoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listDamage.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listDamage[i].m_isPool)
            {
                m_listDamage[i].m_isPool = true;
                m_listDamage[i].gameObject.SetActive(false);
            }
        }
        #endregion

        #region Set Pet
        PetManager.Instance.ReleasePetMissile();
        #endregion

        m_listSpawnAntCodeNum.Clear();
        m_listSpawnMercenaryCodeNum.Clear();
        m_trainerAI.ResetStatus();

        #region Set QueenAnt
        if (m_isSpawnAntQueen)
        {
            // On a queen floor, the remaining count is set again from the mob counts before the
            // queen appears.
            int nTotalCount = 0;
            for (int i = 0, j = m_listAntTunnelMobCount.Count; i < j; i++)
                nTotalCount += m_listAntTunnelMobCount[i];
            m_nStageEnemy = nTotalCount;
            // The queen is placed while the screen is black.
            BattleManager.Instance.SetAntQueen();
        }
        #endregion

        yield return YieldInstructionCache.WaitForSeconds(0.5f);
        while (true)
        {
            // An escape during fade-in also hides the tunnel background and releases the queen.
            if (m_isEscapeAntTunnel)
            {
                m_nStageEnemy = 0;

                m_isEscapeAntTunnel = false;
                m_isAntTunnel = false;
                m_isAntTunnelSet = false;
                m_antTunnelBG.SetActive(false);

                if (m_isSpawnAntQueen)
                {
                    BattleManager.Instance.ReleaseAntQueen();
                }

                BattleManager.Instance.GameSet_AntTunnel(false);
                StartCoroutine(Co_StartFadeIn_Out());
                yield break;
            }

            if (m_fFadeInOutAlpha <= 0)
            {
                m_fFadeInOutAlpha = 0;
                m_fadeInOutColor.a = m_fFadeInOutAlpha;
                m_blackAlphaPanel.color = m_fadeInOutColor;
                break;
            }

            m_fFadeInOutAlpha -= 0.08f;
            m_fadeInOutColor.a = m_fFadeInOutAlpha;
            m_blackAlphaPanel.color = m_fadeInOutColor;

            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }

        #region Set Ant
        SetSpawnMercenary();
        SetSpawnAnt();
        #endregion

        // The tunnel spawner takes over once units are queued.
        StartCoroutine(Co_StartSpawnAntTunnel());
    }

    /// <summary>
    /// DOW dungeon fade, run before every round. The first round switches music and background, and
    /// later rounds gather surviving and queued units to carry over. It clears the field, adds the
    /// queen from the fifth round, brightens and starts Co_StartSpawnDOWDungeon.
    /// </summary>
    IEnumerator Co_StartFadeIn_Out_DOFDungeon()
    {
        m_fFadeInOutAlpha = 0f;
        Debug.Log("DOFCount : " + m_nDOWDungeonRoundCount);
        while (true)
        {
            if (m_isEscapeDOWDungeon)
            {
                m_isEscapeDOWDungeon = false;
                m_isDOWDungeon = false;
                m_isDOWDungeonSet = false;
                BattleManager.Instance.GameSet_DOWDungeon(false);

                StartCoroutine(Co_StartFadeIn_Out());
                yield break;
            }

            if (m_fFadeInOutAlpha >= 1)
            {
                m_fFadeInOutAlpha = 1;
                m_fadeInOutColor.a = m_fFadeInOutAlpha;
                m_blackAlphaPanel.color = m_fadeInOutColor;
                break;
            }

            m_fFadeInOutAlpha += 0.08f;
            m_fadeInOutColor.a = m_fFadeInOutAlpha;
            m_blackAlphaPanel.color = m_fadeInOutColor;

            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }

        yield return YieldInstructionCache.WaitForSeconds(0.1f);

        EffectManager.Instance.ResetEffect();
        int nDicCount = m_dicEnemy.Count;
        int nListCount = 0;

        // Only the first round switches the BGM and background. Later rounds keep them during the
        // fade.
        if (m_nDOWDungeonRoundCount == 0)
        {
            // -1 makes the next SetBackGround restore the stage background.
            m_nCurrBG = -1;
            OptionManager.Instance.PlayBGM(m_antTunnelBGM);
            m_DOWBG.SetActive(true);
        }

        // Cleared every round. Only rounds after the first refill them.
        m_listDOWAnt.Clear();
        m_listDOWMercenary.Clear();
        // From the second round on, units still queued and units still alive are collected so the
        // next round starts with the same survivors instead of a full roster.
        if(m_nDOWDungeonRoundCount > 0)
        {
            // Units still waiting in the queue survive into the next round.
            for(int i = 0; i < m_listSpawnAntCodeNum.Count; i++)
            {
                m_listDOWAnt.Add(m_listSpawnAntCodeNum[i]);
            }
            for (int i = 0; i < m_listSpawnMercenaryCodeNum.Count; i++)
            {
                m_listDOWMercenary.Add(m_listSpawnMercenaryCodeNum[i]);
            }
        }

        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicEnemy[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicEnemy[i][j].GetComponent<Enemy>().m_isDie)
                    m_dicEnemy[i][j].GetComponent<Enemy>().SetDie();
            }
        }

        nDicCount = m_dicAnt.Count;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicAnt[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicAnt[i][j].GetComponent<Ant>().m_isDie)
                {
                    if(m_nDOWDungeonRoundCount > 0)
                    {
                        // The dictionary key is the ant code, so each living ant adds its code
                        // once.
                        m_listDOWAnt.Add(i);

                    }
                    // Killed after its code is recorded.
                    m_dicAnt[i][j].GetComponent<Ant>().SetDie();

                }
            }
        }

        nDicCount = m_dicMercenary.Count;
        for (int i = 0; i < nDicCount; i++)
        {
            nListCount = m_dicMercenary[i].Count;
            for (int j = 0; j < nListCount; j++)
            {
                if (!m_dicMercenary[i][j].GetComponent<Mercenary>().m_isDie)
                {
                    if(m_nDOWDungeonRoundCount > 0)
                    {
                        // Same per-mercenary recording as for ants.
                        m_listDOWMercenary.Add(i);
                    }
                    m_dicMercenary[i][j].GetComponent<Mercenary>().SetDie();
                }
            }
        }

        #region Set Soul
        nListCount = m_listEnemySoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listEnemySoul[i].m_isPool)
            {
                m_listEnemySoul[i].m_isPool = true;
                m_listEnemySoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listAntSoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listAntSoul[i].m_isPool)
            {
                m_listAntSoul[i].m_isPool = true;
                m_listAntSoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listResurrectionSoul.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listResurrectionSoul[i].m_isPool)
            {
                m_listResurrectionSoul[i].m_isPool = true;
                m_listResurrectionSoul[i].gameObject.SetActive(false);
            }
        }

        nListCount = m_listDamage.Count;
        for (int i = 0; i < nListCount; i++)
        {
            if (!m_listDamage[i].m_isPool)
            {
                m_listDamage[i].m_isPool = true;
                m_listDamage[i].gameObject.SetActive(false);
            }
        }
        #endregion

        #region Set Pet
        PetManager.Instance.ReleasePetMissile();
        #endregion
        m_listSpawnAntCodeNum.Clear();
        m_listSpawnMercenaryCodeNum.Clear();
        m_trainerAI.ResetStatus();

        #region Set QueenAnt
        // Round counter 4 is the fifth round. The queen appears from then on and stays for later
        // rounds.
        if(m_nDOWDungeonRoundCount >= 4)
        {
            m_isSpawnAntQueen = true;
        }

        if (m_isSpawnAntQueen)
        {
            // The remaining count for a queen round comes from this round's mob column.
            m_nStageEnemy = int.Parse((m_jd_DOWDungeon["rows"][m_nCurrDOWDungeonLevel - 1][string.Format("Round_{0}_MobNum", m_nDOWDungeonRoundCount + 1)]["S"]).ToString()); ;
            // The queen is placed while the screen is black.
            BattleManager.Instance.SetDOWDungeonAntQueen();
        }
        #endregion

        yield return YieldInstructionCache.WaitForSeconds(0.5f);
        while (true)
        {
            if (m_isEscapeDOWDungeon)
            {
                m_nStageEnemy = 0;
                m_isEscapeDOWDungeon = false;
                m_isDOWDungeon = false;
                m_isDOWDungeonSet = false;
                m_DOWBG.SetActive(false);

                if (m_isSpawnAntQueen)
                {
                    BattleManager.Instance.ReleaseAntQueen();
                }

                BattleManager.Instance.GameSet_DOWDungeon(false);
                StartCoroutine(Co_StartFadeIn_Out());
                yield break;
            }

            if (m_fFadeInOutAlpha <= 0)
            {
                m_fFadeInOutAlpha = 0;
                m_fadeInOutColor.a = m_fFadeInOutAlpha;
                m_blackAlphaPanel.color = m_fadeInOutColor;
                break;
            }

            m_fFadeInOutAlpha -= 0.08f;
            m_fadeInOutColor.a = m_fFadeInOutAlpha;
            m_blackAlphaPanel.color = m_fadeInOutColor;

            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }

        #region Set Ant
        // The first round uses the full roster. Later rounds respawn only the collected survivors,
        // sorted by descending code like SetSpawnAnt.
        if (m_nDOWDungeonRoundCount == 0)
        {
            SetSpawnMercenary();
            SetSpawnAnt();
        }
        else
        {
            #region Set Spawn List
            // Sorted descending like SetSpawnAnt, so the strongest go first.
            if(m_listDOWAnt.Count > 0)
                m_listDOWAnt.Sort((int a, int b) => { return a.CompareTo(b) * -1; });
            nListCount = m_listDOWAnt.Count;
            for (int i = 0; i < nListCount; i++)
            {
                // Appended to the queues that were cleared above.
                m_listSpawnAntCodeNum.Add(m_listDOWAnt[i]);
            }
            if (m_listDOWMercenary.Count > 0)
                m_listDOWMercenary.Sort((int a, int b) => { return a.CompareTo(b) * -1; });

            nListCount = m_listDOWMercenary.Count;
            for (int i = 0; i < nListCount; i++)
            {
                m_listSpawnMercenaryCodeNum.Add(m_listDOWMercenary[i]);
            }
            #endregion

        }
        #endregion

        // The dungeon spawner takes over once units are queued.
        StartCoroutine(Co_StartSpawnDOWDungeon());
    }

    /// <summary>
    /// Shows a notice for 3 s and closes it unless a newer notice has replaced the text.
    /// </summary>
    IEnumerator Co_StartNotice(string _sNotice)
    {
        m_noticeText.text = _sNotice;
        m_noticePanel.GetComponent<ScaleLerpUI>().Open();
        yield return YieldInstructionCache.WaitForSeconds(3f);
        // If a newer notice has replaced the text, it keeps its own timer and this one does not
        // close the panel.
        if (!m_noticeText.text.Equals(_sNotice)) yield break;
        // Clearing it lets the same notice show again later.
        m_sPrevNotice = string.Empty;
        m_noticePanel.GetComponent<ScaleLerpUI>().Close();
    }

    /// <summary>
    /// Egg bar: every 0.1 s it adds time toward the next egg while below the cap, and adds an egg
    /// when the bar fills.
    /// </summary>
    IEnumerator Co_StartFillSapwnPrgressBar()
    {
        float fYieldTime = 0.1f;

        while (true)
        {
            if (m_nCurrSpawnEgg < m_nMaxSpawnEgg)
            {
                // Adds the nominal 0.1 s, not the measured elapsed time.
                m_fSpawnEggRemainTime += fYieldTime;
                // Fill is the elapsed part of one interval. Example: 25 s into a 50 s interval
                // gives 0.5.
                float fillAmount = m_fSpawnEggRemainTime / (m_fSpawnTime - m_fSunLightRoomTime);
                m_spawnProgressImage.fillAmount = fillAmount;
                // A full bar adds one egg and restarts the timer. At the max egg count the bar
                // stays full and the timer stays at 0.
                if (fillAmount >= 1)
                {
                    // One egg per full bar. Any surplus time in this tick is dropped.
                    SetCurrSpawnEgg(1);
                    m_fSpawnEggRemainTime = 0f;
                    yield return YieldInstructionCache.WaitForSeconds(fYieldTime);
                    continue;
                }
            }
            else
            {
                m_fSpawnEggRemainTime = 0f;
                m_spawnProgressImage.fillAmount = 1;
            }
            yield return YieldInstructionCache.WaitForSeconds(fYieldTime);
        }
    }

    /// <summary>
    /// Auto-spawn bar: fills every 0.1 s. When full, it tries AutoSpawn on each tick while auto
    /// spawn is on, and resets only when a hatch succeeds.
    /// </summary>
    IEnumerator Co_StartAutoSpawn()
    {
        float fYieldTime = 0.1f;
        // Starts from the restored timer. A timer capped at one interval starts full, so the first
        // tick can already hatch.
        float fillAmount = m_fAutoSpawnRemainTime / m_fAutoSpawnTime;

        while (true)
        {
            // A full bar waits until AutoSpawn succeeds (an egg is there and storage has room).
            // Only then is it reset.
            if (fillAmount < 1)
            {
                m_fAutoSpawnRemainTime += fYieldTime;
                fillAmount = m_fAutoSpawnRemainTime / m_fAutoSpawnTime;
                m_autoSpawnProgressImage.fillAmount = fillAmount;
            }
            else
            {
                m_autoSpawnProgressImage.fillAmount = fillAmount;
                // With auto spawn off, the bar stays full and waits.
                if (m_isAutoSpawnOn)
                {
                    if (AutoSpawn())
                    {
                        fillAmount = 0f;
                        m_fAutoSpawnRemainTime = 0f;
                    }
                }
            }

            yield return YieldInstructionCache.WaitForSeconds(fYieldTime);
        }
    }


    /// <summary>
    /// Auto-merge bar: fills like the auto-spawn bar. When full and enabled, it merges the lowest
    /// eligible pair once.
    /// </summary>
    IEnumerator Co_StartAutoCompose()
    {
        float fYieldTime = 0.1f;
        float fillAmount = m_fAutoComposeRemainTime / m_fAutoComposeTime;

        bool isCompose = false;
        int nCount = 0;
        while (true)
        {
            if (fillAmount < 1)
            {
                m_fAutoComposeRemainTime += fYieldTime;
                fillAmount = m_fAutoComposeRemainTime / m_fAutoComposeTime;
                m_autoComposeProgressImage.fillAmount = fillAmount;
            }
            else
            {
                #region AutoCompose
                m_autoComposeProgressImage.fillAmount = fillAmount;
                if (m_isAutoComposeOn)
                {
                    // Sorted ascending so the lowest mergeable pair is merged first, one pair per
                    // full bar. The list is then sorted back to descending.
                    m_listSwipeContent.Sort((SwipeContent a, SwipeContent b) => { return a.m_nAntCodeNum.CompareTo(b.m_nAntCodeNum); });
                    nCount = m_listSwipeContent.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        // An ant qualifies only if it is settled (not spawning, not held, not
                        // locked, not pooled), can still be merged, and is below the last tier.
                        if (!m_listSwipeContent[i].m_isSpawn &&
                            !m_listSwipeContent[i].m_isTouch &&
                            !m_listSwipeContent[i].m_isLock &&
                            !m_listSwipeContent[i].m_isPool &&
                            CheckPossibleNextAnt(m_listSwipeContent[i].m_nAntCodeNum) &&
                            m_listSwipeContent[i].m_nAntCodeNum < m_nLimitComposeAntCodeNum)
                        {
                            // Looks for a partner of the same code anywhere in the list.
                            for (int j = 0; j < nCount; j++)
                            {
                                // Skip the candidate itself, so a single ant is never paired with
                                // itself.
                                if (ReferenceEquals(m_listSwipeContent[i], m_listSwipeContent[j]))
                                    continue;

                                // The partner must also be settled, unlocked and live.
                                if (m_listSwipeContent[i].m_nAntCodeNum == m_listSwipeContent[j].m_nAntCodeNum && !m_listSwipeContent[j].m_isSpawn && !m_listSwipeContent[j].m_isTouch && !m_listSwipeContent[j].m_isLock && !m_listSwipeContent[j].m_isPool)
                                {
                                    #region Quest
                                    QuestManager.Instance.Check_Repeat_Quest(6, 1);
                                    QuestManager.Instance.Check_OnDayQuest(5, 1);
                                    #endregion
                                    // The candidate merges into the partner's position.
                                    m_listSwipeContent[i].AutoCompose(m_listSwipeContent[j].transform.position, m_listSwipeContent[j].GetComponent<SwipeContent>());
                                    // Bar and timer restart only after a merge. With no pair
                                    // found, the bar stays full and tries again next tick.
                                    fillAmount = 0f;
                                    m_fAutoComposeRemainTime = 0f;
                                    isCompose = true;
                                    break;
                                }
                            }
                            if (isCompose)
                            {
                                isCompose = false;
                                break;
                            }

                        }
                    }
                    m_listSwipeContent.Sort((SwipeContent a, SwipeContent b) => { return a.m_nAntCodeNum.CompareTo(b.m_nAntCodeNum) * -1; });
                }

                #endregion
            }

            yield return YieldInstructionCache.WaitForSeconds(fYieldTime);
        }
    }

    /// <summary>
    /// Waits 30 s, shows tip row m_nTipCount and hands over to Co_CloseTip. The two coroutines
    /// start each other in turn.
    /// </summary>
    IEnumerator Co_OpenTip()
    {
        // Tips run in a loop: 30 s hidden, 6 s shown, then the next tip.
        yield return YieldInstructionCache.WaitForSeconds(30f);
        // Tip index wraps to 0 after the last row. The starting tip is random (set in Start).
        if (m_nTipCount >= m_jd_Tip["rows"].Count) m_nTipCount = 0;
        string sTip = m_jd_Tip["rows"][m_nTipCount]["Information"]["S"].ToString();
        m_tipText.text = sTip;
        m_tipPanel.GetComponent<ScaleLerpUI>().Open();

        StartCoroutine(Co_CloseTip());
    }

    /// <summary>
    /// Closes the tip after 6 s, moves to the next row and starts the 30 s wait again.
    /// </summary>
    IEnumerator Co_CloseTip()
    {
        yield return YieldInstructionCache.WaitForSeconds(6f);
        m_tipPanel.GetComponent<ScaleLerpUI>().Close();
        m_nTipCount++;
        StartCoroutine(Co_OpenTip());
    }

    /// <summary>
    /// Has no exit of its own. m_rewardAnt.Init is called on every cycle.
    /// </summary>
    IEnumerator Co_StartSpawnRewardAnt()
    {
        while (true)
        {
            // A reward ant appears every 300 s while the game runs.
            yield return YieldInstructionCache.WaitForSeconds(m_fRewardAntSpawnTime);
            m_rewardAnt.Init();
        }
    }

    /// <summary>
    /// Runs every 10 s while online: requests a fresh server time, adds play time and compares
    /// days. Losing the network shows m_autoAppOffPanel_02 until the connection returns.
    /// </summary>
    IEnumerator Co_StartSaveTimeTo_10_Second(string sServerTime)
    {
        // With no network at start, the game shows the notice panel and quits after 5 s. None of
        // the managers below are initialised.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            StartCoroutine(Co_Start_AutoAppOff());
            yield break;
        }
        // These managers are initialised only when the network is up at start.
        m_attendanceController.Init();
        AntMineManager.Instance.Init();
        QuestManager.Instance.Init();
        BattleManager.Instance.Init();
        StoreManager.Instance.Init();

        // Day of month from the server time. When it differs from the previous check, daily
        // quests, store, attendance and dungeons reset.
        int nPrevDay = DateTime.Parse(sServerTime).Day;
        int nNowDay = 0;
        m_nPalyTime = CustomUtile.ES2_Load<int>("PlayTime", 0);
        m_nPalyTime++;
        // True while waiting for the network to return.
        bool isNotReachable = false;
        while (true)
        {
            if (isNotReachable)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    yield return YieldInstructionCache.WaitForSeconds(1f);
                    continue;
                }
                else if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork||
                        Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                { 
                    isNotReachable = false;
                    m_autoAppOffPanel_02.SetActive(false);
                }
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                isNotReachable = true;
                m_autoAppOffPanel_02.SetActive(true);
                // The continue goes back to the top branch, which waits in 1 s steps.
                continue;
            }
            // Asks for a fresh server time. The day check after the wait reads the value stored by
            // that request.
            BackEndManager.Instance.AsyncGetServerTimeForLocalSave();
            yield return YieldInstructionCache.WaitForSeconds(10f);
            // Play time counts in seconds: one at start, then 10 per cycle.
            m_nPalyTime += 10;
            // Reads the time stored by the request above.
            nNowDay = DateTime.Parse(BackEndManager.Instance.m_sLastLocalSaveTime).Day;
            // Each manager compares the two day numbers.
            QuestManager.Instance.CheckPrevDayToNowDay(nPrevDay, nNowDay);
            StoreManager.Instance.CheckPrevDayToNowDay(nPrevDay, nNowDay);
            m_attendanceController.CheckPrevDayToNowDay(nPrevDay, nNowDay);

            BattleManager.Instance.CheckPrevDayToNowDay_AntTunenl(nPrevDay, nNowDay);
            // The dungeon also gets the day of the week from the same time.
            BattleManager.Instance.CheckPrevDayToNowDay_DOWDungeon(nPrevDay, nNowDay, DateTime.Parse(BackEndManager.Instance.m_sLastLocalSaveTime).DayOfWeek);

            // The new day becomes the base for the next check.
            nPrevDay = nNowDay;

        }           
    }

    /// <summary>
    /// Quits 5 s after showing the offline panel, releasing bundles first.
    /// </summary>
    IEnumerator Co_Start_AutoAppOff()
    {
        m_autoAppOffPanel.SetActive(true);

        yield return YieldInstructionCache.WaitForSeconds(5);
        AssetBundleManager.Instance.UnLoad();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        Application.Quit();
    }
    /// <summary>
    /// Server auto-save every 20 minutes.
    /// </summary>
    IEnumerator Co_StartAutoSave_20_Min()
    {
        while (true)
        {
            // 1200 s is 20 minutes. The server auto-save is skipped during a manual save or when
            // offline and tried again 20 minutes later.
            yield return YieldInstructionCache.WaitForSeconds(1200f);
            if (GameOption.Instance.m_isSave) continue;
            if (Application.internetReachability == NetworkReachability.NotReachable) continue;
            StoreManager.Instance.AutoSaveForServer_10_Min();
        }
    }

    #endregion
    #endregion
}
