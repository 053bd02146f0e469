using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienRacer1.Collision.Geometry;

namespace AlienRacer1.Collision
{
    /// <summary>
    /// A car's volumes: a sphere around the whole car for collisions, and a small sphere at each wheel for the
    /// ground under it.
    /// </summary>
    public class CarBoundingVolume : IBoundingVolume
    {
        #region Fields
        private GBoundingSphere glBoundSphere;
        /// <summary>
        /// The wheels in model space: front left, front right (one axle), then rear left, rear right.
        /// </summary>
        private BoundingSphere[] modelWheels;
        private BoundingSphere[] wheelsBV;
        #endregion

        #region Properties
        public GBoundingSphere GLBoundSphere
        {
            get { return glBoundSphere; }
        }

        public BoundingSphere[] WheelsBV
        {
            get { return wheelsBV; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The car model faces +Z and stands on y = 0; the wheels sit at the corners of its footprint, on the
        /// ground.
        /// </summary>
        public CarBoundingVolume(Model model)
        {
            glBoundSphere = new GBoundingSphere(model);
            BoundingSphere car = glBoundSphere.BoundSphere;
            float halfTrack = car.Radius * 0.4f;
            float halfBase = car.Radius * 0.6f;
            float wheelRadius = car.Radius * 0.2f;
            modelWheels = new BoundingSphere[4];
            modelWheels[0] = new BoundingSphere(new Vector3(car.Center.X + halfTrack, 0, car.Center.Z + halfBase), wheelRadius);
            modelWheels[1] = new BoundingSphere(new Vector3(car.Center.X - halfTrack, 0, car.Center.Z + halfBase), wheelRadius);
            modelWheels[2] = new BoundingSphere(new Vector3(car.Center.X + halfTrack, 0, car.Center.Z - halfBase), wheelRadius);
            modelWheels[3] = new BoundingSphere(new Vector3(car.Center.X - halfTrack, 0, car.Center.Z - halfBase), wheelRadius);
            wheelsBV = (BoundingSphere[])modelWheels.Clone();
        }
        #endregion

        public void transform(Matrix transformMatrix)
        {
            glBoundSphere.transform(transformMatrix);
            for (int i = 0; i < modelWheels.Length; i++)
            {
                wheelsBV[i] = modelWheels[i].Transform(transformMatrix);
            }
        }

        /// <summary>
        /// The car meets others with its whole sphere; against another car, the two whole spheres meet.
        /// </summary>
        public bool intersects(IBoundingVolume otherBoundVolume)
        {
            CarBoundingVolume otherCar = otherBoundVolume as CarBoundingVolume;
            return glBoundSphere.intersects(otherCar != null ? otherCar.GLBoundSphere : otherBoundVolume);
        }

        public void DrawBoundingVolume(GraphicsDevice device, Core.Camera camera, Color color)
        {
            glBoundSphere.DrawBoundingVolume(device, camera, color);
        }
    }
}
