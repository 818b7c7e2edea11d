using UnityEngine;

/// <summary>
/// Crawls its object back and forth along its wall (transform.up), up to distance units either side
/// of where it started, at speed units per second, for as long as the component is enabled.
/// </summary>
public class EnemyMoveOnWall : MonoBehaviour
{
    public float speed = 1f;
    public float distance = 2f;

    private Vector3 startPos;
    private float offset;
    private int direction = 1;

    void Awake()
    {
        startPos = transform.position;
    }

    void Update()
    {
        offset += direction * speed * Time.deltaTime;
        // Turns around at either end of the stretch.
        if (Mathf.Abs(offset) >= distance)
        {
            offset = Mathf.Sign(offset) * distance;
            direction = -direction;
        }
        transform.position = startPos + transform.up * offset;
    }

    public void Reset()
    {
        offset = 0;
        direction = 1;
        transform.position = startPos;
    }
}
