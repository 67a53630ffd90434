using System;
using System.Collections;
using Microsoft.DirectX.Direct3D;
using Image = System.Drawing.Image;
using System.Drawing;
using ZalviTo;

namespace Britetix.LorleTo
{
    /// <summary>
    /// Jedna textura.
    /// </summary>
    public class VXTexture : IDisposable
    {
        /// <summary>
        /// Index cisla, pro stejne nazvy.
        /// </summary>
        public int Id;
        public Texture TextureImage;
        /// <summary>
        /// Velikost textury.
        /// </summary>
        private System.Drawing.Size textureSize;

        /// <summary>
        /// textura pomocna, unikatni, z databazu. (pokud nni nsanena bude cesta k ni kvuli ukladani stavu).
        /// </summary>
        public string Filename;
        /// <summary>
        /// Pouze jmeno souboru .
        /// </summary>
        public string FilenameOnly;
        /// <summary>
        /// Typ textury, define.
        /// </summary>
        public VXTexStores Type;
        /// <summary>
        /// Pocet animacnich sekvenci v texture [jede se od shora dolu].
        /// </summary>
        public byte Animations;
        /// <summary>
        /// -textura s lomavym efektem.
        /// </summary>
        public byte Attribute;
        /// <summary>
        /// unikatni id c (uloz to jako id).
        /// </summary>
        public ulong HashID;
        /// <summary>
        /// Size of file realy.
        /// </summary>
        private int FileSize;

        /// <summary>
        /// Attribute value 1 marks a texture with alpha.
        /// </summary>
        public bool IsAlpha
        {
            get { return Attribute == 1; }
        }

        public System.Drawing.Size TextureSize
        {
            get { return textureSize; }
            set { textureSize = value; }
        }

        public VXTexture(Texture texture, string fileName, VXTexStores store)
        {
            this.TextureImage = texture;
            this.Filename = fileName;
            // A null name gives null. If the file part comes out empty, the full name is kept.
            this.FilenameOnly = fileName == null ? null : NLTexts.GetOnlyFile(fileName);
            if (this.FilenameOnly == string.Empty)
                this.FilenameOnly = fileName;
            this.Type = store;
            // For a null texture the size stays Size.Empty.
            if (texture != null)
                this.textureSize = VXTextureEngine.GetTextureSize(texture);
        }

        /// <summary>
        /// Index prvni prazdne polozky v poli textur, -1 pro null pole.
        /// </summary>
        public static int GetTexturesCount(VXTexture[] list)
        {
            // Returns the count of leading non-null entries. [a, b, null, c] gives 2, a full array
            // gives Length, and a null array gives -1.
            if (list == null)
                return -1;

            for (int i = 0; i < list.Length; i++)
                if (list[i] == null)
                    return i;

            return list.Length;
        }

        /// <summary>
        /// Vytvoi ukl. a zalohovatelsky strukt.
        /// </summary>
        public TextureSaveItem CreateFromMe()
        {
            TextureSaveItem tsi = new TextureSaveItem();
            tsi.arrData = new ArrayList();
            // HashID is stored as decimal text, Attribute in imgX1, and Id as index.
            tsi.data1 = this.HashID.ToString();
            tsi.data2 = "";
            tsi.fileName = this.FilenameOnly;
            tsi.fileNameFull = this.Filename;
            tsi.imgX1 = this.Attribute;
            tsi.imgX2 = 0;
            tsi.imgX3 = 0;
            tsi.index = this.Id;
            tsi.size = this.FileSize;

            return tsi;
        }

        /// <summary>
        /// Nahraje strukt. do me. 
        /// </summary>
        public void CreateFromSave(TextureSaveItem tsi)
        {
            // Only the two names are restored. HashID, Attribute, Id and size are not read back.
            this.FilenameOnly = tsi.fileName;
            this.Filename = tsi.fileNameFull;
        }

        /// <summary>
        /// Hodi preple textury jako nepotrebnou.
        /// </summary>
        public void Dispose()
        {
            if (this.TextureImage != null)
                this.TextureImage.Dispose();
            // The size is reset to Empty after the texture is disposed.
            this.textureSize = System.Drawing.Size.Empty;
        }
    }
}
