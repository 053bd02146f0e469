// Stand-in for XNA Framework 3.1: game time, player index and the component interfaces.
// Plain data holders; the stand-in's Game advances time by a fixed step per tick.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>Identifies one of the four players / game pads.</summary>
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    /// <summary>Snapshot of game and real time for one tick.</summary>
    public class GameTime
    {
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalRealTime = totalRealTime;
            ElapsedRealTime = elapsedRealTime;
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedRealTime { get; private set; }
        public TimeSpan TotalRealTime { get; private set; }
    }

    /// <summary>A component the game initialises.</summary>
    public interface IGameComponent
    {
        void Initialize();
    }

    /// <summary>A component the game updates every tick.</summary>
    public interface IUpdateable
    {
        bool Enabled { get; }
        int UpdateOrder { get; }
        void Update(GameTime gameTime);
    }

    /// <summary>A component the game draws every tick.</summary>
    public interface IDrawable
    {
        bool Visible { get; }
        int DrawOrder { get; }
        void Draw(GameTime gameTime);
    }
}
