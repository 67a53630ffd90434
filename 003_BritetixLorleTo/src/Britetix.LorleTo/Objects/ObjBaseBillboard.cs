using Microsoft.DirectX;

namespace Britetix.LorleTo.Objects {
    public partial class ObjBase {
        /// <summary>
        /// Matice billboardu: otoceni kolem jeho stredu (x, y, z) ke kamere (BillboardToYou) a rotace o BillboardCenterRotateSpd.
        /// </summary>
        public void BillboardTransformations() {
            // Move to the origin first so the Z spin and the camera turn happen about the
            // billboard's own point; the last translation moves it back.
            billmatrix = Matrix.Translation(-x, -y, -z);
            if (BillboardCenterRotateSpd != 0) {
                my_Bc_Rotate += BillboardCenterRotateSpd;
                billmatrix *= Matrix.RotationZ(my_Bc_Rotate);
            }
            if (BillboardToYou)
                billmatrix *= Matrix.RotationY(-World.AngleZX);
            billmatrix *= Matrix.Translation(x, y, z);
        }
    }
}
