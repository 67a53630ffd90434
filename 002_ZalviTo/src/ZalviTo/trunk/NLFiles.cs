using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZalviTo
{
    /// <summary>
    /// Prace se soubory - ukladani a nacitani serializovanych objektu.
    /// </summary>
    public class NLFiles
    {
        public NLFiles()
        {
        }

        /// <summary>
        /// Ulozi objekt (musi byt [Serializable]) do binarniho souboru, soubor prepise.
        /// </summary>
        public static void SaveBinaryFile(string fileName, object obj)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(fs, obj);
            }
        }

        /// <summary>
        /// Nacte objekt z binarniho souboru ulozeneho pres SaveBinaryFile.
        /// </summary>
        public static object LoadBinaryFile(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                return formatter.Deserialize(fs);
            }
        }
    } // NLFiles
} // ZalviTo
