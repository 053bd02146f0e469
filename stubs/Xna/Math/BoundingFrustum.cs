// Stand-in for XNA Framework 3.1: a view frustum whose six outward-facing planes are
// extracted from a view-projection matrix (D3D clip space, 0 <= z <= w) and tested for real.

namespace Microsoft.Xna.Framework
{
    /// <summary>A view frustum built from a view * projection matrix.</summary>
    public class BoundingFrustum
    {
        private readonly Matrix matrix;
        private readonly Plane[] planes = new Plane[6];

        public BoundingFrustum(Matrix value)
        {
            matrix = value;
            Matrix m = value;
            planes[0] = MakePlane(-(m.M13), -(m.M23), -(m.M33), -(m.M43));
            planes[1] = MakePlane(-(m.M14 - m.M13), -(m.M24 - m.M23), -(m.M34 - m.M33), -(m.M44 - m.M43));
            planes[2] = MakePlane(-(m.M14 + m.M11), -(m.M24 + m.M21), -(m.M34 + m.M31), -(m.M44 + m.M41));
            planes[3] = MakePlane(-(m.M14 - m.M11), -(m.M24 - m.M21), -(m.M34 - m.M31), -(m.M44 - m.M41));
            planes[4] = MakePlane(-(m.M14 - m.M12), -(m.M24 - m.M22), -(m.M34 - m.M32), -(m.M44 - m.M42));
            planes[5] = MakePlane(-(m.M14 + m.M12), -(m.M24 + m.M22), -(m.M34 + m.M32), -(m.M44 + m.M42));
        }

        private static Plane MakePlane(float a, float b, float c, float d)
        {
            Plane p = new Plane(a, b, c, d);
            p.Normalize();
            return p;
        }

        public Matrix Matrix { get { return matrix; } }
        public Plane Near { get { return planes[0]; } }
        public Plane Far { get { return planes[1]; } }
        public Plane Left { get { return planes[2]; } }
        public Plane Right { get { return planes[3]; } }
        public Plane Top { get { return planes[4]; } }
        public Plane Bottom { get { return planes[5]; } }

        public bool Intersects(BoundingBox box)
        {
            foreach (Plane p in planes)
            {
                if (p.Intersects(box) == PlaneIntersectionType.Front)
                {
                    return false;
                }
            }
            return true;
        }

        public bool Intersects(BoundingSphere sphere)
        {
            foreach (Plane p in planes)
            {
                if (p.Intersects(sphere) == PlaneIntersectionType.Front)
                {
                    return false;
                }
            }
            return true;
        }

        public ContainmentType Contains(BoundingBox box)
        {
            bool inside = true;
            foreach (Plane p in planes)
            {
                PlaneIntersectionType side = p.Intersects(box);
                if (side == PlaneIntersectionType.Front)
                {
                    return ContainmentType.Disjoint;
                }
                inside &= side == PlaneIntersectionType.Back;
            }
            return inside ? ContainmentType.Contains : ContainmentType.Intersects;
        }

        public override string ToString()
        {
            return "{Near:" + Near + " Far:" + Far + " Left:" + Left + " Right:" + Right
                + " Top:" + Top + " Bottom:" + Bottom + "}";
        }
    }
}
