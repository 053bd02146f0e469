// Stand-in for XNA Framework 3.1: the viewport description (Graphics namespace), a plain
// value holder with no device behind it.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>A render-target region plus its depth range.</summary>
    [Serializable]
    public struct Viewport
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinDepth { get; set; }
        public float MaxDepth { get; set; }

        public override string ToString()
        {
            return "{X:" + X + " Y:" + Y + " Width:" + Width + " Height:" + Height
                + " MinDepth:" + MinDepth + " MaxDepth:" + MaxDepth + "}";
        }
    }
}
