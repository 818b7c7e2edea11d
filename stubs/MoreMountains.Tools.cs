// Stand-in for the MoreMountains Tools library (singletons, debug rays, animator and movement
// helpers, scene loading): own code written from what src/ calls, not the real library.
using System.Collections;
using UnityEngine;

namespace MoreMountains.Tools
{
    /// <summary>
    /// Instance is the scene's T. One is made on a new GameObject when there is none, and a cached
    /// instance that has been destroyed is looked up again.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                return SingletonLookup.Get(ref _instance);
            }
        }
    }

    /// <summary>
    /// Same lookup as Singleton. There are no scene loads here, so nothing else is kept alive.
    /// </summary>
    public class PersistentSingleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                return SingletonLookup.Get(ref _instance);
            }
        }
    }

    static class SingletonLookup
    {
        public static T Get<T>(ref T cache) where T : Component
        {
            if (cache == null)
            {
                cache = Object.FindObjectOfType<T>();
                if (cache == null)
                {
                    cache = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return cache;
        }
    }

    public static class MMDebug
    {
        /// <summary>
        /// Casts a 2D ray. The colour and gizmo flag would only draw it in the editor.
        /// </summary>
        public static RaycastHit2D RayCast(Vector2 rayOriginPoint, Vector2 rayDirection, float rayDistance, LayerMask mask, Color color, bool drawGizmo = false)
        {
            if (drawGizmo)
            {
                Debug.DrawRay(rayOriginPoint, rayDirection * rayDistance, color);
            }
            return Physics2D.Raycast(rayOriginPoint, rayDirection, rayDistance, mask);
        }
    }

    public static class MMAnimator
    {
        public static void UpdateAnimatorTrigger(Animator animator, string parameterName)
        {
            animator.SetTrigger(parameterName);
        }
    }

    public static class MMMovement
    {
        /// <summary>
        /// Coroutine: puts the object at origin, then moves it in a straight line to destination over
        /// duration seconds of scaled time. Once it is within approximationDistance it snaps there.
        /// </summary>
        public static IEnumerator MoveFromTo(GameObject movingObject, Vector3 origin, Vector3 destination, float duration, float approximationDistance)
        {
            movingObject.transform.position = origin;
            float elapsed = 0;
            while (elapsed < duration)
            {
                yield return null;
                elapsed += Time.deltaTime;
                Vector3 position = Vector3.Lerp(origin, destination, elapsed / duration);
                movingObject.transform.position = position;
                if (Vector3.Distance(position, destination) <= approximationDistance)
                {
                    break;
                }
            }
            movingObject.transform.position = destination;
        }
    }

    /// <summary>
    /// There are no scene files: LoadScene only remembers and prints the scene asked for.
    /// </summary>
    public static class LoadingSceneManager
    {
        /// <summary>Stand-in: the last scene asked for (null before any; tests may clear it).</summary>
        public static string SceneToLoad { get; set; }

        public static void LoadScene(string sceneToLoad)
        {
            SceneToLoad = sceneToLoad;
            Debug.Log("LoadingSceneManager: load scene " + sceneToLoad);
        }
    }
}
