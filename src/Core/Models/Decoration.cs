/*
 * Draws one model with one texture through the shared scene shader. A global flag picks the pass:
 * the shadow-map technique, or the scene technique with the current shadow map. Each Draw sets the
 * per-camera parameters on every mesh part, then draws each mesh with blend and cull states chosen
 * by isBubble and AlphaBlend. The constructor needs the Camera[] service, and Initialize must
 * fetch the shader before the first Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienRacer1.Collision.Geometry;
using AlienRacer1.Helper;
using AlienRacer1.Core;

namespace AlienRacer1.Core.Models
{
    public class Decoration : SceneModel
    {
        private string name;
        private Matrix world;
        private Texture2D texture;
        private Model model;
        private Camera[] cameras;
        /// <summary>
        /// Null until Initialize runs, and Draw dereferences it.
        /// </summary>
        private Effects.Shader effect;
        private Matrix rotationMatrix;
        private Texture2D shadowMap;
        /// <summary>
        /// True only in the scene pass; alpha blending is applied only then, so shadow-map drawing
        /// is never blended.
        /// </summary>
        private bool drawingScene;

        /// <summary>
        /// Car sets this on its bubble. In the scene pass it switches the mesh to source-alpha
        /// blending with counter-clockwise faces culled.
        /// </summary>
        public Boolean isBubble;

        public string Name { get { return name; } }

        /// <summary>
        /// Defaults to blended; Car turns it off for the car body.
        /// </summary>
        private bool alphaBlend = true;
        public bool AlphaBlend
        {
            get { return alphaBlend; }
            set { alphaBlend = value; }
        }

        private float specPower = 1.0f;

        public Decoration(Game game, string _name, string texName)
            : base(game)
        {
            name = _name;
            world = Matrix.Identity;
            // The cameras are fetched here rather than in Initialize, so the Camera[] service must
            // exist before any Decoration is constructed.
            cameras = game.Services.GetService(typeof(Camera[])) as Camera[];
            model = game.Content.Load<Model>(name);
            texture = game.Content.Load<Texture2D>(texName);
            rotationMatrix = Matrix.Identity;
            culled[0] = false;
            culled[1] = false;
            culled[2] = false;
            culled[3] = false;
            collisionEnabled = false;

            // The box starts in model space and moves only when worldMatrix is set.
            boundingVolume = new AABoundingBox(model);
        }

        public override void Initialize()
        {
            effect = (base.Game.Services.GetService(typeof(Effects.Shader)) as Effects.Shader);
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (Helper.GameProperties.Instance.render_shadowmap)
            {
                effect.CurrentTechnique = effect.Techniques["RenderShadowMap"];
                drawingScene = false;
            }
            else
            {
                effect.CurrentTechnique = effect.Techniques["Render"];
                // The shadow map is captured only in the scene pass; a shadow pass keeps the last
                // one captured.
                shadowMap = Helper.GameProperties.Instance.shadowMap;
                drawingScene = true;
            }

            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            // Draw the model.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {

                    // The bone comes first, then rotation in model space, then world. Car places
                    // its body through worldMatrix and leaves rotation at identity.
                    Matrix localWorld = transforms[mesh.ParentBone.Index] * rotationMatrix * world;

                    // Every part of a mesh gets the same localWorld, so the values last set before
                    // mesh.Draw apply to all its parts.
                    part.Effect = effect;
                    effect.worldViewProjection.SetValue(localWorld * cameras[player].ViewProjection);
                    effect.world.SetValue(localWorld);

                    effect.lightViewProjection.SetValue(localWorld * cameras[player].LightViewProjection);

                    effect.texture.SetValue(texture);
                    if (shadowMap != null) effect.shadowMap.SetValue(shadowMap);

                    effect.directionOfLight.SetValue(cameras[player].DirectLight);
                    effect.cameraPosition.SetValue(cameras[player].Position);
                    effect.specularPower.SetValue(specPower);
                }
                if (!isBubble)
                {
                    if (alphaBlend && drawingScene)
                    {
                        ActivateAlphaBlending();
                        mesh.Draw();
                        DeactivateAlphaBlending();
                    }
                    else
                    {
                        mesh.Draw();
                        // The opaque path still resets the blend state, undoing anything left
                        // enabled by earlier drawing.
                        DeactivateAlphaBlending();
                    }

                }
                else if (isBubble)
                {
                    if (alphaBlend && drawingScene)
                    {
                        GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
                        GraphicsDevice.RenderState.AlphaBlendEnable = true;
                        GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                        GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                    }

                    mesh.Draw();

                    // Blending is switched off and clockwise culling restored after the bubble in
                    // both passes, whether or not the scene-pass states were set.
                    GraphicsDevice.RenderState.AlphaBlendEnable = false;
                    GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                    GraphicsDevice.RenderState.DestinationBlend = Blend.One;
                    GraphicsDevice.RenderState.CullMode = CullMode.CullClockwiseFace;
                }
                else
                {
                    mesh.Draw();
                }
            }

            if (drawBoundingVolume) {
                boundingVolume.DrawBoundingVolume(Game.GraphicsDevice, cameras[player], new Color(0f, 1f, 0f));
            }
        }

        private void ActivateAlphaBlending()
        {
            GraphicsDevice.RenderState.AlphaBlendEnable = true;
            // Source and destination are both scaled by the factor per channel and then added. For
            // a red source of 0.5 over a red destination of 0.5, the result is 0.35 + 0.35 = 0.7,
            // and the same colours give 0.4 in green.
            GraphicsDevice.RenderState.BlendFactor = new Color(new Vector3(0.7f, 0.4f, 0.4f));
            GraphicsDevice.RenderState.SourceBlend = Blend.BlendFactor;
            GraphicsDevice.RenderState.DestinationBlend = Blend.BlendFactor;
        }
        private void DeactivateAlphaBlending()
        {
            // Only AlphaBlendEnable matters here; the blend functions are reset but stay unused
            // while blending is off.
            GraphicsDevice.RenderState.AlphaBlendEnable = false;
            GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GraphicsDevice.RenderState.DestinationBlend = Blend.One;
        }

        public Matrix rotation
        {
            get { return rotationMatrix; }
            set { rotationMatrix = value; }
        }

        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        public Matrix worldMatrix
        {
            get { return world; }
            set
            {
                // Each set moves the bounding box to the new matrix, starting from its model-space
                // box.
                world = value;
                boundingVolume.transform(world);
            }
        }

        /// <summary>
        /// Replacing the shader here takes effect on the next Draw, because Draw assigns it to
        /// every mesh part.
        /// </summary>
        public Effects.Shader Effect_deco
        {
            get { return effect; }
            set { effect = value; }
        }

        public Texture2D ShadowMap
        {
            get { return shadowMap; }
            set { shadowMap = value; }
        }
    }
}
