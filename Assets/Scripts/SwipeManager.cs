/*
 * Lets the player drag SwipeContent objects on the SWIPE_ANT layer through world space. While
 * m_isSwipe is true, Update reads the first touch each frame. A touch that begins on content that
 * is not auto-composing selects it and flags it as touched. Moves shift it by the finger's
 * world-space delta. An end or cancel unflags it, calls its CheckCompose and drops the selection.
 * Boundary flags on the content block motion past the edge it sits on, and a mouse-driven routine
 * applies the same rules.
 */
using UnityEngine;

public class SwipeManager : MonoBehaviour
{
    private Ray m_ray;
    private RaycastHit2D m_rayHit;
    /// <summary>
    /// The content being dragged; null when nothing is held.
    /// </summary>
    private SwipeContent m_currSwipeContent;

    /// <summary>
    /// The finger's last world position, refreshed after every move so each delta covers one frame
    /// only.
    /// </summary>
    private float m_fPrevX, m_fPrevY;
    private float m_fCurrX, m_fCurrY;
    private float m_fMoveX, m_fMoveY;

    private Touch m_touch;
    /// <summary>
    /// Set in Awake; TutorialManager turns m_isSwipe on and off through it.
    /// </summary>
    public static SwipeManager Instance;

    public float m_fBoundaryTop;
    public float m_fBoundaryBottom;
    public float m_fBoundaryLeft;
    public float m_fBoundaryRight;

    public float m_fBoundarySpawnLeft;
    public float m_fBoundarySpawnRight;
    public float m_fBoundarySpawnTop;
    public float m_fBoundarySpawnBottom;

    private int m_nCurrTouchIndex =-1;
    private Vector2 m_movePos;
    /// <summary>
    /// When false, Update returns before reading input, so nothing can be picked or dragged.
    /// </summary>
    public bool m_isSwipe = true;


	private void Awake ()
    {
        Instance = this;

    }


    void Update ()
    {
        if (m_isSwipe == false)
            return;

        CheckSwipeForAndroid();
    } 

    /// <summary>
    /// Mouse form of the drag. Button down picks or clears the content, and button up runs
    /// CheckCompose before unflagging it. While the button is held, the content follows the cursor
    /// under the same boundary rules as MoveForTouch.
    /// </summary>
    void CheckSwipeForEditor()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Casts from the pointer along the camera ray, up to 1000 units, against the SWIPE_ANT
            // layer only. Every collider on that layer must carry SwipeContent, because its field
            // is read without a null check.
            m_rayHit = Physics2D.Raycast(m_ray.origin, m_ray.direction, 1000.0f, 1 << LayerMask.NameToLayer("SWIPE_ANT"));

            if (m_rayHit.collider != null && m_rayHit.collider.GetComponent<SwipeContent>().m_isAutoCompose == false)
            {
                m_currSwipeContent = m_rayHit.collider.GetComponent<SwipeContent>();
                m_currSwipeContent.m_isTouch = true;

                m_fPrevX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
                m_fPrevY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
            }
            else
            {
                // Clicking empty space or auto-composing content releases any content still marked
                // as touched.
                if (m_currSwipeContent)
                {
                    m_currSwipeContent.m_isTouch = false;
                }

                m_currSwipeContent = null;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (m_currSwipeContent)
            {
                m_currSwipeContent.CheckCompose();
                m_currSwipeContent.m_isTouch = false;
            }

            m_currSwipeContent = null;
        }


