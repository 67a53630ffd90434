namespace Britetix.LorleTo.Objects
{
	using System;
	using System.Collections;
	using Britetix.LorleTo.Objects;
	using Microsoft.DirectX;

	/// <summary>
	/// A container of ObjTexture quads. Rendering, visibility, movement and rotation are all passed
	/// on to them.
	/// </summary>
	public class ObjModel:ObjBase
	{
		public Vector3 Position;
		public float ObjScale;
		public ArrayList BillIndexes;
		// pocet pocatek textur v poli Texture
		internal int StartTextures;
		private ArrayList objs;

		public ObjModel(float x, float y, float z)
		{
			device = World.dev_render;
			objs = new ArrayList();
			BillIndexes = new ArrayList();
			SetPosition(x, y, z);
			Position = new Vector3(x, y, z);
			ObjScale = 1;
			transmatrix = Matrix.Identity;
			Inited = true;
			base.Visible = true;
		}

		public void AddTextureObj(ObjTexture uo)
		{
			objs.Add(uo);
		}

		/// <summary>
		/// Returns the live list, so anything added or removed changes the model itself.
		/// </summary>
		public ArrayList GetObjs
		{
			// Tohle vrací pole Object[], aby protistranka mohla snadno rozbalit a ovládat jednotlivé ObjTexture's
			get
			{
				return objs;
			}
		}

		public override void ComputeCenter()
		{
			base.ComputeCenter ();
		}

		public void SortModel()
		{
			// ArrayList.Sort needs the elements to be comparable, or it throws
			// InvalidOperationException.
			objs.Sort();
		}

		/// <summary>
		/// This hides rather than overrides. A call through an ObjBase reference sets only
		/// base.Visible and does not reach the quads.
		/// </summary>
		public bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;
				foreach(ObjTexture uo in objs)
					uo.Visible = value;
			}
		}

		public override void Render()
		{
			foreach(ObjTexture uo in objs)
				if(uo.Visible)
					uo.Render();
		}
		/// <summary>
		/// Umísťuje pole vertexu do world pole, tam nemá smysl uložit ukazatel na celý modelObjekt.
		/// Jelikož v places je NEObjektové pole vertexu a proto je ukazatel na ně stejný.
		/// Pokud by byl tohle ObjektAlpha textury a one by uvnitř měli nějaký ukazatel na svoje smetí
		/// na nich pak nezáležít (kolizní prvky), které by byly znovu zpracované, i když se
		/// jen čistě v renderu převzal vertex.
		/// Proto na tom nezáleží, pro všechny formy. VTX, V3D nebo 3DS.
		/// </summary>
		/// <param name="world">Pole reprezentující všechny polygony ve světe.</param>
		public override void AddToWorld(ref ArrayList world)
		{
			// Only the quads are added to world, never the model itself.
			foreach(ObjTexture uo in objs)
				world.Add(uo);
		}

		public void ComputeRealAxis()
		{
			foreach(ObjTexture o in objs)
				o.ComputeRealAxis();
		}

		public override void SetTransformations()
		{
			// empty code
		}

		public void MoveObjEdit(float x, float y, float z)
		{
			transmatrix = Matrix.Translation((float)x, (float)y, (float)z);
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public override void MoveObject(float x, float y, float z)
		{
			// rozdil is the old position minus the new one. For example, moving Position.X from 10
			// to 12 gives -2.
			float rozdil_x = Position.X-x;
			float rozdil_y = Position.Y-y;
			float rozdil_z = Position.Z-z;
			Vector3 rozdil = new Vector3(rozdil_x, rozdil_y, rozdil_z);
			foreach(ObjTexture o in objs)
			{
				// odecita delku vektoru o kterou se pohnul o -> posun vektoru do pocatku systemu
				for(int i=0; i<4; i++)
					o.bod[i].Subtract(rozdil);
				// presun je normalne presouvan (posunut o rozdil vektoru)
				o.MoveObject(o.bod[0].X, o.bod[0].Y, o.bod[0].Z);
			}
			Position = new Vector3(x, y, z);
			SetPosition(x, y, z);
		}
		public override void RotateObject(float radX, float radY, float radZ)
		{
			// zda se neprekroci retez
			RotateAngles.X+=radX;
			RotateAngles.Y+=radY;
			RotateAngles.Z+=radZ;

			// presun na pocatek systemu os xyz a rotace

			// true rotace
			Matrix tm = new Matrix();
			// Scaling comes first, then rotation about X, Y and Z in that order. Every quad's own
			// transmatrix is overwritten with this shared matrix.
			tm = Matrix.Scaling(ObjScale, ObjScale, ObjScale);
			// rotace na okolksor
			tm*=Matrix.RotationX(RotateAngles.X);
			tm*=Matrix.RotationY(RotateAngles.Y);
			tm*=Matrix.RotationZ(RotateAngles.Z);
			
			foreach(ObjTexture o in objs)
				o.transmatrix = tm;
		}
	}
}
