// Stand-in for Unity's physics (no Unity here), plain: bodies take their forces and drag and move
// each fixed step, with no gravity and no contact response; colliders are world axis-aligned boxes
// for ray casts, overlap tests and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                case "Car": return 10;
                case "ShadowCaster": return 11;
                default: return -1;
            }
        }
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        public bool isKinematic;
        Vector3 force;
        Vector3 torque;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 addedForce, ForceMode mode = ForceMode.Force)
        {
            force += addedForce;
        }

        public void AddRelativeForce(Vector3 addedForce, ForceMode mode = ForceMode.Force)
        {
            force += transform.TransformDirection(addedForce);
        }

        /// <summary>Only the linear part: the force moves the body, it does not turn it.</summary>
        public void AddForceAtPosition(Vector3 addedForce, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            force += addedForce;
        }

        public void AddTorque(Vector3 addedTorque)
        {
            torque += addedTorque;
        }

        public void MoveRotation(Quaternion rot)
        {
            rotation = rot;
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += force / mass * dt;
                velocity *= 1f / (1f + drag * dt);
                angularVelocity += torque / mass * dt;
                position += velocity * dt;
                if (angularVelocity.magnitude > 0)
                {
                    rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Mathf.Rad2Deg * dt, angularVelocity.normalized) * rotation;
                }
            }
            force = Vector3.zero;
            torque = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal bool Active
        {
            get { return enabled && !destroyed && gameObject.inScene && gameObject.activeInHierarchy; }
        }

        /// <summary>The world box, where the collider has one.</summary>
        internal virtual bool GetBox(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override bool GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 middle = transform.TransformPoint(center);
            Vector3 half = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            Physics.AxisAlignedHalf(transform.rotation, half, out Vector3 extent);
            min = middle - extent;
            max = middle + extent;
            return true;
        }
    }

    public class CharacterController : Collider
    {
    }

    public class WheelCollider : Collider
    {
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void AxisAlignedHalf(Quaternion rotation, Vector3 half, out Vector3 extent)
        {
            Vector3 x = rotation * new Vector3(half.x, 0, 0);
            Vector3 y = rotation * new Vector3(0, half.y, 0);
            Vector3 z = rotation * new Vector3(0, 0, half.z);
            extent = new Vector3(
                Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
                Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
                Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
        }

        static List<(Collider collider, Vector3 min, Vector3 max)> boxes;
        static int boxesChanges;

        /// <summary>
        /// The active colliders' boxes, taken once and kept until the next Sync or change to the
        /// scene: as in the engine, queries see the physics scene as the last step or sync left it.
        /// </summary>
        static List<(Collider collider, Vector3 min, Vector3 max)> Boxes()
        {
            if (boxes == null || boxesChanges != EngineLoop.changes)
            {
                boxesChanges = EngineLoop.changes;
                boxes = new List<(Collider, Vector3, Vector3)>();
                foreach (var collider in EngineLoop.Colliders())
                {
                    if (collider.Active && collider.GetBox(out Vector3 min, out Vector3 max))
                    {
                        boxes.Add((collider, min, max));
                    }
                }
            }
            return boxes;
        }

        internal static void Sync()
        {
            boxes = null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>The nearest box on a masked layer that does not hold the origin.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (var (collider, min, max) in Boxes())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (Inside(origin, min, max))
                {
                    continue;
                }
                float enter = 0f, exit = float.MaxValue;
                Vector3 normal = Vector3.zero;
                bool missed = false;
                for (int axis = 0; axis < 3 && !missed; axis++)
                {
                    float o = Component(origin, axis), d = Component(dir, axis);
                    float lo = Component(min, axis), hi = Component(max, axis);
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        missed = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2)
                    {
                        (t1, t2) = (t2, t1);
                    }
                    if (t1 > enter)
                    {
                        enter = t1;
                        normal = Vector3.zero;
                        SetComponent(ref normal, axis, d > 0 ? -1 : 1);
                    }
                    exit = Mathf.Min(exit, t2);
                    missed = enter > exit;
                }
                if (!missed && enter <= best)
                {
                    best = enter;
                    found = true;
                    hitInfo = new RaycastHit { distance = enter, point = origin + dir * enter, normal = normal, collider = collider };
                }
            }
            return found;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            AxisAlignedHalf(orientation, halfExtents, out Vector3 extent);
            Vector3 qMin = center - extent, qMax = center + extent;
            return Boxes().Where(box => Overlap(qMin, qMax, box.min, box.max)).Select(box => box.collider).ToArray();
        }

        static float Component(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        static void SetComponent(ref Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value;
        }

        static bool Inside(Vector3 p, Vector3 min, Vector3 max)
        {
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }

        static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
        {
            return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }

        /// <summary>One fixed step: bodies move, then trigger messages for the pairs that touch.</summary>
        internal static void Step(float dt)
        {
            foreach (var body in EngineLoop.Bodies())
            {
                if (!body.destroyed && body.gameObject.activeInHierarchy)
                {
                    body.Step(dt);
                }
            }
            Sync();
            var all = Boxes().Select(box => (box.collider, box.min, box.max, body: box.collider.attachedRigidbody)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    var a = all[i];
                    var b = all[j];
                    if ((a.collider.isTrigger || b.collider.isTrigger) && (a.body != null || b.body != null)
                        && a.body != b.body && Overlap(a.min, a.max, b.min, b.max))
                    {
                        now.Add((a.collider, b.collider));
                    }
                }
            }
            var before = touching;
            touching = now;
            foreach (var pair in now)
            {
                Notify(pair, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach (var pair in before)
            {
                if (!now.Contains(pair))
                {
                    Notify(pair, "OnTriggerExit");
                }
            }
        }

        static void Notify((Collider a, Collider b) pair, string message)
        {
            Tell(pair.a, pair.b, message);
            Tell(pair.b, pair.a, message);
        }

        /// <summary>The scripts of the collider's object and of its body's object hear of the other collider.</summary>
        static void Tell(Collider self, Collider other, string message)
        {
            if (self.destroyed)
            {
                return;
            }
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (var go in targets)
            {
                foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!behaviour.destroyed && go.activeInHierarchy)
                    {
                        behaviour.SendMessage(message, other);
                    }
                }
            }
        }

        internal static void Reset()
        {
            touching.Clear();
            boxes = null;
        }
    }
}
