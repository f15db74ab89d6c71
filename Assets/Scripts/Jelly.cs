/*
 * Animates a collected reward flying to a target and then credits it. Init places the object at a
 * spawn point and starts the first phase. FixedUpdate then runs three phases in order: growing the
 * scale toward 0.7, gliding to the target, and shrinking back toward 0.55. When shrinking ends,
 * the amount is added to Trainer by type, m_isPool is set and the object is deactivated so a later
 * Init can reuse it.
 */
using UnityEngine;

public class Jelly : MonoBehaviour {
    
    /// <summary>
    /// Filled once by Init; FixedUpdate touches it only while a phase flag is set, and only Init
    /// starts the phases.
    /// </summary>
    Transform transform;
    Vector2 m_targetPos;
    
    bool m_isScaleUp, m_isScaleDown, m_isMove;
    int m_nNum;
    bool m_isTransformChache;

    Vector2 m_originScale = new Vector2(0.55f, 0.55f);
    Vector2 m_lerpScale = new Vector2(0.7f, 0.7f);
    
    public enum eJelly { E_RED_JELLY = 0, E_RAINBOW_JELLY, E_GOLD };
    public eJelly m_eJelly;
    public bool m_isPool;

    private void FixedUpdate() {
        if (m_isScaleUp) { 
            transform.localScale = Vector2.Lerp(transform.localScale, m_lerpScale, 0.15f);
            // Lerp only approaches 0.7, so the phase ends near it and snaps; from 0.55, one step
            // gives 0.55 + 0.15 × 0.15 = 0.5725.
            if (transform.localScale.x >= 0.69f) {
                transform.localScale = m_lerpScale;

                m_isScaleUp = false;
                m_isMove = true;
            }
        } else if (m_isMove) {
            transform.position = Vector2.Lerp(transform.position, m_targetPos, 0.2f);
            if (Vector2.Distance(transform.position, m_targetPos) <= 0.03f) {
                transform.position = m_targetPos;
                
                m_isMove = false;
                m_isScaleDown = true;
            }
        } else if (m_isScaleDown) {
            transform.localScale = Vector2.Lerp(transform.localScale, m_originScale, 0.2f);
            if (transform.localScale.x <= 0.56f) {
                switch (m_eJelly) {
                    case eJelly.E_RED_JELLY: Trainer.Instance.AddRedJelly(m_nNum); break;
                    case eJelly.E_RAINBOW_JELLY: Trainer.Instance.AddRainbowJelly(m_nNum); break;
                    case eJelly.E_GOLD: Trainer.Instance.AddGold(m_nNum); break;
                }
                m_isPool = true;

                this.gameObject.SetActive(false);
            }
        }
    }

    public void Init(Vector2 _spawnPos, Vector2 _targetPos, eJelly _jellyType, int _nNum, bool isSound = true) {
        if (m_isTransformChache == false) {
            m_isTransformChache = true;
            transform = this.GetComponent<Transform>();
        }
        m_isPool = false;

        m_targetPos = _targetPos;
        m_eJelly = _jellyType;
        m_nNum = _nNum;

        transform.position = _spawnPos;

        if (isSound) {
            GameManager.Instance.PlaySoundForGainJelly();
        }
        m_isScaleUp = true;
        this.gameObject.SetActive(true);
    }

}
