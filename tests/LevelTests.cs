/*
 * Drives level enemies and a fire trap through simulated time and checks what each does at set
 * moments. Make builds the component inactive, adds the listed parts, applies the test's field
 * values, and only then places and activates it. Player puts a 1 by 2 box on the Player layer and
 * registers it as GameManager.Instance.Player. Each test then advances the clock with Engine.Run
 * for a span or Engine.Frame for one step and asserts between steps, so the order of waits and
 * asserts carries the timing being checked.
 */
using System;
using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The level's enemies and fire trap, built as a scene holds them and run by frames.</summary>
public class LevelTests : Stage
{
    /// <summary>
    /// Built once per test instance; the sound test moves, resizes and finally destroys it, and one
    /// FlyUp check moves it before Reset.
    /// </summary>
    readonly Camera cam;

    public LevelTests() => cam = Engine.Build<Camera>();

    static Character Player(float x, float y)
    {
        Character p = Engine.Build<Character>("Player");
        p.gameObject.layer = LayerMask.NameToLayer("Player");
        p.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        p.transform.position = new Vector3(x, y);
        GameManager.Instance.Player = p;
        return p;
    }

    /// <summary>Built inactive: the other components, the fields, then activation at (x, y).</summary>
    static T Make<T>(float x, float y, Action<T> set, params Type[] parts) where T : Component
    {
        // Everything is set while the object is inactive, so the closing SetActive is the first
        // time the component runs with its parts, fields and position in place.
        T c = Engine.Build<T>(null, false);
        Add(c.gameObject, parts);
        set(c);
        c.transform.position = new Vector3(x, y);
        c.gameObject.SetActive(true);
        return c;
    }

    static void Add(GameObject g, params Type[] parts) => Array.ForEach(parts, t => g.AddComponent(t));

    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    /// <summary>
    /// A two-sided margin: Near(8, x, 0.1f) passes for x from 7.9 to 8.1; the default margin is
    /// 0.05.
    /// </summary>
    static void Near(float expected, float actual, float within = 0.05f) => Assert.InRange(actual, expected - within, expected + within);

    static CheckPoint Check(float x) => Make<CheckPoint>(x, 0, _ => { });

    [Fact]
    public void Cobra_WakesOnTouch_StrikesOnce_SleepsOnRespawn()
    {
        // At -20 the player is well outside the 4 by 1 detection box around the cobra at -1.
        Character player = Player(-20, 0);
        CobraController cobra = Make<CobraController>(-1, 0, c =>
        {
            // The three behaviours and both child objects start off, so the wake-up can be seen
            // switching them on.
            c.GetComponent<Health>().enabled = c.GetComponent<EnemyMoveOnWall>().enabled = c.GetComponent<GiveDamageToPlayer>().enabled = false;
            c.attackBox.SetActive(false);
            c.enemyDetection.SetActive(false);
            // The detector casts two rays against a mask holding only the Enemies bit, 1 shifted
            // by that layer's index.
            c.enemyDetection.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
            CobraEnemyDetection d = c.enemyDetection.AddComponent<CobraEnemyDetection>();
            (d.cobraController, d.numberRaycast, d.layerEnemy) = (c, 2, 1 << LayerMask.NameToLayer("Enemies"));
        }, typeof(Animator), typeof(Health), typeof(EnemyMoveOnWall), typeof(GiveDamageToPlayer));
        Animator anim = cobra.GetComponent<Animator>();
        Behaviour move = cobra.GetComponent<EnemyMoveOnWall>(), damage = cobra.GetComponent<GiveDamageToPlayer>(), health = cobra.GetComponent<Health>();
        SimpleProjectile shot = Engine.Build<SimpleProjectile>();
        shot.gameObject.layer = LayerMask.NameToLayer("PlayerProjectiles");
        // A collider on the PlayerProjectiles layer entering the trigger wakes the cobra and
        // switches the shot's object off.
        cobra.OnTriggerEnter2D(shot.gameObject.AddComponent<BoxCollider2D>());
        Assert.True(cobra.isActive && anim.HasTrigger("Active") && !shot.gameObject.activeSelf);
        // The wake-up is delayed: the parts are still off at 0.15 s and on by 0.25 s.
        Engine.Run(0.15f);
        Assert.False(move.enabled || damage.enabled || health.enabled || cobra.enemyDetection.activeSelf);
        Engine.Run(0.1f);
        Assert.True(move.enabled && damage.enabled && health.enabled && cobra.enemyDetection.activeSelf);

        // A bare box on the Enemies layer at the origin lies inside the detection box, so the next
        // frame's rays find it and an attack starts.
        Engine.Build<BoxCollider2D>().gameObject.layer = LayerMask.NameToLayer("Enemies");
        Engine.Frame();
        Assert.True(cobra.isAttack && anim.HasTrigger("Attack") && !move.enabled);
        // After the trigger is cleared, 0.2 s pass with no new Attack, so an ongoing attack does
        // not fire it again.
        anim.ResetTrigger("Attack");
        Engine.Run(0.2f);
        Assert.False(anim.HasTrigger("Attack"));
        cobra.EnableAttackBox();
        Assert.True(cobra.attackBox.activeSelf);
        cobra.EndAttack();
        Assert.False(cobra.attackBox.activeSelf || cobra.isAttack || !move.enabled);

        Engine.Run(0.5f);
        cobra.EndAttack();
        // A checkpoint respawn puts everything back to sleep and returns the cobra to (-1, 0),
        // although it walked during the waits.
        Check(0).SpawnPlayer(player);
        Engine.Frame();
        Assert.False(cobra.isActive || cobra.isAttack || cobra.enemyDetection.activeSelf || move.enabled || damage.enabled || health.enabled || cobra.attackBox.activeSelf);
        Assert.Equal(new Vector3(-1, 0), cobra.transform.position);
        // The player's own collider also wakes it; with the enemy box still present it is
        // attacking again within 0.25 s.
        cobra.OnTriggerEnter2D(player.GetComponent<BoxCollider2D>());
        Engine.Run(0.25f);
        Assert.True(cobra.isActive && cobra.isAttack);
    }

