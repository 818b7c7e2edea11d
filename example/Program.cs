// The engine's part for one level: builds what the scene holds, moves the player, sends the touch
// and animation events, runs ten seconds of frames and prints each change it sees.
using System;
using System.IO;
using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Object = UnityEngine.Object;

static class Program
{
    /// <summary>
    /// Box and Anim are shorthand for the component types passed to Make as extra parts.
    /// </summary>
    static readonly Type Box = typeof(BoxCollider2D), Anim = typeof(Animator);

    // Built inactive: the other components, the fields, then activation at (x, y).
    static T Make<T>(float x, float y, Action<T> set, params Type[] parts) where T : Component
    {
        T c = Engine.Build<T>(null, false);
        // The parts are added before set runs, so set can already reach them with GetComponent, as
        // the cobra's setup does with EnemyMoveOnWall, Health and GiveDamageToPlayer.
        Array.ForEach(parts, t => c.gameObject.AddComponent(t));
        set(c);
        // The position is set before activation, so Awake runs only then and sees the final spot;
        // EnemyMoveOnWall, for example, records its startPos there.
        c.transform.position = new Vector3(x, y);
        c.gameObject.SetActive(true);
        return c;
    }

    static void Main()
    {
        // log keeps the real console writer, so the program's own lines still print after the
        // console is muted.
        TextWriter log = Console.Out;
        Console.SetOut(TextWriter.Null); // mutes the scripts' Debug.Log ("Attack" every frame)
        Engine.Build<Camera>().transform.position = new Vector3(4, 2);
        int playerLayer = LayerMask.NameToLayer("Player");
        // The player goes on the Player layer so that the cobra detector's mask, 1 << playerLayer,
        // matches it.
        Character player = Make<Character>(-2, 0, p => p.gameObject.layer = playerLayer, Box);
        GameManager.Instance.Player = player;

        CobraController cobra = Make<CobraController>(6, 0, c =>
        {
            c.transform.localEulerAngles = new Vector3(0, 0, 180); // facing left
            c.GetComponent<EnemyMoveOnWall>().distance = 0.5f;
            // The chained assignment turns all three components off at once.
            c.GetComponent<Health>().enabled = c.GetComponent<EnemyMoveOnWall>().enabled = c.GetComponent<GiveDamageToPlayer>().enabled = false;
            // Both children start inactive; the cobra watch later reads attackBox.activeSelf to
            // report a strike.
            c.attackBox.SetActive(false);
            c.enemyDetection.SetActive(false);
            c.enemyDetection.AddComponent<BoxCollider2D>().size = new Vector2(6, 1);
            CobraEnemyDetection d = c.enemyDetection.AddComponent<CobraEnemyDetection>();
            (d.cobraController, d.numberRaycast, d.layerEnemy) = (c, 2, 1 << playerLayer);
        }, Anim, typeof(Health), typeof(EnemyMoveOnWall), typeof(GiveDamageToPlayer));
        Make<Demon>(0, 4, d =>
        {
            Object.Destroy(d.skullProjectile.gameObject); // the scene points it at the skull prefab
            d.skullProjectile = Engine.Prefab<SimpleProjectile>("Skull");
            d.attackSound = new AudioClip();
            (d.delay, d.cooldownShoot) = (2, 1);
        }, Anim);
        // The watch reports "flying through" once this enemy's x drops below its starting 15.
        EnemyFlyThrough fly = Make<EnemyFlyThrough>(15, 0, f => (f.distance, f.speed) = (12, 3), Box, Anim);
        EnemyFlyUp hop = Make<EnemyFlyUp>(9, 0, h => (h.speedBegin, h.gravity, h.timeDelay) = (8, -16, 1.5f), Box, Anim);
        EnemyMoveFast walker = Make<EnemyMoveFast>(12, 0, w => (w.raylength, w.speedMax, w.timeMoveFastDefault) = (4, 8, 1), Anim, Box);
        AISimpleWalk minion = Engine.Prefab<AISimpleWalk>("Minion");
        // The minion prefab gets a controller, animator and collider here because the carrier
        // spawns copies of it as enemyObj.
        Array.ForEach(new[] { typeof(CorgiController), Anim, Box }, t => minion.gameObject.AddComponent(t));
        EnemySpawner carrier = Make<EnemySpawner>(6, 5, s =>
        {
            // Object.Destroy only takes effect at the end of the frame, so currentChild is also
            // cleared by hand and the carrier watch reads 0 from the start.
            Object.Destroy(s.currentChild); // empty in the scene
            s.currentChild = null;
            s.enemyObj = minion.gameObject;
            s.spawmPos.localPosition = Vector3.down;
            (s.range, s.speedMove, s.timeSpawnDefault, s.SpeedMoveOut, s.maxEnemy) = (3, 2, 3, 3, 2);
        }, Box);
        FireStorm fire = Make<FireStorm>(3, 0, f => (f.delay, f.cooldownFire, f.minSize, f.maxSize) = (1, 2, 1, 6), typeof(AudioSource), Box);

        Animator cobraAnim = cobra.GetComponent<Animator>();
        AISimpleWalk walk = walker.GetComponent<AISimpleWalk>();
        // Time at which the current strike ends; it stays 0 until the first strike begins.
        float strikeEnd = 0;
        (string name, Func<string> state)[] watch =
        {
            ("cobra", () => !cobra.isActive ? "asleep" : cobra.attackBox.activeSelf ? "strikes" : "awake"),
            ("demon", () => Object.FindObjectOfType<SimpleProjectile>() is SimpleProjectile k ? $"skull sent toward {k.Direction}, sounds {SoundManager.Instance.PlayedClips.Count}" : "waiting"),
            ("fly-through", () => !fly.gameObject.activeSelf ? "switched off" : fly.transform.position.x < 15 ? "flying through" : "waiting"),
            ("hopper", () => Time.time < hop.timeDelay ? "waiting" : hop.speed > 0 ? "launches" : "turns, falls"),
            ("roller", () => (walker.isMovefast ? "rolls" : "walks") + $" at speed {walk.Speed}"),
            ("carrier", () => $"holds {(carrier.currentChild ? 1 : 0)}, {Object.FindObjectsOfType<AISimpleWalk>().Count(m => m != walk && m.enabled)} walking"),
            ("fire trap", () => $"{fire.fireState}, hitbox {(fire.GetComponent<BoxCollider2D>().size.y < 3 ? "low" : "tall")}, volume {fire.GetComponent<AudioSource>().volume}"),
        };
        // Every entry starts null, so each state is printed on the first frame.
        string[] last = new string[watch.Length];
        for (int frame = 0; frame < 600; frame++)
        {
            // 1.5 / 60 is 0.025 units per frame, so over 600 frames the player walks from x = -2
            // to x = 13.
            player.transform.position += Vector3.right * 1.5f / 60; // the player walks right
            // At 60 frames a second, frame 45 is about 0.75 s into the run.
            if (frame == 45) // a bullet of the player's reaches the cobra
            {
                log.WriteLine($"{Time.time,5:0.00}s the player's bullet hits the cobra");
                // A throwaway collider on the PlayerProjectiles layer, carrying a
                // SimpleProjectile, is handed straight to the cobra's trigger handler.
                cobra.OnTriggerEnter2D(Make<BoxCollider2D>(6, 0, b => b.gameObject.layer = LayerMask.NameToLayer("PlayerProjectiles"), typeof(SimpleProjectile)));
            }
            Engine.Frame();
            if (cobraAnim.HasTrigger("Attack")) // the strike animation's events, 0.5 s apart
            {
                // The trigger is reset at once, so each Attack trigger starts exactly one strike.
                cobraAnim.ResetTrigger("Attack");
                cobra.EnableAttackBox();
                strikeEnd = Time.time + 0.5f;
            }
            // Once half a second has passed since EnableAttackBox, the strike is ended.
            if (cobra.isAttack && Time.time >= strikeEnd)
            {
                cobra.EndAttack();
            }
            // Once the Rolling flag is clear while the walker is still moving fast, the roll has
            // finished and StopMoveFast is called.
            if (walker.isMovefast && !walker.GetComponent<Animator>().GetBool("Rolling")) // end of the roll animation
            {
                walker.StopMoveFast();
            }
            for (int i = 0; i < watch.Length; i++)
            {
                string now = watch[i].state();
                // Only changes are printed, so a state that holds across many frames prints once.
                if (now != last[i])
                {
                    log.WriteLine($"{Time.time,5:0.00}s {watch[i].name}: {now}");
                    last[i] = now;
                }
            }
        }
    }
}
