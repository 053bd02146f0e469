// Stand-in for XNA Framework 3.1: textures and render targets held in memory.
// Images load for real (StbImageSharp); render targets stay blank; Save writes a blank image file.
using System;
using System.IO;
using StbImageSharp;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>Base class of all textures.</summary>
    public abstract class Texture : IDisposable
    {
        internal readonly int width;
        internal readonly int height;

        internal Texture(GraphicsDevice graphicsDevice, int width, int height)
        {
            GraphicsDevice = graphicsDevice;
            this.width = width;
            this.height = height;
        }

        public GraphicsDevice GraphicsDevice { get; }

        /// <summary>Writes a blank (opaque black) image of the texture's size.</summary>
        public void Save(string filename, ImageFileFormat format)
        {
            if (format == ImageFileFormat.Dds)
            {
                throw new NotSupportedException("The stand-in cannot write DDS files.");
            }
            byte[] data = new byte[width * height * 4];
            for (int i = 3; i < data.Length; i += 4)
            {
                data[i] = 255;
            }
            var writer = new StbImageWriteSharp.ImageWriter();
            var rgba = StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha;
            using (FileStream stream = File.Create(filename))
            {
                switch (format)
                {
                    case ImageFileFormat.Jpg: writer.WriteJpg(data, width, height, rgba, stream, 90); break;
                    case ImageFileFormat.Png: writer.WritePng(data, width, height, rgba, stream); break;
                    case ImageFileFormat.Bmp: writer.WriteBmp(data, width, height, rgba, stream); break;
                    default: writer.WriteTga(data, width, height, rgba, stream); break;
                }
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A 2D texture; its pixels are kept as Color[] (row 0 at the top).</summary>
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
            : base(graphicsDevice, width, height)
        {
        }

        public int Width => width;
        public int Height => height;

        /// <summary>The name the texture was loaded by through the content manager, else null.</summary>
        internal string AssetName { get; set; }

        // Blank textures allocate their pixels only when first read or written.
        private Color[] Pixels => pixels ?? (pixels = new Color[width * height]);

        public void GetData<T>(T[] data) where T : struct
        {
            Color[] target = ColorArray(data);
            Array.Copy(Pixels, target, Math.Min(target.Length, width * height));
        }

        public void SetData<T>(T[] data) where T : struct
        {
            Color[] source = ColorArray(data);
            Array.Copy(source, Pixels, Math.Min(source.Length, width * height));
        }

        private static Color[] ColorArray<T>(T[] data)
        {
            Color[] colors = (object)data as Color[];
            if (colors == null)
            {
                throw new NotSupportedException("The stand-in Texture2D only handles Color data.");
            }
            return colors;
        }

        internal static Texture2D FromFile(GraphicsDevice graphicsDevice, string path)
        {
            ImageResult image;
            using (FileStream stream = File.OpenRead(path))
            {
                image = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
            }
            var texture = new Texture2D(graphicsDevice, image.Width, image.Height);
            byte[] d = image.Data;
            Color[] px = new Color[image.Width * image.Height];
            for (int i = 0; i < px.Length; i++)
            {
                px[i] = new Color(d[i * 4], d[i * 4 + 1], d[i * 4 + 2], d[i * 4 + 3]);
            }
            texture.pixels = px;
            return texture;
        }
    }

    /// <summary>A texture the back buffer is copied into (it stays blank here).</summary>
    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height)
        {
        }
    }

    /// <summary>Base class of render targets.</summary>
    public abstract class RenderTarget
    {
        internal RenderTarget(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
    }

    /// <summary>A 2D render target; nothing is ever rendered into it.</summary>
    public class RenderTarget2D : RenderTarget
    {
        private readonly GraphicsDevice device;
        private Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format,
            MultiSampleType multiSampleType, int multiSampleQuality)
            : base(width, height)
        {
            device = graphicsDevice;
        }

        /// <summary>A blank texture of the target's size (no pixel data until read).</summary>
        public Texture2D GetTexture()
        {
            return texture ?? (texture = new Texture2D(device, Width, Height));
        }
    }
}
