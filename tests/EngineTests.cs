/*
 * Exercises the engine's terrain, lighting, texture mapping, models, packing, object buffers,
 * timer, menus, scene objects and lights through xUnit facts that build their inputs in memory or
 * in a fresh temp folder and assert worked values. Much of the engine reads static state
 * (World.Unit, World.Textures, World.DirData, World.dev_render, ObjMap.TEXTUREMAP_LEVELS), so a
 * fact sets what it needs before the call under test and puts it back afterwards instead of
 * relying on another fact's run order. The map facts share the Map helper, which fixes 2-unit
 * cells with the infinite map off.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Britetix.LorleTo;
using Britetix.LorleTo.Objects;
using Microsoft.DirectX.Direct3D;
using Xunit;

namespace ArchamonTests
{
    public class MapTests
    {
        /// <summary>
        /// With Unit 2, cell [1, 1] has its first corner at world (2, y, 2), which the expected
        /// positions below rely on.
        /// </summary>
        static BaseMapItem[,] Map(int n)
        {
            World.Unit = 2f;
            World.EnableInfinityMap = false;
            return BaseMapItem.CreateBaseMap(n, n, 0f, 2, 1);
        }

        [Fact]
        public void AnalyzeTerrainJoinsCornersToNeighboursAndInterpolatesHeight()
        {
            BaseMapItem[,] map = Map(4);
            // Raising this one corner to 4 is the only height change, so every other expected
            // height is 0 or interpolated from it.
            map[1, 1].pts[0].Y = 4f;
            // Afterwards the three cells sharing the raised corner must hold 4 at their own index
            // for it, which pins which corner pts[1], pts[2] and pts[3] name.
            VXMaps.AnalyzeTerrain(ref map, 1f, 0f);
            Assert.Equal(4f, map[0, 0].pts[1].Y);   // roh [x+1,z+1]
            Assert.Equal(4f, map[0, 1].pts[2].Y);   // roh [x+1,z]
            Assert.Equal(4f, map[1, 0].pts[3].Y);   // roh [x,z+1]
            Assert.Equal(new Microsoft.DirectX.Vector3(2, 4, 2), map[1, 1].pts[0]);
            // At (2, 2) the sample sits on the raised corner; at (3, 2) it is 1 of 2 units towards
            // a corner at 0, so linear interpolation gives (4 + 0) / 2 = 2; a point left of the
            // map gives 0.
            Assert.Equal(4f, VXMaps.GetTerrHeight(map, 2f, 2f), 3);
            Assert.Equal(2f, VXMaps.GetTerrHeight(map, 3f, 2f), 3);
            Assert.Equal(0f, VXMaps.GetTerrHeight(map, -3f, 2f));
            float min = 0, max = 0;
            // min and max are passed by ref; the expected 1 equals the average of a cell whose
            // corners are 4, 0, 0, 0, that is 4 / 4.
            Assert.Equal(1f, VXMaps.FindBorderHeight(map, 1f, ref min, ref max));   // prumery policek
            // (2.5, 2.5) lies inside cell [1, 1], whose corners are 4, 0, 0 and 0, and the
            // expected 4 is their spread.
            Assert.Equal(4f, VXMaps.GetTerrDiff(map, 2.5f, 2.5f));
            World.Unit = 4f;                           // policko jine velikosti nez 2
            map = BaseMapItem.CreateBaseMap(2, 2, 0f, 2, 1);
            map[0, 0].pts[1].Y = map[0, 0].pts[3].Y = 4f;
            // With Unit 4 the z + 1 edge of cell [0, 0] is at 4 and the z edge at 0, so z = 2 is
            // halfway and must give 2; had the lookup assumed 2-unit cells, z = 2 would land on
            // the raised edge.
            Assert.Equal(2f, VXMaps.GetTerrHeight(map, 1f, 2f), 3);   // v pulce policka podel z
            // Restores the Unit that Map sets, since World.Unit is static and the other map facts
            // expect 2.
            World.Unit = 2f;
        }

        [Fact]
        public void SvetylkoLightsSlopeToTheSunMostAndKeepsGammaForAllCells()
        {
            BaseMapItem[,] map = Map(4);
            // On a flat map every cell must come out fully lit at 255.
            VXSvetylko.ApplySvetylko(map, 30f, 10f, 1f);
            Assert.All(map.Cast(), b => Assert.Equal(255, b.osvit));
            // Raising the cell's own Y, not a corner, creates the slopes the next assertions
            // compare.
            map[2, 2].Y = 3f;
            VXSvetylko.ApplySvetylko(map, 30f, 10f, 50f);
            Assert.Equal(255, map[1, 2].osvit);                 // svah ke slunci (podel x)
            Assert.True(map[2, 2].osvit < map[0, 0].osvit);     // svah od slunce
            Assert.Equal(map[0, 0].osvit, map[3, 3].osvit);     // gamma se nesnizi pro dalsi policka
        }

        [Fact]
        public void MappingPlacesTexturesOfTheSuperTexture()
        {
            BaseMapItem[,] map = Map(3);
            // Texture 8 is the last of the 8 textures per row given to VXMapping, so its
            // coordinates sit in the last column.
            map[1, 1].texs[0] = 8;
            Assert.Equal(18, new VXMapping(map, 8).CreateTXPMap());
            // Cells left alone hold texture 1 (the rounding fact below relies on the same
            // default), so their coordinates match GetTXPTexture(1, 8).
            Assert.Equal(ObjVertex.GetTXPTexture(1, 8), map[0, 0].GetTxp(0));
            float[] t = map[1, 1].GetTxp(0);
            // Worked: with 8 textures across, texture k starts at (k - 1) / 8, so texture 8 spans
            // 7/8 = 0.875 to 1, each end pulled inward by TEXTURE_BORDERS; compared to 5 decimal
            // places for float rounding.
            Assert.Equal(7 / 8f + ObjVertex.TEXTURE_BORDERS, t[0], 5);     // 8. textura = posledni sloupec prvni rady
            Assert.Equal(1f - ObjVertex.TEXTURE_BORDERS, t[2], 5);
            // Texture 0 yields no coordinates at all, which is why ObjMap below draws nothing for
            // it.
            Assert.Null(ObjVertex.GetTXPTexture(0, 8));
            // The default placement lists four (u, v) corners: (0, 1), (0, 0), (1, 1), (1, 0).
            Assert.Equal(new float[] { 0, 1, 0, 0, 1, 1, 1, 0 }, ObjVertex.GetTXPDefault());
            // The four-argument constructor must still allocate a non-empty texs array.
            Assert.True(new BaseMapItem(0, 0, 0, 2) { }.texs.Length > 0);
        }

        [Fact]
        public void BlurredEdgesMirrorEachOtherAndRoundingKeepsMinorityBlocks()
        {
            BaseMapItem[,] map = Map(5);
            // One texture-2 cell in the middle of a 5 by 5 map, so its left and right neighbours
            // get blurred edges on layer 1.
            map[2, 2].texs[0] = 2;
            VXMapping mp = new VXMapping(map, 8);
            mp.CreateTXPMapBlurs(0, 1, 2, 3);
            // The blur limits are read back from the mapper rather than hard-coded, so the
            // expectations follow whatever values it uses; the right edge swaps the last two of
            // them.
            float min = mp.MinBorderBlur, max = mp.MaxBorderBlur, mid = mp.MinBlur;
            Assert.Equal(ObjVertex.GetTXPTexture(3, 8, min, min, max, mid), map[2, 1].GetTxp(1));   // leva hrana
            Assert.Equal(ObjVertex.GetTXPTexture(3, 8, min, min, mid, max), map[2, 3].GetTxp(1));   // prava = zrcadlo leve

            map = Map(4);
            map[0, 0].texs[0] = 2;                                      // blok 2x2 s jednim polickem
            map[2, 2].texs[0] = map[2, 3].texs[0] = map[3, 2].texs[0] = 2;   // blok 2x2 se tremi
            // As far as these two blocks show, the texture held by most cells wins: the block with
            // one texture-2 cell leaves [1, 1] at 1, and the block with three turns its remaining
            // cell [3, 3] to 2.
            new VXMapping(map, 8).TXPMapRounding(2, 2);
            Assert.Equal(1, map[1, 1].texs[0]);
            Assert.Equal(2, map[3, 3].texs[0]);
        }

        [Fact]
        public void ObjMapBuildsTwoLitTrianglesPerCell()
        {
            BaseMapItem[,] map = Map(2);
            map[1, 0].osvit = 100;
            // Texture coordinates are mapped before ObjMap is built; the vertex Tu checked below
            // must equal the first cell's mapped u.
            new VXMapping(map, 8).CreateTXPMap();
            // TEXTUREMAP_LEVELS is static, set to 2 only for this construction and set back to 1
            // at the end.
            ObjMap.TEXTUREMAP_LEVELS = 2;
            ObjMap om = new ObjMap(null, 1, map);
            // Worked: 2 × 2 cells × 6 vertices (two triangles each) = 24, all from a single level.
            Assert.Equal(2 * 2 * 6, om.verts.Length);  // uroven 1 (textura 0) nema txp a nekresli se
            CustomVertex.PositionColoredTextured v = om.verts[1];     // [x+1,z] prvniho policka
            // With Unit 2, the [x+1, z] corner of cell [0, 0] is at x = 2, z = 0.
            Assert.Equal(2f, v.X);
            Assert.Equal(0f, v.Z);
            Assert.Equal(Color.FromArgb(177, 177, 177).ToArgb(), v.Color);
            Assert.Equal(map[0, 0].GetTxp(0)[2], v.Tu);
            ObjMap.TEXTUREMAP_LEVELS = 1;
        }
    }

    static class ArrayExt
    {
        /// <summary>
        /// Yields a 2-D array's cells one by one in row-major order so Assert.All can walk them.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<BaseMapItem> Cast(this BaseMapItem[,] m)
        {
            foreach (BaseMapItem b in m) yield return b;
        }
    }

    public class TextureTests
    {
        [Fact]
        public void EachFormatLoadsWithItsSizeAndTgaKeysOutBlack()
        {
            // A GUID-named temp folder keeps runs from reading each other's files.
            string dir = Path.Combine(Path.GetTempPath(), "tex_" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            Bitmap b = new Bitmap(8, 4);
            using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.Red);
            b.SetPixel(0, 0, Color.Black);
            b.Save(Path.Combine(dir, "h.bmp"), ImageFormat.Bmp);
            b.Save(Path.Combine(dir, "h.png"), ImageFormat.Png);
            b.Save(Path.Combine(dir, "h.jpg"), ImageFormat.Jpeg);
            VXTexture png = VXTextureEngine.LoadTexture(Path.Combine(dir, "h.png"), null);
            Assert.False(VXTextureEngine.IsAlphaTexture(png.TextureImage));
            // System.Drawing has no TGA encoder, so the TGA file is written from the engine's own
            // stream of the loaded PNG texture.
            File.WriteAllBytes(Path.Combine(dir, "h.tga"), VXTextureEngine.__GetTextureStream(png.TextureImage, true).ToArray());
            foreach (string f in new[] { "h.bmp", "h.png", "h.jpg", "h.tga" })
            {
                VXTexture t = VXTextureEngine.LoadTexture(Path.Combine(dir, f), null);
                Assert.Equal(new Size(8, 4), t.TextureSize);
                // Only the TGA is expected to report alpha, although all four share the 8 by 4
                // size.
                Assert.Equal(f == "h.tga", VXTextureEngine.IsAlphaTexture(t.TextureImage));
                Assert.Equal(new Size(8, 4), VXTextureEngine.GetImageFromTexture(t.TextureImage, false).Size);
                Assert.Equal(8, VXTextureEngine.LoadImage(Path.Combine(dir, f)).Width);
            }
            // The extension match ignores case, and png, like any extension shown here other than
            // TGA, maps to the Jpg mode.
            Assert.Equal(VXTexModes.TGA, VXTextureEngine.GetTexMode("A.TGA"));
            Assert.Equal(VXTexModes.Jpg, VXTextureEngine.GetTexMode("a.png"));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TextureCoreCountsAndRefusesOverflow()
        {
            VXTexture[] texs = new VXTexture[3];
            VXTexture t = VXTextureEngine.LoadTextureFromImage(new Bitmap(2, 2));
            // With room for 3, the first two adds fill slots 0 and 1, and a third add already
            // throws even though slot 2 is still null.
            Assert.Equal(0, World.TexCore_AddTexture(ref texs, t));
            Assert.Equal(1, World.TexCore_AddTexture(ref texs, t));
            Assert.ThrowsAny<Exception>(() => World.TexCore_AddTexture(ref texs, t));
            texs[2] = t;                                                // plne pole
            // The slot filled by hand is counted too, giving 3.
            Assert.Equal(3, VXTexture.GetTexturesCount(texs));
            Assert.ThrowsAny<Exception>(() => World.TexCore_AddTexture(ref texs, t));
            // 50 must size up to 64, the next power of two above it.
            Assert.Equal(64, VXTextureEngine.GetTextureSizing(50));
            // Disposing a texture made with a null image must not throw.
            new VXTexture(null, "prazdna", VXTexStores.Unknown).Dispose();
        }

        [Fact]
        public void SuperTextureHoldsTheAddedTextures()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tex_" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string data = World.DirData;
            // DirData and Textures are static, so they are swapped or cleared here and restored at
            // the end; AddTexture is given only "a.png", which lies in this folder.
            World.DirData = dir;
            World.Textures = null;
            new Bitmap(4, 4).Save(Path.Combine(dir, "a.png"), ImageFormat.Png);
            VXSuperTexture st = new VXSuperTexture(4, 4);
            st.AddTexture("a.png", null, VXTexModes.Jpg, VXTextureDetail.High, false);
            st.AddTexture("a.png", null, VXTexModes.Jpg, VXTextureDetail.High, false);
            // The same 4 by 4 file is added twice, and the combined texture is expected to be 8 by
            // 8 with a size value of 2.
            Assert.Equal(new Size(8, 8), VXTextureEngine.GetTextureSize(st.CreateSuperTexture()));
            Assert.Equal(2, st.GetSuperTextureSize);
            World.DirData = data;
            World.Textures = null;
            Directory.Delete(dir, true);
        }
    }

    public class ModelTests
    {
        [Fact]
        public void SavedModelLoadsAsQuadsAndSuperVertexPerTexture()
        {
            // With no device set, loading must still work.
            World.dev_render = null;
            Bitmap b = new Bitmap(4, 4);
            using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.Red);
            VXTexture t = VXTextureEngine.LoadTextureFromImage(b);
            ModelItem m = new ModelItem();
            m.texturesData = new ArrayList();
            m.texturesNext = new ArrayList();
            TextureSaveItem ts = new TextureSaveItem();
            // Quads name their texture by this saved index 7; the loader must map it to the first
            // slot of texs, as the Assert.Same below checks.
            ts.index = 7;
            ts.textureData = VXTextureEngine.__GetTextureStream(t.TextureImage, true).ToArray();
            m.texturesData.Add(ts);
            m.uniObjsSaved = new ArrayList();
            for (int q = 0; q < 2; q++)
            {
                TextureObjSave s = new TextureObjSave();
                // Quad q has its corners at (i, q, 0), so the second quad lies at y = 1, which
                // verts[2].Y checks.
                for (int i = 0; i < 4; i++) s.body[i] = new MyVector3(i, q, 0);
                foreach (float f in ObjBase.GetTexPlaceDefault()) s.arrayData.Add(f);
                s.texture = 7;
                s.visible = true;
                m.uniObjsSaved.Add(s);
            }
            // Passed by ref as null; the loader must create the array.
            VXTexture[] texs = null;
            ObjModel om = VXModel.LoadObjectV3D(m, ref texs, VXTextureDetail.High, false);
            Assert.Equal(2, om.GetObjs.Count);
            ObjTexture o = (ObjTexture)om.GetObjs[1];
            Assert.Same(texs[0], o.MyTexture);
            Assert.Equal(1f, o.verts[2].Y);
            Assert.Equal(new Size(4, 4), texs[0].TextureSize);

            ObjXModel x = new ObjXModel(m, VXRenderTypes.SuperVertex, ref texs, VXTextureDetail.High);
            Assert.Single(x.sverts);
            // Both quads share one texture, so SuperVertex mode merges them into one entry of 2 ×
            // 6 = 12 vertices.
            Assert.Equal(12, x.sverts[0].verts.Length);
            Assert.Equal(VXRenderTypes.SuperVertex, x.RenderType);
            Assert.Equal(1f, x.sverts[0].verts[1].Tu);   // bod 2 ma misto textury (1, 0)
        }
    }

    public class PackTests
    {
        [Fact]
        public void PackedFilesReadBackAndWrongPasswordIsRefused()
        {
            // The trailing slash lets every path below be built by plain concatenation.
            string dir = Path.Combine(Path.GetTempPath(), "pack_" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "a.txt", "prvni");
            File.WriteAllText(dir + "b.txt", "druhy soubor");
            VXPacking p = new VXPacking(dir, dir + "data");
            // The loader must be given this same password; a different one makes its constructor
            // throw.
            p.SetPassword("tajne");
            p.AddFile(dir + "a.txt");
            p.AddFile(dir + "b.txt");
            p.FinishPacking();
            VXPackLoader l = new VXPackLoader(dir + "data", "tajne");
            Assert.Equal("druhy soubor", l.LoadFileAsText("b.txt"));
            // "prvni" is five characters without accents, so LoadFile must return 5 bytes.
            Assert.Equal(5, l.LoadFile("a.txt").Length);
            Assert.ThrowsAny<Exception>(() => l.LoadFile("c.txt"));
            // With Enable_Exceptions off, a missing entry gives null instead of an exception.
            l.Enable_Exceptions = false;
            Assert.Null(l.LoadFile("c.txt"));
            Assert.ThrowsAny<Exception>(() => new VXPackLoader(dir + "data", "spatne"));
            new Bitmap(4, 4).Save(dir + "t.png", ImageFormat.Png);
            new Bitmap(8, 4).Save(dir + "anim.png", ImageFormat.Png);   // dva snimky 4x4
            p = new VXPacking(dir, dir + "tex");
            p.AddFile(dir + "t.png");
            p.AddFile(dir + "anim.png");
            p.FinishPacking();
            World.Textures = null;
            // The second pack has no password set, so it is opened with an empty string.
            l = new VXPackLoader(dir + "tex", string.Empty);
            Assert.Equal(0, VXTextureEngine.AddTexture(VXTexStores.Objects, l, "t.png", VXTexModes.Jpg, VXTextureDetail.High, false));
            // With true, the 8 by 4 image gives two 4 by 4 frames: AddTexture returns the first
            // frame's index 1 and the second must sit at index 2.
            Assert.Equal(1, VXTextureEngine.AddTexture(VXTexStores.Objects, l, "anim.png", VXTexModes.Jpg, VXTextureDetail.High, true));
            Assert.NotNull(World.Textures[2]);                          // vraci prvni snimek, druhy je za nim
            World.Textures = null;
            Directory.Delete(dir, true);
        }
    }

    public class BufferTests
    {
        [Fact]
        public void AddFindAndRemoveRules()
        {
            // A row holds 3 entries, as the fourth add to row 0 below shows; rows 0 and 1 are
            // used.
            VXOBuffers b = new VXOBuffers(3, 2, false);
            // Objects added after SetMyID(77) are found by that ID until removed, after which
            // lookup returns int.MinValue.
            b.SetMyID(77);
            b.AddBuffer(1, 0, "x", null);
            Assert.Equal(0, b.GetIndexByID(77, 1));
            Assert.Equal(1, b.GetTotalFreeIndex(1));
            Assert.Equal(1, b.__GetVisibleBuffers(1));
            // The first non-forced remove of a just-added object is refused with null; after a
            // GetBuffer read the same call removes it and returns the stored value.
            Assert.Null(b.RemoveBuffer(0, 1, false));        // novy objekt se mekce neodebira
            Assert.Equal("x", b.GetBuffer(0, 1));
            Assert.Equal("x", b.RemoveBuffer(0, 1, false));
            Assert.Equal(int.MinValue, b.GetIndexByID(77, 1));
            // Assert.Throws needs exactly System.Exception here, not a subclass.
            Assert.Throws<Exception>(() => b.GetBuffer(5, 1));
            bool loaded = true;
            int index = int.MinValue;
            // Both refs start at other values, so the call must actively set index 0 and loaded
            // false.
            b.GetEmptyObject(1, ref index, ref loaded);
            Assert.Equal(0, index);
            Assert.False(loaded);
            // Four adds into a row of three: the first three keep r0 to r2 and the overflow only
            // records LastError.
            for (int i = 0; i < 4; i++) b.AddBuffer(0, 0, "r" + i, null);   // radek jen pro 3
            Assert.Equal("r2", b.GetBuffer(2, 0));
            Assert.NotEqual(string.Empty, b.LastError);
            // An ID not present in row 0 must leave entry r0 untouched.
            b.AddBufferID(99, 0, 0, "bez_id", null);                     // ID v radku neni
            Assert.Equal("r0", b.GetBuffer(0, 0));
        }

        [Fact]
        public void TimeoutHidesObjectsNotTakenAndRaisesEvent()
        {
            VXOBuffers b = new VXOBuffers(2, 1, false);
            b.AddBuffer(0, 0, "a", null);
            b.AddBuffer(0, 0, "b", null);
            int events = 0;
            b.UseEvents = true;
            b.OnBufferTimeout += (s, e) => events++;
            // Ninety-nine ticks, each followed by a read of slot 1, keep b in use while a is never
            // read; the hundredth tick then hides a, not b, and one timeout event is raised in
            // all.
            for (int i = 0; i < 99; i++) { b.Timeouting(); b.GetBuffer(1, 0); }
            b.Timeouting();
            Assert.False(b.GetBufferItem(0, 0).Visible);
            Assert.True(b.GetBufferItem(1, 0).Visible);
            Assert.Equal(1, events);
            // The hidden slot 0 counts as free again.
            Assert.Equal(0, b.FindEmptyIndexBuffer(0));
        }
    }

    public class TimerTests
    {
        static float Elapsed(VXTimer t, int ms)
        {
            // ElapsedTime after the second refresh covers the sleep between the two refreshes.
            t.RefreshTimer();
            System.Threading.Thread.Sleep(ms);
            t.RefreshTimer();
            return t.ElapsedTime;
        }

        [Fact]
        public void ElapsedTimeIsPositiveAndGrowsWithLongerSleep()
        {
            VXTimer t = new VXTimer();
            t.Start();
            float shorter = Elapsed(t, 20), longer = Elapsed(t, 200);
            Assert.True(shorter > 0);
            // Only ordering and the total are checked, not exact durations, so scheduler jitter
            // does not fail the fact.
            Assert.True(longer > shorter);
            Assert.True(t.TotalTime >= shorter + longer);
        }
    }

    public class MenuTests
    {
        [Fact]
        public void MenuRaisesHoverAndOneClickForItsButton()
        {
            System.Windows.Forms.Form form = new System.Windows.Forms.Form();
            World.dev_render = new Device(0, DeviceType.Hardware, form, CreateFlags.SoftwareVertexProcessing, new PresentParameters());
            // InitWorld runs before the menu is made, because VXMenu takes World.DefaultSprite.
            World.InitWorld(0, 0, 300, 300);
            VXTexture[] texs = { VXTextureEngine.LoadTextureFromImage(new Bitmap(32, 32)) };
            VXMenu menu = new VXMenu(World.DefaultSprite, texs);
            menu.NewForm("f", 1);
            menu.SetEditForm("f");
            menu.SetGrid(1, 1);
            menu.AddImageButton("b", 0, 10, 10, 30, 30);
            menu.SetShowForm("f");
            ArrayList hovers = new ArrayList(), clicks = new ArrayList();
            menu.OnHoverButton += (s, e) => hovers.Add(s);
            menu.OnClickButton += (s, e) => clicks.Add(s);
            // Input goes in through ControllingMenu and the events are checked after the following
            // ShowMenu; (100, 100) is outside the button at 10, 10, 30, 30, so nothing fires.
            menu.ControllingMenu(100, 100, 1, 1);
            menu.ShowMenu(1);
            Assert.Empty(hovers);
            Assert.Empty(clicks);
            menu.ControllingMenu(15, 15, 0, 1);
            menu.ShowMenu(1);
            // A press at (15, 15) following a release there counts as one click, reported as
            // form:button "f:b", while hover reports the button name alone.
            menu.ControllingMenu(15, 15, 1, 1);
            menu.ShowMenu(1);
            menu.ShowMenu(1);                   // drzene tlacitko = jen jeden klik
            Assert.Equal(new ArrayList { "f:b" }, clicks);
            Assert.True(hovers.Contains("b"));
            menu.ControllingMenu(15, 15, 0, 1);
            menu.ShowMenu(1);
            menu.ControllingMenu(15, 15, 1, 2);   // klik pri jine aktivni urovni menu se nepocita
            menu.ShowMenu(1);
            Assert.Single(clicks);
            menu.SetGrid(2, 2);
            menu.AddDesk("d", 32, 10, 20, 4, 4, false);
            Rectangle desk = menu.GetLastDesk;
            menu.AddLabel("l", "text", "default", 3, 4, false);
            VXControl label = (VXControl)menu.EditForm.Controls[menu.EditForm.Controls.Count - 1];
            // Worked: on a 2 by 2 grid the label's cell (3, 4) becomes (6, 8), and the desk corner
            // is then added.
            Assert.Equal(new Point(desk.X + 6, desk.Y + 8), new Point(label.Left, label.Top));   // mrizka, pak deska
        }

        [Fact]
        public void SubMenuDrawsTheSavedScreenBehindItself()
        {
            System.Windows.Forms.Form form = new System.Windows.Forms.Form();
            form.CreateControl();
            World.dev_render = new Device(0, DeviceType.Hardware, form, CreateFlags.SoftwareVertexProcessing, new PresentParameters());
            World.InitWorld(0, 0, 300, 300);
            World.dev_key = new DeviceInput().DetectKeyboard(form);
            World.dev_mouse = new DeviceInput().DetectMouse(form);
            // The back buffer is red before the submenu starts; this is the screen the submenu is
            // expected to keep behind itself.
            World.dev_render.Clear(ClearFlags.Target, Color.Red, 1f, 0);   // obrazovka pred menu
            VXSubMenu sm = new VXSubMenu(World.dev_render, VXTextureEngine.LoadTextureFromImage(new Bitmap(4, 4)));
            int frames = 0;
            Color seen = Color.Empty;
            sm.MenuCall += (s, e) =>
            {
                // Reads the centre pixel (150, 150) of the 300 by 300 area on every MenuCall, so
                // seen holds the last read.
                using (Bitmap b = new Bitmap(SurfaceLoader.SaveToStream(ImageFileFormat.Bmp, World.dev_render.GetBackBuffer(0, 0, BackBufferType.Mono))))
                    seen = b.GetPixel(150, 150);
            };
            sm.MenuKeyTest += (s, e) =>
            {
                World.dev_render.Clear(ClearFlags.Target, Color.Blue, 1f, 0);
                // Each key test clears to blue; cancelling on the second frame is what ends
                // ShowSubMenu so the assertion is reached.
                if (++frames == 2) sm.CancelMenu();
            };
            sm.ShowSubMenu(form);
            // Red, not the blue of the key-test clears, is expected: the screen saved before the
            // menu must be under it when MenuCall reads.
            Assert.Equal(Color.Red.ToArgb(), seen.ToArgb());   // ve 2. snimku pod menu ulozena obrazovka
        }
    }

    public class SceneObjectTests
    {
        [Fact]
        public void BillboardScalesAroundItselfAndModelMovesWithItsParts()
        {
            World.dev_render = null;
            ObjBill bill = new ObjBill(null, 10, 0, 0, 1, 1);
            bill.ScaleBill = new Microsoft.DirectX.Vector2(2, 2);
            // Scale 2 doubles each vertex's offset from the centre x = 10, giving 10 - 2 and 10 +
            // 2.
            bill.MoveInVertexes(10, 0, 0, true);
            Assert.Equal(8f, bill.billVertex.verts[0].X);               // 10 - 2 * 1
            Assert.Equal(12f, bill.billVertex.verts[1].X);

            ObjModel model = new ObjModel(0, 0, 0);
            Microsoft.DirectX.Vector3 a = new Microsoft.DirectX.Vector3(0, 0, 0), b = new Microsoft.DirectX.Vector3(5, 0, 0);
            model.AddTextureObj(new ObjTexture(a, a, a, a, null));
            model.AddTextureObj(new ObjTexture(b, b, b, b, null));
            // MoveObject places the model at an absolute position: moving to 1 and then to 3
            // leaves it at 3, not 4, and the parts keep their 5-unit gap at 3 and 8.
            model.MoveObject(1, 0, 0);
            model.MoveObject(3, 0, 0);
            Assert.Equal(3f, ((ObjTexture)model.GetObjs[0]).bod[0].X);
            Assert.Equal(8f, ((ObjTexture)model.GetObjs[1]).bod[0].X);  // dily drzi svou vzdalenost
            Assert.Equal(3f, model.Position.X);
        }

        [Fact]
        public void SpotLightIsSwitchedOn()
        {
            World.dev_render = new Device(0, DeviceType.Hardware, new System.Windows.Forms.Form(), CreateFlags.SoftwareVertexProcessing, new PresentParameters());
            // LightsStart runs before any light is set; the light set after the main one is
            // expected at device index 1.
            VXLights.LightsStart();
            VXLights.SetLightMain(Color.White, new Microsoft.DirectX.Vector3(0, -1, 0));
            VXLights.SetLight(Color.White, new Microsoft.DirectX.Vector3(0, 5, 0), new Microsoft.DirectX.Vector3(0, -1, 0));
            Assert.True(World.dev_render.Lights[1].Enabled);
        }
    }
}
