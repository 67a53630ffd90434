using System;
using Microsoft.DirectX;
using Britetix.LorleTo.Objects;

namespace Britetix.LorleTo
{
    public partial class OneSmoke
    {
        /// <summary>
        /// Vytvori novy kousek smoku v bode x, y, z (ten se stane bodem smoku). Pouzije neviditelny (dohoreny) kousek, jinak prida novy.
        /// </summary>
        public void CreateSmoke(float x, float y, float z)
        {
            this.locSmoke = new Vector3(x, y, z);

            int trans = this.StartTrans;
            if (this.StartTransRnd > 0)
                trans += this.rndSmoke.Next(this.StartTransRnd);
            if (trans > 255) trans = 255;

            ObjBill ob = new ObjBill(this.smokeTex, x, y, z, this.StartSize, this.StartSize, (byte)trans);
            ob.BillboardToYou = true;
            ob.BillboardCenterRotateSpd = this.RotatingSpeed;

            for (int i = 0; i < this.smokes.Count; i++)
                if (!((ObjBill)this.smokes[i]).Visible)
                {
                    this.smokes[i] = ob;
                    return;
                }
            this.smokes.Add(ob);
        }
    }
}
