using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlienRacer1.Collision.Geometry
{
    /// <summary>
    /// A sphere around a model.
    /// </summary>
    public class GBoundingSphere : IBoundingVolume
    {
        #region Fields
        /// <summary>
        /// The sphere in model space, which every transform starts from.
        /// </summary>
        private BoundingSphere modelSphere;
        private BoundingSphere boundSphere;
        #endregion

        #region Properties
        public BoundingSphere BoundSphere
        {
            get { return boundSphere; }
        }
        #endregion

        #region Constructor
        public GBoundingSphere(Model model)
        {
            modelSphere = BoundingVolumeHelper.GetModelSphere(model);
            boundSphere = modelSphere;
        }
        #endregion

        public void transform(Matrix transformMatrix)
        {
            boundSphere = modelSphere.Transform(transformMatrix);
        }

        /// <summary>
        /// Spheres and boxes are tested here; any other volume tests itself against this sphere.
        /// </summary>
        public bool intersects(IBoundingVolume otherBoundVolume)
        {
            GBoundingSphere sphere = otherBoundVolume as GBoundingSphere;
            if (sphere != null)
            {
                return boundSphere.Intersects(sphere.BoundSphere);
            }
            AABoundingBox box = otherBoundVolume as AABoundingBox;
            if (box != null)
            {
                return boundSphere.Intersects(box.AABB);
            }
            return otherBoundVolume != null && otherBoundVolume.intersects(this);
        }

        /// <summary>
        /// Drawn as the box around the sphere.
        /// </summary>
        public void DrawBoundingVolume(GraphicsDevice device, Core.Camera camera, Color color)
        {
            BoundingVolumeHelper.DrawBoundingVolume(device, camera, BoundingBox.CreateFromSphere(boundSphere), color);
        }
    }
}
