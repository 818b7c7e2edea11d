// Stand-in for Unity's 2D physics queries (Physics2D.Raycast against box colliders, layers).
// Own code; not Unity. Boxes are axis-aligned: position + offset, size times |localScale|.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Platforms", "Player", "", "PlayerProjectiles", "", "Enemies" };
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class Rigidbody2D : Component
    {
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public float distance;
        public Collider2D collider;

        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;

        /// <summary>The nearest enabled box collider of an active object on the masked layers along the ray.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = new RaycastHit2D();
            // Unlike Unity's Physics2D.Raycast, which tests every Collider2D shape with its
            // rotation, this stub tests only BoxCollider2D boxes and ignores rotation.
            foreach (BoxCollider2D box in Engine.Find<BoxCollider2D>().Where(b => b.enabled && (layerMask & 1 << b.gameObject.layer) != 0))
            {
                Vector2 center = (Vector2)box.transform.position + box.offset;
                Vector3 scale = box.transform.localScale;
                Vector2 half = new Vector2(box.size.x * Math.Abs(scale.x), box.size.y * Math.Abs(scale.y)) / 2;
                float tMin = 0;
                float tMax = distance;
                if (!Slab(origin.x, dir.x, center.x - half.x, center.x + half.x, ref tMin, ref tMax)
                    || !Slab(origin.y, dir.y, center.y - half.y, center.y + half.y, ref tMin, ref tMax))
                {
                    continue;
                }
                if (!best || tMin < best.distance)
                {
                    // The hit carries only point, distance and collider, with no normal or
                    // fraction as in Unity.
                    best = new RaycastHit2D { point = origin + dir * tMin, distance = tMin, collider = box };
                }
            }
            return best;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float tMin, ref float tMax)
        {
            if (Math.Abs(dir) < 1e-7f)
            {
                return origin >= min && origin <= max;
            }
            float t1 = (min - origin) / dir;
            float t2 = (max - origin) / dir;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }
    }
}
