/*
 * Holds models as groups of vertices, each group with its own texture and alpha flag
 * (SuperVertex). A model is loaded with VXModel.LoadObjectV3D and then turned into SuperVertex
 * groups or into a single Mesh. GetMesh joins every group into one vertex buffer and uses the
 * group number as each face's attribute, so meshTextures and meshAlpha line up with the subsets.
 * MoveInVertexes writes translation and optional scale straight into the stored vertices, and
 * rotation goes through the base class with absolute or accumulated angles.
 */
namespace Britetix.LorleTo.Objects
{
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;
	using System.Windows.Forms;

	public class SuperVertex
	{
		public CustomVertex.PositionColoredTextured[] verts;
		public Texture texture;
		public Material material;
		public bool IsAlpha;

		public SuperVertex()
		{
		}

		/// <summary>
		/// Returns 0 for a null array, otherwise the sum of all group lengths.
		/// </summary>
		public static int GetVertexCount(SuperVertex[] sverts)
		{
			if(sverts==null)
				return 0;
			int pocet=0;
			foreach(SuperVertex sv in sverts)
				pocet+=sv.verts.Length;
			return pocet;
		}
	}

	public partial class ObjXModel:ObjBase
	{
		/// <summary>
		/// Epsilon for GenerateAdjacency; when it is 0 the step is skipped and the adjacency array
		/// stays zeroed.
		/// </summary>
		public float MeshAdjacency=0.2f;
		public bool MeshAdjacencyNormal=false;
		public float BilboWidth;
		public float BilboHeight;
		public Vector3 BilboCorr;

		public byte BillbloardSelected = 0;
		public Vector3 RotateAnglesOrig;

		// private code
		private int vertexCount = 0;
		private int startTextures;
		private Vector3 scaleVec;
		
		public ObjXModel()
		{
			device = World.dev_render;
			RenderType = VXRenderTypes.None;
			vertexCount=0;
		}
		public ObjXModel(float x, float y, float z)
		{
			device = World.dev_render;
			this.x = x;
			this.y = y;
			this.z = z;
			RenderType = VXRenderTypes.TexturedTriangles;
			vertexCount=0;
		}

		/// <summary>
		/// Only the Mesh and SuperVertex types keep the loaded model; any other type just disposes
		/// of it. Both paths light it at 255.
		/// </summary>
		public ObjXModel(ModelItem model, VXRenderTypes modelType, ref VXTexture[] textures, VXTextureDetail detail, byte billboard, bool normalizedMesh)
		{
			ObjModel om = VXModel.LoadObjectV3D(model, ref textures, detail, billboard!=0);

			if(modelType==VXRenderTypes.Mesh)
				CreateMeshModel(om, textures, 255, billboard, normalizedMesh);
			else if(modelType==VXRenderTypes.SuperVertex)
				CreateSuperVertex(om, textures, 255, billboard);
			else 
				om.Dispose();
		}

		/// <summary>
		/// The SuperVertex groups must exist before either mesh builder runs, since both read
		/// sverts.
		/// </summary>
		public Mesh CreateMeshModel(ObjModel modelObj, VXTexture[] textures, byte osvit, byte billboard, bool normalizedMesh)
		{
			CreateSuperVertex(modelObj, textures, osvit, billboard);
			RenderType = VXRenderTypes.Mesh;
			if(normalizedMesh)
				mesh =  GetMeshNorm();
			else 
				mesh = GetMesh();
			return mesh;
		}

		/// <summary>
		/// Geometrie.
		/// </summary>
		public Mesh GetMesh()
		{
			// When group lengths are multiples of three, each face takes the number of its group:
			// groups of 6 and 3 vertices give attributes {0, 0, 1}.
			int size = SuperVertex.GetVertexCount(this.sverts);
			if(size==0)
				return null;
			
			CustomVertex.PositionColoredTextured[] signVerts = new CustomVertex.PositionColoredTextured[size];
			int[] materialIndices = new int[size/3];
			
			int q=0; // index
			int l=0; // z indices
			int k=0; // vnitrni retez
			int j=0; // index vec vertexu
			int textureLength = sverts.Length;
			this.meshTextures = new Texture[textureLength];
			this.meshAlpha = new bool[textureLength];
			foreach(SuperVertex sv in sverts)
			{
				int length = sv.verts.Length;
				foreach(CustomVertex.PositionColoredTextured vert in sv.verts)
				{
					signVerts[q] = vert;
					// mesh element ref	
					materialIndices[l]=j;

					q++;
					k++;
					if(k>=3)
					{
						k=0;
						l++;
					}
				}
				// textury
				meshTextures[j]=sv.texture;
				meshAlpha[j]=sv.IsAlpha;
				j++;
			}

			// Create the indices.
			short[] indicesData;
			indicesData = new short[signVerts.Length];
			for(int i=0; i<signVerts.Length; i++)
				indicesData[i]=(short)(i);

            Mesh myMesh;
            myMesh = new Mesh(signVerts.Length/3, signVerts.Length, MeshFlags.Managed, 
						VertexFormats.Position | VertexFormats.Texture1 | VertexFormats.Diffuse,
						World.dev_render);
			

			// Writes the per-face group numbers into the attribute buffer, so each subset draws
			// with meshTextures at the same index.
			myMesh.LockAttributeBufferArray(LockFlags.Discard);
			myMesh.UnlockAttributeBuffer(materialIndices);
			
			myMesh.SetIndexBufferData(indicesData,0);
			myMesh.SetVertexBufferData(signVerts, 0);
			
			// Generate adjacency data
			int[] adj = new int[myMesh.NumberFaces*3];
			if(MeshAdjacency!=0)
				myMesh.GenerateAdjacency(MeshAdjacency, adj);
			
			// Optimize the mesh by vertex cache
			myMesh.OptimizeInPlace(MeshFlags.OptimizeVertexCache, adj);
			return myMesh;
		}

