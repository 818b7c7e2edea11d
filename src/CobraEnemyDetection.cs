/*
 * Casts numberRaycast parallel rays forward and tells the CobraController to attack whenever any
 * of them hits layerEnemy.
 */
using UnityEngine;
using MoreMountains.Tools;

public class CobraEnemyDetection : MonoBehaviour
{

    public CobraController cobraController;

    public float boxHeight;
    public float boxWidth;
    public int numberRaycast;
    public LayerMask layerEnemy;

    // Start is called before the first frame update
    void Start()
    {
        boxHeight = GetComponent<BoxCollider2D>().size.y;
        boxWidth = GetComponent<BoxCollider2D>().size.x;
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < numberRaycast; i++)
        {
            Vector3 offset = transform.position;
            // Spreads the rays evenly over the collider height: with 3 rays and boxHeight 2 the
            // offsets are -1, 0 and +1.
            offset.y += (float)i/(numberRaycast-1) * boxHeight - boxHeight / 2;
            RaycastHit2D hit = MMDebug.RayCast(offset, transform.right, boxWidth / 2, layerEnemy, Color.red, true);
            if (hit)
            {
                Debug.Log("Attack");
                cobraController.Attack();
            }
        }
    }
}
