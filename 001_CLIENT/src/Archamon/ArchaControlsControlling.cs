/*
 * Reads keyboard and mouse once per call and turns them into game state: cursor position, camera
 * altitude, the map cell under the cursor and its terrain slope, and events for keys and map
 * clicks. Esc is handled first and ends the call. When Data.EnableControlling is false, everything
 * after Esc is skipped, including camera, picking and clicks. Picking intersects the cursor ray
 * with a flat plane at the terrain height under the camera, not with the terrain surface itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Britetix.LorleTo;
using Key = Microsoft.DirectX.DirectInput.Key;

namespace Archamon{
  public partial class ArchaControls{
    /// <summary>
    /// Cteni klavesnice a mysi: kurzor, Esc (konec), kamera (sipky, PageUp/PageDown a kolecko = vyska),
    /// policko pod mysi, Enter = dalsi kolo, F1 info, F2 prepnuti obrazovky, F5/F6 benchmark, klik do mapy.
    /// </summary>
    internal void Controlling(){
      VXKeys.ScanKeyboard();
      VXMouse.ScanMouse();
      Point p = form.PointToClient(Cursor.Position);
      // The cursor is clamped to 0..ScreenW-1 so that a cursor outside the client area still maps
      // to an edge pixel. The same value is copied into the menu coordinates.
      mouseX = menuMouseX = Math.Max(0, Math.Min(p.X, World.ScreenW - 1));
      mouseY = menuMouseY = Math.Max(0, Math.Min(p.Y, World.ScreenH - 1));
      // The top 80 pixels count as the panel, so clicks there never reach OnClickMap.
      MouseGameScreen = mouseY > 80;
      if(VXKeys.KeyOne(Key.Escape)) {
        if(OnStartEnding != null) OnStartEnding(this, null);
        // Returning here means no other input is processed in the frame in which Esc is seen.
        return;
      }
      if(!Data.EnableControlling) return;

      // kamera
      VXDefaults.ControlMove(0.5f, false);
      // Wheel up (negative Delta) and PageUp both add 0.5, so PageUp held together with wheel down
      // cancel out.
      if(VXKeys.KeyAny(Key.PageUp) || VXMouse.Delta < 0) Data.myVyska += 0.5f;
      if(VXKeys.KeyAny(Key.PageDown) || VXMouse.Delta > 0) Data.myVyska -= 0.5f;
      // The clamp runs after both steps, e.g. 39.8 + 0.5 = 40.3 becomes MaxAltitude 40.
      Data.myVyska = Math.Max(Data.MinAltitude, Math.Min(Data.myVyska, Data.MaxAltitude));
      Data.px = World.cam.X;
      Data.py = World.cam.Z;
      // terenVyska is sampled under the camera before ComputeVyska and the picking below, both of
      // which use it.
      Data.terenVyska = Data.mapa.GetHeight(World.cam.X, World.cam.Z);
      ComputeVyska();

      // policko pod mysi: paprsek z kamery do roviny terenu
      Vector3 dir;
      Vector3 o = World.PickRayFromScreen(new Vector2(mouseX, mouseY), World.dev_render.Viewport, out dir);
      // Only a downward ray can hit the plane; otherwise NowPointMap keeps its value from the
      // previous call.
      if(dir.Y < 0) {
        // t is the point where o.Y + dir.Y*t equals terenVyska, e.g. o.Y 30, terrain 10 and dir.Y
        // -0.5 give t = 40.
        float t = (Data.terenVyska - o.Y) / dir.Y;
        NowPointMap = new Vector4(o.X + dir.X * t, Data.terenVyska, o.Z + dir.Z * t, 1);
      }
      // Floor rather than truncation, so a negative coordinate such as X = -0.3 units lands in
      // cell -1, not 0.
      NowPosMap = new Point((int)Math.Floor(NowPointMap.X / World.Unit), (int)Math.Floor(NowPointMap.Z / World.Unit));
      int hx = NowPosMap.X, hy = NowPosMap.Y;
      // Only the copy used for sampling goes through GetOnlyMapXY; NowPosMap keeps the raw cell
      // that is sent with clicks.
      Mapa.GetOnlyMapXY(ref hx, ref hy);
      NowHill = VXMaps.GetTerrDiff(Data.mapa.Teren, hx * World.Unit, hy * World.Unit);

      // klavesy
      if(VXKeys.KeyOne(Key.Return) && OnKeyPress != null) OnKeyPress("dalsi_kolo", null);
      if(VXKeys.KeyOne(Key.F1)) Data.ShowInfo = !Data.ShowInfo;
      if(VXKeys.KeyOne(Key.F2) && OnScreenSwitch != null) OnScreenSwitch(this, null);
      if(VXKeys.KeyOne(Key.F5) && OnStartSystem != null) OnStartSystem("bench_startstop", null);
      if(VXKeys.KeyOne(Key.F6) && OnStartSystem != null) OnStartSystem("bench_play", null);

      // menu skladu, jinak klik do mapy
      Menus.ControllingMenu(mouseX, mouseY, VXMouse.GetMouse());
      // The menu sees the input first; a map click is raised only with the menu closed and the
      // cursor below the panel.
      if(VXMouse.ButtonLeftOne && MouseGameScreen && !Menus.IsOpen && OnClickMap != null)
        OnClickMap(new ClickItem(1, NowPosMap), null);
    }
  }
}
