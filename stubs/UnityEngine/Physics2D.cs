// Plain stand-in for the Unity engine: Physics2D (no solver): bodies moved by their velocity, contact and trigger messages, queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    // Mass is 1, there is no gravity and no drag.
    public class Rigidbody2D : Component
    {
        Vector2 force;
        public Vector2 velocity { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public bool useFullKinematicContacts { get; set; }
        /// <summary>
        /// The transform is read and written directly, so a new value shows at once. In Unity,
        /// setting Rigidbody2D.position moves the body, and the transform follows only after the
        /// next physics step.
        /// </summary>
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force)
        {
            if (bodyType == RigidbodyType2D.Dynamic) this.force += force;
        }

        /// <summary>
        /// This stub has no angular velocity, so bodies never turn and FreezeRotation changes
        /// nothing. A Unity Dynamic body also rotates unless that flag is set.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Dynamic) velocity += force * dt;
            force = Vector2.zero;
            Vector2 v = velocity;
            if (bodyType == RigidbodyType2D.Static) v = Vector2.zero;
            // As in Unity, constraints hold Dynamic bodies only; a Kinematic body goes where its velocity takes it.
            if (bodyType == RigidbodyType2D.Dynamic && (constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
            if (bodyType == RigidbodyType2D.Dynamic && (constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
            velocity = v;
            if (v.x == 0 && v.y == 0) return;
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
        }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Rigidbody2D rigidbody) { this.collider = collider; this.rigidbody = rigidbody; }
        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get; }
        public GameObject gameObject => rigidbody is null ? collider.gameObject : rigidbody.gameObject;
        public Transform transform => gameObject.transform;
    }

    /// <summary>
    /// Only the collider, distance and point are filled in. This stub has no normal or fraction,
    /// both of which Unity's hit also reports.
    /// </summary>
    public struct RaycastHit2D
    {
        internal Rigidbody2D body;
        public Collider2D collider { get; internal set; }
        public Transform transform => !(body is null) ? body.transform : collider is null ? null : collider.transform;
        public float distance { get; internal set; }
        public Vector2 point { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct Ray
    {
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
    }

    public static class Physics2D
    {
        sealed class Contact
        {
            internal Collider2D a, b;
            internal Rigidbody2D bodyA, bodyB;
            internal bool trigger;
        }

        static Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();
        static readonly HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();
        static readonly bool[,] ignoredLayers = new bool[32, 32];
        const int IgnoreRaycastLayer = 2;

        static (int, int) Key(Object a, Object b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (collider1 is null || collider1.destroyed) throw new ArgumentNullException(nameof(collider1));
            if (collider2 is null || collider2.destroyed) throw new ArgumentNullException(nameof(collider2));
            if (ignore) ignoredPairs.Add(Key(collider1, collider2));
            else ignoredPairs.Remove(Key(collider1, collider2));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer1 > 31) throw new ArgumentOutOfRangeException(nameof(layer1), "Layer numbers must be in the range 0 to 31.");
            if (layer2 < 0 || layer2 > 31) throw new ArgumentOutOfRangeException(nameof(layer2), "Layer numbers must be in the range 0 to 31.");
            ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore;
        }

        static List<GameObject> ActiveObjects() => GameObject.Live().Where(g => g.activeInHierarchy).ToList();
        static IEnumerable<Collider2D> Colliders(IEnumerable<GameObject> objects)
            => objects.SelectMany(g => g.components.OfType<Collider2D>().ToArray()).Where(c => c.enabled && !c.destroyed);
        // Queries see triggers too, and every layer but Ignore Raycast.
        static IEnumerable<(Collider2D c, Shape s)> QueryShapes()
            => Colliders(ActiveObjects().Where(g => g.layer != IgnoreRaycastLayer)).Select(c => (c, c.WorldShape())).ToList();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            var probe = new Shape(point, radius);
            return QueryShapes().Where(q => q.s.Overlaps(probe)).Select(q => q.c).ToArray();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var (c, s) in QueryShapes())
                if (s.Raycast(origin, dir, distance) is float t)
                    hits.Add(new RaycastHit2D { collider = c, body = c.attachedRigidbody, distance = t, point = origin + dir * t });
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // A ray along z: the colliders under its x, y, nearest along the ray first.
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = float.PositiveInfinity)
        {
            Vector2 point = ray.origin;
            var hits = new List<RaycastHit2D>();
            foreach (var (c, s) in QueryShapes())
            {
                if (!s.Touches(point, 0)) continue;
                float d = Math.Abs(c.transform.position.z - ray.origin.z);
                if (d <= distance) hits.Add(new RaycastHit2D { collider = c, body = c.attachedRigidbody, distance = d, point = point });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        internal static void Reset()
        {
            contacts.Clear();
            ignoredPairs.Clear();
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
        }

        // Moves the bodies, finds the touching pairs and sends exits, then enters and stays.
        internal static void Step(float dt)
        {
            if (dt <= 0) return;
            List<GameObject> objects = ActiveObjects();
            foreach (GameObject go in objects)
                foreach (Rigidbody2D rb in go.components.OfType<Rigidbody2D>().ToArray())
                    rb.Integrate(dt);

            var cols = Colliders(objects).ToList();
            var shapes = cols.Select(c => c.WorldShape()).ToList();
            var bodies = cols.Select(c => c.attachedRigidbody).ToList();
            var now = new Dictionary<(int, int), Contact>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (bodies[i] is null && bodies[j] is null || ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (ignoredLayers[a.gameObject.layer & 31, b.gameObject.layer & 31] || ignoredPairs.Contains(Key(a, b))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !MakesContact(bodies[i], bodies[j]) || !shapes[i].Overlaps(shapes[j])) continue;
                    now[Key(a, b)] = new Contact { a = a, b = b, bodyA = bodies[i], bodyB = bodies[j], trigger = trigger };
                }

            var events = new List<(Contact c, string stage)>();
            foreach (var pair in contacts)
                if (!now.TryGetValue(pair.Key, out Contact c) || c.trigger != pair.Value.trigger) events.Add((pair.Value, "Exit"));
            foreach (var pair in now)
                events.Add((pair.Value, contacts.TryGetValue(pair.Key, out Contact old) && old.trigger == pair.Value.trigger ? "Stay" : "Enter"));
            contacts = now;

            foreach (var (c, stage) in events) SendBoth(c, stage);
        }

        static void SendBoth(Contact c, string stage)
        {
            Send(c.a, c.trigger, stage, c.b, c.bodyB);
            Send(c.b, c.trigger, stage, c.a, c.bodyA);
        }

        static bool Kinematic(Rigidbody2D rb) => !(rb is null) && rb.bodyType == RigidbodyType2D.Kinematic;

        // A Kinematic body touches only Dynamic bodies, unless a Kinematic side asks for full contacts.
        static bool MakesContact(Rigidbody2D x, Rigidbody2D y)
        {
            if (!Kinematic(x) && !Kinematic(y)) return true;
            if (Kinematic(x) && x.useFullKinematicContacts || Kinematic(y) && y.useFullKinematicContacts) return true;
            Rigidbody2D other = Kinematic(x) ? y : x;
            return !(other is null) && other.bodyType == RigidbodyType2D.Dynamic;
        }

        // Colliders going away end their contacts at once: both sides get the exit while both can still be read.
        internal static void EndContacts(Func<Collider2D, bool> leaving)
        {
            var ended = contacts.Where(p => leaving(p.Value.a) || leaving(p.Value.b)).ToList();
            foreach (var pair in ended) contacts.Remove(pair.Key);
            foreach (var pair in ended) SendBoth(pair.Value, "Exit");
        }

        // The message goes to every script on the collider's object, and on its body's object when that is another one.
        static void Send(Collider2D self, bool trigger, string stage, Collider2D other, Rigidbody2D otherBody)
        {
            if (self.destroyed || self.gameObject.destroyed) return;
            string name = (trigger ? "OnTrigger" : "OnCollision") + stage + "2D";
            object arg = trigger ? other : new Collision2D(other, otherBody);
            var targets = self.gameObject.components.OfType<MonoBehaviour>().ToList();
            Rigidbody2D body = self.attachedRigidbody;
            if (!(body is null) && body.gameObject != self.gameObject) targets.AddRange(body.gameObject.components.OfType<MonoBehaviour>());
            foreach (MonoBehaviour mb in targets)
                if (!mb.destroyed) Messages.Call(mb, name, arg);
        }
    }
}
