/*
 * Keeps reusable pools of visual effects, one list for each kind. A spawn call reuses the first
 * instance whose m_isPool flag is set, and otherwise instantiates the prefab and adds it to the
 * list, so a pool only grows. ResetEffect ends the active stun and dust effects. The confetti and
 * coin particle systems are restarted on request rather than pooled. The lists are created in
 * Awake, so spawn calls must come after it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : MonoBehaviour
{
    List<LoopEffect> m_listStun;
    List<SingleEffect> m_listBoombHeart;
    List<SingleEffect> m_listBoombStar;
    List<SingleEffect> m_listDust;

    public static EffectManager Instance;
    public GameObject m_stunPrefab;
    public GameObject m_boombHeartPrefab;
    public GameObject m_boombStarPrefab;
    public GameObject m_dustPrefab;

    public GameObject m_ConfettiParticle;
    public GameObject m_CoinParticle;

    private void Awake()
    {
        Instance = this;

        m_listStun = new List<LoopEffect>();
        m_listBoombHeart = new List<SingleEffect>();
        m_listBoombStar = new List<SingleEffect>();
        m_listDust = new List<SingleEffect>();
        // Confetti is stopped at start so it plays only when PlayConfettiParticle asks.
        m_ConfettiParticle.GetComponent<ParticleSystem>().Stop();
    }

    /// <summary>
    /// Only stun and dust are ended here; heart and star effects are left to finish on their own.
    /// An item whose m_isPool is false is treated as active.
    /// </summary>
    public void ResetEffect()
    {
        int count = m_listStun.Count;

        for (int i = 0; i < count; i++)
        {
            if (!m_listStun[i].m_isPool)
            {
                m_listStun[i].EndLoop();
            }
        }

        count = m_listDust.Count;

        for (int i = 0; i < count; i++)
        {
            if (!m_listDust[i].m_isPool)
            {
                m_listDust[i].EndEffect();
            }
        }
    }

    /// <summary>
    /// Returns the instance so the caller can end the loop later. A reused instance is
    /// re-initialised with the new position and sorting.
    /// </summary>
    public LoopEffect SpawnStun(Vector2 _pos, int _nSortLayerID, int _nSortOrder)
    {
        for(int i = 0; i < m_listStun.Count; i++)
        {
            if (m_listStun[i].m_isPool)
            {
                m_listStun[i].Init(_pos, _nSortLayerID, _nSortOrder);

                return m_listStun[i];
            }
        }

        GameObject copy = Instantiate(m_stunPrefab, _pos, Quaternion.identity);
        copy.GetComponent<LoopEffect>().Init(_pos, _nSortLayerID, _nSortOrder);
        m_listStun.Add(copy.GetComponent<LoopEffect>());

        return copy.GetComponent<LoopEffect>();
    }

    public void SpawnDust(Vector2 _pos, Vector2 _localScale)
    {
        // In low-spec mode no dust is shown at all, and neither a pooled nor a new instance is
        // used.
        if(GameOption.Instance.m_lowSpecToggle.isOn)
        {
            return;
        }

        for (int i = 0; i < m_listDust.Count; i++)
        {
            if (m_listDust[i].m_isPool)
            {
                m_listDust[i].Init(_pos, 0.05f, _localScale);
                return;
            }
        }

        GameObject copy = Instantiate(m_dustPrefab, _pos, Quaternion.identity);
        copy.GetComponent<SingleEffect>().Init(_pos, 0.05f, _localScale);
        m_listDust.Add(copy.GetComponent<SingleEffect>());
    }

    /// <summary>
    /// Heart and star use the same pool-then-instantiate path as dust, without the low-spec check.
    /// </summary>
    public void SpawnBoombHeart(Vector2 _pos, Vector2 _localScale)
    {
        for (int i = 0; i < m_listBoombHeart.Count; i++)
        {
            if (m_listBoombHeart[i].m_isPool)
            {
                m_listBoombHeart[i].Init(_pos, 0.05f, _localScale);
                return;
            }
        }

        GameObject copy = Instantiate(m_boombHeartPrefab, _pos, Quaternion.identity);
        copy.GetComponent<SingleEffect>().Init(_pos, 0.05f, _localScale);
        m_listBoombHeart.Add(copy.GetComponent<SingleEffect>());
    }

    public void SpawnBoombStar(Vector2 _pos, Vector2 _localScale)
    {
        for (int i = 0; i < m_listBoombStar.Count; i++)
        {
            if (m_listBoombStar[i].m_isPool)
            {
                m_listBoombStar[i].Init(_pos, 0.05f, _localScale);
                return;
            }
        }

        GameObject copy = Instantiate(m_boombStarPrefab, _pos, Quaternion.identity);
        copy.GetComponent<SingleEffect>().Init(_pos, 0.05f, _localScale);
        m_listBoombStar.Add(copy.GetComponent<SingleEffect>());
    }

    public void PlayConfettiParticle()
    {
        // Calling Stop before Play restarts the effect from the beginning even if it is still
        // playing.
        m_ConfettiParticle.GetComponent<ParticleSystem>().Stop();
        m_ConfettiParticle.GetComponent<ParticleSystem>().Play();
    }

    public void PlayCoinParticle()
    {
        m_CoinParticle.GetComponent<ParticleSystem>().Stop();
        m_CoinParticle.GetComponent<ParticleSystem>().Play();
    }
}
