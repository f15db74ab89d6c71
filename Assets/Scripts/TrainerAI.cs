/*
 * Runs a stationary fighter that swings at enemies within reach in front of it, takes damage from
 * outside, and draws itself from five layered sprite animations: body, hat, top, bottom and
 * weapon. On each physics step, FixedUpdate first advances the shared frame counter in Animation
 * and then runs a state machine. That state machine compares the frame counter with the hit frame
 * and swaps all five current sprite lists together when it moves between the stand and attack
 * animations. Init has to run before the first step. SetSprite fills the per-part stand, attack
 * and go lists from the saved outfit choices. ResetStatus then points the current lists at those
 * lists and builds HP, attack and crit values from AntSpriteManager and PetManager. At the hit
 * frame, TrainerSplash is started with the swing's stats, and it is stopped once the frame index
 * moves on.
 */
using UnityEngine;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

public class TrainerAI : MonoBehaviour
{
    /// <summary>
    /// Records what kind of object CheckAttack last accepted, with one value per tag it tests;
    /// E_NONE is only the starting value.
    /// </summary>
    public enum eTarget
    {
        E_NONE = 0,
        E_ENEMY,
        E_BOSS,
        E_ENEMY_ANT,
        E_ANT_QUEEN,
        E_CHILD_TARANTULA
    }

    /// <summary>
    /// E_IDLE waits for a target. E_ATTACK plays a swing. E_STAND waits m_fAtkSpeed seconds before
    /// the next swing. E_DIE lasts one step and passes into E_NONE, where only the animation keeps
    /// running.
    /// </summary>
    public enum eState
    {
        E_NONE = 0,
        E_IDLE,
        E_STAND,
        E_ATTACK,
        E_DIE
    }

    /// <summary>
    /// Cached once in Start. Because it has the same name as Component.transform, it hides the
    /// inherited property inside this class.
    /// </summary>
    private Transform transform = null;

    /// <summary>
    /// Each body part has a current list, which Animation reads, plus stand, attack and go source
    /// lists. The current list refers to one of those lists rather than a copy, so each animation
    /// switch reassigns all five parts to keep the layers in step.
    /// </summary>
    List<Sprite> m_listCurrBodySprite = null;
    List<Sprite> m_listBodyStandSprite = null;
    List<Sprite> m_listBodyAtkSprite = null;
    List<Sprite> m_listBodyGoSprite = null;

    List<Sprite> m_listCurrHatSprite = null;
    List<Sprite> m_listHatStandSprite = null;
    List<Sprite> m_listHatAtkSprite = null;
    List<Sprite> m_listHatGoSprite = null;

    List<Sprite> m_listCurrTopSprite = null;
    List<Sprite> m_listTopStandSprite = null;
    List<Sprite> m_listTopAtkSprite = null;
    List<Sprite> m_listTopGoSprite = null;

    List<Sprite> m_listCurrBottomSprite = null;
    List<Sprite> m_listBottomStandSprite = null;
    List<Sprite> m_listBottomAtkSprite = null;
    List<Sprite> m_listBottomGoSprite = null;

    List<Sprite> m_listCurrWeaponSprite = null;
    List<Sprite> m_listWeaponStandSprite = null;
    List<Sprite> m_listWeaponAtkSprite = null;
    List<Sprite> m_listWeaponGoSprite = null;

    GameObject m_target = null;

    /// <summary>
    /// Passed to the splash's Init together with the hit position on every swing.
    /// </summary>
    Vector2 m_dustScale = new Vector2(1.2f, 1.2f);

    Ray2D m_ray;
    RaycastHit2D m_rayHit;

