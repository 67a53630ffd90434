  /*
   * Runs a standalone test window for the 3D engine. Main builds the form, and InitDevice sets the
   * World globals and creates the render device, keyboard and mouse. It then loads textures and an
   * effect, builds a flat 30×30 map, a billboard and a smoke source, and starts a 30 ms timer.
   * That timer cycles the billboard through animation frames 1 to 4. Run then calls RenderWorld
   * and Application.DoEvents in a loop until the form is gone. Controls reads keys to toggle
   * texture filters, sRGB, full screen and billboard mirroring, and to move the psmoke point.
   */
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using Microsoft.DirectX;
  using Microsoft.DirectX.Direct3D;

  using Britetix.LorleTo;
  using Britetix.LorleTo.Objects;

  namespace ArchamonTests{

    public partial class _devel_test3D : Form{

      private System.ComponentModel.Container components = null;
      private DeviceVideo devVideo;

      internal int mouseX,mouseY;
      private int tex_hodiny,tex_laptop,tex_button;
      private int tex_ik1,vlk;
      private ObjXModel xresult;

      private ObjBill bill;

      private Timer timerMain;

      private VXSmokeEngine smeng;
      private int tex;
      private int smoke;
      private BaseMapItem[,] map;
      private ObjMap mapaObj;


      private float size;

      internal ObjXModel skyBox;


      private Effect eff;

      private Mesh mesh;
      private Material[] meshMaterials;
      private Microsoft.DirectX.Direct3D.Texture[] meshTextures;

      /// <summary>
      /// Sampler filter values cycled from 0 to 2 by Q, W and E and cast to TextureFilter in
      /// SetRenderState.
      /// </summary>
      private int filt1 = 0,filt2 = 0,filt3 = 0;
      private bool srgb = false;


      private Vector3 psmoke;
      private EffectHandle eh_ligDir,eh_ligAmb,eh_matSpecular,eh_matDiffuse,eh_tech_default;
      private Effect effect;


      protected override void Dispose(bool disposing)
      {
        if (disposing && (components != null)) components.Dispose();
        base.Dispose(disposing);
      }
      
      private void InitializeComponent()
      {
        components = new System.ComponentModel.Container();
        this.Size = new Size(300,300);
        this.Text = "Form1";
      }
      
      #region starting...

      [STAThread]
      static void Main() 
      {
        // The using block disposes the form once Run returns.
        using(_devel_test3D test = new _devel_test3D()) 
        {
          test.InitDevice();
          test.Run();
        }
      }
      private bool fullscr = false;
      public void Run()
      {
        Show();
        Cursor.Hide();

        // Created turns false after Close, so Ending ends this loop and with it the program.
        while(Created)
        {
          RenderWorld();
          Application.DoEvents();
        }
      }
      private bool polh = false;
      #endregion

      private void InitDevice()
      {
        #region constants

        World.EnableInfinityMap   = false;
        World.ViewAngle           = 65f;
        World.Unit                = 2f;

        World.BackColor           = Color.FromArgb(22,22,42);
        World.DirData             = Application.StartupPath + World.DirData;

        #endregion

      #region video-driver

        // The render device comes first, because InitWorld, the textures and the effect all use
        // World.dev_render.
        devVideo                  = new DeviceVideo();

        World.dev_render          = devVideo.CreateDevice(this);
        World.dev_key             = new DeviceInput().DetectKeyboard(this);
        World.dev_mouse           = new DeviceInput().DetectMouse(this);

        this.Width = 600;
        this.Height = 600;

        // Moves the cursor to the form's top-left corner; this is set before InitWorld reads
        // Location and the 600×600 size.
        Cursor.Position            = new Point(this.Left,this.Top);

      #endregion

        // This value is in effect when InitTextures builds the effect path from World.DirData.
        World.DirData              = Application.StartupPath + @"\Data";
        World.MaterialDefault      = new Material();
        World.MaterialDefault.Diffuse  = Color.FromArgb(255,255,255,255);
        World.MaterialDefault.Specular = Color.FromArgb(255,255,255,255);
        World.MaterialDefault.Ambient= Color.FromArgb(255,255,255,255);
        World.MaterialDefault.Emissive= Color.FromArgb(255,255,255,255);


        World.InitWorld(Location.X,Location.Y,Width,Height);

        World.AddFont("default","Arial",12,true);
        World.AddFont("big","Arial",15,true);


        // Must run before the map and billboard are built, since they use the tex and vlk indices
        // it assigns.
        InitTextures();

        // Set before the ObjMap is built at the end of the map setup.
        ObjMap.TEXTUREMAP_LEVELS = 2;

        int msX=30,msY=30;
        System.Random rnd = new Random();
        map = BaseMapItem.CreateBaseMap(msX,msY,0f,2,1);
        // Flattens every cell to height 0 and gives it texture index 1.
        for(int x=0;x<msX;x++)for(int z=0;z<msY;z++) 
        {
          map[x,z].Y = 0;
          map[x,z].texs[0] = 1;
        }
        // The map is first analysed, then lit, then given texture coordinates, and only after that
        // turned into the ObjMap drawn with the terrain texture.
        VXMaps.AnalyzeTerrain(ref map,1f,0f);
        VXSvetylko.ApplySvetylko(map,30f,10f,1f);
        VXMapping mapping = new VXMapping(map,8);
        ObjVertex.TEXTURE_BORDERS = 0;
        mapping.CreateTXPMap();
        mapaObj = new ObjMap(World.Textures[tex],1,map);

        World.cam.X=5;
        World.cam.Y=5;
        World.cam.Z=5;

        bill = new ObjBill(World.Textures[vlk],8f,5f,8f,2f,2f,255);
        bill.BillboardToYou = true;

        World.RenderQuality = VXRenderQuality.Normal;


        smeng = new VXSmokeEngine(World.Textures);
        smeng.StartTrans = 180;
        smeng.SizingSpeed = 0.1f;
        smeng.StartTransRnd = 10;
        smeng.RotatingSpeed = 0;
        smeng.TransDownSpeed = 1;
        // One smoke source at the origin, using the smoke texture index from InitTextures.
        smeng.AddSmoke(0,0,0,smoke);


        timerMain = new System.Windows.Forms.Timer();
        timerMain.Tick += new EventHandler(timerMain_Tick);
        timerMain.Interval = 30;
        timerMain.Start();
      }
      /// <summary>
      /// Loads types through Archamon.Loader, then raises 5 hills at softness 0.8 on the current
      /// map and builds its surface. DirData is set to a relative path first, for both World and
      /// Archamon.Data.
      /// </summary>
      private void CreateMap()
      {
        World.DirData = "Data\\";
        Archamon.Data.DirData = "Data\\";
        Archamon.Loader ld = new Archamon.Loader();
        ld.LoadingTypes();

        Archamon.GenerateTerrain gt = new Archamon.GenerateTerrain(map,8);
        gt.TerrainSoft = 0.8f;
        gt.GenerateHills(5);
        gt.FinalizeTerrain();
        gt.GenerateSurfaceTerrain();
      }
      private void InitTextures()
      {
        // AddTexture returns an index into World.Textures; tex, vlk and smoke keep those indices
        // for later lookups.
        ModelItem mx = ModelItem.Load("dum_pila.v3d");
        xresult = new ObjXModel(mx,VXRenderTypes.VERTEXBUFFER,ref World.Textures,VXTextureDetail.NONE,1,true);

        World.AddTexture(VXTexStores.TEX_SYSTEM,"cursor1.tga",VXTexModes.NORMAL);
        World.AddTexture(VXTexStores.TEX_SYSTEM,"default.tga",VXTexModes.NORMAL);
        tex = World.AddTexture(VXTexStores.TEX_ENVIRONMENT,"stex_terrain_debug2.tga",VXTexModes.NORMAL);
        vlk = World.AddTexture(VXTexStores.TEX_ENVIRONMENT,null,"vlk.tga",VXTexModes.NORMAL);
        smoke = World.AddTexture(VXTexStores.TEX_ENVIRONMENT,"smoke1.tga",VXTexModes.NORMAL);
        World.AddTexture(VXTexStores.TEX_ENVIRONMENT,"smoke3.tga",VXTexModes.NORMAL);

        String efp = World.DirData + @"\test.fx";
        // Compiles test.fx from the data directory and creates handles for its parameters and its
        // technique by name.
        eff = Effect.FromFile(World.dev_render,efp,null,string.Empty,ShaderFlags.None,null);
        eh_ligDir = EffectHandle.FromString("ligDir");
        eh_ligAmb = EffectHandle.FromString("ligAmb");
        eh_matSpecular = EffectHandle.FromString("matSpecular");
        eh_matDiffuse = EffectHandle.FromString("matDifuse");
        eh_tech_default = EffectHandle.FromString("tec0");
      }

      private void SetRenderState()
      {
        // The integers map onto TextureFilter as 0 None, 1 Point and 2 Linear.
        World.dev_render.SamplerState[0].MinFilter = (TextureFilter)filt1;
        World.dev_render.SamplerState[0].MagFilter = (TextureFilter)filt2;
        World.dev_render.SamplerState[0].MipFilter = (TextureFilter)filt3;
        World.dev_render.SamplerState[0].SrgbTexture = srgb;
      }

      #region controls-my

      private void Controls()
      {
        // Scans the keyboard before the key tests and calls TestPressedKeys after them.
        VXKeys.ScanKeyboard();
      
        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.Space))
        {
          polh = !polh;
          bill.BillSwapHorizontal(polh);
        }
        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.Escape)) Ending();
        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.F2))
        {
          fullscr = !fullscr;
          devVideo.SwitchVideoMode(this,fullscr,ref World.dev_render);
        }

        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.Q))
        {
          filt1 ++;
          // Wraps from 2 back to 0, e.g. 2 becomes 3 and then 0.
          if(filt1 > 2) filt1 = 0;
          SetRenderState();
        }

        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.W))
        {
          filt2 ++;
          if(filt2 > 2) filt2 = 0;
          SetRenderState();
        }
        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.E))
        {
          filt3 ++;
          if(filt3 > 2) filt3 = 0;
          SetRenderState();
        }

        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.R))
        {
          srgb = !srgb;
          SetRenderState();
        }

        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.Return))
        {
        }

        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.M))
        {
          MessageBox.Show("pauza !");
        }
        float spd = 0.1f;
        if(VXKeys.IsCtrl) spd = 0.01f;
        // Shift is checked last, so with both Ctrl and Shift held the step is 0.5.
        if(VXKeys.IsShift) spd = 0.5f;

        // A/Z move the smoke point along X, S/X along Z and D/C along Y, each by the step chosen
        // above.
        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.A)) {
          psmoke.X += spd;
        }
        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.Z)) {
          psmoke.X -= spd;
        }
        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.S)) {
          psmoke.Z += spd;
        }
        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.X)) {
          psmoke.Z -= spd;
        }
        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.D)) {
          psmoke.Y += spd;
        }
        if(VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.C)) {
          psmoke.Y -= spd;
        }
        VXKeys.TestPressedKeys();
      }
      #endregion
      #region control other

      private void Ending() => Close();
      private int _anim;
      private void timerMain_Tick(object sender,EventArgs e)
      {
        // Cycles 1, 2, 3, 4, 1 and so on; 4 becomes 5 and is reset to 1, so frame 0 appears only
        // before the first tick.
        _anim++;
        if(_anim > 4) _anim = 1;
        bill.SetAnimFrame(_anim);
      }
      #endregion

    }
  }
