// Stands in for the Unity engine: 2D physics as plain geometry (no simulation): colliders, Rigidbody2D, raycasts, contacts, trigger entry.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public Vector2 centerOfMass { get; set; }
    }

    /// <summary>A shape at its object's position plus offset, scaled by the object's scale; boxes stay axis-aligned.</summary>
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody2D on this object or the nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        internal Vector2 Scale { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }

        /// <summary>Distance from a world point to the shape's edge, negative inside.</summary>
        internal abstract float Gap(Vector2 point);

        /// <summary>Distance along a unit direction at which a ray enters the shape (0 when it starts inside).</summary>
        internal abstract bool Cast(Vector2 origin, Vector2 direction, out float distance);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal Vector2 Half { get { return new Vector2(size.x * Scale.x, size.y * Scale.y) * 0.5f; } }

        internal override float Gap(Vector2 point) { return Physics2D.BoxGap(Center, Half, point); }

        internal override bool Cast(Vector2 origin, Vector2 direction, out float distance)
        {
            Vector2 min = Center - Half, max = Center + Half;
            float near = 0f, far = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = origin[axis], d = direction[axis];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < min[axis] || o > max[axis])
                    {
                        far = -1f;
                    }
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius { get { return radius * Math.Max(Scale.x, Scale.y); } }

        internal override float Gap(Vector2 point) { return (point - Center).magnitude - WorldRadius; }

        internal override bool Cast(Vector2 origin, Vector2 direction, out float distance)
        {
            Vector2 m = origin - Center;
            float b = Vector2.Dot(m, direction), c = Vector2.Dot(m, m) - WorldRadius * WorldRadius, disc = b * b - c;
            distance = c <= 0f ? 0f : -b - (float)Math.Sqrt(Math.Max(disc, 0f));
            return c <= 0f || (b <= 0f && disc >= 0f);
        }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, float distance)
        {
            this.collider = collider;
            this.distance = distance;
        }

        public Collider2D collider { get; }
        public float distance { get; }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        /// <summary>Shapes this close count as touching (Unity's default contact offset).</summary>
        private const float ContactOffset = 0.01f;

        private static HashSet<(Collider2D, Collider2D)> _triggerContacts = new HashSet<(Collider2D, Collider2D)>();

        // After each fixed step's FixedUpdate messages, as the physics step follows them.
        [ModuleInitializer]
        internal static void Hook() { World.AfterFixedUpdate += SendTriggerEnters; }

        private static Collider2D[] Active(int layerMask)
        {
            return World.GameObjects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g._components.OfType<Collider2D>()).Where(c => c.enabled && !c._destroyed).ToArray();
        }

        /// <summary>The nearest collider on the mask's layers that the ray enters within the distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            var best = new RaycastHit2D();
            foreach (Collider2D c in Active(layerMask))
            {
                if (c.Cast(origin, dir, out float d) && d <= distance && (best.collider == null || d < best.distance))
                {
                    best = new RaycastHit2D(c, d);
                }
            }
            return best;
        }

        public static bool IsTouchingLayers(Collider2D collider, int layerMask = AllLayers)
        {
            // The answer comes from the colliders' current geometry at the moment of the call. In
            // Unity, IsTouchingLayers reports the contacts found in the last physics step, so a
            // collider moved since then is not reflected until the next step.
            return collider != null && collider.isActiveAndEnabled && Active(layerMask).Any(other => Touching(collider, other));
        }

        // Contacts need a Rigidbody2D on one side, not the same on both; shapes within the contact offset touch.
        private static bool Touching(Collider2D a, Collider2D b)
        {
            if (a == b || a.attachedRigidbody == b.attachedRigidbody)
            {
                return false;
            }
            float separation = a is CircleCollider2D ca ? b.Gap(ca.Center) - ca.WorldRadius
                : b is CircleCollider2D cb ? a.Gap(cb.Center) - cb.WorldRadius
                : BoxGap(((BoxCollider2D)b).Center, ((BoxCollider2D)b).Half + ((BoxCollider2D)a).Half, ((BoxCollider2D)a).Center);
            return separation <= ContactOffset;
        }

        internal static float BoxGap(Vector2 center, Vector2 half, Vector2 point)
        {
            float gx = Math.Abs(point.x - center.x) - half.x, gy = Math.Abs(point.y - center.y) - half.y;
            return gx > 0f && gy > 0f ? (float)Math.Sqrt(gx * gx + gy * gy) : Math.Max(gx, gy);
        }

        /// <summary>Sends OnTriggerEnter2D to both sides of each trigger contact that began since the last step.</summary>
        private static void SendTriggerEnters()
        {
            // Only trigger entries are sent. Unity also sends OnTriggerStay2D while a pair keeps
            // touching and OnTriggerExit2D when the pair separates; neither is ever sent by this
            // stub.
            Collider2D[] all = Active(AllLayers);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    if ((all[i].isTrigger || all[j].isTrigger) && Touching(all[i], all[j]))
                    {
                        now.Add((all[i], all[j]));
                    }
                }
            }
            var entered = now.Where(p => !_triggerContacts.Contains(p)).ToArray();
            _triggerContacts = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                SendTriggerEnter(a, b);
                SendTriggerEnter(b, a);
            }
        }

        private static void SendTriggerEnter(Collider2D to, Collider2D other)
        {
            if (to == null || other == null)
            {
                return;
            }
            to.gameObject.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject)
            {
                body.gameObject.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
