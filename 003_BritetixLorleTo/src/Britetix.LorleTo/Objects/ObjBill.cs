/*
 * Builds a camera-facing sprite: a textured rectangle stored as six triangle-list vertices in
 * billVertex and drawn only through RenderAsBillboard. The rectangle extends width and height on
 * each side of the position. Its u values can be switched to one frame of a horizontal animation
 * strip, and its X corners can be mirrored. MoveInVertexes shifts it, and can scale it, by editing
 * the vertices directly.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Britetix.LorleTo.Objects {
    public class ObjBill : ObjBase {
        /// <summary>
        /// Half-extents: the quad spans 2 × BilboWidth by 2 × BilboHeight.
        /// </summary>
        public float BilboWidth, BilboHeight;
        private Vector3 scaleVec;

        public ObjBill(VXTexture texture, float x, float y, float z, float width, float height)
            : this(texture, x, y, z, width, height, 255) {
        }
        /// <summary>
        /// The default transparency of 255 skips alpha modulation when drawing. The same texture
        /// becomes both MyTexture and the billboard texture; a null texture leaves HaveBillboard
        /// false, so nothing is drawn.
        /// </summary>
        public ObjBill(VXTexture texture, float x, float y, float z, float width, float height, byte transparency) {
            device = World.dev_render;
            vertexFormat = CustomVertex.PositionColoredTextured.Format;
            SetMyTexture(texture);
            SetBillboardTexture(texture);
            SetPosition(x, y, z);
            Center = new Vector3(x, y, z);
            BilboWidth = width;
            BilboHeight = height;
            Transparency = transparency;
            ScaleBill = new Vector2(1, 1);
            txp = GetTexPlaceDefault();
            int c = System.Drawing.Color.White.ToArgb();
            billVertex = new SuperVertex();
            // At x 0, y 0, width 1 and height 2, the corners sit at X ±1 and Y ±2; vertices 0, 4
            // and 5 are on the left edge and 1, 2 and 3 on the right.
            billVertex.verts = new CustomVertex.PositionColoredTextured[] { // dva trojuhelniky: dole, nahore
                new CustomVertex.PositionColoredTextured(x - width, y - height, z, c, 0, 1),
                new CustomVertex.PositionColoredTextured(x + width, y - height, z, c, 1, 1),
                new CustomVertex.PositionColoredTextured(x + width, y + height, z, c, 1, 0),
                new CustomVertex.PositionColoredTextured(x + width, y + height, z, c, 1, 0),
                new CustomVertex.PositionColoredTextured(x - width, y + height, z, c, 0, 0),
                new CustomVertex.PositionColoredTextured(x - width, y - height, z, c, 0, 1) };
            Inited = true;
            Visible = true;
        }

        /// <summary>
        /// The frame count is texture width / height in integer division, so a 512×64 texture holds
        /// 8 frames. frame is 1-based, and frame 3 covers u 0.25 to 0.375. Only u changes:
        /// left-edge vertices 0, 4 and 5 get the frame's right u and right-edge vertices its left
        /// u, reversed from the constructor's layout.
        /// </summary>
        public void SetAnimFrame(int frame) {
            int width = this.MyTexture.TextureSize.Width;
            int height = this.MyTexture.TextureSize.Height;
            ObjVertex.SetTXPAnim(frame, width / height, this.txp);
            int t = 0;
            billVertex.verts[t++].Tu = txp[6];
            billVertex.verts[t++].Tu = txp[4];
            billVertex.verts[t++].Tu = txp[0];
            billVertex.verts[t++].Tu = txp[0];
            billVertex.verts[t++].Tu = txp[2];
            billVertex.verts[t++].Tu = txp[6];
        }
        /// <summary>
        /// Rewrites only X, from the stored x and BilboWidth. true moves vertices 0, 4 and 5 to the
        /// right edge and 1, 2 and 3 to the left, mirroring the image; false restores the
        /// constructor layout. Any X scaling from MoveInVertexes is replaced.
        /// </summary>
        public void BillSwapHorizontal(bool swap) { // SET
            float x = this.x, y = this.y, z = this.z;
            int c = 0;
            if (swap) {
                billVertex.verts[c++].X = x + BilboWidth;
                billVertex.verts[c++].X = (x - BilboWidth);
                billVertex.verts[c++].X = (x - BilboWidth);
                billVertex.verts[c++].X = (x - BilboWidth);
                billVertex.verts[c++].X = x + BilboWidth;
                billVertex.verts[c++].X = x + BilboWidth;
            }
            else {
                billVertex.verts[c++].X = x - BilboWidth;
                billVertex.verts[c++].X = x + BilboWidth;
                billVertex.verts[c++].X = x + BilboWidth;
                billVertex.verts[c++].X = x + BilboWidth;
                billVertex.verts[c++].X = x - BilboWidth;
                billVertex.verts[c++].X = x - BilboWidth;
            }
        }
        /// <summary>
        /// Moves the quad to the absolute position (x, y, z) by adding the difference to every
        /// vertex and to x, y, z and Center. It takes an extra parameter, so it does not override
        /// the base three-argument method.
        /// </summary>
        public virtual void MoveInVertexes(float x, float y, float z, bool applyScale) {
            float cx = x - this.x;
            float cy = y - this.y;
            float cz = z - this.z;
            // ScaleBill.X scales both X and Z.
            Matrix m = Microsoft.DirectX.Matrix.Scaling(ScaleBill.X, ScaleBill.Y, ScaleBill.X);
            for (int i = 0; i < billVertex.verts.Length; i++) {
                // Scaling acts on the current offsets from the old position, so repeated calls
                // compound: with ScaleBill.X at 2, two calls make a quad of half-width 1 four
                // units wide on each side. For example, at x 0 moving to 5, a vertex at X −1
                // becomes −2 and then 3.
                if (applyScale) { // meritko kolem pozice billboardu
                    scaleVec.X = billVertex.verts[i].X - this.x;
                    scaleVec.Y = billVertex.verts[i].Y - this.y;
                    scaleVec.Z = billVertex.verts[i].Z - this.z;
                    scaleVec.TransformCoordinate(m);
                    billVertex.verts[i].X = scaleVec.X + this.x;
                    billVertex.verts[i].Y = scaleVec.Y + this.y;
                    billVertex.verts[i].Z = scaleVec.Z + this.z;
                }
                billVertex.verts[i].X += cx;
                billVertex.verts[i].Y += cy;
                billVertex.verts[i].Z += cz;
            }
            this.x += cx;
            this.y += cy;
            this.z += cz;
            Center.X += cx;
            Center.Y += cy;
            Center.Z += cz;
        }
        /// <summary>
        /// Always takes the billboard path, so the mesh and vertex-buffer drawing paths are never
        /// used for this type.
        /// </summary>
        public override void Render() {
            base.RenderAsBillboard();
        }
    }
}
