/*
 * A 3D test form that builds a flat 30x30 terrain map, a billboard sprite and a loaded model, and
 * loads two effect files with named parameter handles. Main runs InitDevice and then the Run loop,
 * which calls RenderWorld and pumps window messages until the form closes. InitDevice sets the
 * static World state and the device, then calls InitTextures, whose texture indices the map and
 * the billboard need, and then builds the map. Controls reads keys to flip the billboard, cycle
 * the sampler filters, toggle sRGB sampling, switch to full screen and move the psmoke position. A
 * 30 ms timer steps _anim through 1 to 4.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;

// KNIHOVNY
using Britetix.LorleTo;
using Britetix.LorleTo.Objects;

// MOJE KNIHOVNY
using Archamon;

namespace ArchamonTests
{
    /// <summary>
    /// Testovací formulář pro 3D vykreslování
    /// </summary>
    public partial class _devel_shader_3D : Form
    {
        // Required designer variable.
        private System.ComponentModel.Container components = null;

        // Vlastni 3D device
        private DeviceVideo devVideo;
        
        // Windows...
        internal int mouseX = 0;
        internal int mouseY = 0;

        /// <summary>
        /// Texture indices returned by World.AddTexture in InitTextures; InitDevice uses them to
        /// build the billboard and the map object.
        /// </summary>
        private int vlk;

        private ObjXModel xresult;
        
        private System.Windows.Forms.Timer timerMain;

        private int tex;

        private BaseMapItem[,] map;
        private ObjMap mapaObj;
        private ObjBill bill;

        private Effect eff;
        private Effect eff2;
        /// <summary>
        /// Sampler filter settings for min, mag and mip, each cycled from 0 to 2 by the Q, W and E
        /// keys and cast to TextureFilter in SetRenderState.
        /// </summary>
        private int filt1;
        private int filt2;
        private int filt3;
        private bool srgb;
        /// <summary>
        /// A position moved along each axis by the A/Z, D/C and S/X keys in Controls.
        /// </summary>
        private Vector3 psmoke;

        /// <summary>
        /// Handles to effect parameters and a technique, looked up by name in InitTextures.
        /// </summary>
        private EffectHandle eh_ligDir;
        private EffectHandle eh_ligAmb;
        private EffectHandle eh_matSpecular;
        private EffectHandle eh_matDiffuse;
        private EffectHandle eh_tech_default;

        private Effect effect;
        bool polh = false;
        bool fullscr=false;

        /// <summary>
        /// Animation step, cycled 1 to 4 by the timer.
        /// </summary>
        private int _anim = 0;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(300,300);
            this.Text = "Form1";
        }
        #endregion

        [STAThread]
        static void Main()
        {
            using (_devel_shader_3D frm = new _devel_shader_3D())
            {
                frm.InitDevice();
                frm.Run();
            }
        }
        public void Run()
        {
            this.Show();
            Cursor.Hide();
            while (this.Created)
            {
                this.RenderWorld();
                Application.DoEvents();
            }
        }

        private void InitDevice()
        {
            World.EnableInfinityMap = false;
            World.ViewAngle = 65;
            World.Unit = 2;
            World.BackColor = Color.FromArgb(22, 22, 42);
            World.DirData = Application.StartupPath + World.DirData;

            devVideo = new DeviceVideo();
            World.dev_render = devVideo.CreateDevice(this);
            World.dev_key = new Britetix.LorleTo.DeviceInput().DetectKeyboard(this);
            World.dev_mouse = new Britetix.LorleTo.DeviceInput().DetectMouse(this);
            this.Width = 600;
            this.Height = 600;

            Cursor.Position = new Point(this.Left, this.Top);

            World.DirData = Application.StartupPath + @"\Data";
            World.MaterialDefault = new Microsoft.DirectX.Direct3D.Material();

            // All four material colors are fully opaque white.
            World.MaterialDefault.Diffuse = Color.FromArgb(255, 255, 255, 255);
            World.MaterialDefault.Specular = Color.FromArgb(255, 255, 255, 255);
            World.MaterialDefault.Ambient = Color.FromArgb(255, 255, 255, 255);
            World.MaterialDefault.Emissive = Color.FromArgb(255, 255, 255, 255);

            World.InitWorld(this.Location.X, this.Location.Y, this.Width, this.Height);
            World.AddFont("default", "Arial", 12, true);
            World.AddFont("big", "Arial", 15, true);

            // Textury
            InitTextures();
            // The static settings here and ObjVertex.TEXTURE_BORDERS are set before the map
            // objects are built, which read them.
            ObjMap.TEXTUREMAP_LEVELS =2;

            int s = 30;
            Random r = new Random();

            // Every cell of the 30x30 grid is then given height 0 and texture layer 0 set to 1, so
            // the terrain starts flat.
            map = BaseMapItem.CreateBaseMap(s,s,0,2, 1);
            for (int i = 0; i < s; i++)
            {
                for (int j = 0; j < s; j++)
                {
                    map[i, j].Y = 0;
                    map[i, j].texs[0] = 1;
                }
            }
            VXMaps.AnalyzeTerrain(ref map, 1f,0);
            VXSvetylko.ApplySvetylko(map, 30, 10, 1);

            VXMapping txp = new VXMapping(map, 8);
            ObjVertex.TEXTURE_BORDERS = 0;
            txp.CreateTXPMap();
            // The map texture comes from the index tex, which InitTextures has already set.
            mapaObj = new ObjMap(World.Textures[tex], 1, map);
            World.cam.X = 5;
            World.cam.Y = 5;
            World.cam.Z = 5;

            bill = new ObjBill(World.Textures[vlk], 8, 5, 8,2,2);
            bill.BillboardToYou = true;

            World.RenderQuality = VXRenderQuality.LIGHT;

            timerMain = new System.Windows.Forms.Timer();
            timerMain.Tick += timerMain_Tick;
            timerMain.Interval = 30;
            timerMain.Start();
        }

        private void CreateMap()
        {
            World.DirData = "Data\\";
            Data.DirData = "Data\\";
            Loader l = new Loader();
            l.LoadingTypes();

            // The generator works on the existing map field, so it needs the map created in
            // InitDevice.
            GenerateTerrain gt = new GenerateTerrain(map, 8);
            gt.TerrainSoft = 0.8f;
            gt.GenerateHills(5);
            gt.FinalizeTerrain();
            gt.GenerateSurfaceTerrain();
        }

        private void InitTextures()
        {
            ModelItem m = ModelItem.Load("dum_pila.v3d");
            // World.Textures is passed by ref, so the model can add its own textures to the shared
            // list.
            xresult = new ObjXModel(m, VXRenderTypes.SOLID, ref World.Textures, VXTextureDetail.HIGH);

            World.AddTexture(VXTexStores.VXTD_NORMAL, "cursor1.tga", VXTexModes.WITHOUT_ERRORS);
            tex = World.AddTexture(VXTexStores.VXTD_SPECIAL, "stex_terrain_debug2.tga", VXTexModes.WITHOUT_ERRORS);
            // The indices tex and vlk are kept for the map and the billboard in InitDevice; the
            // cursor texture's index is not stored.
            vlk=World.AddTexture(VXTexStores.VXTD_SPECIAL,null, "vlk.tga");

            // LOADING SHADERS...
            eff = Effect.FromFile(World.dev_render, @"data\test.fx", null, string.Empty, ShaderFlags.None, null);
            eff2 = Effect.FromFile(World.dev_render, @"eff2.fx", null, string.Empty, ShaderFlags.None, null);

            // LOADING HENDLES
            eh_ligDir = EffectHandle.FromString("ligDir");
            eh_ligAmb = EffectHandle.FromString("ligAmb");
            eh_matSpecular = EffectHandle.FromString("matSpecular");
            eh_matDiffuse = EffectHandle.FromString("matDifuse");
            eh_tech_default = EffectHandle.FromString("tec0");
        }
        private void SetRenderState()
        {
            // The ints are cast straight to the Direct3D TextureFilter enum, so 0, 1 and 2 stand
            // for None, Point and Linear.
            World.dev_render.SamplerState[0].MinFilter = (TextureFilter)filt1;
            World.dev_render.SamplerState[0].MagFilter = (TextureFilter)filt2;
            World.dev_render.SamplerState[0].MipFilter = (TextureFilter)filt3;
            World.dev_render.SamplerState[0].SrgbTexture = srgb;
        }

        private void Controls()
        {
            VXKeys.ScanKeyboard();

            if (VXKeys.KeyOne(Key.Space))
            {
                polh = !polh;
                bill.BillSwapHorizontal(polh);
            }
            if (VXKeys.KeyOne(Key.Escape)) Ending();
            if (VXKeys.KeyOne(Key.F2))
            {
                fullscr = !fullscr;
                devVideo.SwitchVideoMode(this, fullscr,ref World.dev_render);
            }

            if (VXKeys.KeyOne(Key.Q))
            {
                // Each press moves the filter 0 -> 1 -> 2 -> 0 and applies it at once; W and E do
                // the same for the mag and mip filters.
                filt1++;
                if (filt1 > 2) filt1 = 0;
                SetRenderState();
            }
            if (VXKeys.KeyOne(Key.W))
            {
                filt2++;
                if (filt2 > 2) filt2 = 0;
                SetRenderState();
            }
            if (VXKeys.KeyOne(Key.E))
            {
                filt3++;
                if (filt3 > 2) filt3 = 0;
                SetRenderState();
            }
            if (VXKeys.KeyOne(Key.R))
            {
                srgb = !srgb;
                SetRenderState();
            }
            if (VXKeys.KeyOne(Key.Return))
            {
            }
            // The message box is modal, so the frame loop stops until it is closed.
            if (VXKeys.KeyOne(Key.M)) MessageBox.Show("pauza !");

            float _move = 0.1f;
            if (VXKeys.IsCtrl) _move = 0.01f;
            // Shift is checked after Ctrl, so with both held the step is 0.5.
            if (VXKeys.IsShift) _move = 0.5f;
            if (VXKeys.KeyOne(Key.A)) psmoke.X += _move;
            if (VXKeys.KeyOne(Key.Z)) psmoke.X -= _move;

            if (VXKeys.KeyOne(Key.S)) psmoke.Z += _move;
            if (VXKeys.KeyOne(Key.X)) psmoke.Z -= _move;

            if (VXKeys.KeyOne(Key.D)) psmoke.Y += _move;
            if (VXKeys.KeyOne(Key.C)) psmoke.Y -= _move;

            // This is called once, after all the key checks for this pass.
            VXKeys.TestPressedKeys();
        }

        void Ending()
        {
            this.Close();
        }

        private void timerMain_Tick(object sender, EventArgs e)
        {
            _anim++;
            // _anim starts at 0, so the first tick gives 1; after that it runs 1, 2, 3, 4, 1 and
            // never returns to 0.
            if (_anim>4) _anim = 1;
        }
    }
}
