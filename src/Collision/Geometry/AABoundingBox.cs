using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlienRacer1.Collision.Geometry
{
    /// <summary>
    /// An axis-aligned box; transform keeps it axis-aligned around the placed corners.
    /// </summary>
    public class AABoundingBox : IBoundingVolume
    {
        #region Fields
        /// <summary>
        /// The box in model space, which every transform starts from.
        /// </summary>
        private BoundingBox modelBox;
        private BoundingBox aabb;
        #endregion

        #region Properties
        public BoundingBox AABB
        {
            get { return aabb; }
        }
        #endregion

        #region Constructor
        public AABoundingBox(Vector3 min, Vector3 max)
        {
            modelBox = new BoundingBox(min, max);
            aabb = modelBox;
        }

        /// <summary>
        /// The box around the model's meshes.
        /// </summary>
        public AABoundingBox(Model model)
        {
            modelBox = BoundingBox.CreateFromSphere(BoundingVolumeHelper.GetModelSphere(model));
            aabb = modelBox;
        }
        #endregion

        public void transform(Matrix transformMatrix)
        {
            Vector3[] corners = modelBox.GetCorners();
            for (int i = 0; i < corners.Length; i++)
            {
                corners[i] = Vector3.Transform(corners[i], transformMatrix);
            }
            aabb = BoundingBox.CreateFromPoints(corners);
        }

        /// <summary>
        /// Boxes and spheres are tested here; any other volume tests itself against this box.
        /// </summary>
        public bool intersects(IBoundingVolume otherBoundVolume)
        {
            AABoundingBox box = otherBoundVolume as AABoundingBox;
            if (box != null)
            {
                return aabb.Intersects(box.AABB);
            }
            GBoundingSphere sphere = otherBoundVolume as GBoundingSphere;
            if (sphere != null)
            {
                return aabb.Intersects(sphere.BoundSphere);
            }
            return otherBoundVolume != null && otherBoundVolume.intersects(this);
        }

        public void DrawBoundingVolume(GraphicsDevice device, Core.Camera camera, Color color)
        {
            BoundingVolumeHelper.DrawBoundingVolume(device, camera, aabb, color);
        }
    }
}
