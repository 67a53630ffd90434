/*
 * Keeps a rectangular window of a tile map and hands it to CreateMap to build vertices. The
 * windowed constructor copies a segSizeX by segSizeY block starting at fromX, fromY out of the
 * full map into myMap. RefreshMapObj moves that window and rebuilds with CreateMap(false).
 * SetSpecialDraws sets the world offset and the reDrawing flag that RefreshMyMap reads, so it has
 * to run before RefreshMyMap.
 */
namespace Britetix.LorleTo.Objects
{
	using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
	using Objects;

	public partial class ObjMap:ObjVertex
	{
		private BaseMapItem[,] myMap;
		private BaseMapItem[,] fullMap;
		private int segSizeX;
		private int segSizeY;
		public static bool REDRAWING_AUTOMAP = true;
		public static byte TEXTUREMAP_LEVELS = 1;

		/// <summary>
		/// Index i points at vertex i, so every three consecutive vertices form one face; 6
		/// vertices give 2 faces with indices 0 to 5.
		/// </summary>
		public override Mesh GetMesh()
		{
			short[] indicesData;
			indicesData = new short[verts.Length];
			for(int i=0; i<verts.Length; i++)
				indicesData[i]=(short)(i);

			Mesh myMesh = new Mesh(verts.Length/3, verts.Length, MeshFlags.Managed, VertexFormats.Position | VertexFormats.Texture1 | VertexFormats.Diffuse,  World.dev_render);
            myMesh.SetIndexBufferData(indicesData,0);
			myMesh.SetVertexBufferData(verts, 0);
			return myMesh;
		}

		float drawX=0;
		float drawY=0;
		int fromX;
		int fromY;
		bool reDrawing = false;

		/// <summary>
		/// The segment sizes are stored before SetSpecialDraws, because it multiplies by them, and
		/// myMap is allocated before RefreshMyMap fills it.
		/// </summary>
		public ObjMap(VXTexture superTexture, byte superTextureSize, BaseMapItem[,] maps, int segSizeX, int segSizeY, int fromX, int fromY, int drawX, int drawY)
		{
			SuperTexture = superTexture;
			SuperTextureSize = superTextureSize;
			this.segSizeX = segSizeX;
			this.segSizeY = segSizeY;
			this.fromX = fromX;
			this.fromY = fromY;
			this.drawX = drawX;
			this.drawY = drawY;
			SetSpecialDraws(drawX, drawY);
			fullMap = maps;
			myMap = new BaseMapItem[segSizeX, segSizeY];
			RefreshMyMap(maps);
			CreateMap(true);
		}
		/// <summary>
		/// Uses the whole map as the window without calling RefreshMyMap, so fromX, fromY and the
		/// draw offsets stay 0.
		/// </summary>
		public ObjMap(VXTexture superTexture, byte superTextureSize, BaseMapItem[,] maps)
		{
			SuperTexture = superTexture;
			SuperTextureSize = superTextureSize;
			myMap = maps;
			fullMap=maps;
			segSizeX=maps.GetLength(0);
			segSizeY=maps.GetLength(1);
			CreateMap(true);
		}

		int[] cols = new int[4];

		/// <summary>
		/// Shifts both cells by the window origin and passes each coordinate through
		/// VXFces.ToInterval, then averages the two cells' osvit with integer division: 100 and 51
		/// give 75.
		/// </summary>
		int GetColorPlace(BaseMapItem[,] maps, int x1, int y1, int x2, int y2)
		{
			int sX = fullMap.GetLength(0);
			int sY = fullMap.GetLength(1);
			x1+=fromX;
			y1+=fromY;
			x2+=fromX;
			y2+=fromY;
			VXFces.ToInterval(ref x1, 0, sX-1, sX);
			VXFces.ToInterval(ref y1, 0, sY-1, sY);
			VXFces.ToInterval(ref x2, 0, sX-1, sX);
			VXFces.ToInterval(ref y2, 0, sY-1, sY);
			int osvit = (fullMap[x1, y1].osvit + fullMap[x2, y2].osvit)/2;
			return BaseMapItem.GetLightedMap((byte)osvit);
		}

		float[] txpEmpty = new float[8];

