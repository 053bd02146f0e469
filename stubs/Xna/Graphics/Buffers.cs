// Stand-in for XNA Framework 3.1: vertex/index buffers and vertex declarations.
// Nothing goes to a GPU, so buffers, elements and declarations hold nothing.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>A vertex buffer; its data goes nowhere.</summary>
    public class VertexBuffer
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
        {
        }

        public void SetData<T>(T[] data) where T : struct
        {
        }
    }

    /// <summary>An index buffer; its data goes nowhere.</summary>
    public class IndexBuffer
    {
        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize)
        {
        }

        public void SetData<T>(T[] data) where T : struct
        {
        }
    }

    /// <summary>One element of a vertex format.</summary>
    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod,
            VertexElementUsage elementUsage, byte usageIndex)
        {
        }
    }

    /// <summary>A vertex format made of elements.</summary>
    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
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
