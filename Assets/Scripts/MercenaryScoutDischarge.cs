/*
 * Shows a confirmation dialog for recruiting or dismissing one mercenary, with the mercenary's
 * sprite animating in a loop. Init loads the stand, move and attack sprite lists and their
 * per-frame durations from the mercenary info table. It picks recruit or dismiss mode from
 * CheckScoutMercenary, points the escape handler at the cancel path and shows the object.
 * FixedUpdate then steps frames and cycles stand, move and attack. Yes calls Scout or Discharge on
 * the panel passed to Init and then closes through No, which restores the escape handler and stops
 * the animation.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class MercenaryScoutDischarge : MonoBehaviour
{
    /// <summary>
    /// Refers to one of the three lists below rather than holding its own frames, so reassigning it
    /// switches the playing animation.
    /// </summary>
    private List<Sprite> m_listCurrAnimSprite;
    private List<Sprite> m_listStandAnimSprite;
    private List<Sprite> m_listAttackAnimSprite;
    private List<Sprite> m_listMoveAnimSprite;
    
    /// <summary>
    /// Seconds each frame stays on screen for the playing animation, taken from one of the three
    /// speeds read in Init.
    /// </summary>
    private float m_fCurrAnimSpeed;
    private float m_fStandAnimSpeed;
    private float m_fMoveAnimSpeed;
    private float m_fAtkAnimSpeed;
    private float m_fElapsedTime;

    private int m_nCurrAnimIndex;
    /// <summary>
    /// Playing animation: 0 stand, 1 move, 2 attack.
    /// </summary>
    private int m_nCurrAnim;

    private bool m_isAnim;
    /// <summary>
    /// True when Yes recruits the mercenary, false when Yes dismisses it.
    /// </summary>
    private bool m_isScout;

    ObscuredInt m_nMercenaryCodeNum;
    MercenaryPanel m_currMercenaryPanel;

    public Image m_mercenaryImage;

    public Text m_nameText;
    public Text m_scoutDischargeText;

    public void Init(int _nMercenaryCodeNum, float _fScale, MercenaryPanel _mercenaryPanel)
    {
        m_currMercenaryPanel = _mercenaryPanel;

        m_nMercenaryCodeNum = _nMercenaryCodeNum;

        m_listStandAnimSprite = AntSpriteManager.Instance.GetEnemyStandSpriteList(_nMercenaryCodeNum);
        m_listMoveAnimSprite = AntSpriteManager.Instance.GetEnemyMoveSpriteList(_nMercenaryCodeNum);
        m_listAttackAnimSprite = AntSpriteManager.Instance.GetEnemyAttackSpriteList(_nMercenaryCodeNum);
        m_listCurrAnimSprite = m_listStandAnimSprite;
        // The stand list must have at least one sprite, because frame 0 is shown before the first
        // FixedUpdate.
        m_mercenaryImage.sprite = m_listStandAnimSprite[0];
        m_mercenaryImage.transform.localScale = new Vector2(_fScale, _fScale);

        // Parsed with the invariant culture so a table value such as 0.1 reads with a dot decimal
        // whatever the device locale is.
        m_fStandAnimSpeed = float.Parse(GameManager.Instance.m_mercenaryController.m_jd_MercenaryInfo["rows"][_nMercenaryCodeNum]["StandAnimSpd"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fMoveAnimSpeed = float.Parse(GameManager.Instance.m_mercenaryController.m_jd_MercenaryInfo["rows"][_nMercenaryCodeNum]["MoveAnimSpd"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fAtkAnimSpeed = float.Parse(GameManager.Instance.m_mercenaryController.m_jd_MercenaryInfo["rows"][_nMercenaryCodeNum]["AtkAnimSpd"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fCurrAnimSpeed = m_fStandAnimSpeed;

        m_nameText.text = GameManager.Instance.m_mercenaryController.m_jd_MercenaryInfo["rows"][_nMercenaryCodeNum]["Name"]["S"].ToString();

        // A true result means the mercenary is already recruited, so the dialog offers dismissal.
        if (GameManager.Instance.m_mercenaryController.CheckScoutMercenary(_nMercenaryCodeNum))
        {
            m_isScout = false;
            m_scoutDischargeText.text = "해고하시겠습니까?";
        }            
        else
        {
            m_isScout = true;
            m_scoutDischargeText.text = "영입하시겠습니까?";
        }
        
        m_nCurrAnimIndex = 0;
        m_nCurrAnim = 0;

        m_fElapsedTime = 0;
        m_isAnim = true;

        // While the dialog is open, escape cancels it, and OnClick_ScoutAndDischarge_No hands
        // escape back to the mercenary panel.
        GameManager.Instance.OnCurrEscape = OnClick_ScoutAndDischarge_No;

        gameObject.SetActive(true);
    }

    private void FixedUpdate()
    {
        if (m_isAnim)
        {
            m_fElapsedTime += Time.fixedDeltaTime;

            // The time left over past the threshold is dropped on reset; with 0.1 and a
            // fixedDeltaTime of 0.02, the frame changes about every fifth step.
            if (m_fElapsedTime >= m_fCurrAnimSpeed)
            {
                m_fElapsedTime = 0;

                ++m_nCurrAnimIndex;

                // After the last frame the animation moves to the next of the three and starts at
                // its frame 0, so every list must be non-empty; attack (2) wraps back to stand
                // (0).
                if (m_listCurrAnimSprite.Count <= m_nCurrAnimIndex)
                {
                    m_nCurrAnimIndex = 0;

                    ++m_nCurrAnim;

                    if (3 <= m_nCurrAnim)
                    {
                        m_nCurrAnim = 0;
                    }

                    switch (m_nCurrAnim)
                    {
                        case 0:
                            m_listCurrAnimSprite = m_listStandAnimSprite;
                            m_fCurrAnimSpeed = m_fStandAnimSpeed;
                            break;
                        case 1:
                            m_listCurrAnimSprite = m_listMoveAnimSprite;
                            m_fCurrAnimSpeed = m_fMoveAnimSpeed;
                            break;
                        case 2:
                            m_listCurrAnimSprite = m_listAttackAnimSprite;
                            m_fCurrAnimSpeed = m_fAtkAnimSpeed;
                            break;
                    }
                }

                m_mercenaryImage.sprite = m_listCurrAnimSprite[m_nCurrAnimIndex];
            }
        }
    }

    public void OnClick_ScoutAndDischarge_Yes()
    {
        if (m_isScout)
        {
            // When no recruit slots remain, a notice is shown and the dialog stays open.
            if(!GameManager.Instance.m_mercenaryController.CheckRemainScoutNum())
            {
                GameManager.Instance.SetNotice("더 이상 용병을 영입할 수 없습니다.");
                return;
            }

            m_currMercenaryPanel.Scout();
        }            
        else
            m_currMercenaryPanel.Discharge();

        // Both outcomes close the dialog through the same path as cancelling.
        OnClick_ScoutAndDischarge_No();        
    }

    public void OnClick_ScoutAndDischarge_No()
    {
        GameManager.Instance.OnCurrEscape = GameManager.Instance.m_mercenaryController.OnClick_CloseMercenaryPanel;

        // Stops FixedUpdate from advancing frames until the next Init sets this flag again.
        m_isAnim = false;

        gameObject.SetActive(false);
    }
}
