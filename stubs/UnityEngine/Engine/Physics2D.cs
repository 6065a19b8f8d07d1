// Stand-in for Unity's 2D physics (Physics2D, Rigidbody2D, the circle/box/edge colliders, Collision2D):
// a small impulse solver in which dynamic bodies collide only with colliders that have no dynamic body.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Unity's enum also has Static = 2, while in this stub a collider with no Rigidbody2D plays
    /// the static part.
    /// </summary>
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public static class Physics2D
    {
        public static float maxTranslationSpeed { get; set; } = 100;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        const int VelocityIterations = 10, PositionIterations = 4, RestSteps = 15;
        const float Slop = 0.005f, Margin = 0.02f, Touch = 0.01f, Skin = 0.01f, Spacing = 0.1f;
        /// <summary>
        /// Friction is fixed by sample kind and not read from a PhysicsMaterial2D: a dynamic body's
        /// single-point samples such as circles get 0.05 and its box or edge outline samples 0.4,
        /// whereas Unity's default material gives every collider 0.4.
        /// </summary>
        const float CircleFriction = 0.05f, OutlineFriction = 0.4f, AngularDrag = 0.05f;
        const float RestSpeed = 0.02f, RestSpin = 1f;

        /// <summary>A non-dynamic collider's piece in world space: a circle, a segment (both with a
        /// radius) or a solid box (corners counter-clockwise), moving with its kinematic body.</summary>
        sealed class Shape
        {
            public Collider2D collider; public Rigidbody2D body; public Vector2[] pts; public bool box;
            public float radius, speed, angVel; public Vector2 min, max, center, vel;
            public Vector2 VelocityAt(Vector2 p) => vel + Cross(angVel, p - center);
        }

        /// <summary>A dynamic body's round sample: a circle collider, or a point of a box or edge outline.</summary>
        internal struct Particle { public Vector2 local; public float radius, friction; public Collider2D collider; }

        sealed class Contact { public int part; public Shape shape; public Vector2 n, arm, vs; public float target, normalMass, tangentMass, pn, pt; }

        struct Touching { public Rigidbody2D body, other; }

        /// <summary>Pairs by reference: a destroyed collider equals null under Unity's ==.</summary>
        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b) => ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider2D, Collider2D) p) => RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
        }

        static Dictionary<(Collider2D, Collider2D), Touching> s_Touching = new Dictionary<(Collider2D, Collider2D), Touching>(new PairComparer());

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;
        static Vector2 Cross(float w, Vector2 r) => new Vector2(-w * r.y, w * r.x);
        static Vector2 Rotate(Vector2 v, float rad) => new Vector2(Mathf.Cos(rad) * v.x - Mathf.Sin(rad) * v.y, Mathf.Sin(rad) * v.x + Mathf.Cos(rad) * v.y);
        static Vector2 Min(Vector2 a, Vector2 b) => new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
        static Vector2 Max(Vector2 a, Vector2 b) => new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
        static float Mass(Rigidbody2D rb) => Mathf.Max(rb.mass, 1e-4f);
        static Vector2 Cap(Vector2 v) => v.magnitude > maxTranslationSpeed ? v.normalized * Mathf.Max(maxTranslationSpeed, 0) : v;

        internal static void Step(float dt)
        {
            if (dt <= 0) return;
            var bodies = new List<Rigidbody2D>(); var colliders = new List<Collider2D>();
            foreach (var go in Engine.GameObjects.ToArray())
            {
                if (go.m_Destroyed || go.m_IsAsset || !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                {
                    if (c.m_Destroyed) continue;
                    if (c is Rigidbody2D rb) { if (rb.simulated) bodies.Add(rb); }
                    else if (c is Collider2D col && col.enabled) colliders.Add(col);
                }
            }
            var live = new HashSet<Rigidbody2D>(bodies);
            foreach (var rb in bodies) rb.BeginStep(dt);

            var shapes = new List<Shape>();
            foreach (var col in colliders)
            {
                var rb = col.attachedRigidbody;
                if (rb != null && (!live.Contains(rb) || rb.bodyType == RigidbodyType2D.Dynamic)) continue;
                AddShapes(col, rb, shapes);
            }

            var touching = new Dictionary<(Collider2D, Collider2D), Touching>(new PairComparer());
            foreach (var rb in bodies) if (rb.bodyType == RigidbodyType2D.Dynamic) Solve(rb, shapes, dt, touching);

            var events = new List<(string, (Collider2D, Collider2D), Touching)>();
            foreach (var kv in touching) events.Add((s_Touching.ContainsKey(kv.Key) ? "OnCollisionStay2D" : "OnCollisionEnter2D", kv.Key, kv.Value));
            foreach (var kv in s_Touching) if (!touching.ContainsKey(kv.Key)) events.Add(("OnCollisionExit2D", kv.Key, kv.Value));
            s_Touching = touching;
            // Each side's object (its body's, or the collider's when it has none) hears of the other side.
            foreach (var (message, (mine, theirs), t) in events)
            {
                Send(t.body.gameObject, message, new Collision2D { collider = theirs, rigidbody = t.other });
                Send((t.other?.gameObject) ?? theirs.gameObject, message, new Collision2D { collider = mine, rigidbody = t.body });
            }
        }

        static void Send(GameObject go, string message, Collision2D collision)
        {
            if (go is null || go.m_Destroyed) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) Engine.Send(mb, message, collision);
        }

        /// <summary>A collider's outline in world space: one centre for a circle, the counter-clockwise
        /// corners of a box, the points of an edge; null when it has none.</summary>
        static Vector2[] Outline(Collider2D col, out float radius, out bool closed)
        {
            var t = col.transform;
            float scale = Mathf.Max(Mathf.Abs(t.lossyScale.x), Mathf.Abs(t.lossyScale.y));
            radius = 0; closed = col is BoxCollider2D;
            switch (col)
            {
                case CircleCollider2D c:
                    radius = c.radius * scale;
                    return new Vector2[] { t.TransformPoint(c.offset) };
                case BoxCollider2D b:
                {
                    Vector2 h = b.size / 2, o = b.offset;
                    var pts = new Vector2[] { t.TransformPoint(o - h), t.TransformPoint(o + new Vector2(h.x, -h.y)), t.TransformPoint(o + h), t.TransformPoint(o + new Vector2(-h.x, h.y)) };
                    if (Cross(pts[1] - pts[0], pts[2] - pts[0]) < 0) Array.Reverse(pts);
                    return pts;
                }
                case EdgeCollider2D e:
                {
                    var local = e.points;
                    if (local.Length == 0) return null;
                    radius = e.edgeRadius * scale;
                    var pts = new Vector2[local.Length];
                    for (int i = 0; i < pts.Length; i++) pts[i] = t.TransformPoint(local[i] + e.offset);
                    return pts;
                }
            }
            return null;
        }

        static void AddShapes(Collider2D col, Rigidbody2D rb, List<Shape> shapes)
        {
            var pts = Outline(col, out float radius, out bool closed);
            if (pts == null) return;
            Vector2 center = rb is null ? Vector2.zero : rb.position, vel = rb is null ? Vector2.zero : rb.m_StepVelocity;
            float angVel = rb is null ? 0 : rb.m_StepAngularVelocity * Mathf.Deg2Rad;
            void Add(Vector2[] p, bool box)
            {
                var s = new Shape { collider = col, body = rb, pts = p, box = box, radius = radius, center = center, vel = vel, angVel = angVel };
                s.min = s.max = p[0];
                float extent = 0;
                foreach (var q in p) { s.min = Min(s.min, q); s.max = Max(s.max, q); extent = Mathf.Max(extent, (q - center).magnitude); }
                s.min -= Vector2.one * radius; s.max += Vector2.one * radius;
                s.speed = vel.magnitude + Mathf.Abs(angVel) * (extent + radius);
                shapes.Add(s);
            }
            if (closed) Add(pts, true);
            else if (pts.Length == 1) Add(pts, false);
            else for (int i = 0; i + 1 < pts.Length; i++) Add(new[] { pts[i], pts[i + 1] }, false);
        }

        /// <summary>Signed distance from p to the shape's surface, with the surface normal there. For a
        /// segment, a point found past its interior on the side opposite to hint is taken as crossed
        /// (flip), so it is pushed back rather than through.</summary>
        static float Closest(Shape s, Vector2 p, Vector2 hint, bool flip, out Vector2 n)
        {
            var pts = s.pts;
            if (!s.box)
            {
                float t = 0;
                var d = p - (pts.Length == 1 ? pts[0] : OnSegment(p, pts[0], pts[1], out t));
                float dist = d.magnitude;
                if (dist < 1e-6f)
                {
                    var perp = pts.Length == 1 ? Vector2.zero : new Vector2(pts[0].y - pts[1].y, pts[1].x - pts[0].x).normalized;
                    n = perp == Vector2.zero ? hint : Vector2.Dot(perp, hint) < 0 ? -perp : perp;
                    return -s.radius;
                }
                n = d / dist;
                if (flip && t > 0 && t < 1 && Vector2.Dot(n, hint) < 0) { n = -n; dist = -dist; }
                return dist - s.radius;
            }
            // Solid box: the nearest side, from outside or from inside.
            bool inside = true;
            float best = float.MaxValue;
            Vector2 bestQ = p, outward = Vector2.up;
            for (int i = 0; i < pts.Length; i++)
            {
                Vector2 a = pts[i], b = pts[(i + 1) % pts.Length], q = OnSegment(p, a, b, out _);
                if (Cross(b - a, p - a) < 0) inside = false;
                float d2 = (p - q).sqrMagnitude;
                if (d2 < best) { best = d2; bestQ = q; outward = new Vector2(b.y - a.y, a.x - b.x).normalized; }
            }
            float distance = Mathf.Sqrt(best);
            if (inside || distance < 1e-6f) { n = outward; return -distance; }
            n = (p - bestQ) / distance;
            return distance;
        }

        static Vector2 OnSegment(Vector2 p, Vector2 a, Vector2 b, out float t)
        {
            var ab = b - a;
            t = ab.sqrMagnitude > 1e-12f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude) : 0;
            return a + ab * t;
        }

        /// <summary>Samples a dynamic body's colliders into particles in the body's own frame, and
        /// returns its rotational inertia from their bounds.</summary>
        internal static float Build(Rigidbody2D rb, List<Particle> parts, out float extent)
        {
            extent = 0;
            Vector2 pos = rb.position, lo = new Vector2(float.MaxValue, float.MaxValue), hi = -lo;
            float rad = -rb.m_Rotation * Mathf.Deg2Rad;
            var samples = new List<Vector2>();
            foreach (var col in rb.GetComponentsInChildren<Collider2D>())
            {
                if (!col.enabled || col.attachedRigidbody != rb) continue;
                var pts = Outline(col, out float radius, out bool closed);
                if (pts == null) continue;
                samples.Clear();
                float friction = CircleFriction;
                if (pts.Length == 1) samples.Add(pts[0]);
                else
                {
                    friction = OutlineFriction;
                    radius += Skin;
                    int count = closed ? pts.Length : pts.Length - 1;
                    for (int i = 0; i < count; i++)
                    {
                        Vector2 a = pts[i], b = pts[(i + 1) % pts.Length];
                        int k = Mathf.Max(1, Mathf.CeilToInt((b - a).magnitude / Spacing - 1e-3f));
                        for (int j = 0; j < k; j++) samples.Add(a + (b - a) * ((float)j / k));
                    }
                    if (!closed) samples.Add(pts[pts.Length - 1]);
                }
                foreach (var w in samples)
                {
                    var local = Rotate(w - pos, rad);
                    extent = Mathf.Max(extent, local.magnitude + radius);
                    lo = Min(lo, local - Vector2.one * radius);
                    hi = Max(hi, local + Vector2.one * radius);
                    parts?.Add(new Particle { local = local, radius = radius, friction = friction, collider = col });
                }
            }
            // Inertia is that of a solid rectangle over the sampled bounds, m·(w²+h²)/12, or m/6
            // with no colliders. A unit-mass 1×1 box, widened by the 0.01 skin to 1.02×1.02, gives
            // about 0.173, where Unity derives inertia from each collider's true shape (1/6 for
            // that box).
            float m = Mass(rb);
            if (lo.x > hi.x) return m / 6;
            var size = hi - lo;
            return Mathf.Max(m * (size.x * size.x + size.y * size.y) / 12, 1e-6f);
        }

        /// <summary>One dynamic body's step: integrate, solve its contacts with the static shapes,
        /// move, push out of what it still penetrates, and note the colliders it touches.</summary>
        static void Solve(Rigidbody2D rb, List<Shape> shapes, float dt, Dictionary<(Collider2D, Collider2D), Touching> touching)
        {
            var parts = new List<Particle>();
            float invI = 1 / Build(rb, parts, out float extent), invM = 1 / Mass(rb);
            Vector2 pos = rb.position, v = Cap(rb.m_Velocity + (gravity * rb.gravityScale + rb.m_Force * invM) * dt);
            float w = (rb.m_AngularVelocity * Mathf.Deg2Rad + rb.m_Torque * invI * dt) / (1 + dt * AngularDrag);
            float deg = rb.m_Rotation;
            rb.m_Force = Vector2.zero; rb.m_Torque = 0;

            // Contacts, speculative ones included: every particle and shape that can meet this step.
            float rad = deg * Mathf.Deg2Rad, reach = extent + Margin + (v.magnitude + Mathf.Abs(w) * extent) * dt;
            var contacts = new List<Contact>();
            // Of an edge's segments only the nearest one holds a particle, so the joints inside a
            // polyline do not catch what slides along it.
            var nearest = new Dictionary<(int, Collider2D), (float, Contact)>();
            foreach (var s in shapes)
            {
                float r = reach + s.speed * dt;
                if (s.min.x > pos.x + r || s.max.x < pos.x - r || s.min.y > pos.y + r || s.max.y < pos.y - r) continue;
                for (int i = 0; i < parts.Count; i++)
                {
                    Vector2 arm = Rotate(parts[i].local, rad), wp = pos + arm;
                    Vector2 vp = v + Cross(w, arm), vs = s.VelocityAt(wp), vr = vp - vs;
                    var hint = vr.sqrMagnitude > 1e-8f ? -vr.normalized : Vector2.up;
                    float sep = Closest(s, wp, hint, false, out Vector2 n) - parts[i].radius;
                    if (sep > vp.magnitude * dt + Margin) continue;
                    float vsn = Vector2.Dot(vs, n), rn = Cross(arm, n), rt = Cross(arm, new Vector2(-n.y, n.x));
                    // Approach no faster than the gap at the step's start allows (so nothing tunnels).
                    var contact = new Contact { part = i, shape = s, n = n, arm = arm, vs = vs, target = vsn - Mathf.Max(sep + vsn * dt, 0) / dt,
                        normalMass = 1 / (invM + rn * rn * invI), tangentMass = 1 / (invM + rt * rt * invI) };
                    if (s.box || s.pts.Length == 1 || !(s.collider is EdgeCollider2D)) contacts.Add(contact);
                    else if (!nearest.TryGetValue((i, s.collider), out var best) || sep < best.Item1 - 1e-5f) nearest[(i, s.collider)] = (sep, contact);
                }
            }
            foreach (var best in nearest.Values) contacts.Add(best.Item2);

            // Velocities: no approach faster than the gap allows, Coulomb friction, no bounce.
            for (int it = 0; it < VelocityIterations; it++)
            {
                foreach (var c in contacts)
                {
                    float vn = Vector2.Dot(v + Cross(w, c.arm), c.n);
                    float pn = Mathf.Max(c.pn + (c.target - vn) * c.normalMass, 0);
                    Apply(c.arm, c.n, pn - c.pn);
                    c.pn = pn;
                    var t = new Vector2(-c.n.y, c.n.x);
                    float vt = Vector2.Dot(v + Cross(w, c.arm) - c.vs, t), limit = parts[c.part].friction * c.pn;
                    float pt = Mathf.Clamp(c.pt - vt * c.tangentMass, -limit, limit);
                    Apply(c.arm, t, pt - c.pt);
                    c.pt = pt;
                }
            }

            void Apply(Vector2 arm, Vector2 dir, float impulse) { v += dir * (impulse * invM); w += Cross(arm, dir) * impulse * invI; }

            // A body resting on still surfaces comes truly to rest after a few quiet steps.
            bool resting = false, moving = false;
            foreach (var c in contacts) if (c.pn > 0) { resting = true; moving |= c.vs.sqrMagnitude > 1e-8f; }
            if (resting && !moving && v.magnitude < RestSpeed && Mathf.Abs(w) * Mathf.Rad2Deg < RestSpin) rb.m_StillSteps++;
            else rb.m_StillSteps = 0;
            if (rb.m_StillSteps >= RestSteps) { v = Vector2.zero; w = 0; }

            v = Cap(v);
            pos += v * dt;
            deg += w * dt * Mathf.Rad2Deg;

            // Positions: push out of any penetration left, turning the body about its centre.
            for (int it = 0; it < PositionIterations; it++)
            {
                foreach (var c in contacts)
                {
                    var arm = Rotate(parts[c.part].local, deg * Mathf.Deg2Rad);
                    float sep = Closest(c.shape, pos + arm, c.n, true, out Vector2 n) - parts[c.part].radius;
                    float C = Mathf.Clamp(0.8f * (sep + Slop), -0.2f, 0);
                    if (C >= 0) continue;
                    float rn = Cross(arm, n), impulse = -C / (invM + rn * rn * invI);
                    pos += n * (impulse * invM);
                    deg += rn * impulse * invI * Mathf.Rad2Deg;
                }
            }

            foreach (var c in contacts)
            {
                var part = parts[c.part];
                if (Closest(c.shape, pos + Rotate(part.local, deg * Mathf.Deg2Rad), c.n, true, out _) - part.radius > Touch) continue;
                touching[(part.collider, c.shape.collider)] = new Touching { body = rb, other = c.shape.body };
            }

            rb.m_Velocity = v;
            rb.m_AngularVelocity = w * Mathf.Rad2Deg;
            rb.WriteBack(pos, deg);
        }
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// No drag settings exist: no linear drag is applied and angular drag is fixed at 0.05.
        /// That matches Unity's defaults, but not other values Unity lets a body set.
        /// </summary>
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private float m_Mass = 1;
        [SerializeField] private float m_GravityScale = 1;

        // Runtime state (not copied by Instantiate). Rotation is cumulative degrees; m_LastZ is the
        // transform's z angle when last seen, to follow changes made to the transform by code.
        internal Vector2 m_Velocity, m_Force, m_StepVelocity, m_MovePosition;
        internal float m_AngularVelocity, m_Torque, m_StepAngularVelocity, m_Rotation, m_LastZ, m_MoveRotation;
        internal bool m_HasMovePosition, m_HasMoveRotation;
        internal int m_StillSteps;

        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; } }
        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }

        /// <summary>
        /// Reads and writes the transform at once, so a new position shows immediately. In Unity,
        /// setting a Rigidbody2D's position moves the body, and the transform follows only after
        /// the next physics step.
        /// </summary>
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public float rotation { get { SyncRotation(); return m_Rotation; } set { WriteBack(position, value); } }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType == RigidbodyType2D.Dynamic && mode == ForceMode2D.Force) m_Force += force;
            else if (m_BodyType == RigidbodyType2D.Dynamic) m_Velocity += force / Mathf.Max(m_Mass, 1e-4f);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Force) { m_Torque += torque; return; }
            SyncRotation();
            m_AngularVelocity += torque / Physics2D.Build(this, null, out _) * Mathf.Rad2Deg;
        }

        public void MovePosition(Vector2 position) { m_MovePosition = position; m_HasMovePosition = true; }
        public void MoveRotation(float angle) { m_MoveRotation = angle; m_HasMoveRotation = true; }

        /// <summary>Follows a change of the transform's z angle, keeping the turns counted so far.</summary>
        void SyncRotation()
        {
            float z = transform.eulerAngles.z, delta = Mathf.DeltaAngle(m_LastZ, z);
            if (Mathf.Abs(delta) > 1e-3f) m_Rotation += delta;
            m_LastZ = z;
        }

        internal void WriteBack(Vector2 pos, float degrees)
        {
            var t = transform;
            t.position = new Vector3(pos.x, pos.y, t.position.z);
            t.rotation = Quaternion.Euler(0, 0, m_Rotation = degrees);
            m_LastZ = t.eulerAngles.z;
        }

        /// <summary>Reads the transform, applies MovePosition/MoveRotation, and moves a kinematic body.</summary>
        internal void BeginStep(float dt)
        {
            SyncRotation();
            Vector2 pos = position;
            float rot = m_Rotation;
            m_StepVelocity = Vector2.zero;
            m_StepAngularVelocity = 0;
            if (m_BodyType == RigidbodyType2D.Kinematic)
            {
                m_StepVelocity = m_HasMovePosition ? (m_MovePosition - pos) / dt : m_Velocity;
                m_StepAngularVelocity = m_HasMoveRotation ? (m_MoveRotation - rot) / dt : m_AngularVelocity;
                Vector2 to = m_HasMovePosition ? m_MovePosition : pos + m_StepVelocity * dt;
                float turn = m_HasMoveRotation ? m_MoveRotation : rot + m_StepAngularVelocity * dt;
                if (to != pos || turn != rot) WriteBack(to, turn);
            }
            else if (m_HasMovePosition || m_HasMoveRotation)
                WriteBack(m_HasMovePosition ? m_MovePosition : pos, m_HasMoveRotation ? m_MoveRotation : rot);
            m_HasMovePosition = m_HasMoveRotation = false;
        }
    }

    /// <summary>
    /// Has no isTrigger, so every enabled collider takes part in contacts, whereas Unity's trigger
    /// colliders let bodies pass and send OnTriggerEnter2D and related messages instead.
    /// </summary>
    public class Collider2D : Behaviour
    {
        [SerializeField] private Vector2 m_Offset;

        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
    }

    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        [SerializeField] private float m_EdgeRadius;

        /// <summary>A copy in each direction, as Unity's.</summary>
        public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
        public float edgeRadius { get { return m_EdgeRadius; } set { m_EdgeRadius = value; } }
    }

    /// <summary>A collision as one side sees it: collider is the other side's.</summary>
    public class Collision2D
    {
        /// <summary>
        /// Carries only the other side's collider and body, while Unity's Collision2D also reports
        /// otherCollider, contacts and relativeVelocity.
        /// </summary>
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }
}
