// Stand-in for Unity's 2D physics as the game uses it: colliders and point tests. A raycast with a
// zero direction tests the point against every enabled collider of an active scene object in the
// layer mask, in the collider's own frame; hits come front-most (lowest z) first. A collider
// scaled to zero on x or y holds no point.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

        private static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "FloorTile", "Interactable", "Player" };
        public static int NameToLayer(string name) { return System.Array.IndexOf(_names, name); }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        /// <summary>The point in the collider's own frame, less its offset.</summary>
        protected Vector2 Local(Vector2 point)
        {
            Vector3 p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return new Vector2(p.x - offset.x, p.y - offset.y);
        }

        public bool OverlapPoint(Vector2 point)
        {
            Vector3 scale = transform.lossyScale;
            return scale.x != 0 && scale.y != 0 && Holds(Local(point));
        }

        /// <summary>Whether the point, in the collider's own frame less its offset, is inside.</summary>
        protected abstract bool Holds(Vector2 p);
        public abstract Bounds bounds { get; }

        /// <summary>World bounds of local corner points.</summary>
        protected Bounds WorldBounds(IEnumerable<Vector2> corners)
        {
            List<Vector3> w = corners.Select(c => transform.TransformPoint(new Vector3(c.x + offset.x, c.y + offset.y, 0))).ToList();
            if (w.Count == 0) return new Bounds(transform.position, Vector3.zero);
            var min = new Vector3(w.Min(p => p.x), w.Min(p => p.y), transform.position.z);
            var max = new Vector3(w.Max(p => p.x), w.Max(p => p.y), transform.position.z);
            return new Bounds((min + max) / 2, max - min);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        protected override bool Holds(Vector2 p)
        {
            return Mathf.Abs(p.x) <= size.x / 2 && Mathf.Abs(p.y) <= size.y / 2;
        }
        public override Bounds bounds
        {
            get { return WorldBounds(new[] { new Vector2(-size.x / 2, -size.y / 2), new Vector2(size.x / 2, size.y / 2) }); }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        protected override bool Holds(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i], b = points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }
        public override Bounds bounds { get { return WorldBounds(points); } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            IEnumerable<Collider2D> hits = Engine.objects
                .Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider2D>())
                .Where(c => c.enabled && c.OverlapPoint(origin));
            return hits.OrderBy(c => c.transform.position.z).Select(c => new RaycastHit2D { collider = c, point = origin }).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        }
    }
}
