using System;
using System.Collections;
using System.Drawing;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using ZalviTo;

namespace Britetix.LorleTo
{
    #region Class TextureEngine

    /// <summary>
    /// Engine pro loading a správu textur.
    /// </summary>
    public class VXTextureEngine
    {

        /// <summary>
        /// Textura 'default.tga' - Def, pri chybejnici textuře.
        /// </summary>
        public static string      FileNameDefTexture = "default.tga";

        /// <summary>
        /// Uroven mipmappingu u TGA textur.
        /// </summary>
        public static int         SubMipLevels       = 9;


        /// <summary>
        /// Barva objektu se nebude zobrazovat. (výchozí: černá)
        /// </summary>
        public static int         TgaTransColor      = System.Drawing.Color.FromArgb(0, 0, 0).ToArgb();


        /// <summary>
        /// Vytvoří novou instanci třídy.
        /// </summary>
        public VXTextureEngine()
        {
        }

        /// <summary>
        /// Metoda načte jednu texturu s příponou '.jpg' nebo '.tga'.
        /// </summary>
        /// <param name="name">Jméno souboru.</param>
        /// <param name="loader">Instance třídy 'VXPackLoader' s packem.</param>
        /// <returns>Instanci třídy 'Britetix.LorleTo.VXTexture'</returns>
        public static VXTexture LoadTexture(string name, VXPackLoader loader)
        {
            // The mode comes only from the file extension.
            VXTexModes mode    = GetTexMode(name);
            return LoadTexture(name, loader, mode);
        }

        /// <summary>
        /// Metoda načte jednu texturu s příponou '.jpg' nebo '.tga'.
        /// </summary>
        /// <param name="name">Plné jméno souboru.</param>
        /// <param name="loader">Instance třídy 'VXPackLoader' s packem.</param>
        /// <param name="mode">Mód textury.</param>
        /// <returns>Instanci třídy 'Britetix.LorleTo.VXTexture'</returns>
        public static VXTexture LoadTexture(string name, VXPackLoader loader, VXTexModes mode)
        {
            Microsoft.DirectX.Direct3D.Texture texture = null;
            bool           isPack      = (loader != null);
            ImageInformation imgInfo   = new ImageInformation();

            // In the TGA branches, width and height 0 take the file size rounded up to a power of
            // two, 9 mip levels are built, and pixels equal to TgaTransColor become fully
            // transparent. The other branches use loader defaults with no colour key.
            switch(mode)
            {
                case VXTexModes.Jpg:  // Jednoduché JPG textury -------------------------------------
                    if(isPack)
                        texture = TextureLoader.FromStream(World.dev_render, loader.LoadFile(name));
                    else
                        texture = TextureLoader.FromFile  (World.dev_render, name);
                    break;
                case VXTexModes.TGA:  // TGA -------------------------------------
                    if(isPack)
                        texture = TextureLoader.FromStream(World.dev_render, loader.LoadFile(name),
                                                           0, 0, 9, 0, Microsoft.DirectX.Direct3D.Format.A8R8G8B8, 
                                                           Pool.Managed, Filter.None, Filter.Box, TgaTransColor);
                    else
                        texture = TextureLoader.FromFile  (World.dev_render, name, 0, 0, 9, 0, Microsoft.DirectX.Direct3D.Format.A8R8G8B8, 
                                                           Pool.Managed, Filter.None, Filter.Box, TgaTransColor,  ref imgInfo);
                    break;
                default:              // Klasicka textura ---------------------------------
                    if(isPack)
                        texture = TextureLoader.FromStream (World.dev_render, loader.LoadFile(name));
                    else
                        texture = TextureLoader.FromFile (World.dev_render, name);
                    break;
            }
            
            // The store is Unknown here; callers set the type they need.
            VXTexture tex =  new VXTexture(texture, name, VXTexStores.Unknown);
            return tex;
        }


        /// <summary>
        /// Načte texturu ve formátu TGA z paměti.
        /// </summary>
        /// <param name="ms">ByteArray převeden na MemoryStream.</param>
        /// <returns>Instance třídy 'Microsoft.DirectX.Direct3D.Texture'.</returns>
        public static Texture LoadTGATexture(MemoryStream ms)
        {
           // The caller keeps ownership of ms and must close it. The colour key applies, so
           // TgaTransColor pixels load with zero alpha.
           return TextureLoader.FromStream(World.dev_render, ms, 0, 0, 9, 0, Microsoft.DirectX.Direct3D.Format.A8B8G8R8, 
               Pool.Managed, Filter.None, Filter.Box, TgaTransColor);
        }


