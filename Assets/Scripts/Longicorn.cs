/*
 * A boss that uses the base update and setup but survives its first lethal hit. Init grants one
 * revive charge. SetDamage spends that charge to refill HP and show a full-heal number instead of
 * dying, and the next lethal hit ends the boss with quest credit.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;
using System;

public class Longicorn : Boss
{
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void Init(int _nBossCodeNum)
    {
        base.Init(_nBossCodeNum);

        m_dustScale = new Vector2(3.1f, 3.1f);
        // One charge means exactly one revive per Init.
        m_nSkillCount = 1;
    }

    public override void SetDamage(double _fDmg, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0)
    {
        if (m_isDie)
            return;

        m_fHp -= _fDmg;

        if (_sMutant != string.Empty)
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (UInt64)Math.Truncate(_fDmg), _eType, _sMutant, _isCri, true, _isPlus);
        else if (_isCri)
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (UInt64)Math.Truncate(_fDmg), Damage.eType.E_CRITICAL, _sMutant, _isCri, false, _isPlus);
        else
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (UInt64)Math.Truncate(_fDmg), _eType);

        if (m_fHp <= 0)
        {
            // With max HP 1000, HP 50 and an 80-point hit, HP reaches -30, the heal number 1000 is
            // shown, HP returns to 1000 and the charge drops to 0. The method then carries on to
            // the tint and stun steps.
            if (m_nSkillCount > 0)
            {
                // The heal is shown as the truncated max HP, with the label text and the plus flag
                // set.
                GameManager.Instance.SetSpawnDamage(m_damageTr.position, (UInt64)Math.Truncate(m_fMaxHp), Damage.eType.E_CURE, "회복 100%", false, true, true);

                m_fHp = m_fMaxHp;
                m_nSkillCount--;
            }
            else
            {
                m_isDie = true;
                m_eState = eState.E_DIE;

                GameManager.Instance.SetSpawnEnemySoul(transform.position);
                QuestManager.Instance.Check_Repeat_Quest((int)QuestManager.eRepeatType.E_BOSS, 1);
                QuestManager.Instance.Check_OnDayQuest((int)QuestManager.eOnDayType.E_BOSS, 1);
                return;
            }
        }

        if (!m_isDamage)
        {
            m_isDamage = true;
            m_spriteRenderer.color = new Color32(255, 50, 50, 255);
        }

        if (_isStun && !m_isStun)
        {
            m_isStun = true;
            m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
            m_fContinueStunTime = _fStunTime;
        }
    }
}
