/*
 * Cycles a fire hazard between a Small and a Big state, each lasting cooldownFire seconds once the
 * delay is spent. Each state sets both particle systems' size and speed, the sound volume and the
 * damage collider. Start applies the starting state once and Update re-applies it every frame.
 * Entering Big starts one FireAttack coroutine that grows the collider upward, and leaving Big
 * stops it so the next Big phase starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.CorgiEngine;

public class FireStorm : MonoBehaviour
{
    [Header("Config")]
    public float delay;
    public FireState fireState;
    float cooldown;
    public float cooldownFire = 5;
    public float fireSpeedSmallFront = 0.5f;
    public float fireSizeSmallFront = 0.5f;
    public float fireSpeedBigFront = 2.5f;
    public float fireSizeBigFront = 1.5f;
    public float fireSpeedSmallBack = 0.5f;
    public float fireSizeSmallBack = 0.5f;
    public float fireSpeedBigBack = 2.5f;
    public float fireSizeBigBack = 1.5f;

    [Header("For Code")]
    public ParticleSystem FireFront;
    public ParticleSystem FireBack;
    private AudioSource _soundFire;
    private BoxCollider2D _collider2D;
    private Coroutine _fireAttack;

    public float minSize;
    public float maxSize;
    void Awake()
    {
        _soundFire = GetComponent<AudioSource>();
        _collider2D = GetComponent<BoxCollider2D>();
    }
    // Start is called before the first frame update
    void Start()
    {
        // cooldown is the live countdown; cooldownFire holds the length of each state.
        cooldown = cooldownFire;
        switch (fireState)
        {
            case FireState.Small:
                FireFront.startSize = fireSizeSmallFront;
                FireFront.startSpeed = fireSpeedSmallFront;
                FireBack.startSize = fireSizeSmallBack;
                FireBack.startSpeed = fireSpeedSmallBack;
                _soundFire.volume = 0.5f;
                _collider2D.size = Vector2.one;
                _collider2D.offset = Vector2.zero;

                break;
            case FireState.Big:
                FireFront.startSize = fireSizeBigFront;
                FireFront.startSpeed = fireSpeedBigFront;
                FireBack.startSize = fireSizeBigBack;
                FireBack.startSpeed = fireSpeedBigBack;
                _soundFire.volume = 1f;
                _collider2D.size = new Vector2(1, 3f);
                _collider2D.offset = new Vector2(0, 1.5f);
                break;
            default:
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Until delay runs out nothing changes, so the setup from Start stays in place.
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            return;
        }
        cooldown -= Time.deltaTime;
        switch (fireState)
        {
            case FireState.Big:
                FireFront.startSize = fireSizeBigFront;
                FireFront.startSpeed = fireSpeedBigFront;
                FireBack.startSize = fireSizeBigBack;
                FireBack.startSpeed = fireSpeedBigBack;
                // One growth per Big phase, stopped when the phase ends.
                if (_fireAttack == null)
                {
                    _fireAttack = StartCoroutine(FireAttack(_collider2D, maxSize / 2, 3));
                }
                // An offset of a quarter of maxSize puts the bottom of a collider of height
                // maxSize/2 at the base: maxSize 6 gives height 3 with offset 1.5, spanning 0 to
                // 3.
                _collider2D.offset = new Vector2(0, maxSize / 4);
                _soundFire.volume = 1f;
                if (cooldown < 0)
                {
                    StopCoroutine(_fireAttack);
                    _fireAttack = null;
                    fireState = FireState.Small;
                    cooldown = cooldownFire;
                }
                break;
            case FireState.Small:
                FireFront.startSize = fireSizeSmallFront;
                FireFront.startSpeed = fireSpeedSmallFront;
                FireBack.startSize = fireSizeSmallBack;
                FireBack.startSpeed = fireSpeedSmallBack;
                _soundFire.volume = 0.5f;
                // Set on every Small frame, so the collider snaps back to minSize right after a
                // Big phase.
                _collider2D.size = new Vector2(1, minSize);
                _collider2D.offset = Vector2.zero;
                if (cooldown < 0)
                {
                    fireState = FireState.Big;
                    cooldown = cooldownFire;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Grows the collider height each frame by a step t that itself grows, so growth speeds up.
    /// With time 3 at 60 frames per second, t after n frames is n/180 and the total added is
    /// n(n+1)/360, about 1 unit after 19 frames. It stops once the height reaches maxX, possibly
    /// overshooting by the last step.
    /// </summary>
    IEnumerator FireAttack(BoxCollider2D collider, float maxX, float time)
    {
        float t = 0;
        while (collider.size.y < maxX)
        {
            t += Time.deltaTime / time;
            collider.size = new Vector2(collider.size.x, collider.size.y + t);
            yield return 0;
        }
    }
}
