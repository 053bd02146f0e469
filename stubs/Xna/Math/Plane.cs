// Stand-in for XNA Framework 3.1: a plane (Normal . p + D = 0) with real side tests
// against boxes and spheres.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>A plane in 3D space: Normal . p + D = 0.</summary>
    [Serializable]
    public struct Plane
    {
        public Vector3 Normal;
        public float D;

        public Plane(float a, float b, float c, float d)
        {
            Normal = new Vector3(a, b, c);
            D = d;
        }

        public Plane(Vector3 normal, float d)
        {
            Normal = normal;
            D = d;
        }

        /// <summary>
        /// XNA leaves a normal whose squared length is already within a float epsilon of 1
        /// untouched. This stub always divides, so such planes can change in their last bits.
        /// </summary>
        public void Normalize()
        {
            float inv = 1f / Normal.Length();
            Normal *= inv;
            D *= inv;
        }

        public float DotCoordinate(Vector3 value)
        {
            return Vector3.Dot(Normal, value) + D;
        }

        public PlaneIntersectionType Intersects(BoundingBox box)
        {
            // The box corners nearest to and farthest along the normal bound all corner distances.
            Vector3 lo, hi;
            lo.X = Normal.X >= 0 ? box.Min.X : box.Max.X;
            hi.X = Normal.X >= 0 ? box.Max.X : box.Min.X;
            lo.Y = Normal.Y >= 0 ? box.Min.Y : box.Max.Y;
            hi.Y = Normal.Y >= 0 ? box.Max.Y : box.Min.Y;
            lo.Z = Normal.Z >= 0 ? box.Min.Z : box.Max.Z;
            hi.Z = Normal.Z >= 0 ? box.Max.Z : box.Min.Z;
            if (DotCoordinate(lo) > 0)
            {
                return PlaneIntersectionType.Front;
            }
            return DotCoordinate(hi) < 0 ? PlaneIntersectionType.Back : PlaneIntersectionType.Intersecting;
        }

        public PlaneIntersectionType Intersects(BoundingSphere sphere)
        {
            float d = DotCoordinate(sphere.Center);
            if (d > sphere.Radius)
            {
                return PlaneIntersectionType.Front;
            }
            return d < -sphere.Radius ? PlaneIntersectionType.Back : PlaneIntersectionType.Intersecting;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Plane))
            {
                return false;
            }
            Plane o = (Plane)obj;
            return Normal == o.Normal && D == o.D;
        }

        public override int GetHashCode()
        {
            return Normal.GetHashCode() ^ D.GetHashCode();
        }

        public override string ToString()
        {
            return "{Normal:" + Normal + " D:" + D + "}";
        }
    }
}
