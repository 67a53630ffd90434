/*
 * Builds a model's render data from its textured quads, grouping vertices into one SuperVertex per
 * texture, and can shift that geometry to a local origin before making a Mesh.
 */
namespace Britetix.LorleTo.Objects
{
	using System.Collections;
	using System.Drawing;
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;

	public partial class ObjXModel
	{
		public ObjXModel(ModelItem model, VXRenderTypes modelType, ref VXTexture[] textures, VXTextureDetail detail)
			:this(model, modelType, ref textures, detail, 0, false)
		{
		}

		/// <summary>
		/// Z ctvercu modelu (ObjTexture) vytvori SuperVertexy: jeden na kazdou pouzitou texturu, 2 trojuhelniky na ctverec.
		/// </summary>
		/// <param name="osvit">Svetlost vertexu.</param>
		/// <param name="billboard">Cislo billboardu modelu (od 1), 0 = bez billboardu.</param>
		public void CreateSuperVertex(ObjModel modelObj, VXTexture[] textures, byte osvit, byte billboard)
		{
			device = World.dev_render;
			vertexFormat = CustomVertex.PositionColoredTextured.Format;
			// One grey from osvit for all vertices, e.g. 200 gives (200,200,200).
			int col = Color.FromArgb(osvit, osvit, osvit).ToArgb();
			ArrayList texs = new ArrayList();
			ArrayList lists = new ArrayList();
			foreach(ObjTexture uo in modelObj.GetObjs)
			{
				int t = texs.IndexOf(uo.MyTexture);
				if(t==-1)
				{
					// ArrayList.Add returns the new index, so t also points at the matching new
					// list in lists; quads with a null texture share one group too.
					t = texs.Add(uo.MyTexture);
					lists.Add(new ArrayList());
				}
				ArrayList l = (ArrayList)lists[t];
				// Two triangles per quad, 0-1-2 and 0-3-1, sharing the diagonal between bod[0] and
				// bod[1], which are opposite corners.
				int[] order = { 0, 1, 2, 0, 3, 1 };
				foreach(int i in order)
					l.Add(new CustomVertex.PositionColoredTextured(uo.bod[i].X, uo.bod[i].Y, uo.bod[i].Z, col, uo.txp[i*2], uo.txp[i*2+1]));
			}
			sverts = new SuperVertex[texs.Count];
			for(int i=0; i<texs.Count; i++)
			{
				VXTexture tex = (VXTexture)texs[i];
				sverts[i] = new SuperVertex();
				sverts[i].verts = (CustomVertex.PositionColoredTextured[])((ArrayList)lists[i]).ToArray(typeof(CustomVertex.PositionColoredTextured));
				sverts[i].texture = tex==null ? null : tex.TextureImage;
				sverts[i].IsAlpha = tex!=null && tex.IsAlpha;
				sverts[i].material = World.MaterialDefault;
			}
			vertexCount = SuperVertex.GetVertexCount(sverts);
			RenderType = VXRenderTypes.SuperVertex;
			ComputeCenter();
			// billboard counts from 1, so 1..BillIndexes.Count is valid and entry billboard-1
			// holds the index into textures; a zero width or height falls back to 1.
			if(billboard!=0 && modelObj.BillIndexes!=null && billboard<=modelObj.BillIndexes.Count)
			{
				// billboard modelu: ctverec ve stredu modelu
				VXTexture bill = textures[(int)modelObj.BillIndexes[billboard-1]];
				SetBillboardTexture(bill);
				billVertex = new ObjBill(bill, Center.X, Center.Y, Center.Z, BilboWidth==0 ? 1 : BilboWidth, BilboHeight==0 ? 1 : BilboHeight).billVertex;
			}
			Inited = true;
			Visible = true;
		}

		/// <summary>
		/// Geometrie posunuta stredem do pocatku (x, z) a spodkem na y=0, umisteni pak dela SetPosition.
		/// </summary>
		public Mesh GetMeshNorm()
		{
			ComputeCenter();
			float low = float.MaxValue;
			foreach(SuperVertex sv in sverts)
				foreach(CustomVertex.PositionColoredTextured v in sv.verts)
					if(v.Y<low) low = v.Y;
			// Shifts vertices in place: with Center (5,_,3) and low 2, vertex (6,2,4) becomes
			// (1,0,1); Center is then recomputed for the moved geometry.
			foreach(SuperVertex sv in sverts)
				for(int i=0; i<sv.verts.Length; i++)
				{
					sv.verts[i].X -= Center.X;
					sv.verts[i].Y -= low;
					sv.verts[i].Z -= Center.Z;
				}
			ComputeCenter();
			return GetMesh();
		}
	}
}
