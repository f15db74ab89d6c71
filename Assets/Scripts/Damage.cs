/*
 * Shows one floating combat number in the UI. Init colours the text by kind, builds the label,
 * places the object and activates it. FixedUpdate then lifts it, optionally pops its scale, and
 * MoveToUp hides it after 1.5 seconds. Calling Init again shows the same instance anew.
 */
using UnityEngine;
using UnityEngine.UI;

public class Damage : MonoBehaviour
{
    /// <summary>
    /// Picks the colours in Init: the two normal kinds use fixed colours, the rest read
    /// GameManager.DamageColor with a black outline.
    /// </summary>
    public enum eType
    {
        E_ANT_NORAMAL,
        E_ENEMY_NORMAL,
        E_CRITICAL,
        E_STUN,
        E_BLOW,
        E_BOMB,
        E_BLOOD,
        E_CURE,
        E_RAGE,
        E_REFLECT
    }

    /// <summary>
    /// Seconds since Init, summed by MoveToUp; reaching 1.5 hides the number.
    /// </summary>
    private float m_activeTime = 0f;

    private Vector2 m_localScale = new Vector2(1f, 1f);
    /// <summary>
    /// Target size of the optional pop that starts when Init passes _isLerp.
    /// </summary>
    private Vector2 m_lerpScale = new Vector2(2f, 2f);
    private float m_fMoveSpeed = 0.5f;
    private bool m_isUp;
    private bool m_isLerp;
    
    public Text m_text;
    public Outline m_outline;
    public Image m_criticalImage;
    /// <summary>
    /// False while shown, set true once the number hides itself.
    /// </summary>
    public bool m_isPool;

    private void FixedUpdate()
    {
        if (m_isUp)
        {
            MoveToUp();

            // At a factor of 0.25 per step the x scale goes 1, 1.25, 1.44, 1.58 and so on. After
            // about 11 steps it passes 1.95, snaps to 2 and the pop ends. The else branch then
            // eases it back toward 1 the same way.
            if(m_isLerp)
            {
                transform.localScale = Vector2.Lerp(transform.localScale, m_lerpScale, 0.25f);
                if (transform.localScale.x >= m_lerpScale.x - 0.05f)
                {
                    transform.localScale = m_lerpScale;
                    m_isLerp = false;
                }
            }
            else
            {
                transform.localScale = Vector2.Lerp(transform.localScale, m_localScale, 0.25f);
            }
        }    
    }

    /// <summary>
    /// Resets the timer, scale and flags on every call. Text and Outline are fetched the first time
    /// when they are not assigned.
    /// </summary>
    public void Init(ulong _sDmage, Transform _parent, Vector2 _pos, eType _eType, string _sMutant = "", bool _isCirical = false, bool _isLerp = false, bool _isPlus = false)
    {
        if(m_text == null)
        {
            m_text = GetComponent<Text>();
        }

        if (m_outline == null)
        {
            m_outline = GetComponent<Outline>();
        }

        switch (_eType)
        {
            case eType.E_ANT_NORAMAL:
                m_text.color = Color.yellow;
                m_outline.effectColor = Color.red;
                break;

            case eType.E_ENEMY_NORMAL:
                m_text.color = Color.white;
                m_outline.effectColor = Color.black;
                break;

            case eType.E_CRITICAL:
                m_text.color = GameManager.DamageColor.critiacl;
                m_outline.effectColor = Color.black;
                break;

            case eType.E_STUN:
                m_text.color = GameManager.DamageColor.stun;
                m_outline.effectColor = Color.black;
                break;

            case eType.E_BLOW:
                m_text.color = GameManager.DamageColor.blow;
                m_outline.effectColor = Color.black;
                break;

            case eType.E_BOMB:
                m_text.color = GameManager.DamageColor.bomb;
                m_outline.effectColor = Color.black;
                break;

            case eType.E_BLOOD:
                m_text.color = GameManager.DamageColor.blood;
                m_outline.effectColor = Color.black;
                break;

            case eType.E_CURE:
                m_text.color = GameManager.DamageColor.cure;
                m_outline.effectColor = Color.black;
                break;

            case eType.E_RAGE:
                m_text.color = GameManager.DamageColor.rage;
                m_outline.effectColor = Color.black;
                break;

            case eType.E_REFLECT:
                m_text.color = GameManager.DamageColor.reflect;
                m_outline.effectColor = Color.black;
                break;
        }

        if(_isCirical)
        {
            m_criticalImage.enabled = true;
        }
        else
        {
            m_criticalImage.enabled = false;
        }

        // Since the amount is unsigned, <= 0 only matches 0, which shows the label alone.
        // Otherwise the label and amount sit on two lines, with + before the amount when _isPlus
        // is set.
        if(!string.IsNullOrEmpty(_sMutant))
        {
            if (_sDmage <= 0)
            {
                m_text.text = string.Format("{0}", _sMutant);
            }
            else
            {
                if (_isPlus)
                {
                    m_text.text = string.Format("{0}\n+{1}", _sMutant, OptionManager.Instance.CalcMoneyToString(_sDmage));
                }
                else
                {
                    m_text.text = string.Format("{0}\n{1}", _sMutant, OptionManager.Instance.CalcMoneyToString(_sDmage));
                }                
            }         
        }
        else
        {
            m_text.text = OptionManager.Instance.CalcMoneyToString(_sDmage);
        }      
    
        transform.SetParent(_parent);
        transform.position = _pos;
        transform.localScale = m_localScale;
        m_isUp = true;
        m_isPool = false;
        m_isLerp = _isLerp;
        m_activeTime = 0f;
        gameObject.SetActive(true);

    }

    /// <summary>
    /// Runs from FixedUpdate, so Time.deltaTime is the fixed step and the number rises at 0.5 units
    /// per second, about 0.75 units over its life.
    /// </summary>
    private void MoveToUp()
    {
        m_activeTime += Time.deltaTime;
        if(m_activeTime >= 1.5f)
        {
            m_activeTime = 0f;
            m_isUp = false;
            m_isPool = true;
            gameObject.SetActive(false);
        }

        transform.Translate(transform.up * m_fMoveSpeed * Time.deltaTime);
    }


}
