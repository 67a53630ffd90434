/*
 * Static setup helpers: WorldInit sets global World parameters and the shared random generator,
 * and LoadXModel turns a packed model file into a positioned mesh object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Britetix.LorleTo;
using Britetix.LorleTo.Objects;

namespace Archamon {
    /// <summary>
    /// Summary description for Inits.
    /// </summary>
    public class Inits {
        public Inits() {

        }

        /// <summary>
        /// Seeds Data.MyRnd from the tick count, so each run differs. The default material is
        /// opaque white on all four colour channels.
        /// </summary>
        internal static void WorldInit() {
            World.EnableInfinityMap = true;
            Data.MyRnd = new Random(Environment.TickCount);
            World.ZFarPlane = 200f;
            World.ViewAngle = 65f;
            World.Unit = 2f;
            World.BackColor = Color.FromArgb(22, 22, 42);
            World.MaterialDefault = new Material();
            World.MaterialDefault.Diffuse = Color.FromArgb(255, 255, 255, 255);
            World.MaterialDefault.Specular = Color.FromArgb(255, 255, 255, 255);
            World.MaterialDefault.Ambient = Color.FromArgb(255, 255, 255, 255);
            World.MaterialDefault.Emissive = Color.FromArgb(255, 255, 255, 255);
        }

        /// <summary>
        /// Reads the model from Data.pakLoaderData and converts it, adding its textures to
        /// World.Textures by ref. The mesh is built from that shared list and placed at height 10.
        /// </summary>
        internal static ObjXModel LoadXModel(string fileName) {
            ModelItem mi = ModelItem.Load(Data.pakLoaderData, fileName);
            ObjModel om = VXModel.LoadObjectV3D(mi, ref World.Textures, VXTextureDetail.HighResolution, false);
            ObjXModel pnt_obj = new ObjXModel();
            pnt_obj.CreateMeshModel(om, World.Textures, 255, 0, true);
            pnt_obj.SetPosition(0f, 10f, 0f);
            return pnt_obj;
        }
    }
}
