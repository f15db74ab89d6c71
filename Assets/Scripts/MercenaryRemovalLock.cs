/*
 * Shows a popup previewing a locked mercenary as a looping sprite animation, and lets the player
 * pay jelly pieces to unlock it. Init loads the stand, move and attack sprite lists and their
 * frame durations from the mercenary info row for the code number. It then fills the texts, routes
 * the escape handler to this popup and activates it. Init must run before FixedUpdate can animate,
 * because the sprite lists are unset until then. Confirming charges the price, unlocks the
 * mercenary and closes through the same path as cancelling.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class MercenaryRemovalLock : MonoBehaviour
{
    private List<Sprite> m_listCurrAnimSprite;
    private List<Sprite> m_listStandAnimSprite;
    private List<Sprite> m_listAttackAnimSprite;
    private List<Sprite> m_listMoveAnimSprite;

    /// <summary>
    /// Each speed is seconds per frame, compared against the time accumulated in FixedUpdate.
    /// </summary>
    private float m_fCurrAnimSpeed;
    private float m_fStandAnimSpeed;
    private float m_fMoveAnimSpeed;
    private float m_fAtkAnimSpeed;

    private float m_fElapsedTime;
    private int m_nCurrAnimIndex;
    /// <summary>
    /// Which animation is playing: 0 stand, 1 move, 2 attack.
    /// </summary>
    private int m_nCurrAnim;

    private bool m_isAnim;


    private ObscuredInt m_nPrice;

    private ObscuredInt m_nMercenaryCodeNum;

    private MercenaryPanel m_currMercenaryPanel;

    public Image m_mercenaryImage;
    public Text m_nameText;
    public Text m_priceText;
    public Text m_mercenaryAbilityText;

    public void Init(int _nMercenaryCodeNum, int _nPrice, float _fScale, MercenaryPanel _mercenaryPanel)
    {
        m_currMercenaryPanel = _mercenaryPanel;
        m_nMercenaryCodeNum = _nMercenaryCodeNum;

        m_listStandAnimSprite = AntSpriteManager.Instance.GetEnemyStandSpriteList(_nMercenaryCodeNum);
        m_listMoveAnimSprite = AntSpriteManager.Instance.GetEnemyMoveSpriteList(_nMercenaryCodeNum);
        m_listAttackAnimSprite = AntSpriteManager.Instance.GetEnemyAttackSpriteList(_nMercenaryCodeNum);

        // Playing starts on the stand animation, and frame 0 is shown at once, so the stand list
        // must hold at least one sprite.
        m_listCurrAnimSprite = m_listStandAnimSprite;

        m_mercenaryImage.sprite = m_listStandAnimSprite[0];
        m_mercenaryImage.transform.localScale = new Vector2(_fScale, _fScale);

        // Invariant culture makes a value such as "0.1" parse the same way whatever the device
        // locale.
        m_fStandAnimSpeed = float.Parse(GameManager.Instance.m_mercenaryController.m_jd_MercenaryInfo["rows"][_nMercenaryCodeNum]["StandAnimSpd"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fMoveAnimSpeed = float.Parse(GameManager.Instance.m_mercenaryController.m_jd_MercenaryInfo["rows"][_nMercenaryCodeNum]["MoveAnimSpd"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fAtkAnimSpeed = float.Parse(GameManager.Instance.m_mercenaryController.m_jd_MercenaryInfo["rows"][_nMercenaryCodeNum]["AtkAnimSpd"]["S"].ToString(), CultureInfo.InvariantCulture);

        m_fCurrAnimSpeed = m_fStandAnimSpeed;

        // The same Ability value fills both percentages in the ability text.
        int nAnt = int.Parse(GameManager.Instance.m_mercenaryController.m_jd_MercenaryInfo["rows"][_nMercenaryCodeNum]["Ability"]["S"].ToString());

        m_mercenaryAbilityText.text = string.Format("사육사 체력,공격력 <color=#FF3232FF>{0}%</color> 증가\n모든 개미 체력,공격력 <color=#FF3232FF>{1}%</color> 증가", nAnt, nAnt);

        m_nameText.text = GameManager.Instance.m_mercenaryController.m_jd_MercenaryInfo["rows"][_nMercenaryCodeNum]["Name"]["S"].ToString();
        m_priceText.text = string.Format("{0}개 필요", OptionManager.Instance.CalcMoneyToString(_nPrice));

        m_nPrice = _nPrice;

        m_nCurrAnimIndex = 0;
        m_nCurrAnim = 0;
        m_fElapsedTime = 0f;

        m_isAnim = true;

        // While the popup is open, escape cancels it instead of doing what it did before.
        GameManager.Instance.OnCurrEscape = OnClick_RemovalLock_No;
        gameObject.SetActive(true);
    }

    private void FixedUpdate()
    {
        if (m_isAnim)
        {
            // A frame advances only once elapsed time reaches the current speed. For example, with
            // a 0.02 fixed step and speed 0.1, the frame changes every 5 steps. Resetting to 0
            // drops any overshoot.
            m_fElapsedTime += Time.fixedDeltaTime;
            if (m_fElapsedTime >= m_fCurrAnimSpeed)
            {
                m_fElapsedTime = 0f;
                ++m_nCurrAnimIndex;

                //현재 애니메이션 리스트 길이 넘었으면
                if (m_nCurrAnimIndex >= m_listCurrAnimSprite.Count)
                {
                    m_nCurrAnimIndex = 0;

                    // After the last frame of a list, play moves to the next animation, cycling
                    // stand, move, attack, then stand again.
                    m_nCurrAnim++;

                    //다음 애니메이션으로
                    if (m_nCurrAnim >= 3)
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

                // After a switch the index is 0, so the move and attack lists also need at least
                // one sprite each.
                m_mercenaryImage.sprite = m_listCurrAnimSprite[m_nCurrAnimIndex];
            }
        }

    }

    public void OnClick_RemovalLock_Ok()
    {
        // If the deduction fails, nothing is unlocked and the popup stays open.
        if (!Trainer.Instance.MinusJellyPiece(m_nPrice))
        {
            GameManager.Instance.SetNotice("사각 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundNewAnt();

        GameManager.Instance.m_mercenaryController.OpenMercenary(m_nMercenaryCodeNum);

        m_currMercenaryPanel.RemovalLock();

        // Closes the popup the same way cancelling does, so escape is handed back and animation
        // stops.
        OnClick_RemovalLock_No();
    }

    public void OnClick_RemovalLock_No()
    {
        // Escape goes back to closing the mercenary panel itself.
        GameManager.Instance.OnCurrEscape = GameManager.Instance.m_mercenaryController.OnClick_CloseMercenaryPanel;
        m_isAnim = false;
        gameObject.SetActive(false);
    }
}
