/*
 * Applies splash damage to up to a set number of targets that enter its 2D trigger. Init arms it
 * with the hit cap, attack, critical chance and damage, a dust position and scale, then activates
 * the object. Each entering collider tagged Enemy, Boss, EnemyAnt, AntQueen or ChildTarantula uses
 * one hit. It rolls for a critical, sends the damage to that tag's component, spawns dust at the
 * stored position and plays the attack sound. Once the cap is reached, further overlaps are
 * ignored until Init resets the count, and Stop deactivates the object.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public class TrainerSplash : MonoBehaviour
{
    /// <summary>
    /// Hits used so far; reset only by Init.
    /// </summary>
    ObscuredInt m_nSplashCount;
    ObscuredInt m_nSplashMax;
    ObscuredDouble m_fAtk;
    ObscuredFloat m_fCriProb;
    ObscuredFloat m_fCriDmg;

    /// <summary>
    /// Dust always spawns at this stored point, not where the collider is.
    /// </summary>
    Vector2 m_vecHitPos;
    Vector2 m_vecDustScale;

    bool m_isCri;

    public void Init(int _nSplashMax, double _fAtk, float _fCriProb, float _fCriDmg, Vector2 _hitPos, Vector2 _dustScale)
    {
        m_nSplashCount = 0;
        m_vecHitPos = _hitPos;
        m_vecDustScale = _dustScale;
        m_nSplashMax = _nSplashMax;

        m_fAtk = _fAtk;

        m_fCriProb = _fCriProb;
        m_fCriDmg = _fCriDmg;

        // Activation comes last, so trigger events only arrive after every field is set.
        gameObject.SetActive(true);
    }

    public void Stop()
    {
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision) 
    {
        // For example, with a cap of 3, a fourth entering target is ignored. Colliders with none
        // of the handled tags never use up a hit.
        if (m_nSplashCount >= m_nSplashMax)
		{
            return;
		}

        if (collision.CompareTag("Enemy"))
        {
            ++m_nSplashCount;

            double fAtk = m_fAtk;
            m_isCri = false;
            // Random.Range with float bounds can return both 0 and 100. The m_fCriProb > 0 check
            // keeps a roll of exactly 0 from counting as a critical at zero chance.
            float fRand = UnityEngine.Random.Range(0f, 100f);

            if (m_fCriProb > 0 && fRand <= m_fCriProb)
            {
                m_isCri = true;
                // The critical bonus is a percentage of the attack. For example, attack 200 with
                // m_fCriDmg 150 gives 200 + 2 × 150 = 500.
                fAtk += (fAtk / 100f) * m_fCriDmg;
            }
            // A collider tagged Enemy must carry an Enemy component.
            collision.GetComponent<Enemy>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);

            EffectManager.Instance.SpawnDust(m_vecHitPos, m_vecDustScale);

            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if (collision.CompareTag("Boss"))
        {
            ++m_nSplashCount;

            double fAtk = m_fAtk;
            m_isCri = false;
            float fRand = UnityEngine.Random.Range(0f, 100f);

            if (m_fCriProb > 0 && fRand <= m_fCriProb)
            {
                m_isCri = true;
                fAtk += (fAtk / 100f) * m_fCriDmg;
            }
            // For a boss, the damage goes to the Boss referenced by the collider's BossInfo, not
            // to the collider's own object.
            collision.GetComponent<BossInfo>().m_Boss.SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);

            EffectManager.Instance.SpawnDust(m_vecHitPos, m_vecDustScale);

            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if (collision.CompareTag("EnemyAnt"))
        {
            ++m_nSplashCount;

            double fAtk = m_fAtk;
            m_isCri = false;
            float fRand = UnityEngine.Random.Range(0f, 100f);

            if (m_fCriProb > 0 && fRand <= m_fCriProb)
            {
                m_isCri = true;
                fAtk += (fAtk / 100f) * m_fCriDmg;
            }
            // EnemyAnt takes the trainer AI as the damage source and no text argument, unlike the
            // other targets.
            collision.GetComponent<EnemyAnt>().SetDamage(fAtk, GameManager.Instance.m_trainerAI, Damage.eType.E_ANT_NORAMAL, m_isCri);

            EffectManager.Instance.SpawnDust(m_vecHitPos, m_vecDustScale);

            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if (collision.CompareTag("AntQueen"))
		{
            ++m_nSplashCount;

            double fAtk = m_fAtk;
            m_isCri = false;
            float fRand = UnityEngine.Random.Range(0f, 100f);

            if (m_fCriProb > 0 && fRand <= m_fCriProb)
            {
                m_isCri = true;
                fAtk += (fAtk / 100f) * m_fCriDmg;
            }
            collision.GetComponent<AntQueen>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);

            EffectManager.Instance.SpawnDust(m_vecHitPos, m_vecDustScale);

            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if (collision.CompareTag("ChildTarantula"))
        {
            ++m_nSplashCount;

            double fAtk = m_fAtk;
            m_isCri = false;
            float fRand = UnityEngine.Random.Range(0f, 100f);

            if (m_fCriProb > 0 && fRand <= m_fCriProb)
            {
                m_isCri = true;
                fAtk += (fAtk / 100f) * m_fCriDmg;
            }
            // The ChildTarantula tag maps to the ChildTrantula component.
            collision.GetComponent<ChildTrantula>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);

            EffectManager.Instance.SpawnDust(m_vecHitPos, m_vecDustScale);

            GameManager.Instance.PlaySoundForAntAtk();
        }
    }
}
