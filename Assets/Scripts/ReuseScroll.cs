/*
 * Each fixed step, passes the shared top and bottom markers to every listed ReuseContent, so each
 * one decides on its own whether its children should be active.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReuseScroll : MonoBehaviour
{

    public List<ReuseContent> m_arrReuseContent;

    public Transform m_hideTopTr;
    public Transform m_hideBottomTr;

    int nCount;

    public void CheckReuse()
    {
        nCount = m_arrReuseContent.Count;
        for (int k = 0; k < nCount; k++)
        {
            m_arrReuseContent[k].CheckReuse(m_hideTopTr, m_hideBottomTr);
        }
    }

    private void FixedUpdate()
    {
        CheckReuse();
    }
}
