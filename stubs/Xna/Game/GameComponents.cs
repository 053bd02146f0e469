// Stand-in for XNA Framework 3.1: game components and their collection, behaving as in XNA 3.1
// (a component added to a running game is initialised at once by the game).
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    /// <summary>The components of a game.</summary>
    public sealed class GameComponentCollection : IEnumerable<IGameComponent>
    {
        private readonly List<IGameComponent> items = new List<IGameComponent>();

        // Set by the owning Game: called after a component is added / removed.
        internal Action<IGameComponent> Added;
        internal Action<IGameComponent> Removed;

        public int Count
        {
            get { return items.Count; }
        }

        public IGameComponent this[int index]
        {
            get { return items[index]; }
        }

        public void Add(IGameComponent item)
        {
            items.Add(item);
            if (Added != null)
            {
                Added(item);
            }
        }

        public bool Remove(IGameComponent item)
        {
            bool removed = items.Remove(item);
            if (removed && Removed != null)
            {
                Removed(item);
            }
            return removed;
        }

        public IEnumerator<IGameComponent> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A component updated by the game every tick.</summary>
    public class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        public GameComponent(Game game)
        {
            Game = game;
            Enabled = true;
        }

        public Game Game { get; private set; }
        public bool Enabled { get; set; }
        public int UpdateOrder { get; set; }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            if (Game != null)
            {
                Game.Components.Remove(this);
            }
        }
    }

    /// <summary>A component that also loads content and draws every tick.</summary>
    public class DrawableGameComponent : GameComponent, IDrawable
    {
        private bool contentLoaded;

        public DrawableGameComponent(Game game)
            : base(game)
        {
            Visible = true;
        }

        public bool Visible { get; set; }
        public int DrawOrder { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        public override void Initialize()
        {
            base.Initialize();
            if (Game.GraphicsDevice != null && !contentLoaded)
            {
                contentLoaded = true;
                LoadContent();
            }
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }
    }
}
