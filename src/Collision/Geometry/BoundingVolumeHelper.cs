using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienRacer1.Core;

namespace AlienRacer1.Collision.Geometry
{
    /// <summary>
    /// What the bounding volumes share: the sphere around a model, and drawing a box's edges.
    /// </summary>
    public static class BoundingVolumeHelper
    {
        /// <summary>
        /// The sphere around all of a model's meshes, each placed by its bone, in model space.
        /// </summary>
        public static BoundingSphere GetModelSphere(Model model)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            BoundingSphere sphere = new BoundingSphere();
            bool first = true;
            foreach (ModelMesh mesh in model.Meshes)
            {
                BoundingSphere meshSphere = mesh.BoundingSphere.Transform(transforms[mesh.ParentBone.Index]);
                sphere = first ? meshSphere : BoundingSphere.CreateMerged(sphere, meshSphere);
                first = false;
            }
            return sphere;
        }

        /// <summary>
        /// Draws the twelve edges of the box as lines seen through the camera.
        /// </summary>
        public static void DrawBoundingVolume(GraphicsDevice device, Camera camera, BoundingBox box, Color color)
        {
            // Corner i takes Max on X, Y and Z where bits 1, 2 and 4 of i are set; an edge joins two corners that
            // differ in one bit.
            VertexPositionColor[] lines = new VertexPositionColor[24];
            int count = 0;
            for (int i = 0; i < 8; i++)
            {
                for (int bit = 1; bit < 8; bit <<= 1)
                {
                    if ((i & bit) == 0)
                    {
                        lines[count++] = new VertexPositionColor(Corner(box, i), color);
                        lines[count++] = new VertexPositionColor(Corner(box, i | bit), color);
                    }
                }
            }

            BasicEffect effect = new BasicEffect(device, null);
            effect.VertexColorEnabled = true;
            effect.World = Matrix.Identity;
            effect.View = camera.View;
            effect.Projection = camera.Projection;
            device.VertexDeclaration = new VertexDeclaration(device, VertexPositionColor.VertexElements);
            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                device.DrawUserPrimitives(PrimitiveType.LineList, lines, 0, 12);
                pass.End();
            }
            effect.End();
        }

        private static Vector3 Corner(BoundingBox box, int i)
        {
            return new Vector3((i & 1) != 0 ? box.Max.X : box.Min.X,
                (i & 2) != 0 ? box.Max.Y : box.Min.Y,
                (i & 4) != 0 ? box.Max.Z : box.Min.Z);
        }
    }
}
