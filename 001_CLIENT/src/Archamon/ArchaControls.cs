/*
 * Drives the camera's height and moves the selected creature from keyboard input, and keeps mouse,
 * map, edit and display state for the rest of the client. ComputeVyska eases the camera toward a
 * height above the terrain. UnitControls turns direction keys into relative creature moves and
 * refreshes the selection once afterwards. The static World, Data, VXKeys and EngineCreature
 * classes hold most of the shared state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
using Britetix.LorleTo;
using Key = Microsoft.DirectX.DirectInput.Key;

namespace Archamon{
  public partial class ArchaControls{

    #region REFERENCE
    private Form form;
    private ArchaEngine engine;
    #endregion

    #region internalners...

    /// <summary>
    /// Camera height above the terrain, written at the end of each ComputeVyska call.
    /// </summary>
    internal float NowAltitude = 0;
    internal bool IsFullscreen;
    internal bool IsMouseLook = false;
    internal bool IsMouseScroll = false;
    internal bool MouseGameScreen = false;

    internal Vector4 NowPointMap;

    internal int drawing = 10,drawingTex = 1;
    internal bool __light = false;

    // generovani herni mapy
    internal int Edit_mode = 0;
    internal bool Edit_mode_stav = false;
    internal int Edit_mode_mat = 0;


    //kouzla...
    internal float NowHill;

    internal int mouseX = 400,mouseY = 300;
    internal int maxWidth = 0,maxHeight = 0;
    //menu
    internal int menuMouseX = 0,menuMouseY = 0;
    internal Point NowPosMap;
    //mala klavesnice
    internal float pntGoldRotate_def = 0.01f,pntGoldSize_def = 1;
    /// <summary>
    /// Working values for the golden point's rotation and size; the constructor starts them from
    /// the *_def values.
    /// </summary>
    internal float pntGoldRotate = 0,pntGoldSize = 0;

    #endregion
    private int realX = 400,realY = 300;

    #region privates...
    private bool mouseLook = false;
    private Point lastMP = VXFces.EmptyPoint;
    private Point lastScrollMP = VXFces.EmptyPoint;
    private Point lastAnalyzelMP = VXFces.EmptyPoint;
    #endregion

    public ArchaControls(Form form,ArchaEngine engine){
      this.form = form;
      this.engine = engine;
      IsFullscreen = false;
      pntGoldRotate = pntGoldRotate_def;
      pntGoldSize = pntGoldSize_def;
    }

    #region events..
    public event EventHandler OnStartEnding; // na posledni chvili
    public event EventHandler OnStartSystem;
    public event EventHandler OnClickMap; // Stisknuti mapy (u editoru)
    public event EventHandler OnScreenSwitch;
    public event EventHandler OnKeyPress;
    #endregion

    #region controls-my
    /// <summary>
    /// Lowers the wanted height by 0.5 while the camera is above terrain plus MaxAltitude. It then
    /// moves cam.Y a tenth of the way toward terenVyska + myVyska. Example: terrain 10, myVyska 5,
    /// cam.Y 20 gives target 15 and diff 5, so cam.Y becomes 19.5 and NowAltitude 9.5. Called
    /// repeatedly, the camera approaches the target smoothly and never jumps to it.
    /// </summary>
    private void ComputeVyska() {
      float min = Data.MinAltitude;
      float max = Data.MaxAltitude;
      if(World.cam.Y > Data.terenVyska+max) Data.myVyska -= 0.5f;
      float all = Data.terenVyska + Data.myVyska;
      float diff = World.cam.Y-all;
      if(diff < 0) World.cam.Y += (float)Math.Abs(diff)/10;
      else World.cam.Y -= (float)Math.Abs(diff)/10;
      NowAltitude = World.cam.Y - Data.terenVyska;
    }

    /// <summary>
    /// Ovládání jednotek
    /// </summary>
    internal void UnitControls()
    {
      // Set by any direction key, so the selection is refreshed only once even when several keys
      // move the creature in one call.
      bool kliklo = false;

      // The keys follow the numeric keypad layout, with a letter block as an alternative: 1/Z is
      // (-1,-1), 8/W is (0,1), 9/E is (1,1). Each pressed key makes its own move, so two keys in
      // one call give two moves.
      if(VXKeys.KeyOne(Key.NumPad1) || VXKeys.KeyOne(Key.Z))
      {
        EngineCreature.MoveSelCreRel(-1,-1);
        kliklo = true;
      }
      if(VXKeys.KeyOne(Key.NumPad2) || VXKeys.KeyOne(Key.X))
      {
        EngineCreature.MoveSelCreRel(0,-1);
        kliklo = true;
      }
      if(VXKeys.KeyOne(Key.NumPad3) || VXKeys.KeyOne(Key.C))
      {
        EngineCreature.MoveSelCreRel(1,-1);
        kliklo = true;
      }
      if(VXKeys.KeyOne(Key.NumPad4) || VXKeys.KeyOne(Key.A))
      {
        EngineCreature.MoveSelCreRel(-1,0);
        kliklo = true;
      }
      if(VXKeys.KeyOne(Key.NumPad6) || VXKeys.KeyOne(Key.D))
      {
        EngineCreature.MoveSelCreRel(1,0);
        kliklo = true;
      }
      if(VXKeys.KeyOne(Key.NumPad7) || VXKeys.KeyOne(Key.Q))
      {
        EngineCreature.MoveSelCreRel(-1,1);
        kliklo = true;
      }
      if(VXKeys.KeyOne(Key.NumPad8) || VXKeys.KeyOne(Key.W))
      {
        EngineCreature.MoveSelCreRel(0,1);
        kliklo = true;
      }
      if(VXKeys.KeyOne(Key.NumPad9) || VXKeys.KeyOne(Key.E))
      {
        EngineCreature.MoveSelCreRel(1,1);
        kliklo = true;
      }
      if(kliklo) engine.RefreshSelectedCreature();
    }
    #endregion

    #region control other
    /// <summary>
    /// Drops the map labels and rebuilds the engine buffers, so nothing from the previous map is
    /// drawn.
    /// </summary>
    private void UniverseJumped(){
      engine.MapPopisky.Clear();
      engine.ResetBuffers();
    }
    #endregion

    #region OnStart/Ending
    /// <summary>
    /// Write-only; it forwards the flag to the global Data.EnableControlling.
    /// </summary>
    internal bool EnableControl {
      set {Data.EnableControlling = value;}
    }
    #endregion


  }
}
