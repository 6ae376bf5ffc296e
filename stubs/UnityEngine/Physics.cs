// Stand-in for the Unity engine (UnityEngine): plain 2D physics (overlaps, triggers, moving bodies), layers and the camera mapping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        // World centre: position plus the offset scaled by the object's world scale (rotation is ignored).
        internal Vector2 Center
        {
            get
            {
                Vector3 p = transform.position, s = transform.lossyScale;
                return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            }
        }

        public bool OverlapPoint(Vector2 point) { return OverlapsCircle(point, 0f); }

        internal bool OverlapsCircle(Vector2 point, float radius)
        {
            Vector2 c = Center;
            float dx = Math.Abs(point.x - c.x), dy = Math.Abs(point.y - c.y);
            if (this is CircleCollider2D circle)
            {
                float r = circle.WorldRadius + radius;
                return dx * dx + dy * dy <= r * r;
            }
            Vector2 h = ((BoxCollider2D)this).WorldHalf;
            dx = Math.Max(dx - h.x, 0f);
            dy = Math.Max(dy - h.y, 0f);
            return dx * dx + dy * dy <= radius * radius;
        }

        internal bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D circle) return OverlapsCircle(other.Center, circle.WorldRadius);
            if (this is CircleCollider2D) return other.Overlaps(this);
            // Boxes meet here as upright rectangles, while Unity turns box colliders with the
            // object's rotation.
            Vector2 a = Center, b = other.Center, ha = ((BoxCollider2D)this).WorldHalf, hb = ((BoxCollider2D)other).WorldHalf;
            return Math.Abs(a.x - b.x) <= ha.x + hb.x && Math.Abs(a.y - b.y) <= ha.y + hb.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal Vector2 WorldHalf
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) * 0.5f, Math.Abs(size.y * s.y) * 0.5f); }
        }
    }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1 }

    public class Rigidbody2D : Component
    {
        // A force added once acts for one of Unity's fixed physics steps.
        const float FixedStep = 0.02f;

        public Vector2 velocity;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        [NonSerialized] Vector2 force = Vector2.zero;

        public void AddForce(Vector2 force)
        {
            this.force = new Vector2(this.force.x + force.x, this.force.y + force.y);
        }

        internal void Step(float dt)
        {
            if (dt <= 0f) return;
            // No gravity is added here and the force is not divided by mass, unlike Unity, whose
            // dynamic bodies fall by their gravity scale and gain speed by force over mass. Solid
            // colliders also never push each other apart in this stub.
            if (bodyType == RigidbodyType2D.Dynamic)
                velocity = new Vector2(velocity.x + force.x * FixedStep, velocity.y + force.y * FixedStep);
            force = Vector2.zero;
            if (velocity.x != 0f || velocity.y != 0f)
                transform.position = transform.position + new Vector3(velocity.x * dt, velocity.y * dt, 0f);
        }
    }

    public struct LayerMask
    {
        static string[] names = { "Default" };

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        // Host: the layer table, index = layer number (0 is "Default").
        public static void SetLayerNames(params string[] layerNames) { names = layerNames; }

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        }
    }

    public static class Physics2D
    {
        static HashSet<long> touching = new HashSet<long>();

        /// <summary>
        /// The default mask here is -1, which is every layer, while Unity's default leaves out the
        /// Ignore Raycast layer.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, -1); }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D c in ActiveColliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapsCircle(point, radius)) hits.Add(c);
            return hits.ToArray();
        }

        static List<Collider2D> ActiveColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                if (c.isActiveAndEnabled) list.Add(c);
            return list;
        }

        // Moves the bodies, then sends OnTriggerEnter2D to both objects of each pair that starts to overlap
        // (one of them a trigger).
        internal static void Internal_Step(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) body.Step(dt);
            List<Collider2D> cols = ActiveColliders();
            HashSet<long> now = new HashSet<long>();
            List<Collider2D> entered = new List<Collider2D>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // Unity sends trigger messages only when one of the two objects has a
                    // Rigidbody2D. Here any overlapping pair that includes a trigger counts, and
                    // only the enter message is sent, with no stay or exit.
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    long key = ((long)Math.Min(ia, ib) << 32) | (uint)Math.Max(ia, ib);
                    now.Add(key);
                    if (!touching.Contains(key)) { entered.Add(a); entered.Add(b); }
                }
            }
            touching = now;
            for (int i = 0; i < entered.Count; i += 2)
            {
                entered[i].gameObject.Internal_SendEvent("OnTriggerEnter2D", entered[i + 1]);
                entered[i + 1].gameObject.Internal_SendEvent("OnTriggerEnter2D", entered[i]);
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first active, enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.isActiveAndEnabled) return cam;
                }
                return null;
            }
        }

        // One fixed orthographic mapping: the camera's position is the screen's middle, orthographicSize half its height.
        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            return new Vector3((position.x - c.x) / u + Screen.width * 0.5f, (position.y - c.y) / u + Screen.height * 0.5f, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            return new Vector3(c.x + (position.x - Screen.width * 0.5f) * u, c.y + (position.y - Screen.height * 0.5f) * u, c.z + position.z);
        }
    }
}