		/// <summary> Gets the memory stream for texture - export </summary>
        public static MemoryStream __GetTextureStream(Texture tex, bool tga)
        {
            MemoryStream mem  = null;
            GraphicsStream gs = null;

            if(tga)
                gs = TextureLoader.SaveToStream(ImageFileFormat.Tga, tex);
            else
                gs = TextureLoader.SaveToStream(ImageFileFormat.Bmp, tex);

            // The whole export is copied into a byte array, so the returned stream starts at
            // position 0 and does not depend on the closed GraphicsStream. Lengths above
            // int.MaxValue do not fit.
            byte[] arrg = new byte[gs.Length];
            gs.Read(arrg, 0, (int)gs.Length);
            gs.Close();
            
            mem    = new MemoryStream(arrg);

            return mem;
        }


        /// <summary>
        /// Metoda vrátí obrázek Image struktury 'Texture'.
        /// </summary>
        /// <param name="tex">Textura.</param>
        /// <param name="tga">Pokud 'true', textura je ve formatu tga.</param>
        /// <returns>Instance třídy 'Image'</returns>
        public static Image GetImageFromTexture(Texture tex, bool tga)
        {
            Image retImg  = null;
            
            // The texture is exported as BMP, and the copied bytes back the returned Image.
            using(GraphicsStream gs = TextureLoader.SaveToStream(ImageFileFormat.Bmp, tex))
            {
                byte[] arrg   = new byte[gs.Length];
                gs.Read(arrg, 0, (int)gs.Length);
                // stream musi zustat otevreny po celou dobu zivota obrazku
                retImg = Image.FromStream(new MemoryStream(arrg));
            }

            return retImg;
        }


        /// <summary>
        /// Metoda načte image z textury nebo souboru.
        /// </summary>
        /// <param name="file">Cesta k souboru.</param>
        /// <returns>Vrací instanci 'Image'</returns>
        public static Image LoadImage(string file)
        {
            Image  retImg = null;

            // TGA files go through Direct3D so the colour key is applied before conversion to an
            // Image. The temporary texture is disposed once the pixels are copied. Image.FromFile
            // keeps other files locked while the image lives.
            if(VXTextureEngine.GetTexMode(file) == VXTexModes.TGA)
            {
                Texture tex = TextureLoader.FromFile(World.dev_render, file, 0, 0, 9, 0, Microsoft.DirectX.Direct3D.Format.A8B8G8R8,
                                                     Pool.Managed, Filter.Box, Filter.Box, TgaTransColor);

                retImg = VXTextureEngine.GetImageFromTexture(tex, false);
                tex.Dispose();
            }
            else
                retImg = Image.FromFile(file);

            return retImg;
        }

        
        /// <summary>
        /// Zjistí, zdali má textura alpha kanál
        /// </summary>
        /// <param name="tex">Textura.</param>
        /// <returns>Vrací true, pokud je textura alfaTexture.</returns>
        public static bool IsAlphaTexture(Microsoft.DirectX.Direct3D.Texture tex)
        {
            bool                        retBool    = false;
            // Only level 0 is inspected.
            Microsoft.DirectX.Direct3D.SurfaceDescription surface = tex.GetLevelDescription(0);
            System.Drawing.Size         imageSize  = new System.Drawing.Size(surface.Width, surface.Height);
            
            using(GraphicsStream gs = tex.LockRectangle(0, LockFlags.None))
            {
                // The Bitmap reads the locked memory directly with a stride of width * 4, so the
                // surface must be 32-bit with a pitch of exactly width * 4.
                using (System.Drawing.Bitmap img = new System.Drawing.Bitmap(imageSize.Width, imageSize.Height,
                             imageSize.Width * 4, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, gs.InternalData))
                {

                    // Stops at the first pixel with alpha below 255; a fully opaque texture costs
                    // a full scan with GetPixel.
                    for(int x0 = 0; x0 < img.Width; x0++)
                    {
                        for(int y0 = 0; y0 < img.Height; y0++)
                        {
                            if(img.GetPixel(x0, y0).A < 255)
                            {
                                retBool = true;
                                break;
                            }
                        }

                        if(retBool)
                            break;
                    }

                }

            } // gs
            

            // Unlock only after the Bitmap that points into the locked memory has been disposed.
            tex.UnlockRectangle(0);

            return retBool;
        }

