using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlienRacer1.Helper
{
    /// <summary>
    /// This class will compute the current fps.
    /// </summary>
    public class FpsCounter
    {
        /// <summary>
        /// The number of frames counted during the last second.
        /// </summary>
        float counted = 0;
        /// <summary>
        /// The current number of frames per second.
        /// </summary>
        float current = 1;
        /// <summary>
        /// The time elapsed since the last frame update.
        /// </summary>
        float elapsed = 0;
        /// <summary>
        /// The average framerate over the last second.
        /// </summary>
        float average = 1;
        /// <summary>
        /// Whether or not to draw FPS.
        /// </summary>
        public bool drawFps = true;

        /// <summary>
        /// Creates a new FpsCounter.
        /// </summary>
        public FpsCounter(Game game)
        {
        }

        /// <summary>
        /// Updates fps calculations.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Instantaneous rate from this frame alone. A zero elapsed time gives infinity.
            current = 1 / (float)gameTime.ElapsedGameTime.TotalSeconds;
            elapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
            counted++;
            // average is the frame count over a window of at least one second. The time past one
            // second is dropped, not carried into the next window. At 16.7 ms per frame, about 60
            // frames fit in one window.
            if (elapsed >= 1)
            {
                average = counted;
                counted = 0;
                elapsed = 0;
            }
        }

        /// <summary>
        /// The current number of frames per second.
        /// </summary>
        public float FramesPerSecond
        {
            get
            {
                return current;
            }
        }

        /// <summary>
        /// The average fps during the last second.
        /// </summary>
        public float AverageFramesPerSecond
        {
            get
            {
                return average;
            }
        }
    }
}
