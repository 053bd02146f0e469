using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienRacer1.Helper;

namespace AlienRacer1.Core.Effects
{
    /// <summary>
    /// The scene shader ("Effects\shader1") shared by the terrain, the item boxes, the cars and the decorations,
    /// with a field for each of its parameters.
    /// </summary>
    public class Shader : Effect
    {
        #region Fields
        public EffectParameter worldViewProjection;
        public EffectParameter world;
        public EffectParameter lightViewProjection;
        public EffectParameter texture;
        public EffectParameter shadowMap;
        public EffectParameter directionOfLight;
        public EffectParameter cameraPosition;
        public EffectParameter specularPower;
        public EffectParameter texture1Param;
        public EffectParameter texture2Param;
        public EffectParameter texture3Param;
        public EffectParameter texture4Param;
        public EffectParameter alphaTextureParam;
        public EffectParameter uvTile1Param;
        public EffectParameter uvTile2Param;
        public EffectParameter uvTile3Param;
        public EffectParameter uvTile4Param;
        #endregion

        #region Properties
        /// <summary>
        /// The shadow map rendered in the current frame.
        /// </summary>
        public Texture2D ShadowMap
        {
            get { return GameProperties.Instance.shadowMap; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Wraps the loaded effect; its techniques are "Render", "RenderShadowMap" and "terrainMultitexturing".
        /// </summary>
        public Shader(Game game, GraphicsDevice device, Effect effect)
            : base(device, effect)
        {
            worldViewProjection = Parameters["WorldViewProjection"];
            world = Parameters["World"];
            lightViewProjection = Parameters["LightViewProjection"];
            texture = Parameters["Texture"];
            shadowMap = Parameters["ShadowMap"];
            directionOfLight = Parameters["LightDirection"];
            cameraPosition = Parameters["CameraPosition"];
            specularPower = Parameters["SpecularPower"];
            texture1Param = Parameters["Texture1"];
            texture2Param = Parameters["Texture2"];
            texture3Param = Parameters["Texture3"];
            texture4Param = Parameters["Texture4"];
            alphaTextureParam = Parameters["AlphaTexture"];
            uvTile1Param = Parameters["UVTile1"];
            uvTile2Param = Parameters["UVTile2"];
            uvTile3Param = Parameters["UVTile3"];
            uvTile4Param = Parameters["UVTile4"];
        }
        #endregion
    }
}
