/*
 * Runs a wall-crawling snake enemy that sleeps until the player or a player projectile enters its
 * trigger. Once awake it moves, deals damage and strikes at targets found by CobraEnemyDetection.
 * Attack and EndAttack bracket each strike, and EnableAttackBox switches the hit box on between
 * them. A checkpoint respawn disables everything again, so the next touch wakes it anew.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class CobraController : MonoBehaviour, IPlayerRespawnListener
{
    public bool isActive;
    public GameObject attackBox, enemyDetection;
    public float distanceMoveFast;

    public bool isAttack;

    /// <summary>
    /// Puts the snake back to sleep; clearing isActive is what lets OnTriggerEnter2D wake it again.
    /// </summary>
    public void onPlayerRespawnInThisCheckpoint(CheckPoint checkpoint, ICharacterBehavior player)
    {
        isActive = false;
        GetComponent<Health>().enabled = false;
        GetComponent<EnemyMoveOnWall>().enabled = false;
        GetComponent<GiveDamageToPlayer>().enabled = false;
        attackBox.SetActive(false);
        // The detection stays off while the snake sleeps; EnableCobra turns it on when it wakes.
        enemyDetection.SetActive(false);

        GetComponent<EnemyMoveOnWall>().Reset();
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<ICharacterBehavior>() != null || collision.gameObject.layer == LayerMask.NameToLayer("PlayerProjectiles"))
        {
            // isActive makes waking happen once per sleep, so further touches neither replay the
            // animation nor start a second EnableCobra.
            if (!isActive)
            {
                isActive = true;
                MMAnimator.UpdateAnimatorTrigger(GetComponent<Animator>(), "Active");
                if (collision.GetComponentInParent<SimpleProjectile>() != null)
                {
                    collision.GetComponentInParent<SimpleProjectile>().DestroyProjectile();
                }
                StartCoroutine(EnableCobra());

            }

        }
    }

    public IEnumerator EnableCobra()
    {
        // For the first 0.2 seconds after waking the snake can neither move, deal damage nor take
        // it.
        yield return new WaitForSeconds(0.2f);
        GetComponent<EnemyMoveOnWall>().enabled = true;
        GetComponent<GiveDamageToPlayer>().enabled = true;
        GetComponent<Health>().enabled = true;
        enemyDetection.SetActive(true);
    }

    public void Attack()
    {
        // CobraEnemyDetection calls this every frame a ray hits, so isAttack keeps a strike from
        // restarting until EndAttack clears it.
        if (!isAttack)
        {
            isAttack = true;
            GetComponent<EnemyMoveOnWall>().enabled = false;
            MMAnimator.UpdateAnimatorTrigger(GetComponent<Animator>(), "Attack");
        }
    }

    public void EnableAttackBox()
    {
        attackBox.SetActive(true);
    }

    public void EndAttack()
    {
        attackBox.SetActive(false);
        GetComponent<EnemyMoveOnWall>().enabled = true;
        // Clearing both triggers first drops any still-pending one, so only the fresh Active
        // trigger returns the snake to its awake animation.
        GetComponent<Animator>().ResetTrigger("Attack");
        GetComponent<Animator>().ResetTrigger("Active");
        MMAnimator.UpdateAnimatorTrigger(GetComponent<Animator>(), "Active");

        isAttack = false;
    }
}