        /// <summary>
        /// Inicializuje původní textury a billboardy instance ModelItemu.
        /// </summary>
        /// <param name="model">Instance modelu 'Britetix.LorleTo.ModelItem'.</param>
        /// <param name="texs">Pole textur.</param>
        /// <param name="details">Detaily textur - metoda nepoužitá.</param>
        /// <param name="loadBills">Pokud True, nacte se i billboard.</param>
        /// <returns>Pocet načtených textur - všechny (Texs + Billboards)</returns>
        public static int InitModelTextureItems(ModelItem model, ref VXTexture[] texs, VXTextureDetail details, bool loadBills)
        {
            return InitModelTextureItems(model, ref texs, details, loadBills, null, null);
        }

        /// <summary>
        /// Inicializuje původní textury a billboardy instance ModelItemu.
        /// </summary>
        /// <param name="model">Instance modelu 'Britetix.LorleTo.ModelItem'.</param>
        /// <param name="texs">Pole textur.</param>
        /// <param name="details">Detaily textur - metoda nepoužitá.</param>
        /// <param name="loadBills">Pokud True, nacte se i billboard.</param>
        /// <param name="editTexs">Seznam editačních textur do editoru.</param>
        /// <param name="editBills">Seznam editačních billboardů.</param>
        /// <returns>Pocet načtených textur - všechny (Texs + Billboards).</returns>
        public static int InitModelTextureItems(ModelItem model, ref VXTexture[] texs, VXTextureDetail details, 
                                                bool loadBills, System.Collections.ArrayList editTexs, System.Collections.ArrayList editBills)
        {
            // A null array is created by World.TexCore_CreateArray.
            if(texs == null)
                texs = World.TexCore_CreateArray(texs);

            int count            = 0;

            MemoryStream ms;
            TextureItem  ret;
            VXTexture    vtex;

            // --- Občanské textury ---
            foreach(TextureSaveItem tsave in model.texturesData)
            {
                // Empty entries are skipped and not counted, so positions in texsIndex can differ
                // from positions in texturesData.
                if(tsave == null || tsave.textureData == null)
                    continue;

                #region Generovani TextureItemu

                ms      = new MemoryStream(tsave.textureData);
                ret     = new TextureItem();
                ret.CreateFromSave(tsave);

                vtex    = new VXTexture(VXTextureEngine.LoadTGATexture(ms), ret.fileNameFull, VXTexStores.Objects);
                int x1  = 0;
                // Attribute 1 marks a texture with any non-opaque pixel. Because the colour key
                // clears alpha, a texture containing TgaTransColor pixels counts too.
                if(IsAlphaTexture(vtex.TextureImage))
                    x1  = 1;

                vtex.Attribute = (byte)x1;
                ret.imgX1      = x1;

                // The index comes from World.TexCore_AddTexture and is appended to model.texsIndex
                // in load order.
                ret.index      = World.TexCore_AddTexture(ref texs, vtex);

                if(model.texsIndex == null)
                    model.texsIndex = new System.Collections.ArrayList();

                model.texsIndex.Add(ret.index);
                if(editTexs != null)
                    editTexs.Add(ret);
                
                count++;
                ms.Close();


                #endregion

            } // foreach    

            if(loadBills)
            {
                // --- Billboardy ---

                int         index = 0;
                MemoryStream msB;
                TextureItem  nextItem;
                VXTexture    vnext;

                foreach(TextureSaveItem tsave in model.texturesNext)
                {
                    if(tsave == null || tsave.textureData == null)
                        continue;

                    msB     = new MemoryStream(tsave.textureData);
                    nextItem= new TextureItem();
                    nextItem.CreateFromSave(tsave);
                    nextItem.texture = VXTextureEngine.LoadTGATexture(msB);

                    // Only loaded billboards are counted, so names run #billboard_1, #billboard_2
                    // and so on without gaps.
                    index++;
                    vnext    = new VXTexture(nextItem.texture, $"#billboard_{index}", VXTexStores.Bills);
                    World.TexCore_AddTexture(ref texs, vnext);
                    // The stored index is vnext.Id, not the value returned by TexCore_AddTexture.
                    nextItem.index = vnext.Id;

                    if(model.texsBillboardsIndex == null)
                        model.texsBillboardsIndex = new System.Collections.ArrayList();

                    model.texsBillboardsIndex.Add(nextItem.index);
                    if(editBills != null)
                        editBills.Add(nextItem.texture);

                    // The count covers textures and billboards together.
                    count++;
                    msB.Close();
                } // foreach    
            }


            return count;
        } // m