    /// <summary>
    /// Frame index shared by all five layers, so every current list must hold at least
    /// m_nCurrMaxAnimIndex sprites.
    /// </summary>
    ObscuredInt m_nCurrAnimIndex = 0;
    ObscuredInt m_nCurrMaxAnimIndex = 0;
    /// <summary>
    /// Seconds accumulated since the last frame advance; it is compared with m_fCurrAnimSpeed.
    /// </summary>
    ObscuredFloat m_fAnimTime = 0f;
    /// <summary>
    /// Cooldown timer used only in E_STAND; it is reset when it reaches m_fAtkSpeed and again in
    /// ResetStatus.
    /// </summary>
    ObscuredFloat m_fStandTime = 0f;
    /// <summary>
    /// Percentage taken off each incoming hit by SetDamage.
    /// </summary>
    ObscuredFloat m_fDmgReduce = 0f;
    ObscuredInt m_nSplash = 0;
    ObscuredBool m_isCri = false;
    /// <summary>
    /// True from the hit frame until the frame index leaves m_nAtkIndex, so the splash is stopped
    /// exactly once per swing.
    /// </summary>
    ObscuredBool m_isCollOn = false;
    ObscuredBool m_isTransformCache = false;

    public eState m_eState = eState.E_IDLE;
    /// <summary>
    /// Frame counts used as the wrap limit for the stand, attack and go animations.
    /// </summary>
    public ObscuredInt m_nMaxStandNum = 4;
    public ObscuredInt m_nMaxAtkNum = 8;
    public ObscuredInt m_nMaxGoNum = 7;

    /// <summary>
    /// Attack frame on which the swing lands. It must be below m_nMaxAtkNum, because otherwise the
    /// index never equals it and the splash never starts.
    /// </summary>
    public ObscuredInt m_nAtkIndex = 5;

    public ObscuredDouble m_fMaxHp = 0;
    public ObscuredDouble m_fHp = 0;
    public ObscuredDouble m_fAtk = 0;
    public ObscuredFloat m_fCriDmg = 0f;
    public ObscuredFloat m_fCriProb = 0f;
    /// <summary>
    /// Seconds spent in E_STAND between swings, so a larger value means slower attacks.
    /// </summary>
    public ObscuredFloat m_fAtkSpeed = 0f;

    /// <summary>
    /// Seconds per animation frame. With a 0.02 s fixed step, the frame advances every 5 steps, and
    /// an 8-frame attack lasts 0.8 s.
    /// </summary>
    float m_fCurrAnimSpeed = 0.1f;

    public eTarget m_eTarget = eTarget.E_NONE;

    public ObscuredBool m_isDie = false;
    /// <summary>
    /// Go animation flag, kept separately from m_eState; Animation clears it when the go frames run
    /// out.
    /// </summary>
    public ObscuredBool m_isGo = false;
    /// <summary>
    /// Set when the hit frame fires and cleared when the swing's frames wrap to 0; it keeps the
    /// splash from being started again on the same swing.
    /// </summary>
    public ObscuredBool m_isAttack = false;

    public Transform m_rayTr = null;
    public Transform m_hitTr = null;
    public AudioClip m_swingClip = null;
    public AudioClip m_goClip = null;
    public SpriteRenderer m_bodyRenderer = null;
    public SpriteRenderer m_hatRenderer = null;
    public SpriteRenderer m_topRenderer = null;
    public SpriteRenderer m_bottomRenderer = null;
    public SpriteRenderer m_weaponRenderer = null;
    public SpriteRenderer m_caseRenderer = null;
    public TrainerSplash m_traierSplash = null;
    public Transform m_damageTr = null;

    /// <summary>
    /// Sound clips are loaded by name from the asset bundle. The transform is cached behind a flag
    /// so a repeated call does not fetch it again.
    /// </summary>
    void Start()
    {
        m_swingClip = AssetBundleManager.Instance.LoadAudioClip("Swing");
        m_goClip = AssetBundleManager.Instance.LoadAudioClip("PlayerGo");

        if (m_isTransformCache == false)
        {
            m_isTransformCache = true;
            transform = GetComponent<Transform>();
        }
    }