		#region posuny

		/// <summary>
		/// *Povinné, pokud model potřebuje nastavit transformace.
		/// Metoda je implementována v každem potomkovi.
		/// </summary>
		public override void SetTransformations()
		{
			// empty code
		}

		/// <summary>
		/// Offsets and the scale matrix are shared with __MoveVertex and are set at the start of
		/// MoveInVertexes, before any vertex is touched.
		/// </summary>
		float _dx, _dy, _dz;
		Matrix _scale;

		/// <summary>
		/// Scales about the origin first and then adds the offset, so scaling never shifts the
		/// offset itself.
		/// </summary>
		private void __MoveVertex(ref CustomVertex.PositionColoredTextured vrtx, bool applyScale)
		{
			if(applyScale)
			{
				// aplikace velikosti objeku
				scaleVec.X = vrtx.X;
				scaleVec.Y = vrtx.Y;
				scaleVec.Z = vrtx.Z;
				scaleVec.TransformCoordinate(_scale);
				vrtx.X = scaleVec.X;
				vrtx.Y = scaleVec.Y;
				vrtx.Z = scaleVec.Z;
			}
			vrtx.X=vrtx.X+_dx;
			vrtx.Y=vrtx.Y+_dy;
			vrtx.Z=vrtx.Z+_dz;
		}

		/// <summary>
		/// Offsets are relative to the stored position: at x=10, a target of 12 adds 2 to every
		/// vertex.
		/// </summary>
		public void MoveInVertexes(float x, float y, float z, bool applyScale)
		{
			// vypocet odkudkud kam se ma z vektoru pohnout.
			_dx = x-this.x;
			_dy = y-this.y;
			_dz = z-this.z;
			
			_scale = Matrix.Scaling(Scale);
			// posun vertexu
			bool painted=false;
			bool screenTech=false;
			
			// Mesh and SuperVertex models move their groups; any other model moves the flat verts
			// array.
			if(RenderType == VXRenderTypes.SuperVertex || RenderType ==VXRenderTypes.Mesh)
			{
				for(int i=0; i<sverts.Length; i++)
				{
					CustomVertex.PositionColoredTextured[] verts = sverts[i].verts;
					for(int j=0; j<verts.Length; j++)
						__MoveVertex(ref verts[j], applyScale);
				}
				painted=true;
			}
			
			if(!painted)
			{
				for(int i=0; i<verts.Length; i++)
					__MoveVertex(ref verts[i], applyScale);
				screenTech=true;
			}

			// Billboard vertices get the same scale and offset as the model.
			if(HaveBillboard)
			{
				for(int i=0; i<billVertex.verts.Length; i++)
				{
					if(applyScale)
					{
						// aplikace velikosti objeku
						scaleVec.X = billVertex.verts[i].X;
						scaleVec.Y = billVertex.verts[i].Y;
						scaleVec.Z = billVertex.verts[i].Z;
						scaleVec.TransformCoordinate(_scale);
						billVertex.verts[i].X = scaleVec.X;
						billVertex.verts[i].Y = scaleVec.Y;
						billVertex.verts[i].Z = scaleVec.Z;
					}
					billVertex.verts[i].X=billVertex.verts[i].X+_dx;
					billVertex.verts[i].Y=billVertex.verts[i].Y+_dy;
					billVertex.verts[i].Z=billVertex.verts[i].Z+_dz;
				}
			}

			// The position and Center follow the same offset before ComputeCenter runs.
			this.x+=_dx;
			this.y+=_dy;
			this.z+=_dz;
			Center.X+=_dx;
			Center.Y+=_dy;
			Center.Z+=_dz;
			ComputeCenter();
		}

		#endregion
		
		#region rotace
		/// <summary>
		/// Sets absolute angles and stores them in RotateAnglesOrig before the base class applies
		/// them.
		/// </summary>
		public override void RotateObject(float xRad, float yRad, float zRad)
		{
			RotateAngles.X=xRad;
			RotateAngles.Y=yRad;
			RotateAngles.Z=zRad;

			this.RotateAnglesOrig=RotateAngles;
			// rotace
			base.RotateObject(xRad, yRad, zRad);
		}

		/// <summary>
		/// Rotace relativnim nastavenim .
		/// </summary>
		public void RotateObjectRel(float xRad, float yRad, float zRad)
		{
			// zda se neprekroci retez
			RotateAngles.X+=xRad;
			RotateAngles.Y+=yRad;
			RotateAngles.Z+=zRad;

			// rotace
			base.RotateObject(RotateAngles.X, RotateAngles.Y, RotateAngles.Z);
		}
		#endregion
	}
}