        /// <summary>
        /// Vrátí texturu pro daný detail.
        /// </summary>
        /// <param name="tex">Textura.</param>       
        /// <param name="detail">Detail.</param>
        /// <returns>Texturu.</returns>
        public static Texture GetDetailedTexture(Microsoft.DirectX.Direct3D.Texture tex, 
            Britetix.LorleTo.VXTextureDetail detail)
        {
            Texture returnTex = tex;
            return returnTex;
        }

        /// <summary>
        /// Přidá texturu do libovolného pole.
        /// </summary>
        /// <param name="sada">Pole.</param>
        /// <param name="texture">Textura.</param>
        /// <returns>Index pole.</returns>
        public static int AddTextureToList(ref ArrayList sada, Microsoft.DirectX.Direct3D.Texture texture)
        {
            // A null list is created; the return value is the new item's position.
            if(sada == null)
                sada = new ArrayList();

            sada.Add(texture);
            int zpet = sada.Count - 1;

            return zpet;
        }


        /// <summary>
        /// Vytvoří mipmaps pro textury.
        /// </summary>
        /// <param name="texs">Pole textur.</param>
        public static void CreateMipLevels(VXTexture[] texs)
        {
            foreach(VXTexture tex in texs)
            {
                // Null slots and textures without an image are skipped; generated levels use point
                // filtering.
                if(tex == null || tex.TextureImage == null)
                    continue;

                tex.TextureImage.AutoGenerateFilterType = Microsoft.DirectX.Direct3D.TextureFilter.Point;
                tex.TextureImage.GenerateMipSubLevels();
            }
        } // m


        /// <summary>
        /// Metoda načte velikost textury.
        /// </summary>
        /// <param name="texture">Textura.</param>
        /// <returns>Instance třídy 'System.Drawing.Size' s velikostí textury.</returns>
        public static Size GetTextureSize(Microsoft.DirectX.Direct3D.Texture texture)
        {
            // Level 0 is the full-size surface, which can be larger than the source image after
            // power-of-two rounding.
            SurfaceDescription surface = texture.GetLevelDescription(0);
            Size    size                = new Size(surface.Width, surface.Height); 

            return size;
        }

        /// <summary>
        /// Přidá texturu do seznamu.
        /// </summary>
        /// <param name="texs">Seznam textur.</param>
        /// <param name="fileName">Jméno souboru.</param>
        /// <param name="loader">Instance třídy 'VXPackLoader' s packem.</param>
        /// <returns>Index textury.</returns>
        public static int AddTexture(ref System.Collections.ArrayList texs, string fileName, VXPackLoader loader)
        {
            VXTexture texture = LoadTexture(fileName, loader);

            if(texs == null)
                texs = new ArrayList();

            // Id is set to the list position, so it matches only within this list.
            int index = texs.Add(texture);
            texture.Id = index;
            
            return index;
        }


        /// <summary>
        /// Přidá texturu ze souboru do paměti.
        /// </summary>
        /// <param name="store">Úložiště textury.</param>
        /// <param name="loader">Instance třídy 'VXPackLoader' s packem.</param>
        /// <param name="fileName">Jméno souboru.</param>
        /// <param name="mode">Mód textury.</param>
        /// <param name="detail">Detail textury.</param>
        /// <param name="animated">Pokud 'true', textura je animovaná.</param>
        /// <returns>Index textury.</returns>
        public static int AddTexture(VXTexStores store, VXPackLoader loader, 
                                     string fileName, VXTexModes mode, VXTextureDetail detail, bool animated)
        {
            // -2 means AddRealTex returned null; failures are rethrown with the file name in the
            // message.
            int retIndex       = -2;

            try
            {
                VXTexture tex  = AddRealTex(loader, fileName, mode, detail, animated);    // Inicializuj physical texturu
                if(tex == null)
                    return -2;

                tex.Type       = store;
                retIndex       = tex.Id;
            }
            catch(Exception e)
            {
                throw new Exception(string.Format("LorleTo.VXTextureEngine.AddTexture(): Chyba pri nacitani textury '{0}': {1} ", 
                                                   fileName, e.Message, e.InnerException));
            }

            return retIndex;
        }