		/// <summary>
		/// Clears reDrawing and keeps the current draw offsets; the other overload recomputes them
		/// through SetSpecialDraws.
		/// </summary>
		public void RefreshMapObj(BaseMapItem[,] maps, int fromX, int fromY)
		{
			reDrawing = false;
			this.fromX = fromX;
			this.fromY = fromY;
			RefreshMyMap(maps);
			CreateMap(false);
		}
		public void RefreshMapObj(BaseMapItem[,] maps, int fromX, int fromY, int drawX, int drawY)
		{
			this.fromX = fromX;
			this.fromY = fromY;
			SetSpecialDraws(drawX, drawY);
			RefreshMyMap(maps);
			CreateMap(false);
		}

		/// <summary>
		/// With REDRAWING_AUTOMAP, x and y count whole segments: x=2 with segSizeX=16 gives drawX =
		/// 32 * World.Unit. Without it they count tiles, and the early return leaves reDrawing
		/// false.
		/// </summary>
		public void SetSpecialDraws(float x, float y)
		{
			reDrawing = false;
			// kresleni s opakovani
			if(REDRAWING_AUTOMAP)
			{
				drawX = (x * segSizeX)*World.Unit;
				drawY = (y * segSizeY)*World.Unit;
			}
			else // kresleni bez opakovani
			{
				drawX = x*World.Unit;
				drawY = y*World.Unit;
				return;
			}
			if(drawX!=int.MaxValue || drawY!=int.MaxValue)
				reDrawing=true;
		}

		/// <summary>
		/// Throws if a segment size or World.MapSizeX or World.MapSizeZ is zero.
		/// </summary>
		void RefreshMyMap(BaseMapItem[,] fullmap)
		{
			if(segSizeX==0 || segSizeY==0)
				throw new Exception("LorleTo.Map2Obj: Nejsou v konstruktoru nastaveny segSizeX nebo segSizeY");
			if(World.MapSizeX==0 || World.MapSizeZ==0)
				throw new Exception("LorleTo.Map2Obj: Neni spravne nastavena velikost mapy World.MapSizeX, World.MapSizeZ");
			if(!World.EnableInfinityMap)
			{
				for(int i=0; i<segSizeX; i++)
				{
					for(int j=0; j<segSizeY; j++)
					{
						// Out-of-range positions are clamped to the edge cell: fromX=-3 reads
						// column 0, and fromX=95, i=10 on a 100-wide map reads column 99.
						int from_x_pos = fromX+i;
						if(from_x_pos<0)
							from_x_pos=0;
						int from_y_pos = fromY+j;
						if(from_y_pos<0)
							from_y_pos=0;

						if(from_x_pos>=World.MapSizeX)
							from_x_pos=World.MapSizeX-1;
						if(from_y_pos>=World.MapSizeZ)
							from_y_pos=World.MapSizeZ-1;
						
						myMap[i,j] = fullmap[from_x_pos, from_y_pos];
					}
				}
			}
			else
			{
				// podporuje to navrat is zaporneho indexu jako je -50, to znamena od konce
				for(int i=0; i<segSizeX; i++)
				{
					for(int j=0; j<segSizeY; j++)
					{
						int from_x_pos = fromX+i;
						int from_y_pos = fromY+j;

						VXFces.ToInterval1(ref from_x_pos, 0, World.MapSizeX, segSizeX);
						VXFces.ToInterval1(ref from_y_pos, 0, World.MapSizeZ, segSizeY);
						
						BaseMapItem mi = fullmap[from_x_pos, from_y_pos];
						// Rebases the item onto the window-local i, j so that the repeated segment
						// is drawn at its own offset.
						if(reDrawing)
							mi = BaseMapItem.ResetMapItemXZ(mi, i, j, World.Unit);
						myMap[i,j] = mi;
					}
				}
			}
			// The integer halving rounds down: segSizeX=15 puts the center 7 units in from drawX.
			Center.X = drawX+(segSizeX/2)*World.Unit;
			Center.Y = 0;
			Center.Z = drawY+(segSizeY/2)*World.Unit;
		}

		/// <summary>
		/// Writes all six fields through ref, so the caller's array element changes in place.
		/// </summary>
		void EditVertex(
			ref CustomVertex.PositionColoredTextured vert, 
			float x, float y, float z, int col, float tu, float tv)
		{
			vert.Color = col;
			vert.X = x;
			vert.Y = y;
			vert.Z = z;
			vert.Tu = tu;
			vert.Tv = tv;
		}
	}
}
