using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shares yield instructions so coroutines don't allocate a new one each wait; WaitForSeconds is kept
/// per duration.
/// </summary>
public static class YieldInstructionCache
{
    public static readonly WaitForFixedUpdate WaitForFixedUpdate = new WaitForFixedUpdate();

    static Dictionary<float, WaitForSeconds> m_dicWaitForSeconds = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds WaitForSeconds(float fSeconds)
    {
        WaitForSeconds wfs;
        if (!m_dicWaitForSeconds.TryGetValue(fSeconds, out wfs))
        {
            wfs = new WaitForSeconds(fSeconds);
            m_dicWaitForSeconds.Add(fSeconds, wfs);
        }
        return wfs;
    }
}
