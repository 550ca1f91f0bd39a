// Stand-in for the Unity engine: the Rigidbody2D simulation of Physics2D, written from the game's calls.
// Dynamic bodies fall under gravity and come to rest on solid colliders below them; every shape counts
// as its axis-aligned bounding box and only downward motion is stopped. New contacts send
// OnCollisionEnter2D, entering a trigger sends OnTriggerEnter2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static HashSet<long> contacts = new HashSet<long>();
        static HashSet<long> triggerOverlaps = new HashSet<long>();

        /// <summary>A live collider's bounds during one step, with its body (or null), layer and trigger flag read once.</summary>
        sealed class Bounds2D
        {
            public Collider2D collider;
            public Rigidbody2D body;
            public int layer;
            public bool trigger;
            public float x0, y0, x1, y1;
        }

        internal static void Register(Rigidbody2D body)
        {
            bodies.Add(body);
        }

        /// <summary>
        /// One physics step of dt seconds; the engine calls it after FixedUpdate each frame while
        /// autoSimulation is on. Bodies move bottom-up, so a stack settles in one step; then the
        /// contacts and trigger overlaps that began in this step send their messages.
        /// </summary>
        public static void Step(float dt)
        {
            bodies.RemoveAll(b => b.destroyed || b.gameObject == null || b.gameObject.destroyed);
            var boxes = new List<Bounds2D>();
            var owned = new Dictionary<Rigidbody2D, List<Bounds2D>>();
            foreach (Collider2D c in Candidates(~0, float.NegativeInfinity, float.PositiveInfinity))
            {
                Shape shape = c.WorldShape();
                if (shape == null)
                    continue;
                Vector2 min, max;
                shape.Bounds(out min, out max);
                var box = new Bounds2D { collider = c, body = c.gameObject.GetComponent<Rigidbody2D>(), layer = c.gameObject.layer, trigger = c.isTrigger };
                box.x0 = min.x;
                box.y0 = min.y;
                box.x1 = max.x;
                box.y1 = max.y;
                boxes.Add(box);
                if (box.body == null)
                    continue;
                List<Bounds2D> list;
                if (!owned.TryGetValue(box.body, out list))
                    owned[box.body] = list = new List<Bounds2D>();
                list.Add(box);
            }

            var moving = new List<KeyValuePair<float, Rigidbody2D>>();
            foreach (Rigidbody2D b in bodies)
            {
                GameObject go = b.gameObject;
                if (b.bodyType != RigidbodyType2D.Static && !go.isAsset && go.activeInHierarchy)
                    moving.Add(new KeyValuePair<float, Rigidbody2D>(Bottom(b, owned), b));
            }
            // Bottom-up; bodies at the same height keep their creation order (a stable sort).
            var order = new List<int>();
            for (int i = 0; i < moving.Count; i++)
                order.Add(i);
            order.Sort((i, j) => moving[i].Key != moving[j].Key ? moving[i].Key.CompareTo(moving[j].Key) : i.CompareTo(j));
            foreach (int i in order)
            {
                List<Bounds2D> own;
                Move(moving[i].Value, owned.TryGetValue(moving[i].Value, out own) ? own : new List<Bounds2D>(), boxes, dt);
            }

            SendMessages(boxes);
        }

        /// <summary>The lowest point of the body's solid colliders (its position without any), for the bottom-up order.</summary>
        static float Bottom(Rigidbody2D body, Dictionary<Rigidbody2D, List<Bounds2D>> owned)
        {
            float bottom = float.PositiveInfinity;
            List<Bounds2D> own;
            if (owned.TryGetValue(body, out own))
                foreach (Bounds2D box in own)
                    if (!box.trigger)
                        bottom = Math.Min(bottom, box.y0);
            return float.IsPositiveInfinity(bottom) ? body.transform.position.y : bottom;
        }

        static void Move(Rigidbody2D body, List<Bounds2D> own, List<Bounds2D> boxes, float dt)
        {
            Vector2 v = body.velocity;
            if (body.bodyType == RigidbodyType2D.Dynamic)
                v = v + gravity * (body.gravityScale * dt);
            float dx = v.x * dt, dy = v.y * dt;

            // The body's own solid colliders, moved sideways first: sideways motion is never stopped.
            float x0 = float.PositiveInfinity, x1 = float.NegativeInfinity;
            float y0 = float.PositiveInfinity, y1 = float.NegativeInfinity;
            foreach (Bounds2D box in own)
            {
                box.x0 += dx;
                box.x1 += dx;
                if (box.trigger)
                    continue;
                x0 = Math.Min(x0, box.x0);
                x1 = Math.Max(x1, box.x1);
                y0 = Math.Min(y0, box.y0);
                y1 = Math.Max(y1, box.y1);
            }

            // Only a dynamic body with a solid collider is stopped: by the highest solid collider under
            // it whose top lies between where its bottom will be and its middle (a collider reaching
            // up into its lower half lifts it onto it).
            Bounds2D support = null;
            if (body.bodyType == RigidbodyType2D.Dynamic && y0 <= y1 && dy <= 0f)
            {
                float middle = (y0 + y1) * 0.5f;
                int layer = body.gameObject.layer;
                foreach (Bounds2D other in boxes)
                {
                    if (other.x0 >= x1 - Epsilon || other.x1 <= x0 + Epsilon || other.y1 > middle || other.y1 < y0 + dy - Epsilon)
                        continue;
                    if (other.body == body || other.trigger || ignoredLayerCollisions[layer, other.layer])
                        continue;
                    if (support == null || other.y1 > support.y1)
                        support = other;
                }
            }

            if (support != null)
            {
                // Resting: touching within Epsilon leaves the position exactly as it is; otherwise the
                // bottom is snapped onto the support's top. It moves on with the support's fall, if any.
                dy = Math.Abs(support.y1 - y0) <= Epsilon ? 0f : support.y1 - y0;
                float supportSpeed = support.body != null && support.body.bodyType != RigidbodyType2D.Static ? support.body.velocity.y : 0f;
                v = new Vector2(v.x, Math.Min(0f, supportSpeed));
            }
            foreach (Bounds2D box in own)
            {
                box.y0 += dy;
                box.y1 += dy;
            }
            body.velocity = v;
            body.awake = dx != 0f || dy != 0f || v != Vector2.zero;
            if (dx != 0f || dy != 0f)
                body.transform.position = body.transform.position + new Vector3(dx, dy, 0f);
        }

        /// <summary>
        /// Collects the pairs touching (solid) or overlapping (a trigger) after the step, compares them
        /// with the last step's, and sends the messages of the new ones to both objects' behaviours.
        /// A pair counts only if the matrix does not ignore their layers; a trigger pair needs a dynamic
        /// or kinematic body on one side, a solid pair a dynamic one.
        /// </summary>
        static void SendMessages(List<Bounds2D> boxes)
        {
            var nowContacts = new HashSet<long>();
            var nowTriggers = new HashSet<long>();
            var entered = new List<KeyValuePair<Bounds2D, Bounds2D>>();
            foreach (Bounds2D a in boxes)
            {
                if (a.body == null)
                    continue;
                foreach (Bounds2D b in boxes)
                {
                    // Sideways touching is no contact: only shapes that share some width can touch.
                    if (Math.Min(a.x1, b.x1) - Math.Max(a.x0, b.x0) <= Epsilon)
                        continue;
                    float overlapY = Math.Min(a.y1, b.y1) - Math.Max(a.y0, b.y0);
                    if (overlapY < -Epsilon || b == a || b.body == a.body || (b.body != null && b.collider.id < a.collider.id))
                        continue;
                    if (ignoredLayerCollisions[a.layer, b.layer])
                        continue;
                    long key = ((long)Math.Min(a.collider.id, b.collider.id) << 32) | (long)(uint)Math.Max(a.collider.id, b.collider.id);
                    bool trigger = a.trigger || b.trigger;
                    bool dynamic = a.body.bodyType == RigidbodyType2D.Dynamic
                        || (b.body != null && b.body.bodyType == RigidbodyType2D.Dynamic);
                    bool moving = a.body.bodyType != RigidbodyType2D.Static
                        || (b.body != null && b.body.bodyType != RigidbodyType2D.Static);
                    if (trigger && moving && overlapY > Epsilon)
                    {
                        if (nowTriggers.Add(key) && !triggerOverlaps.Contains(key))
                            entered.Add(new KeyValuePair<Bounds2D, Bounds2D>(a, b));
                    }
                    else if (!trigger && dynamic && overlapY >= -Epsilon)
                    {
                        if (nowContacts.Add(key) && !contacts.Contains(key))
                            entered.Add(new KeyValuePair<Bounds2D, Bounds2D>(a, b));
                    }
                }
            }
            contacts = nowContacts;
            triggerOverlaps = nowTriggers;

            foreach (KeyValuePair<Bounds2D, Bounds2D> pair in entered)
            {
                Collider2D a = pair.Key.collider, b = pair.Value.collider;
                if (pair.Key.trigger || pair.Value.trigger)
                {
                    Tell(a, "OnTriggerEnter2D", b);
                    Tell(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Tell(a, "OnCollisionEnter2D", new Collision2D(b, a));
                    Tell(b, "OnCollisionEnter2D", new Collision2D(a, b));
                }
            }
        }

        /// <summary>Sends a physics message to every behaviour on a collider's object, disabled ones too, as Unity does.</summary>
        static void Tell(Collider2D receiver, string message, object argument)
        {
            if (receiver.destroyed || receiver.gameObject == null || receiver.gameObject.destroyed)
                return;
            foreach (MonoBehaviour behaviour in receiver.gameObject.GetComponents<MonoBehaviour>())
                Engine.Send(behaviour, message, argument);
        }
    }
}
