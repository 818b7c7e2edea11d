// Stand-in for the Corgi Engine, the 2D platformer engine (character, checkpoints, enemy AI,
// projectiles, game and sound managers): own code written from what src/ calls, not the real
// library.
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public interface ICharacterBehavior
    {
    }

    public interface IPlayerRespawnListener
    {
        void onPlayerRespawnInThisCheckpoint(CheckPoint checkpoint, ICharacterBehavior player);
    }

    /// <summary>The player's character.</summary>
    public class Character : MonoBehaviour, ICharacterBehavior
    {
    }

    public class CheckPoint : MonoBehaviour
    {
        List<MonoBehaviour> listeners;

        /// <summary>The level's respawn listeners, gathered once as the level starts.</summary>
        void Start()
        {
            listeners = new List<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour is IPlayerRespawnListener)
                {
                    listeners.Add(behaviour);
                }
            }
        }

        /// <summary>
        /// Stand-in hook, as the engine does when the player respawns here: tells every respawn
        /// listener gathered at the level's start, switched off since or not (destroyed ones are
        /// skipped).
        /// </summary>
        public void SpawnPlayer(ICharacterBehavior player)
        {
            if (listeners == null)
            {
                Start();
            }
            foreach (MonoBehaviour listener in listeners)
            {
                if (listener != null)
                {
                    ((IPlayerRespawnListener)listener).onPlayerRespawnInThisCheckpoint(this, player);
                }
            }
        }
    }

    public class Health : MonoBehaviour
    {
    }

    public class GiveDamageToPlayer : MonoBehaviour
    {
    }

    public class Stompable : MonoBehaviour
    {
    }

    public class CorgiController : MonoBehaviour
    {
    }

    /// <summary>
    /// Moves every frame along the direction given to Initialize at Speed, plus the extra speed
    /// given there. It stands still until initialized.
    /// </summary>
    public class SimpleProjectile : MonoBehaviour
    {
        public float Speed = 10;

        public GameObject Owner { get; private set; }
        public Vector3 Direction { get; private set; }
        public Vector3 InitialSpeed { get; private set; }

        public void Initialize(GameObject owner, Vector3 direction, Vector3 speed)
        {
            Owner = owner;
            Direction = direction;
            InitialSpeed = speed;
        }

        void Update()
        {
            transform.position += (Direction * Speed + InitialSpeed) * Time.deltaTime;
        }

        /// <summary>Switches the projectile's object off, so it can be reused.</summary>
        public void DestroyProjectile()
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Walks its object along its direction at Speed units a second while enabled. The direction
    /// starts as left (-1, 0). SetDirection(true) walks right (+x) and SetDirection(false) left:
    /// EnemySpawner passes true when its own x scale is negative, which is when it heads right, so
    /// a released minion keeps going the carrier's way.
    /// </summary>
    public class AISimpleWalk : MonoBehaviour
    {
        public float Speed = 3;

        protected Vector2 _direction = Vector2.left;

        public Vector2 getDirection()
        {
            return _direction;
        }

        public void SetDirection(bool goesRight)
        {
            _direction = goesRight ? Vector2.right : Vector2.left;
        }

        void Update()
        {
            transform.position += (Vector3)(_direction * Speed * Time.deltaTime);
        }
    }

    public class GameManager : PersistentSingleton<GameManager>
    {
        public Character Player;
    }

    /// <summary>Plays nothing: every clip asked for is added to PlayedClips.</summary>
    public class SoundManager : PersistentSingleton<SoundManager>
    {
        /// <summary>Stand-in: the clips asked for, oldest first.</summary>
        public List<AudioClip> PlayedClips { get; } = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip, float volume)
        {
            PlayedClips.Add(clip);
        }

        /// <summary>Would skip a clip that is still playing; the stand-in has none playing.</summary>
        public void PlayOneShotUnique(AudioClip clip, float volume, float pitch)
        {
            PlayedClips.Add(clip);
        }
    }
}
