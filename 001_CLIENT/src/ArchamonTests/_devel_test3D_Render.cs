  /*
   * Draws one frame of the 3D test: input and camera movement, terrain, model, billboard, smoke,
   * and a text line with FPS, smoke piece count, the smoke point and filter settings.
   */
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using Microsoft.DirectX;

  using Britetix.LorleTo;
  using Britetix.LorleTo.Objects;

  namespace ArchamonTests{

    public partial class _devel_test3D{

      /// <summary>
      /// Snimek: ovladani (Controls, sipky = kamera), teren, animovany billboard, kour v bode psmoke, model a FPS.
      /// </summary>
      private void RenderWorld()
      {
        Controls();
        // Stops before starting a scene if Controls() left the form no longer created.
        if(!Created) return;
        VXDefaults.ControlMove(0.2f, false);

        World.StartScene();
        World.WorldProjection();
        World.CountFPS();
        World.SetBillboardCamera();

        mapaObj.Render();
        xresult.Render();
        bill.Render();
        // Smoke 0 is moved to psmoke before Render, so the frame uses the current point.
        smeng.ChangeSmoke(0, psmoke.X, psmoke.Y, psmoke.Z);
        smeng.Render();

        World.StartSprites();
        World.DrawFont(string.Format("FPS: {0}, kour: {1} ({2:0.00}; {3:0.00}; {4:0.00}), filtry: {5}/{6}/{7}, srgb: {8}",
          World.FPSNow, smeng.CountUsedObjects, psmoke.X, psmoke.Y, psmoke.Z, filt1, filt2, filt3, srgb), "default", 5, 5, Color.White);
        World.EndScene();
      }
    }
  }