    /// <summary>
    /// The built skull is swapped for the Skull prefab and a fresh AudioClip lets PlayedClips be
    /// matched. The first delay is 1 s and the cooldown 0.5 s, and scaleX -1 mirrors the demon.
    /// </summary>
    static Demon Turret(float x, bool follow, float scaleX = 1) => Make<Demon>(x, 0, d =>
    {
        Object.Destroy(d.skullProjectile.gameObject);
        d.skullProjectile = Engine.Prefab<SimpleProjectile>("Skull");
        d.attackSound = new AudioClip();
        (d.delay, d.cooldownShoot, d.IsFollowTarget) = (1, 0.5f, follow);
        d.transform.localScale = new Vector3(scaleX, 1, 1);
    }, typeof(Animator));

    [Fact]
    public void Demon_AfterDelay_ReusesOneSkull_AimsAtPlayerOrAlongFacing()
    {
        Character player = Player(4, 3);
        Demon demon = Turret(0, true);
        // The first shot falls between 1.4 s and 1.6 s.
        Engine.Run(1.4f);
        Assert.Empty(All<SimpleProjectile>());
        Engine.Run(0.2f);
        SimpleProjectile skull = Assert.Single(All<SimpleProjectile>());
        // From the origin to the player at (4, 3) the unit vector is (4, 3) / 5 = (0.8, 0.6), and
        // the demon turns by atan2(3, 4) ≈ 36.87 degrees.
        Assert.Equal((new Vector3(0.8f, 0.6f), demon.gameObject), (skull.Direction, skull.Owner));
        Near(36.87f, demon.transform.localEulerAngles.z);
        Assert.Single(SoundManager.Instance.PlayedClips, demon.attackSound);

        player.transform.position = new Vector3(0, -5);
        // Five seconds of cooldowns still leave one projectile, and Assert.Same shows it is the
        // same skull reused, now aimed straight down.
        Engine.Run(5);
        Assert.Same(skull, Assert.Single(All<SimpleProjectile>()));
        Assert.Equal(Vector3.down, skull.Direction);
        Assert.InRange(skull.transform.position.y, -4, 0);

        // Turrets that do not follow shoot along their facing: the unmirrored one turns to -36 and
        // shoots left, and the mirrored one turns to 36 and shoots right.
        Demon left = Turret(10, false), right = Turret(20, false, -1);
        Engine.Run(1.6f);
        Assert.Equal((-36f, 36f), (left.transform.localEulerAngles.z, right.transform.localEulerAngles.z));
        Func<Demon, Vector3> aim = d => All<SimpleProjectile>().Single(s => s.Owner == d.gameObject).Direction;
        Assert.Equal((Vector3.left, Vector3.right), (aim(left), aim(right)));
    }