        /// <summary>
        /// Metoda přidá novou texturu fyzicky pomocí engine.
        /// </summary>
        /// <param name="loader">Instance třídy 'VXPackLoader' s packem.</param>
        /// <param name="name">Název / Jméno textury.</param>
        /// <param name="mode">Mód textury.</param>
        /// <param name="detail">Detail textury.</param>
        /// <param name="animated">Animovaná textura.</param>
        internal static VXTexture AddRealTex(VXPackLoader loader, string name, VXTexModes mode, VXTextureDetail detail, bool animated)
        {
            bool isPack         = (loader != null);
            int  retVal         = -2;
            Microsoft.DirectX.Direct3D.Texture texture = null;
            VXTexture  retTex   = null;

            string     fi       = name;
            // A name without a drive separator is resolved under World.DirData; pack loads still
            // use the raw name.
            if(name.IndexOf(":\\") == -1)
                fi               = NLTexts.PathCombine(World.DirData, name);

      
            if(animated)
            {
             
                Image img = null;
                try
                {
                    if(isPack)
                        img = Image.FromStream(loader.LoadFile(name), true);
                    else
                        img = VXTextureEngine.LoadImage(fi);

                    // ------- Inicializace !
                    int x    = img.Width;
                    // Frames are squares the size of the image height: 256x64 gives 4 frames of
                    // 64x64. Columns past the last whole frame are ignored, and an image narrower
                    // than it is tall gives no frames.
                    int yx   = img.Height;
                    int gx   = yx;
                    int cluster = x / yx;

                    retVal   = -3;
                    for(int i = 0; i < cluster; i++)
                    {
                        Image subimage = GetImageFrom(img, i * gx, 0, gx, yx);
                    
                        MemoryStream ms = new MemoryStream();
                        // PNG keeps each frame's alpha channel for the texture loader.
                        subimage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        subimage.Dispose();
                        ms.Position = 0;

                        // This writes the shared static, so every later load in any method also
                        // uses black as the transparent colour.
                        VXTextureEngine.TgaTransColor = System.Drawing.Color.Black.ToArgb();
                
                        if(mode == VXTexModes.TGA)
                            texture = TextureLoader.FromStream(World.dev_render, ms, 0, 0, 9, 
                                                        	   0, Microsoft.DirectX.Direct3D.Format.A8R8G8B8, 
                                                        	   Pool.Managed, Filter.None, Filter.Box, TgaTransColor);
                        
                        if(mode == VXTexModes.Jpg)
                            texture = TextureLoader.FromStream(World.dev_render, ms);

                        texture = VXTextureEngine.GetDetailedTexture(texture, detail);  // Textura - detail

                        if(texture != null)
                        {
                            retTex = new VXTexture(texture, fi, VXTexStores.Objects);
                            // Every frame is registered in World.Textures. retVal keeps only the
                            // first frame's index, and -3 means none yet.
                            int x1 = World.TexCore_AddTexture(ref World.Textures, retTex);  // '-3' - Počáteční.
                            
                            if(retVal == -3)
                                retVal = x1;   // Index první textury clusteru
                        }

                        ms.Close();
                    }
                    img.Dispose();
                    // When no frame loaded, retVal is still -3 and null is returned.
                    if(retVal >= 0)
                        retTex = World.Textures[retVal];   // vraci prvni texturu clusteru
                }
                catch(Exception e)
                {
                    // Any failure here is wrapped, with the original as the inner exception.
                    throw new Exception("LorleTo.VXTextureEngine.AddRealTex() [animated]: Chyba pri nacitani textury - vyplnena cesta k texture nebo nespravny format textury.", e);
                }
            }
            else
            {
                try
                {
                    ImageInformation imgInfo   = new ImageInformation();
                    retTex   = LoadTexture(isPack ? name : fi, loader, mode);
  
                }
                catch(Exception e)
                {
                    throw new Exception("LorleTo.VXTextureEngine.AddRealTex(): Chyba pri nacitani textury - asi spatne vyplnena cesta k texture.", e);
                }

                // Non-animated textures are also registered in World.Textures; the method returns
                // the texture, not its index.
                retVal   = -2;
                if(retTex != null)
                    retVal = World.TexCore_AddTexture(ref World.Textures, retTex);
            }

            return retTex;
        }

