using System;
using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;

/// <summary>The level's enemies and trap, built as a scene holds them and run by frames.</summary>
public class LevelTests : Stage
{
    readonly Camera cam;

    public LevelTests()
    {
        cam = Engine.Build<Camera>();
    }

    static Character Player(float x, float y, float width = 1)
    {
        Character p = Engine.Build<Character>("Player");
        p.gameObject.layer = LayerMask.NameToLayer("Player");
        p.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width, 2);
        p.transform.position = new Vector3(x, y);
        GameManager.Instance.Player = p;
        return p;
    }

    /// <summary>Built inactive: the components, then the fields, then activation at (x, y).</summary>
    static T Make<T>(float x, float y, Action<T> set, params Type[] parts) where T : Component
    {
        T c = Engine.Build<T>(null, false);
        foreach (Type t in parts)
        {
            c.gameObject.AddComponent(t);
        }
        set(c);
        c.transform.position = new Vector3(x, y);
        c.gameObject.SetActive(true);
        return c;
    }

    static void Near(float expected, float actual, float within = 0.05f)
    {
        Assert.InRange(actual, expected - within, expected + within);
    }

    static CheckPoint Check(float x)
    {
        CheckPoint cp = Engine.Build<CheckPoint>();
        cp.transform.position = new Vector3(x, 0);
        return cp;
    }

    [Fact]
    public void Cobra_WakesOnTouch_StrikesOnce_SleepsOnRespawn()
    {
        Character player = Player(-20, 0);
        CobraController cobra = Make<CobraController>(-1, 0, c =>
        {
            c.GetComponent<Health>().enabled = c.GetComponent<EnemyMoveOnWall>().enabled = c.GetComponent<GiveDamageToPlayer>().enabled = false;
            c.attackBox.SetActive(false);
            c.enemyDetection.SetActive(false);
            c.enemyDetection.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
            CobraEnemyDetection d = c.enemyDetection.AddComponent<CobraEnemyDetection>();
            d.cobraController = c;
            d.numberRaycast = 2;
            d.layerEnemy = 1 << LayerMask.NameToLayer("Enemies");
        }, typeof(Animator), typeof(Health), typeof(EnemyMoveOnWall), typeof(GiveDamageToPlayer));
        Animator anim = cobra.GetComponent<Animator>();
        EnemyMoveOnWall move = cobra.GetComponent<EnemyMoveOnWall>();

        SimpleProjectile shot = Engine.Build<SimpleProjectile>();
        shot.gameObject.layer = LayerMask.NameToLayer("PlayerProjectiles");
        cobra.OnTriggerEnter2D(shot.gameObject.AddComponent<BoxCollider2D>());
        Assert.True(cobra.isActive && anim.HasTrigger("Active"));
        Assert.False(shot.gameObject.activeSelf);
        Engine.Run(0.15f);
        Assert.False(move.enabled || cobra.GetComponent<Health>().enabled);
        Engine.Run(0.1f);
        Assert.True(move.enabled && cobra.GetComponent<GiveDamageToPlayer>().enabled && cobra.GetComponent<Health>().enabled);

        Engine.Build<BoxCollider2D>().gameObject.layer = LayerMask.NameToLayer("Enemies");
        Engine.Frame();
        Assert.True(cobra.isAttack && anim.HasTrigger("Attack"));
        Assert.False(move.enabled);
        anim.ResetTrigger("Attack");
        Engine.Run(0.2f);
        Assert.False(anim.HasTrigger("Attack"));
        cobra.EnableAttackBox();
        Assert.True(cobra.attackBox.activeSelf);
        cobra.EndAttack();
        Assert.False(cobra.attackBox.activeSelf || cobra.isAttack);
        Assert.True(move.enabled);

        Engine.Run(0.5f);
        Check(0).SpawnPlayer(player);
        Assert.False(cobra.isActive || move.enabled || cobra.GetComponent<Health>().enabled || cobra.GetComponent<GiveDamageToPlayer>().enabled || cobra.attackBox.activeSelf);
        Assert.Equal(new Vector3(-1, 0), cobra.transform.position);
        cobra.OnTriggerEnter2D(player.GetComponent<BoxCollider2D>());
        Assert.True(cobra.isActive);
    }

    static Demon Turret(float x, bool follow, float scaleX = 1)
    {
        return Make<Demon>(x, 0, d =>
        {
            UnityEngine.Object.Destroy(d.skullProjectile.gameObject);
            d.skullProjectile = Engine.Prefab<SimpleProjectile>("Skull");
            d.attackSound = new AudioClip();
            d.delay = 1;
            d.cooldownShoot = 0.5f;
            d.IsFollowTarget = follow;
            d.transform.localScale = new Vector3(scaleX, 1, 1);
        }, typeof(Animator));
    }

    [Fact]
    public void Demon_WaitsDelay_ShootsOneReusedSkullAtPlayer_FixedTurretAlongFacing()
    {
        Character player = Player(4, 3);
        Demon demon = Turret(0, true);
        Engine.Run(1.4f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<SimpleProjectile>());
        Engine.Run(0.2f);
        SimpleProjectile skull = Assert.Single(UnityEngine.Object.FindObjectsOfType<SimpleProjectile>());
        Assert.Equal(new Vector3(0.8f, 0.6f), skull.Direction);
        Assert.Same(demon.gameObject, skull.Owner);
        Near(36.87f, demon.transform.localEulerAngles.z);
        Assert.True(demon.GetComponent<Animator>().HasTrigger("Attack"));
        Assert.Single(SoundManager.Instance.PlayedClips, demon.attackSound);

        player.transform.position = new Vector3(0, -5);
        Engine.Run(4.8f);
        Assert.Single(SoundManager.Instance.PlayedClips);
        Assert.True(skull.transform.position.x > 30);
        Engine.Run(0.2f);
        Assert.Same(skull, Assert.Single(UnityEngine.Object.FindObjectsOfType<SimpleProjectile>()));
        Assert.Equal(Vector3.down, skull.Direction);
        Assert.True(skull.transform.position.y < 0 && skull.transform.position.y > -4);

        Demon left = Turret(10, false), right = Turret(20, false, -1);
        Engine.Run(1.6f);
        Assert.Equal(-36, left.transform.localEulerAngles.z);
        Assert.Equal(36, right.transform.localEulerAngles.z);
        SimpleProjectile[] skulls = UnityEngine.Object.FindObjectsOfType<SimpleProjectile>();
        Assert.Equal(Vector3.left, skulls.Single(s => s.Owner == left.gameObject).Direction);
        Assert.Equal(Vector3.right, skulls.Single(s => s.Owner == right.gameObject).Direction);
    }

    [Fact]
    public void FlyThrough_PlayerCrossingRayStartsFlight_OffAfterFiveSeconds_RespawnBySide()
    {
        Character player = Player(0, 5);
        EnemyFlyThrough fly = Make<EnemyFlyThrough>(10, 0, f => { f.distance = 15; f.speed = 2; }, typeof(BoxCollider2D), typeof(Animator));
        Engine.Run(1);
        Assert.Equal(new Vector3(10, 0), fly.transform.position);
        player.transform.position = Vector3.zero;
        Engine.Run(1);
        Near(8, fly.transform.position.x, 0.1f);
        Engine.Run(3.9f);
        Assert.True(fly.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(fly.gameObject.activeSelf);
        Near(0, fly.transform.position.x, 0.1f);

        fly.onPlayerRespawnInThisCheckpoint(Check(12), player);
        Assert.False(fly.gameObject.activeSelf);
        fly.onPlayerRespawnInThisCheckpoint(Check(8), player);
        Assert.True(fly.gameObject.activeSelf);
        Assert.Equal(new Vector3(10, 0), fly.transform.position);
        Engine.Run(1);
        Near(8, fly.transform.position.x, 0.1f);
    }

    [Fact]
    public void FlyUp_WaitsDelay_HopsUnderGravity_RelaunchesFromStart()
    {
        EnemyFlyUp hop = Make<EnemyFlyUp>(0, 1, h => { h.speedBegin = 10; h.gravity = -20; h.timeDelay = 1; }, typeof(BoxCollider2D), typeof(Animator));
        Engine.Run(0.95f);
        Assert.Equal(new Vector3(0, 1), hop.transform.position);
        float prev = 1;
        bool rising = true;
        int peaks = 0, relaunches = 0;
        for (int i = 0; i < 200; i++)
        {
            Engine.Frame(0.03f);
            float y = hop.transform.position.y;
            if (rising && y < prev)
            {
                peaks++;
                Near(3.5f, prev, 0.2f);
            }
            if (!rising && y > prev)
            {
                relaunches++;
                Near(1 + 10 * 0.03f, y, 0.001f);
            }
            rising = y >= prev;
            prev = y;
        }
        Assert.Equal((6, 5), (peaks, relaunches));
    }

    static EnemyMoveFast Walker(float x)
    {
        return Make<EnemyMoveFast>(x, 0, w => { w.raylength = 4; w.speedMax = 8; w.timeMoveFastDefault = 1; }, typeof(Animator), typeof(BoxCollider2D));
    }

    [Fact]
    public void MoveFast_PlayerAheadStartsRoll_NotStompable_SpeedComesBack()
    {
        Player(0, 0);
        EnemyMoveFast walker = Walker(5);
        AISimpleWalk walk = walker.GetComponent<AISimpleWalk>();
        Engine.Run(0.1f);
        Assert.Equal(3, walk.Speed);
        Engine.Run(0.1f);
        Assert.True(walker.isMovefast && walker.GetComponent<Animator>().GetBool("Rolling") && walker.GetComponent<Animator>().HasTrigger("Roll"));
        Assert.Equal(8, walk.Speed);
        Assert.False(walker.GetComponent<Stompable>().enabled);
        Engine.Run(0.9f);
        Assert.Equal(8, walk.Speed);
        Engine.Run(0.2f);
        Assert.Equal(3, walk.Speed);
        Assert.False(walker.GetComponent<Animator>().GetBool("Rolling") || walker.GetComponent<Stompable>().enabled);
        walker.StopMoveFast();
        Assert.True(walker.GetComponent<Stompable>().enabled);
        Assert.False(walker.isMovefast);
    }

    [Fact]
    public void Spawner_DropsHeldMinionOnPlayerBelow_RefillsUpToMax_RespawnClears()
    {
        Character player = Player(30, 0);
        AISimpleWalk minion = Engine.Prefab<AISimpleWalk>("Minion");
        minion.gameObject.AddComponent<CorgiController>();
        minion.gameObject.AddComponent<Animator>();
        minion.gameObject.AddComponent<BoxCollider2D>();
        EnemySpawner carrier = Make<EnemySpawner>(0, 5, s =>
        {
            UnityEngine.Object.Destroy(s.currentChild);
            s.currentChild = null;
            s.enemyObj = minion.gameObject;
            s.spawmPos.localPosition = Vector3.down;
            s.range = 4;
            s.speedMove = 2;
            s.timeSpawnDefault = 3;
            s.SpeedMoveOut = 3;
            s.maxEnemy = 2;
        }, typeof(BoxCollider2D));
        Func<AISimpleWalk[]> minions = () => UnityEngine.Object.FindObjectsOfType<AISimpleWalk>();
        Engine.Run(1.1f);
        GameObject held = carrier.currentChild;
        Assert.Same(carrier.transform, held.transform.parent);
        Assert.False(held.GetComponent<AISimpleWalk>().enabled || held.GetComponent<Collider2D>().enabled);
        Near(carrier.transform.position.x, held.transform.position.x, 0.001f);

        player.transform.position = new Vector3(carrier.transform.position.x, 0);
        Engine.Run(0.05f);
        Assert.Null(carrier.currentChild);
        Assert.Null(held.transform.parent);
        Assert.True(held.GetComponent<AISimpleWalk>().enabled && held.GetComponent<CorgiController>().enabled && held.GetComponent<Collider2D>().enabled);
        float x = held.transform.position.x;
        Engine.Run(1.5f);
        Assert.NotEqual(x, held.transform.position.x);
        Assert.Null(carrier.currentChild);
        Engine.Run(0.4f);
        Assert.NotNull(carrier.currentChild);
        Assert.Equal(2, minions().Length);
        Engine.Run(8);
        Assert.Equal(2, minions().Count(m => m.enabled));
        Assert.Null(carrier.currentChild);
        UnityEngine.Object.Destroy(held);
        Engine.Run(4);
        Assert.NotNull(carrier.currentChild);
        Assert.Equal(2, minions().Length);

        Check(0).SpawnPlayer(player);
        Assert.Equal(new Vector3(0, 5), carrier.transform.position);
        Engine.Frame();
        Assert.Empty(minions());
        Engine.Run(1);
        Assert.Single(minions());
    }

    [Fact]
    public void FireStorm_AfterDelay_AlternatesStatesEveryCooldown()
    {
        FireStorm fire = Make<FireStorm>(0, 0, f => { f.delay = 1; f.cooldownFire = 2; f.minSize = 1; f.maxSize = 6; }, typeof(AudioSource), typeof(BoxCollider2D));
        BoxCollider2D box = fire.GetComponent<BoxCollider2D>();
        AudioSource sound = fire.GetComponent<AudioSource>();
        Action<FireState, float, float, float, float> state = (s, height, offset, volume, size) =>
        {
            Assert.Equal(s, fire.fireState);
            Assert.InRange(box.size.y, height, height + 0.5f);
            Assert.Equal(offset, box.offset.y);
            Assert.Equal(volume, sound.volume);
            Assert.Equal(size, fire.FireFront.startSize);
            Assert.Equal(size, fire.FireBack.startSize);
        };
        Engine.Run(0.9f);
        state(FireState.Small, 1, 0, 0.5f, 0.5f);
        Engine.Run(0.6f);
        state(FireState.Small, 3, 1.5f, 1, 1.5f);
        Engine.Run(1.4f);
        state(FireState.Small, 3, 1.5f, 1, 1.5f);
        Engine.Run(0.2f);
        state(FireState.Big, 1, 0, 0.5f, 0.5f);
        Engine.Run(1.8f);
        state(FireState.Big, 1, 0, 0.5f, 0.5f);
        Engine.Run(0.4f);
        state(FireState.Small, 3, 1.5f, 1, 1.5f);
    }
}
