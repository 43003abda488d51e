// Plain stand-in for the Unity engine: 2D collider shapes placed by their transform, and the geometry the physics step and queries use (no solver).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// There is no offset: each shape sits at its transform. Unity's Collider2D.offset can shift a
    /// shape away from its transform.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal abstract Shape WorldShape();

        // Closed loops or open polylines from local points, placed by the transform (position, rotation, lossy scale).
        internal Shape Place(bool closed, IEnumerable<Vector2[]> local)
        {
            Transform t = transform;
            return new Shape(closed, local.Where(r => r.Length > 0)
                .Select(r => r.Select(p => (Vector2)t.TransformPoint(p)).ToArray()).ToList());
        }
        internal Shape PlaceBox(Vector2 size)
        {
            float x = size.x / 2, y = size.y / 2;
            return Place(true, new[] { new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) } });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            return new Shape(transform.position, radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Shape WorldShape() => PlaceBox(size);
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths;

        // A new collider takes its sprite's physics shape, or a small pentagon when there is no sprite.
        List<Vector2[]> Paths
        {
            get
            {
                if (paths != null) return paths;
                paths = new List<Vector2[]>();
                SpriteRenderer sr = GetComponent<SpriteRenderer>();
                Sprite sprite = sr != null ? sr.sprite : null;
                if (sprite != null)
                {
                    var shape = new List<Vector2>();
                    for (int i = 0; i < sprite.GetPhysicsShapeCount(); i++)
                    {
                        shape.Clear();
                        sprite.GetPhysicsShape(i, shape);
                        paths.Add(shape.ToArray());
                    }
                }
                else paths.Add(Enumerable.Range(0, 5).Select(i => new Vector2(
                    -0.5f * (float)Math.Sin(i * 2 * Math.PI / 5), 0.5f * (float)Math.Cos(i * 2 * Math.PI / 5))).ToArray());
                return paths;
            }
        }

        public Vector2[] points
        {
            get => Paths.Count > 0 ? (Vector2[])Paths[0].Clone() : new Vector2[0];
            set
            {
                Paths.Clear();
                Paths.Add((Vector2[])value.Clone());
            }
        }
        public int pathCount
        {
            get => Paths.Count;
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException(nameof(value));
                while (Paths.Count > value) Paths.RemoveAt(Paths.Count - 1);
                while (Paths.Count < value) Paths.Add(new Vector2[0]);
            }
        }
        public void SetPath(int index, Vector2[] points)
        {
            if (index < 0 || index >= Paths.Count) throw new ArgumentOutOfRangeException(nameof(index), "Path " + index + " does not exist.");
            Paths[index] = (Vector2[])points.Clone();
        }
        internal override Shape WorldShape() => Place(true, Paths);
    }

    public class EdgeCollider2D : Collider2D
    {
        Vector2[] pointList = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public Vector2[] points { get => (Vector2[])pointList.Clone(); set => pointList = (Vector2[])value.Clone(); }
        internal override Shape WorldShape() => Place(false, new[] { pointList });
    }

    // A world shape: a circle, closed loops (polygons) or open polylines (edges), with its bounds.
    sealed class Shape
    {
        const float Eps = 1e-4f;
        internal readonly bool circle, closed;
        internal readonly Vector2 center;
        internal readonly float radius, minX, minY, maxX, maxY;
        internal readonly List<Vector2[]> rings;

        internal Shape(Vector2 center, float radius)
        {
            circle = closed = true;
            this.center = center;
            this.radius = radius;
            rings = new List<Vector2[]>();
            minX = center.x - radius; maxX = center.x + radius; minY = center.y - radius; maxY = center.y + radius;
        }

        internal Shape(bool closed, List<Vector2[]> rings)
        {
            this.closed = closed;
            this.rings = rings;
            var all = rings.SelectMany(r => r).ToList();
            if (all.Count == 0) { minX = minY = float.PositiveInfinity; maxX = maxY = float.NegativeInfinity; return; }
            minX = all.Min(p => p.x); maxX = all.Max(p => p.x); minY = all.Min(p => p.y); maxY = all.Max(p => p.y);
        }

        IEnumerable<(Vector2 a, Vector2 b)> Segments()
        {
            foreach (Vector2[] r in rings)
            {
                if (r.Length == 1) yield return (r[0], r[0]);
                int n = closed ? r.Length : r.Length - 1;
                for (int i = 0; i < n && r.Length > 1; i++) yield return (r[i], r[(i + 1) % r.Length]);
            }
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;
        static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float len = Dot(e, e), t = len > 0 ? Math.Clamp(Dot(p - a, e) / len, 0, 1) : 0;
            return (p - (a + e * t)).magnitude;
        }

        static bool InRing(Vector2[] r, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = r.Length - 1; i < r.Length; j = i++)
                if ((r[i].y > p.y) != (r[j].y > p.y) && p.x < (r[j].x - r[i].x) * (p.y - r[i].y) / (r[j].y - r[i].y) + r[i].x)
                    inside = !inside;
            return inside;
        }

        static bool SegmentsMeet(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0))) return true;
            return SegmentDistance(c, a, b) <= Eps || SegmentDistance(d, a, b) <= Eps
                || SegmentDistance(a, c, d) <= Eps || SegmentDistance(b, c, d) <= Eps;
        }

        // Whether a circle of radius r at p touches this shape (r = 0: a point).
        internal bool Touches(Vector2 p, float r)
        {
            if (circle) return (p - center).magnitude <= radius + r + Eps;
            if (closed && rings.Any(ring => ring.Length > 2 && InRing(ring, p))) return true;
            return Segments().Any(s => SegmentDistance(p, s.a, s.b) <= r + Eps);
        }

        internal bool Overlaps(Shape o)
        {
            if (minX > o.maxX + Eps || o.minX > maxX + Eps || minY > o.maxY + Eps || o.minY > maxY + Eps) return false;
            if (circle) return o.Touches(center, radius);
            if (o.circle) return Touches(o.center, o.radius);
            var mine = Segments().ToList();
            foreach (var s in o.Segments())
                foreach (var m in mine)
                    if (SegmentsMeet(s.a, s.b, m.a, m.b)) return true;
            return (o.closed && rings.Any(r => o.Touches(r[0], 0))) || (closed && o.rings.Any(r => Touches(r[0], 0)));
        }

        // Distance along a ray (unit direction) to where it first meets this shape; 0 when it starts inside.
        internal float? Raycast(Vector2 origin, Vector2 dir, float maxDistance)
        {
            if (closed && Touches(origin, 0)) return 0;
            float? best = null;
            if (circle)
            {
                Vector2 oc = origin - center;
                float b = Dot(oc, dir), disc = b * b - (Dot(oc, oc) - radius * radius);
                if (disc >= 0 && Dot(dir, dir) > 0)
                {
                    float t = -b - (float)Math.Sqrt(disc);
                    if (t >= 0 && t <= maxDistance) best = t;
                }
                return best;
            }
            foreach (var (a, b) in Segments())
            {
                Vector2 e = b - a, ao = a - origin;
                float denom = Cross(dir, e);
                float? t = null;
                if (Math.Abs(denom) > 1e-9f)
                {
                    float ts = Cross(ao, e) / denom, u = Cross(ao, dir) / denom;
                    if (ts >= 0 && u >= -Eps && u <= 1 + Eps) t = ts;
                }
                else if (Math.Abs(Cross(ao, dir)) <= Eps && Dot(dir, dir) > 0)
                {
                    float ta = Dot(ao, dir), tb = Dot(b - origin, dir);
                    if (Math.Max(ta, tb) >= 0) t = Math.Max(0, Math.Min(ta, tb));
                }
                if (t is float v && v <= maxDistance && (best == null || v < best)) best = v;
            }
            return best;
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public class TilemapCollider2D : Collider2D
    {
        /// <summary>
        /// The whole tilemap is one 1×1 box at its transform; Unity builds its shape from each tile
        /// that has a collider.
        /// </summary>
        internal override Shape WorldShape() => PlaceBox(new Vector2(1, 1));
    }
}
