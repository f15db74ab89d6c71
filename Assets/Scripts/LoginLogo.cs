/*
 * Shrinks the object's scale toward 3 on each fixed step, then snaps it to 3, plays the login
 * sound after half a second and starts login one second later.
 */
using System.Collections;

using UnityEngine;

public class LoginLogo : MonoBehaviour
{
    bool m_isLerp = true;

    Vector2 m_lerpScale = new Vector2(3f, 3f);
    private void FixedUpdate()
    {
        if (m_isLerp)
        {
            transform.localScale = Vector2.Lerp(transform.localScale, m_lerpScale, 0.08f);
            // Finishes once x is within 0.01 of 3; a start scale below 3 snaps on the first step.
            if (transform.localScale.x <= 3.01f)
            {
                transform.localScale = m_lerpScale;

                m_isLerp = false;

                StartCoroutine(Co_StartLogin());
            }
        }
    }

    IEnumerator Co_StartLogin()
    {
        yield return YieldInstructionCache.WaitForSeconds(0.5f);

        LoginManager.Instance.StartSound();

        yield return YieldInstructionCache.WaitForSeconds(1f);

        LoginManager.Instance.StartLogin();
    }
}
