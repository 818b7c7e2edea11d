/*
 * Runs an enemy that waits in place casting a ray along its flight direction. Once the ray hits
 * the Player layer, it flies straight along that direction for 5 seconds and then deactivates
 * itself. Dying flips it upside down and slides it 20 units down. A checkpoint respawn either
 * hides it, when it started left of the checkpoint, or restores it through Reset.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class EnemyFlyThrough : BaseMonster, IPlayerRespawnListener
{
    public float distance;

    private bool isAttack;

    public float speed;

    private float timeFly;

    public bool isRightToLeft = true;
    private Vector2 direction = new Vector2(-1f, 0f);

    private Vector3 _originPosition;

    private Vector3 _originScale;

    private Collider2D _collider2D;

    void Start()
    {
        if (!isRightToLeft)
        {
            // Reverses the default leftward direction so the enemy flies right.
            direction = direction * -1;
        }
        _originPosition = transform.position;
        _originScale = transform.localScale;
        _collider2D = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        timeFly = 0;
    }

    protected override void Update()
    {
        base.Update();

        if (!IsDie)
        {
            if (!isAttack)
            {
                Vector2 pos = new Vector2(transform.position.x, transform.position.y);
                RaycastHit2D hit = MMDebug.RayCast(pos, direction, distance, 1 << LayerMask.NameToLayer("Player"), Color.yellow, true);
                if (hit) 
                {
                    isAttack = true;
                }
            }
            else
            {
               
                transform.position = transform.position + new Vector3(direction.x, direction.y, 0f) * speed * Time.deltaTime;
                timeFly += Time.deltaTime;
                // Flight lasts a fixed 5 seconds of game time; OnEnable zeroes the timer so a
                // reactivated enemy gets a full flight.
                if (timeFly > 5)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    public void onPlayerRespawnInThisCheckpoint(CheckPoint checkpoint, ICharacterBehavior player)
    {
        // Enemies that started left of the checkpoint's x stay disabled after respawn; the rest
        // are restored to their start.
        if (_originPosition.x < checkpoint.transform.position.x)
        {
            gameObject.SetActive(false);
        }
        else
        {
            Reset();
        }
    }

    public override void Die()
    {
        base.Die();
        IsDie = true;
        Vector3 scale = transform.localScale;
        scale.y *= -1;
        transform.localScale = scale;
        _collider2D.enabled = false;
        GetComponentInParent<Animator>().enabled = false;
        StartCoroutine(MMMovement.MoveFromTo(gameObject, transform.position, transform.position + Vector3.down * 20, 2f, 0.1f));
    }

    public override void Reset()
    {
        // Stops a falling corpse still on its way down.
        StopAllCoroutines();
        IsDie = false;
        isAttack = false;
        timeFly = 0;
        transform.position = _originPosition;
        transform.localScale = _originScale;
        _collider2D.enabled = true;
        gameObject.SetActive(true);
        // The animator is turned back on only when the start point lies inside the camera view.
        if (isVisible())
        {
            GetComponentInParent<Animator>().enabled = true;
        }
    }

    public virtual bool isVisible()
    {
        Vector3 cameraPosition = Camera.main.transform.position;
        float halfHeight = Camera.main.orthographicSize;
        float halfWidth = halfHeight * Screen.width / Screen.height;
        // Camera view in world units: orthographicSize 5 on a 16:9 screen gives halfWidth about
        // 8.89. The rect adds 2 units of width and 1 of height, all on the right and top sides.
        Rect rect = new Rect(cameraPosition.x - halfWidth, cameraPosition.y - halfHeight, 2 * halfWidth + 2, 2 * halfHeight + 1);
        return rect.Contains(new Vector2(transform.position.x, transform.position.y));
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;

        Gizmos.DrawLine(transform.position, transform.position - transform.right * distance);
    }
}
