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
            map[1, 1].pts[0].Y = 4f;
            VXMaps.AnalyzeTerrain(ref map, 1f, 0f);
            Assert.Equal(4f, map[0, 0].pts[1].Y);   // roh [x+1,z+1]
            Assert.Equal(4f, map[0, 1].pts[2].Y);   // roh [x+1,z]
            Assert.Equal(4f, map[1, 0].pts[3].Y);   // roh [x,z+1]
            Assert.Equal(new Microsoft.DirectX.Vector3(2, 4, 2), map[1, 1].pts[0]);
            Assert.Equal(4f, VXMaps.GetTerrHeight(map, 2f, 2f), 3);
            Assert.Equal(2f, VXMaps.GetTerrHeight(map, 3f, 2f), 3);
            Assert.Equal(0f, VXMaps.GetTerrHeight(map, -3f, 2f));
            float min = 0, max = 0;
            Assert.Equal(1f, VXMaps.FindBorderHeight(map, 1f, ref min, ref max));   // prumery policek
            Assert.Equal(4f, VXMaps.GetTerrDiff(map, 2.5f, 2.5f));
        }

        [Fact]
        public void SvetylkoLightsFlatMapFullyAndSlopesLess()
        {
            BaseMapItem[,] map = Map(4);
            VXSvetylko.ApplySvetylko(map, 30f, 10f, 1f);
            Assert.All(map.Cast(), b => Assert.Equal(255, b.osvit));
            map[2, 2].Y = 3f;
            VXSvetylko.ApplySvetylko(map, 30f, 10f, 0f);
            Assert.True(map[1, 2].osvit < 255);
            Assert.Equal(255, map[0, 0].osvit);
        }

        [Fact]
        public void MappingPlacesTexturesOfTheSuperTexture()
        {
            BaseMapItem[,] map = Map(3);
            map[1, 1].texs[0] = 8;
            Assert.Equal(18, new VXMapping(map, 8).CreateTXPMap());
            Assert.Equal(ObjVertex.GetTXPTexture(1, 8), map[0, 0].GetTxp(0));
            float[] t = map[1, 1].GetTxp(0);
            Assert.Equal(7 / 8f + ObjVertex.TEXTURE_BORDERS, t[0], 5);     // 8. textura = posledni sloupec prvni rady
            Assert.Equal(1f - ObjVertex.TEXTURE_BORDERS, t[2], 5);
            Assert.Null(ObjVertex.GetTXPTexture(0, 8));
            Assert.Equal(new float[] { 0, 1, 0, 0, 1, 1, 1, 0 }, ObjVertex.GetTXPDefault());
            Assert.True(new BaseMapItem(0, 0, 0, 2) { }.texs.Length > 0);
        }

        [Fact]
        public void ObjMapBuildsTwoLitTrianglesPerCell()
        {
            BaseMapItem[,] map = Map(2);
            map[1, 0].osvit = 100;
            new VXMapping(map, 8).CreateTXPMap();
            ObjMap.TEXTUREMAP_LEVELS = 2;
            ObjMap om = new ObjMap(null, 1, map);
            Assert.Equal(2 * 2 * 6, om.verts.Length);  // uroven 1 (textura 0) nema txp a nekresli se
            CustomVertex.PositionColoredTextured v = om.verts[1];     // [x+1,z] prvniho policka
            Assert.Equal(2f, v.X);
            Assert.Equal(0f, v.Z);
            Assert.Equal(Color.FromArgb(177, 177, 177).ToArgb(), v.Color);
            Assert.Equal(map[0, 0].GetTxp(0)[2], v.Tu);
            ObjMap.TEXTUREMAP_LEVELS = 1;
        }
    }

    static class ArrayExt
    {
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
            File.WriteAllBytes(Path.Combine(dir, "h.tga"), VXTextureEngine.__GetTextureStream(png.TextureImage, true).ToArray());
            foreach (string f in new[] { "h.bmp", "h.png", "h.jpg", "h.tga" })
            {
                VXTexture t = VXTextureEngine.LoadTexture(Path.Combine(dir, f), null);
                Assert.Equal(new Size(8, 4), t.TextureSize);
                Assert.Equal(f == "h.tga", VXTextureEngine.IsAlphaTexture(t.TextureImage));
                Assert.Equal(new Size(8, 4), VXTextureEngine.GetImageFromTexture(t.TextureImage, false).Size);
                Assert.Equal(8, VXTextureEngine.LoadImage(Path.Combine(dir, f)).Width);
            }
            Assert.Equal(VXTexModes.TGA, VXTextureEngine.GetTexMode("A.TGA"));
            Assert.Equal(VXTexModes.Jpg, VXTextureEngine.GetTexMode("a.png"));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TextureCoreCountsAndRefusesOverflow()
        {
            VXTexture[] texs = new VXTexture[3];
            VXTexture t = VXTextureEngine.LoadTextureFromImage(new Bitmap(2, 2));
            Assert.Equal(0, World.TexCore_AddTexture(ref texs, t));
            Assert.Equal(1, World.TexCore_AddTexture(ref texs, t));
            Assert.ThrowsAny<Exception>(() => World.TexCore_AddTexture(ref texs, t));
            Assert.Equal(64, VXTextureEngine.GetTextureSizing(50));
        }
    }

    public class ModelTests
    {
        [Fact]
        public void SavedModelLoadsAsQuadsAndSuperVertexPerTexture()
        {
            World.dev_render = null;
            Bitmap b = new Bitmap(4, 4);
            using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.Red);
            VXTexture t = VXTextureEngine.LoadTextureFromImage(b);
            ModelItem m = new ModelItem();
            m.texturesData = new ArrayList();
            m.texturesNext = new ArrayList();
            TextureSaveItem ts = new TextureSaveItem();
            ts.index = 7;
            ts.textureData = VXTextureEngine.__GetTextureStream(t.TextureImage, true).ToArray();
            m.texturesData.Add(ts);
            m.uniObjsSaved = new ArrayList();
            for (int q = 0; q < 2; q++)
            {
                TextureObjSave s = new TextureObjSave();
                for (int i = 0; i < 4; i++) s.body[i] = new MyVector3(i, q, 0);
                foreach (float f in ObjBase.GetTexPlaceDefault()) s.arrayData.Add(f);
                s.texture = 7;
                s.visible = true;
                m.uniObjsSaved.Add(s);
            }
            VXTexture[] texs = null;
            ObjModel om = VXModel.LoadObjectV3D(m, ref texs, VXTextureDetail.High, false);
            Assert.Equal(2, om.GetObjs.Count);
            ObjTexture o = (ObjTexture)om.GetObjs[1];
            Assert.Same(texs[0], o.MyTexture);
            Assert.Equal(1f, o.verts[2].Y);
            Assert.Equal(new Size(4, 4), texs[0].TextureSize);

            ObjXModel x = new ObjXModel(m, VXRenderTypes.SuperVertex, ref texs, VXTextureDetail.High);
            Assert.Single(x.sverts);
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
            string dir = Path.Combine(Path.GetTempPath(), "pack_" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "a.txt", "prvni");
            File.WriteAllText(dir + "b.txt", "druhy soubor");
            VXPacking p = new VXPacking(dir, dir + "data");
            p.SetPassword("tajne");
            p.AddFile(dir + "a.txt");
            p.AddFile(dir + "b.txt");
            p.FinishPacking();
            VXPackLoader l = new VXPackLoader(dir + "data", "tajne");
            Assert.Equal("druhy soubor", l.LoadFileAsText("b.txt"));
            Assert.Equal(5, l.LoadFile("a.txt").Length);
            Assert.ThrowsAny<Exception>(() => l.LoadFile("c.txt"));
            l.Enable_Exceptions = false;
            Assert.Null(l.LoadFile("c.txt"));
            Assert.ThrowsAny<Exception>(() => new VXPackLoader(dir + "data", "spatne"));
            Directory.Delete(dir, true);
        }
    }

    public class BufferTests
    {
        [Fact]
        public void AddFindAndRemoveRules()
        {
            VXOBuffers b = new VXOBuffers(3, 2, false);
            b.SetMyID(77);
            b.AddBuffer(1, 0, "x", null);
            Assert.Equal(0, b.GetIndexByID(77, 1));
            Assert.Equal(1, b.GetTotalFreeIndex(1));
            Assert.Equal(1, b.__GetVisibleBuffers(1));
            Assert.Null(b.RemoveBuffer(0, 1, false));        // novy objekt se mekce neodebira
            Assert.Equal("x", b.GetBuffer(0, 1));
            Assert.Equal("x", b.RemoveBuffer(0, 1, false));
            Assert.Equal(int.MinValue, b.GetIndexByID(77, 1));
            Assert.Throws<Exception>(() => b.GetBuffer(5, 1));
            bool loaded = true;
            int index = int.MinValue;
            b.GetEmptyObject(1, ref index, ref loaded);
            Assert.Equal(0, index);
            Assert.False(loaded);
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
            for (int i = 0; i < 99; i++) { b.Timeouting(); b.GetBuffer(1, 0); }
            b.Timeouting();
            Assert.False(b.GetBufferItem(0, 0).Visible);
            Assert.True(b.GetBufferItem(1, 0).Visible);
            Assert.Equal(1, events);
            Assert.Equal(0, b.FindEmptyIndexBuffer(0));
        }
    }

    public class TimerTests
    {
        static float Elapsed(VXTimer t, int ms)
        {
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
            menu.ControllingMenu(100, 100, 1, 1);
            menu.ShowMenu(1);
            Assert.Empty(hovers);
            Assert.Empty(clicks);
            menu.ControllingMenu(15, 15, 0, 1);
            menu.ShowMenu(1);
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
        }
    }
}
