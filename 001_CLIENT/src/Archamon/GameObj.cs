/*
 * Holds game state and the map-object logic around it. GameObj is the serializable record of
 * nations, buildings, stores, day and turn. Building and store Ids come from list counts, so they
 * are 1-based and sequential while nothing is removed. CreateBuilding adds a BuildItem, a linked
 * StoreItem for type 2, and stamps the cell. CreateCastle stamps wall cells and adds one model to
 * EngineMap.Objects, which ArchaEngine.InitBuffers copies later. GameStart finds the flattest
 * castle square, and Menus lists a store's material counts.
 */
using System;
using System.Collections;
using System.Drawing;
using Microsoft.DirectX;
using Britetix.LorleTo;
using Britetix.LorleTo.Objects;

namespace Archamon {
    /// <summary>
    /// Stav hry: narody, budovy, sklady, den a kolo.
    /// </summary>
    [Serializable]
    public class GameObj {
        /// <summary>Narod hrace</summary>
        public int NowNation;
        /// <summary>
        /// Den starts at 0, so the first date shown is the start date itself.
        /// </summary>
        public int Den = 0, Kolo = 1;
        private static readonly DateTime start = new DateTime(1250, 3, 21);
        private ArrayList nations = new ArrayList();
        internal ArrayList builds = new ArrayList();
        internal ArrayList stores = new ArrayList();

        public void AddNation(NationItem ni) { nations.Add(ni); }

        public void NextDen() { Den++; }

        public void NextTurn() { Kolo++; }

        /// <summary>Herni datum do panelu</summary>
        public string DatumStr {
            // Shows day, month and year without leading zeros, then the turn number.
            get { return string.Format("{0:d. M. yyyy}  (kolo {1})", start.AddDays(Den), Kolo); }
        }

        /// <summary>
        /// Linear search; returns null when no building has that id, which IsMyBuild relies on.
        /// </summary>
        public BuildItem GetBuild(int id) {
            foreach (BuildItem b in builds)
                if (b.Id == id) return b;
            return null;
        }

        public StoreItem GetStore(int id) {
            foreach (StoreItem s in stores)
                if (s.Id == id) return s;
            return null;
        }
    }

    [Serializable]
    public class NationItem {
        public int Id;
        public string Panovnik;
        public Color NatColor;
        public NationItem(int id) { Id = id; }
    }

    /// <summary>Budova na mape (BuildTypeId 1 hrad, 2 sklad, dalsi viz Prototypes); NextId = navazny objekt (sklad)</summary>
    [Serializable]
    public class BuildItem {
        /// <summary>
        /// NextId holds the StoreItem Id for type 2; for other types it stays 0.
        /// </summary>
        public int Id, BuildTypeId, NextId, Nation, X, Y;
    }

    /// <summary>Sklad: pocty materialu podle TypeMaterial.Id</summary>
    [Serializable]
    public class StoreItem {
        public int Id;
        /// <summary>
        /// 64 slots indexed by material id; Menus reads indexes 1..18.
        /// </summary>
        public int[] Pocty = new int[64];
    }

    /// <summary>
    /// Zacatek hry.
    /// </summary>
    public class GameStart {
        /// <summary>
        /// Nejrovnejsi misto pro hrad velikosti size x size do vzdalenosti radius od (x, y).
        /// </summary>
        public static Point FindOptimalCastlePlace(int x, int y, int size, int radius) {
            Point best = new Point(x, y);
            // Any finite sum beats float.MaxValue, so the first candidate is taken; ties keep the
            // earlier candidate in scan order.
            float bestDiff = float.MaxValue;
            // Checks (2*radius+1)^2 origins of size*size cells each, e.g. radius 5 and size 6 give
            // 121 × 36 = 4356 samples.
            for (int i = x - radius; i <= x + radius; i++)
                for (int j = y - radius; j <= y + radius; j++) {
                    float diff = 0;
                    for (int a = 0; a < size; a++)
                        for (int b = 0; b < size; b++) {
                            int mx = i + a, my = j + b;
                            Mapa.GetOnlyMapXY(ref mx, ref my);
                            // Each cell is sampled at its centre.
                            diff += VXMaps.GetTerrDiff(Data.mapa.Teren, (mx + 0.5f) * World.Unit, (my + 0.5f) * World.Unit);
                        }
                    if (diff < bestDiff) {
                        bestDiff = diff;
                        best = new Point(i, j);
                    }
                }
            int bx = best.X, by = best.Y;
            // The search uses raw i and j; only the returned origin goes through GetOnlyMapXY.
            Mapa.GetOnlyMapXY(ref bx, ref by);
            return new Point(bx, by);
        }
    }

