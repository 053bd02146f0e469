using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using AlienRacer1.Core.Models;
using AlienRacer1.Helper;

namespace AlienRacer1.Logic
{
    /// <summary>
    /// Builds a level's terrain, skydome, item boxes and start line from its settings.
    /// </summary>
    public static class LevelManager
    {
        /// <summary>
        /// Builds level levelNum (1-based). The Camera[] and scene dictionary services must be registered; the
        /// caller registers the terrain. The hidden coordinate axes go into the scene dictionary as "coordsys".
        /// </summary>
        public static Level initializeLevel(Game game, int levelNum)
        {
            LevelSetting settings = GameProperties.Instance.gameSettings.LevelSettings[levelNum - 1];

            Vector3[][] checkpoints = new Vector3[][]
            {
                new Vector3[] { settings.StartFinishMin, settings.StartFinishMax },
                new Vector3[] { settings.Track1Min, settings.Track1Max },
                new Vector3[] { settings.Track2Min, settings.Track2Max }
            };
            Terrain terrain = new Terrain(game, settings.HeightMap, settings.AreaMap, settings.BlockSize,
                settings.HeightScale, settings.Textures, checkpoints);
            terrain.Initialize();

            SkyDome skydome = new SkyDome(game, settings.SkyDomeModel, settings.SkyDomeTexture);
            skydome.Initialize();

            Itembox[] itemboxes = new Itembox[settings.ItemBoxPositions.Length];
            for (int i = 0; i < itemboxes.Length; i++)
            {
                itemboxes[i] = new Itembox(game, settings.ItemBoxTexture);
                itemboxes[i].worldMatrix = Matrix.CreateTranslation(onTerrain(terrain,
                    settings.ItemBoxPositions[i].X, settings.ItemBoxPositions[i].Y));
            }

            Decoration startLine = new Decoration(game, settings.StartLineModel, settings.StartLineTexture);
            startLine.Initialize();
            startLine.worldMatrix = Matrix.CreateTranslation(onTerrain(terrain,
                settings.StartFinishPositionX, settings.StartFinishPositionY));

            Decoration coordsys = new Decoration(game, "Models\\axes", "Texture\\axes");
            coordsys.Initialize();
            coordsys.Enabled = false;
            coordsys.Visible = false;
            Dictionary<String, SceneModel> sceneItems =
                game.Services.GetService(typeof(Dictionary<String, SceneModel>)) as Dictionary<String, SceneModel>;
            sceneItems.Add("coordsys", coordsys);

            return new Level(settings.HeightMap, terrain, skydome, itemboxes, startLine);
        }

        /// <summary>
        /// The point at x, z on the terrain's surface.
        /// </summary>
        private static Vector3 onTerrain(Terrain terrain, float x, float z)
        {
            Vector3 position = new Vector3(x, 0, z);
            position.Y = terrain.getTerrainHeight(position);
            return position;
        }
    }
}
