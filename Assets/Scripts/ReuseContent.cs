/*
 * Shows or hides one scrolling block's children depending on its height relative to two marker
 * transforms that ReuseScroll passes in. Three states are kept: visible, hidden above the top
 * marker, and hidden below the bottom marker.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReuseContent : MonoBehaviour
{
    /// <summary>
    /// Hides Component.transform with a cached field that is filled on the first CheckReuse call.
    /// </summary>
    new Transform transform;

    bool m_isHideTop;
    bool m_isHideBottom;
    bool m_isTransformCahche;

    public List<GameObject> m_arrChildObj;

    int m_nCount;

    public void CheckReuse(Transform _hideTopTr, Transform _hideBottomTr)
    {
        if (m_isTransformCahche == false)
        {
            m_isTransformCahche = true;
            transform = GetComponent<Transform>();
        }

        // A hidden block comes back only once it is strictly inside the band. With the top marker
        // at y = 5, it hides at 5 and reappears at 4.9.
        if (m_isHideTop)
        {
            if (transform.position.y < _hideTopTr.position.y)
            {
                m_isHideTop = false;

                m_nCount = m_arrChildObj.Count;
                for (int k = 0; k < m_nCount; k++)
                {
                    m_arrChildObj[k].SetActive(true);
                }
            }
        }
        else if (m_isHideBottom)
        {
            if (transform.position.y > _hideBottomTr.position.y)
            {
                m_isHideBottom = false;

                m_nCount = m_arrChildObj.Count;
                for (int k = 0; k < m_nCount; k++)
                {
                    m_arrChildObj[k].SetActive(true);
                }
            }
        }
        else
        {
            // Hiding uses inclusive comparisons, so a block sitting exactly on a marker counts as
            // outside.
            if (transform.position.y >= _hideTopTr.position.y)
            {
                m_isHideTop = true;

                m_nCount = m_arrChildObj.Count;
                for (int k = 0; k < m_nCount; k++)
                {
                    m_arrChildObj[k].SetActive(false);
                }
            }
            else if (transform.position.y <= _hideBottomTr.position.y)
            {
                m_isHideBottom = true;

                m_nCount = m_arrChildObj.Count;
                for (int k = 0; k < m_nCount; k++)
                {
                    m_arrChildObj[k].SetActive(false);
                }
            }
        }
    }
}
