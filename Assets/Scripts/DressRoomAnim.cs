/*
 * Animates the dress-room trainer figure. Init fetches the body stand frames, and the stand frames
 * of the currently equipped hat, top, bottom and weapon, plus a single case sprite, all from
 * AntSpriteManager. FixedUpdate advances one shared frame index every 0.15 seconds of fixed time
 * and draws the matching frame on each of the five animated renderers. The SetSprite methods can
 * swap one part's frames at any time without restarting the loop.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DressRoomAnim : MonoBehaviour
{
    private float m_fCurrAnimSpeed = 0.15f;
    private float m_fAnimTime;
    /// <summary>
    /// Frames per loop for every stand list. Because the index runs from 0 to 3, the body and the
    /// four part lists must each hold at least four sprites.
    /// </summary>
    private int m_nMaxStandNum = 4;
    private int m_nMaxAtkNum = 8;
    private int m_nMaxGoNum = 7;
    private int m_nCurrAnimIndex;
    private int m_nCurrMaxAnimIndex;

    private List<Sprite> m_listBodyStandSprite;
    private List<Sprite> m_listHatStandSprite;
    private List<Sprite> m_listTopStandSprite;
    private List<Sprite> m_listBottomStandSprite;
    private List<Sprite> m_listWeaponStandSprite;

    public SpriteRenderer m_bodyRenderer;
    public SpriteRenderer m_hatRenderer;
    public SpriteRenderer m_topRenderer;
    public SpriteRenderer m_bottomRenderer;
    public SpriteRenderer m_weaponRenderer;
    public SpriteRenderer m_caseRenderer;


    private void FixedUpdate()
    {
        Animation();
    }

    public void Init()
    {
        SetSprite_Body();
        SetSprite_Hat(AntSpriteManager.Instance.m_nTariner_Curr_Hat);
        SetSprite_Top(AntSpriteManager.Instance.m_nTariner_Curr_Top);
        SetSprite_Bottom(AntSpriteManager.Instance.m_nTariner_Curr_Bottom);
        SetSprite_Weapon(AntSpriteManager.Instance.m_nTariner_Curr_Weapon);
        SetSprite_Case(AntSpriteManager.Instance.m_nTariner_Curr_Case);

        // The setters above drew at whatever index was current. Init then sets frame 0 directly
        // and resets the index, so the next tick shows frame 1.
        m_bodyRenderer.sprite = m_listBodyStandSprite[0];
        m_hatRenderer.sprite = m_listHatStandSprite[0];
        m_topRenderer.sprite = m_listTopStandSprite[0];
        m_bottomRenderer.sprite = m_listBottomStandSprite[0];
        m_weaponRenderer.sprite = m_listWeaponStandSprite[0];

        m_nCurrAnimIndex = 0;
        m_fAnimTime = 0f;
    }

    public void SetSprite_Body()
    {
        m_listBodyStandSprite = AntSpriteManager.Instance.GetTrainerBodyStandAnim();
    }

    public void SetSprite_Hat(int _nIndex)
    {
        m_listHatStandSprite = AntSpriteManager.Instance.GetTrainerHatStandAnim(_nIndex);
        // Uses the current frame index, so a part swapped in the middle of a loop stays in step
        // with the body.
        m_hatRenderer.sprite = m_listHatStandSprite[m_nCurrAnimIndex];
    }

    public void SetSprite_Top(int _nIndex)
    {
        m_listTopStandSprite = AntSpriteManager.Instance.GetTrainerTopStandAnim(_nIndex);
        m_topRenderer.sprite = m_listTopStandSprite[m_nCurrAnimIndex];
    }

    public void SetSprite_Bottom(int _nIndex)
    {
        m_listBottomStandSprite = AntSpriteManager.Instance.GetTrainerBottomStandAnim(_nIndex);
        m_bottomRenderer.sprite = m_listBottomStandSprite[m_nCurrAnimIndex];
    }

    public void SetSprite_Weapon(int _nIndex)
    {
        m_listWeaponStandSprite = AntSpriteManager.Instance.GetTrainerWeaponStandAnim(_nIndex);
        m_weaponRenderer.sprite = m_listWeaponStandSprite[m_nCurrAnimIndex];
    }

    public void SetSprite_Case(int _nIndex)
    {
        // The case is a single sprite, and Animation never changes it.
        m_caseRenderer.sprite = AntSpriteManager.Instance.GetTrainerCaseSprite(_nIndex);
    }

    private void Animation()
    {
        // Accumulates fixedDeltaTime because this runs from FixedUpdate. At 0.15 seconds per
        // frame, the four-frame loop takes 0.6 seconds of game time.
        m_fAnimTime += Time.fixedDeltaTime;
        if (m_fAnimTime >= m_fCurrAnimSpeed)
        {
            m_fAnimTime = 0f;
            m_nCurrAnimIndex++;

            if (m_nMaxStandNum <= m_nCurrAnimIndex)
            {
                m_nCurrAnimIndex = 0;
            }

            // 그림 변경
            m_bodyRenderer.sprite = m_listBodyStandSprite[m_nCurrAnimIndex];
            m_hatRenderer.sprite = m_listHatStandSprite[m_nCurrAnimIndex];
            m_topRenderer.sprite = m_listTopStandSprite[m_nCurrAnimIndex];
            m_bottomRenderer.sprite = m_listBottomStandSprite[m_nCurrAnimIndex];
            m_weaponRenderer.sprite = m_listWeaponStandSprite[m_nCurrAnimIndex];
        }
    }
}
