/*
 * Packs many files into one data file (.vpa) and a separate header file (.vph), then reads them
 * back. VXPacking appends each file's raw bytes to the data stream in call order and records a
 * VXPackItem holding its encrypted relative name, size and offset. FinishPacking serializes a
 * VXPackHeader with that list and the encrypted password, and closes the data stream. VXPackLoader
 * deserializes the header and checks the password. It then decrypts the names, and for each
 * request finds the matching item and reads its byte range from the data file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using ZalviTo;
using Microsoft.DirectX.Direct3D;

namespace Britetix.LorleTo
{
    /// <summary>
    /// Co je ulozeno v jednom souboru.
    /// </summary>
    [Serializable]
    public class VXPackItem
    {
        /// <summary>
        /// Both names hold encrypted text from the constructor; lookups use FileNameFull instead.
        /// </summary>
        internal string fileName, fileNamefull;
        /// <summary>
        /// Velikost v bajtech. --
        /// </summary>
        public long fileSize;
        /// <summary>
        /// Kde zacina v PACK souboru. --
        /// </summary>
        public long fileStart;

        public string FileNameFull
        {
            get { return this._realNameFull; }
        }
        /// <summary>
        /// Serialized while still empty; it gets the plain path only when
        /// VXPackHeader.DecryptedData runs after loading.
        /// </summary>
        internal string _realNameFull = string.Empty;

        /// <summary>
        /// AddFile passes the lowercased path relative to the pack root.
        /// </summary>
        public VXPackItem(string fileNamefull)
        {
            this.fileNamefull = VXPackHeader.MyCrypting(fileNamefull);
            this.fileName = VXPackHeader.MyCrypting(NLTexts.GetOnlyFile(fileNamefull));
        }
    }

    /// <summary>
    /// Obsah souboru *.PAK je tento objekt.
    /// </summary>
    [Serializable]
    internal class VXPackHeader
    {
        /// <summary>
        /// Key and vector are used in both directions, so a header must be read with the same pair
        /// it was written with.
        /// </summary>
        internal const string MyVector = "YOUR_IV_HERE";
        internal const string MyKey = "YOUR_KEY_HERE";
        public ArrayList headerList;
        /// <summary>
        /// True only for a non-null, non-empty password.
        /// </summary>
        public bool crypted;
        /// <summary>
        /// Je zakryptovano.
        /// </summary>
        private string password;

        public VXPackHeader(ArrayList list, string passw)
        {
            this.headerList = list;
            this.crypted = passw != null && passw.Length > 0;
            this.password = MyCrypting(passw);
        }

        /// <summary>
        /// Decrypted header.
        /// </summary>
        internal void DecryptedData()
        {
            // Must run before any lookup, because FileNameFull stays empty until then.
            foreach (VXPackItem pi in this.headerList)
                pi._realNameFull = MyDecrypting(pi.fileNamefull);
        }

        /// <param name="passw">Heslo k challengi.</param>
        /// <returns>True pokud je heslo spravne.</returns>
        internal bool TestPassword(string passw)
        {
            // A header without a password accepts any password, including null.
            if (!crypted) return true;
            // Compares encrypted forms; this relies on the same input producing the same output
            // under the fixed key and vector.
            string s = MyCrypting(passw);
            return s == this.password;
        }

        internal static string MyCrypting(string normalStr)
        {
            NLCrypts nc = new NLCrypts();
            nc.MyVector = MyVector;
            return nc.Crypt(normalStr, MyKey, string.Empty);
        }

        internal static string MyDecrypting(string cryptedStr)
        {
            NLCrypts nc = new NLCrypts();
            nc.MyVector = MyVector;
            return nc.Decrypt(cryptedStr, MyKey, string.Empty);
        }
    }

    /// <summary>
    /// Pouzivane pro BAKOVANI textur a jinych souboru.
    /// </summary>
    public class VXPacking
    {
        /// <summary>
        /// .VPA
        /// </summary>
        public const string ExtPacked = ".vpa";
        /// <summary>
        /// .VPH
        /// </summary>
        public const string ExtHead = ".vph";

        private string rootPath;

        /// <summary>
        /// Soubor s daty.
        /// </summary>
        private string filePack;
        /// <summary>
        /// Soubor s headerem.
        /// </summary>
        private string fileHead;
        private FileStream fsData;
        private ArrayList headFile;

        private string passw = string.Empty;
 
        /// <summary>
        /// rootPath = where original files
        /// file = jmeno bez koncovky
        /// </summary>
        public VXPacking(string rootPath, string file)
        {
            // Lowercased so that the Replace in AddFile, which runs on lowercased paths, can
            // match.
            this.rootPath = rootPath.ToLower();
            this.filePack = file + VXPacking.ExtPacked;
            this.fileHead = file + VXPacking.ExtHead;

            // Any failure here, such as a missing file, is ignored; FileMode.Create truncates
            // anyway.
            try { System.IO.File.Delete(this.filePack); }
            catch { }

            // Stays open across every AddFile call until FinishPacking closes it.
            this.fsData = new FileStream(this.filePack, FileMode.Create, FileAccess.Write);
            this.headFile = new ArrayList();
        }

        /// <summary>
        /// Nastaveni hesla pred jakoukoli dalsi operaci. Veci se zakryptuji.
        /// </summary>
        public void SetPassword(string passw)
        {
            // Only FinishPacking reads the password, so it must be set before that call.
            this.passw = passw;
        }

        /// <summary>
        /// Zavrit a ulozit na disk.
        /// </summary>
        public void FinishPacking()
        {
            VXPackHeader vph = new VXPackHeader(this.headFile, this.passw);
            try
            {
                // The finally block closes the data stream even if saving the header throws.
                NLFiles.SaveBinaryFile(this.fileHead, vph);
            }
            finally
            {
                this.fsData.Close();
            }
        }

        /// <summary>
        /// Pridani noveho souboru do PACK.
        /// </summary>
        public void AddFile(string fileName)
        {
            // Lowercased so that the loader, which lowercases requests too, finds the entry.
            fileName = fileName.ToLower();

            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            int fsLen = (int)fs.Length;

            // The offset is the current end of the pack. For example, a 1000-byte first file
            // starts at 0 and the next file at 1000. The int casts limit sizes and offsets to int
            // range.
            int cursor = (int)this.fsData.Position;
            byte[] data = new byte[fsLen];
            fs.Read(data, 0, fsLen);
            this.fsData.Write(data, 0, fsLen);
            fs.Close();

            // For example, root "c:\data" and file "c:\data\tex\a.tga" give "\tex\a.tga", then
            // "tex\a.tga" after the leading slash is removed.
            fileName = fileName.Replace(this.rootPath, "");
            if (fileName.StartsWith("\\"))
                fileName = fileName.Remove(0, 1);

            VXPackItem vpi = new VXPackItem(fileName);
            vpi.fileSize = fsLen;
            vpi.fileStart = cursor;
            this.headFile.Add(vpi);
        }
    }

    /// <summary>
    /// Pro loadovani.
    /// </summary>
    public class VXPackLoader
    {
        /// <summary>
        /// .VPA
        /// </summary>
        public const string ExtPacked = ".vpa";
        /// <summary>
        /// .VPH
        /// </summary>
        public const string ExtHead = ".vph";

        private string filePacked, fileHeader;
        /// <summary>
        /// When false, a missing file yields null from LoadFile and an empty string from
        /// LoadFileAsText instead of an exception.
        /// </summary>
        public bool Enable_Exceptions = true;

        private ArrayList headerData;

        /// <summary>
        /// Appends ".vpa" and ".vph" to one base name.
        /// </summary>
        public VXPackLoader(string packedHeaderFile, string passWord) 
            : this(packedHeaderFile + VXPackLoader.ExtPacked, packedHeaderFile + VXPackLoader.ExtHead, passWord)
        {
        }

        public VXPackLoader(string packedFile, string headerFile, string passWord)
        {
            this.filePacked = packedFile;
            this.fileHeader = headerFile;

            try
            {
                // A wrong password or any other failure ends up wrapped in a single exception
                // whose message includes the inner one.
                VXPackHeader vph = (VXPackHeader)NLFiles.LoadBinaryFile(this.fileHeader);
                if (!vph.TestPassword(passWord))
                    throw new Exception("LorleTo.VXPack.VXPackLoader(): PAK header vyzaduje spravne heslo !");

                // Names are decrypted only after the password is accepted.
                vph.DecryptedData();

                this.headerData = vph.headerList;
            }
            catch (Exception ex)
            {
                throw new Exception("LorleTo.VXPack.VXPackLoader(): Chybny format hlavickoveho (header) souboru: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// When empty, requested names are looked up as given; otherwise they are prefixed with
        /// this folder.
        /// </summary>
        private string folderData = string.Empty;

        /// <summary>
        /// Musi se nastavit, jinak nakladani souboru bude NULL.
        /// </summary>
        public void SetDataFolder(string folderData)
        {
            this.folderData = folderData.ToLower();
        }

        /// <returns>Nebo null kdyz se nic nenacte !!!</returns>
        private byte[] LoadFileCore(string file)
        {
            // Lowercased to match the lowercased names stored by AddFile.
            file = file.ToLower();
            if (this.folderData != string.Empty) 
                file = NLTexts.PathCombine(this.folderData, file);

            VXPackItem item = null;
            // Linear scan; if a name occurs twice, the entry added first wins.
            foreach (VXPackItem pi in this.headerData)
                if (pi.FileNameFull == file)
                {
                    item = pi;
                    break;
                }
            if (item == null)
            {
                if (Enable_Exceptions)
                    throw new Exception("LorleTo.VXPack.LoadFileCore(): Tento soubor nebyl v PACKU nalezen !");
                return null;
            }

            // Opens the data file on every call and reads exactly the stored size from the stored
            // offset.
            FileStream fs = new FileStream(filePacked, FileMode.Open, FileAccess.Read);
            fs.Position = item.fileStart;

            long size = item.fileSize;
            byte[] data = new byte[size];

            fs.Read(data, 0, (int)size);
            fs.Close();

            return data;
        }

        /// <summary>
        /// Nacte soubor ze soubory vrati Stream k jeho obsah.
        /// </summary>
        /// <returns>Nebo NULL kdyz je stream prazdny.</returns>
        public MemoryStream LoadFile(string file)
        {
            byte[] data = this.LoadFileCore(file);
            if (data == null) return null;
            MemoryStream stream = new MemoryStream(data);
            return stream;
        }

        public string LoadFileAsText(string file)
        {
            byte[] data = this.LoadFileCore(file);
            // A missing file gives an empty string rather than null; bytes are decoded with
            // Encoding.Default.
            if (data == null) return String.Empty;

            string txt = System.Text.Encoding.Default.GetString(data);
            return txt;
        }

        /// <summary>
        /// Returns null for a null stream, so ModelItem.Load with a loader passes a missing file
        /// through as null. The stream is closed after deserializing.
        /// </summary>
        public static object LoadBinaryStream(Stream stream)
        {
            if (stream == null)
                return null;

            BinaryFormatter formatter = new BinaryFormatter();

            object obj = formatter.Deserialize(stream);
            stream.Close();
            return obj;
        }
    }
}
