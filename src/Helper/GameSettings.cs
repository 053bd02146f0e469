using Microsoft.Xna.Framework;

namespace AlienRacer1.Helper
{
    /// <summary>
    /// The game's settings as SettingsReader reads them from Settings.xml.
    /// </summary>
    public class GameSettings
    {
        /// <summary>
        /// The number of players, 1 to 4.
        /// </summary>
        public int PlayerNumber;
        public int WindowWidth;
        public int WindowHeight;
        /// <summary>
        /// One entry per player number; at least PlayerNumber entries.
        /// </summary>
        public PlayerSetting[] PlayerSettings;
        /// <summary>
        /// The levels in the order they are raced.
        /// </summary>
        public LevelSetting[] LevelSettings;
    }

    /// <summary>
    /// A player's name, top speed and car.
    /// </summary>
    public class PlayerSetting
    {
        public string PlayerName;
        public float PlayerSpeed;
        /// <summary>
        /// The car's model, under Content\Models.
        /// </summary>
        public string CarName;
        /// <summary>
        /// The car's texture, under Content\Texture.
        /// </summary>
        public string CarTexture;
    }

    /// <summary>
    /// What LevelManager builds a level from. Asset names are relative to the content folder; positions are world
    /// units, with the terrain centred on the origin.
    /// </summary>
    public class LevelSetting
    {
        public int ShadowMapWidth;
        public int ShadowMapHeight;
        /// <summary>
        /// The start line's X and Z; the start grid lies behind it, towards +Z.
        /// </summary>
        public float StartFinishPositionX;
        public float StartFinishPositionY;
        public string HeightMap;
        public string AreaMap;
        /// <summary>
        /// The distance between two height map pixels.
        /// </summary>
        public float BlockSize;
        /// <summary>
        /// The height of one step of the height map's red channel.
        /// </summary>
        public float HeightScale;
        /// <summary>
        /// The terrain's four tiled textures, then its alpha (blend) texture.
        /// </summary>
        public string[] Textures;
        /// <summary>
        /// The first start/finish box; Terrain adds the other two behind it.
        /// </summary>
        public Vector3 StartFinishMin;
        public Vector3 StartFinishMax;
        public Vector3 Track1Min;
        public Vector3 Track1Max;
        public Vector3 Track2Min;
        public Vector3 Track2Max;
        public string SkyDomeModel;
        public string SkyDomeTexture;
        public string StartLineModel;
        public string StartLineTexture;
        public string ItemBoxTexture;
        /// <summary>
        /// Each item box's X and Z; it stands on the terrain there.
        /// </summary>
        public Vector2[] ItemBoxPositions;
    }
}
