// Stand-in for the Unity engine (UnityEngine): plain .NET replacement so the game runs without Unity.
// Plain physics: rigidbodies integrate forces and torque, box colliders send trigger/collision messages,
// rays hit boxes; Camera maps screen points into the world.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotationY = 32, FreezeRotationZ = 64
    }

    /// <summary>
    /// Integrated in each fixed step. There is no gravity and no collision response (nothing to
    /// stand on); contacts only send messages.
    /// </summary>
    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private RigidbodyConstraints m_Constraints;
        internal Vector3 forcePerSecond, forceNow, torquePerSecond, torqueNow;

        public float mass { get => m_Mass; set => m_Mass = Math.Max(value, 1e-7f); }
        public float drag { get => m_Drag; set => m_Drag = Math.Max(value, 0); }
        public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = Math.Max(value, 0); }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }
        public bool detectCollisions { get; set; } = true;
        /// <summary>
        /// This is fixed at 7 here; Unity starts at the same value but lets it be set.
        /// </summary>
        public float maxAngularVelocity { get; } = 7f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        /// <summary>Set by the scene; one on each axis for a body it does not set.</summary>
        public Vector3 inertiaTensor { get; set; } = Vector3.one;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: forcePerSecond += force / mass; break;
                case ForceMode.Impulse: forceNow += force / mass; break;
            }
        }

        /// <summary>Torque in world space, divided by the inertia tensor in this body's frame.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            var r = transform.rotation;
            var local = Quaternion.Inverse(r) * torque;
            var i = inertiaTensor;
            torque = r * new Vector3(local.x / i.x, local.y / i.y, local.z / i.z);
            if (mode == ForceMode.Force) torquePerSecond += torque;
            else torqueNow += torque;
        }

        internal void Integrate(float dt)
        {
            var v = velocity + forcePerSecond * dt + forceNow;
            var w = angularVelocity + torquePerSecond * dt + torqueNow;
            forcePerSecond = forceNow = torquePerSecond = torqueNow = Vector3.zero;
            v *= 1f / (1f + drag * dt);
            w *= 1f / (1f + angularDrag * dt);
            var c = constraints;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            velocity = v;
            angularVelocity = w;
            transform.position += v * dt;
            float speed = w.magnitude;
            if (speed > 0) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        /// <summary>The rigidbody on this object or the nearest parent, as in Unity.</summary>
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);
    }

    /// <summary>An oriented box; the world scale of its transform is applied to its size.</summary>
    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        internal void GetWorldBox(out Vector3 worldCenter, out Quaternion rot, out Vector3 half)
        {
            var t = transform;
            var s = t.lossyScale;
            worldCenter = t.TransformPoint(m_Center);
            rot = t.rotation;
            half = new Vector3(Math.Abs(m_Size.x * s.x), Math.Abs(m_Size.y * s.y), Math.Abs(m_Size.z * s.z)) * 0.5f;
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static void Reset() => contacts.Clear();

        private static List<BoxCollider> ActiveBoxes() => Host.objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<BoxCollider>()).Where(c => c.enabled && !c.destroyed).ToList();

        // One fixed step: integrate bodies, then find overlapping boxes and send the messages.
        internal static void Step(float dt)
        {
            foreach (var rb in Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
                if (!rb.destroyed) rb.Integrate(dt);

            var boxes = ActiveBoxes();
            var bodies = boxes.Select(b => b.attachedRigidbody).ToList();
            var worlds = boxes.Select(b => { b.GetWorldBox(out var c, out var r, out var h); return (c, r, h); }).ToList();
            var now = new HashSet<(Collider, Collider)>();
            var events = new List<(Collider a, Collider b, bool trigger, bool enter)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null || ra == rb) continue;
                    if (ra != null && !ra.detectCollisions || rb != null && !rb.detectCollisions) continue;
                    bool trigger = boxes[i].isTrigger || boxes[j].isTrigger;
                    if (!BoxesOverlap(worlds[i], worlds[j])) continue;
                    var key = (boxes[i], boxes[j]);
                    now.Add(key);
                    bool enter = !contacts.Contains(key);
                    // A pair that stops overlapping only drops out of contacts, so no
                    // OnTriggerExit or OnCollisionExit is sent, and a touching non-trigger pair
                    // gets OnCollisionEnter once and never OnCollisionStay; Unity sends all of
                    // these.
                    if (trigger || enter) events.Add((boxes[i], boxes[j], trigger, enter));
                }
            contacts = now;

            foreach (var (a, b, trigger, enter) in events)
            {
                if (trigger)
                {
                    if (enter) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
                    Send(a, "OnTriggerStay", b);
                    Send(b, "OnTriggerStay", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter", new Collision { collider = b });
                    Send(b, "OnCollisionEnter", new Collision { collider = a });
                }
            }
        }

        // Messages go to the collider's object and, when different, its rigidbody's object.
        private static void Send(Collider self, string message, object arg)
        {
            if (self.destroyed) return;
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && go.activeInHierarchy) Messages.Call(mb, message, arg);
        }

        // Separating axis test of two oriented boxes (centre, rotation, half size).
        private static bool BoxesOverlap((Vector3 c, Quaternion r, Vector3 h) a, (Vector3 c, Quaternion r, Vector3 h) b)
        {
            Vector3[] ua = { a.r * Vector3.right, a.r * Vector3.up, a.r * Vector3.forward };
            Vector3[] ub = { b.r * Vector3.right, b.r * Vector3.up, b.r * Vector3.forward };
            var d = b.c - a.c;
            var axes = new List<Vector3>(ua.Concat(ub));
            foreach (var x in ua)
                foreach (var y in ub)
                {
                    var n = Vector3.Cross(x, y);
                    if (n.sqrMagnitude > 1e-8f) axes.Add(n.normalized);
                }
            foreach (var axis in axes)
            {
                float ra = 0, rb = 0;
                for (int k = 0; k < 3; k++)
                {
                    ra += a.h[k] * Math.Abs(Vector3.Dot(ua[k], axis));
                    rb += b.h[k] * Math.Abs(Vector3.Dot(ub[k], axis));
                }
                if (Math.Abs(Vector3.Dot(d, axis)) > ra + rb) return false;
            }
            return true;
        }

        /// <summary>Nearest box collider (triggers included) hit by the ray; rays starting inside a box miss it.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var box in ActiveBoxes())
            {
                box.GetWorldBox(out var c, out var r, out var h);
                var inv = Quaternion.Inverse(r);
                var o = inv * (ray.origin - c);
                var d = inv * ray.direction;
                float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    if (Math.Abs(d[k]) < 1e-9f) { miss = Math.Abs(o[k]) > h[k]; continue; }
                    float t1 = (-h[k] - o[k]) / d[k], t2 = (h[k] - o[k]) / d[k];
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                    miss = tMin > tMax;
                }
                if (miss || tMin < 0 || tMin > best) continue;
                best = tMin;
                found = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(tMin), collider = box };
            }
            return found;
        }
    }

    public class Collider2D : Behaviour { }

    /// <summary>A rectangle in the x-y plane turned by the transform's z angle; world scale applied.</summary>
    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Offset;
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public Vector2 size { get => m_Size; set => m_Size = value; }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        /// <summary>Nearest BoxCollider2D along the ray; a zero direction tests the origin point only; an origin inside a box hits it at distance 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            var result = default(RaycastHit2D);
            float best = float.PositiveInfinity;
            var dir = direction.normalized;
            foreach (var box in Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider2D>()).ToList())
            {
                if (!box.enabled || box.destroyed) continue;
                var t = box.transform;
                var s = t.lossyScale;
                Vector2 c = t.TransformPoint(box.offset);
                var h = new Vector2(Math.Abs(box.size.x * s.x), Math.Abs(box.size.y * s.y)) * 0.5f;
                var inv = Quaternion.Inverse(Quaternion.Euler(0, 0, t.eulerAngles.z));
                Vector2 o = inv * (Vector3)(origin - c), d = inv * (Vector3)dir;
                float tMin = 0, tMax = dir == Vector2.zero ? 0 : distance;
                bool miss = false;
                for (int k = 0; k < 2 && !miss; k++)
                {
                    float ok = k == 0 ? o.x : o.y, dk = k == 0 ? d.x : d.y, hk = k == 0 ? h.x : h.y;
                    if (Math.Abs(dk) < 1e-9f) { miss = Math.Abs(ok) > hk; continue; }
                    float t1 = (-hk - ok) / dk, t2 = (hk - ok) / dk;
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                    miss = tMin > tMax;
                }
                if (miss || tMin >= best) continue;
                best = tMin;
                result = new RaycastHit2D { point = origin + dir * tMin, collider = box };
            }
            return result;
        }
    }

    /// <summary>Maps screen points (Screen.width x Screen.height pixels) into the world; nothing is rendered.</summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_NearClipPlane = 0.3f;

        /// <summary>
        /// fieldOfView and nearClipPlane can only be read here; in Unity both can be set.
        /// </summary>
        public float fieldOfView => m_FieldOfView;
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float nearClipPlane => m_NearClipPlane;
        /// <summary>
        /// This is always worked out from the whole screen and cannot be set here; in Unity aspect
        /// can be set.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main => Host.objects.Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // Camera-space point for a screen point at the given depth in front of the camera.
        private Vector3 ViewPoint(Vector3 screen, float depth)
        {
            float nx = screen.x / Screen.width * 2f - 1f, ny = screen.y / Screen.height * 2f - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, depth);
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * tan * aspect * depth, ny * tan * depth, depth);
        }

        /// <summary>z of the point is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + transform.rotation * ViewPoint(position, position.z);

        public Ray ScreenPointToRay(Vector3 position)
        {
            var near = transform.position + transform.rotation * ViewPoint(position, nearClipPlane);
            var dir = orthographic ? transform.forward : near - transform.position;
            return new Ray(near, dir);
        }
    }
}
