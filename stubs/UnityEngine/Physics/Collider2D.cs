// Stand-in for the Unity engine: Collider2D, BoxCollider2D and CircleCollider2D, written from the game's calls.
// A collider's shape in the world is worked out from its transform each time a query asks.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>A number given at creation, so contact pairs have a stable key.</summary>
        internal int id;

        public Collider2D()
        {
            Physics2D.Register(this);
        }

        /// <summary>The shape in world coordinates now; null for a collider without a shape.</summary>
        internal virtual Physics2D.Shape WorldShape()
        {
            return null;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;

        internal override Physics2D.Shape WorldShape()
        {
            float hx = size.x * 0.5f, hy = size.y * 0.5f;
            var corners = new Vector2[]
            {
                Physics2D.ToWorld(transform, new Vector3(offset.x - hx, offset.y - hy, 0f)),
                Physics2D.ToWorld(transform, new Vector3(offset.x + hx, offset.y - hy, 0f)),
                Physics2D.ToWorld(transform, new Vector3(offset.x + hx, offset.y + hy, 0f)),
                Physics2D.ToWorld(transform, new Vector3(offset.x - hx, offset.y + hy, 0f))
            };
            return Physics2D.Shape.Polygon(corners);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public Vector2 offset;

        internal override Physics2D.Shape WorldShape()
        {
            Vector3 scale = transform.lossyScale;
            float factor = Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            Vector2 center = Physics2D.ToWorld(transform, new Vector3(offset.x, offset.y, 0f));
            return Physics2D.Shape.Circle(center, radius * factor);
        }
    }
}