    /// <summary>
    /// Animation runs before the switch, so the state logic sees the index after this step's
    /// advance. A wrap to 0 is therefore handled in the same step.
    /// </summary>
    void FixedUpdate()
    {
        Animation();

        switch (m_eState)
        {
            case eState.E_NONE:
                {

                }
                break;
            case eState.E_IDLE:
                {
                    // The swing only starts when CheckAttack finds a tagged target within 0.2
                    // units.
                    if (CheckAttack())
                    {
                        m_listCurrBodySprite = m_listBodyAtkSprite;
                        m_listCurrHatSprite = m_listHatAtkSprite;
                        m_listCurrTopSprite = m_listTopAtkSprite;
                        m_listCurrBottomSprite = m_listBottomAtkSprite;
                        m_listCurrWeaponSprite = m_listWeaponAtkSprite;
                        m_nCurrMaxAnimIndex = m_nMaxAtkNum;
                        m_nCurrAnimIndex = 0;
                        m_eState = eState.E_ATTACK;
                    }
                }
                break;
            case eState.E_STAND:
                {
                    m_fStandTime += Time.fixedDeltaTime;

                    // Goes back to attacking after the cooldown without checking for a target;
                    // E_ATTACK then calls CheckAttack each step and falls back to E_IDLE if
                    // nothing is in reach.
                    if (m_fStandTime >= m_fAtkSpeed)
                    {
                        m_fStandTime = 0f;

                        m_listCurrBodySprite = m_listBodyAtkSprite;
                        m_listCurrHatSprite = m_listHatAtkSprite;
                        m_listCurrTopSprite = m_listTopAtkSprite;
                        m_listCurrBottomSprite = m_listBottomAtkSprite;
                        m_listCurrWeaponSprite = m_listWeaponAtkSprite;
                        m_nCurrMaxAnimIndex = m_nMaxAtkNum;
                        m_nCurrAnimIndex = 0;
                        m_eState = eState.E_ATTACK;
                    }
                }
                break;
            case eState.E_ATTACK:
                {
                    if (m_isAttack)
                    {
                        // The index has moved past the hit frame, so the splash that was started
                        // there is stopped.
                        if (m_isCollOn && m_nCurrAnimIndex != m_nAtkIndex)
                        {
                            m_isCollOn = false;
                            m_traierSplash.Stop();
                        }

                        // The attack frames have wrapped, ending the swing. Example: with 8 frames
                        // and a hit on frame 5, the splash runs during frame 5, stops at frame 6,
                        // and after frame 7 the fighter enters E_STAND.
                        if (m_nCurrAnimIndex == 0)
                        {
                            m_isAttack = false;

                            m_listCurrBodySprite = m_listBodyStandSprite;
                            m_listCurrHatSprite = m_listHatStandSprite;
                            m_listCurrTopSprite = m_listTopStandSprite;
                            m_listCurrBottomSprite = m_listBottomStandSprite;
                            m_listCurrWeaponSprite = m_listWeaponStandSprite;
                            m_nCurrMaxAnimIndex = m_nMaxStandNum;
                            m_nCurrAnimIndex = 0;
                            m_eState = eState.E_STAND;
                        }
                        else
                        {

                        }
                    }
                    else
                    {
                        // The target is rechecked on every step before the hit, so a swing is
                        // cancelled if the enemy leaves reach before frame m_nAtkIndex.
                        if (CheckAttack())
                        {
                            // The index stays on the hit frame for several fixed steps. Setting
                            // m_isAttack here moves later steps into the other branch, so Init
                            // runs once per swing.
                            if (m_nCurrAnimIndex == m_nAtkIndex && m_isAttack == false)
                            {
                                OptionManager.Instance.PlayEffectSound(m_swingClip);

                                m_traierSplash.Init(m_nSplash, m_fAtk, m_fCriProb, m_fCriDmg, m_hitTr.position, m_dustScale);

                                m_isAttack = true;
                                m_isCollOn = true;
                            }
                        }
                        else
                        {
                            // With no target left, the fighter returns to the stand animation in
                            // E_IDLE instead of E_STAND, so there is no cooldown before the next
                            // check.
                            m_listCurrBodySprite = m_listBodyStandSprite;
                            m_listCurrHatSprite = m_listHatStandSprite;
                            m_listCurrTopSprite = m_listTopStandSprite;
                            m_listCurrBottomSprite = m_listBottomStandSprite;
                            m_listCurrWeaponSprite = m_listWeaponStandSprite;
                            m_nCurrMaxAnimIndex = m_nMaxStandNum;
                            m_nCurrAnimIndex = 0;
                            m_eState = eState.E_IDLE;
                        }
                    }
                }
                break;
            case eState.E_DIE:
                {
                    // Runs for one step only. The switch to E_NONE stops all further state logic,
                    // while Animation keeps looping the stand frames.
                    m_listCurrBodySprite = m_listBodyStandSprite;
                    m_listCurrHatSprite = m_listHatStandSprite;
                    m_listCurrTopSprite = m_listTopStandSprite;
                    m_listCurrBottomSprite = m_listBottomStandSprite;
                    m_listCurrWeaponSprite = m_listWeaponStandSprite;
                    m_nCurrMaxAnimIndex = m_nMaxStandNum;
                    m_nCurrAnimIndex = 0;
                    m_eState = eState.E_NONE;
                }
                break;
        }
    }

