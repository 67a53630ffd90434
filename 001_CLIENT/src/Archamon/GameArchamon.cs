/*
 * Hosts the game in a WinForms window that starts, runs and shuts down a match. The constructor
 * shows a loading form. Run shows the window, hides the cursor and loops on RenderWorld and
 * Application.DoEvents while isCreated and devVideo.CheckRender() stay true. StartingGame builds
 * the map, one nation, a castle with two creatures and a building, then the ArchaEngine and
 * ArchaControls, whose events route back here. Those handlers advance turns, select creatures,
 * assign tasks and toggle fullscreen. Ending clears isCreated so the loop exits. Most game state
 * lives in the static Data, World, EngineMap and EngineCreature classes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Britetix.LorleTo;
using Britetix.LorleTo.Objects;

namespace Archamon {
    public partial class GameArchamon : System.Windows.Forms.Form {
        /// <summary>
        /// Only used in Run, to copy its icon onto this window.
        /// </summary>
        private Form baseForm;
        /// <summary>
        /// Loading form whose progress is driven by the loader_* handlers and by StartingGame.
        /// </summary>
        private _Form_Loader floader;

        /// <summary>
        /// Event pro konec
        /// </summary>
        public event EventHandler OnExit;

        /// <summary>
        /// Event pro prepinani oken
        /// </summary>
        public event EventHandler OnScreenSwitch;


        /// <summary>
        /// The loader is made TopMost and refreshed so it paints at once, then TopMost is dropped.
        /// startSize keeps the primary screen bounds so Ending can restore the cursor clip.
        /// </summary>
        public GameArchamon(Form baseForm) {
            this.baseForm = baseForm;
            floader = new _Form_Loader(0);
            floader.TopMost = true;
            floader.Show();
            floader.Refresh();
            floader.TopMost = false;
            startSize = Screen.PrimaryScreen.Bounds;
            TopMost = true;
        }

        /// <summary>
        /// ShowDialog blocks until the intro form closes.
        /// </summary>
        private void PlayIntro() {
            FormIntro f = new FormIntro();
            f.ShowDialog();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private System.ComponentModel.Container components = null;
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GameArchamon));
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            BackColor = System.Drawing.SystemColors.Control;
            ClientSize = new System.Drawing.Size(384, 93);
            ControlBox = false;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            Name = "GameArchamon";
            Text = "Archamon Engine ";
        }

        /// <summary>
        /// Spusteni programu
        /// </summary>
        public void Run() {
            Init();
            Icon = baseForm.Icon;
            Text = "Archamon";
            Show();
            TopMost = false;
            Cursor.Hide();
            // The loop runs on the UI thread. DoEvents is what lets the Rendering timers, input
            // and form events run between frames. The loop ends when Ending clears isCreated or
            // when CheckRender returns false.
            while (isCreated && devVideo.CheckRender()) {
                rendering.RenderWorld();
                Application.DoEvents();
            }
        }

        private Rendering rendering;
        private ArchaControls ctrls;
        private GenerateMap gen;
        private VXFading fadeSystem;
        private Benchmark bench;

        /// <summary>
        /// Null until StartingGame creates the controls.
        /// </summary>
        internal ArchaControls GetArchaControl { get { return ctrls; } }

        private Rectangle startSize;
        private Rectangle windowSize;

        internal DeviceVideo devVideo;

        /// <summary>
        /// Loop flag for Run; set to false by Ending and ctrls_OnStartEnding.
        /// </summary>
        private bool isCreated = true;

        /// <summary>
        /// Each loader event carries its payload in sender: here the item text, then an int item
        /// count, then a LoaderInfoItem with percent and text. Any other sender type makes the cast
        /// throw.
        /// </summary>
        private void loader_OnLoaderNext(object sender, EventArgs e) {
            floader._RefreshProgress(sender.ToString());
        }
        private void loader_OnLoaderSet(object sender, EventArgs e) {
            floader._SetItems((int)sender);
        }
        private void loader_OnLoaderInfo(object sender, EventArgs e) {
            LoaderInfoItem ii = (LoaderInfoItem)sender;
            floader._SetProgress(ii.perc, ii.text);
        }

        /// <summary>
        /// Timers and controls are switched off while the window is resized, so ticks don't run
        /// against a changing device. IsFullscreen is flipped, and the clip is the screen bounds in
        /// fullscreen and windowSize otherwise. OnScreenSwitch is raised with devVideo as sender
        /// and no null check, so a subscriber must be attached. SetRendering then reapplies the
        /// render states. During benchmark playback (bench_play) controls stay disabled.
        /// </summary>
        private void ctrls_OnScreenSwitch(object sender, EventArgs e) {
            rendering.timersOn = false;
            if (bench != null) bench.SetTimers(false);
            ctrls.EnableControl = false;
            Rectangle clip = windowSize;
            ctrls.IsFullscreen = !(ctrls.IsFullscreen);
            if (ctrls.IsFullscreen) clip = Screen.PrimaryScreen.Bounds;
            Cursor.Clip = clip;
            Location = clip.Location;
            Size = clip.Size;
            TopMost = false;
            SuspendLayout();
            OnScreenSwitch(devVideo, e);
            ResumeLayout();
            rendering.SetRendering();
            ctrls.EnableControl = true;
            if (bench != null) {
                bench.SetTimers(true);
                ctrls.EnableControl = !bench.bench_play;
            }
            rendering.timersOn = true;
        }

        private void bench_OnBenchEnding(object sender, EventArgs e) {
            Ending();
        }

        private void bench_OnSwitchScreen(object sender, EventArgs e) {
            // Reuses the manual toggle; that handler ignores both arguments.
            ctrls_OnScreenSwitch(null, null);
        }

        private void ctrls_OnStartSystem(object sender, EventArgs e) {
            // The benchmark is created on first use, then the sender's text is forwarded to it.
            if (bench == null) CreateBenchmark();
            bench.WorkingEvent_OnSystem(sender.ToString());
        }

        /// <summary>
        /// Order matters: subscribers hear OnExit first, then input is released and the cursor clip
        /// restored. isCreated is cleared before the engine is closed and every object in
        /// World.Universe is disposed.
        /// </summary>
        private void Ending() {
            if (OnExit != null) OnExit(null, null);
            VXKeys.EndKeyboard();
            VXMouse.EndMouse();
            Cursor.Clip = startSize;
            isCreated = false;
            Data.engine.CloseArchaEngine();
            foreach (ObjBase o in World.Universe)
                o.Dispose();
            World.CloseWorld();
        }

        private void ctrls_OnStartEnding(object sender, EventArgs e) {
            isCreated = false;
            Ending();
        }

        /// <summary>
        /// Shows 90% on the loader, fills Data.mapa, then copies its size into World. The castle is
        /// built with EngineMap.FirstBuild set only around Walls.CreateCastle. Its first two
        /// returned entries must be Points, and they become the start positions of the two
        /// creatures. The building and the material are placed at fixed offsets from castlePlace:
        /// (+7,+8) and (+10,-2). The old selection is cleared against the previous Data.engine
        /// before a new engine replaces it. The controls are then wired, and the camera is centred
        /// on the castle.
        /// </summary>
        private void StartingGame() {
            string nwgame = Data.GameName;
            Saver s = null;
            nwgame = "";
            bool b;
            if (nwgame == string.Empty) {
                floader._SetProgress(90, "Generování mapy...");
                gen = new GenerateMap();
                gen.CreatePlayMap(60, 60, 25, 10, 12);
            }
            else {
                s = new Saver();
                floader._SetProgress(90, "Obnovování uložené hry...");
                b = s.LoadGame(nwgame);
                floader._SetProgress(100, "Hotovo :-)");
                if (!b) {
                    floader.Hide();
                    MessageBox.Show("Hra nebyla nalezena !");
                    Ending();
                }
            }
            World.MapSizeX = Data.mapa.MapaX;
            World.MapSizeZ = Data.mapa.MapaY;
            ObjVertex.TEXTURE_BORDERS = 0.05f;
            ObjMap.TEXTUREMAP_LEVELS = 2;
            Data.gameObj = new GameObj();
            NationItem gni = new NationItem(1);
            gni.Panovnik = "Pokusny uziv.";
            gni.NatColor = Data.GetNatColor(0);
            Data.gameObj.NowNation = gni.Id;
            Data.gameObj.AddNation(gni);
            Point castlePlace = GameStart.FindOptimalCastlePlace(30, 25, 6, 10);
            EngineMap.FirstBuild = true;
            ArrayList castleAL = Walls.CreateCastle(castlePlace.X, castlePlace.Y, 0, 1);
            EngineMap.FirstBuild = false;
            EngineMap.CreateBuilding(castlePlace.X + 7, castlePlace.Y + 8, 4);
            Point pnt = (Point)castleAL[0];
            Creature cre = new Creature(1, 1, pnt.X, pnt.Y);
            cre.SetHand(0);
            cre.FindMyHome();
            pnt = (Point)castleAL[1];
            Creature cre2 = new Creature(1, 1, pnt.X, pnt.Y);
            cre2.SetHand(8);
            cre2.FindMyHome();
            EngineMap.CreateMaterialOnMap(castlePlace.X + 10, castlePlace.Y - 2, 18);
            Data.mapa.RefreshGameMapTex();
            EngineCreature.SelectCreature(null, Data.engine);
            Data.engine = new ArchaEngine();
            Data.engine.InitBuffers();
            EngineCreature.InitEngineCreature();
            ctrls = new ArchaControls(this, Data.engine);
            ctrls.OnStartEnding += new EventHandler(ctrls_OnStartEnding);
            ctrls.OnClickMap += new EventHandler(ctrls_OnClickMap);
            ctrls.OnScreenSwitch += new EventHandler(ctrls_OnScreenSwitch);
            ctrls.OnStartSystem += new EventHandler(ctrls_OnStartSystem);
            ctrls.OnKeyPress += new EventHandler(ctrls_OnKeyPress);
            rendering.engine = Data.engine;
            rendering.ctrls = ctrls;
            rendering.InitMenu();
            World.AngleZX = 0.855f;
            World.AngleZY = -0.915f;
            ctrls.NowAltitude = 19f;
            Rendering.CenterCamera(castlePlace.X, castlePlace.Y);
        }

        private void rendering_OnMenuClick(object sender, EventArgs e) {
            // Senders arrive as "form:button" text and are lowercased before matching.
            switch (sender.ToString().ToLower()) {
                case "main_game:hodiny":
                    DoNextTurn();
                    break;
                case "main_game:laptop":
                    break;
                case "main_game:lebka":
                    Ending();
                    break;
            }
        }

        private void ctrls_OnKeyPress(object sender, EventArgs e) {
            switch (sender.ToString()) {
                case "dalsi_kolo":
                    DoNextTurn();
                    break;
            }
        }

        /// <summary>
        /// Day and turn advance first, then the engine buffers are reset to reflect the new state.
        /// </summary>
        private void DoNextTurn() {
            Data.gameObj.NextDen();
            Data.gameObj.NextTurn();
            Data.engine.ResetBuffers();
        }

        /// <summary>
        /// Only button 1 acts. The clicked segment is marked Changed. On a creature cell the
        /// selection toggles: with creature 5 selected, clicking 5 gives subject 5, so it is only
        /// unselected; clicking 7 unselects 5 and selects 7. On another cell, an own building of
        /// type 2 opens its store menu. If a selected creature has no target, the cell becomes its
        /// target point and gets a task: 3 for material, 1 otherwise, and 1 for an own building
        /// even if it is material.
        /// </summary>
        private void ctrls_OnClickMap(object sender, EventArgs e) {
            ClickItem ci = (ClickItem)sender;
            if (ci.button == 1) {
                int posmapx = ci.whereMap.X;
                int posmapy = ci.whereMap.Y;
                SegmentItem si = Data.Segms.GetSegmItem(ci.where.X, ci.where.Y);
                si.Changed = true;
                MapItem mi = Data.mapa.GetMapItem(posmapx, posmapy);
                if (mi.creId != 0) {

                    int subject = 0;
                    if (EngineCreature.CreSelect != null) subject = EngineCreature.CreSelect.ID;
                    Data.engine.UnselectCreature();
                    if (subject != mi.creId) EngineCreature.SelectCreature(mi.creId, Data.engine);
                }
                else {
                    if (EngineMap.IsMyBuild(mi)) {
                        BuildItem bi = Data.gameObj.GetBuild(mi.objId);
                        if (bi != null) {
                            switch (bi.BuildTypeId) {
                                case 2:
                                    StoreItem stoi = Data.gameObj.GetStore(bi.NextId);
                                    Menus.OpenMenu_Store(stoi);
                                    break;
                            }
                        }
                    }
                    //Pokud je vybrana bytost, meni se cil uselectovane bytosti
                    if (EngineCreature.CreSelect != null) {
                        Creature c = EngineCreature.CreSelect;
                        if (!c.HaveAnyCil) {
                            EngineCreature.SetSelPtsXY(1, posmapx, posmapy);

                            bool ismaterial = EngineMap.IsMaterial(mi);
                            bool ismybuild = EngineMap.IsMyBuild(mi);
                            byte subtask = 0;
                            if (__TaskPrepared == 0) {
                                if (ismaterial) subtask = 3;
                                if (!ismaterial) subtask = 1;
                                if (ismybuild) subtask = 1;
                            }
                            c.Task = subtask; //pracuj nad tim v miste
                            c.TaskPtr = 1; //misto
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In this code it stays 0; any other value would leave subtask at 0.
        /// </summary>
        private byte __TaskPrepared = 0;

        private void rendering_OnPlayMenuClick(object sender, EventArgs e) {
            switch (sender.ToString().ToLower()) {
                // "jdi" on the "human" play menu clears the selected creature's task.
                case "human:jdi":
                    EngineCreature.SelCre_NoTask();
                    break;
            }
        }
    }
}
