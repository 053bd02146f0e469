// Stand-in for XNA Framework 3.1: models read from placeholder Wavefront OBJ files.
// Only the vertex positions are read (for the bounding sphere); a model has one mesh, one part and one bone,
// and drawing does nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>A bone of a model.</summary>
    public class ModelBone
    {
        internal ModelBone(int index, string name, Matrix transform)
        {
            Index = index;
            Name = name;
            Transform = transform;
        }

        public int Index { get; }
        public string Name { get; }
        public Matrix Transform { get; set; }
        public ModelBone Parent { get; internal set; }
    }

    /// <summary>The bones of a model.</summary>
    public class ModelBoneCollection : IEnumerable<ModelBone>
    {
        private readonly List<ModelBone> items;

        internal ModelBoneCollection(List<ModelBone> items)
        {
            this.items = items;
        }

        public int Count => items.Count;
        public ModelBone this[int index] => items[index];
        public IEnumerator<ModelBone> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A part of a mesh, drawn with one effect.</summary>
    public class ModelMeshPart
    {
        internal ModelMeshPart(Effect effect)
        {
            Effect = effect;
        }

        public Effect Effect { get; set; }
    }

    /// <summary>The parts of a mesh.</summary>
    public class ModelMeshPartCollection : IEnumerable<ModelMeshPart>
    {
        private readonly List<ModelMeshPart> items;

        internal ModelMeshPartCollection(List<ModelMeshPart> items)
        {
            this.items = items;
        }

        public int Count => items.Count;
        public ModelMeshPart this[int index] => items[index];
        public IEnumerator<ModelMeshPart> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>The distinct effects of a mesh's parts, read live from the parts.</summary>
    public class ModelEffectCollection : IEnumerable<Effect>
    {
        private readonly ModelMeshPartCollection parts;

        internal ModelEffectCollection(ModelMeshPartCollection parts)
        {
            this.parts = parts;
        }

        private List<Effect> Current()
        {
            var effects = new List<Effect>();
            foreach (ModelMeshPart part in parts)
            {
                if (part.Effect != null && !effects.Contains(part.Effect))
                {
                    effects.Add(part.Effect);
                }
            }
            return effects;
        }

        public int Count => Current().Count;
        public Effect this[int index] => Current()[index];
        public IEnumerator<Effect> GetEnumerator() => Current().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A mesh of a model; Draw does nothing.</summary>
    public class ModelMesh
    {
        internal ModelMesh(string name, ModelBone parentBone, BoundingSphere boundingSphere, List<ModelMeshPart> parts)
        {
            Name = name;
            ParentBone = parentBone;
            BoundingSphere = boundingSphere;
            MeshParts = new ModelMeshPartCollection(parts);
            Effects = new ModelEffectCollection(MeshParts);
        }

        public string Name { get; }
        public ModelMeshPartCollection MeshParts { get; }
        public ModelEffectCollection Effects { get; }
        public ModelBone ParentBone { get; }
        public BoundingSphere BoundingSphere { get; }

        /// <summary>
        /// XNA's ModelMesh.Draw draws every part with its effect. Here nothing is drawn and no
        /// effect is applied.
        /// </summary>
        public void Draw()
        {
        }
    }

    /// <summary>The meshes of a model.</summary>
    public class ModelMeshCollection : IEnumerable<ModelMesh>
    {
        private readonly List<ModelMesh> items;

        internal ModelMeshCollection(List<ModelMesh> items)
        {
            this.items = items;
        }

        public int Count => items.Count;
        public ModelMesh this[int index] => items[index];
        public IEnumerator<ModelMesh> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A model: meshes and bones.</summary>
    public class Model
    {
        internal Model(List<ModelMesh> meshes, List<ModelBone> bones)
        {
            Meshes = new ModelMeshCollection(meshes);
            Bones = new ModelBoneCollection(bones);
            Root = bones[0];
        }

        public ModelMeshCollection Meshes { get; }
        public ModelBoneCollection Bones { get; }
        public ModelBone Root { get; }

        /// <summary>Each bone's transform combined with its parents' (parents come before children).</summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < Bones.Count; i++)
            {
                ModelBone bone = Bones[i];
                destinationBoneTransforms[i] = bone.Parent == null
                    ? bone.Transform
                    : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
            }
        }

        /// <summary>Reads the `v x y z` lines of an OBJ file; everything else is ignored.</summary>
        internal static Model FromFile(GraphicsDevice graphicsDevice, string path)
        {
            var points = new List<Vector3>();
            foreach (string line in File.ReadLines(path))
            {
                string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length >= 4 && f[0] == "v")
                {
                    points.Add(new Vector3(Parse(f[1]), Parse(f[2]), Parse(f[3])));
                }
            }
            var bone = new ModelBone(0, "Root", Matrix.Identity);
            BoundingSphere sphere = points.Count > 0 ? BoundingSphere.CreateFromPoints(points) : new BoundingSphere(Vector3.Zero, 0f);
            // Each part gets a new BasicEffect with no parameters. Looking up a parameter by name
            // through the model's effects therefore gives null here, unlike an XNA model whose
            // effects keep the parameters their content declared.
            var parts = new List<ModelMeshPart> { new ModelMeshPart(new BasicEffect(graphicsDevice, null)) };
            var mesh = new ModelMesh(Path.GetFileNameWithoutExtension(path), bone, sphere, parts);
            return new Model(new List<ModelMesh> { mesh }, new List<ModelBone> { bone });
        }

        private static float Parse(string s)
        {
            return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
