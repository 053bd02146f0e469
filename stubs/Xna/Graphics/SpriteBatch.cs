// Stand-in for XNA Framework 3.1: sprite batches and fonts that draw nothing.
// DrawString prints "[x,y] text" to standard output whenever the text the batch draws at a place changes, so a run can be
// followed as text; fonts come from placeholder .spritefont files (only <Size> is read).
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

    /// <summary>A sprite batch that draws nothing but reports changed text on standard output.</summary>
    public class SpriteBatch : IDisposable
    {
        private readonly Dictionary<(int, int), string> lastText = new Dictionary<(int, int), string>();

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
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            var place = ((int)Math.Round(position.X, MidpointRounding.AwayFromZero), (int)Math.Round(position.Y, MidpointRounding.AwayFromZero));
            lock (lastText)
            {
                string previous;
                if (!lastText.TryGetValue(place, out previous) || previous != text)
                {
                    lastText[place] = text;
                    Console.WriteLine("[" + place.Item1 + "," + place.Item2 + "] " + text);
                }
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
