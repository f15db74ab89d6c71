/*
 * Plays an ant's looping sprite animation on a UI Image. Init chooses the normal or mutant sprite
 * set based on a saved mutant number. The SetSprite methods fetch stand, move and attack lists
 * from AntSpriteManager and restart at the first stand frame. FixedUpdate steps through the
 * current list and moves on to the next list each time one finishes, cycling stand, move, attack
 * and back to stand.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class DetailContentAnimation : MonoBehaviour 
{
    private List<Sprite> m_listCurrSprite;                                               // 현재 그림
    private List<Sprite> m_listStandSprite = new List<Sprite>();                         // 서있는 상태
    private List<Sprite> m_listMoveSprite = new List<Sprite>();                          // 움직이는 상태
    private List<Sprite> m_listAtkSprite = new List<Sprite>();                           // 공격하는 상태

    private int m_nCurrIndex;
    /// <summary>
    /// Holds 0, 1 or 2 for stand, move or attack, and selects the list FixedUpdate switches to
    /// after a list ends.
    /// </summary>
    private int m_nCurrAnim;
    public Image m_antImage;

    public float m_fAnimTime;

    void FixedUpdate()
    {
        // The list stays null until a SetSprite method has run, so nothing animates before then.
        if (m_listCurrSprite == null)
        {
            return;
        }

        // Inside FixedUpdate, Time.deltaTime reports the fixed step. The timer is zeroed rather
        // than reduced, so any overshoot past 0.1 is dropped and the frame changes at most once
        // per step.
        m_fAnimTime += Time.deltaTime;
        if (m_fAnimTime >= 0.1f)
        {
            m_fAnimTime = 0f;
            // The frame at the current index is shown before the index advances. With a four-frame
            // stand list, ticks show frames 0, 1, 2 and 3, then the index wraps and the next tick
            // shows move frame 0.
            m_antImage.sprite = m_listCurrSprite[m_nCurrIndex];
            ++m_nCurrIndex;

            if (m_nCurrIndex >= m_listCurrSprite.Count)
            {
                m_nCurrIndex = 0;
                ++m_nCurrAnim;

                if(m_nCurrAnim >= 3)
                {
                    m_nCurrAnim = 0;
                }

                switch(m_nCurrAnim)
                {
                    case 0: m_listCurrSprite = m_listStandSprite; break;
                    case 1: m_listCurrSprite = m_listMoveSprite; break;
                    case 2: m_listCurrSprite = m_listAtkSprite; break;
                }
            }
        }
    }
    
    public void Init(int _AntCodeNum)
    {
        // Reads a saved key such as Ant_007_MutantNum. A value of 0, which is also the default
        // when nothing is saved, selects the normal sprites.
        int nMutant = CustomUtile.ES2_Load<int>("Ant_" + _AntCodeNum.ToString("000") + "_MutantNum", 0);

        if(nMutant == 0)
        {
            SetSprite(_AntCodeNum);
        }
        else
        {
            SetMutantSprite(_AntCodeNum, nMutant);
        }
    }


    // 스프라이트 설정하기
    public void SetSprite(int _nAntCodeNum)
    {
        m_listCurrSprite = null;

        m_listStandSprite = AntSpriteManager.Instance.GetStandSpriteList(_nAntCodeNum, 0);
        m_listMoveSprite = AntSpriteManager.Instance.GetMoveSpriteList(_nAntCodeNum, 0);
        m_listAtkSprite = AntSpriteManager.Instance.GetAttackSpriteList(_nAntCodeNum, 0);


        m_listCurrSprite = m_listStandSprite;
        m_nCurrIndex = 0;
        m_nCurrAnim = 0;
        m_fAnimTime = 0f;
        // Indexing [0] requires the stand list to hold at least one sprite. SetMutantSprite has
        // the same requirement.
        m_antImage.sprite = m_listStandSprite[0];
    }

    public void SetMutantSprite(int _nAntCodeNum, int _nMutantCodeNum)
    {
        m_listCurrSprite = null;

        m_listStandSprite = AntSpriteManager.Instance.GetStandSpriteList(_nAntCodeNum, _nMutantCodeNum);
        m_listMoveSprite = AntSpriteManager.Instance.GetMoveSpriteList(_nAntCodeNum, _nMutantCodeNum);
        m_listAtkSprite = AntSpriteManager.Instance.GetAttackSpriteList(_nAntCodeNum, _nMutantCodeNum);

        m_listCurrSprite = m_listStandSprite;
        m_nCurrIndex = 0;
        m_nCurrAnim = 0;
        m_fAnimTime = 0f;
        m_antImage.sprite = m_listStandSprite[0];
    }
}
