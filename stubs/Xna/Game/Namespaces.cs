// Stand-in for XNA Framework 3.1: anchors for namespaces the game imports but does not use,
// plus title storage (the program's folder) and a media player that never plays anything.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Microsoft.Xna.Framework.Graphics.PackedVector
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>Title storage: only the title location, which is the program's folder.</summary>
    public static class StorageContainer
    {
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory; }
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>Media player; no music plays in the stand-in, so Stop does nothing.</summary>
    public static class MediaPlayer
    {
        public static void Stop()
        {
        }
    }
}
