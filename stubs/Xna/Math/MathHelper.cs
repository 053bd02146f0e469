// Stand-in for XNA Framework 3.1: MathHelper constants and scalar helpers,
// computed for real as XNA defines them.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>Common float constants and scalar helpers.</summary>
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float TwoPi = (float)(Math.PI * 2.0);
        public const float PiOver4 = (float)(Math.PI / 4.0);

        public static float ToRadians(float degrees)
        {
            return (float)(degrees * (Math.PI / 180.0));
        }

        public static float Min(float value1, float value2)
        {
            return value1 < value2 ? value1 : value2;
        }

        public static float Max(float value1, float value2)
        {
            return value1 > value2 ? value1 : value2;
        }

        public static float Clamp(float value, float min, float max)
        {
            value = value > max ? max : value;
            return value < min ? min : value;
        }

    }
}
