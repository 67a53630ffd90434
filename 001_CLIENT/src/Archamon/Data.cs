using System;
using System.Drawing;
using Microsoft.DirectX.Direct3D;
using Britetix.LorleTo;

namespace Archamon {
    /// <summary>
    /// Spolecna data hry (stav hry, mapa, textury, nastaveni).
    /// </summary>
    public class Data {
        /// <summary>Soubor s hernim fontem (pro ArchaSystem.InitFonts)</summary>
        public static string FontArchaReal = "archa.ttf";
        /// <summary>Jmeno herniho fontu (neni-li nainstalovan, pouzije se Arial)</summary>
        public static string FontArcha = "Archa";

        /// <summary>
        /// One shared generator, so callers do not create several seeded alike.
        /// </summary>
        public static Random MyRnd = new Random();
        /// <summary>Pack s daty, null = data primo ze slozky DirData</summary>
        public static VXPackLoader pakLoaderData = null;
        /// <summary>Jmeno ulozene hry, prazdne = nova hra</summary>
        public static string GameName = string.Empty;
        public static string DirData = string.Empty;
        public static string DirSaved = string.Empty;

        public static Mapa mapa;
        public static GameObj gameObj;
        public static ArchaEngine engine;
        public static SegmentSystem Segms;

        /// <summary>Indexy textur hry ve World.Textures (viz Loader.Textures)</summary>
        public static int[] TexsBuffer = new int[200];
        public static Effect EffLight;

        /// <summary>Napovedy k tlacitkum menu</summary>
        public static string[] Helps = new string[20];

        public static bool ShowInfo = false;
        public static bool EnableControlling = true;
        public static int _SegmentRefresh, _CreBuffCreated, _CreBuffLoaded;

        // minimapa v hernim panelu
        public static VXTexture gameMap;
        public static Rectangle gameMapLoc;
        /// <summary>
        /// Stays 220 unless something assigns it.
        /// </summary>
        public static byte gameMapLig = 220;

        // kamera nad terenem
        public static float myVyska = 20, px, py, terenVyska;
        /// <summary>
        /// Controlling clamps myVyska to this range every frame; the default 20 lies inside it.
        /// </summary>
        public static float MinAltitude = 5, MaxAltitude = 40;

        private static Color[] natColors = { Color.Red, Color.Blue, Color.Yellow, Color.Green, Color.Purple, Color.Orange };

        /// <summary>Barva naroda</summary>
        public static Color GetNatColor(int index) {
            // Wraps around the six colours: index 6 gives Red again, 7 gives Blue.
            return natColors[index % natColors.Length];
        }

        /// <summary>
        /// Fills only help texts 10 and 11; the other entries stay null.
        /// </summary>
        static Data() {
            Helps[10] = "Stavba: vyber misto a postav novou budovu.";
            Helps[11] = "Jdi: zrusi ukol vybrane bytosti.";
        }
    }
}
