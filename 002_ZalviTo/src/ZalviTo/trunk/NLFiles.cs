using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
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
            // FileMode.Create truncates any existing file before writing.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(fs, obj);
            }
        }

        /// <summary>
        /// Nacte objekt z binarniho souboru ulozeneho pres SaveBinaryFile.
        /// Pusti jen jednoduche typy, ArrayList/Hashtable, Color a typy aplikace (ne typy frameworku).
        /// </summary>
        public static object LoadBinaryFile(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // The binder must be set before Deserialize. Every type named in the stream passes
                // through it.
                formatter.Binder = new SavedTypesBinder();
                return formatter.Deserialize(fs);
            }
        }

        /// <summary>
        /// Povolene typy pri nacitani ulozenych souboru, jine odmitne.
        /// </summary>
        private class SavedTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // throwOnError is true, so a type that cannot be found throws instead of yielding
                // null.
                Type type = Type.GetType(typeName + ", " + assemblyName, true);
                if (!IsAllowed(type))
                    throw new SerializationException("ZalviTo.NLFiles: typ " + type.FullName + " nelze ze souboru nacist.");
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, recursively, so int[][] is checked down
                // to int.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                // Framework types outside this list are rejected because their assembly is in the
                // GAC. This includes generics such as List<T>. Delegates are rejected from any
                // assembly.
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(ArrayList) || type == typeof(Hashtable)
                    || type == typeof(System.Drawing.Color)
                    || (!type.Assembly.GlobalAssemblyCache && !typeof(Delegate).IsAssignableFrom(type));
            }
        }
    } // NLFiles
} // ZalviTo