    /// <summary>
    /// Hradby.
    /// </summary>
    public class Walls {
        public const int CastleSize = 6;

        /// <summary>
        /// Postavi hrad (ctverec hradeb CastleSize, pri EngineMap.FirstBuild i sklad uvnitr). Vraci volna mista uvnitr.
        /// </summary>
        public static ArrayList CreateCastle(int x, int y, int typ, int nation) {
            ArrayList model = new ArrayList();
            // n is the last index of the square, 5 for CastleSize 6.
            int n = CastleSize - 1;
            for (int i = 0; i <= n; i++)
                for (int j = 0; j <= n; j++) {
                    // Only border cells pass: a 6x6 square gives 20 wall cells and skips the 4x4
                    // interior.
                    if (i != 0 && j != 0 && i != n && j != n) continue;
                    int mx = x + i, my = y + j;
                    Mapa.GetOnlyMapXY(ref mx, ref my);
                    MapItem mi = Data.mapa.GetMapItem(mx, my);
                    mi.objTyp = MapObjTypes.Zed;
                    // For a wall, objId holds the nation, not a building id.
                    mi.objId = nation;
                    float h = Data.mapa.GetHeight(mx * World.Unit, my * World.Unit);
                    model.Add(VXModelling.GetWallItem(mx * World.Unit, h, my * World.Unit, (mx + 1) * World.Unit, h + World.Unit, my * World.Unit,
                        World.Textures == null ? null : World.Textures[Data.TexsBuffer[4]]));
                }
            // The whole castle is one model list in EngineMap.Objects.
            EngineMap.Objects.Add(model);
            // The store goes on the first interior cell (x+1, y+1), and CreateBuilding takes its
            // nation from GameObj.NowNation, not from the nation argument.
            if (EngineMap.FirstBuild) EngineMap.CreateBuilding(x + 1, y + 1, 2);
            ArrayList free = new ArrayList();
            // Returns the interior diagonal from (x+2, y+2) to (x+n-1, y+n-1); for size 6 that is
            // 3 cells, leaving out the store cell.
            for (int i = 2; i < n; i++) {
                int mx = x + i, my = y + i;
                Mapa.GetOnlyMapXY(ref mx, ref my);
                free.Add(new Point(mx, my));
            }
            return free;
        }
    }

    /// <summary>
    /// Objekty na mape: budovy a materialy.
    /// </summary>
    public class EngineMap {
        /// <summary>Stavi se prvni budovy naroda (hrad se skladem)</summary>
        public static bool FirstBuild = false;
        /// <summary>Modely staveb (ArrayList ObjTexture), ArchaEngine je prida do sceny</summary>
        internal static ArrayList Objects = new ArrayList();

        public static BuildItem CreateBuilding(int x, int y, int typ) {
            GameObj go = Data.gameObj;
            BuildItem bi = new BuildItem();
            // The Id is taken before the add, e.g. with 3 buildings the new one gets 4.
            bi.Id = go.builds.Count + 1;
            bi.BuildTypeId = typ;
            bi.Nation = go.NowNation;
            Mapa.GetOnlyMapXY(ref x, ref y);
            bi.X = x;
            bi.Y = y;
            if (typ == 2) {
                StoreItem si = new StoreItem();
                si.Id = go.stores.Count + 1;
                go.stores.Add(si);
                bi.NextId = si.Id;
            }
            go.builds.Add(bi);
            // Overwrites whatever the cell held before.
            MapItem mi = Data.mapa.GetMapItem(x, y);
            mi.objTyp = MapObjTypes.Budova;
            mi.objId = bi.Id;
            return bi;
        }

