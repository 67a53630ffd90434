using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.DirectX;
using Britetix.LorleTo.Objects;

namespace Britetix.LorleTo
{
    /// <summary>
    /// Tato trida v sobe skryvava jeden kousek smoku.
    /// </summary>
    public partial class OneSmoke
    {
        /// <summary>
        /// Holds ObjBill items. RefreshSmoke only hides expired billboards and never removes them,
        /// so CountSmokes also counts hidden ones.
        /// </summary>
        private ArrayList smokes;

        /// <summary>
        /// Uzivatelem definovany vitr okolo jednotlivych smoku.
        /// </summary>
        public Vector3 Vitr;

        private VXTexture smokeTex;
        private Random rndSmoke;

        public void SetSmoke(float size)
        {
        }

        /// <summary>
        /// Pocet zatim vytvorenych smoku prave beziciho enginu.
        /// </summary>
        internal int CountSmokes
        {
            get { return this.smokes.Count; }
        }

        /// <summary>
        /// Pamatuje si current smoke bod.
        /// </summary>
        internal Vector3 locSmoke = VXFces.EmptyVector3;
        /// <summary>
        /// O kolik se smoku zmenši Tranparency o jeden refresh.
        /// </summary>
        public byte TransDownSpeed = 1;
        /// <summary>
        /// Jakou začne smoke velikost billboardu.
        /// </summary>
        public float StartSize = 0.1f;
        /// <summary>
        /// Jakou transparency bude mit smoke na zacatku.
        /// </summary>
        public byte StartTrans = 255;
        /// <summary>
        /// Transparency mu muze nahodne pridat. 0 je default a je to vypnuto.
        /// </summary>
        public byte StartTransRnd = 0;
        /// <summary>
        /// Za kolik refreshu vytvori novy smoke.
        /// </summary>
        public int CreateSpeed = 5;
        /// <summary>
        /// Jak se bude zvetsovat ulozena velikost.
        /// </summary>
        public float SizingSpeed = 0.02f;
        /// <summary>
        /// Jak rychle se bude otacet smoke.
        /// </summary>
        public float RotatingSpeed = 0.001f;

        public OneSmoke(VXTexture texture, Random rndSmoke, Vector3 vitr)
        {
            this.smokeTex = texture;

            this.rndSmoke = rndSmoke;
            this.Vitr = vitr;
            this.smokes = new ArrayList();
        }

        private int _create = 0;

        internal void RefreshSmoke()
        {
            // Because of the > comparison, a billboard is created every CreateSpeed + 1 ticks.
            // With 5 and the default 50 ms timer, that is every 300 ms.
            this._create++;
            if (this._create > this.CreateSpeed)
            {
                this._create = 0;
                this.CreateSmoke(this.locSmoke.X, this.locSmoke.Y, this.locSmoke.Z);
            }

            float x, y, z;

            foreach (ObjBill ob in this.smokes)
            {
                if (ob.Visible)
                {
                    // Transparency is a byte; checking before subtracting prevents wrap-around
                    // below zero. Starting at 255 with step 1, a billboard stays visible for 255
                    // ticks, about 12.75 s at 50 ms.
                    if (ob.Transparency > this.TransDownSpeed)
                        ob.Transparency -= this.TransDownSpeed;
                    else
                    {
                        ob.Transparency = 0;
                        ob.Visible = false;
                    }

                    // Growth adds up per tick: 0.02 over 255 ticks adds 5.1 to each scale axis.
                    ob.ScaleBill.X += this.SizingSpeed;
                    ob.ScaleBill.Y += this.SizingSpeed;

                    x = ob.x;
                    y = ob.y;
                    z = ob.z;

                    // Y moves by exactly the wind value. X and Z get up to 10% extra in the same
                    // direction, so Vitr.X = 0.1 gives a step between 0.1 and 0.11.
                    y += this.Vitr.Y;
                    if (this.Vitr.X != 0)
                        x += this.Vitr.X + (float)(this.rndSmoke.NextDouble() / 10) * this.Vitr.X;
                    if (this.Vitr.Z != 0)
                        z += this.Vitr.Z + (float)(this.rndSmoke.NextDouble() / 10) * this.Vitr.Z;

                    ob.MoveInVertexes(x, y, z, false);
                }
            }
        }

        internal void Render()
        {
            // Depth writes are off so overlapping translucent billboards do not hide each other by
            // depth. Afterwards they are always set back to true, whatever the earlier state was.
            World.dev_render.RenderState.ZBufferWriteEnable = false;
            foreach (ObjBill ob in this.smokes)
                if (ob.Visible) ob.Render();
            World.dev_render.RenderState.ZBufferWriteEnable = true;
        }
    }

