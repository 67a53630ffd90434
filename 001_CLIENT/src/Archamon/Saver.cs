using System;
using Britetix.LorleTo;
using ZalviTo;

namespace Archamon {
    /// <summary>
    /// Ulozene hry (slozka Data.DirSaved).
    /// </summary>
    public class Saver {
        /// <summary>Nacte stav hry (GameObj) ulozene hry; false, neni-li ulozena</summary>
        public bool LoadGame(string name) {
            string file = NLTexts.PathCombine(Data.DirSaved, name);
            // A missing save returns false and leaves Data.gameObj unchanged.
            if (!System.IO.File.Exists(file)) return false;
            // The cast throws if the file holds an object of another type; Data.gameObj is then
            // not replaced.
            Data.gameObj = (GameObj)NLFiles.LoadBinaryFile(file);
            return true;
        }
    }

    /// <summary>
    /// Jeden snimek zaznamu kamery pro benchmark.
    /// </summary>
    [Serializable]
    public class VideoItem {
        /// <summary>
        /// The class is Serializable, so any field added here must be serializable too.
        /// </summary>
        public MyVector3 pos;
        public MyVector3 ang;
    }
}
