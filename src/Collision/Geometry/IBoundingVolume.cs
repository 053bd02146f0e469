using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlienRacer1.Collision.Geometry
{
    /// <summary>
    /// A collision volume: built in model space, placed in the world by transform, tested against any other volume.
    /// </summary>
    public interface IBoundingVolume
    {
        /// <summary>
        /// Places the volume at this world matrix, starting from its model-space original each time.
        /// </summary>
        void transform(Matrix transformMatrix);

        bool intersects(IBoundingVolume otherBoundVolume);

        void DrawBoundingVolume(GraphicsDevice device, Core.Camera camera, Color color);
    }
}
