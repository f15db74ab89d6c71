/*
 * Drops a mileage pickup that behaves like the gold piece. It is launched by Init, lands on a
 * Floor- or Gold-tagged collider, rests about 0.4 s, and then eases toward the target point. On
 * arrival it adds the amount rolled in Init to the trainer's mileage. Init must be called first,
 * because it caches the components and clears the phase flags.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Mileage : MonoBehaviour
{
    private Transform transform;

    private Rigidbody2D m_rigidBody;
    /// <summary>
    /// Init overwrites x on each launch with a random value from -50 to 50, while y stays 200.
    /// </summary>
    private Vector2 m_force = new Vector2(0, 200);
    private CircleCollider2D m_coll;

    private Vector2 m_vecIntervalY = new Vector2(0 , 0.3f);
    private Vector2 m_targetPos;

    private bool m_isLand;          // 상자가 착지여부
    private bool m_isDrag;          // 상자가 드래그 중일때
    private bool m_isComplete;      // 상자가 코발트 스톤 위치에 도착했는지

    private float m_fStagePersent;
    private float m_fStayTime;      // 착지해서 머무는 시간을 측정하기위한 변수.
    private int m_nNum;             // 획득하는 마일리지양.

    public bool m_isPool;

    void FixedUpdate()
    {
        // 도착했을때는 아무것도 호출하지않음.
        if (m_isComplete) return;

        if (m_isLand)
        {
            // 처음 착지할때는 정적으로 0.4초 대기.
            if (!m_isDrag)
            {
                // Time.deltaTime here is the fixed step, so the rest lasts about 0.4 s of physics
                // time.
                m_fStayTime += Time.deltaTime;

                if (m_fStayTime >= 0.4f)
                {
                    m_isDrag = true;
                    m_fStayTime = 0;
                }
            }
            // 0.4초가 지났을때부터 동적으로 이동하여 코발트 스톤에 흡수.
            else
            {
                // Each step closes 15% of the remaining distance. The pickup finishes once it is
                // within 0.2 units.
                transform.position = Vector2.Lerp(transform.position, m_targetPos, 0.15f);

                if (Vector2.Distance(transform.position, m_targetPos) <= 0.2f)
                {
                    // 풀 관리를 하기위해서 isPool을 true로 변경.
                    m_isPool = true;
                    m_isComplete = true;


                    m_coll.enabled = false;

                    // The amount was fixed in Init and is not recomputed at arrival.
                    Trainer.Instance.AddMileage(m_nNum);
                    GameManager.Instance.PlaySoundForGainMileage();

                    gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the first contact sets the landing, so further collisions are ignored.
        if (m_isLand == true) return;

        if( collision.collider.CompareTag("Floor") || collision.collider.CompareTag("Gold"))
        {
            m_isLand = true;
        }
    }

    /// <summary>
    /// Caches components on the first call and resets flight state, so pooled instances can be
    /// relaunched. The integer Random.Range excludes its upper bound. Below stage 301 the amount is
    /// 1 or 2. At stage 301, (300 / 300) = 1 gives Range(2, 5), which is 2 to 4. At stage 650 it
    /// gives Range(4, 7), which is 4 to 6.
    /// </summary>
    public void Init(Vector2 _pos , Vector2 _targetPos , int _nStage)
    {
        if (m_rigidBody == null)
        {
            transform = GetComponent<Transform>();
            m_rigidBody = GetComponent<Rigidbody2D>();
        }

        if( m_coll == null) m_coll = GetComponent<CircleCollider2D>();

        m_coll.enabled = true;

        m_isPool = false;

        m_isLand = false;
        m_isDrag = false;
        m_isComplete = false;

        m_fStayTime = 0f;

        // 스테이지에 따라서 마일리지 획득양이 결정됨.
        if (_nStage < 301)
            m_nNum = UnityEngine.Random.Range(1, 3);
        else
            m_nNum = UnityEngine.Random.Range(2 * ((_nStage - 1) / 300), 2 * ((_nStage - 1) / 300) + 3);

        transform.position = (_pos + m_vecIntervalY);
        m_targetPos = _targetPos;

        gameObject.SetActive(true);


        float _fForceX = UnityEngine.Random.Range(-50f, 50f);

        m_force.x = _fForceX;

        // The force is applied once with the default ForceMode2D.Force.
        m_rigidBody.AddForce(m_force);
    }
}
