/*
 * Controls one ant piece on the swipe board. Each fixed step, the piece clamps itself inside the
 * SwipeManager bounds and advances its stand animation. InIt resets state, reads the lock flag and
 * mutant number saved under the ant's three-digit code, and loads sprites. CheckCompose finds the
 * nearest overlapping piece with the same code and asks GameManager to merge them. Spawn and
 * AutoCompose run coroutines that ease the piece toward a point. AutoCompose flags both pieces and
 * shows their hearts until they arrive, then merges them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class SwipeContent : MonoBehaviour
{
    /// <summary>
    /// This field hides the inherited transform property and is assigned in InIt, so InIt must run
    /// before CheckPosition or the coroutines use it.
    /// </summary>
    private Transform transform;
    private Image m_Image;
    private List<Sprite> m_listAnimSprite;

    public GameObject m_lockImage;
    public GameObject m_heartImage;

    /// <summary>
    /// Index of the next frame to show; Animation wraps it to 0 at the end of the list.
    /// </summary>
    private ObscuredInt m_nAnimIndex = 0;

    /// <summary>
    /// Starts at -1, so the first InIt always counts as a new code and loads sprites.
    /// </summary>
    public int m_nAntCodeNum = -1;


    [SerializeField]
    private ObscuredInt m_nMaxAnimIndex = 4;

    private ObscuredFloat m_fAnimTime = 0.0f;

    private Vector2 m_position = new Vector2();
    private ObscuredBool m_isTransformCache = false;

    /// <summary>
    /// Spawn movement checks this each step and stops early once it is true.
    /// </summary>
    public ObscuredBool m_isTouch = false;
    public ObscuredBool m_isSpawn = false;
    public ObscuredBool m_isAutoCompose = false;
    /// <summary>
    /// When true, CheckPosition skips clamping for this piece.
    /// </summary>
    public ObscuredBool m_isPool = false;
    public ObscuredBool m_isLock = false;
    public ObscuredBool m_isBoundaryTop;
    public ObscuredBool m_isBoundaryBottom;
    public ObscuredBool m_isBoundaryLeft;
    public ObscuredBool m_isBoundaryRight;

    private GameObject m_minDistSwipeContent;

    /// <summary>
    /// Mutant number compared against the saved value to decide whether sprites need reloading.
    /// </summary>
    private ObscuredInt m_nMutantCodeNum = 0;

    private void FixedUpdate()
    {
        CheckPosition();
        Animation();
    }

    public void InIt(int _nCodeNum)
    {
        gameObject.SetActive(true);

        if (!m_isTransformCache)
            transform = gameObject.GetComponent<Transform>();

        DisableHeart();

        // Code 5 uses the key Ant_005_Lock; a missing or 0 value leaves the piece unlocked.
        if (CustomUtile.ES2_Load(string.Format("Ant_{0}_Lock", _nCodeNum.ToString("000")), 0) == 0)
        {
            OpenLock();
        }
        else
        {
            CloseLock();
        }

        m_isAutoCompose = false;
        m_isTouch = false;
        m_isPool = false;
        m_fAnimTime = 0.0f;

        // A new code always reloads sprites. The same code goes through SetMutant, which reloads
        // only if the saved mutant number changed.
        if (m_nAntCodeNum != _nCodeNum)
        {
            m_nAntCodeNum = _nCodeNum;
            int nMutantCodeNum = CustomUtile.ES2_Load(string.Format("Ant_{0}_MutantNum", m_nAntCodeNum.ToString("000")), 0);

            if (nMutantCodeNum != m_nMutantCodeNum)
            {
                SetMutantSprite(nMutantCodeNum);
            }
            else
                SetSprite();
        }
        else
            SetMutant();


        // Shows the first frame at once, so the loaded list must not be empty.
        m_Image.sprite = m_listAnimSprite[0];
    }

    public void SetMutant()
    {
        int isMutantNum = CustomUtile.ES2_Load(string.Format("Ant_{0}_MutantNum", m_nAntCodeNum.ToString("000")), 0);

        if (m_nMutantCodeNum == isMutantNum)
            return;

        m_nMutantCodeNum = isMutantNum;

        if (isMutantNum != 0)
            SetMutantSprite(isMutantNum);
    }

    private void SetMutantSprite(int nMutantCodeNum)
    {
        m_Image = gameObject.GetComponent<Image>();
        m_listAnimSprite = AntSpriteManager.Instance.GetStandSpriteList(m_nAntCodeNum, nMutantCodeNum);
    }

    private void Animation()
    {
        m_fAnimTime += Time.fixedDeltaTime;

        // Frames change every 0.1 seconds of fixed time, so a four-frame list loops in about 0.4
        // seconds.
        if (m_fAnimTime >= 0.1f)
        {
            m_fAnimTime = 0;

            // Post-increment shows the current frame and then moves the index on, and the check
            // below wraps it.
            m_Image.sprite = m_listAnimSprite[m_nAnimIndex++];

            if (m_listAnimSprite.Count <= m_nAnimIndex)
            {
                m_nAnimIndex = 0;
            }
        }
    }

    public void OpenLock()
    {
        m_isLock = false;

        m_lockImage.SetActive(false);
    }

    public void CloseLock()
    {
        m_lockImage.SetActive(true);

        m_isLock = true;
    }

    public void EnableHeart()
    {
        m_heartImage.SetActive(true);
    }

    public void DisableHeart()
    {
        m_heartImage.SetActive(false);
    }

    public void CheckCompose()
    {
        if (m_isLock)
            return;

        // The tiny radius finds only SWIPE_ANT colliders that cover this piece's own centre point.
        Collider2D[] colls = Physics2D.OverlapCircleAll(gameObject.transform.position, 0.001f, (1 << LayerMask.NameToLayer("SWIPE_ANT")));

        float minDist = float.MaxValue;

        m_minDistSwipeContent = null;

        for (int j = 0; j < colls.Length; j++)
        {
            // Skips this piece, pieces with another code and pieces already being merged by
            // AutoCompose.
            if (colls[j].gameObject == gameObject)
                continue;

            if (colls[j].GetComponent<SwipeContent>().m_nAntCodeNum != m_nAntCodeNum)
                continue;

            if (colls[j].GetComponent<SwipeContent>().m_isAutoCompose)
                continue;

            float dist = Vector2.Distance(transform.position, colls[j].transform.position);

            if (dist < minDist)
            {
                minDist = dist;
                m_minDistSwipeContent = colls[j].gameObject;
            }
        }

        if (m_minDistSwipeContent)
        {
            // The other piece's position is used as the merge point.
            GameManager.Instance.ComposeAnt(m_nAntCodeNum, m_minDistSwipeContent.transform.position, this, m_minDistSwipeContent.GetComponent<SwipeContent>());
        }
    }

    public void SetSprite()
    {
        m_Image = gameObject.GetComponent<Image>();
        m_listAnimSprite = AntSpriteManager.Instance.GetStandSpriteList(m_nAntCodeNum, m_nMutantCodeNum);
    }

    public void Spawn(Vector2 _movePos)
    {
        StartCoroutine(Co_StartSpawn(_movePos));
    }

    private void CheckPosition()
    {
        if (m_isPool)
            return;

        // Each edge is clamped separately. For example, x of -3 with a left bound of -2.5 becomes
        // -2.5 and sets m_isBoundaryLeft for this step.
        if (transform.position.x < SwipeManager.Instance.m_fBoundaryLeft)
        {
            m_position.x = SwipeManager.Instance.m_fBoundaryLeft;
            m_position.y = transform.position.y;
            transform.position = m_position;
            m_isBoundaryLeft = true;
        }
        else
            m_isBoundaryLeft = false;

        if (transform.position.x > SwipeManager.Instance.m_fBoundaryRight)
        {
            m_position.x = SwipeManager.Instance.m_fBoundaryRight;
            m_position.y = transform.position.y;
            transform.position = m_position;
            m_isBoundaryRight = true;
        }
        else
            m_isBoundaryRight = false;

        // The vertical checks read the position again, so they see any horizontal clamp already
        // applied.
        if (transform.position.y > SwipeManager.Instance.m_fBoundaryTop)
        {
            m_position.x = transform.position.x;
            m_position.y = SwipeManager.Instance.m_fBoundaryTop;
            transform.position = m_position;
            m_isBoundaryTop = true;
        }
        else
            m_isBoundaryTop = false;

        if (transform.position.y < SwipeManager.Instance.m_fBoundaryBottom)
        {
            m_position.x = transform.position.x;
            m_position.y = SwipeManager.Instance.m_fBoundaryBottom;
            transform.position = m_position;
            m_isBoundaryBottom = true;
        }
        else
            m_isBoundaryBottom = false;
    }

    public void AutoCompose(Vector2 _movePos, SwipeContent _targetSwipeContent)
    {
        EnableHeart();
        _targetSwipeContent.EnableHeart();

        StartCoroutine(Co_StartAutoCompose(_movePos, _targetSwipeContent));
    }

    /// <summary>
    /// Places the piece at once, with no easing.
    /// </summary>
    public void Sort(float _x, float _y)
    {
        transform.position = new Vector2(_x, _y);
    }

    private IEnumerator Co_StartSpawn(Vector2 _movePos)
    {
        m_isSpawn = true;

        while (true)
        {
            if (m_isTouch)
            {
                m_isSpawn = false;
                yield break;
            }

            // Each fixed step covers 10% of the remaining distance, and the piece snaps to the
            // target once it is within 0.01.
            if (Vector2.Distance(transform.position, _movePos) <= 0.01f)
            {
                transform.position = _movePos;
                m_isSpawn = false;
                yield break;
            }

            transform.position = Vector2.Lerp(transform.position, _movePos, 0.1f);

            yield return YieldInstructionCache.WaitForFixedUpdate;
        }
    }

    private IEnumerator Co_StartAutoCompose(Vector2 _movePos, SwipeContent _targetSwipeContent)
    {
        m_isAutoCompose = true;

        // Flagging both pieces makes CheckCompose on other pieces ignore them while they move.
        _targetSwipeContent.m_isAutoCompose = true;

        while (true)
        {
            if (Vector2.Distance(transform.position, _movePos) <= 0.02f)
            {
                transform.position = _movePos;

                DisableHeart();
                _targetSwipeContent.DisableHeart();

                GameManager.Instance.ComposeAnt(m_nAntCodeNum, _movePos, this, _targetSwipeContent);
                yield break;
            }

            // Moves 8% of the remaining distance every 0.01 seconds; within 0.02 it snaps, hides
            // both hearts and merges.
            transform.position = Vector2.Lerp(transform.position, _movePos, 0.08f);

            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }
    }
}
