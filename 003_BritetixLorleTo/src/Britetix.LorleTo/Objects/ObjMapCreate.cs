namespace Britetix.LorleTo.Objects
{
	using System.Collections.Generic;
	using Microsoft.DirectX.Direct3D;

	public partial class ObjMap
	{
		// poradi rohu policka (pts) pro 4 mista textury txp: [x,z], [x+1,z], [x,z+1], [x+1,z+1] (viz VXMaps.mapRule)
		static readonly int[] CORNERS = { 0, 2, 3, 1 };

		/// <summary>
		/// Vytvori trojuhelniky (verts) z policek mapy: za kazdou uroven textury (TEXTUREMAP_LEVELS) dva trojuhelniky
		/// na policko, body z pts, mista textury z txp urovne a barvu z osvitu policka a jeho souseda.
		/// Prazdne txp vyssich urovni (bez prechodu) se nekresli.
		/// </summary>
		public void CreateMap(bool create)
		{
			List<CustomVertex.PositionColoredTextured> list = new List<CustomVertex.PositionColoredTextured>();
			float dx = reDrawing ? drawX : 0;
			float dz = reDrawing ? drawY : 0;
			CustomVertex.PositionColoredTextured[] q = new CustomVertex.PositionColoredTextured[4];

			for(int level=0; level<TEXTUREMAP_LEVELS; level++)
				for(int i=0; i<segSizeX; i++)
					for(int j=0; j<segSizeY; j++)
					{
						BaseMapItem bmi = myMap[i,j];
						float[] txp = bmi.GetTxps()==null ? null : bmi.GetTxp(level);
						if(level>0 && (txp==null || bmi.IsTxpEmpty(level)))
							continue;
						if(txp==null)
							txp = txpEmpty;
						cols[0] = GetColorPlace(myMap, i, j, i, j);
						cols[1] = GetColorPlace(myMap, i, j, i+1, j);
						cols[2] = GetColorPlace(myMap, i, j, i, j+1);
						cols[3] = GetColorPlace(myMap, i, j, i+1, j+1);
						for(int k=0; k<4; k++)
						{
							Microsoft.DirectX.Vector3 p = bmi.pts[CORNERS[k]];
							EditVertex(ref q[k], p.X+dx, p.Y, p.Z+dz, cols[k], txp[k*2], txp[k*2+1]);
						}
						list.Add(q[0]); list.Add(q[1]); list.Add(q[3]);
						list.Add(q[0]); list.Add(q[3]); list.Add(q[2]);
					}
			verts = list.ToArray();
		}
	}
}
