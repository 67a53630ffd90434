/*
 * Draws one frame of the shader test: input and camera movement, then terrain and model through
 * every pass of the effect, the animated billboard outside it, and an FPS and filter text overlay.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using Britetix.LorleTo;
using Britetix.LorleTo.Objects;

namespace ArchamonTests
{
    public partial class _devel_shader_3D
    {
        /// <summary>
        /// Snimek: ovladani, teren a model pres efekt test.fx (svetlo a material pres handly), billboard, FPS.
        /// </summary>
        private void RenderWorld()
        {
            Controls();
            // Controls() may leave the form no longer created; the frame then stops before a scene
            // is started.
            if (!this.Created) return;
            VXDefaults.ControlMove(0.2f, false);

            World.StartScene();
            World.WorldProjection();
            World.CountFPS();
            World.SetBillboardCamera();

            effect = eff;
            effect.Technique = eh_tech_default;
            // Light and material values go in before Begin, so every pass uses them.
            effect.SetValue(eh_ligDir, new Vector4(0.5f, -1f, 0.5f, 0f));
            effect.SetValue(eh_ligAmb, new Vector4(0.3f, 0.3f, 0.3f, 1f));
            effect.SetValue(eh_matSpecular, new Vector4(1f, 1f, 1f, 1f));
            effect.SetValue(eh_matDiffuse, new Vector4(1f, 1f, 1f, 1f));
            int passes = effect.Begin(FX.None);
            for (int i = 0; i < passes; i++)
            {
                effect.BeginPass(i);
                mapaObj.Render();
                xresult.Render();
                effect.EndPass();
            }
            effect.End();
            // Drawn after End, so the billboard does not use the effect.
            bill.SetAnimFrame(_anim);
            bill.Render();

            World.StartSprites();
            World.DrawFont(string.Format("FPS: {0}, filtry: {1}/{2}/{3}, srgb: {4}",
                World.FPSNow, filt1, filt2, filt3, srgb), "default", 5, 5, Color.White);
            World.EndScene();
        }
    }
}