    [Fact]
    public void Demon_PlaysSoundOnlyInsideCameraView()
    {
        Turret(9, false);
        // The rows are camera size, camera y and clips heard so far. At size 5 the demon at x 9 is
        // unheard. At size 6, five seconds at the 0.5 s cooldown adds 10. Raised by 7, the camera
        // loses it and the total stays 10.
        foreach ((float size, float y, int heard) in new[] { (5f, 0f, 0), (6f, 0f, 10), (6f, 7f, 10) })
        {
            cam.orthographicSize = size;
            cam.transform.position = new Vector3(0, y);
            Engine.Run(5);
            Assert.Equal(heard, SoundManager.Instance.PlayedClips.Count);
        }
        cam.transform.position = new Vector3(9, 0);
        // With the camera gone, even one last centred on the demon, nothing more is heard.
        Object.Destroy(cam.gameObject);
        Engine.Run(5);
        Assert.Equal(10, SoundManager.Instance.PlayedClips.Count);
    }

    [Fact]
    public void FlyThrough_RayFindsPlayer_FliesFiveSeconds_RespawnBySide()
    {
        Character player = Player(0, 5);
        // The player at y 5 is not found during the first second; moved to the origin, it is.
        EnemyFlyThrough fly = Make<EnemyFlyThrough>(10, 0, f => (f.distance, f.speed) = (15, 2), typeof(BoxCollider2D), typeof(Animator));
        Engine.Run(1);
        player.transform.position = Vector3.zero;
        Engine.Run(1);
        // One second later the flier is near x 8, which is two units at speed 2.
        Near(8, fly.transform.position.x, 0.1f);
        // It is still active just before 5 s of flight and off by 5.1 s.
        Engine.Run(3.9f);
        Assert.True(fly.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(fly.gameObject.activeSelf);

        player.transform.position = new Vector3(0, 5);
        // A checkpoint at x 12, beyond the start at 10, leaves the flier off. One at x 8 brings it
        // back at (10, 0).
        fly.onPlayerRespawnInThisCheckpoint(Check(12), player);
        Assert.False(fly.gameObject.activeSelf);
        fly.onPlayerRespawnInThisCheckpoint(Check(8), player);
        Engine.Run(1);
        Assert.True(fly.gameObject.activeSelf);
        Assert.Equal(new Vector3(10, 0), fly.transform.position);
        fly.Die();
        fly.onPlayerRespawnInThisCheckpoint(Check(8), player);
        Assert.True(fly.GetComponent<Collider2D>().enabled);
    }

    /// <summary>
    /// Starts at y 1 with launch speed 10 up, gravity -20 and a 1 s wait.
    /// </summary>
    static EnemyFlyUp Hopper() => Make<EnemyFlyUp>(0, 1, h => (h.speedBegin, h.gravity, h.timeDelay) = (10, -20, 1), typeof(BoxCollider2D), typeof(Animator));

    [Fact]
    public void FlyUp_WaitsDelay_HopsUnderGravity_RelaunchesFromStart()
    {
        EnemyFlyUp hop = Hopper();
        Engine.Run(0.95f);
        Assert.Equal(new Vector3(0, 1), hop.transform.position);
        float low = 1, high = 1;
        for (int i = 0; i < 200; i++)
        {
            // The fixed 0.03 s steps over 6 s cover several hops; the stepped fall dips about 0.2
            // below the start.
            Engine.Frame(0.03f);
            low = Math.Min(low, hop.transform.position.y);
            high = Math.Max(high, hop.transform.position.y);
        }
        // Each hop turns 2.5 up and restarts at the start: the low stays the first hop's, no drift.
        Near(3.5f, high, 0.2f);
        Near(0.8f, low, 0.01f);
    }

    [Fact]
    public void FlyUp_DieSwitchesOff_ResetRestoresAndWaitsAgain()
    {
        EnemyFlyUp hop = Hopper();
        Collider2D box = hop.GetComponent<Collider2D>();
        Animator anim = hop.GetComponent<Animator>();
        Engine.Run(1.3f);
        // Die turns off the object, its box and its animator. A checkpoint respawn, here with a
        // null player, turns all three on and restarts the 1 s wait.
        hop.Die();
        Assert.False(hop.gameObject.activeSelf || box.enabled || anim.enabled);
        hop.onPlayerRespawnInThisCheckpoint(Check(0), null);
        Assert.True(hop.gameObject.activeSelf && box.enabled && anim.enabled);
        Engine.Run(0.9f);
        Assert.Equal(new Vector3(0, 1), hop.transform.position);
        Engine.Run(0.3f);
        Assert.True(hop.transform.position.y > 2);
        hop.Die();
        // Reset with the camera moved away reactivates the object and box but leaves the animator
        // off.
        cam.transform.position = new Vector3(30, 0);
        hop.Reset();
        Assert.True(hop.gameObject.activeSelf && box.enabled && !anim.enabled);
    }

    [Fact]
    public void MoveFast_PlayerAheadStartsRoll_NotStompable_SpeedComesBack_SlowDown()
    {
        Character player = Player(0, 0);
        // The walker is 5 units from the player, with ray length 4, roll speed 8 and roll time 1
        // s; its walk speed otherwise reads 3.
        EnemyMoveFast walker = Make<EnemyMoveFast>(5, 0, w => (w.raylength, w.speedMax, w.timeMoveFastDefault) = (4, 8, 1), typeof(Animator), typeof(BoxCollider2D));
        AISimpleWalk walk = walker.GetComponent<AISimpleWalk>();
        Animator anim = walker.GetComponent<Animator>();
        Stompable stomp = walker.GetComponent<Stompable>();
        Engine.Run(0.1f);
        // At 0.1 s it is still walking. By 0.2 s a roll has begun: Rolling is set, Roll is
        // triggered and stomping is off.
        Assert.Equal(3, walk.Speed);
        Engine.Run(0.1f);
        Assert.True(walker.isMovefast && anim.GetBool("Rolling") && anim.HasTrigger("Roll") && !stomp.enabled);
        Assert.Equal(8, walk.Speed);
        // The roll lasts about 1 s: speed is 8 at 1.1 s total and 3 by 1.3 s. Stomping stays off
        // until StopMoveFast.
        Engine.Run(0.9f);
        Assert.Equal(8, walk.Speed);
        Engine.Run(0.2f);
        Assert.Equal(3, walk.Speed);
        Assert.False(anim.GetBool("Rolling") || stomp.enabled);

        // With the player 2 units to the left, no new roll starts within 0.2 s.
        player.transform.position = walker.transform.position + Vector3.left * 2;
        Engine.Run(0.2f);
        Assert.Equal(3, walk.Speed);
        walker.StopMoveFast();
        Assert.True(stomp.enabled && !walker.isMovefast);
        // After SlowDown the speed reads 4 at 1.9 s and 3 again by 2.1 s.
        walker.SlowDown();
        Engine.Run(1.9f);
        Assert.Equal(4, walk.Speed);
        Engine.Run(0.2f);
        Assert.Equal(3, walk.Speed);
    }

    [Fact]
    public void MoveOnWall_CrawlsAlongUp_TurnsAtDistance_Reset()
    {
        // Turned 90 degrees about z, the crawler moves along -x. The numbers fit one unit per
        // second with a turn two units out: -1.5 at 1.5 s, -2 at 2 s, and back to -0.5 at 3.5 s.
        EnemyMoveOnWall crawler = Make<EnemyMoveOnWall>(0, 0, w => w.transform.localEulerAngles = new Vector3(0, 0, 90));
        Engine.Run(1.5f);
        Near(-1.5f, crawler.transform.position.x);
        Engine.Run(2);
        Near(-0.5f, crawler.transform.position.x);
        crawler.Reset();
        Assert.Equal(Vector3.zero, crawler.transform.position);
        Engine.Run(0.5f);
        Near(-0.5f, crawler.transform.position.x);
    }

    [Fact]
    public void Spawner_DropsMinionOnPlayerBelow_RefillsUpToMax_RespawnClears()
    {
        Character player = Player(30, 0);
        AISimpleWalk minion = Engine.Prefab<AISimpleWalk>("Minion");
        Add(minion.gameObject, typeof(CorgiController), typeof(Animator), typeof(BoxCollider2D));
        // The carrier sits at (0, 5) with its spawn point one unit below, range 4 and at most 2
        // minions.
        EnemySpawner carrier = Make<EnemySpawner>(0, 5, s =>
        {
            // The child from the build is destroyed and cleared, so every child comes from the
            // minion prefab.
            Object.Destroy(s.currentChild);
            s.currentChild = null;
            s.enemyObj = minion.gameObject;
            s.spawmPos.localPosition = Vector3.down;
            (s.range, s.speedMove, s.timeSpawnDefault, s.SpeedMoveOut, s.maxEnemy) = (4, 2, 3, 3, 2);
        }, typeof(BoxCollider2D));
        // By 1.1 s it holds a child at the spawn point, parented to it, with walking, controller
        // and collider off.
        Engine.Run(1.1f);
        GameObject held = carrier.currentChild;
        Assert.Same(carrier.transform, held.transform.parent);
        Behaviour[] parts = { held.GetComponent<AISimpleWalk>(), held.GetComponent<CorgiController>(), held.GetComponent<Collider2D>() };
        Assert.DoesNotContain(parts, b => b.enabled);
        Assert.Equal(carrier.transform.position + Vector3.down, held.transform.position);

        // With the player below, the child is dropped, unparented and switched on within 0.05 s,
        // and after 1.5 s it has walked.
        player.transform.position = new Vector3(carrier.transform.position.x, 0);
        Engine.Run(0.05f);
        Assert.Null(carrier.currentChild);
        Assert.Null(held.transform.parent);
        Assert.All(parts, b => Assert.True(b.enabled));
        float x = held.transform.position.x;
        Engine.Run(1.5f);
        Assert.NotEqual(x, held.transform.position.x);
        Assert.Null(carrier.currentChild);
        // A new child is held 1.9 s after the drop. Eight seconds later two minions walk free and
        // none is held, which is the cap of 2.
        Engine.Run(0.4f);
        Assert.NotNull(carrier.currentChild);
        Engine.Run(8);
        Assert.Equal(2, All<AISimpleWalk>().Count(m => m.enabled));
        Assert.Null(carrier.currentChild);
        // Destroying one frees a slot: within 4 s a child is held again, and it counts toward the
        // 2.
        Object.Destroy(held);
        Engine.Run(4);
        Assert.NotNull(carrier.currentChild);
        Assert.Equal(2, All<AISimpleWalk>().Length);

        // A respawn returns the carrier to (0, 5) at once, the next frame clears every minion, and
        // within 1 s one is held again.
        Check(0).SpawnPlayer(player);
        Assert.Equal(new Vector3(0, 5), carrier.transform.position);
        Engine.Frame();
        Assert.Empty(All<AISimpleWalk>());
        Engine.Run(1);
        Assert.Single(All<AISimpleWalk>());
    }

    [Fact]
    public void FireStorm_AfterDelay_AlternatesStatesEveryCooldown()
    {
        FireStorm fire = Make<FireStorm>(0, 0, f => (f.delay, f.cooldownFire, f.minSize, f.maxSize) = (1, 2, 1, 6), typeof(AudioSource), typeof(BoxCollider2D));
        BoxCollider2D box = fire.GetComponent<BoxCollider2D>();
        AudioSource sound = fire.GetComponent<AudioSource>();
        FireState small = FireState.Small, big = FireState.Big;
        // The waits are cumulative: small at 0.9 s and 2.9 s, big at 3.2 s with the box just
        // growing, big at about height 3 at 3.6 s and 4.9 s, and small again at 5.3 s.
        foreach ((float wait, FireState state, float low, float top) in new[] { (0.9f, small, 1, 1f), (2f, small, 1, 1), (0.3f, big, 1, 1.5f), (0.4f, big, 3, 3.2f), (1.3f, big, 3, 3.2f), (0.4f, small, 1, 1) })
        {
            Engine.Run(wait);
            bool high = state == big;
            // Big means volume 1, box offset y 1.5 and particle size 1.5; small means 0.5, 0 and
            // 0.5.
            float f = high ? 1.5f : 0.5f;
            Assert.Equal((state, high ? 1 : 0.5f, high ? 1.5f : 0, f, f), (fire.fireState, sound.volume, box.offset.y, fire.FireFront.startSize, fire.FireBack.startSize));
            Assert.InRange(box.size.y, low, top);
        }
    }
}
