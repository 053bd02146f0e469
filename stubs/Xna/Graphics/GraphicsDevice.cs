// Stand-in for XNA Framework 3.1: a graphics device that draws no pixels.
// It keeps every state the game sets (render state, samplers, targets, buffers) so it can be read back;
// clear and draw calls do nothing.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>The device: holds the state the game sets; draws nothing.</summary>
    public class GraphicsDevice : IDisposable
    {
        private readonly RenderTarget2D[] renderTargets = new RenderTarget2D[4];

        internal GraphicsDevice(int backBufferWidth, int backBufferHeight)
        {
            PresentationParameters = new PresentationParameters();
            PresentationParameters.BackBufferWidth = backBufferWidth;
            PresentationParameters.BackBufferHeight = backBufferHeight;
            Viewport = new Viewport { X = 0, Y = 0, Width = backBufferWidth, Height = backBufferHeight, MinDepth = 0f, MaxDepth = 1f };
            DepthStencilBuffer = new DepthStencilBuffer(this, backBufferWidth, backBufferHeight, DepthFormat.Depth24Stencil8, MultiSampleType.None, 0);
        }

        public RenderState RenderState { get; } = new RenderState();
        public SamplerStateCollection SamplerStates { get; } = new SamplerStateCollection();
        public Viewport Viewport { get; set; }
        public PresentationParameters PresentationParameters { get; }
        public GraphicsDeviceCapabilities GraphicsDeviceCapabilities { get; } = new GraphicsDeviceCapabilities();
        public DepthStencilBuffer DepthStencilBuffer { get; set; }
        public TextureCollection Textures { get; } = new TextureCollection();
        public VertexStreamCollection Vertices { get; } = new VertexStreamCollection();
        public IndexBuffer Indices { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        public void SetRenderTarget(int index, RenderTarget2D target)
        {
            renderTargets[index] = target;
        }

        public RenderTarget GetRenderTarget(int index)
        {
            return renderTargets[index];
        }

        /// <summary>
        /// No pixels change here, whereas XNA fills the current render target (and, through
        /// ClearOptions, the depth and stencil buffers).
        /// </summary>
        public void Clear(Color color)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        /// <summary>
        /// The draw calls draw nothing and check no argument or device state. XNA draws and throws,
        /// for instance, when no vertex declaration is set.
        /// </summary>
        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, int[] indexData, int indexOffset, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount)
        {
        }

        /// <summary>
        /// Nothing is copied, so resolveTarget keeps whatever it held, unlike XNA, which copies the
        /// back buffer into it.
        /// </summary>
        public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Fixed-function render state, kept as plain values.</summary>
    public class RenderState
    {
        internal RenderState()
        {
        }

        public bool DepthBufferEnable { get; set; } = true;
        public bool DepthBufferWriteEnable { get; set; } = true;
        public CullMode CullMode { get; set; } = CullMode.CullCounterClockwiseFace;
        public FillMode FillMode { get; set; } = FillMode.Solid;
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; } = Blend.One;
        public Blend DestinationBlend { get; set; } = Blend.Zero;
        public Color BlendFactor { get; set; } = Color.White;
    }

    /// <summary>Filtering state of one sampler.</summary>
    public class SamplerState
    {
        internal SamplerState()
        {
        }

        public TextureFilter MipFilter { get; set; } = TextureFilter.None;
        public TextureFilter MinFilter { get; set; } = TextureFilter.Linear;
        public TextureFilter MagFilter { get; set; } = TextureFilter.Linear;
    }

    /// <summary>The device's 16 sampler states.</summary>
    public class SamplerStateCollection
    {
        private readonly SamplerState[] states = new SamplerState[16];

        internal SamplerStateCollection()
        {
            for (int i = 0; i < states.Length; i++)
            {
                states[i] = new SamplerState();
            }
        }

        public SamplerState this[int index] => states[index];
    }

    /// <summary>The textures bound to the device's samplers.</summary>
    public class TextureCollection
    {
        private readonly Texture[] textures = new Texture[16];

        internal TextureCollection()
        {
        }

        public Texture this[int index]
        {
            get => textures[index];
            set => textures[index] = value;
        }
    }

    /// <summary>One vertex stream: keeps the buffer, offset and stride set on it.</summary>
    public class VertexStream
    {
        internal VertexBuffer Buffer;
        internal int OffsetInBytes;
        internal int VertexStride;

        internal VertexStream()
        {
        }

        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride)
        {
            Buffer = vertexBuffer;
            OffsetInBytes = offsetInBytes;
            VertexStride = vertexStride;
        }
    }

    /// <summary>The device's 16 vertex streams.</summary>
    public class VertexStreamCollection
    {
        private readonly VertexStream[] streams = new VertexStream[16];

        internal VertexStreamCollection()
        {
            for (int i = 0; i < streams.Length; i++)
            {
                streams[i] = new VertexStream();
            }
        }

        public VertexStream this[int index] => streams[index];
    }

    /// <summary>Back buffer settings.</summary>
    public class PresentationParameters
    {
        internal PresentationParameters()
        {
        }

        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public SurfaceFormat BackBufferFormat { get; set; } = SurfaceFormat.Color;
        public MultiSampleType MultiSampleType { get; set; } = MultiSampleType.None;
        public int MultiSampleQuality { get; set; }
    }

    /// <summary>What the (imaginary) hardware supports; the stand-in answers fixed values.</summary>
    public class GraphicsDeviceCapabilities
    {
        internal GraphicsDeviceCapabilities()
        {
        }

        /// <summary>
        /// These answers are fixed and do not depend on any hardware, whereas XNA reports what the
        /// adapter supports.
        /// </summary>
        public FilterCaps TextureFilterCapabilities => new FilterCaps();

        /// <summary>Texture filtering support.</summary>
        public struct FilterCaps
        {
            public bool SupportsMipMapLinear => true;
            public bool SupportsMinifyAnisotropic => true;
            public bool SupportsMinifyLinear => true;
            public bool SupportsMagnifyAnisotropic => false;
            public bool SupportsMagnifyLinear => true;
        }
    }

    /// <summary>A depth/stencil buffer: only its description is kept.</summary>
    public class DepthStencilBuffer : IDisposable
    {
        /// <summary>
        /// Nothing is allocated, and graphicsDevice and multiSampleQuality are ignored, unlike XNA,
        /// which creates the buffer on the device.
        /// </summary>
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
        {
            Width = width;
            Height = height;
            Format = format;
            MultiSampleType = multiSampleType;
        }

        public int Width { get; }
        public int Height { get; }
        public DepthFormat Format { get; }
        public MultiSampleType MultiSampleType { get; }

        public void Dispose()
        {
        }
    }
}
