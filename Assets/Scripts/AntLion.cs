/*
 * An ant-lion boss that reuses the base Boss state machine and adds its own hit handling.
 * SetDamage lowers HP and spawns a floating damage number. A hit that drops HP to zero or below
 * finishes the boss, dropping a soul and advancing the boss quests; any other hit starts a red
 * flash and possibly a stun, and the base FixedUpdate later times both out.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AntLion : Boss
{    
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void Init(int _nBossCodeNum)
    {
        base.Init(_nBossCodeNum);
        // Set after base.Init, so each Init leaves this scale in place for the dust that SpawnDust
        // shows at the moment an attack connects.
        m_dustScale = new Vector2(1.2f, 1.2f);
    }

    public override void SetDamage(double _fDmg, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0f)
    {
        // Once dead, further hits are dropped, so the soul and quest progress are granted only
        // once per life.
        if(m_isDie)
        {
            return;
        }
        m_fHp -= _fDmg;
        // The damage number is chosen in order: a non-empty mutant tag wins, then a critical, then
        // a plain hit. For example, "" with _isCri true shows E_CRITICAL. The amount is truncated,
        // so 12.7 displays as 12.
        if (_sMutant != string.Empty)
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)System.Math.Truncate(_fDmg), _eType, _sMutant, _isCri, true, _isPlus);
        }
        else if (_isCri)
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)System.Math.Truncate(_fDmg), Damage.eType.E_CRITICAL, _sMutant, _isCri, false, _isPlus);
        }
        else
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)System.Math.Truncate(_fDmg), _eType, string.Empty, false, false, false);
        }

        if (m_fHp <= 0)
        {
            // Setting E_DIE lets the next base FixedUpdate end any stun effect and deactivate this
            // object.
            m_isDie = true;
            m_eState = eState.E_DIE;
            GameManager.Instance.SetSpawnEnemySoul(transform.position);
            QuestManager.Instance.Check_Repeat_Quest((int)QuestManager.eRepeatType.E_BOSS, 1);
            QuestManager.Instance.Check_OnDayQuest((int)QuestManager.eOnDayType.E_BOSS, 1);
        }
        else
        {
            if(!m_isDamage)
            {
                m_isDamage = true;
                m_spriteRenderer.color = new Color32(255, 50, 50, 255);
            }

            // A stun never restarts while one is running. Its length goes into
            // m_fContinueStunTime, which FixedUpdate counts against.
            if(_isStun && !m_isStun)
            {
                m_isStun = true;
                m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
                m_fContinueStunTime = _fStunTime;
            }
        }
    }
}