        if (m_currSwipeContent != null)
        {
            float fCurrX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            float fCurrY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;

            float fMoveX = fCurrX - m_fPrevX;
            float fMoveY = fCurrY - m_fPrevY;

            // Vertical and horizontal steps are applied separately, so content pinned on one axis
            // can still slide along the other.
            if (m_currSwipeContent.m_isBoundaryTop)
            {
                if (fCurrY < m_fPrevY)
                    m_currSwipeContent.gameObject.transform.position = new Vector3(m_currSwipeContent.gameObject.transform.position.x, m_currSwipeContent.gameObject.transform.position.y + fMoveY);
            }
            else if (m_currSwipeContent.m_isBoundaryBottom)
            {
                if (fCurrY > m_fPrevY)
                    m_currSwipeContent.gameObject.transform.position = new Vector3(m_currSwipeContent.gameObject.transform.position.x, m_currSwipeContent.gameObject.transform.position.y + fMoveY);
            }
            else
                m_currSwipeContent.gameObject.transform.position = new Vector3(m_currSwipeContent.gameObject.transform.position.x, m_currSwipeContent.gameObject.transform.position.y + fMoveY);



            if (m_currSwipeContent.m_isBoundaryLeft)
            {
                if (fCurrX > m_fPrevX)
                    m_currSwipeContent.gameObject.transform.position = new Vector3(m_currSwipeContent.gameObject.transform.position.x + fMoveX, m_currSwipeContent.gameObject.transform.position.y);
            }
            else if (m_currSwipeContent.m_isBoundaryRight)
            {
                if (fCurrX < m_fPrevX)
                    m_currSwipeContent.gameObject.transform.position = new Vector3(m_currSwipeContent.gameObject.transform.position.x + fMoveX, m_currSwipeContent.gameObject.transform.position.y);
            }
            else
                m_currSwipeContent.gameObject.transform.position = new Vector3(m_currSwipeContent.gameObject.transform.position.x + fMoveX, m_currSwipeContent.gameObject.transform.position.y);

  

            // Prev is refreshed even when a step was blocked, so blocked motion is dropped rather
            // than stored up.
            m_fPrevX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            m_fPrevY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
        }
    }

    /// <summary>
    /// Touch-driven drag that uses only the first touch; any other fingers are ignored.
    /// </summary>
    void CheckSwipeForAndroid()
    {
        //터치된 포인터수
        if (Input.touchCount > 0)
        {
            m_touch = Input.GetTouch(0);

            switch (m_touch.phase)
            {
                //터치하는 순간
                case TouchPhase.Began:
                    m_ray = Camera.main.ScreenPointToRay(m_touch.position);
                    m_rayHit = Physics2D.Raycast(m_ray.origin, m_ray.direction, 1000.0f, 1 << LayerMask.NameToLayer("SWIPE_ANT"));

                    // Auto-composing content cannot be grabbed. The touch then selects nothing,
                    // and its later phases do nothing.
                    if (m_rayHit.collider != null && m_rayHit.collider.GetComponent<SwipeContent>().m_isAutoCompose == false)
                    {
                        m_currSwipeContent = m_rayHit.collider.GetComponent<SwipeContent>();
                        m_currSwipeContent.m_isTouch = true;
                        m_fPrevX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
                        m_fPrevY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
                    }

                    break;
                    //터치하고 움직일 때
                case TouchPhase.Moved:

                    if (m_currSwipeContent == null)
                        break;

                    //0ms delay이지만, 사람 조작상 딜레이는 있음.
                    MoveForTouch();


                    break;
                    //터치하다 떼고 끝낼때
                case TouchPhase.Ended:

                    // Ended and Canceled both release the content: they unflag it, let it check
                    // for a compose, then forget it.
                    if (m_currSwipeContent == null)
                        break;
                    m_currSwipeContent.m_isTouch = false;
                    m_currSwipeContent.CheckCompose();
                    m_currSwipeContent = null;
                    break;
                case TouchPhase.Canceled:
                    if (m_currSwipeContent == null)
                        break;
                    m_currSwipeContent.m_isTouch = false;
                    m_currSwipeContent.CheckCompose();
                    m_currSwipeContent = null;
                    break;
            }
        }
    }


    /// <summary>
    /// Moves the held content by the finger's world delta since the last call. At the top edge only
    /// downward steps apply, at the bottom only upward, at the left only rightward and at the right
    /// only leftward. Example: prev (0, 0) and current (0.3, 0.2) with m_isBoundaryTop set. The
    /// upward 0.2 is ignored, the 0.3 x step applies, and prev becomes (0.3, 0.2).
    /// </summary>
    void MoveForTouch()
    {

        // Touch positions are screen pixels; ScreenToWorldPoint converts them to world units so
        // the deltas match transform positions.
        m_fCurrX = Camera.main.ScreenToWorldPoint(m_touch.position).x;
        m_fCurrY = Camera.main.ScreenToWorldPoint(m_touch.position).y;

        m_fMoveX = m_fCurrX - m_fPrevX;
        m_fMoveY = m_fCurrY - m_fPrevY;



        if (m_currSwipeContent.m_isBoundaryTop)
        {
            if (m_fCurrY < m_fPrevY)
            {
                m_movePos.x = m_currSwipeContent.gameObject.transform.position.x;
                m_movePos.y = m_currSwipeContent.gameObject.transform.position.y + m_fMoveY;
                m_currSwipeContent.gameObject.transform.position = m_movePos;
            }

        }
        else if (m_currSwipeContent.m_isBoundaryBottom)
        {
            if (m_fCurrY > m_fPrevY)
            {
                m_movePos.x = m_currSwipeContent.gameObject.transform.position.x;
                m_movePos.y = m_currSwipeContent.gameObject.transform.position.y + m_fMoveY;

                m_currSwipeContent.gameObject.transform.position = m_movePos;
            }
        }
        else
        {
            m_movePos.x = m_currSwipeContent.gameObject.transform.position.x;
            m_movePos.y = m_currSwipeContent.gameObject.transform.position.y + m_fMoveY;

            m_currSwipeContent.gameObject.transform.position = m_movePos;
        }


        // Reads the position the vertical step just wrote, so both axes combine within one frame.
        if (m_currSwipeContent.m_isBoundaryLeft)
        {
            if (m_fCurrX > m_fPrevX)
            {
                m_movePos.x = m_currSwipeContent.gameObject.transform.position.x + m_fMoveX;
                m_movePos.y = m_currSwipeContent.gameObject.transform.position.y;

                m_currSwipeContent.gameObject.transform.position = m_movePos;
            }



        }
        else if (m_currSwipeContent.m_isBoundaryRight)
        {
            if (m_fCurrX < m_fPrevX)
            {
                m_movePos.x = m_currSwipeContent.gameObject.transform.position.x + m_fMoveX;
                m_movePos.y = m_currSwipeContent.gameObject.transform.position.y;

                m_currSwipeContent.gameObject.transform.position = m_movePos;
            }
        }
        else
        {
            m_movePos.x = m_currSwipeContent.gameObject.transform.position.x + m_fMoveX;
            m_movePos.y = m_currSwipeContent.gameObject.transform.position.y;

            m_currSwipeContent.gameObject.transform.position = m_movePos;
        }





        m_fPrevX = Camera.main.ScreenToWorldPoint(m_touch.position).x;
        m_fPrevY = Camera.main.ScreenToWorldPoint(m_touch.position).y;
    }
}
