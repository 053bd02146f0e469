// Stand-in for XNA Framework 3.1: vertex/index buffers and vertex declarations.
// Nothing goes to a GPU: buffers keep a reference to the data set on them, declarations keep their elements.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>A vertex buffer that keeps the array set on it.</summary>
    public class VertexBuffer
    {
        internal readonly int SizeInBytes;
        internal Array Data;

        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
        {
            SizeInBytes = sizeInBytes;
        }

        public void SetData<T>(T[] data) where T : struct
        {
            Data = data;
        }
    }

    /// <summary>An index buffer that keeps the array set on it.</summary>
    public class IndexBuffer
    {
        internal readonly int SizeInBytes;
        internal readonly IndexElementSize ElementSize;
        internal Array Data;

        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize)
        {
            SizeInBytes = sizeInBytes;
            ElementSize = elementSize;
        }

        public void SetData<T>(T[] data) where T : struct
        {
            Data = data;
        }
    }

    /// <summary>One element of a vertex format.</summary>
    public struct VertexElement
    {
        internal readonly short Stream;
        internal readonly short Offset;
        internal readonly VertexElementFormat Format;
        internal readonly VertexElementMethod Method;
        internal readonly VertexElementUsage Usage;
        internal readonly byte UsageIndex;

        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod,
            VertexElementUsage elementUsage, byte usageIndex)
        {
            Stream = stream;
            Offset = offset;
            Format = elementFormat;
            Method = elementMethod;
            Usage = elementUsage;
            UsageIndex = usageIndex;
        }
    }

    /// <summary>A vertex format made of elements.</summary>
    public class VertexDeclaration
    {
        internal readonly VertexElement[] Elements;

        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
            Elements = elements;
        }
    }

    /// <summary>A vertex with a position and a colour.</summary>
    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public const int SizeInBytes = 16;

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0)
        };

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }
    }
}
