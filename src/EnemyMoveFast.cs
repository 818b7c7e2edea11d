/*
 * Makes a walking enemy charge when a ray ahead, at its feet or just above its head, reaches the
 * Player layer. It then plays a roll, switches to speedMax and turns off stomping for
 * timeMoveFastDefault seconds. When the timer runs out, the Rolling flag and normal speed return.
 * Detection stays off until StopMoveFast clears isMovefast and re-enables stomping.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

[RequireComponent(typeof(AISimpleWalk))]
[RequireComponent(typeof(Stompable))]
public class EnemyMoveFast : MonoBehaviour
{
    public float raylength;
    public float speedMax;
    public float timeMoveFastDefault;
    float timeMoveFast;
    float originSpeed;
    public bool isMovefast;
    AISimpleWalk walkController;
    Stompable stompable;
    CorgiController corgiController;
    Animator _animator;

    float gameObjectHeight;

    RaycastHit2D lowerHit;
    RaycastHit2D upperHit;

    // Start is called before the first frame update
    void Start()
    {
        walkController = GetComponent<AISimpleWalk>();
        stompable = GetComponent<Stompable>();
        _animator = GetComponent<Animator>();
        originSpeed = walkController.Speed;
        gameObjectHeight = GetComponent<BoxCollider2D>().size.y;
    }

    // Update is called once per frame
    void Update()
    {
        //wait to move fast
        if (!isMovefast && !_animator.GetBool("Rolling"))
        {
            lowerHit = MMDebug.RayCast(transform.position - new Vector3(0, gameObjectHeight / 2f, 0), walkController.getDirection().x * transform.right, raylength, 1 << LayerMask.NameToLayer("Player"), Color.yellow, true);
            // The upper ray starts 0.25 units above the top of the collider; both rays point along
            // the current walk direction.
            upperHit = MMDebug.RayCast(transform.position + new Vector3(0, gameObjectHeight / 2f + 0.25f, 0), walkController.getDirection().x * transform.right, raylength, 1 << LayerMask.NameToLayer("Player"), Color.yellow, true);

            if (lowerHit || upperHit)
            {
                MoveFast();
            }
        }
        else if (timeMoveFast > 0) //moving fast
        {
            timeMoveFast -= Time.deltaTime;
        }
        else //end move fast
        {
            // Runs every frame after the timer ends for as long as isMovefast stays set, holding
            // the enemy at its normal speed.
            _animator.SetBool("Rolling", false);
            walkController.Speed = originSpeed;
        }
    }

    private void MoveFast()
    {
        _animator.SetTrigger("Roll");
        _animator.SetBool("Rolling", true);
        isMovefast = true;
        timeMoveFast = timeMoveFastDefault;
        stompable.enabled = false;
        walkController.Speed = speedMax;
    }
    public void StopMoveFast()
    {
        isMovefast = false;
        stompable.enabled = true;
        walkController.Speed = originSpeed;
    }
    public void SlowDown()
    {
        // Takes effect only on the next roll, since the current walk speed is left as is.
        speedMax = 4;
        timeMoveFastDefault = 2;
    }
}
