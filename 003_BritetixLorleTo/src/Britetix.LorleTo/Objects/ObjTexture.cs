/*
 * A textured quad given by four corner points in bod. Texture coordinates live in txp; each Set
 * method edits them and then calls RefreshTextureObj, which runs AddMap and then CreateTriangles.
 * Moves shift the corners themselves. Rotation and scaling rebuild transmatrix from the
 * accumulated RotateAngles or Scale, and ComputeRealAxis bakes that matrix into the corners.
 */
namespace Britetix.LorleTo.Objects
{
using Britetix.LorleTo.Objects;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

	public partial class ObjTexture:ObjBase
	{
		public Vector3[] bod;

		private int quadCount;
		public int TextureID;
		private int vertsStart;

		public ObjTexture(Vector3 bod1, 
			Vector3 bod2, 
			Vector3 bod3, 
			Vector3 bod4, VXTexture texture):this(bod1, bod2, bod3, bod4, texture, null)
		{
		}

		/// <summary>
		/// Built with a null texture, then given this object's texture through SetMyTexture, with
		/// txp and Scale taken from this object.
		/// </summary>
		public ObjTexture Clone()
		{
			ObjTexture o = new ObjTexture(bod[0], bod[1], bod[2], bod[3], null);
			o.SetMyTexture(MyTexture);
			o.txp = this.txp;
			o.Scale = Scale;
			return o;
		}

		public void RefreshTextureObj()
		{
			AddMap();
			CreateTriangles(quadCount);
		}

		public void CreateTriangles()
		{
			base.CreateTriangles(quadCount);
		}

		public void RefreshTriangles()
		{
			base.RefreshTriangles(quadCount);
		}

		/// <summary>
		/// Allocates four vertices per quad and resets vertsStart before AddMap fills them, then
		/// marks the object ready.
		/// </summary>
		public override void VertexBufferCreate()
		{
			verts = new CustomVertex.PositionColoredTextured[quadCount*4];
			vertsStart=0;
			AddMap();
			CreateTriangles(quadCount);
			RenderType = VXRenderTypes.Triangles;
			Inited = true;
		}

		/// <summary>
		/// The right and bottom edges are reduced by 1. Slot pairs hold (right, top), (left,
		/// bottom), (left, top) and (right, bottom), so 0, 1, 0, 1 yields all zeros.
		/// </summary>
		public void SetTexPlace(float zleva, float zprava, float zhora, float zdola)
		{
			txp[0] = (zprava-1);
			txp[1] = zhora;
			txp[2] = zleva;
			txp[3] = (zdola-1);
			txp[4] = zleva;
			txp[5] = zhora;
			txp[6] = (zprava-1);
			txp[7] = (zdola-1);
			RefreshTextureObj();
		}
	
		public void SetTexPlaceDefault(bool refresh)
		{
			base.SetTexPlaceDefault();
			if(refresh)
				RefreshTextureObj();
			
			
		}
		
		/// <summary>
		/// Adds each nonzero delta to both slots that hold the same edge, using the slot layout of
		/// SetTexPlace.
		/// </summary>
		public void SetTexPlaceAdd(float zleva, float zprava, float zhora, float zdola)
		{
			if(zprava!=0)
			{
				txp[0]+=zprava;
				txp[6]+=zprava;
			}

			if(zhora!=0) // cislovani jde opacne :-)
			{
				txp[1]+=zhora;
				txp[5]+=zhora;
			}
			
			if(zleva!=0)
			{
				txp[2]+=zleva;
				txp[4]+=zleva;
			}

			if(zdola!=0)
			{
				txp[3]+=zdola;
				txp[7]+=zdola;
			}
			
			RefreshTextureObj();
		}

		/// <summary>
		/// Vector3 is a struct, so the transform is applied to each array element in place.
		/// </summary>
		public void ComputeRealAxis()
		{
			for(int i=0; i<4; i++)
				bod[i].TransformCoordinate(this.transmatrix);
		}

		public override void SetTransformations()
		{
			// empty code
		}

		/// <summary>
		/// Shifts every corner by the distance from bod[0] to the target so that bod[0] lands on
		/// it: bod[0].X=5 and x=2 give a shift of -3 on every corner.
		/// </summary>
		public override void MoveObject(float x, float y, float z)
		{
			float rozdil_x = bod[0].X-x;
			float rozdil_y = bod[0].Y-y;
			float rozdil_z = bod[0].Z-z;
			Vector3 rozdil = new Vector3(rozdil_x, rozdil_y, rozdil_z);
			// odecita delku vektoru o kterou se pohnul o -> posun vektoru do pocatku systemu
			for(int i=0; i<4; i++)
				bod[i].Subtract(rozdil);
			// presun je normalne presouvan (posunut o rozdil vektoru)
			base.MoveObject(x, y, z);
		}
		/// <summary>
		/// Kdyz se chce dostat primo na zadou souradnici a neprozkoumavat to tam, tak se pouzije tato metoda.
		/// Koknktretne v editoru.
		/// </summary>
		public void MoveObjEdit(float x, float y, float z)
		{
			this.transmatrix = Matrix.Translation(x, y ,z);
			this.x = x;
			this.y = y;
			this.z = z;
		}
		/// <summary>
		/// Angles accumulate, and the matrix is rebuilt about the origin in X, then Y, then Z
		/// order, replacing any earlier translation or scale.
		/// </summary>
		public override void RotateObject(float xRad, float yRad, float zRad)
		{
			// zda se neprekroci retez
			RotateAngles.X+=xRad;
			RotateAngles.Y+=yRad;
			RotateAngles.Z+=zRad;

			// presun na pocatek systemu os xyz a rotace

			// true rotace
			transmatrix = Matrix.RotationX(RotateAngles.X);
			transmatrix*=Matrix.RotationY(RotateAngles.Y);
			transmatrix*=Matrix.RotationZ(RotateAngles.Z);
		}
		
		public void RotateObjectCenter(float xRad, float yRad, float zRad, bool computeCenter)
		{
			if(computeCenter)
				ComputeObjectCenter();
			// zda se neprekroci retez
			RotateAngles.X+=xRad;
			RotateAngles.Y+=yRad;
			RotateAngles.Z+=zRad;
			// Moves the center to the origin, rotates, then moves it back, so the quad turns about
			// its own center.
			transmatrix = Matrix.Translation(-Center.X, -Center.Y, -Center.Z);
			transmatrix*=Matrix.RotationX(RotateAngles.X);
			transmatrix*=Matrix.RotationY(RotateAngles.Y);
			transmatrix*=Matrix.RotationZ(RotateAngles.Z);
			transmatrix*=Matrix.Translation(Center.X, Center.Y, Center.Z);
		}

		/// <summary>
		/// Scale grows by size on each axis: from 1 with size 0.5 it becomes 1.5. The new matrix
		/// replaces any rotation held in transmatrix.
		/// </summary>
		public void ScaleObject(float size, bool computeCenter)
		{
			if(computeCenter)
				ComputeObjectCenter();
			
			transmatrix = Matrix.Translation(-Center.X, -Center.Y, -Center.Z);
			Scale.X+=size;
			Scale.Y+=size;
			Scale.Z+=size;	

			transmatrix*=Matrix.Scaling(Scale);
			transmatrix*=Matrix.Translation(Center.X, Center.Y, Center.Z);
		}
	}
}
