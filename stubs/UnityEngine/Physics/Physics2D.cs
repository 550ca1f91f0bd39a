// Stand-in for the Unity engine: Physics2D settings, the layer collision matrix and the Overlap queries,
// written from the game's calls. Queries are answered from the colliders' current transforms on every call.
// The bodies' simulation (Step) is in Physics2DStep.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        /// <summary>How far outside a shape a point or shape may lie and still count as touching it.</summary>
        const float Epsilon = 1e-4f;

        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly bool[,] ignoredLayerCollisions = new bool[32, 32];
        static int lastColliderId;

        /// <summary>When true, Step runs once each frame after FixedUpdate; when false the bodies stand still.</summary>
        public static bool autoSimulation = true;

        /// <summary>The project's gravity, in world units per second squared.</summary>
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        // Static constructors run when the class is first touched: every Collider2D touches it when it
        // is created, and the host touches it at startup when it sets the collision matrix.
        static Physics2D()
        {
            Engine.PhysicsStep += AutoStep;
        }

        static void AutoStep()
        {
            // Each PhysicsStep event advances the bodies by exactly one step of
            // Time.fixedDeltaTime. Unity instead simulates inside its fixed-update loop, running
            // as many fixed steps in a frame as the elapsed time calls for.
            if (autoSimulation)
                Step(Time.fixedDeltaTime);
        }

        // ---- the layer collision matrix (project settings) ----

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            CheckLayer(layer1, "layer1");
            CheckLayer(layer2, "layer2");
            ignoredLayerCollisions[layer1, layer2] = ignore;
            ignoredLayerCollisions[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            CheckLayer(layer1, "layer1");
            CheckLayer(layer2, "layer2");
            return ignoredLayerCollisions[layer1, layer2];
        }

        static void CheckLayer(int layer, string parameter)
        {
            if (layer < 0 || layer > 31)
                throw new ArgumentOutOfRangeException(parameter, "Layer numbers must be in the range 0 to 31.");
        }

        // ---- queries ----

        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            foreach (Collider2D c in Candidates(layerMask, float.NegativeInfinity, float.PositiveInfinity))
            {
                Shape s = c.WorldShape();
                if (s != null && s.Contains(point))
                    return c;
            }
            return null;
        }

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            Collider2D[] found = Overlapping(Box(point, size, angle), layerMask, float.NegativeInfinity, float.PositiveInfinity, true);
            return found.Length > 0 ? found[0] : null;
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            return Overlapping(Box(point, size, angle), layerMask, float.NegativeInfinity, float.PositiveInfinity, false);
        }

        /// <summary>Colliders overlapping the axis-aligned rectangle with corners pointA and pointB whose Z lies in [minDepth, maxDepth].</summary>
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask, float minDepth, float maxDepth)
        {
            float x0 = Math.Min(pointA.x, pointB.x), x1 = Math.Max(pointA.x, pointB.x);
            float y0 = Math.Min(pointA.y, pointB.y), y1 = Math.Max(pointA.y, pointB.y);
            Shape area = Shape.Polygon(new Vector2[]
            {
                new Vector2(x0, y0), new Vector2(x1, y0), new Vector2(x1, y1), new Vector2(x0, y1)
            });
            return Overlapping(area, layerMask, minDepth, maxDepth, false);
        }

        static Shape Box(Vector2 center, Vector2 size, float angle)
        {
            Quaternion r = Quaternion.Euler(0f, 0f, angle);
            float hx = size.x * 0.5f, hy = size.y * 0.5f;
            var corners = new Vector2[4];
            corners[0] = center + (Vector2)(r * new Vector3(-hx, -hy, 0f));
            corners[1] = center + (Vector2)(r * new Vector3(hx, -hy, 0f));
            corners[2] = center + (Vector2)(r * new Vector3(hx, hy, 0f));
            corners[3] = center + (Vector2)(r * new Vector3(-hx, hy, 0f));
            return Shape.Polygon(corners);
        }

        static Collider2D[] Overlapping(Shape query, int layerMask, float minDepth, float maxDepth, bool firstOnly)
        {
            var found = new List<Collider2D>();
            foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
            {
                Shape s = c.WorldShape();
                if (s != null && s.Overlaps(query))
                {
                    found.Add(c);
                    if (firstOnly)
                        break;
                }
            }
            return found.ToArray();
        }

        /// <summary>Live, enabled colliders of active scene objects on the mask's layers, within the depth range.</summary>
        static List<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
        {
            colliders.RemoveAll(c => c.destroyed || c.gameObject == null || c.gameObject.destroyed);
            var result = new List<Collider2D>();
            foreach (Collider2D c in colliders)
            {
                GameObject go = c.gameObject;
                // Trigger colliders pass this filter too, so every query here can return them.
                // Unity leaves triggers out of its queries when Physics2D.queriesHitTriggers is
                // false, and this stub has no such setting.
                if (!c.enabled || go.isAsset || !go.activeInHierarchy)
                    continue;
                if ((layerMask & (1 << go.layer)) == 0)
                    continue;
                if (minDepth > float.NegativeInfinity || maxDepth < float.PositiveInfinity)
                {
                    float z = ToWorld(c.transform, Vector3.zero).z;
                    if (z < minDepth || z > maxDepth)
                        continue;
                }
                result.Add(c);
            }
            return result;
        }

        internal static void Register(Collider2D collider)
        {
            collider.id = ++lastColliderId;
            colliders.Add(collider);
        }

        /// <summary>A point in a transform's local space carried to world space through every parent's scale, rotation and position.</summary>
        internal static Vector3 ToWorld(Transform t, Vector3 p)
        {
            for (; t != null; t = t.parent)
                p = t.localPosition + t.localRotation * Vector3.Scale(p, t.localScale);
            return p;
        }

        // ---- shapes ----

        /// <summary>A collider's or a query's shape in world space: a convex polygon or a circle.</summary>
        internal sealed class Shape
        {
            Vector2[] points;
            Vector2 center;
            float radius;

            public static Shape Polygon(Vector2[] points)
            {
                return new Shape { points = points };
            }

            public static Shape Circle(Vector2 center, float radius)
            {
                return new Shape { center = center, radius = Math.Abs(radius) };
            }

            bool IsCircle
            {
                get { return points == null; }
            }

            /// <summary>The axis-aligned bounding box: lower-left and upper-right corners.</summary>
            public void Bounds(out Vector2 min, out Vector2 max)
            {
                if (IsCircle)
                {
                    min = new Vector2(center.x - radius, center.y - radius);
                    max = new Vector2(center.x + radius, center.y + radius);
                    return;
                }
                min = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
                max = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
                foreach (Vector2 p in points)
                {
                    min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                    max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
                }
            }

            public bool Contains(Vector2 p)
            {
                if (IsCircle)
                    return (p - center).magnitude <= radius + Epsilon;
                return InsidePolygon(points, p) || DistanceToPolygonEdge(points, p) <= Epsilon;
            }

            public bool Overlaps(Shape other)
            {
                if (IsCircle && other.IsCircle)
                    return (center - other.center).magnitude <= radius + other.radius + Epsilon;
                if (IsCircle)
                    return other.OverlapsCircle(center, radius);
                if (other.IsCircle)
                    return OverlapsCircle(other.center, other.radius);
                return PolygonsOverlap(points, other.points);
            }

            bool OverlapsCircle(Vector2 c, float r)
            {
                return InsidePolygon(points, c) || DistanceToPolygonEdge(points, c) <= r + Epsilon;
            }

            static float Cross(Vector2 a, Vector2 b)
            {
                return a.x * b.y - a.y * b.x;
            }

            static bool InsidePolygon(Vector2[] poly, Vector2 p)
            {
                bool anyPositive = false, anyNegative = false;
                for (int i = 0; i < poly.Length; i++)
                {
                    Vector2 a = poly[i], b = poly[(i + 1) % poly.Length];
                    float side = Cross(b - a, p - a);
                    if (side > 0f)
                        anyPositive = true;
                    else if (side < 0f)
                        anyNegative = true;
                }
                return !(anyPositive && anyNegative) && (anyPositive || anyNegative);
            }

            static float DistanceToPolygonEdge(Vector2[] poly, Vector2 p)
            {
                float best = float.PositiveInfinity;
                for (int i = 0; i < poly.Length; i++)
                    best = Math.Min(best, DistanceToSegment(poly[i], poly[(i + 1) % poly.Length], p));
                return best;
            }

            static float DistanceToSegment(Vector2 a, Vector2 b, Vector2 p)
            {
                Vector2 ab = b - a;
                float lengthSquared = ab.x * ab.x + ab.y * ab.y;
                float t = lengthSquared > 0f ? ((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / lengthSquared : 0f;
                t = Math.Max(0f, Math.Min(1f, t));
                return (p - (a + ab * t)).magnitude;
            }

            /// <summary>Separating-axis test: the edge normals of both polygons and the world axes.</summary>
            static bool PolygonsOverlap(Vector2[] a, Vector2[] b)
            {
                var axes = new List<Vector2> { new Vector2(1f, 0f), new Vector2(0f, 1f) };
                AddEdgeNormals(a, axes);
                AddEdgeNormals(b, axes);
                foreach (Vector2 axis in axes)
                {
                    float minA, maxA, minB, maxB;
                    Project(a, axis, out minA, out maxA);
                    Project(b, axis, out minB, out maxB);
                    if (maxA < minB - Epsilon || maxB < minA - Epsilon)
                        return false;
                }
                return true;
            }

            static void AddEdgeNormals(Vector2[] poly, List<Vector2> axes)
            {
                for (int i = 0; i < poly.Length; i++)
                {
                    Vector2 edge = poly[(i + 1) % poly.Length] - poly[i];
                    float length = edge.magnitude;
                    if (length > 1e-9f)
                        axes.Add(new Vector2(-edge.y / length, edge.x / length));
                }
            }

            static void Project(Vector2[] poly, Vector2 axis, out float min, out float max)
            {
                min = float.PositiveInfinity;
                max = float.NegativeInfinity;
                foreach (Vector2 p in poly)
                {
                    float d = p.x * axis.x + p.y * axis.y;
                    min = Math.Min(min, d);
                    max = Math.Max(max, d);
                }
            }
        }
    }
}
