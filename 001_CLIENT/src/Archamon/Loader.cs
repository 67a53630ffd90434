using System;
using System.Collections;
using Britetix.LorleTo;
using ZalviTo;

namespace Archamon {
    /// <summary>
    /// Informace o prubehu nacitani pro _Form_Loader.
    /// </summary>
    public class LoaderInfoItem {
        public int perc;
        public string text;

        public LoaderInfoItem(int perc, string text) {
            this.perc = perc;
            this.text = text;
        }
    }

    /// <summary>
    /// Nacitani typu (prototypy, materialy) a textur hry do Data.TexsBuffer.
    /// </summary>
    public class Loader {
        /// <summary>Dalsi polozka nacitani (sender = text)</summary>
        public event EventHandler OnLoaderNext;
        /// <summary>Pocet polozek nacitani (sender = int)</summary>
        public event EventHandler OnLoaderSet;
        /// <summary>Procenta a text (sender = LoaderInfoItem)</summary>
        public event EventHandler OnLoaderInfo;

        /// <summary>Textury hry: index v Data.TexsBuffer a soubor v Data.DirData</summary>
        public static readonly object[] Textures = {
            1, "cursor1.tga", 2, "gamebar.tga", 3, "stex_terrain.tga", 4, "zed.tga", 5, "strom.tga", 6, "clovek.tga",
            7, "menu_back1.tga", 8, "menu_bord1.tga", 9, "menu_button1.tga",
            10, "hodiny.tga", 11, "laptop.tga", 12, "lebka.tga",
            20, "ik_stavejdum.tga", 21, "ik_nahrnuj.tga", 22, "ik_trans_hrad.tga", 23, "ik_KOPEJ.tga",
            24, "ik_lov.tga", 25, "ik_do_roboty.tga", 26, "ik_z_roboty.tga", 27, "ik_jdi.tga",
            30, "material.tga", 99, "ruka.tga", 151, "help_back.tga" };

        /// <summary>
        /// Nacte prototypy objektu a typy materialu.
        /// </summary>
        public void LoadingTypes() {
            // Cleared first, so calling this again does not duplicate entries.
            Prototypes.Clear();
            // The array position becomes the Id. BuildTypeId relies on 1 = hrad and 2 = sklad.
            string[] protos = { "nic", "hrad", "sklad", "dum", "pila", "zed", "vez", "brana", "pole", "studna", "strom", "kamen" };
            for (int i = 0; i < protos.Length; i++)
                Prototypes.Add(new Prototype(i, protos[i]));
            TypeMaterials.Clear();
            string[] mats = { "nic", "drevo", "kamen", "hlina", "pisek", "jil", "zelezna ruda", "zelezo", "med", "zlato",
                "stribro", "uhli", "sul", "obili", "mouka", "chleb", "maso", "ryby", "kmeny", "prkna", "cihly", "sklo",
                "nastroje", "zbrane", "kuze", "latka", "pivo", "vino" };
            for (int i = 0; i < mats.Length; i++)
                TypeMaterials.Add(new TypeMaterial(i, mats[i], 30));
        }

        /// <summary>
        /// Nacte textury hry (z packu Data.pakLoaderData, nebo ze slozky Data.DirData) a hlasi prubeh.
        /// </summary>
        public void LoadTextures() {
            // 23 pairs, so the progress count is 23.
            int count = Textures.Length / 2;
            // The sender is the boxed int count, raised before the first OnLoaderNext.
            if (OnLoaderSet != null) OnLoaderSet(count, null);
            for (int i = 0; i < Textures.Length; i += 2) {
                string file = (string)Textures[i + 1];
                if (OnLoaderNext != null) OnLoaderNext(file, null);
                Data.TexsBuffer[(int)Textures[i]] = World.AddTexture(VXTexStores.System, Data.pakLoaderData, file);
            }
            if (OnLoaderInfo != null) OnLoaderInfo(new LoaderInfoItem(80, "Textury nahrány."), null);
        }
    }

    /// <summary>Prototyp objektu mapy</summary>
    public class Prototype {
        public int Id;
        public string Nazev;
        public Prototype(int id, string nazev) { Id = id; Nazev = nazev; }
    }

    public class Prototypes {
        private static ArrayList list = new ArrayList();
        internal static void Clear() { list.Clear(); }
        internal static void Add(Prototype p) { list.Add(p); }

        /// <summary>Prototyp podle id, neznamy je "nic"</summary>
        public static Prototype GetPrototype(int id) {
            foreach (Prototype p in list)
                if (p.Id == id) return p;
            // Returns a new "nic" item rather than null, so callers can read Nazev directly.
            return new Prototype(0, "nic");
        }
    }

    /// <summary>Typ materialu (surovina, zbozi)</summary>
    public class TypeMaterial {
        public int Id;
        public string Title;
        /// <summary>Index v Data.TexsBuffer</summary>
        public int TextureId;
        public TypeMaterial(int id, string title, int textureId) { Id = id; Title = title; TextureId = textureId; }
    }

    public class TypeMaterials {
        private static ArrayList list = new ArrayList();
        internal static void Clear() { list.Clear(); }
        internal static void Add(TypeMaterial t) { list.Add(t); }
        /// <summary>
        /// Includes id 0 (nic), so with the list above Count is 28.
        /// </summary>
        public static int Count { get { return list.Count; } }

        /// <summary>Material podle id, neznamy je "nic"</summary>
        public static TypeMaterial GetTypeMaterial(int id) {
            foreach (TypeMaterial t in list)
                if (t.Id == id) return t;
            return new TypeMaterial(0, "nic", 30);
        }
    }
}
