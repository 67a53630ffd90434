using System;
using System.Collections;
using System.Drawing.Imaging;
using Microsoft.DirectX.Direct3D;
using System.IO;
using System.Drawing;
using ZalviTo;

namespace Britetix.LorleTo
{
    /// <summary>
    /// Main of super texture engine. Per used texture define new user one.
    /// </summary>
    public class VXSuperTexture
    {
        /// <summary>
        /// Arraylist of all texture.
        /// </summary>
        private ArrayList texs;
        /// <summary>
        /// Pixel size of one grid cell. Each texture is drawn at a multiple of these, so textures
        /// of another size overlap or leave gaps.
        /// </summary>
        private int texSizeX, texSizeY; // local sizes of normal texture 
        private Texture finalTex = null;
        private int finalTexSize = 0;

        /// <param name="texSizeX">Original normal texture size X.</param>
        /// <param name="texSizeY">Original normal texture size Y.</param>
        public VXSuperTexture(int texSizeX, int texSizeY)
        {
            this.texSizeX = texSizeX;
            this.texSizeY = texSizeY;

            this.texs = new ArrayList();
        }

        /// <summary>
        /// Vraci texturu super textury nebo null, pokud jeste nebyla vytvorena.
        /// </summary>
        public Texture GetSuperTexture
        {
            get { return finalTex; }
        }

        /// <summary>
        /// Real text size per texture in final super texture.
        /// </summary>
        public byte GetSuperTextureSize
        {
            // Number of tiles per side of the grid, cast to byte.
            get { return (byte)this.finalTexSize; }
        }

        /// <summary>
        /// Add new normal texture to texture engine.
        /// </summary>
        public void AddTexture(string fileTexture, VXPackLoader loader, VXTexModes texMode, VXTextureDetail texDetail, bool animated)
        {
            this.texs.Add(VXTextureEngine.AddRealTex(loader, fileTexture, texMode, texDetail, animated).TextureImage);
        }

        /// <summary>
        /// Create super texture with all normal textures.
        /// </summary>
        public Texture CreateSuperTexture()
        {
            // Side = ceil(sqrt(count)); from 3 upward it is rounded up to a multiple of 4. Counts
            // 2, 5 and 17 give 2, 4 and 8. With no textures the side is 0, and the zero-sized
            // Bitmap throws.
            int i = this.texs.Count;
            float y = (float)Math.Sqrt(i);
            int j = (int)VXFces.RoundUp(y);
            if (j >= 3)
                j = (int)VXFces.RoundUp(j / 4f) * 4;
            this.finalTexSize = j;

            // vytvori image
            Bitmap b = new Bitmap(j * this.texSizeX, j * this.texSizeY, PixelFormat.Format32bppArgb);
            b.SetResolution(72, 72);
            Graphics g = Graphics.FromImage(b);
            g.Clear(Color.Black);

            int x = 0, yy = 0;
            Image img;
            // Tiles fill row by row, left to right, in the order they were added.
            foreach (Texture t in this.texs)
            {
                img = VXTextureEngine.GetImageFromTexture(t, false);
                g.DrawImage(img, x * this.texSizeX, yy * this.texSizeY);

                x++;
                if (x > j - 1)
                {
                    x = 0;
                    yy++;               
                }
            }
            g.Dispose();

            #region Save to MemoryStream

            MemoryStream ms = new MemoryStream();
            b.Save(ms, ImageFormat.Bmp);

            ms.Position = 0;
            Texture tex = VXTextureEngine.LoadTGATexture(ms);
            this.finalTex = tex;
            ms.Close();
            b.Dispose();

            #endregion

            return tex;
        }

        /// <summary>
        /// Rebuilds the super texture on every call.
        /// </summary>
        public Image CreateSuperImage()
        {
            Texture t = this.CreateSuperTexture();
            Image img = VXTextureEngine.GetImageFromTexture(t, false);
            return img;
        }
    }
}
