// Stand-in for XNA Framework 3.1: the service container and the graphics device manager.
// The manager creates a GraphicsDevice that draws no pixels; no window is ever opened.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>Service through which content and components find the graphics device.</summary>
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }
}

namespace Microsoft.Xna.Framework
{
    /// <summary>Services of a game, keyed by type.</summary>
    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            if (services.ContainsKey(type))
            {
                throw new ArgumentException("A service of type " + type + " is already present.");
            }
            services[type] = provider;
        }

        public void RemoveService(Type type)
        {
            services.Remove(type);
        }

        public object GetService(Type type)
        {
            object provider;
            return services.TryGetValue(type, out provider) ? provider : null;
        }
    }

    /// <summary>Owns the game's graphics device; registers itself as IGraphicsDeviceService.</summary>
    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
            game.GraphicsManager = this;
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        internal void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}
