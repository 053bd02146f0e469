/*
 * Builds the view and projection matrices for one player's chase camera, and for a fixed light
 * camera used for shadow mapping. The constructor computes both sets once from the settings
 * singleton. Each Update then rebuilds only the scene view: it places the eye at a rotated offset
 * behind the target position and lifts it above the terrain when a Terrain service exists. Callers
 * set targetPosition and rotation before Update so the view follows the avatar, while the
 * projection stays as the constructor made it. Draw code reads the combined matrices and frustums
 * through the properties.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using AlienRacer1.Core.Models;

namespace AlienRacer1.Core
{
    public class Camera : GameComponent
    {

        /* Calculated matrices */
        private Vector3 cameraPosition;
        private Vector3 lookAtPoint;
        /// <summary>
        /// Offset of the eye from the avatar in the avatar's local frame, turned by rotationMatrix:
        /// with identity rotation and the avatar at the origin, the eye sits at (0, 10, -23).
        /// </summary>
        private Vector3 thirdPersonReference = new Vector3(0, 10, -23);
        private Vector3 upVector = Vector3.Up;
        private float fieldOfView = MathHelper.PiOver4;
        private float nearPlaneDistance_light;
        private Matrix viewMatrix;
        private Matrix projectionMatrix;
        private Matrix viewProjectionMatrix;

        private Matrix lightViewMatrix, lightProjectionMatrix, lightViewProjectionMatrix;
        /// <summary>
        /// Used both as the light camera's eye position, aimed at the world origin, and as the
        /// light direction that Itembox passes to its shader.
        /// </summary>
        private Vector3 directLightVector =  new Vector3(10, 200, 0);

        /* Setable matrices */
        private Matrix rotationMatrix = Matrix.Identity;
        private Vector3 avatarPosition = Vector3.Zero;

        /* Control variables */
        private Game game;
        /// <summary>
        /// When true, Update copies the light matrices into the scene matrices and returns, so the
        /// scene is viewed from the light camera.
        /// </summary>
        private Boolean lookAtShadowMap = false;
        private Terrain terrain;
        /// <summary>
        /// Eye Y used by UpdateView_Scene; it only changes while a Terrain service is found.
        /// </summary>
        private float eyeHeight = 0;
        private int playerNr;
        private int playerCount = 1;
        /// <summary>
        /// Full-window aspect ratio; the constructor replaces it for two players.
        /// </summary>
        private float aspectRatio = Helper.GameProperties.Instance.gameSettings.WindowWidth / (float)Helper.GameProperties.Instance.gameSettings.WindowHeight;

        private float nearPlaneDistance = 0.1f;
        private float farPlaneDistance  = 10000;
        private float farPlaneDistance_light = 210;
        

        public Camera(Game _game, int _playerNr)
            : base(_game)
        {
            game = _game;
            playerNr = _playerNr;

            playerCount = Helper.GameProperties.Instance.gameSettings.PlayerNumber;

            // With two players the window height is halved, so each view is wide relative to its
            // height: a 1280 by 720 window gives 1280 / 360 ≈ 3.56 instead of ≈ 1.78. Other counts
            // keep the full-window ratio.
            switch (playerCount)
            {
                case 2:
                    aspectRatio = Helper.GameProperties.Instance.gameSettings.WindowWidth / (float)(Helper.GameProperties.Instance.gameSettings.WindowHeight / 2);
                    break;
                case 1: break;
                case 3: break;
                case 4: break;
                default: break;
            }
            Console.WriteLine("aspectRatio=" + Helper.GameProperties.Instance.gameSettings.WindowWidth + " zu " + Helper.GameProperties.Instance.gameSettings.WindowHeight);
            Console.WriteLine("aspectRatio=" + aspectRatio);
            // Both matrix sets must exist before the first Update, since Update reuses
            // projectionMatrix and the shadow-map view copies the light set.
            CreateView_Scene();
            CreateView_Light();
        }

        private void CreateView_Scene()
        {
            Vector3 viewVector = Vector3.Transform(thirdPersonReference, rotationMatrix);
            cameraPosition = viewVector + avatarPosition;

            // Aims 6 units above the avatar's origin rather than at it.
            lookAtPoint = new Vector3(avatarPosition.X, avatarPosition.Y+6, avatarPosition.Z);

            viewMatrix = Matrix.CreateLookAt(
                cameraPosition, lookAtPoint, upVector);

            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(
                fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance);

            viewProjectionMatrix = viewMatrix * projectionMatrix;
        }

        private void CreateView_Light()
        {
            lightViewMatrix =  Matrix.CreateLookAt(directLightVector, Vector3.Zero, Vector3.Up);
            // Orthographic, so light rays are parallel; the box is 2448 units wide and tall and
            // ends 210 units from the light.
            lightProjectionMatrix = Matrix.CreateOrthographic(2448, 2448, nearPlaneDistance_light, farPlaneDistance_light);
            lightViewProjectionMatrix = lightViewMatrix * lightProjectionMatrix;
        }

        public Vector3 Position
        {
            get { return cameraPosition; }
            set { cameraPosition = value; }
        }

        public Vector3 DirectLight
        {
            get { return directLightVector; }
        }

        public Matrix rotation
        {
            get { return rotationMatrix; }
            set { rotationMatrix = value; }
        }

        public Vector3 targetPosition
        {
            get { return avatarPosition; }
            set { avatarPosition = value; }
        }

        public Matrix View
        {
            get { return viewMatrix; }
        }

        public Matrix Projection
        {
            get { return projectionMatrix; }
        }

        public Matrix ViewProjection
        {
            get { return viewProjectionMatrix; }
        }

        public Matrix LightView
        {
            get { return lightViewMatrix; }
        }

        public Matrix LightProjection
        {
            get { return lightProjectionMatrix; }
        }

        public Matrix LightViewProjection
        {
            get { return lightViewProjectionMatrix; }
        }

        public BoundingFrustum CameraFrustum
        {
            // Builds a new frustum from the current matrix on each read, so it reflects the latest
            // Update.
            get { return new BoundingFrustum(viewProjectionMatrix); }
        }

        public BoundingFrustum LightViewFrustum
        {
            get { return new BoundingFrustum(lightViewProjectionMatrix); }
        }

        public override void Update(GameTime gameTime)
        {
            // The Terrain service is looked up every frame, so a terrain registered after
            // construction is picked up; the as cast yields null when none is registered.
            terrain = game.Services.GetService(typeof(Terrain)) as Terrain;

            if (lookAtShadowMap)
            {
                viewMatrix = lightViewMatrix;
                projectionMatrix = lightProjectionMatrix;
                viewProjectionMatrix = lightViewProjectionMatrix;
                return;
            }

            Vector3 viewVector = Vector3.Transform(thirdPersonReference, rotationMatrix);
            cameraPosition = viewVector + avatarPosition;

            // Keeps the eye at least 5 units above the ground beneath it: if the offset eye is at
            // Y 10 and the terrain there is 8, eyeHeight becomes 13; over terrain at 2 it stays
            // 10.
            if (terrain != null) 
                eyeHeight = Math.Max(cameraPosition.Y, terrain.getTerrainHeight(cameraPosition) + 5);

            UpdateView_Scene();
        }

        private void UpdateView_Scene()
        {
            lookAtPoint = new Vector3(avatarPosition.X, avatarPosition.Y +6, avatarPosition.Z);

            // Only the eye's height is adjusted; X and Z come from the rotated offset, and the
            // projection from the constructor is reused unchanged.
            viewMatrix = Matrix.CreateLookAt(
                new Vector3(cameraPosition.X, eyeHeight, cameraPosition.Z), lookAtPoint, upVector);

            viewProjectionMatrix = viewMatrix * projectionMatrix;
        }
        private void UpdateView_Light()
        {

        }
    }
}
