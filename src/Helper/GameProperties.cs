using Microsoft.Xna.Framework.Graphics;

namespace AlienRacer1.Helper
{
    /// <summary>
    /// The one place the game's parts share their settings and the shadow map of the current frame.
    /// </summary>
    public class GameProperties
    {
        #region Fields
        private static GameProperties instance;

        /// <summary>
        /// The settings read from the settings file before the game scene is built.
        /// </summary>
        public GameSettings gameSettings;

        /// <summary>
        /// True while the shadow map pass draws, so that each model picks its shadow technique.
        /// </summary>
        public bool render_shadowmap;

        /// <summary>
        /// The shadow map rendered in the current frame.
        /// </summary>
        public Texture2D shadowMap;
        #endregion

        #region Properties
        /// <summary>
        /// The single instance, created on first use.
        /// </summary>
        public static GameProperties Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameProperties();
                }
                return instance;
            }
        }
        #endregion

        private GameProperties()
        {
        }
    }
}
