/*
 * Stand-in for Unity's 2D physics (Physics2DModule). No simulation: bodies keep forces, velocity
 * and rotation as values, joints keep their settings. Raycast and Linecast hit the nearest enabled
 * collider of an active object (box colliders and edge colliders have shapes); a zero direction
 * asks for the collider at a point, the one nearest the camera (lowest z) first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public Vector2 centerOfMass;
        public float rotation;
        /// <summary>The forces and torque added so far.</summary>
        public Vector2 force;
        public float torque;
        public void AddForce(Vector2 f) => force += f;
        public void AddForceAtPosition(Vector2 f, Vector2 position)
        {
            force += f;
            // Torque is taken about the transform's position and centerOfMass is not used; Unity's
            // AddForceAtPosition turns the body about its centre of mass.
            Vector2 r = position - (Vector2)transform.position;
            torque += r.x * f.y - r.y * f.x;
        }
        public void AddTorque(float t) => torque += t;
        public void MoveRotation(float angle)
        {
            // Rotation and transform change at once; in Unity, MoveRotation takes effect during
            // the next physics step.
            rotation = angle;
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }
        internal virtual bool Contains(Vector2 p) => false;
        /// <summary>Where the segment a-b first meets the shape, as a fraction of its length.</summary>
        internal virtual float? Hit(Vector2 a, Vector2 b) => null;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        Vector2 Local(Vector2 p) => (Vector2)transform.InverseTransformPoint(p) - offset;
        internal override bool Contains(Vector2 p)
        {
            Vector2 l = Local(p);
            return Math.Abs(l.x) <= size.x / 2 && Math.Abs(l.y) <= size.y / 2;
        }
        internal override float? Hit(Vector2 a, Vector2 b)
        {
            Vector2 la = Local(a), d = Local(b) - la;
            float enter = 0, exit = 1;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? la.x : la.y, v = axis == 0 ? d.x : d.y, h = (axis == 0 ? size.x : size.y) / 2;
                if (Math.Abs(v) < 1e-9f) { if (Math.Abs(o) > h) return null; continue; }
                float t1 = (-h - o) / v, t2 = (h - o) / v;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter <= exit ? enter : (float?)null;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override float? Hit(Vector2 a, Vector2 b)
        {
            float? best = null;
            Vector2 d = b - a;
            for (int i = 0; i + 1 < points.Length; i++)
            {
                Vector2 p = transform.TransformPoint(points[i] + offset), q = transform.TransformPoint(points[i + 1] + offset), e = q - p;
                float den = d.x * e.y - d.y * e.x;
                if (Math.Abs(den) < 1e-9f) continue;
                Vector2 w = p - a;
                float t = (w.x * e.y - w.y * e.x) / den, u = (w.x * d.y - w.y * d.x) / den;
                if (t >= 0 && t <= 1 && u >= 0 && u <= 1 && (best == null || t < best)) best = t;
            }
            return best;
        }
    }

    /// <summary>Kept plain: no shape, so queries pass through it.</summary>
    public class PolygonCollider2D : Collider2D { }

    /// <summary>
    /// Lacks Unity's normal and fraction members; only collider, point and distance are kept.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Rigidbody2D rigidbody => collider == null ? null : collider.attachedRigidbody;
        public Transform transform => collider == null ? null : collider.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider) { this.collider = collider; }
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
        }

        static IEnumerable<Collider2D> Colliders(int layerMask) => Host.ActiveObjects()
            .Where(g => (layerMask & (1 << g.layer)) != 0)
            .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            var hit = new RaycastHit2D();
            float best = float.MaxValue, bestZ = float.MaxValue;
            foreach (Collider2D c in Colliders(layerMask))
            {
                float? t = c.Hit(start, end);
                float z = c.transform.position.z;
                if (t == null || t > best || (t == best && z >= bestZ)) continue;
                best = t.Value;
                bestZ = z;
                hit.collider = c;
                hit.point = start + (end - start) * best;
                hit.distance = (end - start).magnitude * best;
            }
            return hit;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            if (direction.sqrMagnitude > 0)
                return Linecast(origin, origin + direction.normalized * Math.Min(distance, 1e6f), layerMask);
            Collider2D found = Colliders(layerMask).Where(c => c.Contains(origin)).OrderBy(c => c.transform.position.z).FirstOrDefault();
            return new RaycastHit2D { collider = found, point = origin };
        }
    }

    public abstract class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public bool enableCollision;
        public float breakForce = float.PositiveInfinity;
    }
    public abstract class AnchoredJoint2D : Joint2D
    {
        public Vector2 connectedAnchor;
    }
    public class FixedJoint2D : AnchoredJoint2D { }
    public class SpringJoint2D : AnchoredJoint2D
    {
        public bool autoConfigureDistance = true;
        public float distance = 1f, frequency = 1f;
    }
    public struct JointMotor2D { public float motorSpeed, maxMotorTorque; }
    public class WheelJoint2D : AnchoredJoint2D
    {
        public bool useMotor;
        public JointMotor2D motor;
    }
    /// <summary>
    /// Has no force fields and adds nothing to any body, unlike Unity's ConstantForce2D, which
    /// applies its force and torque every physics step.
    /// </summary>
    public class ConstantForce2D : Behaviour { }
}
