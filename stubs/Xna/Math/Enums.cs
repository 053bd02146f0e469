// Stand-in for XNA Framework 3.1: the containment / plane-side result enums
// returned by the bounding-volume tests.

namespace Microsoft.Xna.Framework
{
    /// <summary>How one bounding volume relates to another.</summary>
    public enum ContainmentType
    {
        Disjoint,
        Contains,
        Intersects
    }

    /// <summary>Which side of a plane a volume lies on.</summary>
    public enum PlaneIntersectionType
    {
        Front,
        Back,
        Intersecting
    }
}
