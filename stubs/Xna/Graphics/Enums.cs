// Stand-in for XNA Framework 3.1: the graphics enumerations the game uses.
// Only the members the game needs, under XNA's names; the stand-in renderer only stores them.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>Pixel format of a surface.</summary>
    public enum SurfaceFormat { Color, Bgr32 }

    /// <summary>Format of a depth/stencil buffer.</summary>
    public enum DepthFormat { Depth24Stencil8, Depth24, Depth16 }

    /// <summary>Multisampling level.</summary>
    public enum MultiSampleType { None, TwoSamples, FourSamples }

    /// <summary>Buffers a Clear call affects.</summary>
    [Flags]
    public enum ClearOptions { Target = 1, DepthBuffer = 2, Stencil = 4 }

    /// <summary>Which triangle faces are culled.</summary>
    public enum CullMode { None, CullClockwiseFace, CullCounterClockwiseFace }

    /// <summary>How triangles are filled.</summary>
    public enum FillMode { Point, WireFrame, Solid }

    /// <summary>Blend factor.</summary>
    public enum Blend
    {
        Zero, One, SourceColor, InverseSourceColor, SourceAlpha, InverseSourceAlpha, DestinationAlpha,
        InverseDestinationAlpha, BlendFactor
    }

    /// <summary>Texture filtering mode.</summary>
    public enum TextureFilter { None, Point, Linear, Anisotropic }

    /// <summary>How vertex data forms primitives.</summary>
    public enum PrimitiveType { PointList, LineList, LineStrip, TriangleList, TriangleStrip }

    /// <summary>Buffer usage hint.</summary>
    public enum BufferUsage { None, WriteOnly }

    /// <summary>Size of one index.</summary>
    public enum IndexElementSize { SixteenBits, ThirtyTwoBits }

    /// <summary>Blending used by a sprite batch.</summary>
    public enum SpriteBlendMode { None, AlphaBlend, Additive }

    /// <summary>Sprite sort order.</summary>
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }

    /// <summary>Whether device state is saved around a batch or effect.</summary>
    public enum SaveStateMode { None, SaveState }

    /// <summary>Image file format for Texture.Save.</summary>
    public enum ImageFileFormat { Bmp, Jpg, Png, Tga, Dds }

    /// <summary>Data format of a vertex element.</summary>
    public enum VertexElementFormat { Single, Vector2, Vector3, Vector4, Color }

    /// <summary>Tessellation method of a vertex element.</summary>
    public enum VertexElementMethod { Default }

    /// <summary>Meaning of a vertex element.</summary>
    public enum VertexElementUsage { Position, Color, TextureCoordinate, Normal }
}
