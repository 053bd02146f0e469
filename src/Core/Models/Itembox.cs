/*
 * Draws and spins a collidable item box model for a given player's camera. The constructor pulls
 * the shared camera array, texture, model and Shader service, marks the box unculled in four slots
 * and builds a bounding sphere from the model. Update turns the world matrix a little each frame
 * and moves the bounding sphere with it; the worldMatrix setter does the same when a caller places
 * the box. Draw sets cull and blend state, sends each mesh part the camera and light matrices
 * through the shared Shader, then sets clockwise culling and turns blending off.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienRacer1.Collision.Geometry;
using AlienRacer1.Helper;
using AlienRacer1.Core;

namespace AlienRacer1.Core.Models
{
    public class Itembox : SceneModel
    {
        private Texture2D texture;
        private Model model;
        private Effects.Shader effect;

        private Texture2D shadowMap;
        /// <summary>
        /// The array taken from the Camera[] service. Draw indexes it by player.
        /// </summary>
        private Camera[] cameras;
        private Matrix world;
        private Vector3 distanceOrigin;
        /// <summary>
        /// Sent to the shader as specularPower for each part.
        /// </summary>
        private float specPower = 0.8f;

        /// <summary>
        /// When false, Draw skips turning blending on but still calls DeactivateAlphaBlending
        /// afterwards.
        /// </summary>
        private bool alphaBlend = true;
        public bool AlphaBlend
        {
            get { return alphaBlend; }
            set { alphaBlend = value; }
        }
        public Itembox(Game game, string textureName)
            : base(game)
        {
            cameras = game.Services.GetService(typeof(Camera[])) as Camera[];
            texture = game.Content.Load<Texture2D>(textureName);
            model = game.Content.Load<Model>("Models\\itembox");
            world = Matrix.Identity;
            // Initialize runs here, which fetches the Shader service that DrawItemBox needs.
            this.Initialize();
            LoadContent();
            culled[0] = false;
            culled[1] = false;
            culled[2] = false;
            culled[3] = false;
            collisionEnabled = true;

            // The sphere is built once from the model; Update and worldMatrix transform it so it
            // stays on the box.
            boundingVolume = new GBoundingSphere(model);
        }

        public override void Initialize()
        {
            effect = (Game.Services.GetService(typeof(Effects.Shader)) as Effects.Shader);
            base.Initialize();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            // Counter-clockwise culling applies only while the box draws; afterwards the device is
            // left on clockwise culling for whatever draws next.
            GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            if (alphaBlend){
                ActivateAlphaBlending();
            }
            DrawItemBox(gameTime);
            DeactivateAlphaBlending();

            GraphicsDevice.RenderState.CullMode = CullMode.CullClockwiseFace;

            if (drawBoundingVolume)
            {
                // player picks this box's camera from the shared array, so it must be a valid
                // index into it.
                boundingVolume.DrawBoundingVolume(Game.GraphicsDevice, cameras[player], new Color(1f, 0f, 0f));
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Rotates by the elapsed seconds in radians, i.e. one radian per second. At 60 frames
            // per second that is about 0.0167 rad per frame. Pre-multiplying applies the spin
            // before the existing transform, so the box turns about its own Y axis in local space.
            world = Matrix.CreateRotationY((float)gameTime.ElapsedGameTime.TotalSeconds) * world;
            boundingVolume.transform(world);
            base.Update(gameTime);
        }

        public Matrix worldMatrix
        {
            get { return world; }
            set
            {
                world = value;
                // Moving the sphere here keeps collision in step with a placed box before the next
                // Update.
                boundingVolume.transform(world);
            }
        }
        
        public Effects.Shader Effect_itembox
        {
            get { return effect; }
            set { effect = value; }
        }

        public Texture2D ShadowMap
        {
            get { return shadowMap; }
            set { shadowMap = value; }
        }
        public void DrawItemBox(GameTime gameTime)
        {
            // A global flag picks the pass: depth into the shadow map, or the normal render that
            // samples the latest shadow map from GameProperties.
            if (Helper.GameProperties.Instance.render_shadowmap)
            {
                effect.CurrentTechnique = effect.Techniques["RenderShadowMap"];
            }
            else
            {
                effect.CurrentTechnique = effect.Techniques["Render"];
                shadowMap = Helper.GameProperties.Instance.shadowMap;
            }

            Matrix[] transforms = new Matrix[model.Bones.Count];
            // Absolute bone transforms place each mesh in model space before the box's world
            // matrix is applied.
            model.CopyAbsoluteBoneTransformsTo(transforms);

            // Draw the model.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {

                    Matrix localWorld = transforms[mesh.ParentBone.Index] * world;

                    // The Shader is a shared service, so each value set below overwrites what
                    // another model set last and must be in place before mesh.Draw.
                    part.Effect = effect;
                    effect.worldViewProjection.SetValue(localWorld * cameras[player].ViewProjection);
                    effect.world.SetValue(localWorld);

                    // The same world matrix combined with the light's matrices, so the shader can
                    // find this point's position in the shadow map.
                    effect.lightViewProjection.SetValue(localWorld * cameras[player].LightViewProjection);

                    effect.texture.SetValue(texture);
                    // Without a shadow map the parameter keeps whatever value it last held.
                    if (shadowMap != null)
                        effect.shadowMap.SetValue(shadowMap);

                    effect.directionOfLight.SetValue(cameras[player].DirectLight);
                    effect.cameraPosition.SetValue(cameras[player].Position);
                    effect.specularPower.SetValue(specPower);
                }
                mesh.Draw();
            }
        }

        private void ActivateAlphaBlending()
        {
            GraphicsDevice.RenderState.AlphaBlendEnable = true;
            GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
        }
        private void DeactivateAlphaBlending()
        {
            GraphicsDevice.RenderState.AlphaBlendEnable = false;
            GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GraphicsDevice.RenderState.DestinationBlend = Blend.One;
        }
    }
}
