/*
 * Open activates the object and moves its scale halfway toward 1 each fixed step, giving 0.5,
 * 0.75, 0.875 from zero. Close snaps the scale back to zero before deactivating, so the next Open
 * grows from nothing again.
 */
using UnityEngine;

public class ScaleLerpUI : MonoBehaviour
{

    private bool m_isOpen;
    private Vector2 m_openScale = new Vector2(1f, 1f);
    private Vector2 m_closeScale = new Vector2(0f, 0f);
    
    private void FixedUpdate()
    {
        if (m_isOpen)
        {
            gameObject.transform.localScale = Vector2.Lerp(gameObject.transform.localScale, m_openScale, 0.5f);
        }
    }

    public void Open()
    {
        m_isOpen = true;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        m_isOpen = false;
        gameObject.transform.localScale = m_closeScale;
        gameObject.SetActive(false);
    }
}
