// Stand-in for Unity's 2D physics (no Unity here): bodies that move by their velocity and slow by
// their drag and are pushed out of the solid boxes they run into, boxes that follow their object,
// raycasts against boxes by layer, and trigger Enter and Stay messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        // The box in the world: its centre, its two unit axes and its half sizes along them.
        internal void Box(out Vector2 center, out Vector2 axisX, out Vector2 axisY, out Vector2 half)
        {
            center = transform.position;
            axisX = transform.right;
            axisY = new Vector2(-axisX.y, axisX.x);
            Vector3 scale = transform.lossyScale;
            half = new Vector2(Math.Abs(size.x * scale.x) / 2, Math.Abs(size.y * scale.y) / 2);
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        static List<BoxCollider2D> Boxes()
        {
            return Engine.Live<BoxCollider2D>().FindAll(b => b.enabled);
        }

        // The nearest box whose face the ray enters within distance, on a layer in the mask.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            RaycastHit2D nearest = new RaycastHit2D();
            foreach (BoxCollider2D box in Boxes())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0)
                {
                    continue;
                }
                box.Box(out Vector2 center, out Vector2 axisX, out Vector2 axisY, out Vector2 half);
                Vector2 offset = origin - center;
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                Vector2 normal = Vector2.zero;
                bool missed = false;
                foreach ((Vector2 axis, float h) in new[] { (axisX, half.x), (axisY, half.y) })
                {
                    float start = Vector2.Dot(offset, axis);
                    float speed = Vector2.Dot(direction, axis);
                    if (Math.Abs(speed) < 1e-7f)
                    {
                        missed |= Math.Abs(start) > h;
                        continue;
                    }
                    float near = (-h - start) / speed;
                    float far = (h - start) / speed;
                    float side = -1;
                    if (near > far)
                    {
                        (near, far) = (far, near);
                        side = 1;
                    }
                    if (near > enter)
                    {
                        enter = near;
                        normal = axis * side;
                    }
                    exit = Math.Min(exit, far);
                }
                if (!missed && enter <= exit && enter >= 0 && enter <= distance && (!nearest || enter < nearest.distance))
                {
                    nearest = new RaycastHit2D { point = origin + direction * enter, normal = normal, distance = enter, collider = box };
                }
            }
            return nearest;
        }

        // Each frame: the bodies move, then leave the solid boxes they overlap; then Enter in the
        // first frame that a trigger overlaps a box, Stay in the later ones, where one of the two
        // objects has a Rigidbody2D. The pairs of a step are all told, even where an earlier
        // message of the step turned one off.
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
            {
                body.velocity = body.velocity / (1 + body.drag * dt);
                body.transform.position += (Vector3)(body.velocity * dt);
            }
            List<BoxCollider2D> boxes = Boxes();
            List<BoxCollider2D> solids = boxes.FindAll(b => !b.isTrigger);
            for (int i = 0; i < solids.Count; i++)
            {
                for (int j = i + 1; j < solids.Count; j++)
                {
                    Separate(solids[i], solids[j]);
                }
            }
            List<(BoxCollider2D, BoxCollider2D)> now = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i];
                    BoxCollider2D b = boxes[j];
                    if ((a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && Overlap(a, b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            HashSet<(BoxCollider2D, BoxCollider2D)> before = new HashSet<(BoxCollider2D, BoxCollider2D)>(touching);
            touching.Clear();
            foreach ((BoxCollider2D a, BoxCollider2D b) in now)
            {
                touching.Add((a, b));
                string message = before.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Tell(a, b, message);
                Tell(b, a, message);
            }
        }

        static void Tell(BoxCollider2D to, BoxCollider2D other, string message)
        {
            foreach (Component c in to.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    Engine.Send(c, message, other);
                }
            }
        }

        // Pushes the bodies of two overlapping solid boxes apart the shortest way, half each where
        // both have one, and takes from each body the part of its velocity that goes into the other.
        static void Separate(BoxCollider2D a, BoxCollider2D b)
        {
            Rigidbody2D bodyA = a.GetComponent<Rigidbody2D>();
            Rigidbody2D bodyB = b.GetComponent<Rigidbody2D>();
            if ((bodyA == null && bodyB == null) || !Overlap(a, b, out Vector2 normal, out float depth))
            {
                return;
            }
            float share = bodyA != null && bodyB != null ? depth / 2 : depth;
            if (bodyA != null)
            {
                bodyA.transform.position += (Vector3)(normal * share);
                bodyA.velocity -= normal * Math.Min(0, Vector2.Dot(bodyA.velocity, normal));
            }
            if (bodyB != null)
            {
                bodyB.transform.position -= (Vector3)(normal * share);
                bodyB.velocity -= normal * Math.Max(0, Vector2.Dot(bodyB.velocity, normal));
            }
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            return Overlap(a, b, out _, out _);
        }

        // The separating-axis test; normal is the axis of least overlap, pointing from b to a, and
        // depth that overlap.
        static bool Overlap(BoxCollider2D a, BoxCollider2D b, out Vector2 normal, out float depth)
        {
            a.Box(out Vector2 ca, out Vector2 ax, out Vector2 ay, out Vector2 ha);
            b.Box(out Vector2 cb, out Vector2 bx, out Vector2 by, out Vector2 hb);
            normal = Vector2.zero;
            depth = float.PositiveInfinity;
            foreach (Vector2 axis in new[] { ax, ay, bx, by })
            {
                float ra = ha.x * Math.Abs(Vector2.Dot(ax, axis)) + ha.y * Math.Abs(Vector2.Dot(ay, axis));
                float rb = hb.x * Math.Abs(Vector2.Dot(bx, axis)) + hb.y * Math.Abs(Vector2.Dot(by, axis));
                float apart = Vector2.Dot(cb - ca, axis);
                float overlap = ra + rb - Math.Abs(apart);
                if (overlap < 0)
                {
                    return false;
                }
                if (overlap < depth)
                {
                    depth = overlap;
                    normal = apart > 0 ? -axis : axis;
                }
            }
            return true;
        }
    }
}