    /// <summary>
    /// Engine pro rizeni vice smoku.
    /// </summary>
    public class VXSmokeEngine
    {
        /// <summary>
        /// Povolit generovani smoku.
        /// </summary>
        public bool EnableSmoking;
        /// <summary>
        /// Uzivatelem definovany vitr okolo jednotlivych smoku.
        /// </summary>
        public Vector3 Vitr;
        /// <summary>
        /// O kolik se smoku zmenši Tranparency o jeden refresh.
        /// </summary>
        public byte TransDownSpeed;
        /// <summary>
        /// Jakou začne smoke velikost billboardu.
        /// </summary>
        public float StartSize;
        /// <summary>
        /// Jakou transparency bude mit smoke na zacatku.
        /// </summary>
        public byte StartTrans;
        /// <summary>
        /// Transparency mu muze nahodne pridat. 0 je default a je to vypnuto.
        /// </summary>
        public byte StartTransRnd;
        /// <summary>
        /// Za kolik refreshu vytvori novy smoke.
        /// </summary>
        public int CreateSpeed;
        /// <summary>
        /// Jak se bude zvetsovat ulozena velikost.
        /// </summary>
        public float SizingSpeed;
        /// <summary>
        /// Jak rychle se bude otacet smoke.
        /// </summary>
        public float RotatingSpeed;
   
        private ArrayList oneSmokes;
        private Random rndSmoke;
        /// <summary>
        /// Windows Forms timer: it ticks on the creating thread, and only while that thread pumps
        /// messages.
        /// </summary>
        private Timer timerSmoke;
        private int smokeSpeed;
        private VXTexture[] texs;

        public VXSmokeEngine(VXTexture[] texs)
        {
            this.texs = texs;
            this.oneSmokes = new ArrayList();
            this.rndSmoke = new Random();
            this.EnableSmoking = true;
            this.Vitr = new Vector3(0, 0.02f, 0);
            this.TransDownSpeed = 1;
            this.StartSize = 0.1f;
            this.StartTrans = 255;
            this.CreateSpeed = 5;
            this.SizingSpeed = 0.02f;
            this.RotatingSpeed = 0.001f;
            this.timerSmoke = new Timer();
            this.timerSmoke.Tick += new EventHandler(timerSmoke_Tick);
            // The default refresh is 50 ms. Interval must be at least 1, or the timer throws.
            this.SetSmokeSpeed(50);
            this.timerSmoke.Start();
        }

        /// <summary>
        /// Nastavi jak castym timerem se budou refreshovat pozice smoku.
        /// </summary>
        public void SetSmokeSpeed(int speed)
        {
            this.smokeSpeed = speed;
            this.timerSmoke.Interval = speed;
        }

        /// <summary>
        /// Nastaveni vetru okolo smoku. Hodnota float.MinValue danou slozku nemeni.
        /// </summary>
        public void SetVitr(float x, float y, float z)
        {
            // float.MinValue means "keep the current value", so that value itself can never be
            // set.
            if (x != float.MinValue) this.Vitr.X = x;
            if (y != float.MinValue) this.Vitr.Y = y;
            if (z != float.MinValue) this.Vitr.Z = z;

            // Vector3 is a struct, so each OneSmoke holds its own copy. Any later change to
            // this.Vitr needs this loop again.
            foreach (OneSmoke os in this.oneSmokes)
                os.Vitr = this.Vitr;
        }

        /// <summary>
        /// Prida do enginu novi smoke.
        /// </summary>
        public void AddSmoke(float x, float y, float z, int tex)
        {
            // tex must be a valid index into texs. Settings are copied here, so later changes to
            // the engine fields do not reach existing smokes.
            OneSmoke os = new OneSmoke(this.texs[tex], this.rndSmoke, this.Vitr);

            os.CreateSpeed = this.CreateSpeed;
            os.SizingSpeed = this.SizingSpeed;
            os.StartSize = this.StartSize;
            os.StartTrans = this.StartTrans;
            os.StartTransRnd = this.StartTransRnd;
            os.TransDownSpeed = this.TransDownSpeed;
            os.RotatingSpeed = this.RotatingSpeed;

            // Only this first billboard appears at (x, y, z). Later ones spawn at locSmoke, which
            // this method leaves unchanged; ChangeSmoke sets it.
            os.CreateSmoke(x, y, z);
            this.oneSmokes.Add(os);
        }

        /// <summary>
        /// Nastavi smoku jeho souradnice.
        /// </summary>
        public void ChangeSmoke(int index, float x, float y, float z)
        {
            // An out-of-range index is ignored. Indices follow the order of the AddSmoke calls.
            if (index < 0 || index >= this.oneSmokes.Count) return;
            OneSmoke os = (OneSmoke)this.oneSmokes[index];
            os.locSmoke.X = x;
            os.locSmoke.Y = y;
            os.locSmoke.Z = z;
        }

        /// <summary>
        /// Pocet vsech objektu smoku ve vsech smocich enginu.
        /// </summary>
        public int CountUsedObjects
        {
            get
            {
                int all = 0;
                foreach (OneSmoke os in this.oneSmokes)
                    all += os.CountSmokes;
                return all;
            }
        }

        private void timerSmoke_Tick(object sender, EventArgs e)
        { 
            // While disabled, creation, fading and drift all stop. Render still draws the frozen
            // visible billboards.
            if (!this.EnableSmoking) return;

            foreach (OneSmoke os in this.oneSmokes)
                os.RefreshSmoke();
        }

        public void Render()
        {
            foreach (OneSmoke os in this.oneSmokes)
                os.Render();
        }
    }
}