    /// <summary>
    /// SetSprite must come first, because ResetStatus points the current lists at the stand lists
    /// that SetSprite fills.
    /// </summary>
    public void Init()
    {
        SetSprite();

        ResetStatus();
    }

    public void ResetStatus()
    {
        m_listCurrBodySprite = m_listBodyStandSprite;
        m_listCurrHatSprite = m_listHatStandSprite;
        m_listCurrTopSprite = m_listTopStandSprite;
        m_listCurrBottomSprite = m_listBottomStandSprite;
        m_listCurrWeaponSprite = m_listWeaponStandSprite;
        m_nCurrMaxAnimIndex = m_nMaxStandNum;
        m_nCurrAnimIndex = 0;

        float fCurrTrainerBaseHp = AntSpriteManager.Instance.GetTrainerBaseHp();

        // Several bonus sources are summed as percentages of the base. Example: base HP 200 and a
        // sum of 50 give 200/100 × 50 = 100 extra, so max HP becomes 300.
        float fHpPercent = AntSpriteManager.Instance.GetTrainerPersentHp() + AntSpriteManager.Instance.GetTopAbility() + AntSpriteManager.Instance.GetMercenaryAbility() + AntSpriteManager.Instance.GetAntSampleAbility(12) + AntSpriteManager.Instance.GetAntSampleAbility(13) + AntSpriteManager.Instance.GetAntSampleAbility(14) + PetManager.Instance.GetAbility();
        float fPercent = fCurrTrainerBaseHp / 100;
        float fHpTrainerPersent = fPercent * fHpPercent;

        float fCurrTrainerBaseAtk = AntSpriteManager.Instance.GetTrainerBaseAtk();

        // The mercenary, sample 14 and pet terms also appear in the HP sum above, so those calls
        // feed both stats.
        float fAtkPercent = AntSpriteManager.Instance.GetTrainerPersentAtk() + AntSpriteManager.Instance.GetBottomAbility() + AntSpriteManager.Instance.GetMercenaryAbility() + AntSpriteManager.Instance.GetAntSampleAbility(10) + AntSpriteManager.Instance.GetAntSampleAbility(11) + AntSpriteManager.Instance.GetAntSampleAbility(14) + PetManager.Instance.GetAbility();
        float fPercent2 = fCurrTrainerBaseAtk / 100;
        float fAtkTrainerPersent = fPercent2 * fAtkPercent;

        m_fAtkSpeed = AntSpriteManager.Instance.GetTrainerAtkSpeed();

        m_fMaxHp = fCurrTrainerBaseHp + fHpTrainerPersent;
        // HP is refilled to the new maximum, so calling this also heals fully.
        m_fHp = m_fMaxHp;
        m_fAtk = fCurrTrainerBaseAtk + fAtkTrainerPersent;
        m_fCriProb = AntSpriteManager.Instance.GetTrainerCriProb();
        // The pet ability value is added here as well as to both percentage sums.
        m_fCriDmg = AntSpriteManager.Instance.GetTrainerCriDmg() + PetManager.Instance.GetAbility();
        m_fDmgReduce = AntSpriteManager.Instance.GetTrainerDmgReduce();
        m_nSplash = AntSpriteManager.Instance.GetTrainerSplash();

        // 재시작
        m_isDie = false;

        m_isGo = false;
        m_isAttack = false;
        m_traierSplash.Stop();

        m_fAnimTime = 0f;
        m_fStandTime = 0f;

        m_eState = eState.E_IDLE;

        // The pet receives the final attack, speed and crit values, so it must be updated after
        // they are computed.
        PetManager.Instance.SetPetAI(m_fAtk, m_fAtkSpeed, m_fCriProb, m_fCriDmg);
    }

