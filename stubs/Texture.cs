// Stand-in for Managed DirectX 9 (Microsoft.DirectX.Direct3D): textures, surfaces, sprites and fonts.
// Textures keep real 32-bit pixels: bmp/png/jpg are decoded with System.Drawing, .tga with the Pfim package and
// written back by a small TGA encoder. Sprites and fonts draw into the device's 2D back buffer.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Microsoft.DirectX.Direct3D
{
    public class BaseTexture : IDisposable
    {
        internal Bitmap Image;
        public TextureFilter AutoGenerateFilterType;

        internal BaseTexture(Bitmap image) { Image = image; }
        /// <summary>
        /// Does nothing, whereas Direct3D builds the lower mip levels from the top one.
        /// </summary>
        public void GenerateMipSubLevels() { }

        public void Dispose()
        {
            if (Image != null) Image.Dispose();
            Image = null;
        }
    }

    public class Texture : BaseTexture
    {
        private BitmapData locked;

        internal Texture(Bitmap image) : base(image) { }

        /// <summary>
        /// The level is ignored, so every level reports the full image size and A8R8G8B8, whereas
        /// Direct3D gives each level its own smaller size and the texture's format.
        /// </summary>
        public SurfaceDescription GetLevelDescription(int level)
        {
            SurfaceDescription d = new SurfaceDescription();
            d.Width = Image.Width; d.Height = Image.Height; d.Format = Format.A8R8G8B8;
            return d;
        }

        /// <summary>Locks the 32-bit ARGB pixels; InternalData of the stream points at them until UnlockRectangle.</summary>
        public GraphicsStream LockRectangle(int level, LockFlags flags)
        {
            return TextureLoader.Lock(Image, out locked);
        }

        public void UnlockRectangle(int level)
        {
            if (locked != null) Image.UnlockBits(locked);
            locked = null;
        }
    }

    public class Surface : IDisposable
    {
        internal Bitmap Image;
        private BitmapData locked;

        internal Surface(Bitmap image) { Image = image; }

        public SurfaceDescription Description
        {
            get { SurfaceDescription d = new SurfaceDescription(); d.Width = Image.Width; d.Height = Image.Height; return d; }
        }

        public GraphicsStream LockRectangle(LockFlags flags, out int pitch)
        {
            GraphicsStream gs = TextureLoader.Lock(Image, out locked);
            pitch = locked.Stride;
            return gs;
        }

        public void UnlockRectangle()
        {
            if (locked != null) Image.UnlockBits(locked);
            locked = null;
        }

        public void Dispose() { Image.Dispose(); }
    }

    public static class TextureLoader
    {
        /// <summary>The author's Windows paths: backslashes become this system's separator.</summary>
        internal static string LocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>Locks all 32-bit ARGB pixels of the image; the stream's InternalData points at them.</summary>
        internal static unsafe GraphicsStream Lock(Bitmap image, out BitmapData locked)
        {
            locked = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            long len = (long)locked.Stride * locked.Height;
            return new GraphicsStream(new UnmanagedMemoryStream((byte*)locked.Scan0, len, len, FileAccess.ReadWrite), locked.Scan0);
        }

        public static Texture FromFile(Device device, string file)
        {
            return FromFile(device, file, 0, 0, 0, 0, Format.Unknown, Pool.Managed, Filter.None, Filter.None, 0);
        }

        /// <summary>
        /// Width, height, mip levels, format, pool and filters are ignored and the image keeps the
        /// file's size, whereas D3DX scales it to a requested size.
        /// </summary>
        public static Texture FromFile(Device device, string file, int width, int height, int mipLevels, int usage,
            Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
        {
            ImageInformation info = new ImageInformation();
            return FromFile(device, file, width, height, mipLevels, usage, format, pool, filter, mipFilter, colorKey, ref info);
        }

        public static Texture FromFile(Device device, string file, int width, int height, int mipLevels, int usage,
            Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey, ref ImageInformation info)
        {
            using (FileStream fs = File.OpenRead(LocalPath(file)))
            {
                Texture t = FromStream(device, fs, width, height, mipLevels, usage, format, pool, filter, mipFilter, colorKey);
                // The format is always A8R8G8B8, whereas D3DX reports the file's own format.
                info.Width = t.Image.Width; info.Height = t.Image.Height; info.Format = Format.A8R8G8B8;
                return t;
            }
        }

        public static Texture FromStream(Device device, Stream stream)
        {
            return FromStream(device, stream, 0, 0, 0, 0, Format.Unknown, Pool.Managed, Filter.None, Filter.None, 0);
        }

        /// <summary>Decodes the image; pixels equal to a non-zero colorKey become transparent black (as D3DX does).</summary>
        public static Texture FromStream(Device device, Stream stream, int width, int height, int mipLevels, int usage,
            Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
        {
            if (stream == null) throw new ArgumentNullException("stream");
            Bitmap bmp = Decode(stream);
            if (colorKey != 0)
                for (int y = 0; y < bmp.Height; y++)
                    for (int x = 0; x < bmp.Width; x++)
                        if (bmp.GetPixel(x, y).ToArgb() == colorKey) bmp.SetPixel(x, y, Color.FromArgb(0, 0, 0, 0));
            return new Texture(bmp);
        }

        internal static Bitmap Decode(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            byte[] b = ms.ToArray();
            bool gdi = b.Length > 3 && ((b[0] == 'B' && b[1] == 'M') || (b[0] == 0x89 && b[1] == 'P')
                || (b[0] == 0xFF && b[1] == 0xD8) || (b[0] == 'G' && b[1] == 'I'));
            if (gdi)
                using (Image img = System.Drawing.Image.FromStream(new MemoryStream(b)))
                {
                    Bitmap bmp = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);
                    using (Graphics g = Graphics.FromImage(bmp)) g.DrawImage(img, 0, 0, img.Width, img.Height);
                    return bmp;
                }
            return DecodeTga(b);
        }

        private static Bitmap DecodeTga(byte[] data)
        {
            using (Pfim.Targa img = Pfim.Targa.Create(data, new Pfim.PfimConfig()))
            {
                int bpp = img.BitsPerPixel / 8;
                Bitmap bmp = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);
                for (int y = 0; y < img.Height; y++)
                    for (int x = 0; x < img.Width; x++)
                    {
                        int i = y * img.Stride + x * bpp;
                        Color c = bpp == 1 ? Color.FromArgb(img.Data[i], img.Data[i], img.Data[i])
                            : Color.FromArgb(bpp == 4 ? img.Data[i + 3] : 255, img.Data[i + 2], img.Data[i + 1], img.Data[i]);
                        bmp.SetPixel(x, y, c);
                    }
                return bmp;
            }
        }

        public static GraphicsStream SaveToStream(ImageFileFormat format, BaseTexture texture)
        {
            return Encode(format, texture.Image);
        }

        internal static GraphicsStream Encode(ImageFileFormat format, Bitmap bmp)
        {
            MemoryStream ms = new MemoryStream();
            // Formats other than Tga, Jpg and Png, such as Dds, are written as BMP, unlike D3DX.
            if (format == ImageFileFormat.Tga) WriteTga(ms, bmp);
            else bmp.Save(ms, format == ImageFileFormat.Jpg ? ImageFormat.Jpeg : format == ImageFileFormat.Png ? ImageFormat.Png : ImageFormat.Bmp);
            ms.Position = 0;
            return new GraphicsStream(ms, IntPtr.Zero);
        }

        /// <summary>Uncompressed 32-bit TGA, top-left origin.</summary>
        private static void WriteTga(Stream s, Bitmap bmp)
        {
            byte[] h = new byte[18];
            h[2] = 2;
            h[12] = (byte)bmp.Width; h[13] = (byte)(bmp.Width >> 8);
            h[14] = (byte)bmp.Height; h[15] = (byte)(bmp.Height >> 8);
            h[16] = 32; h[17] = 0x28;
            s.Write(h, 0, h.Length);
            for (int y = 0; y < bmp.Height; y++)
                for (int x = 0; x < bmp.Width; x++)
                {
                    Color c = bmp.GetPixel(x, y);
                    s.WriteByte(c.B); s.WriteByte(c.G); s.WriteByte(c.R); s.WriteByte(c.A);
                }
        }
    }

    public static class SurfaceLoader
    {
        public static GraphicsStream SaveToStream(ImageFileFormat format, Surface surface)
        {
            return TextureLoader.Encode(format, surface.Image);
        }
    }

    public class Sprite : IDisposable
    {
        private readonly Device device;
        public Matrix Transform = Matrix.Identity;

        public Sprite(Device device) { this.device = device; }

        /// <summary>
        /// Begin and End do nothing, and each draw paints the back buffer at once, whereas a
        /// Direct3D sprite batches its draws until End.
        /// </summary>
        public void Begin(SpriteFlags flags) { }
        public void End() { }

        /// <summary>
        /// Draws the texture's part srcRect (all of it when empty) in the size of destinationSize. As in Managed DirectX,
        /// the position is scaled with the sprite (destination size / source size).
        /// </summary>
        public void Draw2D(Texture texture, Rectangle srcRect, Rectangle destinationSize, Point rotationCenter, float rotationAngle,
            Point position, Color color)
        {
            if (texture == null || texture.Image == null) return;
            if (srcRect.IsEmpty) srcRect = new Rectangle(0, 0, texture.Image.Width, texture.Image.Height);
            float sx = (float)destinationSize.Width / srcRect.Width, sy = (float)destinationSize.Height / srcRect.Height;
            // The rotation center and angle are ignored, so nothing is rotated, unlike Managed
            // DirectX.
            Blit(texture.Image, srcRect, new Rectangle((int)(position.X * sx), (int)(position.Y * sy), destinationSize.Width, destinationSize.Height), color);
        }

        public void Draw(Texture texture, Rectangle srcRect, Vector3 center, Vector3 position, Color color)
        {
            if (texture == null || texture.Image == null) return;
            if (srcRect.IsEmpty) srcRect = new Rectangle(0, 0, texture.Image.Width, texture.Image.Height);
            Vector3 p = Vector3.TransformCoordinate(position, Transform);
            // The center is ignored, whereas Direct3D places the center point at the position.
            Blit(texture.Image, srcRect, new Rectangle((int)p.X, (int)p.Y, srcRect.Width, srcRect.Height), color);
        }

        private void Blit(Bitmap image, Rectangle src, Rectangle dest, Color color)
        {
            using (ImageAttributes ia = new ImageAttributes())
            {
                ColorMatrix cm = new ColorMatrix();
                cm.Matrix00 = color.R / 255f; cm.Matrix11 = color.G / 255f; cm.Matrix22 = color.B / 255f; cm.Matrix33 = color.A / 255f;
                ia.SetColorMatrix(cm);
                device.BackGraphics.DrawImage(image, dest, src.X, src.Y, src.Width, src.Height, GraphicsUnit.Pixel, ia);
            }
        }

        public void Dispose() { }
    }

    public class Font : IDisposable
    {
        private readonly Device device;
        private readonly System.Drawing.Font font;

        public Font(Device device, System.Drawing.Font font) { this.device = device; this.font = font; }

        /// <summary>Draws the text into the back buffer; returns the text's height.</summary>
        public int DrawText(Sprite sprite, string text, int x, int y, Color color)
        {
            using (SolidBrush b = new SolidBrush(color))
                device.BackGraphics.DrawString(text, font, b, x, y);
            return (int)device.BackGraphics.MeasureString(text ?? string.Empty, font).Height;
        }

        public void Dispose() { }
    }
}
