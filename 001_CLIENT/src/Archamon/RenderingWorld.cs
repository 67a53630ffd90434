using System;
using System.Drawing;
using Microsoft.DirectX.Direct3D;
using Britetix.LorleTo;

namespace Archamon {
    public partial class Rendering {
        /// <summary>
        /// Jeden snimek: mlha, teren a objekty (ArchaEngine), zlaty bod pod mysi, herni panel s datem a menu, info o bytosti, minimapa,
        /// menu skladu, ladici informace, prechod (fading) a kurzor mysi.
        /// </summary>
        internal void RenderWorld() {
            World.StartScene();
            World.WorldProjection();
            World.CountFPS();
            // Fog is set only while mlha_now is non-null; otherwise the previous background colour
            // and fog stay in effect. Fog starts at half the distance, e.g. MlhaVzdal 200 gives
            // linear fog from 100 to 200.
            if (mlha_now != null) {
                VXLights.BackgroundColor = mlha_now.MlhaColor;
                VXLights.SetFog(FogMode.Linear, mlha_now.MlhaVzdal / 2, mlha_now.MlhaVzdal, mlha_now.MlhaMasa);
            }
            engine.Render();
            pntGold.SetPosition(ctrls.NowPointMap.X, ctrls.NowPointMap.Y, ctrls.NowPointMap.Z);
            pntGold.RotateAngles.Y += ctrls.pntGoldRotate;
            pntGold.Render();
            // Everything after this is 2D sprite work drawn over the 3D scene, and later calls
            // draw on top of earlier ones.
            World.StartSprites();
            DrawGameBar();
            Menus.ShowMenu();
            DrawInfo();
            fadeSystem.ShowFading();
            // The cursor comes last so it stays above the panels and the fading.
            VXTexture cursor = World.Textures[Data.TexsBuffer[1]];
            World.DrawSpriteVX(cursor, ctrls.menuMouseX, ctrls.menuMouseY, 32, 32, 255);
            World.EndScene();
        }
    }
}
