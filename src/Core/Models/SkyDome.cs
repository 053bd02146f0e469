/*
 * Draws a textured dome model that stays centred under the active player's camera on the ground
 * plane and slowly turns about the vertical axis. Initialize must find a Camera[] service before
 * the camera is read by index. LoadContent loads the model and its texture. Update builds the
 * world matrix from the model matrix, the turn angle and the camera's X and Z, and Draw applies
 * that matrix to every BasicEffect with depth testing switched off.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlienRacer1.Core.Models
{
    public class SkyDome : SceneModel
    {
        private Model skydome;
        
        private Texture2D skydomeTex;
        private string skydomeFile;

        private Camera[] skydomeCams;
        private string skydomeTexFile;
        /// <summary>
        /// World matrix rebuilt on every Update and read by setBasicEffect, so Update has to run
        /// before the first Draw.
        /// </summary>
        private Matrix transformMatrix;
        private Matrix modelMatrix;
        /// <summary>
        /// Turn angle in degrees; it is converted to radians only when the rotation matrix is
        /// built.
        /// </summary>
        private float rotateY;
        private VertexDeclaration vertexDeclaration;

        /// <summary>
        /// Set the matrix that keeps track of the new modelinformation (Rotation or moving)
        /// </summary>
        public Matrix ModelMatrix
        {
            // Applied before the turn and the move to the camera, so the dome is scaled or rotated
            // in its own space first.
            set { modelMatrix = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="game">Reference to game</param>
        /// <param name="skydomeFile">Filepath to skydome model</param>
        /// <param name="skydomeTexFile">Filepath to skydome Texture</param>
        public SkyDome(Game game, string skydomeFile, string skydomeTexFile)
            : base(game)
        {
            this.skydomeFile = skydomeFile;
            this.skydomeTexFile = skydomeTexFile;
            
            this.transformMatrix = Matrix.Identity;
            this.modelMatrix = Matrix.Identity;

            this.rotateY = 0;
            // All four culled entries start false.
            culled[0] = false; culled[1] = false; culled[2] = false; culled[3] = false;
        }

        public override void Initialize()
        {
            skydomeCams = Game.Services.GetService(typeof(Camera[])) as Camera[];
            if (skydomeCams == null)
            {
                // Without the camera array, Update and Draw could not index the player's camera,
                // so setup fails here.
                throw new InvalidOperationException();
            }
            base.Initialize();
        }

        protected override void LoadContent()
        {
           
            skydome = Game.Content.Load<Model>(this.skydomeFile);
            skydomeTex = Game.Content.Load<Texture2D>(this.skydomeTexFile);
            vertexDeclaration = new VertexDeclaration(GraphicsDevice, VertexPositionColor.VertexElements);

            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime)
        {
            //update position of skydome Model
            Vector3 camPos = new Vector3(skydomeCams[player].Position.X, 0, skydomeCams[player].Position.Z);
            
            //let the skydome slowly turn
            this.rotateY += (float)gameTime.ElapsedGameTime.TotalSeconds * 0.5f;
            
            // The dome follows the camera in X and Z with Y fixed at 0. For example, 60 s of play
            // gives rotateY = 30, which is 30 degrees and about 0.52 radians, because the rate is
            // 0.5 degrees per second.
            this.transformMatrix = modelMatrix * Matrix.CreateRotationY(MathHelper.ToRadians(rotateY)) * Matrix.CreateTranslation(camPos);

            base.Update(gameTime);
        }

        /// <summary>
        /// Loop through meshes and seteffect on every SphereMesh-BasicEffect
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.VertexDeclaration = vertexDeclaration;
            // With depth testing off, the dome covers whatever was drawn before it. Anything drawn
            // after it appears in front, however far away it is.
            GraphicsDevice.RenderState.DepthBufferEnable = false;

            //render skydome 
            foreach (ModelMesh mesh in this.skydome.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    setBasicEffect(effect);
                }

                mesh.Draw();
            }

            // Depth testing is switched back on so that the rest of the scene is depth-tested as
            // usual.
            GraphicsDevice.RenderState.DepthBufferEnable = true;

            base.Draw(gameTime);
        }

        /// <summary>
        /// Set params of basiceffect
        /// </summary>
        /// <param name="effect"></param>
        private void setBasicEffect(BasicEffect effect)
        {
            effect.TextureEnabled = true;
            effect.Texture = skydomeTex;
            // View and projection come from the same player camera that positioned the dome in
            // Update.
            effect.World = transformMatrix;
            effect.View = skydomeCams[player].View;
            effect.Projection = skydomeCams[player].Projection;

        }
    }
}
