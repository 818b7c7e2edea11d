/*
 * Drives a monster that fires a skull projectile every cooldownShoot seconds once an initial delay
 * is spent, either aimed at the player or in a fixed direction. In follow mode it turns each frame
 * to face the player; otherwise Start tilts it 36 degrees once, by the sign of its x scale. One
 * projectile is created on the first shot and re-armed on each later one.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class Demon : BaseMonster, IPlayerRespawnListener
{
    public SimpleProjectile skullProjectile;
    public float cooldownShoot = 5f;
    public float delay = 5f;
    public float bonusAngle;
    public bool IsFollowTarget = true;

    Vector3 distance;
    public bool isRight;
    private float degree;

    Animator _animator;
    public AudioClip attackSound;
    SimpleProjectile projectile;
    float _cooldownShoot;
    void Start()
    {
        _cooldownShoot = cooldownShoot;
        _animator = GetComponent<Animator>();
        if (isRight)
        {
            degree = 0;
        }
        else
        {
            degree = 0;
        }
        if (!IsFollowTarget)
        {
            if (Mathf.Sign(transform.localScale.x) > 0)
            {
                transform.localEulerAngles = new Vector3(0, 0, -36);
            }
            else
            {
                transform.localEulerAngles = new Vector3(0, 0, 36);
            }
        }
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        delay -= Time.deltaTime;
        if (delay > 0)
        {
            return;
        }
        // delay counts down only until it is spent; from then on every frame consumes the shot
        // cooldown.
        cooldownShoot -= Time.deltaTime;
        if (IsFollowTarget)
        {
            distance = PersistentSingleton<GameManager>.Instance.Player.transform.position - transform.position;
            distance.z = 0;
            // Angle in degrees from the monster to the player plus bonusAngle: a player 3 right
            // and 3 up gives 45 plus bonusAngle.
            float angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg + bonusAngle + degree;

            transform.localEulerAngles = new Vector3(0, 0, angle);
        }
        if (cooldownShoot < 0)
        {
            if (_isActive)
            {
                PersistentSingleton<SoundManager>.Instance.PlayOneShotUnique(attackSound, 1f, 1f);
            }
            _animator.SetTrigger("Attack");
            // Only one projectile exists per monster, so each shot moves and re-initialises the
            // previous one wherever it is.
            if (projectile == null)
            {
                projectile = Instantiate(skullProjectile);
            }
            projectile.gameObject.SetActive(true);
            projectile.transform.position = transform.position;
            projectile.transform.localScale = Vector3.one;
            Vector3 direction = Vector3.right;
            // Without following, a positive x scale fires left and a negative one fires right.
            if (Mathf.Sign(transform.localScale.x) > 0)
            {
                direction = Vector3.left;
            }
            if (IsFollowTarget)
            {
                direction = (PersistentSingleton<GameManager>.Instance.Player.transform.position - transform.position).normalized;
            }
            projectile.Initialize(gameObject, direction, Vector3.zero);
            // The cooldown restarts at the inspector value.
            cooldownShoot = _cooldownShoot;
        }
    }

    public override void Reset()
    {
    }

    public void onPlayerRespawnInThisCheckpoint(CheckPoint checkpoint, ICharacterBehavior player)
    {
    }
}
