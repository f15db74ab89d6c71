/*
 * Plays a pet's preview animation on a UI Image. Init loads stand and attack frame lists from
 * PetManager when the pet code changes, then restarts at stand frame 0. Animation runs every fixed
 * step and advances a frame every 0.1 seconds. It alternates between the stand list and the attack
 * list each time a list finishes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PetContentAnim : MonoBehaviour
{
    private float m_fAnimSpeed = 0.1f;

    private List<Sprite> m_listCurrAnim;
    private List<Sprite> m_listStandAnim;
    private List<Sprite> m_listAtkAnim;

    private int m_nPetCodeNum;
    private int m_nCurrAnimIndex;
    private float m_fAnimTime;
    private int m_nCurrAnimState;

    public Image m_image;


    private void FixedUpdate()
    {
        Animation();
    }

    public void Init(int _nPetCodeNum)
    {
        // Lists are fetched only for a new code, so calling Init again with the same pet reuses
        // them. In either case playback restarts at stand frame 0.
        if (m_nPetCodeNum != _nPetCodeNum)
        {
            m_nPetCodeNum = _nPetCodeNum;
            SetSprite();
        }

        m_listCurrAnim = m_listStandAnim;
        m_nCurrAnimIndex = 0;
        m_fAnimTime = 0f;
        m_nCurrAnimState = 0;

        m_image.sprite = m_listCurrAnim[0];
    }

    public void SetSprite()
    {
        // PetManager's lists are indexed one below this code, so pet 3 loads index 2.
        m_listStandAnim = PetManager.Instance.GetStandSprite(m_nPetCodeNum - 1);
        m_listAtkAnim = PetManager.Instance.GetAtkSprite(m_nPetCodeNum - 1);
    }

    private void Animation()
    {
        m_fAnimTime += Time.fixedDeltaTime;
        if (m_fAnimTime >= m_fAnimSpeed)
        {
            m_fAnimTime = 0f;
            m_nCurrAnimIndex++;

            // When a list ends, the state flips between 0 (stand) and 1 (attack). For example, a
            // three-frame stand list shows frames 1 and 2 after Init, then attack frame 0.
            if (m_listCurrAnim.Count <= m_nCurrAnimIndex)
            {
                m_nCurrAnimIndex = 0;
                ++m_nCurrAnimState;

                if (m_nCurrAnimState > 1)
                {
                    m_nCurrAnimState = 0;
                }

                switch (m_nCurrAnimState)
                {
                    case 0:
                        m_listCurrAnim = m_listStandAnim;
                        break;

                    case 1:
                        m_listCurrAnim = m_listAtkAnim;
                        break;
                }
            }

            // 그림 변경
            m_image.sprite = m_listCurrAnim[m_nCurrAnimIndex];
        }
    }
}
