/*
 * Draws a plain vertex list with one or two textures and supplies static helpers that build
 * texture placement arrays (txp) of eight floats, read as four (u, v) pairs. GetTXPTexture picks a
 * cell of a square texture atlas, and SetTXPAnim picks a frame along a horizontal strip. The
 * GetTXPFrom4 variants reorder the pairs for different vertex orders. GetMesh turns the same
 * vertex list into a Direct3D mesh.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Britetix.LorleTo.Objects {
    public class ObjVertex {
        public CustomVertex.PositionColoredTextured[] verts;
        public float[] txp;
        public VXTexture SuperTexture, Tex2;
        public Byte SuperTextureSize;
        public Vector3 Center;
        public bool Visible = true;
        private Matrix transMatrix, tempMatrix;

        public ObjVertex() { }

        public void SetMatrix(Matrix mtrx) => this.transMatrix = mtrx;

        /// <summary>
        /// Inset that GetTXPTexture applies inside each edge of an atlas cell.
        /// </summary>
        public static float TEXTURE_BORDERS = 0.01f;
        public static float TEXTURE_LEVELING = 0.005f;

        /// <summary>
        /// texId is 1-based and counts row by row through a texGroupSize × texGroupSize grid; 0
        /// returns null. For group size 4 and texId 6: cell size 0.25, row 1, column 1, so u and v
        /// both run from 0.26 to 0.49. Positive margins, scaled by the cell size, shrink the
        /// rectangle inward on every side.
        /// </summary>
        public static float[] GetTXPTexture(int texId, int texGroupSize, float left, float right, float top, float bottom) {
            float leveling = 1.0f / texGroupSize;
            left *= leveling; right *= -leveling; top *= leveling; bottom *= -leveling;

            // A texId that is a multiple of the group size is the last cell of the previous row:
            // texId 4 with size 4 gives row 0, column 3.
            int line = texId / texGroupSize; if ((texId % texGroupSize) == 0) line--; int column = texId - (line * texGroupSize) - 1;
            float[] txp = new float[8]; if (texId == 0) return null;
            float bord = ObjVertex.TEXTURE_BORDERS;
            // Pairs in order: (left, top), (right, top), (left, bottom), (right, bottom), where
            // top is the smaller v.
            txp[0] = column * leveling + bord + left;
            txp[1] = line * leveling + bord + top;
            txp[2] = (column * leveling + leveling) - bord + right;
            txp[3] = line * leveling + bord + top;
            txp[4] = column * leveling + bord + left;
            txp[5] = (line * leveling + leveling) - bord + bottom;
            txp[6] = (column * leveling + leveling) - bord + right;
            txp[7] = (line * leveling + leveling) - bord + bottom;
            return txp;
        }

        /// <summary>
        /// Sets only the four u values, to frame texId (1-based) of maxTexs equal columns; the v
        /// entries stay as they are.
        /// </summary>
        public static void SetTXPAnim(int texId, int maxTexs, float[] txp) {
            float leveling = 1.0f / maxTexs;
            int line = texId - 1; float bord = 0f;
            txp[0] = line * leveling + bord;
            txp[2] = line * leveling + leveling - bord;
            txp[4] = line * leveling + bord;
            txp[6] = line * leveling + leveling - bord;
        }

        public static float[] GetTXPTexture(int texId, int texGroupSize) {
            return GetTXPTexture(texId, texGroupSize, 0, 0, 0, 0);
        }

        /// <summary>
        /// Creates empty texture place (8 numbers)
        /// </summary>
        /// <returns>0-filled TXP texture place</returns>
        public static float[] GetTXPTextureEmpty() {
            float[] txp = new float[8];
            return txp;
        }

        public static float[] GetTXPDefault() {
            // Yields {0,1, 0,0, 1,1, 1,0}.
            float[] txp = ObjVertex.GetTXPFrom4(new float[8] { 0, 1, 1, 0, 1, 1, 0, 0 });
            return txp;
        }

        /// <summary>
        /// Swaps the second and fourth (u, v) pairs; the first and third stay in place.
        /// </summary>
        public static float[] GetTXPFrom4(float[] txp) {
            float[] t = new float[8];
            t[2] = txp[6]; t[3] = txp[7];
            t[6] = txp[2]; t[7] = txp[3];
            t[0] = txp[0]; t[1] = txp[1]; t[4] = txp[4]; t[5] = txp[5];
            return t;
        }

        /// <summary>
        /// The new pair order is the old fourth, second, first and third pairs.
        /// </summary>
        public static float[] GetTXPFrom4Bill(float[] txp) {
            float[] t = new float[8];
            t[0] = txp[6]; t[1] = txp[7];
            t[2] = txp[2]; t[3] = txp[3];
            t[4] = txp[0]; t[5] = txp[1];
            t[6] = txp[4]; t[7] = txp[5];
            return t;
        }

        public virtual Mesh GetMesh() {
            // Identity index list in which vertex i is index i, stored as 16-bit values, with
            // verts.Length / 3 faces.
            short[] indexes = new short[verts.Length];
            for (int i = 0; i < verts.Length; i++) indexes[i] = (short)i;
            Mesh msh = new Mesh(verts.Length / 3, verts.Length,
                MeshFlags.Managed, CustomVertex.PositionColoredTextured.Format, World.dev_render);
            msh.SetIndexBufferData(indexes, LockFlags.None);
            msh.SetVertexBufferData(verts, LockFlags.None);
            return msh;
        }

        /// <summary>
        /// Sets depth testing and writing plus SourceAlpha/InvSourceAlpha blending on every call,
        /// and draws in whatever world matrix the device has. Stage 1 is bound only when Tex2 is
        /// set; otherwise it keeps its previous texture.
        /// </summary>
        public void Render() {
            if (!Visible) return;
            Device device = World.dev_render;
            device.RenderState.ZBufferEnable = true;
            device.RenderState.ZBufferWriteEnable = true;
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.DestinationBlend = Blend.InvSourceAlpha;
            device.RenderState.SourceBlend = Blend.SourceAlpha;
            device.VertexFormat = CustomVertex.PositionColoredTextured.Format;
            device.SetTexture(0, this.SuperTexture.TextureImage);
            if (Tex2 != null) device.SetTexture(1, Tex2.TextureImage);
            device.DrawUserPrimitives(PrimitiveType.TriangleList, this.verts.Length / 3, this.verts);
        }

        /// <summary>
        /// Applies the given matrix, not the stored transMatrix field, on top of the current world
        /// matrix for one Render call, then restores the world matrix.
        /// </summary>
        public void RenderTransforms(Matrix transMatrix) {
            if (!Visible) return;
            Device device = World.dev_render;
            tempMatrix = device.Transform.World;
            device.Transform.World *= transMatrix;
            Render();
            device.Transform.World = tempMatrix;
        }
    }
}
