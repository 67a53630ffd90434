// Stand-in for Managed DirectX 9 (Microsoft.DirectX.Direct3D): the video device, adapters and render states.
// A renderer and a device cannot be had here, so this is a plain stand-in: it keeps a 2D back buffer (a Bitmap the
// size of the window) that Clear fills, sprites and fonts draw into and Present paints onto the window.
// 3D primitives (DrawPrimitives, DrawUserPrimitives, DrawIndexedPrimitives, Mesh.DrawSubset) draw nothing.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
    public class Transforms
    {
        public Matrix World = Matrix.Identity, View = Matrix.Identity, Projection = Matrix.Identity;
    }

    public class RenderStateManager
    {
        public ShadeMode ShadeMode;
        public bool FogEnable, Lighting, AlphaTestEnable, ZBufferEnable, ZBufferWriteEnable, AlphaBlendEnable;
        public Blend SourceBlend, DestinationBlend;
        public Cull CullMode;
        public Color FogColor;
        public float FogDensity, FogStart, FogEnd;
        public FogMode FogVertexMode;
    }

    public class Sampler
    {
        public TextureFilter MinFilter, MagFilter, MipFilter;
        public bool SrgbTexture;
    }

    public class DriverCaps
    {
        public bool SupportsCopyToSystemMemory, SupportsCopyToVideoMemory, SupportsDynamicTextures,
            SupportsFullscreenGamma, SupportsAlphaFullscreenFlipOrDiscard;
    }

    public class DeviceCapsFlags
    {
        public bool SupportsTextureVideoMemory, SupportsTextureSystemMemory = true,
            SupportsTransformedVertexSystemMemory = true, SupportsTransformedVertexVideoMemory;
    }

    public class Caps
    {
        public DriverCaps DriverCaps = new DriverCaps();
        public DeviceCapsFlags DeviceCaps = new DeviceCapsFlags();
    }

    public class Device : IDisposable
    {
        public static bool IsUsingEventHandlers;
        public event CancelEventHandler DeviceResizing;

        private readonly Control target;
        internal Bitmap BackBuffer;
        internal Graphics BackGraphics;

        public Transforms Transform = new Transforms();
        public RenderStateManager RenderState = new RenderStateManager();
        public Sampler[] SamplerState = { new Sampler(), new Sampler(), new Sampler(), new Sampler() };
        public Light[] Lights = { new Light(), new Light(), new Light(), new Light(), new Light(), new Light(), new Light(), new Light() };
        public Material Material;
        public VertexFormats VertexFormat;
        public IndexBuffer Indices;
        public Caps DeviceCaps = new Caps();
        /// <summary>
        /// A fixed 256 MB here; the real device reports what the driver has free.
        /// </summary>
        public int AvailableTextureMemory = 256 * 1024 * 1024;

        public Device(int adapter, DeviceType type, Control renderWindow, CreateFlags flags, params PresentParameters[] pars)
        {
            target = renderWindow;
            Reset(pars);
            target.Resize += new EventHandler(target_Resize);
        }

        /// <summary>As Managed DirectX does: a resized window resets the back buffer, unless DeviceResizing cancels it.</summary>
        private void target_Resize(object sender, EventArgs e)
        {
            CancelEventArgs args = new CancelEventArgs();
            if (DeviceResizing != null) DeviceResizing(this, args);
            if (!args.Cancel && target.ClientSize.Width > 0) Reset(lastPars);
        }

        public Viewport Viewport
        {
            get { Viewport v = new Viewport(); v.Width = BackBuffer.Width; v.Height = BackBuffer.Height; v.MaxZ = 1; return v; }
        }

        /// <summary>Back buffer of the window's client size, or the full screen size asked for.</summary>
        private PresentParameters[] lastPars;

        public void Reset(params PresentParameters[] pars)
        {
            lastPars = pars;
            Size size = target.ClientSize;
            if (pars != null && pars.Length > 0 && !pars[0].Windowed && pars[0].BackBufferWidth > 0)
                size = new Size(pars[0].BackBufferWidth, pars[0].BackBufferHeight);
            if (size.Width < 1 || size.Height < 1) size = new Size(1, 1);
            if (BackGraphics != null) BackGraphics.Dispose();
            if (BackBuffer != null) BackBuffer.Dispose();
            BackBuffer = new Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            BackGraphics = Graphics.FromImage(BackBuffer);
        }

        /// <summary>
        /// Always reports success here, while the real device reports a lost or not-yet-reset
        /// device through this result.
        /// </summary>
        public void CheckCooperativeLevel(out int result) { result = (int)ResultCode.Success; }

        public void BeginScene() { }
        public void EndScene() { }

        public void Clear(ClearFlags flags, Color color, float z, int stencil)
        {
            if ((flags & ClearFlags.Target) != 0) BackGraphics.Clear(color);
        }

        /// <summary>Paints the back buffer onto the window.</summary>
        public void Present()
        {
            if (target.IsDisposed || !target.IsHandleCreated) return;
            using (Graphics g = target.CreateGraphics())
                g.DrawImage(BackBuffer, 0, 0, target.ClientSize.Width, target.ClientSize.Height);
        }

        /// <summary>
        /// Returns a copy of the back buffer, so drawing into this surface does not reach what
        /// Present shows, unlike the real call, which gives the back buffer surface itself.
        /// </summary>
        public Surface GetBackBuffer(int swapChain, int index, BackBufferType type)
        {
            return new Surface(new Bitmap(BackBuffer));
        }

        public void SetTexture(int stage, BaseTexture texture) { }
        public void SetStreamSource(int stream, VertexBuffer buffer, int offset) { }
        public void SetRenderState(RenderStates state, int value) { }
        public void SetTextureStageState(int stage, TextureStageStates state, int value) { }
        public void DrawPrimitives(PrimitiveType type, int start, int count) { }
        public void DrawUserPrimitives(PrimitiveType type, int count, object data) { }
        public void DrawIndexedPrimitives(PrimitiveType type, int baseVertex, int minVertex, int numVertices, int startIndex, int count) { }

        public void Dispose()
        {
            if (BackGraphics != null) BackGraphics.Dispose();
            if (BackBuffer != null) BackBuffer.Dispose();
        }
    }

    public class AdapterDetails
    {
        public string Description = "Managed DirectX 9 stand-in (2D back buffer, no 3D)";
        public string DeviceName = "\\\\.\\DISPLAY1", DriverName = "mdx-stand-in";
        public Version DriverVersion = new Version(9, 0);
        public int Revision = 0;
    }

    public class AdapterInformation
    {
        public int Adapter = 0;
        public AdapterDetails Information = new AdapterDetails();

        public DisplayMode CurrentDisplayMode
        {
            get
            {
                Rectangle r = Screen.PrimaryScreen.Bounds;
                DisplayMode d = new DisplayMode(); d.Width = r.Width; d.Height = r.Height; d.Format = Format.X8R8G8B8;
                return d;
            }
        }
    }

    public class AdapterListCollection
    {
        private readonly AdapterInformation def = new AdapterInformation();
        public AdapterInformation Default { get { return def; } }
        /// <summary>
        /// Every index gives the same single adapter here, while Managed DirectX has one entry per
        /// adapter.
        /// </summary>
        public AdapterInformation this[int index] { get { return def; } }
    }

    public static class Manager
    {
        public static readonly AdapterListCollection Adapters = new AdapterListCollection();

        public static bool CheckDeviceMultiSampleType(int adapter, DeviceType type, Format format, bool windowed,
            MultiSampleType ms, out int result, out int qualityLevels)
        {
            result = 0; qualityLevels = 0;
            // Only MultiSampleType.None is accepted here and quality levels stay 0, whatever the
            // adapter supports; the real check asks the driver.
            return ms == MultiSampleType.None;
        }
    }

    public class VertexBuffer : IDisposable
    {
        private object data;
        public VertexBuffer(Type vertexType, int count, Device device, Usage usage, VertexFormats format, Pool pool) { }
        public void SetData(object data, int offset, LockFlags flags) { this.data = data; }
        public void Dispose() { data = null; }
    }

    public class IndexBuffer : IDisposable
    {
        public void Dispose() { }
    }

    public enum FX { None = 0 }

    /// <summary>Effect stand-in: keeps the technique and the values set; passes draw nothing.</summary>
    public class Effect : IDisposable
    {
        public EffectHandle Technique;
        private readonly System.Collections.Hashtable values = new System.Collections.Hashtable();

        public void SetValue(EffectHandle handle, Vector4 value) { values[handle.Name] = value; }
        /// <summary>
        /// Always one pass here, whatever the technique; the real Begin returns the technique's
        /// pass count.
        /// </summary>
        public int Begin(FX flags) { return 1; }
        public void BeginPass(int pass) { }
        public void EndPass() { }
        public void End() { }

        /// <summary>Reads the effect file (compiling HLSL is the renderer's job, which is not here).</summary>
        public static Effect FromFile(Device device, string file, object include, string skipConstants, ShaderFlags flags, object pool)
        {
            System.IO.File.ReadAllText(TextureLoader.LocalPath(file));
            return new Effect();
        }

        public void Dispose() { }
    }

    public class Mesh : IDisposable
    {
        private readonly int faces;
        private int[] attributes;

        public Mesh(int numFaces, int numVertices, MeshFlags options, VertexFormats format, Device device)
        {
            faces = numFaces;
            attributes = new int[numFaces];
        }

        public int NumberFaces { get { return faces; } }
        public void SetIndexBufferData(Array data, LockFlags flags) { }
        public void SetVertexBufferData(Array data, LockFlags flags) { }
        public int[] LockAttributeBufferArray(LockFlags flags) { return attributes; }
        public void UnlockAttributeBuffer(int[] data) { attributes = data; }
        public void GenerateAdjacency(float epsilon, int[] adjacency) { }
        public void OptimizeInPlace(MeshFlags flags, int[] adjacency) { }

        /// <summary>One range for each attribute id used by the faces.</summary>
        public AttributeRange[] GetAttributeTable()
        {
            int max = -1;
            foreach (int a in attributes) if (a > max) max = a;
            // Only AttributeId is filled; face and vertex starts and counts stay 0, unlike the
            // real table.
            AttributeRange[] r = new AttributeRange[max + 1];
            for (int i = 0; i <= max; i++) r[i].AttributeId = i;
            return r;
        }

        public void DrawSubset(int attribute) { }
        public void Dispose() { }
    }
}
