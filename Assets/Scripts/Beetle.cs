/*
 * A boss that takes its per-tick behaviour from the Boss base update and supplies its own setup
 * and hit handling. Init resets every flag and timer, loads stats and animation speeds from the
 * boss table row picked by the boss code number, and starts on the first move frame. SetDamage
 * lowers HP and spawns a floating damage number. It then either ends the boss with quest credit or
 * raises the flash and stun flags that the update reads.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;
using System;
using System.Globalization;

public class Beetle : Boss
{
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void Init(int _nBossCodeNum)
    {
        // Starts in the move state with no target, so the boss walks until something comes in
        // range.
        m_nBossCodeNum = _nBossCodeNum;
        m_eTarget = eTarget.E_NONE;
        m_eState = eState.E_MOVE;

        if (m_spriteRenderer == null)
            m_spriteRenderer = GetComponent<SpriteRenderer>();
        m_spriteRenderer.color = Color.white;

        m_isAnimation = true;
        m_isDie = false;
        m_isSpawnMob = false;
        m_isStun = false;
        m_isDamage = false;
        m_isAllStop = false;
        m_isAttack = false;

        // Each stat is the "S" string of row m_nBossCodeNum in the boss table. int.Parse throws
        // FormatException for text that is not a whole number, so every integer column must hold
        // one.
        m_nAttackIndex = int.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["AtkIndex"]["S"].ToString());

        m_nSpawnMobNum = int.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["SpawnMob"]["S"].ToString());
        m_nStatusStage = int.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["StatusStage"]["S"].ToString());
        m_nStatusNum = int.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["StatusNum"]["S"].ToString());
        m_nBGNum = int.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["BackgroundNum"]["S"].ToString());

        // Floats are parsed with InvariantCulture, so a value such as "1.5" reads the same on
        // devices whose locale uses a decimal comma.
        m_fMaxHp = float.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fHp = m_fMaxHp;
        m_fAtk = float.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fAtkSpeed = float.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["AtkSpeed"]["S"].ToString(), CultureInfo.InvariantCulture);

        // m_isSetSprite keeps a repeated Init from loading the animation sprites again.
        if(!m_isSetSprite)
            SetSprite();

        m_nCurrAnimIndex = 0;
        m_fAnimTime = 0;
        m_fStandTime = 0;
        m_fDamageTime = 0;
        m_fStunTime = 0;
        m_fContinueStunTime = 0;
        m_fSpawnTickTime = 0;
        m_nSpawnMobOrderNum = 0;
        m_fMoveSpeed = 0.2f;
        m_fSpawnTime = 0.9f;

        // The first move frame is shown at once, so m_listAnimMove must hold at least one sprite.
        m_listCurrSprite = m_listAnimMove;

        m_fStandAnimSpeed = float.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["StandAnimSpeed"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fMoveAnimSpeed = float.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["MoveAnimSpeed"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fAtkAnimSpeed = float.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["AtkAnimSpeed"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fCurrAnimSpeed = m_fMoveAnimSpeed;

        m_spriteRenderer.sprite = m_listCurrSprite[0];

        m_dustScale = new Vector2(3.1f, 3.1f);
    }

    public override void SetDamage(double _fDmg, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0)
    {
        // Hits after death are ignored, so death rewards and quest counts happen only once.
        if (m_isDie)
            return;

        m_fHp -= _fDmg;

        // A mutant label takes priority over a critical. The shown number is truncated, so 123.9
        // damage displays as 123.
        if (_sMutant != string.Empty)
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (UInt64)Math.Truncate(_fDmg), _eType, _sMutant, _isCri, true, _isPlus);
        else if (_isCri)
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (UInt64)Math.Truncate(_fDmg), Damage.eType.E_CRITICAL, _sMutant, _isCri, false, _isPlus);
        else
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (UInt64)Math.Truncate(_fDmg), _eType);

        if (m_fHp <= 0)
        {
            m_isDie = true;
            m_eState = eState.E_DIE;

            GameManager.Instance.SetSpawnEnemySoul(transform.position);
            QuestManager.Instance.Check_Repeat_Quest((int)QuestManager.eRepeatType.E_BOSS, 1);
            QuestManager.Instance.Check_OnDayQuest((int)QuestManager.eOnDayType.E_BOSS, 1);

            return;
        }

        // The red tint is set only once; further hits during the flash do not set it again.
        if (!m_isDamage)
        {
            m_isDamage = true;
            m_spriteRenderer.color = new Color32(255, 50, 50, 255);
        }

        // A stun hit while already stunned does not refresh or extend m_fContinueStunTime.
        if (_isStun && !m_isStun)
        {
            m_isStun = true;
            m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
            m_fContinueStunTime = _fStunTime;
        }
    }
}
