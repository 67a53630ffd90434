/*
 * Builds a small game in the engine's static global state and checks the map, castle, store
 * building, creatures, selection, date, click wrapping and file round-trips against it. NewGame
 * fills Data, World, EngineMap and EngineCreature, and four of the facts call it first. Those
 * classes are static, so the assembly attribute runs facts one at a time; otherwise they would
 * overwrite each other's world. The last fact creates a GameArchamon with a Direct3D device. It
 * sets private fields and calls private handlers by reflection to check when
 * Data.EnableControlling is switched off.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using Archamon;
using Britetix.LorleTo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ArchamonTests
{
    public class GameTests
    {
        /// <summary>
        /// Point returned by FindOptimalCastlePlace and passed to CreateCastle. Facts find the
        /// walls, the store and the material by fixed offsets from it, such as castle+(1,1) for the
        /// store.
        /// </summary>
        Point castle;
        /// <summary>
        /// Boxed Point values returned by CreateCastle, so every read needs a cast. Entries 0 and 1
        /// are the cells where NewGame puts the two creatures.
        /// </summary>
        ArrayList inside;

        /// <summary>Nova hra jako GameArchamon.StartingGame (bez zarizeni a sceny)</summary>
        void NewGame()
        {
            // These World settings are static and outlive earlier facts, so they are reset before
            // every build.
            World.Textures = null;
            World.Unit = 2f;
            World.EnableInfinityMap = true;
            new Loader().LoadingTypes();
            // The first two arguments give the 60×60 size that the first fact asserts. The other
            // numbers are not checked here.
            new GenerateMap().CreatePlayMap(60, 60, 25, 10, 12);
            Data.gameObj = new GameObj();
            // Nation 1 becomes current before anything is built. That is why the castle store
            // counts as "my" building until NowNation is changed.
            NationItem gni = new NationItem(1);
            Data.gameObj.NowNation = gni.Id;
            Data.gameObj.AddNation(gni);
            castle = GameStart.FindOptimalCastlePlace(30, 25, 6, 10);
            // FirstBuild is true only around CreateCastle and is cleared before CreateBuilding, so
            // the later building is made with it false.
            EngineMap.FirstBuild = true;
            inside = Walls.CreateCastle(castle.X, castle.Y, 0, 1);
            EngineMap.FirstBuild = false;
            EngineMap.CreateBuilding(castle.X + 7, castle.Y + 8, 4);
            // Only the first creature calls FindMyHome, and the first fact expects its home at
            // castle+(1,1). The second creature is created without looking for a home.
            Point p = (Point)inside[0];
            new Creature(1, 1, p.X, p.Y).FindMyHome();
            p = (Point)inside[1];
            new Creature(1, 1, p.X, p.Y);
            // The material sits at castle+(10,-2), outside the walls, and the first fact checks
            // that cell is Material.
            EngineMap.CreateMaterialOnMap(castle.X + 10, castle.Y - 2, 18);
        }

        [Fact]
        public void NewGameHasMapCastleStoreAndCreaturesOnFreeCells()
        {
            NewGame();
            Assert.Equal(60, Data.mapa.MapaX);
            Assert.Equal(60, Mapa.MapY);
            // The value only has to be positive, so a completely flat generated Teren fails here.
            Assert.True(VXMaps.PrumernaKopcovitost(Data.mapa.Teren) > 0);
            Assert.Equal(6, Data.Segms.SegmCountX);   // 60 policek po 10 = 6 segmentu az k okraji
            Assert.Equal(MapObjTypes.Zed, Data.mapa.GetMapItem(castle.X, castle.Y).objTyp);
            Assert.Equal(MapObjTypes.Zed, Data.mapa.GetMapItem(castle.X + 5, castle.Y + 3).objTyp);
            Assert.Equal(MapObjTypes.Material, Data.mapa.GetMapItem(castle.X + 10, castle.Y - 2).objTyp);
            // Creatures stand on two of these cells, yet objTyp stays Nic because a creature is
            // kept in the cell's creId, not in its object type.
            foreach (Point p in inside)
            {
                MapItem mi = Data.mapa.GetMapItem(p.X, p.Y);
                Assert.Equal(MapObjTypes.Nic, mi.objTyp);
            }
            Creature c = EngineCreature.GetCreature(Data.mapa.GetMapItem(((Point)inside[0]).X, ((Point)inside[0]).Y).creId);
            Assert.Equal(new Point(castle.X + 1, castle.Y + 1), c.Home);
        }

        [Fact]
        public void NextTurnMovesTheDate()
        {
            // Uses a fresh GameObj and no map. One NextDen followed by one NextTurn must give
            // exactly the expected text.
            GameObj go = new GameObj();
            string first = go.DatumStr;
            go.NextDen();
            go.NextTurn();
            Assert.NotEqual(first, go.DatumStr);
            Assert.Equal("22. 3. 1250  (kolo 2)", go.DatumStr);
        }

        [Fact]
        public void SelectedCreatureMovesOnlyToFreeCells()
        {
            NewGame();
            Point p = (Point)inside[0];
            int id = Data.mapa.GetMapItem(p.X, p.Y).creId;
            // Selecting by id fills CreSelect. MoveSelCreRel then moves by a relative step and
            // returns false, leaving the creature in place, when the target cell is taken.
            EngineCreature.SelectCreature(id, null);
            Assert.Equal(id, EngineCreature.CreSelect.ID);
            Assert.False(EngineCreature.MoveSelCreRel(-1, -1));    // sklad v rohu hradu
            Assert.False(EngineCreature.MoveSelCreRel(1, 1));      // druha bytost
            Assert.True(EngineCreature.MoveSelCreRel(1, 0));
            // A successful move clears creId on the old cell and writes it on the new one.
            Assert.Equal(0, Data.mapa.GetMapItem(p.X, p.Y).creId);
            Assert.Equal(id, Data.mapa.GetMapItem(p.X + 1, p.Y).creId);
            Assert.True(EngineCreature.MoveSelCreRel(1, 0));
            Assert.False(EngineCreature.MoveSelCreRel(1, 0));      // hradba
            // An x of p.X+62 on the 60-wide map lands on p.X+2 (62−60), which is the cell the
            // creature reached after its two steps.
            EngineCreature.SetSelPtsXY(1, p.X + 62, p.Y);
            Assert.Equal(new Point(p.X + 2, p.Y), EngineCreature.CreSelect.Cil);
            Assert.True(EngineCreature.CreSelect.HaveAnyCil);
            EngineCreature.SelCre_NoTask();
            Assert.False(EngineCreature.CreSelect.HaveAnyCil);
            // With no creature selected, moves return false instead of failing.
            EngineCreature.SelectCreature(null, null);
            Assert.False(EngineCreature.MoveSelCreRel(1, 0));
        }

        [Fact]
        public void StoreIsFoundOnlyInOwnStoreBuilding()
        {
            NewGame();
            // Cell castle+(1,1) holds a building of the current nation with BuildTypeId 2. Its
            // NextId finds a store record and NextId+1 finds none.
            MapItem mi = Data.mapa.GetMapItem(castle.X + 1, castle.Y + 1);
            Assert.True(EngineMap.IsMyBuild(mi));
            BuildItem bi = Data.gameObj.GetBuild(mi.objId);
            Assert.Equal(2, bi.BuildTypeId);
            Assert.NotNull(Data.gameObj.GetStore(bi.NextId));
            Assert.Null(Data.gameObj.GetStore(bi.NextId + 1));
            Assert.False(EngineMap.IsMyBuild(Data.mapa.GetMapItem(castle.X, castle.Y)));
            // Changing the current nation makes the same building foreign, so IsMyBuild depends on
            // NowNation and not only on the cell.
            Data.gameObj.NowNation = 2;
            Assert.False(EngineMap.IsMyBuild(mi));
        }

        [Fact]
        public void ClickItemWrapsTheCellIntoTheMap()
        {
            NewGame();
            // where keeps the raw cell and whereMap holds it wrapped onto the 60×60 map: x −1 → 59
            // (60−1), y 61 → 1 (61−60).
            ClickItem ci = new ClickItem(1, new Point(-1, 61));
            Assert.Equal(new Point(59, 1), ci.whereMap);
            Assert.Equal(new Point(-1, 61), ci.where);
        }

        [Fact]
        public void BenchmarkVideoIsSavedAndLoaded()
        {
            // DirSaved points to a new temp folder so SaveVideo, LoadVideo and LoadGame work
            // there. The folder is deleted at the end.
            Data.DirSaved = Path.Combine(Path.GetTempPath(), "saved_" + Guid.NewGuid());
            Directory.CreateDirectory(Data.DirSaved);
            Benchmark b = new Benchmark(null, null);
            VideoItem vi = new VideoItem();
            vi.pos = new MyVector3(1, 2, 3);
            vi.ang = new MyVector3(0.5f, -0.5f, 0);
            b.SaveVideo("bench_data.dat", new ArrayList { vi });
            ArrayList back = (ArrayList)b.LoadVideo("bench_data.dat");
            Assert.Equal(3f, ((VideoItem)back[0]).pos.Z);
            Assert.Equal(-0.5f, ((VideoItem)back[0]).ang.Y);
            // Loading a save that does not exist in the empty folder returns false rather than
            // throwing.
            Assert.False(new Saver().LoadGame("nic.sav"));
            Directory.Delete(Data.DirSaved, true);
        }

        [Fact]
        public void ScreenSwitchTurnsControlsOffOnlyWhileTheBenchmarkPlays()
        {
            // hra jako GameArchamon.Init, jen zarizeni, Rendering a ovladani
            GameArchamon game = new GameArchamon(new System.Windows.Forms.Form());
            BindingFlags bf = BindingFlags.NonPublic | BindingFlags.Instance;
            Action<string, object> set = (n, v) => typeof(GameArchamon).GetField(n, bf).SetValue(game, v);
            // Each handler is invoked with the pair (string, null), which matches the two
            // parameters of the private handlers called here.
            Action<string, string> call = (n, a) => typeof(GameArchamon).GetMethod(n, bf).Invoke(game, new object[] { a, null });
            World.dev_render = new Microsoft.DirectX.Direct3D.Device(0, Microsoft.DirectX.Direct3D.DeviceType.Hardware, game,
                Microsoft.DirectX.Direct3D.CreateFlags.SoftwareVertexProcessing, new Microsoft.DirectX.Direct3D.PresentParameters());
            set("devVideo", new DeviceVideo());
            set("rendering", new Rendering(game));
            set("ctrls", new ArchaControls(game, null));
            // Gives OnScreenSwitch a subscriber, so the switch handler can raise it.
            game.OnScreenSwitch += delegate { };   // RunArchamon zde prepina rezim zarizeni
            call("ctrls_OnStartSystem", "bench_startstop");   // F5: nahravani
            call("bench_OnSwitchScreen", null);               // timerBenchMain po minute
            // While only recording (bench_play still false), a screen switch leaves controlling
            // enabled.
            Assert.True(Data.EnableControlling);
            Benchmark bench = (Benchmark)typeof(GameArchamon).GetField("bench", bf).GetValue(game);
            // With bench_play forced to true, the next switch must turn controlling off.
            typeof(Benchmark).GetField("bench_play", bf).SetValue(bench, true);
            call("bench_OnSwitchScreen", null);
            Assert.False(Data.EnableControlling);
            // EnableControlling is static, so it is restored for later facts.
            Data.EnableControlling = true;
            foreach (string t in new[] { "timerBenchMain", "timerBenchVideo" })   // nahravani bez F5 nekonci
                ((System.Windows.Forms.Timer)typeof(Benchmark).GetField(t, bf).GetValue(bench)).Stop();
            ((System.Windows.Forms.Form)typeof(GameArchamon).GetField("floader", bf).GetValue(game)).Close();
            game.Dispose();
        }
    }
}
