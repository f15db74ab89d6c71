/*
 * Launches a collectible gold piece upward with a random sideways push, waits until it lands, then
 * pulls it toward a target point and credits gold on arrival. Init starts each flight and resets
 * its state, OnCollisionEnter2D marks the landing, and FixedUpdate moves through three phases:
 * falling, resting, then homing. The m_isLand, m_isDrag and m_isComplete flags hold the phase.
 * Init must run first, because it caches the Transform, Rigidbody2D and collider that FixedUpdate
 * uses.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Gold : MonoBehaviour
{
    private Transform transform;

    private Rigidbody2D m_rigidBody;
    /// <summary>
    /// The y value of 200 stays fixed, while Init replaces x on each launch with a random value
    /// from -50 to 50.
    /// </summary>
    private Vector2 m_force = new Vector2(0, 200);
    private CircleCollider2D m_coll;

    /// <summary>
    /// Added to the spawn point, so a piece appears 0.3 units above the position passed to Init.
    /// </summary>
    private Vector2 m_vecIntervalY = new Vector2(0 , 0.3f);
    private Vector2 m_targetPos;

    private bool m_isLand;          // 상자가 착지여부
    private bool m_isDrag;          // 상자가 드래그 중일때
    private bool m_isComplete;      // 상자가 코발트 스톤 위치에 도착했는지

    private float m_fStagePersent;
    private float m_fStayTime;      // 착지해서 머무는 시간을 측정하기위한 변수.

    public bool m_isPool;

    private void FixedUpdate()
    {
        // 도착했을때는 아무것도 호출하지않음.
        if (m_isComplete) return;

        // Until a qualifying collision sets m_isLand, only the Rigidbody2D moves the piece.
        if (m_isLand)
        {
            // 처음 착지할때는 정적으로 0.4초 대기.
            if (!m_isDrag)
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so the piece rests for
                // about 0.4 s of physics time.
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
                // Each step covers 15% of the remaining gap. From 3 units away, 3 × 0.85^n falls
                // to 0.2 or less after 17 steps.
                transform.position = Vector2.Lerp(transform.position, m_targetPos, 0.15f);

                if (Vector2.Distance(transform.position, m_targetPos) <= 0.2f)
                {
                    // 풀 관리를 하기위해서 isPool을 true로 변경.
                    m_isPool = true;
                    m_isComplete = true;

                    m_coll.enabled = false;

                    // 현재 맵에따라 스테이지 퍼센테이지를 더해준다.
                    int _nMapNum = (int)GameManager.Instance.m_nStatusStage * 20 + ((int)GameManager.Instance.m_nNumStage + 1);
                    // Both operands are ints, so a map number of 45 gives 0 here, and 120 gives 1.
                    m_fStagePersent = (_nMapNum / 100) * 1f;
                    
                    float _fBaseGold = AntSpriteManager.Instance.GetTrainerBaseGoldGain();
                     
                    // 메달성장에 필요한 골드량
                    float _fPersentGold = (_fBaseGold / 100f) * (AntSpriteManager.Instance.GetTrainerPersentGoldGain() + m_fStagePersent + AntSpriteManager.Instance.GetAntSampleAbility(4));

                    // With base 100, trainer percent 20, stage 0 and GetAntSampleAbility(4)
                    // returning 5, the bonus is 1 × 25 = 25, so the total is 125.
                    float _fGold = _fBaseGold + _fPersentGold;

                    Trainer.Instance.AddGold(_fGold);
                    GameManager.Instance.PlaySoundForGainGold();

                    gameObject.SetActive(false);
                }
            }
        }
    }


    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the first contact counts, so later bumps cannot restart the resting timer.
        if (m_isLand == true) return;

        // Contact with another Gold-tagged object also counts as landing, so stacked pieces still
        // start homing.
        if( collision.collider.CompareTag("Floor") || collision.collider.CompareTag("Gold"))
        {
            m_isLand = true;
        }
    }

    public void Init(Vector2 _pos , Vector2 _targetPos)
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

        transform.position = (_pos + m_vecIntervalY);
        m_targetPos = _targetPos;

        gameObject.SetActive(true);


        float _fForceX = UnityEngine.Random.Range(-50f, 50f);

        m_force.x = _fForceX;

        // With the default ForceMode2D.Force, the push is applied once, at launch.
        m_rigidBody.AddForce(m_force);
    }
}
