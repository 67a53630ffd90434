/*
 * Records and replays a camera path to measure rendering speed. While recording, a 20 ms timer
 * appends the camera position and angles to a list, which is saved as a binary file under
 * Data.DirSaved. Playback feeds the same list back into World.cam one frame per tick. A 200 ms
 * timer adds World.FPSNow into a running sum. A one-minute timer raises OnSwitchScreen on its
 * first and second ticks, and the result dialog appears when the last frame has been applied.
 * InitBenchmark must run before any start or stop method, because it creates the timers.
 * SetTimers(false) pauses every tick handler.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Britetix.LorleTo;

using ZalviTo;


namespace Archamon{

  public class Benchmark{
    #region const's
    private const String bench_label = "Archamon-benchmark #2";
    private const String file_video = "bench_data.dat";
    #endregion

    #region veci
    private ArchaControls ctrls;
    private DeviceVideo devVideo;
    #endregion

    #region timery

    /// <summary>
    /// Camera frames as VideoItem objects, in the order they were recorded; null until it is
    /// recorded or loaded.
    /// </summary>
    private ArrayList bench_video;
    internal bool bench_record;
    internal bool bench_play;
    private Timer timerBenchMain;
    private Timer timerBenchScore;
    private Timer timerBenchVideo;
    #endregion
    #region benchmarku
    private int bench_totalFps,bench_countFps;
    private int bench_part;
    private DateTime bench_last;
    #endregion

    /// <summary>
    /// Index of the next frame to replay.
    /// </summary>
    private int bench_p;
    private bool timersOn = true;
    /// <summary>
    /// True after LoadVideo finds the file; only then does Bench_PLAY show the introduction
    /// message.
    /// </summary>
    private bool bench_loaded = false;

    #region Public
    public Benchmark(ArchaControls ctrls,DeviceVideo devVideo){
      this.ctrls = ctrls;
      this.devVideo = devVideo;
    }
    internal event EventHandler OnBenchEnding;
    internal event EventHandler OnSwitchScreen;
    internal void SetTimers(bool enable) {timersOn = enable;}

    /// <summary>
    /// Vraci prumerny FPS s počátku testování do teď
    /// </summary>
    public int GetAverageFps() {
      // No samples yet gives 0 and avoids a division by zero. Otherwise the integer part of the
      // mean is returned, e.g. a total of 301 over 5 samples gives 60.
      if (bench_countFps == 0) return 0;
      return (int) ((float) bench_totalFps / (float) bench_countFps);
    }

    #endregion
    #region Internal

    #region Starting
    internal void InitBenchmark() {
      timerBenchMain               = new Timer();
      timerBenchMain.Tick         += new EventHandler(timerBenchMain_Tick);
      timerBenchMain.Interval      = 60*1000;  // minuta
      timerBenchScore = new Timer();
      timerBenchScore.Tick        += new EventHandler(timerBenchScore_Tick);
      timerBenchScore.Interval     = 200;
      timerBenchVideo              = new Timer();
      timerBenchVideo.Tick        += new EventHandler(timerBenchVideo_Tick);
      timerBenchVideo.Interval     = 20;
      bench_record = false;
      bench_last = DateTime.Now;
      bench_p = 0;
    }

    /// <summary>
    /// Loads the file into bench_video. A missing file clears bench_play and returns false.
    /// </summary>
    internal bool LoadBenchVideo(Saver loadGame) {
      bench_video = (ArrayList) LoadVideo(file_video);
      if (bench_video == null) {
        bench_play = false;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Starts with an empty list and enables control, so the user can fly the camera while its
    /// frames are being captured.
    /// </summary>
    internal void Bench_REC_START() {
      timerBenchMain.Start();
      timerBenchVideo.Start();
      bench_video = new ArrayList();
      bench_record = true;
      bench_play = false;
      ctrls.EnableControl = true;
    }
    /// <summary>
    /// Stops sampling and writes the captured list to file_video.
    /// </summary>
    internal void Bench_REC_STOP() {
      timerBenchVideo.Stop();
      SaveVideo(file_video,bench_video);
      MessageBox.Show("Video ulozeno");
      bench_record = false;
    }
    internal void Bench_PLAY() {
      Cursor.Show();
      // Tries to load the file when nothing is in memory, and gives up, with the cursor hidden
      // again, when there is still no list or it is empty.
      if ((bench_video == null && !LoadBenchVideo(null)) || bench_video.Count == 0) { Cursor.Hide(); return; } // zadne video
      if (bench_loaded) {
        ctrls.EnableControl = false;

        System.Text.StringBuilder windMess = new System.Text.StringBuilder();
        windMess.AppendFormat("Test výkonu enginu hry Archamon na této grafické kartě ({0}), kliknutím na OK bude test spuštěn !\r\n\r\n",
          devVideo.GetGraphicCardName());
        windMess.AppendFormat("Upozornění:\r\ncelý test bude trvat asi 3 minuty, zhruba ve třetině bude zobrazení přepnuto na celou obrazovku a po další třetině zpět.",new object[0]);
        windMess.AppendFormat("Test je možno kdykoliv ukončit klávesou ESC - ale pro výsledek je nutné absolvovat celý test.",new object[0]);

        MessageBox.Show(windMess.ToString());

      }

      Cursor.Hide();
      // Resets the counters and frame index so that each run starts from the first frame and a
      // fresh FPS sum.
      timerBenchMain.Start();
      timerBenchScore.Start();
      timerBenchVideo.Start();
      bench_totalFps = 0;
      bench_countFps = 0;
      bench_part = 0;
      bench_play = true;
      bench_p = 0;
    }
    /// <summary>
    /// Stops all timers, shows the result dialog with the card name, texture memory and FPS
    /// figures, then raises OnBenchEnding and gives control back.
    /// </summary>
    internal void Bench_PLAY_STOP() {
      timerBenchMain.Stop();
      timerBenchScore.Stop();
      timerBenchVideo.Stop();
      bench_play = false;
      bench_p = 0;
      Cursor.Show();
      __EndBench ed = new __EndBench();
      ed.SetInfos(devVideo.GetGraphicCardName(),World.dev_render.AvailableTextureMemory,
        bench_label,GetAverageFps(),bench_totalFps);
      ed.ShowDialog();
      ed.Dispose();
      Cursor.Hide();
      OnBenchEnding(0,null);
      ctrls.EnableControl = true;
      timersOn = true;
    }
    #endregion

    #region System & Events
    internal void WorkingEvent_OnSystem(String sender) 
    {
      switch (sender) 
      {

        case "bench_startstop":
          // The flag is flipped first; REC_START sets it to true again and REC_STOP sets it to
          // false.
          bench_record = !bench_record;
          if (bench_record) 
            Bench_REC_START(); 
          else Bench_REC_STOP();
          break;

        case "bench_play":
          // Ignored while a playback is already running.
          if (!bench_play) Bench_PLAY();
          break;
      }
    }
    #endregion

    #endregion
    #region System events - devel
    private void timerBenchMain_Tick(object sender,EventArgs e){
      if (!timersOn) return;
      bench_part ++;
      
      // Playback announces a full-screen switch after about a minute and a switch back after the
      // next, so the first and second ticks each toggle the screen mode once.
      if (bench_part == 1) OnSwitchScreen(null,null);
      if (bench_part == 2) OnSwitchScreen(null,null);
    }
    private void timerBenchScore_Tick(object sender,EventArgs e){
      if (!timersOn) return;
      TimeSpan diff = DateTime.Now-bench_last;
      bench_totalFps += World.FPSNow;
      bench_countFps ++;
    }
    private void timerBenchVideo_Tick(object sender,EventArgs e){
      if (!timersOn) return;
      if(bench_record) {
        VideoItem vi = new VideoItem();
        vi.pos = new MyVector3(World.cam.X,World.cam.Y,World.cam.Z);
        vi.ang = new MyVector3(World.AngleZX,World.AngleZY,0);
        bench_video.Add(vi);
      }
      if(bench_play && bench_video!=null) {
        // Applies frame bench_p, then advances. With 3 frames the ticks apply 0, 1 and 2, and
        // after the third, bench_p equals 3 and playback stops.
        VideoItem vi = (VideoItem) bench_video[bench_p];
        bench_p++;
        World.cam.X = vi.pos.X; World.cam.Y = vi.pos.Y; World.cam.Z = vi.pos.Z;
        World.AngleZX = vi.ang.X; World.AngleZY = vi.ang.Y;
        if (bench_p >= bench_video.Count) 
          Bench_PLAY_STOP();
      }
    }
    #endregion

    #region Save & Load
    /// <summary>
    /// Writes the object as a binary file to Data.DirSaved combined with the given name.
    /// </summary>
    public void SaveVideo(String name,object videoObj) {
      name = NLTexts.PathCombine(Data.DirSaved,name);
      NLFiles.SaveBinaryFile(name,videoObj);
    }
    public object LoadVideo(String name) {
      name = NLTexts.PathCombine(Data.DirSaved,name);
      // A missing file shows a warning, clears bench_loaded and returns null, which LoadBenchVideo
      // treats as failure.
      if(!System.IO.File.Exists(name)) {
        NLWinForms.MessageWarning("Soubor s videem nelze nalézt !");
        bench_loaded = false;
        return null;
      }
      bench_loaded = true;
      return NLFiles.LoadBinaryFile(name);
    }
    #endregion
  }
}
