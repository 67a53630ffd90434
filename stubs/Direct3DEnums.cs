// Stand-in for Managed DirectX 9 (Microsoft.DirectX.Direct3D): the enumerations and plain structures the engine names.
using System;
using System.Drawing;

namespace Microsoft.DirectX.Direct3D
{
    public enum Format { Unknown = 0, A8R8G8B8 = 21, X8R8G8B8 = 22, A8B8G8R8 = 32 }
    public enum Pool { Default, Managed, SystemMemory }
    public enum Usage { None = 0 }
    public enum Filter { None = 1, Point = 2, Linear = 3, Box = 5 }
    [Flags] public enum LockFlags { None = 0, Discard = 0x2000 }
    public enum ImageFileFormat { Bmp = 0, Jpg = 1, Tga = 2, Png = 3 }
    [Flags] public enum ClearFlags { Target = 1, ZBuffer = 2, Stencil = 4 }
    public enum Blend { Zero = 1, One, SourceColor, InvSourceColor, SourceAlpha, InvSourceAlpha, DestinationAlpha, InvDestinationAlpha, DestinationColor, InvDestinationColor, SourceAlphaSat }
    public enum Cull { None = 1, Clockwise, CounterClockwise }
    public enum ShadeMode { Flat = 1, Gouraud, Phong }
    public enum TextureFilter { None = 0, Point = 1, Linear = 2, Anisotropic = 3 }
    [Flags] public enum SpriteFlags { None = 0, AlphaBlend = 16 }
    public enum FogMode { None = 0, Exp, Exp2, Linear }
    public enum LightType { Point = 1, Spot, Directional }
    public enum RenderStates { TextureFactor = 60 }
    public enum TextureStageStates { ColorOperation = 1, ColorArgument1, ColorArgument2, AlphaOperation, AlphaArgument1, AlphaArgument2 }
    public enum TextureArgument { Diffuse = 0, Current = 1, TextureColor = 2, TFactor = 3 }
    public enum TextureOperation { Disable = 1, SelectArg1, SelectArg2, Modulate }
    public enum PrimitiveType { PointList = 1, LineList, LineStrip, TriangleList, TriangleStrip, TriangleFan }
    [Flags] public enum VertexFormats { None = 0, Position = 2, Diffuse = 0x40, Texture1 = 0x100 }
    [Flags] public enum MeshFlags { Managed = 0x220, OptimizeVertexCache = 0x04000000 }
    public enum BackBufferType { Mono = 0 }
    public enum DepthFormat { D16 = 80, D24X8 = 77, D32 = 71 }
    public enum SwapEffect { Discard = 1, Flip, Copy }
    public enum PresentInterval { Default = 0, Immediate = unchecked((int)0x80000000) }
    public enum MultiSampleType { None = 0, TwoSamples = 2 }
    public enum DeviceType { Hardware = 1, Reference, Software }
    [Flags] public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40 }
    public enum ResultCode { Success = 0, DeviceLost = -2005530520, DeviceNotReset = -2005530519 }
    public enum ShaderFlags { None = 0 }

    public class DeviceLostException : Exception { }

    public struct Material
    {
        public Color Diffuse, Ambient, Specular, Emissive;
    }

    public struct Viewport
    {
        public int X, Y, Width, Height;
        public float MinZ, MaxZ;
    }

    public struct SurfaceDescription
    {
        public int Width, Height;
        public Format Format;
    }

    public struct ImageInformation
    {
        public int Width, Height;
        public Format Format;
    }

    public struct DisplayMode
    {
        public int Width, Height;
        public Format Format;
    }

    public struct AttributeRange
    {
        public int AttributeId, FaceStart, FaceCount;
    }

    public class PresentParameters
    {
        public bool Windowed, EnableAutoDepthStencil, ForceNoMultiThreadedFlag;
        public int BackBufferCount, BackBufferWidth, BackBufferHeight;
        public Format BackBufferFormat;
        public SwapEffect SwapEffect;
        public DepthFormat AutoDepthStencilFormat;
        public PresentInterval PresentationInterval;
        public MultiSampleType MultiSample;
    }

    public class Light
    {
        public LightType Type;
        public Color Diffuse, Ambient, Specular;
        public Vector3 Position, Direction;
        public float Range, Falloff, Attenuation0, Attenuation1, Attenuation2, InnerConeAngle, OuterConeAngle;
        /// <summary>
        /// Enabled is a plain field here that no device reads, unlike Managed DirectX, where
        /// setting Enabled on a device's light switches that light on or off at once.
        /// </summary>
        public bool Enabled;

        public void FromLight(Light l)
        {
            Type = l.Type; Diffuse = l.Diffuse; Ambient = l.Ambient; Specular = l.Specular; Position = l.Position;
            Direction = l.Direction; Range = l.Range; Falloff = l.Falloff; Attenuation0 = l.Attenuation0;
            Attenuation1 = l.Attenuation1; Attenuation2 = l.Attenuation2; InnerConeAngle = l.InnerConeAngle; OuterConeAngle = l.OuterConeAngle;
        }
    }

    public class CustomVertex
    {
        public struct PositionColoredTextured
        {
            public float X, Y, Z;
            public int Color;
            public float Tu, Tv;
            public const VertexFormats Format = VertexFormats.Position | VertexFormats.Diffuse | VertexFormats.Texture1;

            public PositionColoredTextured(float x, float y, float z, int c, float u, float v)
            {
                X = x; Y = y; Z = z; Color = c; Tu = u; Tv = v;
            }
        }
    }

    public class EffectHandle
    {
        public readonly string Name;
        private EffectHandle(string name) { Name = name; }
        public static EffectHandle FromString(string name) { return new EffectHandle(name); }
    }
}
