/*
 * Owns the game's per-frame UI work and timers. The constructor applies render states and caches
 * effect parameter handles. InitMenu builds the top menu and the creature play menu, and their
 * clicks go out through OnMenuClick and OnPlayMenuClick. StartTimers starts three WinForms timers
 * that tick on the UI thread whenever the form's loop calls DoEvents. The control timer polls
 * input and menus, the animation timer animates trees and creatures and eases the fog, and the
 * game timer blinks the selected creature. DrawGameBar, DrawClovekInfo and DrawInfo draw the HUD
 * from Data, World and the engine.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Britetix.LorleTo;
using Britetix.LorleTo.Objects;

namespace Archamon {
    /// <summary>
    /// Summary description for Rendering.
    /// </summary>
    public partial class Rendering {
        private Form formApp;
        internal ArchaEngine engine;
        internal ArchaControls ctrls;
        internal VXFading fadeSystem;
        internal Benchmark bench;

        internal event EventHandler OnMenuClick;
        internal event EventHandler OnPlayMenuClick;

        /// <summary>
        /// Needs World.dev_render to exist already, since SetRendering uses it immediately.
        /// </summary>
        public Rendering(Form formApp) {
            this.formApp = formApp;
            SetRendering();
            eh_ligDir = EffectHandle.FromString("ligDir");
            eh_ligAmb = EffectHandle.FromString("ligAmb");
            eh_matSpecular = EffectHandle.FromString("matSpecular");
            eh_matDiffuse = EffectHandle.FromString("matDifuse");
            eh_tech_default = EffectHandle.FromString("tec0");
            effect = Data.EffLight;
        }

        /// <summary>
        /// Turns fog on and fixed-function lighting off. GameArchamon calls it again after each
        /// screen switch to reapply these states.
        /// </summary>
        internal void SetRendering() {
            Device device = World.dev_render;
            device.Material = World.MaterialDefault;
            device.RenderState.FogEnable = true; //is Fog ?
            device.RenderState.Lighting = false;
        }

        private EffectHandle eh_ligDir;
        private EffectHandle eh_ligAmb;
        private EffectHandle eh_matSpecular;
        private EffectHandle eh_matDiffuse;
        private EffectHandle eh_tech_default;
        private Effect effect;

        /// <summary>
        /// Cleared during a screen switch; only timerCtrl_Tick checks it.
        /// </summary>
        internal bool timersOn = true;
        /// <summary>
        /// Divisor for fog easing: each animation tick closes one fifth of the gap to the target.
        /// </summary>
        private float mlha_change = 5f;

        internal ObjXModel pntGold;
        internal ObjXModel pntRed;
        internal ObjXModel pntBlue;
        internal ObjXModel skyBox;

        internal void InitObjects() {
            pntGold = Inits.LoadXModel("goldpnt.v3d");
            pntBlue = Inits.LoadXModel("bluepnt.v3d");
            pntRed = Inits.LoadXModel("redpnt.v3d");
        }

        internal void InitSkyBoxes() {
            string fs = "skybox1.v3d";
        }

        /// <summary>
        /// Smoothed copy of the engine's environment, cloned on the first tick and then eased
        /// toward engine.NowEnvItem.
        /// </summary>
        private EnvItem mlha_now;
        private string menuHelp = string.Empty;
        /// <summary>
        /// Alpha of the hover help text. Hovering sets it to 200, and while the mouse is over the
        /// game screen it drops 10 per control tick. So it reaches 0 after 20 ticks, and the next
        /// tick clears menuHelp.
        /// </summary>
        private byte menuTrans = 0;
        private Color colMouse = Color.FromArgb(255, 255, 255, 255);

        /// <summary>
        /// Counts animation ticks: 1, 2, 3, then creatures animate and it resets. So creatures move
        /// on every third 50 ms tick.
        /// </summary>
        private byte anim_cres = 0;

        /// <summary>
        /// Controls are processed before the menus. The mouse is read once, and the same click
        /// state goes to both menus so each sees the same click. Keys are tested last.
        /// </summary>
        private void timerCtrl_Tick(object sender, EventArgs e) {
            if (!timersOn) return;
            ctrls.Controlling();
            ctrls.UnitControls();
            if (ctrls.MouseGameScreen) {
                if (menuTrans >= 10) menuTrans -= 10;
                else {
                    menuHelp = string.Empty;
                    menuTrans = 0;
                }
            }
            byte mouseclick = VXMouse.GetMouse();
            guiMenu.ControllingMenu(ctrls.menuMouseX, ctrls.menuMouseY, mouseclick, 1);
            playMenu.ControllingMenu(ctrls.menuMouseX, ctrls.menuMouseY, mouseclick, 1);
            VXKeys.TestPressedKeys();
        }

        /// <summary>
        /// Every 200 ms the selected creature's object alternates between effect 3 and 0; any
        /// nonzero value goes back to 0. The object with the matching MyId is assumed to be a
        /// CreatureObj.
        /// </summary>
        private void timerGame_Tick(object sender, EventArgs e) {
            if (EngineCreature.CreSelect != null) {
                int objid = EngineCreature.CreSelect.ID;
                foreach (ObjBase ob in engine.objects) {
                    if (ob.MyId == objid) {
                        CreatureObj co = (CreatureObj)ob;
                        int m = co.GetEff();
                        if (m == 0) m = 3;
                        else m = 0;
                        co.SetEff(m);
                    }
                }
            }
        }

        /// <summary>
        /// Fog easing: if the target distance is 100 and the current is 50, d=50 and the current
        /// becomes 60, then 68, approaching 100 without reaching it exactly. If the target is 20,
        /// d=-30 and 50 becomes 44. The fog mass eases the same way.
        /// </summary>
        private void timerAnim_Tick(object sender, EventArgs e) {
            engine.TreeAnimating();
            anim_cres++;
            if (anim_cres > 2) {
                engine.AnimateCreatures();
                anim_cres = 0;
            }
            //---------------------------------------------------------------------
            if (engine.NowEnvItem == null) return;
            if (mlha_now == null) mlha_now = engine.NowEnvItem.Clone();
            else {
                EnvItem ec = engine.NowEnvItem;
                float d = ec.MlhaVzdal - mlha_now.MlhaVzdal;
                if (d < 0) mlha_now.MlhaVzdal += d / mlha_change;
                else mlha_now.MlhaVzdal -= -d / mlha_change;
                d = ec.MlhaMasa - mlha_now.MlhaMasa;
                if (d > 0) mlha_now.MlhaMasa += d / mlha_change;
                else mlha_now.MlhaMasa -= -d / mlha_change;
                if (mlha_now.MlhaColor != ec.MlhaColor) { }
            }
        }

        /// <summary>
        /// The top form "main_game" has three 30 px buttons anchored to the right edge at
        /// ScreenW-50, -90 and -130. The form handlers match them as "main_game:hodiny" and so on.
        /// </summary>
        internal void InitMenu() {
            guiMenu = new VXMenu(World.DefaultSprite, World.Textures);
            guiMenu.SpeedZoom = 0.5f;
            guiMenu.SpeedTransparent = 5;
            guiMenu.NewForm("main_game", 1);
            guiMenu.SetEditForm("main_game");
            guiMenu.SetGrid(1, 1);
            guiMenu.OnClickButton += new EventHandler(guiMenu_OnClickButton);
            //Hodiny-------------------------------------------------------------
            int bw = 30;
            guiMenu.AddImageButton("hodiny", Data.TexsBuffer[10], World.ScreenW - 50, 5, bw, bw);
            //Laptop-------------------------------------------------------------
            guiMenu.AddImageButton("laptop", Data.TexsBuffer[11], World.ScreenW - 90, 5, bw, bw);
            //Scull--------------------------------------------------------------
            guiMenu.AddImageButton("lebka", Data.TexsBuffer[12], World.ScreenW - 130, 5, bw, bw);
            //End init menu------------------------------------------------------
            guiMenu.SetShowForm("main_game");
            playMenu = new VXMenu(World.DefaultSprite, World.Textures);
            playMenu.SpeedZoom = 0.5f;
            playMenu.SpeedTransparent = 5;
            playMenu.OnClickButton += new EventHandler(playMenu_OnClickButton);
            playMenu.OnHoverButton += new EventHandler(playMenu_OnHoverButton);
            playMenu.NewForm("human", 1);
            playMenu.SetEditForm("human");
            playMenu.SetGrid(1, 1);
            // x is pre-incremented by 32 before each button, so the eight buttons sit at x = 7,
            // 39, 71 … 231.
            int x = -25;
            int add = 32;
            //STAVBA
            playMenu.AddImageButton("stavba", Data.TexsBuffer[20], x += add, 5, bw, bw); //1
            playMenu.AddImageButton("jdi", Data.TexsBuffer[27], x += add, 5, bw, bw); //2
            playMenu.AddImageButton("trans", Data.TexsBuffer[21], x += add, 5, bw, bw); //3
            playMenu.AddImageButton("trans_hrad", Data.TexsBuffer[22], x += add, 5, bw, bw); //4
            playMenu.AddImageButton("kopej", Data.TexsBuffer[23], x += add, 5, bw, bw); //5
            playMenu.AddImageButton("lov", Data.TexsBuffer[24], x += add, 5, bw, bw); //6
            playMenu.AddImageButton("do_roboty", Data.TexsBuffer[25], x += add, 5, bw, bw); //7
            playMenu.AddImageButton("z_roboty", Data.TexsBuffer[26], x += add, 5, bw, bw); //8
            //End init players menu
            playMenu.SetShowForm("human");
        }

        /// <summary>
        /// Intervals: animation 50 ms, control 5 ms, game 200 ms. All of these run only when the
        /// message loop gives them time.
        /// </summary>
        internal void StartTimers() {
            timerAnim = new System.Windows.Forms.Timer();
            timerAnim.Interval = 50;
            timerAnim.Tick += new EventHandler(timerAnim_Tick);
            timerAnim.Start();
            timerCtrl = new System.Windows.Forms.Timer();
            timerCtrl.Interval = 5;
            timerCtrl.Tick += new EventHandler(timerCtrl_Tick);
            timerCtrl.Start();
            timerGame = new System.Windows.Forms.Timer();
            timerGame.Interval = 200;
            timerGame.Tick += new EventHandler(timerGame_Tick);
            timerGame.Start();
        }

        /// <summary>
        /// Resets the view angles and passes x and y through VXFces.ToInterval with the map bounds.
        /// The camera sits 5 units beside and behind the point at height 30. For example, x=30,
        /// y=25 with World.Unit 2 gives cam.X=70 and cam.Z=40. Data.px and Data.py mirror the
        /// camera position.
        /// </summary>
        internal static void CenterCamera(int x, int y) {
            World.AngleZX = 0.855f;
            World.AngleZY = -0.915f;
            VXFces.ToInterval(ref x, 0, Mapa.MapX - 1, Mapa.MapX);
            VXFces.ToInterval(ref y, 0, Mapa.MapY - 1, Mapa.MapY);
            World.cam.X = (x + 5) * World.Unit;
            World.cam.Y = 30f;
            Data.myVyska = 20;
            World.cam.Z = (y - 5) * World.Unit;
            Data.px = World.cam.X;
            Data.py = World.cam.Z;
        }

        private System.Windows.Forms.Timer timerAnim = null;
        private System.Windows.Forms.Timer timerCtrl = null;
        private System.Windows.Forms.Timer timerGame = null;
        private System.Windows.Forms.Timer timerCreAnim = null;

        private VXMenu playMenu;
        private VXMenu guiMenu;



        private Color colZluta = Color.FromArgb(224, 236, 39);
        private Color colZel = Color.FromArgb(91, 236, 39);
        private Color colCerv = Color.FromArgb(229, 48, 29);
        /// <summary>
        /// Top-left anchor of the selected-creature panel drawn by DrawClovekInfo.
        /// </summary>
        private int cliX = 250;
        private int cliY = 5;

        /// <summary>
        /// trans replaces barva's alpha. A black copy offset by one pixel is drawn first, so it
        /// shows as a shadow under the text.
        /// </summary>
        private void DrawGText(string text, int x, int y, Color barva, byte trans) {
            barva = Color.FromArgb(trans, barva.R, barva.G, barva.B);
            World.DrawFont(text, "archa_small", x + 1, y + 1, Color.FromArgb(trans, 0, 0, 0));
            World.DrawFont(text, "archa_small", x, y, barva);
        }

        /// <summary>
        /// Draws, in order: the 80 px bar across the screen, the help strip (only while menuHelp is
        /// set, at alpha menuTrans), the date, both menus, the creature panel, and the minimap at
        /// Data.gameMapLoc.
        /// </summary>
        private void DrawGameBar() {
            World.DrawSprite(World.Textures[Data.TexsBuffer[2]].TextureImage, 0f, 0f, World.ScreenW, 80, new Size(1024, 128), 255);
            if (menuHelp != string.Empty) {
                World.DrawSpriteVX(World.Textures[Data.TexsBuffer[151]], 0, 40, World.ScreenW, 64, menuTrans);
                World.NewSpritesLayer();
                DrawGText(menuHelp, 8, 48, colZluta, menuTrans);
            }
            World.NewSpritesLayer();
            DrawGText(Data.gameObj.DatumStr, 500, 2, colZluta, 255);
            guiMenu.ShowMenu(1);
            playMenu.ShowMenu(1);
            DrawClovekInfo();
            Rectangle r = Data.gameMapLoc;
            World.DrawSprite(Data.gameMap.TextureImage, r.X, r.Y, r.Width, r.Height, Data.gameMap.TextureSize, Data.gameMapLig);
        }

        /// <summary>
        /// Draws nothing without a selected creature. An empty hand (0) shows TexsBuffer[99],
        /// otherwise HandTex is used, and no icon is drawn when the texture id is 0. Cas is shown
        /// in tenths, so 125 reads 12.5. The task text is green when the task is 0 and yellow
        /// otherwise.
        /// </summary>
        private void DrawClovekInfo() {
            if (EngineCreature.CreSelect == null) return;
            Creature c = EngineCreature.CreSelect;
            int ht = 0;
            if (c.Hand == 0) ht = Data.TexsBuffer[99];
            else ht = c.HandTex;
            string shcasa = string.Format("čas: {0:00.0}", c.Cas / 10f);
            string shzdra = string.Format("zdr: {0} %", c.Zdr);
            string shenea = string.Format("ene: {0} %", c.Energie);
            string shtask = Creature.GetPraceText(c.Task);
            Color ctask = colZel;
            if (c.Task != 0) ctask = colZluta;
            if (ht != 0) World.DrawSprite(World.Textures[ht].TextureImage, cliX, cliY - 10, 50, 50, new Size(128, 128), 255);
            DrawGText(shcasa, cliX + 50, cliY - 6, colZluta, 255);
            DrawGText(shenea, cliX + 50, cliY + 12, colZel, 255);
            DrawGText(shzdra, cliX + 120, cliY - 6, colCerv, 255);
            DrawGText(shtask, cliX + 120, cliY + 12, ctask, 255);
        }

        /// <summary>
        /// The new sprite layer is started even when info is off. Lines are placed around
        /// ScreenH-110. An Edit_mode outside 0..4 leaves the mode name empty.
        /// </summary>
        private void DrawInfo() {
            World.NewSpritesLayer();
            if (!Data.ShowInfo) return;
            int h = World.ScreenH - 110;
            World.DrawFont(string.Format("FPS: ({0:000}) {1:000.00}", World.FPSNow, World.FPS), "big", 0, h - 15, Color.Yellow);
            if (World.__debug)
                World.DrawFont(string.Format("DEBUG", World.FPS), "big", 200, h - 15, Color.Yellow);
            int nowpx = ctrls.NowPosMap.X;
            int nowpy = ctrls.NowPosMap.Y;
            Point nowp = new Point(nowpx, nowpy);
            World.DrawFont(string.Format("angle-xz: {0}, angle-yz: {1}",
                World.AngleZX, World.AngleZY),
                "debug", 0, h - 55, Color.Yellow);
            string sedm = string.Empty;
            switch (ctrls.Edit_mode) {
                case 0:
                    sedm = "objekty";
                    break;
                case 1:
                    sedm = "povrch";
                    break;
                case 2:
                    sedm = "teren";
                    break;
                case 3:
                    sedm = "material";
                    break;
                case 4:
                    sedm = "clovek";
                    break;
            }
            if (ctrls.Edit_mode == 4 && ctrls.Edit_mode_stav) sedm += "(right)";
            World.DrawFont(string.Format(@"Editace >{0}<   objekt: {1}, textura: {2}, Staveniste(F9): {3} Material: {4}", sedm,
                Prototypes.GetPrototype(ctrls.drawing).Nazev, ctrls.drawingTex, ctrls.Edit_mode_stav, TypeMaterials.GetTypeMaterial(ctrls.Edit_mode_mat).Title), "debug", 0, h - 35, Color.White);
            World.DrawFont(string.Format("x-y: {0}:{1}, high: {2}, sklon: {3}", nowpx, nowpy, ctrls.NowAltitude, ctrls.NowHill), "debug", 0, h + 15, Color.White);
            World.DrawFont(string.Format("OBJS: {3}, Camera-segm: {0}:{1}, BUFFER: segment-ref: {2}, Envir: {4}x{5}",
                engine.camSegm.X, engine.camSegm.Y, Data._SegmentRefresh, engine.objects.Count, engine.NowEI.X, engine.NowEI.Y), "debug", 0, h + 30, Color.White);
            World.DrawFont(string.Format("BUFFER-Creatures: created: {0}, loaded: {1}", Data._CreBuffCreated, Data._CreBuffLoaded), "debug", 0, h + 45, Color.Yellow);
            World.DrawFont(string.Format("Map  free: {0}, visible: {1}, Hranice: {2}", engine.buff_map.__GetFreeBuffers(0), engine.buff_map.__GetVisibleBuffers(0), engine.buff_map.Limit), "debug", 0, h + 60, Color.Yellow);
        }

        private void guiMenu_OnClickButton(object sender, EventArgs e) {
            // Raised without a null check, so the form must subscribe before the buttons can be
            // clicked.
            OnMenuClick(sender, e);
        }

        private void playMenu_OnClickButton(object sender, EventArgs e) {
            OnPlayMenuClick(sender, e);
        }

        /// <summary>
        /// Every hover resets the fade to 200, but only "stavba" and "jdi" set new text; other
        /// buttons keep the previous help text.
        /// </summary>
        private void playMenu_OnHoverButton(object sender, EventArgs e) {
            menuTrans = 200;
            string menusnd = sender.ToString().ToLower();
            if (menusnd == "stavba") menuHelp = Data.Helps[10];
            if (menusnd == "jdi") menuHelp = Data.Helps[11];

        }
    }
}
