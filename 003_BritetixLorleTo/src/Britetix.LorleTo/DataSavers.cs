using System;
using System.Collections;
using Microsoft.DirectX.Direct3D;
using ZalviTo;
using Britetix.LorleTo.Objects;
using System.Runtime.Serialization; // ModelItem

namespace Britetix.LorleTo
{
    /// <summary>
    /// Plain serializable float triple; BinaryFormatter stores the public fields directly. The
    /// parameterless constructor leaves all three at zero.
    /// </summary>
    [Serializable]
    public class MyVector3
    {
        public float X, Y, Z;  
   
        public MyVector3()
        {
        }

        public MyVector3(float x, float y, float z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }

    /// <summary>
    /// 2D vektor
    /// </summary>
    [Serializable]
    public class MyVector2
    {
        public float X, Y;

        public MyVector2()
        {
        }

        public MyVector2(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }
    }

    /// <summary>
    /// Objekt pro serializaci 3D modelu.
    /// </summary>
    [Serializable]
    public class ModelItem
    {
        /// <summary>
        /// Interni nazev systemu. Nemenit.
        /// </summary>
        public string systemName = "2.50 LorleTo 3D model format. (C) 2006-2007 Britetix";
        /// <summary>
        /// Nazev modelu
        /// </summary>
        public string modelName;
        /// <summary>
        /// Zdrojovy nazev modelu.
        /// </summary>
        public string sourceName;
        /// <summary>
        /// Pocet pouzitych textur v modelu
        /// </summary>
        public int texCount;
        /// <summary>
        /// Pole zdrojovych textur (*.TGA)
        /// </summary>
        public ArrayList texturesSource;
        public ArrayList texturesData;
        public ArrayList texturesNext;
        public int texCount2;
        public ArrayList uniObjsSaved;
        public string versionCode;
        public MyVector3 centerModel;
        public float scaleModel;
        public int id;
        public string idStr;

        /// <summary>
        /// 20 Int user data
        /// </summary>
        public int[] dataInt;
        /// <summary>
        /// 20 float user data
        /// </summary>
        public float[] dataFloat;
        /// <summary>
        /// 1 string user data
        /// </summary>
        public string dataX;
        /// <summary>
        /// Generic container for all user data.
        /// </summary>
        public ArrayList arrayData;

        /// <summary>
        /// Na nastavovani textur pro billboardy.
        /// Index v poli odpovida stejnemu indexu u texsIndex.
        /// </summary>
        [NonSerialized]
        internal ArrayList texsBillboardsIndex;
        /// <summary>
        /// Not written to the file. BinaryFormatter does not run the constructor on
        /// deserialization, so after Load this list and texsBillboardsIndex are null until
        /// something assigns them.
        /// </summary>
        [NonSerialized]
        internal ArrayList texsIndex;

        /// <summary>
        /// The user data arrays always hold exactly 20 slots each.
        /// </summary>
        public ModelItem()
        {
            this.dataInt = new int[20];
            this.dataFloat = new float[20];
            this.arrayData = new ArrayList();

            this.texsBillboardsIndex = new ArrayList();
            this.texsIndex = new ArrayList();
        }

        /// <summary>
        /// Replaces any earlier uniObjsSaved list. Every element of objs must be an ObjTexture, or
        /// the foreach cast throws InvalidCastException.
        /// </summary>
        public void CreateModelFrom(ArrayList objs)
        {
            this.uniObjsSaved = new ArrayList();
            TextureObjSave uo;
            foreach (ObjTexture myuo in objs)
            {
                uo = TextureObjSave.CreateFrom(myuo);
                this.uniObjsSaved.Add(uo);
            }
        }

        public static string CreateFullPath(string fileName)
        {
            // A name containing a colon, such as a drive letter, is used as is. Any other name is
            // taken as relative to World.DirData, so "models\a.x" ends up under that folder.
            if (fileName.IndexOf(":") == -1)
                fileName = NLTexts.PathCombine(World.DirData, fileName);
            return fileName;
        }

        /// <summary>
        /// Goes through the same path resolution as Load(string), so a name that was saved can be
        /// loaded back with the same text.
        /// </summary>
        public void Save(string fileName)
        {
            NLFiles.SaveBinaryFile(CreateFullPath(fileName), this);
        }

        public static ModelItem Load(string fileName)
        {
            ModelItem mi = null;
            try
            {
                fileName = CreateFullPath(fileName);
                mi = (ModelItem)NLFiles.LoadBinaryFile(fileName);
            }
            catch (Exception ex)
            {
                // Every failure, including a missing file or a wrong object type, is rethrown with
                // the cause kept in InnerException.
                throw new Exception("LorleTo.ModelItem.Load(): Chyba pri nacitani modelu.", ex);
            }
            return mi;
        }

