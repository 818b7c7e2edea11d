/*
 * Moves an enemy in a repeating vertical hop. After timeDelay it launches upward from its start
 * point at speedBegin, and gravity changes its speed each frame. When the speed falls to
 * -speedBegin it snaps back to the start and launches again. OnEnable starts the delay, so any
 * reactivation, including Reset after Die, restarts the cycle with a pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class EnemyFlyUp : BaseMonster, IPlayerRespawnListener
{
    public float speedBegin, speed;
    public float timeDelay;
    public float distanceMove, gravity;

    private Vector3 direction;
    private Vector3 startScale;
    private bool isUp;
    private bool isStart;
    private Vector3 startPos;
    void Awake()
    {
        startPos = transform.position;
        startScale = transform.localScale;

    }

    private void OnEnable()
    {
        StartCoroutine(IEDelay());
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        if (isStart)
        {
            // With negative gravity the hop is symmetric: speedBegin 10 and gravity -20 rise for
            // 0.5 seconds to about 2.5 units, then fall for 0.5 seconds to the start height before
            // FlyUp resets it.
            speed += gravity * Time.deltaTime;
            // isUp makes each turn happen once: FallDown fires at the apex, and FlyUp at the
            // matching downward speed.
            if (isUp && speed <= 0)
            {
                FallDown();
            }
            if (!isUp && speed <= -speedBegin)
            {
                FlyUp();
            }
            transform.position += speed * Time.deltaTime * new Vector3(0, 1, 0);
        }
    }

    private void FallDown()
    {
        isUp = false;
        direction = new Vector3(0, -1f, 0);
    }

    private void FlyUp()
    {
        isUp = true;
        speed = speedBegin;
        direction = new Vector3(0, 1f, 0);
        transform.position = startPos;
    }

    IEnumerator IEDelay()
    {
        isStart = false;
        yield return new WaitForSeconds(timeDelay);
        FlyUp();
        isStart = true;
    }
    public override void Die()
    {
        base.Die();
        IsDie = true;
        GetComponent<Collider2D>().enabled = false;
        // Deactivating stops the delay coroutine and Update; Reset's SetActive(true) re-runs
        // OnEnable and so restarts the hop.
        gameObject.SetActive(false);
        GetComponent<Animator>().enabled = false;
    }
    public override void Reset()
    {
        transform.position = startPos;
        transform.localScale = startScale;
        gameObject.SetActive(true);
        GetComponent<Collider2D>().enabled = true;
        if (isVisible())
        {
            GetComponent<Animator>().enabled = true;
        }
    }
    public void onPlayerRespawnInThisCheckpoint(CheckPoint checkpoint, ICharacterBehavior player)
    {
        Reset();
    }

    public virtual bool isVisible()
    {
        Vector3 cameraPosition = Camera.main.transform.position;
        float halfHeight = Camera.main.orthographicSize;
        float halfWidth = halfHeight * Screen.width / Screen.height;
        Rect rect = new Rect(cameraPosition.x - halfWidth, cameraPosition.y - halfHeight, 2 * halfWidth + 2, 2 * halfHeight + 1);
        return rect.Contains(new Vector2(transform.position.x, transform.position.y));
    }
}
