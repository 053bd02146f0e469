// Stand-in for XNA Framework 3.1: a content manager that loads plain source files instead of compiled .xnb.
// The asset type picks the extension (.png/.jpg, .obj, .fx, .spritefont, .wav); each file is loaded once.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>Loads and caches game assets from files under RootDirectory.</summary>
    public class ContentManager : IDisposable
    {
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        /// <summary>
        /// XNA's ContentManager throws ArgumentNullException for a null service provider; this stub
        /// accepts it, and Device then gives null.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
        }

        public IServiceProvider ServiceProvider { get; }
        public string RootDirectory { get; set; } = "";

        public T Load<T>(string assetName)
        {
            Type type = typeof(T);
            string extension = type == typeof(Texture2D) ? ".png"
                : type == typeof(Model) ? ".obj"
                : type == typeof(Effect) ? ".fx"
                : type == typeof(SpriteFont) ? ".spritefont"
                : type == typeof(SoundEffect) ? ".wav"
                : null;
            if (extension == null)
            {
                throw new ContentLoadException("Unsupported asset type " + type.FullName + " for " + assetName);
            }
            string basePath = Path.GetFullPath(Path.Combine(StorageContainer.TitleLocation,
                (RootDirectory ?? "").Replace('\\', '/'), assetName.Replace('\\', '/')));
            string key = basePath + extension;
            object asset;
            if (loaded.TryGetValue(key, out asset))
            {
                return (T)asset;
            }
            string file = key;
            if (type == typeof(Texture2D) && !File.Exists(file))
            {
                file = basePath + ".jpg";
            }
            if (!File.Exists(file))
            {
                throw new ContentLoadException("File not found: " + file);
            }
            if (type == typeof(Texture2D))
            {
                asset = Texture2D.FromFile(Device(), file);
                ((Texture2D)asset).AssetName = assetName;
            }
            else if (type == typeof(Model))
            {
                asset = Model.FromFile(Device(), file);
            }
            else if (type == typeof(Effect))
            {
                asset = Effect.FromFile(Device(), file);
            }
            else if (type == typeof(SpriteFont))
            {
                asset = SpriteFont.FromFile(file);
            }
            else
            {
                asset = new SoundEffect();
            }
            loaded[key] = asset;
            return (T)asset;
        }

        private GraphicsDevice Device()
        {
            var service = ServiceProvider?.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
            return service?.GraphicsDevice;
        }

        /// <summary>
        /// Unlike XNA, which also disposes every asset it loaded, this stub only forgets them, so
        /// the next Load reads the file again.
        /// </summary>
        public void Unload()
        {
            loaded.Clear();
        }

        public void Dispose()
        {
            Unload();
        }
    }

    /// <summary>Thrown when an asset cannot be loaded.</summary>
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }
    }
}
