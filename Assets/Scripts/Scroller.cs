/*
 * Moves the object up from its start position in a loop, with Mathf.Repeat keeping the offset
 * within [0, tileSizeZ).
 */
using UnityEngine;

public class Scroller : MonoBehaviour
{
    Vector3 startPosition;

    public float scrollSpeed;
    public float tileSizeZ = 1f;

    void Start()
    {
        startPosition = transform.position;
    }

    void Update()
    {
        float newPosition = Mathf.Repeat(Time.time * scrollSpeed, tileSizeZ);
        transform.position = startPosition + Vector3.up * newPosition;
    }
}
