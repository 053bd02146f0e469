namespace AlienRacer1.Collision.Quadtree
{
    /// <summary>
    /// A node's place relative to the level of detail drawn for a camera; the order matters, as nodes are
    /// compared with &lt;.
    /// </summary>
    public enum NodeStatus
    {
        BelowLeaf,
        Leaf,
        AboveLeaf
    }
}
