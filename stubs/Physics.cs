// Stand-in for the Unity engine: raycasts against box colliders, the character controller, trigger enter, rigidbody spin and cameras (written from the scripts' calls).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // Hits enabled BoxColliders (triggers too, as Unity's default) on the layers of the mask; the nearest wins.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            // Only BoxColliders are tested, so a CharacterController or any other collider is
            // never hit here. Unity's raycasts also hit those colliders.
            foreach (BoxCollider b in EngineHost.Live<BoxCollider>())
            {
                float d;
                if (b.enabled && (layerMask & (1 << b.gameObject.layer)) != 0 && b.Cast(ray, out d) && d <= maxDistance
                    && (hitInfo.collider == null || d < hitInfo.distance))
                {
                    hitInfo.collider = b;
                    hitInfo.distance = d;
                    hitInfo.point = ray.GetPoint(d);
                }
            }
            return hitInfo.collider != null;
        }

        internal static HashSet<(CharacterController, BoxCollider)> touching = new HashSet<(CharacterController, BoxCollider)>();

        // One physics step of the player loop: trigger enter between controllers and trigger boxes, then rigidbody spin.
        internal static void Simulate(float dt)
        {
            HashSet<(CharacterController, BoxCollider)> now = new HashSet<(CharacterController, BoxCollider)>();
            List<BoxCollider> boxes = EngineHost.Live<BoxCollider>();
            foreach (CharacterController cc in EngineHost.Live<CharacterController>())
                foreach (BoxCollider b in boxes)
                {
                    Vector3 min, max;
                    b.WorldBox(out min, out max);
                    Vector3 c = cc.transform.position + cc.center, h = new Vector3(cc.radius, cc.height * 0.5f, cc.radius);
                    if (!cc.enabled || !b.enabled || !b.isTrigger || c.x + h.x < min.x || c.x - h.x > max.x
                        || c.y + h.y < min.y || c.y - h.y > max.y || c.z + h.z < min.z || c.z - h.z > max.z) continue;
                    now.Add((cc, b));
                    if (touching.Contains((cc, b))) continue;
                    EngineHost.SendAll(cc.gameObject, "OnTriggerEnter", b);
                    EngineHost.SendAll(b.gameObject, "OnTriggerEnter", cc);
                }
            // A pair that stops overlapping is simply left out of the new set. No OnTriggerExit,
            // and no OnTriggerStay for pairs that keep overlapping, is ever sent, unlike Unity.
            touching = now;
            foreach (Rigidbody r in EngineHost.Live<Rigidbody>()) r.Simulate(dt);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName) { return Array.IndexOf(EngineHost.layers, layerName); }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // World-space axis-aligned box around the rotated, scaled box.
        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1)));
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }

        // Slab test in the box's own space; the ray parameter stays the world distance. A ray starting inside misses.
        internal bool Cast(Ray ray, out float dist)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            dist = 0f;
            for (int i = 0; i < 3; i++)
            {
                float h = size[i] * 0.5f;
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -h || o[i] > h) return false;
                    continue;
                }
                float a = (-h - o[i]) / d[i], b = (h - o[i]) / d[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            dist = near;
            return near <= far && near >= 0f;
        }
    }

    public class CharacterController : Collider
    {
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public bool isGrounded { get; private set; }
        float fall;

        // Moves by speed * deltaTime with gravity. The ground is the highest top of a non-trigger BoxCollider under the
        // centre that the feet can step onto; walls do not block.
        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            fall = isGrounded ? 0f : fall - 9.81f * dt;
            Vector3 p = transform.position;
            float foot = p.y + center.y - height * 0.5f, ground = float.NegativeInfinity;
            p += new Vector3(speed.x, fall, speed.z) * dt;
            foreach (BoxCollider b in EngineHost.Live<BoxCollider>())
            {
                Vector3 min, max;
                b.WorldBox(out min, out max);
                float x = p.x + center.x, z = p.z + center.z;
                if (b.enabled && !b.isTrigger && x >= min.x && x <= max.x && z >= min.z && z <= max.z
                    && max.y <= foot + 0.3f && max.y > ground) ground = max.y;
            }
            float sink = ground - (p.y + center.y - height * 0.5f);
            isGrounded = sink >= 0f;
            if (isGrounded)
            {
                p.y += sink;
                fall = 0f;
            }
            transform.position = p;
            return isGrounded;
        }
    }

    public enum ForceMode { Acceleration = 5 }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 angularVelocity { get; set; }
        Vector3 torque;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { this.torque += transform.rotation * torque; }

        // Unity's default angular drag 0.05, then the clamp, then the turn of the transform.
        internal void Simulate(float dt)
        {
            // This body only turns: it has no gravity and no linear velocity. Unity's default
            // Rigidbody falls under gravity and moves with its velocity.
            Vector3 w = (angularVelocity + torque * dt) * Mathf.Clamp01(1f - dt * 0.05f);
            torque = Vector3.zero;
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            angularVelocity = w;
            transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera c in EngineHost.Live<Camera>()) if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // A perspective ray through the screen point, starting on the near plane (0.3), with Unity's default field of view (60).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float h = (float)Math.Tan(60f * Mathf.Deg2Rad / 2f);
            Vector3 v = new Vector3((2f * pos.x / Screen.width - 1f) * h * Screen.width / Screen.height, (2f * pos.y / Screen.height - 1f) * h, 1f);
            return new Ray(transform.position + transform.rotation * (v * 0.3f), transform.rotation * v);
        }
    }
}
