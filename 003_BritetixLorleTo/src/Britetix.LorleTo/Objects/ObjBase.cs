/*
 * Holds one drawable object for a Direct3D 9 device. Render draws it in one of several modes
 * chosen by RenderType: a mesh with opaque subsets before alpha subsets, lists of SuperVertex
 * groups, per-triangle vertex buffers (Triangle or XTriangle), or one indexed vertex buffer.
 * RenderAsBillboard draws a separate textured quad. Each draw saves the device world matrix,
 * multiplies the object's own matrix onto it and restores it afterwards. Quads stored as four
 * vertices apiece in verts are split into two triangles each. Center is kept as the vertex average
 * and drives camera distance and the far-to-near order of CompareTo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

// DirectX 9 is required
namespace Britetix.LorleTo.Objects {
    public partial class ObjBase : IComparable, IDisposable {
        /// <summary>
        /// Render and RenderAsBillboard do nothing unless both Visible and Inited are true;
        /// RemoveFromWorld clears Visible.
        /// </summary>
        public bool Visible = false;
        public bool Inited;
        /// <summary>
        /// Set and cleared only through SetBillboardTexture here; RenderAsBillboard returns early
        /// while it is false.
        /// </summary>
        public bool HaveBillboard;
        public object Tag;
        /// <summary>
        /// Compared against VXColorEffects values in SetBasicEffects to pick the source blend.
        /// </summary>
        public int ColorEffs;
        public Byte Specif;
        public string baseId;
        public int MyId;
        /// <summary>
        /// Selects the draw path in Render and which vertex set ComputeCenter averages.
        /// </summary>
        public VXRenderTypes RenderType;
        public int BillboardTextureIndex;
        public bool BillboardXSwap;
        public bool BillboardToYou;
        public float BillboardCenterRotateSpd;
        public Byte Transparency;
        /// <summary>
        /// Primitive count passed to DrawIndexedPrimitives on the IndexBuffer path; Triangle and
        /// XTriangle set it to 1.
        /// </summary>
        public int count;
        public byte osvit;
        public IndexBuffer iBuff;
        public VertexBuffer vBuff;
        /// <summary>
        /// Only its length is used here, as the vertex count passed to DrawIndexedPrimitives.
        /// </summary>
        public int[] indexy;
        public Triangle[] triangles;
        public XTriangle[] xTriangles;
        /// <summary>
        /// One byte per quad, read by CreateTriangles and RefreshTriangles; when null every
        /// triangle gets 255.
        /// </summary>
        public byte[] osvity;
        public Device device;
        private VXTexture myTexture;
        private VXTexture billTexture;
        // Place of the texture - defaults to 4-point scaling
        public float[] txp;
        public Vector3 Center = new Vector3(0, 0, 0);
        public Vector3 Scale = new Vector3(1, 1, 1);
        public Vector2 ScaleBill;
        public float x, y, z;                                   // Initial global coordinates avaliable
        public Vector3 RotateAngles = new Vector3(0, 0, 0);
        /// <summary>
        /// Grouped four per quad for CreateTriangles and RefreshTriangles.
        /// </summary>
        public CustomVertex.PositionColoredTextured[] verts;       // Vertexes to draw, most important
        /// <summary>
        /// Multiplied onto the device world matrix for one draw; set by MoveObject, RotateObject,
        /// SetMatrix or Render's mesh path.
        /// </summary>
        internal Matrix transmatrix;                            // Drawing transformations
        /// <summary>
        /// Starts as identity; RenderAsBillboard multiplies it onto the world matrix after
        /// BillboardTransformations runs.
        /// </summary>
        internal Matrix billmatrix = Matrix.Identity;
        internal Matrix tmpmatrix;                              // Required temporary matrix for drawings
        internal VertexFormats vertexFormat;                    // Vertex format
        internal PrimitiveType type;                            // Primitive type, not set
        /// <summary>
        /// Flips on each drawn triangle in the TexturedTriangles path; as a field it keeps its
        /// value between Render calls.
        /// </summary>
        private bool lichy = false;
        /// <summary>
        /// White with full alpha; written back as the texture factor after a translucent billboard
        /// draw.
        /// </summary>
        private int color_white = Color.White.ToArgb();
        private float my_Bc_Rotate = 0f;

        // SUPERVERTEX ADDITIONS!!
        public SuperVertex[] sverts;
        /// <summary>
        /// Triangle-list vertices drawn by RenderAsBillboard.
        /// </summary>
        public SuperVertex billVertex;
        public Mesh mesh;
        public Texture[] meshTextures;
        public Material[] meshMaterial;
        /// <summary>
        /// One flag per mesh subset; subsets flagged true are drawn in the second pass.
        /// </summary>
        public bool[] meshAlpha;
        public Matrix MeshMatrix;
        /// <summary>
        /// When true, Render uses MeshMatrix as it is instead of building a matrix from Scale,
        /// RotateAngles and the position.
        /// </summary>
        public bool UseMeshMatrix;
        // INIT vertexu

        public virtual void SetTexPlaceDefault() => txp = GetTexPlaceDefault();

        /// <summary>
        /// Returns a new array on each call, so callers may change it without affecting other
        /// objects; read as (u, v) pairs it holds (0,1), (1,0), (1,1), (0,0).
        /// </summary>
        public static float[] GetTexPlaceDefault() {
            float[] d = new float[8];
            d[0] = 0; d[1] = 1;
            d[2] = 1; d[3] = 0;
            d[4] = 1; d[5] = 1;
            d[6] = 0; d[7] = 0;
            return d;
        }

        public void SetXYZ(Vector3 vec) {
            x = vec.X; y = vec.Y; z = vec.Z;
        }

        /// <summary>
        /// Quad i uses verts[4i..4i+3] and yields the triangles (0,1,2) and (0,3,1) of that group,
        /// so verts needs at least 4 × sizeObject entries. For sizeObject 2 this makes four
        /// triangles from verts 0–7, and the last one is verts 4, 7, 5.
        /// </summary>
        public virtual void CreateTriangles(int sizeObject) {
            // The array is allocated only when null; an existing array is filled from index 0 as
            // it is.
            if (triangles == null) triangles = new Triangle[sizeObject * 2];
            short cou = 0;
            byte osv = 255;
            for (short i = 0; i < sizeObject; i++) {
                // Without osvity, osv stays 255 for every triangle.
                if(osvity!=null)
                    osv = osvity[i];
                triangles[cou++] = new Triangle(verts[i * 4], verts[i * 4 + 1], verts[i * 4 + 2], osv);
                triangles[cou++] = new Triangle(verts[i * 4], verts[i * 4 + 3], verts[i * 4 + 1], osv);
            }
            ComputeCenter();
        }

        /// <summary>
        /// Updates the Triangle objects made by CreateTriangles in place, rewriting their vertex
        /// buffers with the same quad split and osvity rule. triangles must already hold 2 ×
        /// sizeObject entries.
        /// </summary>
        public virtual void RefreshTriangles(int sizeObject) { // Call only after changing verts and have inited triangle
            byte osv = 255; short cou = 0;
            for (short i = 0; i < sizeObject; i++) {
                if(osvity!=null)
                    osv = osvity[i];
                triangles[cou++].RefreshTriangle(verts[i * 4], verts[i * 4 + 1], verts[i * 4 + 2], osv);
                triangles[cou++].RefreshTriangle(verts[i * 4], verts[i * 4 + 3], verts[i * 4 + 1], osv);
            }
            ComputeCenter();
        }

        /// <summary>
        /// Uses the same quad split for xTriangles. Passing osvit 0 and a null texture makes
        /// XTriangle.RefreshTriangle keep each triangle's current osvit and texture, so only the
        /// vertices change.
        /// </summary>
        public virtual void RefreshXTriangles(int sizeObject) {
            short cou = 0;
            for (short i = 0; i < sizeObject; i++) {
                xTriangles[cou++].RefreshTriangle(verts[i * 4], verts[i * 4 + 1], verts[i * 4 + 2], 0, null);
                xTriangles[cou++].RefreshTriangle(verts[i * 4], verts[i * 4 + 3], verts[i * 4 + 1], 0, null);
            }
            ComputeCenter();
        }

        /// <summary>
        /// Averages every vertex position: all SuperVertex groups for the SuperVertex and Mesh
        /// types, verts otherwise. Vertices at (0,0,0), (2,0,0), (0,4,0) and (2,4,0) give Center
        /// (1,2,0).
        /// </summary>
        public virtual void ComputeCenter() {
            Vector3 center = Vector3.Empty; int c = 0; bool cnt = false;
            if (RenderType == VXRenderTypes.SuperVertex || RenderType == VXRenderTypes.Mesh) { // no vertex buffer for superverts
                for (int s = 0; s < sverts.Length; s++) {
                    CustomVertex.PositionColoredTextured[] sk = sverts[s].verts;
                    for (int vr = 0; vr < sk.Length; vr++) {
                        center.X += sk[vr].X; center.Y += sk[vr].Y; center.Z += sk[vr].Z;
                        c++;
                    }
                }
                cnt = true;
            }
            if (!cnt) { // not SuperVertex
                for (int i = 0; i < verts.Length; i++) {
                    center.X += verts[i].X;
                    center.Y += verts[i].Y;
                    center.Z += verts[i].Z; c++;
                }
            }
            // With no vertices the sums stay zero and the divisor becomes 1, so Center becomes the
            // origin instead of NaN.
            if (c == 0) c = 1;
            Center.X = center.X / c; Center.Y = center.Y / c; Center.Z = center.Z / c;
        }

        public VXTexture MyTexture { get { return this.myTexture; } }
        public void SetMyTexture(VXTexture tex) {
            // A null texture, or one without an image, is ignored and the previous texture stays.
            if (tex == null || tex.TextureImage == null) return;
            this.myTexture = tex;
        }

        public VXTexture BillboardTexture { get { return this.billTexture; } }

        public CustomVertex.PositionColoredTextured[] GetVertexes { get { return this.verts; } }

        /// <summary>
        /// Null clears the billboard texture, resets BillboardTextureIndex and turns billboard
        /// drawing off; any other value turns it on.
        /// </summary>
        public void SetBillboardTexture(VXTexture tex) {
            if (tex == null) {
                this.billTexture = null;
                BillboardTextureIndex = 0;
                HaveBillboard = false;
            }
            else {
                this.billTexture = tex;
                HaveBillboard = true;
            }
        }

        /// <summary>
        /// Offsets one vertex in verts only; vertex buffers and triangles keep their old data until
        /// one of the Refresh methods copies verts again.
        /// </summary>
        public void AddVertexPosition(int vertex, float x, float y, float z) {
            verts[vertex].X += x; verts[vertex].Y += y; verts[vertex].Z += z;
        }

        public Vector3 GetMyPosition() => new Vector3(x, y, z);

        // pridani do sveta
        public virtual void AddToWorld() => World.Universe.Add(this);
        /// <summary>
        /// Creates the list when it is null, which is why it is passed by ref.
        /// </summary>
        public virtual void AddToWorld(ref ArrayList world) {
            if (world == null) world = new ArrayList();
            world.Add(this);
        }
        public void RemoveFromWorld() {
            // Visible is cleared before removal, so Render does nothing for this object even while
            // something still references it.
            Visible = false;
            World.Universe.Remove(this);
        }
        public void RemoveFromWorld(ref ArrayList world) {
            Visible = false;
            if (world == null) return;
            world.Remove(this);
        }
        /// <summary>
        /// Empty hook that Render calls on the non-mesh paths just before transmatrix is applied,
        /// so subclasses can update transmatrix there.
        /// </summary>
        public virtual void SetTransformations() { }
        public void SetPosition(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public virtual void MoveObject(float x, float y, float z) {
            // Replaces transmatrix with a plain translation, dropping any rotation or scale set
            // before.
            transmatrix = Matrix.Translation(x, y, z);
            SetPosition(x, y, z);
        }
        public virtual void SetMatrix(Matrix matrix) => transmatrix = matrix;
        /// <summary>
        /// Builds a new transmatrix around the stored position: shift to the origin, scale, rotate
        /// about X, then Y, then Z, then shift back. Direct3D matrices act on row vectors, so the
        /// left factor applies first and the steps run in the listed order.
        /// </summary>
        public virtual void RotateObject(float xRad, float yRad, float zRad) {
            Matrix temp;
            // zpet do pocatku
            temp = Matrix.Translation(-x, -y, -z);
            temp *= Matrix.Scaling(Scale);
            temp *= Matrix.RotationX(xRad);
            temp *= Matrix.RotationY(yRad);
            temp *= Matrix.RotationZ(zRad);
            temp *= Matrix.Translation(x, y, z);
            transmatrix = temp;
        }
        /// <summary>
        /// Appended after the existing transmatrix, so the scale about center acts on coordinates
        /// that are already transformed.
        /// </summary>
        public void ScaleObject(Vector3 size, Vector3 center) {
            transmatrix *= Matrix.Translation(-center.X, -center.Y, -center.Z);
            transmatrix *= Matrix.Scaling(size);
            transmatrix *= Matrix.Translation(center.X, center.Y, center.Z);
        }

        public virtual void VertexBufferCreate() { }

        public virtual void MoveInVertexes(float x, float y, float z) { } // use ONLY for changing object centers!
        // Calculate distance from the last known position specified
        public float DistanceFromPoint(float x, float y, float z) {
            // Center is mapped through the device's current World transform, not transmatrix, so
            // the result depends on which world matrix is set at call time.
            Vector3 xc = new Vector3(Center.X, Center.Y, Center.Z);
            xc.TransformCoordinate(device.Transform.World);
            return (float)Math.Sqrt(Math.Pow(xc.X - x, 2) + Math.Pow(xc.Y - y, 2) + Math.Pow(xc.Z - z, 2));
        }

        /// <summary>
        /// Distance from World.cam; CompareTo uses it for ordering.
        /// </summary>
        public float DistanceFromCamera() => DistanceFromPoint(World.cam.X, World.cam.Y, World.cam.Z);

        public float DistanceFromCameraPlain() {
            Vector3 xc = new Vector3(Center.X, Center.Y, Center.Z);
            xc.TransformCoordinate(device.Transform.World);
            xc.TransformCoordinate(device.Transform.View);
            return DistanceFromPoint(World.cam.X, World.cam.Y, World.cam.Z);
        }

        /// <summary>
        /// Only SourceBlend changes here. None selects SourceAlpha, the three effect values map to
        /// their own blends, and any other value leaves the blend as previously set.
        /// </summary>
        private void SetBasicEffects() {
            if (ColorEffs == (int)VXColorEffects.None)
                device.RenderState.SourceBlend = Blend.SourceAlpha;
            else {
                switch (ColorEffs) { // podle barevneho efektu
                    case (int)VXColorEffects.AddColor:
                        device.RenderState.SourceBlend = Blend.InvSourceColor;
                        break;

                    case (int)VXColorEffects.SubstractColor:
                        device.RenderState.SourceBlend = Blend.InvDestinationColor;
                        break;

                    case (int)VXColorEffects.MultiplyColor:
                        device.RenderState.SourceBlend = Blend.SourceAlphaSat;
                        break;
                }
            }
        }

        /// <summary>
        /// Draws nothing unless Inited and Visible are both true. The device world matrix is saved
        /// in tmpmatrix and restored after drawing, so this object's transform does not carry into
        /// the next draw.
        /// </summary>
        public virtual void Render() {
            if (!Inited || !Visible) return;

            device.VertexFormat = vertexFormat;

            SetBasicEffects();

            tmpmatrix = device.Transform.World;

            if (this.RenderType == VXRenderTypes.Mesh) {
                if (UseMeshMatrix) transmatrix = MeshMatrix;
                else {
                    // Rebuilt on every frame in the order scale, rotate X, Y, Z, then translate to
                    // (x, y, z).
                    transmatrix = Matrix.Scaling(Scale);
                    transmatrix *= Matrix.RotationX(RotateAngles.X);
                    transmatrix *= Matrix.RotationY(RotateAngles.Y);
                    transmatrix *= Matrix.RotationZ(RotateAngles.Z);
                    transmatrix *= Matrix.Translation(x, y, z);
                }

                device.Transform.World *= transmatrix;

                // Subset count from the attribute table; meshAlpha and meshTextures need at least
                // this many entries.
                int mss = mesh.GetAttributeTable().Length;

                // Render opaque subsets
                for (int i = 0; i < mss; i++) {
                    // Opaque subsets go first so the alpha subsets in the second pass blend over
                    // them.
                    if (meshAlpha[i]) continue;
                    device.SetTexture(0, meshTextures[i]);
                    mesh.DrawSubset(i);
                }

                // Render alpha transparency subsets
                for (int i = 0; i < mss; i++) {
                    if (!meshAlpha[i]) continue;
                    device.SetTexture(0, meshTextures[i]);
                    mesh.DrawSubset(i);
                }
                device.Transform.World = tmpmatrix;
            }

            else {
                // Lets subclasses update transmatrix before it is multiplied in.
                SetTransformations();

                device.Transform.World *= transmatrix;

                if (this.RenderType == VXRenderTypes.SuperVertex) {
                    device.Material = World.MaterialDefault;
                    foreach (SuperVertex vv in sverts) {
                        device.SetTexture(0, vv.texture);
                        // The triangle count is Length / 3 in integer division, so 7 vertices draw
                        // 2 triangles and the last vertex is ignored.
                        device.DrawUserPrimitives(PrimitiveType.TriangleList, vv.verts.Length / 3, vv.verts);
                    }
                }

                if (this.RenderType == VXRenderTypes.Triangles) {
                    // One shared texture for all triangles; myTexture must be set, since its image
                    // is read directly.
                    device.SetTexture(0, myTexture.TextureImage);
                    foreach (Triangle tri in this.triangles) {
                        device.SetStreamSource(0, tri.vBuff, 0);
                        device.DrawPrimitives(PrimitiveType.TriangleList, 0, 1);
                    }
                }

                if (this.RenderType == VXRenderTypes.TexturedTriangles) {
                    foreach (XTriangle xtri in this.xTriangles) {
                        // jen trojuhelnik s texturou, tu nastavi a vykresli
                        if (xtri.myTexture == null) continue;

                        // The texture is set only on every other drawn triangle, so each
                        // consecutive pair, such as the two halves of a quad, uses the first
                        // triangle's texture. Skipped triangles do not flip lichy, and because
                        // lichy persists, an odd count of drawn triangles shifts the pairing on
                        // the next call.
                        if (lichy != true)
                            device.SetTexture(0, xtri.myTexture.TextureImage);
                        lichy = !lichy;

                        device.SetStreamSource(0, xtri.vBuff, 0);
                        device.DrawPrimitives(PrimitiveType.TriangleList, 0, 1);
                    }
                }

                if (this.RenderType == VXRenderTypes.IndexBuffer) {
                    device.SetTexture(0, myTexture.TextureImage);
                    device.SetStreamSource(0, vBuff, 0);
                    device.Indices = iBuff;
                    // Draws count primitives of the stored type from index 0, with indexy.Length
                    // passed as the vertex count.
                    device.DrawIndexedPrimitives(type, 0, 0, indexy.Length, 0, this.count);
                }

                device.Transform.World = tmpmatrix;
            }
        }

        /// <summary>
        /// Draws billVertex with billTexture and returns unless Inited, Visible and HaveBillboard
        /// are all true. BillboardTransformations runs first, billmatrix is multiplied onto the
        /// saved world matrix, and the world matrix is restored at the end.
        /// </summary>
        public virtual void RenderAsBillboard() {
            if (!Inited || !Visible || !HaveBillboard) return;

            tmpmatrix = device.Transform.World;

            BillboardTransformations();

            device.Transform.World *= billmatrix;

            device.VertexFormat = vertexFormat;
            SetBasicEffects();
            device.SetTexture(0, billTexture.TextureImage);
            device.Material = World.MaterialDefault;
            // Below 255, texture alpha is modulated by the alpha of the texture factor: with
            // Transparency 128, a fully opaque texel ends up about 50% opaque (128/255).
            if (this.Transparency != 255) {
                device.SetRenderState(RenderStates.TextureFactor, Color.FromArgb(Transparency, 255, 255, 255).ToArgb());
                device.SetTextureStageState(0, TextureStageStates.ColorArgument1, (int)TextureArgument.TextureColor);
                device.SetTextureStageState(0, TextureStageStates.AlphaArgument1, (int)TextureArgument.TextureColor);
                device.SetTextureStageState(0, TextureStageStates.AlphaArgument2, (int)TextureArgument.TFactor);
                device.SetTextureStageState(0, TextureStageStates.AlphaOperation, (int)TextureOperation.Modulate);
            }

            device.DrawUserPrimitives(PrimitiveType.TriangleList, billVertex.verts.Length / 3, billVertex.verts);

            if (this.Transparency != 255) {
                // Only the texture factor is reset, to white with alpha 255. The stage states stay
                // as set, and modulating by that factor leaves texture alpha unchanged.
                device.SetRenderState(RenderStates.TextureFactor, color_white);
            }
            device.Transform.World = tmpmatrix;
        }

        /// <summary>
        /// Orders farther objects first: a distance of 10 against 5 returns -1, so a sort lists
        /// objects from far to near. obj1 must be an ObjBase; any other type throws
        /// InvalidCastException.
        /// </summary>
        public virtual int CompareTo(object obj1) {
            float dist1 = DistanceFromCamera();
            float dist2 = ((ObjBase)obj1).DistanceFromCamera();

            if (dist1 == dist2) return 0;
            if (dist1 >= dist2) return -1;
            else return 1;
        }

        /// <summary>
        /// Releases the vertex and index buffers, the mesh and every non-null Triangle and
        /// XTriangle, and drops verts.
        /// </summary>
        public void Dispose() {
            this.verts = null;
            if (vBuff != null) vBuff.Dispose();
            this.vBuff = null;
            if (iBuff != null) iBuff.Dispose();
            if (mesh != null) mesh.Dispose();
            if (triangles != null) foreach (Triangle tri in triangles) if (tri != null) tri.Dispose();
            if (xTriangles != null) foreach (XTriangle xtri in xTriangles) if (xtri != null) xtri.Dispose();
        }
    }

    #region VXSecondary

    /// <summary>
    /// A single triangle with its own three-vertex managed buffer on World.dev_render; Render's
    /// Triangles path draws these one by one.
    /// </summary>
    public class Triangle : ObjBase, IComparable {
        public Triangle(CustomVertex.PositionColoredTextured first,
                        CustomVertex.PositionColoredTextured second,
                        CustomVertex.PositionColoredTextured third, Byte osvit) {

            // setting up all bases
            this.verts = new CustomVertex.PositionColoredTextured[3];
            this.vBuff = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(CustomVertex.PositionColoredTextured), 3,
                World.dev_render, 0, CustomVertex.PositionColoredTextured.Format,
                Pool.Managed);
            this.count = 1;
            this.type = PrimitiveType.TriangleList;

            RefreshTriangle(first, second, third, osvit); // setting vertices and osvit by the way
        }

        /// <summary>
        /// Changes current static vertices
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <param name="third"></param>
        /// <param name="osvit"></param>
        public void RefreshTriangle(CustomVertex.PositionColoredTextured first,
                                    CustomVertex.PositionColoredTextured second,
                                    CustomVertex.PositionColoredTextured third, Byte osvit) {
            // setting up all vertices
            verts[0] = first;
            verts[1] = second;
            verts[2] = third;

            // Center is the average of the three corners: (0,0,0), (3,0,0) and (0,3,0) give
            // (1,1,0).
            Center.X = (first.X + second.X + third.X) / 3;
            Center.Y = (first.Y + second.Y + third.Y) / 3;
            Center.Z = (first.Z + second.Z + third.Z) / 3; // stred jako prumer vrcholu

            // Refreshing a buffer
            this.vBuff.SetData(this.verts, 0, LockFlags.None);
            // Unlike XTriangle, any osvit value, including 0, replaces the stored one.
            this.osvit = osvit;
        }

        /// <summary>
        /// Explicit re-implementation of IComparable, so sorting Triangles through the interface
        /// uses this method rather than ObjBase.CompareTo. It also puts farther triangles first,
        /// using DistanceFromCameraPlain.
        /// </summary>
        int IComparable.CompareTo(object obj) {
            Triangle dis = (Triangle)obj;
            if (this.DistanceFromCameraPlain() > dis.DistanceFromCameraPlain()) return -1;
            else if (this.DistanceFromCameraPlain() == dis.DistanceFromCameraPlain()) return 0;
            else return 1;
        }
    }

    /// <summary>
    /// Like Triangle, but carries its own texture, which Render's TexturedTriangles path sets per
    /// triangle.
    /// </summary>
    public class XTriangle : ObjBase, IComparable {
        public XTriangle(CustomVertex.PositionColoredTextured first,
                        CustomVertex.PositionColoredTextured second,
                        CustomVertex.PositionColoredTextured third, Byte osvit, VXTexture myTexture) {

            // setting up all bases
            this.verts = new CustomVertex.PositionColoredTextured[3];
            this.vBuff = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(CustomVertex.PositionColoredTextured), 3,
                World.dev_render, 0, CustomVertex.PositionColoredTextured.Format,
                Pool.Managed);
            this.count = 1;
            this.type = PrimitiveType.TriangleList;

            RefreshTriangle(first, second, third, osvit, myTexture); // setting vertices and osvit by the way
        }

        /// <summary>
        /// Changes current static vertices and texture help
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <param name="third"></param>
        /// <param name="osvit"></param>
        /// <param name="texture"></param>
        public void RefreshTriangle(CustomVertex.PositionColoredTextured first,
                                    CustomVertex.PositionColoredTextured second,
                                    CustomVertex.PositionColoredTextured third, Byte osvit, VXTexture texture) {
            // setting up all vertices
            verts[0] = first;
            verts[1] = second;
            verts[2] = third;

            // A null texture keeps the current one; SetMyTexture also ignores a texture without an
            // image.
            if (texture != null) SetMyTexture(texture);

            Center.X = (first.X + second.X + third.X) / 3;
            Center.Y = (first.Y + second.Y + third.Y) / 3;
            Center.Z = (first.Z + second.Z + third.Z) / 3; // stred jako prumer vrcholu

            // Refreshing a buffer
            this.vBuff.SetData(this.verts, 0, LockFlags.None);
            // 0 means keep the stored osvit, which is how RefreshXTriangles updates the vertices
            // alone.
            if(osvit>0)
                this.osvit = osvit;
        }

        /// <summary>
        /// Same far-to-near order as Triangle's comparison.
        /// </summary>
        int IComparable.CompareTo(object obj) {
            XTriangle dis = (XTriangle)obj;
            if (this.DistanceFromCameraPlain() > dis.DistanceFromCameraPlain()) return -1;
            else if (this.DistanceFromCameraPlain() == dis.DistanceFromCameraPlain()) return 0;
            else return 1;
        }
    }

    #endregion
}