    /// <summary>
    /// Starts the go animation over the current state without changing m_eState. It is ignored
    /// while a go animation is already playing or once a swing has reached its hit frame.
    /// </summary>
    public void SetGo()
    {
        if (m_isGo || m_isAttack)
        {
            return;
        }

        m_listCurrBodySprite = m_listBodyGoSprite;
        m_listCurrHatSprite = m_listHatGoSprite;
        m_listCurrTopSprite = m_listTopGoSprite;
        m_listCurrBottomSprite = m_listBottomGoSprite;
        m_listCurrWeaponSprite = m_listWeaponGoSprite;
        m_nCurrMaxAnimIndex = m_nMaxGoNum;
        m_nCurrAnimIndex = 0;

        m_isGo = true;
    }

    /// <summary>
    /// Reads each saved outfit index (defaulting to 0), mirrors it onto AntSpriteManager, and
    /// fetches that part's three lists. The current lists are not changed, so the new look appears
    /// only after ResetStatus or the next animation switch.
    /// </summary>
    public void SetSprite()
    {
        m_listBodyStandSprite = AntSpriteManager.Instance.GetTrainerBodyStandAnim();
        m_listBodyAtkSprite = AntSpriteManager.Instance.GetTrainerBodyAtkAnim();
        m_listBodyGoSprite = AntSpriteManager.Instance.GetTrainerBodyGoAnim();

        ObscuredInt nCurrHat = CustomUtile.ES2_Load("Curr_Hat", 0);
        AntSpriteManager.Instance.m_nTariner_Curr_Hat = nCurrHat;
        m_listHatStandSprite = AntSpriteManager.Instance.GetTrainerHatStandAnim(nCurrHat);
        m_listHatAtkSprite = AntSpriteManager.Instance.GetTrainerHatAtkAnim(nCurrHat);
        m_listHatGoSprite = AntSpriteManager.Instance.GetTrainerHatGoAnim(nCurrHat);

        ObscuredInt nCurrTop = CustomUtile.ES2_Load("Curr_Top", 0);
        AntSpriteManager.Instance.m_nTariner_Curr_Top = nCurrTop;
        m_listTopStandSprite = AntSpriteManager.Instance.GetTrainerTopStandAnim(nCurrTop);
        m_listTopAtkSprite = AntSpriteManager.Instance.GetTrainerTopAtkAnim(nCurrTop);
        m_listTopGoSprite = AntSpriteManager.Instance.GetTrainerTopGoAnim(nCurrTop);

        ObscuredInt nCurrBottom = CustomUtile.ES2_Load("Curr_Bottom", 0);
        AntSpriteManager.Instance.m_nTariner_Curr_Bottom = nCurrBottom;
        m_listBottomStandSprite = AntSpriteManager.Instance.GetTrainerBottomStandAnim(nCurrBottom);
        m_listBottomAtkSprite = AntSpriteManager.Instance.GetTrainerBottomAtkAnim(nCurrBottom);
        m_listBottomGoSprite = AntSpriteManager.Instance.GetTrainerBottomGoAnim(nCurrBottom);

        ObscuredInt nCurrWeapon = CustomUtile.ES2_Load("Curr_Weapon", 0);
        AntSpriteManager.Instance.m_nTariner_Curr_Weapon = nCurrWeapon;
        m_listWeaponStandSprite = AntSpriteManager.Instance.GetTrainerWeaponStandAnim(nCurrWeapon);
        m_listWeaponAtkSprite = AntSpriteManager.Instance.GetTrainerWeaponAtkAnim(nCurrWeapon);
        m_listWeaponGoSprite = AntSpriteManager.Instance.GetTrainerWeaponGoAnim(nCurrWeapon);

        // The case has a single sprite rather than an animation, so it is set directly on its
        // renderer.
        ObscuredInt nCurrCase = CustomUtile.ES2_Load("Curr_Case", 0);
        AntSpriteManager.Instance.m_nTariner_Curr_Case = nCurrCase;
        m_caseRenderer.sprite = AntSpriteManager.Instance.GetTrainerCaseSprite(nCurrCase);
    }

