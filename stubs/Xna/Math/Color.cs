// Stand-in for XNA Framework 3.1: a 32-bit RGBA colour (Graphics namespace, as in 3.1),
// with the byte/float conversions done for real.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>A colour with byte R, G, B, A components.</summary>
    [Serializable]
    public struct Color
    {
        private byte r, g, b, a;

        public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = ToByte(r);
            this.g = ToByte(g);
            this.b = ToByte(b);
            this.a = ToByte(a);
        }

        public Color(Vector3 rgb) : this(rgb.X, rgb.Y, rgb.Z, 1f)
        {
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(MathHelper.Clamp(value, 0f, 1f) * 255f);
        }

        public byte R { get { return r; } set { r = value; } }
        public byte G { get { return g; } set { g = value; } }
        public byte B { get { return b; } set { b = value; } }
        public byte A { get { return a; } set { a = value; } }

        public static Color White { get { return new Color((byte)255, (byte)255, (byte)255, (byte)255); } }
        public static Color Black { get { return new Color((byte)0, (byte)0, (byte)0, (byte)255); } }
        public static Color Red { get { return new Color((byte)255, (byte)0, (byte)0, (byte)255); } }
        public static Color Yellow { get { return new Color((byte)255, (byte)255, (byte)0, (byte)255); } }

        public static bool operator ==(Color x, Color y)
        {
            return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        }

        public static bool operator !=(Color x, Color y)
        {
            return !(x == y);
        }

        public bool Equals(Color other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Color && this == (Color)obj;
        }

        public override int GetHashCode()
        {
            return r | (g << 8) | (b << 16) | (a << 24);
        }

        public override string ToString()
        {
            return "{R:" + r + " G:" + g + " B:" + b + " A:" + a + "}";
        }
    }
}
