/*
 * A test form that runs Direct3D frame by frame and draws a sprite-based menu with a mouse cursor
 * on top. Main builds the form, then InitDevice sets up the shared static World state, the device,
 * the input, the fonts, the textures and the menu, in that order, and Run loops RenderWorld until
 * the window is closed. Each frame scans the keyboard and mouse, scales the cursor position into
 * screen units, and hands it to the menu. Clicking any menu button raises OnClickButton, which
 * counts the click and fills the count labels with random numbers.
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
    public class _devel_form_Menu : Form
    {
        // Required designer variable.
        private System.ComponentModel.Container components = null;

        // Vlastni 3D device
        private DeviceVideo devVideo;

        // Windows...
        internal int mouseX = 400;
        internal int mouseY = 300;

        private bool fullscr = false;

        // Textury
        private int tex_hodiny;
        /// <summary>
        /// Texture indices returned by World.AddTexture; tex_button must be set before InitMenu
        /// creates its buttons.
        /// </summary>
        private int tex_laptop;
        private int tex_button;
        private int tex_ik1;
        private int tex_ik2;
        private int tex_ik3;

        private string _path;
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// The menu drawn and driven every frame at level 1; InitMenu creates it after InitTextures
        /// has set _path.
        /// </summary>
        private VXMenu menu;
        private VXSubMenu vxsm;
        bool menuMode = false;

        /// <summary>
        /// Counts menu button clicks; it is shown in the top-left status line.
        /// </summary>
        int clicks = 0;

        public _devel_form_Menu()
        {
            InitializeComponent();
            // Startup has an empty body, so the device is only set up when Main calls InitDevice.
            Startup();
        }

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(300, 300);
            this.Text = "Form1";
        }
        [STAThread]
        static void Main()
        {
            using (_devel_form_Menu frm = new _devel_form_Menu())
            {
                // InitDevice must run before Run, because RenderWorld uses the device, the fonts
                // and the menu it creates.
                frm.InitDevice();
                frm.Run();
            }
        }
        public void Run()
        {
            this.Show();
            Cursor.Hide();
            // The frame loop runs on the UI thread; DoEvents processes pending window messages
            // between frames, and the loop ends once Close has destroyed the window.
            while (this.Created)
            {
                this.RenderWorld();
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Metoda pro inicializaci 3D prostredi
        /// </summary>
        private void InitDevice()
        {
            World.EnableInfinityMap = true;
            World.ViewAngle = 65;
            World.Unit = 2;
            World.BackColor = Color.FromArgb(22, 22, 42);
            // This value is overwritten a few lines later with the fixed "\Data" folder, and again
            // in InitTextures.
            World.DirData = Application.StartupPath + World.DirData;

            devVideo = new DeviceVideo();
            // The render device is created before the form is resized to 800x600 and before
            // InitWorld receives that size.
            World.dev_render = devVideo.CreateDevice(this);
            World.dev_key = new Britetix.LorleTo.DeviceInput().DetectKeyboard(this);
            World.dev_mouse = new Britetix.LorleTo.DeviceInput().DetectMouse(this);
            this.Width = 800;
            this.Height = 600;

            Cursor.Position = new Point(this.Left, this.Top);

            World.DirData = Application.StartupPath + @"\Data";
            World.MaterialDefault = new Microsoft.DirectX.Direct3D.Material();

            World.MaterialDefault.Diffuse = Color.FromArgb(100, 0, 0, 0);
            World.MaterialDefault.Specular = Color.FromArgb(100, 255, 255, 255);
            World.MaterialDefault.Ambient = Color.FromArgb(100, 255, 255, 255);
            World.MaterialDefault.Emissive = Color.FromArgb(100, 255, 255, 255);

            // InitWorld takes the form's position and its new 800x600 size, so it runs after the
            // resize.
            World.InitWorld(this.Location.X, this.Location.Y, this.Width, this.Height);
            World.AddFont("default", "Arial", 12, true);
            World.AddFont("big", "Arial", 15, true);
            World.AddFontSpecial("archa", Data.FontArcha, 15, false, "Arial", 14, true);
            World.AddFont("archa_small", Data.FontArcha, 14, false);

            // Inicializace textur
            InitTextures();

            // InitMenu needs _path and tex_button, so it runs after InitTextures.
            InitMenu();

            // casovac
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 10;
            // The handler has an empty body, so the timer does nothing for each 10 ms tick.
            timer.Tick += timer_Tick;
            timer.Start();
        }
        private void change_vals()
        {
            Random _r = new Random();
            // i runs from 1 to 25, setting labels lab_1_pocet to lab_25_pocet to text such as
            // "4821 x", with values from 0 to 9999.
            for (int i=1;i<26;i++)
            {
                menu.TextLabel(string.Format("lab_{0}_pocet", i), string.Format("{0} x", _r.Next(10000)));
            }
        }
        private void create_menu()
        {
            bool result = menu.ClearEditForm("test");

            // The desk rectangle read just after it gives the bounds used below to place the Close
            // button and the total label.
            menu.AddDesk("deska_sklad", 64, int.MinValue, int.MinValue, 9, 7,false);
            Rectangle r = menu.GetLastDesk;

            int px = 40;
            int py = 50;
            int dy = 36;

            // _count runs from 1 to 27 across three columns of nine rows; it picks the material
            // type and names each count label, so the label names match the ones change_vals
            // updates.
            int _count=0;
            // TITULEK
            menu.TextColor = Color.Yellow;
            menu.AddLabel("lab_title", "Zboží ve skladě", "archa_small", int.MinValue, py - 20 );
            for (int color = 0; color < 3; color++)
            {
                for (int i = 0; i < 9; i++)
                {
                    _count++;
                    TypeMaterial _tp = TypeMaterials.GetTypeMaterial(_count);
                    // The image button is named by its row index alone, so the same names 0 to 8
                    // come back in each column; the texture comes from Data.TexsBuffer at the
                    // material's TextureId, which must be below 500.
                    menu.AddImageButton(i.ToString(), Data.TexsBuffer[_tp.TextureId] , px, py + (i * dy), 44, 44);
                    menu.AddLabel("", _tp.Title, "archa_small", px+55, py + (i * dy) + 5 , false);
                    menu.AddLabel(string.Format("lab_{0}_pocet", _count), "12 x", "archa_small", px + 55, py + (i * dy) + 18 , false);
                }
                // Each column is 180 px wide, so the columns start at x 40, 220 and 400.
                px += 180;
            }

            // tlacitko
            menu.PosCenter = true;
            
            menu.TextColor = Color.Yellow;
            menu.AddButton("ok", "Zavřít", "archa_small", tex_button, int.MinValue, r.Bottom-60 , 100, 30, true);
            menu.AddLabel("lab_total", string.Format("CELKEM: 0 x"), "archa_small", r.Width - 200, r.Height - 60);

        }
        /// <summary>
        /// Metoda pro inicializaci textur
        /// </summary>
        private void InitTextures()
        {
            World.AddTexture(VXTexStores.VXTD_NORMAL, "cursor1.tga", VXTexModes.WITHOUT_ERRORS);
            World.AddTexture(VXTexStores.VXTD_NORMAL, "default.tga", VXTexModes.WITHOUT_ERRORS);

            // obrazovky z shopu..
            tex_ik1 = World.AddTexture(VXTexStores.VXTD_NORMAL, "ik_KOPEJ.tga", VXTexModes.WITHOUT_ERRORS);
            tex_ik2 = World.AddTexture(VXTexStores.VXTD_NORMAL, "ik_nahrnuj.tga", VXTexModes.WITHOUT_ERRORS);
            tex_ik3 = World.AddTexture(VXTexStores.VXTD_NORMAL, "ik_stavejdum.tga", VXTexModes.WITHOUT_ERRORS);
            tex_button = World.AddTexture(VXTexStores.VXTD_NORMAL, "menu_button1.tga", VXTexModes.WITHOUT_ERRORS);

            // obrazovky v chodbach...
            tex_hodiny = World.AddTexture(VXTexStores.VXTD_NORMAL, "hodiny.tga", VXTexModes.WITHOUT_ERRORS);
            tex_laptop = World.AddTexture(VXTexStores.VXTD_NORMAL, "laptop.tga", VXTexModes.WITHOUT_ERRORS);

            // This changes the data folder after the textures above have been loaded; _path keeps
            // the new folder, with a trailing slash, for the menu texture files in InitMenu.
            World.DirData = Application.StartupPath + @"\data\";
            Data.DirData = World.DirData;
            _path = Data.DirData;

            // bufer na textury VTEXSES
            Data.TexsBuffer = new int[500];
            
            // The submenu is built with the same texture entry that RenderWorld draws as the
            // cursor.
            vxsm = new VXSubMenu(World.dev_render, World.Textures[1]);
            vxsm.MenuCall += new global::System.EventHandler(this.vxsm_MenuCall);
        }
        /// <summary>
        /// Metoda pro vykreslovani sceny
        /// </summary>
        private void RenderWorld()
        {
            // The local dev is never used below.
            Microsoft.DirectX.Direct3D.Device dev = World.dev_render;

            // Zacetek sceny
            World.StartScene();
            World.WorldProjection();

            // Spocteni snimku za sekundu (FPS)
            World.CountFPS();

            // Ovladani
            VXKeys.ScanKeyboard();
            VXMouse.ScanMouse();

            // Souradnice mysi
            Point _pos = Cursor.Position;
            // The screen cursor position is changed to client coordinates, then scaled by
            // World.ScreenRatio; with a ratio of 1.25, client x 400 becomes 500.
            _pos = PointToClient(_pos);
            mouseX = (int)(_pos.X * World.ScreenRatio);
            mouseY = (int)(_pos.Y * World.ScreenRatio);

            World.StartSprites();

            // draw menu..
            menu.ShowMenu(1);
            // The menu is drawn and then given the scaled cursor and mouse state at the level set
            // by SetMenuLevel(1) in InitMenu.
            menu.ControllingMenu(mouseX, mouseY, VXMouse.GetMouse(), 1);

            World.DrawFont(string.Format("fps: {0}, clicks: {1}",World.FPSNow , clicks), "default", 0, 0,  Color.White);
            // The cursor sprite is drawn after the menu and the text, so it appears on top of
            // them.
            World.DrawSprite(World.Textures[1].TextureImage, mouseX, mouseY, 42, 42, new Size(64, 64), 255);
            World.EndScene();
            
            // Keys are handled after EndScene. F2 passes World.dev_render by ref, so the device
            // swapped in by SwitchVideoMode is the one used by all later frames.
            if (VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.F1)) vxsm.ShowSubMenu(this);
            if (VXKeys.KeyOne(Key.Escape)) Ending();
            if (VXKeys.KeyOne(Key.F2))
            {
                fullscr = !fullscr;
                devVideo.SwitchVideoMode(this, fullscr, ref World.dev_render);
            }
        }
        private void InitMenu()
        {
            // menu
            menu = new VXMenu(World.DefaultSprite, World.Textures);
            menu.AddMenuTextures(_path + "menu_back1.tga", _path + "menu_bord1.tga");
            menu.SpeedZoom = 0.5f;
            menu.SpeedTransparent = 5;
            menu.OnClickButton += new global::System.EventHandler(this.menu_OnClickButton);

            menu.NewForm("test", 1);
            // The Add calls that follow go into the form chosen by SetEditForm.
            menu.SetEditForm("test");
            menu.SetGrid(1, 1);

            menu.AddDesk("deska_anone", 64, int.MinValue, int.MinValue, 8,2,false);
            Rectangle r = menu.GetLastDesk;

            menu.AddLabel("lab_title", "Opravdu toto ?", "archa_small", int.MinValue, 40);
            // The color is changed after the title label has been added, so only the two buttons
            // are added with yellow.
            menu.TextColor = Color.Yellow;
            menu.AddButton("but_ano", "Ano", "archa_small", tex_button, 40, r.Height - 60, 100, 30);
            // A 100-px button placed at r.Width - 140 ends 40 px from the right edge, mirroring
            // "Ano" at 40 px from the left.
            menu.AddButton("but_ne", "Ne", "archa_small", tex_button, r.Width - 140, r.Height - 60, 100, 30);

            menu.SetShowForm("test");
            menu.SetMenuLevel(1);
        }
        private void InitMenuAnoNe()
        {
        }
        private void Menu2()
        {
            bool cont = true;
            int a, b;
            // The current back buffer is saved as a TGA stream and loaded back as a texture, so
            // the last frame stays as a still background behind the menu.
            Surface surf = World.dev_render.GetBackBuffer(0, 0, BackBufferType.Mono);
            Microsoft.DirectX.GraphicsStream _stream = SurfaceLoader.SaveToStream(ImageFileFormat.Tga, surf);
            Texture tx = TextureLoader.FromStream(World.dev_render, _stream);
            int width = surf.Description.Width;
            int height = surf.Description.Height;

            // This inner loop blocks the main frame loop until Space is pressed, and it still
            // pumps window messages on each pass.
            do
            {
                World.dev_render.BeginScene();
                VXKeys.ScanKeyboard();
                VXMouse.ScanMouse();
                Point _pos = Cursor.Position;
                _pos = PointToClient(_pos);
                a = (int)(_pos.X * World.ScreenRatio);
                b = (int)(_pos.Y * World.ScreenRatio);

                World.StartSprites();
                World.DrawSprite(tx, 0, 0, width, height, new Size(width, height));

                menu.ShowMenu(1);
                menu.ControllingMenu(a, b, VXMouse.GetMouse(), 1);
                World.DrawSprite(World.Textures[0].TextureImage, a, b, 42, 42, new Size(64, 64), 255);
                World.EndScene();

                if (VXKeys.KeyOne(Key.Space)) cont = false;
                Application.DoEvents();
            } while (cont);

            // The captured texture and the surface are released only after the loop ends.
            tx.Dispose();
            surf.Dispose();
        }

        private void Startup()
        {

        }
        private void Ending()
        {
            this.Close();
        }
         private void vxsm_MenuCall(object sender, EventArgs e)
        {
            menu.ShowMenu(1);
            menu.ControllingMenu(mouseX, mouseY, VXMouse.GetMouse(), 1);
            // Space ends the submenu.
            if (VXKeys.KeyOne(Key.Space)) vxsm.CancelMenu();
        }
        private void menu_OnClickButton(object sender, EventArgs e)
        {
            clicks++;
            // Each click also puts new random values into the count labels.
            change_vals();
        }
        private void timer_Tick(object sender, EventArgs e)
        {
            
        }
    }
}
