/*
 * Builds the game window and its subsystems in a fixed order: paths, graphics device, keyboard and
 * mouse, World and fonts, then types and textures through Loader, the light effect, rendering and
 * fading, and finally the game start and timers. Later steps use earlier results: textures and
 * Effect.FromFile need World.dev_render, and rendering exists before StartingGame, with its timers
 * started after it. Loader events report progress to floader, which is closed last.
 * CreateBenchmark connects a Benchmark to rendering separately.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
using Britetix.LorleTo;
using ZalviTo;

namespace Archamon {
    public partial class GameArchamon {
        /// <summary>
        /// Inicializace: okno, zarizeni (video, klavesnice, mys), World, fonty, textury, efekt, Rendering, hra a casovace.
        /// </summary>
        private void Init() {
            InitializeComponent();
            AutoScale = false;
            StartPosition = FormStartPosition.Manual;
            Location = Point.Empty;
            // The client area is fixed at 800x600 at the screen origin.
            ClientSize = new Size(800, 600);
            // Stores the outer Size, including the border, not ClientSize.
            windowSize = new Rectangle(Location, Size);
            Data.DirData = Application.StartupPath + @"\Data";
            Data.DirSaved = Application.StartupPath + @"\Saved";
            // Creates the save folder if it is missing; an existing folder is left as it is.
            System.IO.Directory.CreateDirectory(Data.DirSaved);
            World.DirData = Data.DirData;
            floader._SetProgress(5, "Inicializace grafiky...");
            Inits.WorldInit();
            devVideo = new DeviceVideo();
            World.dev_render = devVideo.CreateDevice(this);
            DeviceInput input = new DeviceInput();
            World.dev_key = input.DetectKeyboard(this);
            World.dev_mouse = input.DetectMouse(this);
            // World's screen matches the client area set above.
            World.InitWorld(0, 0, ClientSize.Width, ClientSize.Height);
            World.AddFont("big", "Arial", 15, true);
            World.AddFont("debug", "Arial", 9, false);
            World.AddFontSpecial("archa", Data.FontArcha, 15, false, "Arial", 14, true);
            World.AddFontSpecial("archa_small", Data.FontArcha, 12, false, "Arial", 10, true);
            Loader loader = new Loader();
            loader.OnLoaderNext += new EventHandler(loader_OnLoaderNext);
            loader.OnLoaderSet += new EventHandler(loader_OnLoaderSet);
            loader.OnLoaderInfo += new EventHandler(loader_OnLoaderInfo);
            loader.LoadingTypes();
            loader.LoadTextures();
            // light.fx is read from DirData once the device exists.
            Data.EffLight = Effect.FromFile(World.dev_render, NLTexts.PathCombine(Data.DirData, "light.fx"), null, string.Empty, ShaderFlags.None, null);
            rendering = new Rendering(this);
            rendering.OnMenuClick += new EventHandler(rendering_OnMenuClick);
            rendering.OnPlayMenuClick += new EventHandler(rendering_OnPlayMenuClick);
            rendering.InitObjects();
            fadeSystem = new VXFading();
            // Rendering and Init share the same fading object.
            rendering.fadeSystem = fadeSystem;
            StartingGame();
            rendering.StartTimers();
            fadeSystem.StartFading(Color.Black, true);
            // The loading window closes only after the game has started and the fade has begun.
            floader.Close();
        }

        /// <summary>
        /// Benchmark vznika az s prvnim jeho prikazem (prepinani obrazovky pak vypina ovladani jen pri prehravani).
        /// </summary>
        private void CreateBenchmark() {
            // Needs ctrls and devVideo, so it can only run after Init.
            bench = new Benchmark(ctrls, devVideo);
            bench.InitBenchmark();
            bench.OnBenchEnding += new EventHandler(bench_OnBenchEnding);
            bench.OnSwitchScreen += new EventHandler(bench_OnSwitchScreen);
            rendering.bench = bench;
        }
    }
}
