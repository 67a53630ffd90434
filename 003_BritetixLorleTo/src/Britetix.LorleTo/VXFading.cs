/*
 * Fades a one-colour overlay in or out across the screen. PrepareFading paints a 256x128 bitmap in
 * the colour and loads it as a texture through a JPEG memory stream. StartFading sets the start
 * level and starts a WinForms timer whose ticks move fadeLevel by the stepping amount until it
 * reaches 0 or 255. ShowFading must be called every frame from the render loop to draw the texture
 * stretched over the World screen while Fading is true.
 */
using System;

using Microsoft.DirectX.Direct3D;

namespace Britetix.LorleTo
{
    // Fade to Black
    // Fade from Black

    // někde v game loopu :)
    // viz. Shader.PixelShader -> fadeLevel..
    public class VXFading
    {
        private System.Windows.Forms.Timer timerFade = null;
        private int stepping;
        public bool Fading = false;

        private int fadeLevel = 0;
        private bool fadeToLight = false;
        private Texture texFading = null;
        private System.Drawing.Size texFadingSize = new System.Drawing.Size(0, 0);
        public VXFading() { }

        public void PrepareFading(System.Drawing.Color color)
        {
            System.Drawing.Bitmap img = new System.Drawing.Bitmap(256, 128);
            System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(img);
            graph.Clear(color);

            // uloží obrázek do streamu kvůli překonvertování do textury. Jelikož TGA textura nepodporuje
            // Bitmapu přímo zkonvertuji formát do memory streamu a odtamtud loadnu.
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            // The stream is rewound after saving so the texture loader reads from its start.
            img.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
            stream.Position = 0;
            // The previous texture is disposed before it is replaced, so repeated fades keep only
            // one texture.
            if (texFading != null) texFading.Dispose();
            texFading = VXTextureEngine.LoadTGATexture(stream);
            texFadingSize = VXTextureEngine.GetTextureSize(texFading);
            graph.Dispose(); img.Dispose(); stream.Close();
        }

        public void StartFading(System.Drawing.Color color, bool toLight)
        {
            // Uses a 40 ms interval and a step of 4, so a full fade takes ceil(255/4) = 64 ticks,
            // about 2.6 s.
            StartFading(color, toLight, 40, 4);
        }

        public void StartFading(System.Drawing.Color color, bool toLight, int interval, int stepping)
        {
            PrepareFading(color);
            fadeLevel = 0;
            this.stepping = stepping;
            // A fade to light starts at 255 and counts down; otherwise the level starts at 0 and
            // counts up.
            if (toLight) fadeLevel = 0xFF;
            fadeToLight = toLight;
            // The timer and its Tick handler are created once and then reused, so the handler is
            // attached only once.
            if (timerFade == null)
            {
                timerFade = new System.Windows.Forms.Timer();
                timerFade.Tick += new EventHandler(timerFade_Tick);
            }
            timerFade.Interval = interval;
            timerFade.Start();
            Fading = true;
        }

        public void EndFading()
        {
            // Requires that StartFading has run, since the timer is created there.
            timerFade.Stop();
            Fading = false;
            fadeLevel = 0;
        }

        private void timerFade_Tick(object sender, EventArgs e)
        {
            // fade => black
            // 4 levels at 1 tick
            if (fadeToLight) fadeLevel -= stepping;
            else fadeLevel += stepping;
            // The level can overshoot, for example 252 + 4 = 256. Fading turns false at that tick,
            // so an out-of-range level is never drawn. After the fade ends, ShowFading draws
            // nothing, so the overlay is not kept on screen.
            if (fadeLevel <= 0 || fadeLevel >= 0xFF)
            {
                Fading = false;
                timerFade.Stop();
            }
        }

        public void ShowFading()
        {
            if (!Fading) return;
            // The level passes to World.DrawSprite as its byte argument.
            World.DrawSprite(texFading, 0, 0, World.ScreenW, World.ScreenH, texFadingSize, (byte)fadeLevel);
        }
    }
}
