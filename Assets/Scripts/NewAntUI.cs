/*
 * Shows a newly obtained ant. SetSprite loads its stand, move and attack frame lists and its name,
 * and FixedUpdate plays one frame about every 0.1 seconds, cycling stand, move, attack and back to
 * stand. During a tutorial, Init moves the object under the tutorial panel, and OnClick_Ok ends
 * the tutorial before destroying the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class NewAntUI : MonoBehaviour
{
    private List<Sprite> m_listStandSprite = new List<Sprite>();
    private List<Sprite> m_listMoveSprite = new List<Sprite>();
    private List<Sprite> m_listAtkSprite = new List<Sprite>();

    private List<Sprite> m_listCurrSprite;

    private int m_nCurrIndex;
    private int m_nCurrAnim;

    public Image m_antImage;
    public Text m_antNameText;

    public float m_fAnimTime;

    void FixedUpdate()
    {
        if (m_listCurrSprite == null)
        {
            return;
        }

        // Inside FixedUpdate, Time.deltaTime is the fixed step, so frame timing follows the
        // physics rate; time past 0.1 is dropped when the timer resets.
        m_fAnimTime += Time.deltaTime;

        if (m_fAnimTime>=0.1f)
        {
            m_fAnimTime = 0f;
            // The frame is shown before the index advances; after a list's last frame the next
            // list starts at index 0.
            m_antImage.sprite = m_listCurrSprite[m_nCurrIndex];
            m_nCurrIndex++;
            if (m_nCurrIndex >= m_listCurrSprite.Count)
            {
                m_nCurrIndex = 0;
                m_nCurrAnim++;
                // m_nCurrAnim wraps from 2 back to 0, so the order is stand, move, attack, then
                // stand again.
                if (m_nCurrAnim>=3)
                {
                    m_nCurrAnim = 0;
                }

                switch (m_nCurrAnim)
                {
                    case 0:
                        m_listCurrSprite = m_listStandSprite;
                        break;
                    case 1:
                        m_listCurrSprite = m_listMoveSprite;
                        break;
                    case 2:
                        m_listCurrSprite = m_listAtkSprite;
                        break;
                }
            }
        }
    }


    public void Init(int _AntCodeNum)
    {
        SetSprite(_AntCodeNum);

        if (TutorialManager.Instance.m_isTutorial)
        {
            transform.SetParent(TutorialManager.Instance.m_tutorialPanel.transform);
        }
    }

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

        // Shows the first stand frame at once; an empty stand list throws here.
        m_antImage.sprite = m_listStandSprite[0];
        m_antNameText.text = AntSpriteManager.Instance.GetAntName(_nAntCodeNum);
    }

    public void OnClick_Ok()
    {
        if (TutorialManager.Instance.m_isTutorial)
        {
            TutorialManager.Instance.EndTutorial();
        }

        Destroy(gameObject);
    }
}
