#region Using Statements
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using AlienRacer1.Helper;
#endregion

namespace AlienRacer1
{
    /// <summary>
    /// The game: reads the settings, opens the window and runs one GameScene, which holds the game's logic.
    /// </summary>
    public class ARacerGame : Game
    {
        #region Fields
        /// <summary>
        /// The settings file, in the program's folder.
        /// </summary>
        public const string SettingsFile = "Settings.xml";

        GraphicsDeviceManager graphics;
        #endregion

        #region Constructor
        /// <summary>
        /// The settings are read first: GameScene's constructor reads them.
        /// </summary>
        public ARacerGame()
        {
            GameProperties.Instance.gameSettings = SettingsReader.readGameSettings(
                Path.Combine(StorageContainer.TitleLocation, SettingsFile));

            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = GameProperties.Instance.gameSettings.WindowWidth;
            graphics.PreferredBackBufferHeight = GameProperties.Instance.gameSettings.WindowHeight;
            Content.RootDirectory = "Content";

            Components.Add(new GameScene(this));
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Registers the services GameScene asks for before the components initialise.
        /// </summary>
        protected override void Initialize()
        {
            Services.AddService(typeof(InputReader), new InputReader());
            Services.AddService(typeof(SpriteBatch), new SpriteBatch(GraphicsDevice));
            base.Initialize();
        }
        #endregion
    }
}