        /// <summary>
        /// Metoda vytvoří pole textur z kolekce.
        /// </summary>
        /// <param name="list">Kolekce textur.</param>
        /// <returns>Pole textur.</returns>
       public static VXTexture[] GetTextureArray(System.Collections.ArrayList list)
        {
            if(list == null)
                return new VXTexture[0];

            VXTexture[] sada = new VXTexture[list.Count];

            int i = 0;
            // Id is renumbered to the array position, replacing any earlier Id.
            foreach(VXTexture t in list)
            {
                sada[i]  = t;
                t.Id  = i;
                i++;
            }

            return sada;

        } // m



        /// <summary>
        /// Vrátí modus textury.
        /// </summary>
        /// <param name="fileName">Jméno souboru.</param>
        /// <returns>Modus textury.</returns>
        public static VXTexModes GetTexMode(string fileName)
        {
            // Anything not ending in .tga, including .png or .bmp, is treated as Jpg and loaded
            // without a colour key.
            fileName = fileName.ToLower();

            if(fileName.EndsWith(".tga"))
                return VXTexModes.TGA;

            return VXTexModes.Jpg;
        }

        /// <summary>
        /// Načte texturu z obrázku.
        /// </summary>
        /// <param name="img">Image struktura.</param>
        /// <returns>Instanci třídy 'Britetix.LorleTo.VXTexture'.</returns>
        public static VXTexture LoadTextureFromImage(Image img)
        {
            System.IO.MemoryStream ms = new MemoryStream();
            img.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
            ms.Position = 0;

            // Goes through BMP and then the same colour key as TGA, so pixels equal to
            // TgaTransColor become transparent.
            Texture tex = TextureLoader.FromStream(World.dev_render, ms, 0, 0, 9, 0, Microsoft.DirectX.Direct3D.Format.A8R8G8B8, 
                              Pool.Managed, Filter.None, Filter.Box, TgaTransColor);
            ms.Close();
            ms = null;

            // The name comes from GetHashCode and is not guaranteed unique.
            VXTexture tex1   = new VXTexture(tex, $"#__from_image_{img.GetHashCode()}", VXTexStores.Objects);
            // TextureSize keeps the image size, which can be smaller than the surface after
            // power-of-two rounding; SetAnimFrame divides this size.
            tex1.TextureSize = img.Size;
            tex1.TextureImage= tex;

            return tex1;
        }


        /// <summary>
        /// Metoda vrátí určitý kus z obrázku nebo i celý.
        /// </summary>
        /// <param name="imgSource">Zdrojový obrázek.</param>
        /// <param name="fromx">Začátek pro zkopírování x.</param>
        /// <param name="fromy">Začátek pro zkopírovaní y.</param>
        /// <param name="sizeX">Velikost zkopírovaného obrázku x.</param>
        /// <param name="sizeY">Velikost zkopírovaného obrázku y.</param>
        /// <returns>Instanci 'System.Drawing.Image'.</returns>
        public static Image GetImageFrom(Image imgSource, int fromx, int fromy, int sizeX, int sizeY)
        {
            // Destination pixels not covered by the source rectangle stay transparent.
            Image imgDest  = new System.Drawing.Bitmap(sizeX, sizeY, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

            Graphics gSite = Graphics.FromImage(imgDest);
            System.Drawing.Rectangle  posRect = new Rectangle(fromx, fromy, sizeX, sizeY);

            // Vitej korektnost !
            NLDraw.SetMyImageResolution(ref imgSource, 96f, 96f);
            // DrawImage with a source rectangle scales by the image's DPI, so the source is set to
            // 96 DPI first to copy pixels one to one.
            gSite.DrawImage(imgSource, 0, 0, posRect, System.Drawing.GraphicsUnit.Pixel);
            gSite.Dispose();
                
            return imgDest;
        }
     

        /// <summary>
        /// Vypočítá velikost textury jako mocninu dvou.
        /// </summary>
        /// <param name="size">Velikost.</param>
        /// <returns>Velikost textury.</returns>
        public static int GetTextureSizing(int size)
        {

            // Returns the smallest power of two not below size, between 2 and 4096: 300 gives 512,
            // 64 gives 64, 0 gives 2, and anything above 4096 gives 4096.
            int retSize = 0;
            int power   = 1;

            for(int i = 0; i < 12; i++)
            {
                power *= 2;

                if(power < size)
                    retSize = power;
                else
                {
                    retSize = power;
                    break;
                }
            }

            return retSize;
        }
    } // c

    #endregion
}
