// Stand-in for XNA Framework 3.1: effects without shaders.
// An .fx file is read only for its declarations (parameters, techniques, passes); parameter values are stored
// so they can be read back, and Begin/End do nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>One effect parameter; keeps the last value set.</summary>
    public class EffectParameter
    {
        private object value;

        internal EffectParameter(string name, int elementCount)
        {
            Name = name;
            var elements = new List<EffectParameter>();
            for (int i = 0; i < elementCount; i++)
            {
                elements.Add(new EffectParameter("", 0));
            }
            Elements = new EffectParameterCollection(elements);
        }

        public string Name { get; }
        public EffectParameterCollection Elements { get; }

        internal EffectParameter Clone()
        {
            return new EffectParameter(Name, Elements.Count) { value = value };
        }

        public void SetValue(bool value) { this.value = value; }
        public void SetValue(int value) { this.value = value; }
        public void SetValue(float value) { this.value = value; }
        /// <summary>
        /// Only a float array stored here can be read back. GetValueSingleArray returns zeros for a
        /// value stored through any other overload, such as a single float. XNA instead reads back
        /// the parameter's current data, whichever overload set it.
        /// </summary>
        public void SetValue(float[] value) { this.value = value.Clone(); }
        public void SetValue(Vector2 value) { this.value = value; }
        public void SetValue(Vector2[] value) { this.value = value.Clone(); }
        public void SetValue(Vector3 value) { this.value = value; }
        public void SetValue(Matrix value) { this.value = value; }
        public void SetValue(Matrix[] value) { this.value = value.Clone(); }
        public void SetValue(Texture value) { this.value = value; }

        private T Get<T>() where T : struct => value is T v ? v : default(T);

        public float[] GetValueSingleArray(int count)
        {
            float[] result = new float[count];
            if (value is float[] stored)
            {
                Array.Copy(stored, result, Math.Min(count, stored.Length));
            }
            return result;
        }
    }

    /// <summary>The parameters of an effect (or the elements of an array parameter).</summary>
    public class EffectParameterCollection : IEnumerable<EffectParameter>
    {
        private readonly List<EffectParameter> items;

        internal EffectParameterCollection(List<EffectParameter> items)
        {
            this.items = items;
        }

        public int Count => items.Count;
        public EffectParameter this[int index] => items[index];
        public EffectParameter this[string name] => items.Find(p => p.Name == name);
        public IEnumerator<EffectParameter> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>One pass of a technique; Begin and End do nothing.</summary>
    public class EffectPass
    {
        internal EffectPass(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// XNA's EffectPass.Begin sends the pass's shaders and states to the device. Here neither
        /// Begin nor End touches the device.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    /// <summary>The passes of a technique.</summary>
    public class EffectPassCollection : IEnumerable<EffectPass>
    {
        private readonly List<EffectPass> items;

        internal EffectPassCollection(List<EffectPass> items)
        {
            this.items = items;
        }

        public int Count => items.Count;
        public EffectPass this[int index] => items[index];
        public EffectPass this[string name] => items.Find(p => p.Name == name);
        public IEnumerator<EffectPass> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A named technique made of passes.</summary>
    public class EffectTechnique
    {
        internal EffectTechnique(string name, List<string> passNames)
        {
            Name = name;
            Passes = new EffectPassCollection(passNames.ConvertAll(n => new EffectPass(n)));
        }

        public string Name { get; }
        public EffectPassCollection Passes { get; }

        internal EffectTechnique Clone()
        {
            var names = new List<string>();
            foreach (EffectPass pass in Passes)
            {
                names.Add(pass.Name);
            }
            return new EffectTechnique(Name, names);
        }
    }

    /// <summary>The techniques of an effect.</summary>
    public class EffectTechniqueCollection : IEnumerable<EffectTechnique>
    {
        private readonly List<EffectTechnique> items;

        internal EffectTechniqueCollection(List<EffectTechnique> items)
        {
            this.items = items;
        }

        public int Count => items.Count;
        public EffectTechnique this[int index] => items[index];
        public EffectTechnique this[string name] => items.Find(t => t.Name == name);
        public IEnumerator<EffectTechnique> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A pool for shared parameters (unused by the stand-in).</summary>
    public class EffectPool
    {
    }

    /// <summary>An effect: declared parameters and techniques, no shader code.</summary>
    public class Effect : IDisposable
    {
        internal Effect(GraphicsDevice graphicsDevice, List<EffectParameter> parameters, List<EffectTechnique> techniques)
        {
            GraphicsDevice = graphicsDevice;
            Parameters = new EffectParameterCollection(parameters);
            Techniques = new EffectTechniqueCollection(techniques);
            CurrentTechnique = techniques.Count > 0 ? techniques[0] : null;
        }

        protected Effect(GraphicsDevice graphicsDevice, Effect cloneSource)
            : this(graphicsDevice, CloneAll(cloneSource.Parameters, p => p.Clone()), CloneAll(cloneSource.Techniques, t => t.Clone()))
        {
        }

        private static List<T> CloneAll<T>(IEnumerable<T> source, Func<T, T> clone)
        {
            var list = new List<T>();
            foreach (T item in source)
            {
                list.Add(clone(item));
            }
            return list;
        }

        public GraphicsDevice GraphicsDevice { get; }
        public EffectParameterCollection Parameters { get; }
        public EffectTechniqueCollection Techniques { get; }
        public EffectTechnique CurrentTechnique { get; set; }

        /// <summary>
        /// XNA's Effect.Begin starts applying the current technique. Here Begin and End do nothing,
        /// and nothing checks that they are paired.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }

        /// <summary>
        /// Nothing is freed here and the effect stays usable, unlike XNA, which releases the
        /// effect's device resources.
        /// </summary>
        public void Dispose()
        {
        }

        private static readonly Regex ParameterDeclaration = new Regex(
            @"^(?:(?:uniform|extern|shared|const)\s+)*(\w+)\s+(\w+)\s*(?:\[\s*(\d+)\s*\])?\s*(?::\s*\w+\s*)?(?:<.*>\s*)?(?:=.*)?$",
            RegexOptions.Singleline);

        /// <summary>Reads the top-level declarations of an .fx file; everything else is skipped.</summary>
        internal static Effect FromFile(GraphicsDevice graphicsDevice, string path)
        {
            // XNA builds effects from compiled effect code. Here the .fx source is only scanned as
            // text, so a file with shader errors still loads.
            string src = Regex.Replace(File.ReadAllText(path), @"/\*.*?\*/|//[^\n]*|^[ \t]*#[^\n]*", " ",
                RegexOptions.Singleline | RegexOptions.Multiline);
            var parameters = new List<EffectParameter>();
            var techniques = new List<EffectTechnique>();
            int start = 0;
            for (int i = 0; i < src.Length; i++)
            {
                if (src[i] == ';')
                {
                    Match m = ParameterDeclaration.Match(src.Substring(start, i - start).Trim());
                    if (m.Success)
                    {
                        int count = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0;
                        parameters.Add(new EffectParameter(m.Groups[2].Value, count));
                    }
                    start = i + 1;
                }
                else if (src[i] == '{')
                {
                    int end = i;
                    for (int depth = 0; end < src.Length; end++)
                    {
                        depth += src[end] == '{' ? 1 : src[end] == '}' ? -1 : 0;
                        if (depth == 0)
                        {
                            break;
                        }
                    }
                    Match t = Regex.Match(src.Substring(start, i - start), @"^\s*technique\w*\s+(\w+)", RegexOptions.IgnoreCase);
                    if (t.Success)
                    {
                        var passes = new List<string>();
                        string body = src.Substring(i, Math.Min(end, src.Length - 1) - i);
                        foreach (Match p in Regex.Matches(body, @"\bpass\s+(\w+)\s*(?:<[^>]*>\s*)?\{", RegexOptions.IgnoreCase))
                        {
                            passes.Add(p.Groups[1].Value);
                        }
                        techniques.Add(new EffectTechnique(t.Groups[1].Value, passes));
                    }
                    i = end;
                    start = end + 1;
                }
            }
            return new Effect(graphicsDevice, parameters, techniques);
        }
    }

    /// <summary>The built-in basic effect: plain properties and one technique with one pass.</summary>
    public class BasicEffect : Effect
    {
        /// <summary>
        /// effectPool is ignored, whereas XNA shares parameters through it. Parameters stays empty,
        /// so the matrices and texture below are plain properties that no parameter lookup reaches,
        /// unlike XNA's BasicEffect.
        /// </summary>
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device, new List<EffectParameter>(),
                new List<EffectTechnique> { new EffectTechnique("BasicEffect", new List<string> { "P0" }) })
        {
        }

        public Matrix World { get; set; } = Matrix.Identity;
        public Matrix View { get; set; } = Matrix.Identity;
        public Matrix Projection { get; set; } = Matrix.Identity;
        public bool TextureEnabled { get; set; }
        public bool VertexColorEnabled { get; set; }
        public Texture2D Texture { get; set; }
    }
}
