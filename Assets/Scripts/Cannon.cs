using UnityEngine;

// Toad의 Weapon
public class Cannon : MonoBehaviour
{
    [SerializeField]
    private Vector2 m_dustScale = new Vector2(2, 2);

    // 소환을 처리할 생성해주는 부모의 Transform Memory Caching
    private bool m_isTransformChashe = false;
    public bool m_isPool = false;
    public Rigidbody2D m_rigidBody;

    /// 함수
    ///<summary> Trigger 방식을 ON 할 때 날라가는 방식으로 </summary>
    public void Init(float _force)
    {
        // Cleared first so Fire cannot hand this ball out again while it is in flight.
        m_isPool = false;
        gameObject.SetActive(true);
        // Force accumulates on the body's current velocity, so a reused ball keeps any velocity it
        // had when disabled.
        m_rigidBody.AddForce(Vector2.right * -_force);
        m_rigidBody.AddForce(Vector2.up * 100);
    }

    // 트리거
    void OnTriggerEnter2D(Collider2D collision)
    {
        // 러닝맨 일 때
        if (collision.CompareTag("Trainer"))
        {
            collision.GetComponent<TrainerAI>().SetDamage(1000d);
            EffectManager.Instance.SpawnDust(transform.position, m_dustScale);
            // Set before deactivating so the weapon's pool scan can reuse this ball.
            m_isPool = true;
            gameObject.SetActive(false);
        }
    }
}
