namespace AlienRacer1.Logic
{
    /// <summary>
    /// A car's physical values; car-to-car collisions trade speeds by mass.
    /// </summary>
    public class CarPhysics
    {
        #region Fields
        private float carMass;
        #endregion

        #region Properties
        public float CarMass
        {
            get { return carMass; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Only the mass, the first value, is used by the game.
        /// </summary>
        public CarPhysics(float carMass, float width, float length)
        {
            this.carMass = carMass;
        }
        #endregion
    }
}
