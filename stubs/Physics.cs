// Stand-in for Unity's 2D physics: bodies that move by velocity, circle colliders, triggers and queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        public float radius = 0.5f;

        internal bool Touches(Vector2 point, float radius) => Vector2.Distance(transform.position, point) < this.radius + radius;
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders(int layerMask) => Engine.Objects
            .Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0)
            .SelectMany(o => o.GetComponents<Collider2D>()).ToList();

        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody2D>()))
            {
                // Bodies only move by velocity, with no gravity and no push-back between
                // colliders, unlike Unity's default dynamic Rigidbody2D.
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            List<Collider2D> all = Colliders(~0);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].Touches(all[j].transform.position, all[j].radius))
                    {
                        now.Add((all[i], all[j]));
                    }
                }
            }
            // Only entry is reported, and pairs with no Rigidbody2D count too; Unity also sends
            // stay and exit messages and needs a Rigidbody2D on one side.
            foreach (var (a, b) in now.Except(touching))
            {
                foreach (MonoBehaviour m in a.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, "OnTriggerEnter2D", b);
                foreach (MonoBehaviour m in b.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, "OnTriggerEnter2D", a);
            }
            touching = now;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            direction = direction.normalized;
            foreach (Collider2D c in Colliders(layerMask))
            {
                Vector2 toCentre = (Vector2)c.transform.position - origin;
                float along = toCentre.x * direction.x + toCentre.y * direction.y;
                float halfChord2 = c.radius * c.radius - (toCentre.x * toCentre.x + toCentre.y * toCentre.y - along * along);
                if (halfChord2 < 0 || along + MathF.Sqrt(halfChord2) < 0) continue;
                float t = Math.Max(0, along - MathF.Sqrt(halfChord2));
                if (t <= distance)
                {
                    distance = t;
                    hit = new RaycastHit2D { collider = c, point = origin + direction * t };
                }
            }
            return hit;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).FirstOrDefault(c => c.Touches(point, radius));
    }
}
