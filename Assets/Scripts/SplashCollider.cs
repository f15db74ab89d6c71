/*
 * Applies a stored attack value to any trainer, ant or mercenary that enters this trigger. Init
 * must run first to set the damage and the boss that ant and mercenary hits are credited to.
 */
using UnityEngine;

// 몬스터의 Range 스킬을 위한 Box Collider
public class SplashCollider : MonoBehaviour
{
    // 넘겨 받을 공격력
    private double m_fAtk = 0;
    /// <summary>
    /// Passed as the attacker to ant and mercenary SetDamage; trainer damage takes no attacker.
    /// </summary>
    private Boss m_boss = null;

    public void Init(double _fAtk, Boss _boss)
    {
        m_fAtk = _fAtk;
        m_boss = _boss;
    }

    // 트리거 일 때
    void OnTriggerEnter2D(Collider2D collision)
    {
        // 츈식이
        if (collision.CompareTag("Trainer"))
        {
            GameManager.Instance.PlaySoundForAntAtk();
            collision.GetComponent<TrainerAI>().SetDamage(m_fAtk);
        }
        // 개미 계열
        else if (collision.CompareTag("Ant"))
        {
            collision.GetComponent<Ant>().SetDamage(m_fAtk, m_boss);
            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if (collision.CompareTag("Mercenary"))
        {
            GameManager.Instance.PlaySoundForAntAtk();
            collision.GetComponent<Mercenary>().SetDamage(m_fAtk, m_boss);
        }
    }
}
