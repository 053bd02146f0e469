// Stand-in for XNA Framework 3.1: a bounding sphere with real containment, intersection,
// merging and transform math.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    /// <summary>A sphere given by its Center and Radius.</summary>
    [Serializable]
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        public ContainmentType Contains(BoundingBox box)
        {
            if (!Intersects(box))
            {
                return ContainmentType.Disjoint;
            }
            foreach (Vector3 corner in box.GetCorners())
            {
                if (Vector3.DistanceSquared(corner, Center) > Radius * Radius)
                {
                    return ContainmentType.Intersects;
                }
            }
            return ContainmentType.Contains;
        }

        public ContainmentType Contains(BoundingSphere sphere)
        {
            float d = Vector3.Distance(Center, sphere.Center);
            if (d > Radius + sphere.Radius)
            {
                return ContainmentType.Disjoint;
            }
            return d + sphere.Radius <= Radius ? ContainmentType.Contains : ContainmentType.Intersects;
        }

        public ContainmentType Contains(Vector3 point)
        {
            return Vector3.DistanceSquared(point, Center) <= Radius * Radius
                ? ContainmentType.Contains : ContainmentType.Disjoint;
        }

        public bool Intersects(BoundingSphere sphere)
        {
            float r = Radius + sphere.Radius;
            return Vector3.DistanceSquared(Center, sphere.Center) <= r * r;
        }

        public bool Intersects(BoundingBox box)
        {
            return box.Intersects(this);
        }

        public BoundingSphere Transform(Matrix m)
        {
            float rx = m.M11 * m.M11 + m.M12 * m.M12 + m.M13 * m.M13;
            float ry = m.M21 * m.M21 + m.M22 * m.M22 + m.M23 * m.M23;
            float rz = m.M31 * m.M31 + m.M32 * m.M32 + m.M33 * m.M33;
            float scale = (float)Math.Sqrt(Math.Max(rx, Math.Max(ry, rz)));
            return new BoundingSphere(Vector3.Transform(Center, m), Radius * scale);
        }

        public static BoundingSphere CreateFromPoints(IEnumerable<Vector3> points)
        {
            List<Vector3> list = new List<Vector3>(points);
            BoundingBox box = BoundingBox.CreateFromPoints(list);
            Vector3 center = (box.Min + box.Max) * 0.5f;
            float r2 = 0f;
            foreach (Vector3 p in list)
            {
                r2 = Math.Max(r2, Vector3.DistanceSquared(p, center));
            }
            return new BoundingSphere(center, (float)Math.Sqrt(r2));
        }

        public static BoundingSphere CreateMerged(BoundingSphere original, BoundingSphere additional)
        {
            float d = Vector3.Distance(original.Center, additional.Center);
            if (d + additional.Radius <= original.Radius)
            {
                return original;
            }
            if (d + original.Radius <= additional.Radius)
            {
                return additional;
            }
            float radius = (d + original.Radius + additional.Radius) * 0.5f;
            Vector3 center = original.Center + (additional.Center - original.Center) * ((radius - original.Radius) / d);
            return new BoundingSphere(center, radius);
        }

        public static bool operator ==(BoundingSphere a, BoundingSphere b)
        {
            return a.Center == b.Center && a.Radius == b.Radius;
        }

        public static bool operator !=(BoundingSphere a, BoundingSphere b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is BoundingSphere && this == (BoundingSphere)obj;
        }

        public override int GetHashCode()
        {
            return Center.GetHashCode() ^ Radius.GetHashCode();
        }

        public override string ToString()
        {
            return "{Center:" + Center + " Radius:" + Radius + "}";
        }
    }
}
