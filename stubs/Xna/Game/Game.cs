// Stand-in for XNA Framework 3.1: the game loop. Tick runs one fixed step (update then draw) at once;
// Run paces ticks in real time, with input read from standard input, until Exit is called.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    /// <summary>Base class of a game: owns services, components, content and the loop.</summary>
    public class Game : IDisposable
    {
        private readonly HashSet<object> initialized = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private bool initializing;
        private bool started;
        private bool exiting;
        private bool disposed;
        private TimeSpan totalGameTime;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection();
            Components.Added = OnComponentAdded;
            Components.Removed = c => initialized.Remove(c);
            Content = new ContentManager(Services);
            IsFixedTimeStep = true;
            TargetElapsedTime = TimeSpan.FromTicks(166667);
        }

        internal GraphicsDeviceManager GraphicsManager { get; set; }

        public GameServiceContainer Services { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; private set; }
        public bool IsFixedTimeStep { get; set; }
        public TimeSpan TargetElapsedTime { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return GraphicsManager == null ? null : GraphicsManager.GraphicsDevice; }
        }

        protected virtual void Initialize()
        {
            for (int i = 0; i < Components.Count; i++)
            {
                InitializeOnce(Components[i]);
            }
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (IUpdateable u in Components.OfType<IUpdateable>().OrderBy(c => c.UpdateOrder).ToList())
            {
                if (u.Enabled)
                {
                    u.Update(gameTime);
                }
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (IDrawable d in Components.OfType<IDrawable>().OrderBy(c => c.DrawOrder).ToList())
            {
                if (d.Visible)
                {
                    d.Draw(gameTime);
                }
            }
        }

        /// <summary>Runs one fixed step: on the first call creates the device and initialises the game.</summary>
        public void Tick()
        {
            if (!started)
            {
                if (GraphicsManager == null)
                {
                    throw new InvalidOperationException("No GraphicsDeviceManager was created for this game.");
                }
                GraphicsManager.CreateDevice();
                started = true;
                initializing = true;
                Initialize();
            }
            // Unlike XNA, real and game time are the same here, and IsFixedTimeStep is never read:
            // each tick adds exactly TargetElapsedTime to both.
            totalGameTime += TargetElapsedTime;
            GameTime time = new GameTime(totalGameTime, TargetElapsedTime, totalGameTime, TargetElapsedTime);
            Update(time);
            Draw(time);
            SpriteBatch.frames++;
        }

        /// <summary>Starts the standard-input reader and ticks in real time until Exit is called.</summary>
        public void Run()
        {
            StandardInput.Start();
            Stopwatch clock = Stopwatch.StartNew();
            while (!exiting)
            {
                TimeSpan tickStart = clock.Elapsed;
                Tick();
                if (exiting)
                {
                    break;
                }
                TimeSpan wait;
                while ((wait = tickStart + TargetElapsedTime - clock.Elapsed) > TimeSpan.Zero)
                {
                    Thread.Sleep((int)Math.Ceiling(wait.TotalMilliseconds));
                }
            }
            if (started)
            {
                UnloadContent();
            }
        }

        public void Exit()
        {
            exiting = true;
        }

        /// <summary>
        /// XNA's Game.Dispose also disposes the game's disposable components; this stub only
        /// unloads the content.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                Content.Unload();
            }
        }

        private void OnComponentAdded(IGameComponent component)
        {
            if (initializing)
            {
                InitializeOnce(component);
            }
        }

        private void InitializeOnce(IGameComponent component)
        {
            if (initialized.Add(component))
            {
                component.Initialize();
            }
        }
    }
}