        public static ModelItem Load(VXPackLoader loader, string fileName)
        {
            // A null loader reads from disk instead of from a pack.
            if (loader == null)
                return Load(fileName);

            ModelItem mi = null;
            try
            {
                // If the entry is missing and the loader has exceptions disabled, LoadFile returns
                // null, LoadBinaryStream returns null, and this method returns null without
                // throwing.
                mi = (ModelItem)VXPackLoader.LoadBinaryStream(loader.LoadFile(fileName));
            }
            catch (Exception ex)
            {
                throw new Exception("LorleTo.ModelItem.Load(): Chyba pri nacitani modelu (s VXPackLoaderem).", ex);
            }
            return mi;
        }
    }

    /// <summary>
    /// To co se ulozi.
    /// TextureObj o 12 vertexech.
    /// </summary>
    [Serializable]
    public class TextureObjSave
    {
        public MyVector3[] body;
        public MyVector3 pozice;
        public MyVector3 rotate;
        public MyVector3 center;
        /// <summary>
        /// Samotny soubor.
        /// </summary>
        public int texture;
        /// <summary>
        /// Unikatni ID textury pouzite v objektu.
        /// </summary>
        public int ID;
        /// <summary>
        /// Je za scenou viditelny ?
        /// </summary>
        public bool visible;

        /// <summary>
        /// Index v poli
        /// </summary>
        public int index;
        /// <summary>
        /// Jmeno
        /// </summary>
        public string fileName;
        /// <summary>
        /// Jmeno s cestou.
        /// </summary>
        public string fileNameFull;
        /// <summary>
        /// Velikost
        /// </summary>
        public int size;
        public int size2;
        public int size3;
        public string data1;
        public string data2;
        public int imgX1;
        public int imgX2;
        public int imgX3;

        public ArrayList arrayData;

        public TextureObjSave()
        {
            // Room for four corners only. CreateFrom copies uo.bod.Length points, so bod must have
            // at most four.
            this.body = new MyVector3[4];
            this.arrayData = new ArrayList();
        }

        /// <summary>
        /// Z ulozenych udaju vytvori unikatni cislo.
        /// </summary>
        public static int GetTextureID(string fileName, int fileSize)
        {
            // A null or empty name is replaced by text built from the tick count and the current
            // time, so such calls give a different ID each time. Otherwise equal name and size
            // give equal IDs: "a.tga" with size 1024 hashes the text "a.tga.1024".
            string n = fileName;
            if (n == null ||
                n == String.Empty)
                n = String.Format("{0}+{1}", System.Environment.TickCount.GetHashCode(),
                    System.DateTime.Now.GetHashCode());

            int tid = String.Format ("{0}.{1}", n, fileSize).GetHashCode();
            return tid;
        }

        public static TextureObjSave CreateFrom(ObjTexture uo)
        {
            TextureObjSave uo2 = new TextureObjSave();
            uo2.pozice = new MyVector3(uo.x, uo.y, uo.z);
            uo2.center = new MyVector3(uo.Center.X, uo.Center.Y, uo.Center.Z);

            uo2.arrayData = new ArrayList();
            // The first eight txp values are stored boxed, in order. GetTexPlaces reads them back
            // as float in the same order.
            for (int i = 0; i < 8; i++)
                uo2.arrayData.Add(uo.txp [i]);

            // Runs before bod is copied below; keep that order so the saved corners are read after
            // this call.
            uo.ComputeRealAxis();
            for (int i = 0; i < uo.bod.Length; i++)
                uo2.body[i] = new MyVector3(uo.bod[i].X, uo.bod[i].Y, uo.bod[i].Z);

            uo2.visible = uo.Visible;
            // MyTexture must be set, or this line throws.
            uo2.texture = uo.MyTexture.Id;
            uo2.ID = uo.TextureID;
            return uo2;
        }

        public float[] GetTexPlaces()
        {
            float[] myTex = new float[8];
            try
            {
                // Each item must be a boxed float. Fewer than eight items, a null list or any
                // other boxed type makes the method return null rather than throw, so callers must
                // check for null.
                for (int i = 0; i < 8; i++)
                    myTex[i] = (float)arrayData[i];
            }
            catch
            {
                myTex = null;
            }
            return myTex;
        }
    }

    /// <summary>
    /// Ukaldani textur.
    /// </summary>
    [Serializable]
    public class TextureSaveItem
    {
        /// <summary>
        /// Data textury *.TGA.
        /// </summary>
        public byte[] textureData;

        /// <summary>
        /// Index v poli
        /// </summary>
        public int index;
        /// <summary>
        /// Jmeno
        /// </summary>
        public string fileName;
        /// <summary>
        /// Jmeno s cestou.
        /// </summary>
        public string fileNameFull;
        public int size;
        public string data1;
        public string data2;
        public int imgX1;
        public int imgX2;
        public int imgX3;

        public ArrayList arrData;

        public TextureSaveItem()
        {
            this.arrData = new ArrayList();
        }
    }
}