    /// <summary>
    /// Swaps the hat's three lists and points the current hat list at the one matching the state,
    /// with go taking priority. In E_DIE and E_NONE the current list is left unchanged. The frame
    /// index is not reset, so the new lists need at least as many frames as the current index.
    /// </summary>
    public void SetSprite_Hat(int _nIndex)
    {
        m_listHatStandSprite = AntSpriteManager.Instance.GetTrainerHatStandAnim(_nIndex);
        m_listHatAtkSprite = AntSpriteManager.Instance.GetTrainerHatAtkAnim(_nIndex);
        m_listHatGoSprite = AntSpriteManager.Instance.GetTrainerHatGoAnim(_nIndex);

        switch (m_eState)
        {
            case eState.E_IDLE:
            case eState.E_STAND:
                {
                    m_listCurrHatSprite = m_listHatStandSprite;
                }
                break;
            case eState.E_ATTACK:
                {
                    m_listCurrHatSprite = m_listHatAtkSprite;
                }
                break;
        }

        // The go overlay is independent of m_eState, so it overrides whichever list the switch
        // picked.
        if (m_isGo)
        {
            m_listCurrHatSprite = m_listHatGoSprite;
        }
    }

    /// <summary>
    /// Same pattern as SetSprite_Hat, applied to the top layer.
    /// </summary>
    public void SetSprite_Top(int _nIndex)
    {
        m_listTopStandSprite = AntSpriteManager.Instance.GetTrainerTopStandAnim(_nIndex);
        m_listTopAtkSprite = AntSpriteManager.Instance.GetTrainerTopAtkAnim(_nIndex);
        m_listTopGoSprite = AntSpriteManager.Instance.GetTrainerTopGoAnim(_nIndex);

        switch (m_eState)
        {
            case eState.E_IDLE:
            case eState.E_STAND:
                {
                    m_listCurrTopSprite = m_listTopStandSprite;
                }
                break;
            case eState.E_ATTACK:
                {
                    m_listCurrTopSprite = m_listTopAtkSprite;
                }
                break;
        }

        if (m_isGo)
        {
            m_listCurrTopSprite = m_listTopGoSprite;
        }
    }

    /// <summary>
    /// Same pattern as SetSprite_Hat, applied to the bottom layer.
    /// </summary>
    public void SetSprite_Bottom(int _nIndex)
    {
        m_listBottomStandSprite = AntSpriteManager.Instance.GetTrainerBottomStandAnim(_nIndex);
        m_listBottomAtkSprite = AntSpriteManager.Instance.GetTrainerBottomAtkAnim(_nIndex);
        m_listBottomGoSprite = AntSpriteManager.Instance.GetTrainerBottomGoAnim(_nIndex);

        switch (m_eState)
        {
            case eState.E_IDLE:
            case eState.E_STAND:
                {
                    m_listCurrBottomSprite = m_listBottomStandSprite;
                }
                break;
            case eState.E_ATTACK:
                {
                    m_listCurrBottomSprite = m_listBottomAtkSprite;
                }
                break;
        }

        if (m_isGo)
        {
            m_listCurrBottomSprite = m_listBottomGoSprite;
        }
    }

