namespace AlienRacer1.Collision.Quadtree
{
    /// <summary>
    /// The sides of a node stitched to a less detailed neighbour; each value picks one of the node's nine index
    /// variants, NONE being the unstitched one.
    /// </summary>
    public static class TerrainStitching
    {
        public const int NONE = 0;
        public const int N = 1;
        public const int S = 2;
        public const int E = 3;
        public const int W = 4;
        public const int NE = 5;
        public const int NW = 6;
        public const int SE = 7;
        public const int SW = 8;
    }
}
