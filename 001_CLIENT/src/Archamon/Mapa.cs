using System;
using System.Drawing;
using Britetix.LorleTo;

namespace Archamon {
    /// <summary>Druh objektu na policku mapy</summary>
    public enum MapObjTypes : byte { Nic = 0, Budova = 1, Material = 2, Zed = 3, Strom = 4 }

    /// <summary>
    /// Jedno policko herni mapy (co na nem stoji).
    /// </summary>
    public class MapItem {
        public int creId;
        public int objId;
        public MapObjTypes objTyp;

        /// <summary>Lze na policko vstoupit</summary>
        public bool IsFree { get { return creId == 0 && objTyp != MapObjTypes.Zed && objTyp != MapObjTypes.Budova; } }
    }

    /// <summary>
    /// Herni mapa: teren (BaseMapItem) a objekty (MapItem), mapa je nekonecna (okraje navazuji).
    /// </summary>
    public class Mapa {
        public static int MapX, MapY;
        public readonly int MapaX, MapaY;
        public BaseMapItem[,] Teren;
        private MapItem[,] items;

        public Mapa(int x, int y, BaseMapItem[,] teren) {
            // The static MapX and MapY are overwritten by every new Mapa, so the static
            // GetOnlyMapXY follows the last map built.
            MapX = MapaX = x;
            MapY = MapaY = y;
            Teren = teren;
            items = new MapItem[x, y];
            for (int i = 0; i < x; i++)
                for (int j = 0; j < y; j++)
                    items[i, j] = new MapItem();
        }

        /// <summary>Prevede souradnice na policko mapy (nekonecna mapa)</summary>
        public static void GetOnlyMapXY(ref int x, ref int y) {
            VXFces.ToInterval1(ref x, 0, MapX, MapX);
            VXFces.ToInterval1(ref y, 0, MapY, MapY);
        }

        public MapItem GetMapItem(int x, int y) {
            // Coordinates are wrapped before indexing, so callers may pass values outside the map.
            GetOnlyMapXY(ref x, ref y);
            return items[x, y];
        }

        /// <summary>Vyska terenu ve svete (x, z), i mimo mapu</summary>
        public float GetHeight(float x, float z) {
            float w = MapaX * World.Unit, h = MapaY * World.Unit;
            // The upper limit sits just below the map width, so sampling stays inside the last
            // cell.
            VXFces.ToIntervalF(ref x, 0, w - 0.01f, w);
            VXFces.ToIntervalF(ref z, 0, h - 0.01f, h);
            return VXMaps.GetTerrHeight(Teren, x, z);
        }

        /// <summary>
        /// Minimapa do herniho panelu: teren podle svetla, objekty a bytosti v barve naroda.
        /// </summary>
        public void RefreshGameMapTex() {
            Bitmap b = new Bitmap(MapaX, MapaY);
            for (int i = 0; i < MapaX; i++)
                for (int j = 0; j < MapaY; j++) {
                    MapItem mi = items[i, j];
                    int o = Teren[i, j].osvit;
                    // Example: osvit 200 gives (50, 140, 40). Color.FromArgb throws when a channel
                    // goes above 255, and green passes 255 once osvit is over 430.
                    Color c = Color.FromArgb(o / 4, o / 2 + 40, o / 5);
                    if (mi.objTyp == MapObjTypes.Zed) c = Color.Gray;
                    if (mi.objTyp == MapObjTypes.Budova) c = Color.SaddleBrown;
                    if (mi.objTyp == MapObjTypes.Material) c = Color.Gold;
                    if (mi.objTyp == MapObjTypes.Strom) c = Color.DarkGreen;
                    // A creature overrides any object colour. Nations are 1-based, while the
                    // colour index is 0-based.
                    if (mi.creId != 0) c = Data.GetNatColor(EngineCreature.GetCreature(mi.creId).Nation - 1);
                    // Rows are flipped so that larger j appears higher on the minimap.
                    b.SetPixel(i, MapaY - 1 - j, c);
                }
            // The old texture is released before it is replaced.
            if (Data.gameMap != null) Data.gameMap.Dispose();
            Data.gameMap = VXTextureEngine.LoadTextureFromImage(b);
            b.Dispose();
            // Always 120x120 with a 10 px margin at the bottom right, whatever the map size.
            Data.gameMapLoc = new Rectangle(World.ScreenW - 130, World.ScreenH - 130, 120, 120);
        }
    }

    /// <summary>
    /// Vygeneruje novou herni mapu.
    /// </summary>
    public class GenerateMap {
        /// <summary>
        /// Mapa sizeX x sizeY s kopci (vyska = prumerna kopcovitost), segmenty velikosti segSize a stromy.
        /// </summary>
        public void CreatePlayMap(int sizeX, int sizeY, int vyska, int segSize, int stromy) {
            World.MapSizeX = sizeX;
            World.MapSizeZ = sizeY;
            // Order matters: hills, then corner join and lighting, then surface textures, which
            // read the final heights.
            BaseMapItem[,] teren = BaseMapItem.CreateBaseMap(sizeX, sizeY, 0f, 2, 1);
            GenerateTerrain gt = new GenerateTerrain(teren, 8);
            gt.TerrainSoft = 0.8f;
            // Example: vyska 50 passes 10.
            gt.GenerateHills(vyska / 5);
            gt.FinalizeTerrain();
            gt.GenerateSurfaceTerrain();
            Data.mapa = new Mapa(sizeX, sizeY, teren);
            Data.Segms = new SegmentSystem(teren, segSize, segSize);
            for (int s = 0; s < stromy; s++) {
                // Random cells may repeat, so there can be fewer distinct trees than stromy.
                // Existing objects are overwritten.
                MapItem mi = Data.mapa.GetMapItem(Data.MyRnd.Next(sizeX), Data.MyRnd.Next(sizeY));
                mi.objTyp = MapObjTypes.Strom;
            }
        }
    }

    /// <summary>
    /// Teren mapy: kopce, vyhlazeni, osvit a textury povrchu.
    /// </summary>
    public class GenerateTerrain {
        /// <summary>
        /// Read only in FinalizeTerrain, so it must be set before that call.
        /// </summary>
        public float TerrainSoft = 1f;
        private BaseMapItem[,] map;
        private byte superTexSize;

        public GenerateTerrain(BaseMapItem[,] map, byte superTexSize) {
            this.map = map;
            this.superTexSize = superTexSize;
        }

        public void GenerateHills(int nadmVyska) {
            new VXDemoGenerateMap(map).GenerateHills(nadmVyska);
        }

        /// <summary>Spoji rohy policek (TerrainSoft zjemni kopce) a spocte osvit</summary>
        public void FinalizeTerrain() {
            VXMaps.AnalyzeTerrain(ref map, TerrainSoft, 0f);
            VXSvetylko.ApplySvetylko(map, 30f, 10f, 1f);
        }

        /// <summary>Textury povrchu: 1 trava, 2 skaly nad dvojnasobkem prumerne vysky, prechody v druhe urovni</summary>
        public void GenerateSurfaceTerrain() {
            float prumer = VXMaps.PrumernaKopcovitost(map);
            foreach (BaseMapItem bmi in map)
                bmi.texs[0] = (short)(bmi.Y > prumer * 2 ? 2 : 1);
            VXMapping mapping = new VXMapping(map, superTexSize);
            mapping.CreateTXPMap();
            mapping.CreateTXPMapBlurs(0, 1, 2, 3);
        }
    }
}