    /// <summary>
    /// Same pattern as SetSprite_Hat, applied to the weapon layer.
    /// </summary>
    public void SetSprite_Weapon(int _nIndex)
    {
        m_listWeaponStandSprite = AntSpriteManager.Instance.GetTrainerWeaponStandAnim(_nIndex);
        m_listWeaponAtkSprite = AntSpriteManager.Instance.GetTrainerWeaponAtkAnim(_nIndex);
        m_listWeaponGoSprite = AntSpriteManager.Instance.GetTrainerWeaponGoAnim(_nIndex);

        switch (m_eState)
        {
            case eState.E_IDLE:
            case eState.E_STAND:
                {
                    m_listCurrWeaponSprite = m_listWeaponStandSprite;
                }
                break;
            case eState.E_ATTACK:
                {
                    m_listCurrWeaponSprite = m_listWeaponAtkSprite;
                }
                break;
        }

        if (m_isGo)
        {
            m_listCurrWeaponSprite = m_listWeaponGoSprite;
        }
    }

    /// <summary>
    /// Unlike SetSprite, this does not record the index on AntSpriteManager.
    /// </summary>
    public void SetSprite_Case(int _nIndex)
    {
        m_caseRenderer.sprite = AntSpriteManager.Instance.GetTrainerCaseSprite(_nIndex);
    }

    /// <summary>
    /// Steps the shared frame index once per m_fCurrAnimSpeed seconds, wraps it at the current
    /// frame count, and writes the indexed sprite to all five renderers.
    /// </summary>
    void Animation()
    {
        m_fAnimTime += Time.fixedDeltaTime;

        if (m_fAnimTime >= m_fCurrAnimSpeed)
        {
            // Resetting to 0 instead of subtracting drops any overshoot, so a frame can take
            // slightly longer than m_fCurrAnimSpeed.
            m_fAnimTime = 0f;

            ++m_nCurrAnimIndex;

            if (m_nCurrMaxAnimIndex <= m_nCurrAnimIndex)
            {
                m_nCurrAnimIndex = 0;

                // Once the go frames run out, the layers return to the stand animation and the
                // overlay ends.
                if (m_isGo)
                {
                    m_listCurrBodySprite = m_listBodyStandSprite;
                    m_listCurrHatSprite = m_listHatStandSprite;
                    m_listCurrTopSprite = m_listTopStandSprite;
                    m_listCurrBottomSprite = m_listBottomStandSprite;
                    m_listCurrWeaponSprite = m_listWeaponStandSprite;
                    m_nCurrMaxAnimIndex = m_nMaxStandNum;
                    m_isGo = false;
                }
            }

            // A current list that is null or shorter than the index fails here, which is why Init
            // has to run before the first physics step.
            m_bodyRenderer.sprite = m_listCurrBodySprite[m_nCurrAnimIndex];
            m_hatRenderer.sprite = m_listCurrHatSprite[m_nCurrAnimIndex];
            m_topRenderer.sprite = m_listCurrTopSprite[m_nCurrAnimIndex];
            m_bottomRenderer.sprite = m_listCurrBottomSprite[m_nCurrAnimIndex];
            m_weaponRenderer.sprite = m_listCurrWeaponSprite[m_nCurrAnimIndex];

            // Plays the go sound once per go animation, since the index moves off 3 on the next
            // advance.
            if (m_isGo && m_nCurrAnimIndex == 3)
            {
                OptionManager.Instance.PlayEffectSound(m_goClip);
            }
        }
    }

