// Stand-in for the Unity engine: axis-aligned box physics, with gravity, triggers, contacts and rays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { Ignore }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal virtual Vector3 LocalSize => new Vector3(1, 1, 1);

        /// <summary>The transform's world box: scale and rotation applied, then boxed.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 half = Vector3.Scale(LocalSize, transform.lossyScale) / 2f;
                Quaternion q = transform.rotation;
                Vector3 ax = q * new Vector3(half.x, 0, 0), ay = q * new Vector3(0, half.y, 0), az = q * new Vector3(0, 0, half.z);
                Vector3 extents = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(transform.position, extents * 2f);
            }
        }

        /// <summary>The nearest Rigidbody on this object or a parent.</summary>
        internal Rigidbody body => GetComponentInParent<Rigidbody>();
        internal bool Live => enabled && !destroyed && gameObject.InScene;
    }

    public class BoxCollider : Collider { }

    public class SphereCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public bool freezeRotation { get; set; }

        public void AddForce(Vector3 force) => velocity += force / mass * Time.deltaTime;

        /// <summary>Every collider that this body's colliders would meet moving distance along direction.</summary>
        public RaycastHit[] SweepTestAll(Vector3 direction, float distance, QueryTriggerInteraction queryTriggerInteraction)
        {
            var hits = new List<RaycastHit>();
            Vector3 move = Vector3.Normalize(direction) * distance;
            foreach (Collider own in Physics.Colliders())
            {
                if (own.body != this || own.isTrigger) continue;
                Bounds start = own.bounds;
                Vector3 min = start.min, max = start.max;
                for (int a = 0; a < 3; a++)
                {
                    if (move[a] < 0) min[a] += move[a]; else max[a] += move[a];
                }
                foreach (Collider other in Physics.Colliders())
                {
                    if (other.body == this || (other.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)) continue;
                    Bounds b = other.bounds;
                    if (Physics.Overlap(min, max, b.min, b.max, 0f))
                        hits.Add(new RaycastHit { collider = other });
                }
            }
            return hits.ToArray();
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        const float Epsilon = 1E-04f;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static Dictionary<(Collider, Collider), bool> pairs = new Dictionary<(Collider, Collider), bool>();

        internal static void Reset()
        {
            gravity = new Vector3(0, -9.81f, 0);
            pairs = new Dictionary<(Collider, Collider), bool>();
        }

        internal static List<Collider> Colliders()
        {
            var all = new List<Collider>();
            foreach (GameObject go in World.objects)
                if (go.InScene)
                    foreach (Component c in go.components)
                        if (c is Collider col && col.Live) all.Add(col);
            return all;
        }

        /// <summary>Boxes overlap by more than margin on every axis (a negative margin lets touching boxes count).</summary>
        internal static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, float margin)
        {
            for (int a = 0; a < 3; a++)
                if (Math.Min(aMax[a], bMax[a]) - Math.Max(aMin[a], bMin[a]) <= margin) return false;
            return true;
        }

        /// <summary>Face contact: touching on one axis at most, overlapping on the other two.</summary>
        static bool Touch(Bounds a, Bounds b)
        {
            int touching = 0;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Math.Min(a.max[i], b.max[i]) - Math.Max(a.min[i], b.min[i]);
                if (overlap < -Epsilon) return false;
                if (overlap <= Epsilon) touching++;
            }
            return touching <= 1;
        }

        /// <summary>One physics step: each body but a kinematic one pushed out of solids, then gravity and velocity; then trigger and contact messages.</summary>
        internal static void Step()
        {
            List<Collider> colliders = Colliders();
            foreach (GameObject go in new List<GameObject>(World.objects))
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb == null || rb.isKinematic || !go.InScene) continue;
                PushOut(rb, colliders);
                Move(rb, colliders, Time.deltaTime);
            }
            Messages(colliders);
        }

        /// <summary>
        /// A solid collider without a Rigidbody that overlaps one of the body's solid colliders (it moved
        /// into the body, or the body was placed inside it) pushes the body out along the axis of least
        /// overlap, that axis' velocity set to 0; never a body that is its own child.
        /// </summary>
        static void PushOut(Rigidbody rb, List<Collider> colliders)
        {
            foreach (Collider own in colliders)
            {
                if (own.isTrigger || own.body != rb) continue;
                foreach (Collider other in colliders)
                {
                    if (other.isTrigger || other.body != null || rb.transform.Below(other.transform)) continue;
                    Bounds a = own.bounds, b = other.bounds;
                    if (!Overlap(a.min, a.max, b.min, b.max, Epsilon)) continue;
                    Vector3 shortest = Vector3.zero, push = Vector3.zero;
                    int least = 0;
                    for (int axis = 0; axis < 3; axis++)
                    {
                        float up = b.max[axis] - a.min[axis], down = b.min[axis] - a.max[axis];
                        shortest[axis] = up < -down ? up : down;
                        if (Math.Abs(shortest[axis]) < Math.Abs(shortest[least])) least = axis;
                    }
                    push[least] = shortest[least];
                    rb.transform.position += push;
                    Vector3 velocity = rb.velocity;
                    velocity[least] = 0;
                    rb.velocity = velocity;
                }
            }
        }

        /// <summary>Falls with gravity, then moves one axis at a time, stopping flush against a solid collider ahead.</summary>
        static void Move(Rigidbody rb, List<Collider> colliders, float dt)
        {
            if (rb.useGravity) rb.velocity += gravity * dt;
            Vector3 velocity = rb.velocity;
            for (int axis = 0; axis < 3; axis++)
            {
                float delta = velocity[axis] * dt;
                if (delta == 0) continue;
                float allowed = delta;
                foreach (Collider own in colliders)
                {
                    if (own.isTrigger || own.body != rb) continue;
                    Bounds a = own.bounds;
                    foreach (Collider other in colliders)
                    {
                        if (other.isTrigger || other.body == rb) continue;
                        Bounds b = other.bounds;
                        if (!Across(a, b, axis)) continue;
                        if (delta > 0 && b.min[axis] >= a.max[axis] - Epsilon) allowed = Math.Min(allowed, Math.Max(0, b.min[axis] - a.max[axis]));
                        if (delta < 0 && b.max[axis] <= a.min[axis] + Epsilon) allowed = Math.Max(allowed, Math.Min(0, b.max[axis] - a.min[axis]));
                    }
                }
                if (allowed != delta) velocity[axis] = 0;
                Vector3 step = Vector3.zero;
                step[axis] = allowed;
                rb.transform.position += step;
            }
            rb.velocity = velocity;
        }

        /// <summary>The boxes overlap on the two axes other than axis, so one can run into the other along it.</summary>
        static bool Across(Bounds a, Bounds b, int axis)
        {
            for (int i = 0; i < 3; i++)
                if (i != axis && Math.Min(a.max[i], b.max[i]) - Math.Max(a.min[i], b.min[i]) <= Epsilon) return false;
            return true;
        }

        /// <summary>Enter, Stay and Exit for triggers (boxes overlapping) and contacts (solid boxes touching).</summary>
        static void Messages(List<Collider> colliders)
        {
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.body, rb = b.body;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    Bounds ba = a.bounds, bb = b.bounds;
                    if (trigger ? Overlap(ba.min, ba.max, bb.min, bb.max, Epsilon) : Touch(ba, bb)) now[(a, b)] = trigger;
                }
            }
            var old = pairs;
            pairs = now;
            // A trigger pair whose collider was destroyed, deactivated or disabled is forgotten, with no Exit.
            foreach (var pair in old)
                if (!now.ContainsKey(pair.Key) && (!pair.Value || (pair.Key.Item1.Live && pair.Key.Item2.Live))) Send(pair.Key, pair.Value, "Exit");
            foreach (var pair in now)
                Send(pair.Key, pair.Value, old.ContainsKey(pair.Key) ? "Stay" : "Enter");
        }

        static void Send((Collider a, Collider b) pair, bool trigger, string phase)
        {
            Deliver(pair.a, pair.b, trigger, phase);
            Deliver(pair.b, pair.a, trigger, phase);
        }

        /// <summary>To the scripts on the collider's object and on its body's object, with the other collider.</summary>
        static void Deliver(Collider to, Collider other, bool trigger, string phase)
        {
            if (to.destroyed || !to.gameObject.InScene) return;
            object argument = trigger ? other : new Collision { collider = other };
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            World.SendMessage(to.gameObject, message, argument);
            Rigidbody rb = to.body;
            if (rb != null && rb.gameObject != to.gameObject) World.SendMessage(rb.gameObject, message, argument);
        }

        /// <summary>The nearest collider box that the ray hits.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                float near = 0, far = float.MaxValue;
                bool hit = true;
                for (int a = 0; a < 3 && hit; a++)
                {
                    if (Math.Abs(ray.direction[a]) < 1E-08f)
                    {
                        hit = ray.origin[a] >= b.min[a] && ray.origin[a] <= b.max[a];
                        continue;
                    }
                    float t1 = (b.min[a] - ray.origin[a]) / ray.direction[a], t2 = (b.max[a] - ray.origin[a]) / ray.direction[a];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    hit = near <= far;
                }
                if (hit && near < best)
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return best < float.MaxValue;
        }
    }
}