        /// <summary>Lozisko materialu typu typMat</summary>
        public static void CreateMaterialOnMap(int x, int y, int typMat) {
            // Unlike CreateBuilding, the coordinates are not passed through GetOnlyMapXY.
            MapItem mi = Data.mapa.GetMapItem(x, y);
            mi.objTyp = MapObjTypes.Material;
            mi.objId = typMat;
        }

        public static bool IsMyBuild(MapItem mi) {
            if (mi.objTyp != MapObjTypes.Budova) return false;
            BuildItem bi = Data.gameObj.GetBuild(mi.objId);
            // Also false for a building id missing from GameObj.builds.
            return bi != null && bi.Nation == Data.gameObj.NowNation;
        }

        public static bool IsMaterial(MapItem mi) {
            return mi.objTyp == MapObjTypes.Material;
        }
    }

    /// <summary>
    /// Herni menu otevirana z mapy (sklad).
    /// </summary>
    public class Menus {
        internal static VXMenu Menu;
        internal static bool IsOpen;
        private static StoreItem store;

        /// <summary>Otevre menu skladu se seznamem materialu a jejich poctu</summary>
        public static void OpenMenu_Store(StoreItem si) {
            // A null store does nothing and leaves any open menu as it is.
            if (si == null) return;
            store = si;
            // Each opening builds a new VXMenu and attaches the click handler to it.
            Menu = new VXMenu(World.DefaultSprite, World.Textures);
            Menu.AddMenuTextures(NLPath("menu_back1.tga"), NLPath("menu_bord1.tga"));
            Menu.OnClickButton += new EventHandler(Menu_OnClickButton);
            Menu.NewForm("sklad", 1);
            Menu.SetEditForm("sklad");
            Menu.SetGrid(1, 1);
            Menu.AddDesk("deska_sklad", 64, int.MinValue, int.MinValue, 8, 6, false);
            Rectangle r = Menu.GetLastDesk;
            Menu.TextColor = Color.Yellow;
            Menu.AddLabel("lab_title", "Zboží ve skladě", "archa_small", int.MinValue, 20);
            int col = 0, row = 0;
            // Lists materials 1 to 18, or fewer if TypeMaterials has fewer entries; id 0 is
            // skipped.
            for (int i = 1; i < TypeMaterials.Count && i < 19; i++) {
                Menu.AddLabel("lab_" + i, string.Format("{0}: {1} x", TypeMaterials.GetTypeMaterial(i).Title, si.Pocty[i]),
                    "archa_small", 30 + col * 160, 50 + row * 22, false);
                // Nine rows per column, so item 10 starts column 1 at x = 190.
                if (++row > 8) { row = 0; col++; }
            }
            // The button is centred on the desk rectangle, 50 px above its bottom edge.
            Menu.AddButton("ok", "Zavřít", "archa_small", Data.TexsBuffer[9], r.Width / 2 - 50, r.Height - 50, 100, 30);
            Menu.SetShowForm("sklad");
            IsOpen = true;
        }

        private static string NLPath(string file) { return ZalviTo.NLTexts.PathCombine(Data.DirData, file); }

        internal static void ControllingMenu(int mx, int my, int button) {
            // Does nothing while the menu is closed, so Menu may still be null before the first
            // opening.
            if (IsOpen) Menu.ControllingMenu(mx, my, button, 1);
        }

        internal static void ShowMenu() {
            if (IsOpen) Menu.ShowMenu(1);
        }

        private static void Menu_OnClickButton(object sender, EventArgs e) {
            // Only the store's ok button closes the menu, and closing only clears IsOpen.
            if (sender.ToString() == "sklad:ok") IsOpen = false;
        }
    }
}
