/*
 * Runs a spawner that patrols around its start point and drops walking enemies when the player is
 * below it. It carries one held, inert child; when a downward ray finds the player within range,
 * Spawn releases that child. The spawner then moves out one way, turns, fetches a new child and
 * comes back while a timer blocks the next spawn. listMonster tracks every created enemy so
 * maxEnemy caps how many exist, and Reset destroys them all and restarts the cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class EnemySpawner : BaseMonster, IPlayerRespawnListener
{
    public GameObject enemyObj;
    public float range, speedMove, timeSpawnDefault;
    public int maxEnemy;
    public Transform spawmPos;
    public GameObject currentChild;

    private bool canSpawn = true;
    private float timeMoveOut;

    public float SpeedMoveOut;
    private bool isMoveOut;
    List<GameObject> listMonster = new List<GameObject>();
    private int direction = 1;
    Vector3 startPos;
    protected Vector2 _direction;
    protected Vector2 _startPosition;
    protected Vector2 _initialDirection;
    protected Vector3 _initialScale;
    protected Animator _animator;

    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.position;
    }



    protected virtual void Awake()
    {
        _startPosition = transform.position;
        _initialScale = transform.localScale;
        if (GetComponent<Animator>() != null)
        {
            _animator = GetComponent<Animator>();
        }
    }

    private void OnEnable()
    {
        StartCoroutine(IEGetChild());
    }

    void FixedUpdate()
    {
        //avoid enable monster update because of animation
        if (!IsDie)
        {
            //detect player
            if (canSpawn)
            {
                Vector2 pos = new Vector2(transform.position.x, transform.position.y);
                // Three straight-down rays 20 units long, 1.5 units left, right and at the centre;
                // a hit counts only if its x lies within range of startPos.
                RaycastHit2D hitLeft = MMDebug.RayCast(pos + new Vector2(-1.5f, 0), -Vector3.up, 20, 1 << LayerMask.NameToLayer("Player"), Color.yellow, true);
                RaycastHit2D hitRight = MMDebug.RayCast(pos - new Vector2(-1.5f, 0), -Vector3.up, 20, 1 << LayerMask.NameToLayer("Player"), Color.yellow, true);
                RaycastHit2D hitCentre = MMDebug.RayCast(pos - new Vector2(0, 0), -Vector3.up, 20, 1 << LayerMask.NameToLayer("Player"), Color.yellow, true);
                bool isSpawn = false;
                if (hitLeft)
                {
                    if (Mathf.Abs(hitLeft.point.x - startPos.x) < range)
                    {
                        isSpawn = true;
                    }
                }
                if (hitRight)
                {
                    if (Mathf.Abs(hitRight.point.x - startPos.x) < range)
                    {
                        isSpawn = true;
                    }
                }
                if (hitCentre)
                {
                    if (Mathf.Abs(hitCentre.point.x - startPos.x) < range)
                    {
                        isSpawn = true;
                    }
                }
                if (isSpawn)
                {
                    Spawn();
                }

                //move
                gameObject.transform.position += new Vector3(speedMove * direction * 0.02f, 0, 0);

                // distance times direction is positive only on the side being walked toward, so
                // with range 5 and direction 1 the flip comes once x passes startPos.x + 5.
                float distance = transform.position.x - startPos.x;
                if (distance * direction > range)
                {
                    Flip();
                }
            }
            else if (timeMoveOut > 0)
            {
                // While spawning, the spawner first moves toward +x for timeMoveOut seconds, then
                // after the turn below it moves back toward -x for the same time.
                timeMoveOut -= Time.deltaTime;
                if (isMoveOut)
                {
                    gameObject.transform.position += new Vector3(SpeedMoveOut, 0, 0) * Time.deltaTime;
                }
                else
                {
                    gameObject.transform.position -= new Vector3(SpeedMoveOut, 0, 0) * Time.deltaTime;
                }
            }
            else if (isMoveOut)
            {
                // Reached when the outward leg ends, this restarts the timer for the return leg.
                // With timeSpawnDefault 3 each leg is 1.75 seconds, but canSpawn returns after 3
                // seconds, when patrolling resumes and cuts the return leg to about 1.25.
                timeMoveOut = (timeSpawnDefault + 0.5f) / 2;
                isMoveOut = false;
                Flip();
                GetChildren();
            }
        }
    }

    void Spawn()
    {
        // currentChild is null when maxEnemy was reached, so the spawn then only runs the move-out
        // without releasing an enemy.
        if (currentChild != null)
        {
            currentChild.GetComponent<CorgiController>().enabled = true;
            currentChild.GetComponent<AISimpleWalk>().enabled = true;
            currentChild.GetComponent<Animator>().enabled = true;
            currentChild.GetComponent<Collider2D>().enabled = true;
            currentChild.transform.parent = transform.parent;
            // Reparenting to the spawner's parent means the child no longer moves with the
            // spawner; its walk direction follows the sign of the spawner's x scale.
            currentChild.GetComponent<AISimpleWalk>().SetDirection(transform.localScale.x < 0);
            currentChild = null;
        }
        StartCoroutine(IEWaitForNewSpawn());
    }

    void GetChildren()
    {
        // Walks backward so RemoveAt skips no entries; destroyed enemies compare equal to null and
        // are dropped, freeing room under maxEnemy.
        for (int i = listMonster.Count - 1; i >= 0; i--)
        {
            if (listMonster[i] == null)
            {
                listMonster.RemoveAt(i);
            }
        }
        if (listMonster.Count < maxEnemy)
        {
            currentChild = Instantiate(enemyObj);
            listMonster.Add(currentChild);
            currentChild.transform.parent = transform;
            currentChild.transform.position = spawmPos.position;
            currentChild.transform.localScale = spawmPos.localScale;
            // The held child sits at spawmPos under the spawner with walking, physics, animation
            // and collision off, so it rides along inertly until Spawn.
            currentChild.GetComponent<AISimpleWalk>().enabled = false;
            currentChild.GetComponent<CorgiController>().enabled = false;
            currentChild.GetComponent<Animator>().enabled = false;
            currentChild.GetComponent<Collider2D>().enabled = false;
        }
    }

    IEnumerator IEWaitForNewSpawn()
    {
        canSpawn = false;
        isMoveOut = true;
        // Flip gives direction 1 when the x scale is negative, so every move-out starts facing the
        // same way.
        if (direction != 1)
        {
            Flip();
        }
        timeMoveOut = (timeSpawnDefault + 0.5f) / 2;
        yield return new WaitForSeconds(timeSpawnDefault);
        canSpawn = true;

    }
    IEnumerator IEGetChild()
    {
        yield return new WaitForSeconds(1);
        GetChildren();
    }

    private void Flip()
    {
        Vector3 localScale = transform.localScale;
        localScale.x *= -1;
        transform.localScale = localScale;
        direction = transform.localScale.x < 0f ? 1 : -1;
    }

    public void onPlayerRespawnInThisCheckpoint(CheckPoint checkpoint, ICharacterBehavior player)
    {
        Reset();
    }

    public override void Die()
    {
        base.Die();
        Vector3 scale = transform.localScale;
        scale.y *= -1;
        transform.localScale = scale;
        GetComponent<Collider2D>().enabled = false;
        // The added Rigidbody2D lets the corpse fall; Reset removes it.
        gameObject.AddComponent<Rigidbody2D>();
        IsDie = true;
    }

    public override void Reset()
    {
        direction = 1;
        IsDie = false;
        transform.localScale = _initialScale;
        transform.position = _startPosition;
        GetComponent<Collider2D>().enabled = true;
        canSpawn = true;
        if (GetComponent<Rigidbody2D>() != null)
        {
            Destroy(GetComponent<Rigidbody2D>());
        }

        // Toggling the object stops its running coroutines and re-runs OnEnable, which fetches a
        // fresh child after 1 second.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        for (int i = 0; i < listMonster.Count; i++)
        {
            Destroy(listMonster[i]);
        }
        listMonster = new List<GameObject>();
    }

    IEnumerator DestroyMonster()
    {
        yield return new WaitForSeconds(2);
        GetChildren();
    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        // Outlines the area the rays and range check cover: 2 * range wide and 20 units down.
        Gizmos.DrawWireCube(transform.position - new Vector3(0, 10, 0), new Vector3(range * 2, 20, 0));
    }
}