    /// <summary>
    /// Casts a 0.3-unit ray along the local x axis of m_rayTr, limited to the "ENEMY" layer. A hit
    /// counts only when the collider has one of five tags and lies within 0.2 units of the origin.
    /// On success the target kind and object are stored.
    /// </summary>
    bool CheckAttack()
    {
        m_ray = new Ray2D(m_rayTr.position, m_rayTr.right);
        // Only the first collider on the layer is returned, so a closer untagged collider on that
        // layer blocks targets behind it.
        m_rayHit = Physics2D.Raycast(m_ray.origin, m_ray.direction, 0.3f, 1 << LayerMask.NameToLayer("ENEMY"));

        if (m_rayHit.collider != null)
        {
            if (m_rayHit.collider.CompareTag("Enemy"))
            {
                // A hit between 0.2 and 0.3 units is seen by the ray but does not start an attack.
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.2f)
                {
                    m_eTarget = eTarget.E_ENEMY;
                    m_target = m_rayHit.collider.gameObject;

                    return true;
                }
            }
            else if (m_rayHit.collider.CompareTag("Boss"))
            {
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.2f)
                {
                    m_eTarget = eTarget.E_BOSS;
                    m_target = m_rayHit.collider.gameObject;

                    return true;
                }
            }
            else if (m_rayHit.collider.CompareTag("EnemyAnt"))
            {
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.2f)
                {
                    m_eTarget = eTarget.E_ENEMY_ANT;
                    m_target = m_rayHit.collider.gameObject;

                    return true;
                }
            }
            else if (m_rayHit.collider.CompareTag("AntQueen"))
            {
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.2f)
                {
                    m_eTarget = eTarget.E_ANT_QUEEN;
                    m_target = m_rayHit.collider.gameObject;

                    return true;
                }
            }
            else if (m_rayHit.collider.CompareTag("ChildTarantula"))
            {
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.2f)
                {
                    m_eTarget = eTarget.E_CHILD_TARANTULA;
                    m_target = m_rayHit.collider.gameObject;

                    return true;
                }
            }
        }

        // On failure m_eTarget and m_target keep whatever the last successful check stored.
        return false;
    }

    /// <summary>
    /// Subtracts damage after applying the percentage reduction. When HP reaches zero or below, it
    /// marks the fighter dead and enters E_DIE. Any further calls are ignored.
    /// </summary>
    public void SetDamage(double _fDmg)
    {
        if (m_isDie)
        {
            return;
        }

        // Example: 50 damage with m_fDmgReduce 20 becomes 50 − 0.5 × 20 = 40.
        _fDmg -= (_fDmg / 100) * m_fDmgReduce;

        m_fHp -= _fDmg;

        if (m_fHp <= 0)
        {
            m_isDie = true;

            m_eState = eState.E_DIE;
        }
    }

    /// <summary>
    /// Same reduction and death rule as the other overload. It also spawns a damage number at
    /// m_damageTr, including on the killing hit.
    /// </summary>
    public void SetDamage(double _fDmg, Damage.eType _eType, string _sMutant = "")
    {
        if (m_isDie) { return; }
        _fDmg -= (_fDmg / 100) * m_fDmgReduce;

        m_fHp -= _fDmg;

        if (_sMutant != string.Empty)
        {
            // The shown value is truncated toward zero, so 39.7 is shown as 39. A non-empty mutant
            // label is passed through and sets the middle one of the three boolean flags.
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)System.Math.Truncate(_fDmg), _eType, _sMutant, false, true, false);
        }
        else
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)System.Math.Truncate(_fDmg), _eType, string.Empty, false, false, false);
        }

        if (m_fHp <= 0)
        {
            m_isDie = true;

            m_eState = eState.E_DIE;
        }
    }

    /// <summary>
    /// Delegates to GameManager's ant attack sound.
    /// </summary>
    private void PlayShotSound()
    {
        GameManager.Instance.PlaySoundForAntAtk();
    }
}
