// Stand-in for XNA Framework 3.1: sprite batches and fonts that draw nothing.
// DrawString prints "[x,y] text", and Draw "[x,y] asset name" for a texture loaded by the content manager, to standard
// output whenever what the batch draws at a place changes or reappears after a frame without it, so a run can be followed
// as text; fonts come from placeholder .spritefont files (only <Size> is read).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>A font: only its size is known, used to approximate text extents.</summary>
    public class SpriteFont
    {
        private readonly float size;

        private SpriteFont(float size)
        {
            this.size = size;
            LineSpacing = (int)Math.Round(size);
        }

        public int LineSpacing { get; }

        internal static SpriteFont FromFile(string path)
        {
            Match m = Regex.Match(File.ReadAllText(path), @"<Size>\s*([^<\s]+)\s*</Size>", RegexOptions.IgnoreCase);
            float size;
            if (!m.Success || !float.TryParse(m.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out size))
            {
                size = 14f;
            }
            return new SpriteFont(size);
        }
    }

    /// <summary>A sprite batch that draws nothing but reports changed text and pictures on standard output.</summary>
    public class SpriteBatch : IDisposable
    {
        /// <summary>The frames ended so far; Game.Tick counts them.</summary>
        internal static int frames;

        private readonly Dictionary<(int, int, bool), (string Shown, int Frame)> lastShown = new Dictionary<(int, int, bool), (string Shown, int Frame)>();

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
        }

        public GraphicsDevice GraphicsDevice { get; }

        public void Begin()
        {
        }

        public void Begin(SpriteBlendMode blendMode)
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Show(texture.AssetName, destinationRectangle.X, destinationRectangle.Y, true);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            Show(texture.AssetName, destinationRectangle.X, destinationRectangle.Y, true);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Show(texture.AssetName, position.X, position.Y, true);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            Show(text, position.X, position.Y, false);
        }

        // Prints what is shown at a place unless the same was shown there in this frame or the one before.
        private void Show(string shown, float x, float y, bool picture)
        {
            if (shown == null)
            {
                return;
            }
            var place = ((int)Math.Round(x, MidpointRounding.AwayFromZero), (int)Math.Round(y, MidpointRounding.AwayFromZero), picture);
            lock (lastShown)
            {
                (string Shown, int Frame) previous;
                if (!lastShown.TryGetValue(place, out previous) || previous.Shown != shown || previous.Frame < frames - 1)
                {
                    Console.WriteLine("[" + place.Item1 + "," + place.Item2 + "] " + shown);
                }
                lastShown[place] = (shown, frames);
            }
        }

        public void End()
        {
        }

        public void Dispose()
        {
        }
    }
}
