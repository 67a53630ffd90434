/*
 * Builds and queries terrain heights on a grid of BaseMapItem cells, each with four corner points.
 * CreateCircleMap makes a round height stamp and AddCircle3D adds it to corner 0 of the cells it
 * covers. AnalyzeTerrain then fills each cell's other three corners from its neighbours' corner 0,
 * so adjacent cells share edges; AnalyzeTerrainLocal does the same around one edited cell.
 * GetTerrHeight interpolates inside a cell in the corner order held in the shared static mapRule.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Drawing.Text;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using Britetix.LorleTo.Objects;


namespace Britetix.LorleTo
{
  public class VXMaps
  {
		/// <summary>
		/// Corner order for GetTerrHeight: the first pair and the second pair are each blended
		/// along x, then the two results along z. Null means the order 0,2,3,1 is filled in on
		/// first use.
		/// </summary>
		private static byte[] mapRule;
    public static readonly Point EmptyPoint;
    public static readonly Vector3 EmptyVector3;

    public VXMaps()
    {
    }


    public static void SetMapRules(byte i1, byte i2, byte i3, byte i4)
    {
		mapRule = new byte[4];
		mapRule[0] = i1;
		mapRule[1] = i2;
		mapRule[2] = i3;
		mapRule[3] = i4;
    }
    /// <summary>
    /// Cells are plotted along rays from the centre at each step of r up to 360, with p from 0 to
    /// half the diameter, so cells no ray reaches keep 0. Height falls from the centre outward and
    /// is capped at maxVyska-2: with maxVyska 10 no cell exceeds 8.
    /// </summary>
    public static int [,] CreateCircleMap( int prumer, int maxVyska )
    {
      int[,] toRet = new int[prumer,prumer];
      int stred = prumer/2;
      int x = 0;
      int y = 0;
      int vyska = 0;
      float polomer = 0f;
      float r = 0f;
      float angle = 1;

      do
      {
        r += angle;
        polomer = VXFces.ToRadF( r );
        for( int p = 0; p < stred; p ++ )
        {
          x = stred + (int)( Math.Sin( polomer ) * p );
          y = stred + (int)( Math.Cos( polomer ) * p );
          vyska = maxVyska - (int)(maxVyska * Math.Sin( VXFces.ToRadF( 90.0f * ( (float)p / (float)stred ) ) ) );
          if( vyska > maxVyska-2 ) vyska = maxVyska-2;
          if( x < 0 || x > prumer || y < 0 || y > prumer ) continue;
          toRet[x,y] = vyska;
        }
      }
      while ( r < 360f );

      return toRet;
    }
    /// <summary>
    /// Shifts the stamp by half its diameter so its centre lands on (xCen, yCen). Each value has
    /// minus subtracted, is halved and floored at 0, and a tenth of that is added to corner 0 only:
    /// 8 with minus 2 raises the corner by 0.3. kruh must be at least prumer by prumer.
    /// </summary>
    public static void AddCircle3D( ref BaseMapItem[,] map, int[,] kruh, int xCen, int yCen, int prumer, int minus )
    {
      int clen0 = map.GetLength(0);
      int clen1 = map.GetLength(1);
      int stred = prumer / 2;
      int x = 0;
      int y = 0;


      xCen -= stred;
      yCen -= stred;
      for( short i = 0; i < prumer; i ++ )
      {
        for( short j = 0; j < prumer; j ++ )
        {
          float height = ( kruh[i,j] - minus ) / 2f;
          if( height < 0 ) height = 0;
          x = xCen + i;
          y = yCen + j;
          VXFces.ToInterval1( ref x, 0, clen0, clen0 );
          VXFces.ToInterval1( ref y, 0, clen1, clen1 );
          BaseMapItem bm = map[x,y];
          bm.pts[0].Y += height / 10;
        }
      }
    }
    		
    public static float GetY( BaseMapItem[,] map, int i, int j, int mapaX, int mapaY )
    {
      return VXMaps.GetBMI( map, i, j, mapaX, mapaY ).pts[0].Y;
    }
    /// <summary>
    /// Indices pass through VXFces.ToInterval1 with the grid size, so callers may ask for i+1 or
    /// j+1 at the last row or column.
    /// </summary>
    public static BaseMapItem GetBMI( BaseMapItem[,] map, int i, int j, int mapaX, int mapaY )
    {
      VXFces.ToInterval1( ref i, 0, mapaX, mapaX );
      VXFces.ToInterval1( ref j, 0, mapaY, mapaY );
      return map[ i, j ];
    }

    /// <summary>
    /// Mean of corner 0 over every cell; an empty grid gives 0/0, which is NaN.
    /// </summary>
    public static float PrumernaKopcovitost( BaseMapItem[,] map )
    {
      int mapaX = map.GetLength(0); int mapaY = map.GetLength(1);
      float tmp = 0;
      for( short j = 0; j < mapaX; j ++ )
      {
        for( short k = 0; k < mapaY; k ++ )
          tmp += VXMaps.GetY( map, j, k, mapaX, mapaY );
      }
      return tmp / ( mapaX * mapaY );
    }
    
    public static float FindBorderHeight( BaseMapItem[,] map, float jemnost, ref float minMap, ref float maxMap )
    {
      int mapaX = map.GetLength(0);
      int mapaY = map.GetLength(1);
      minMap = float.MaxValue;
      maxMap = float.MinValue;
      // Non-zero corners 1 to 3 on cell [0,0] mean the corners were already filled, so the
      // four-corner average Y is measured instead of corner 0.
      bool useCenter = false;
      for( int _i = 1; _i < 4; _i ++ )
        if( map[0,0].pts[_i].Y != 0 ) useCenter = true;

      float baseMap = 0;
      for( int j = 0; j < mapaY; j ++ )
      {
        for( int i = 0; i < mapaX; i ++ )
        {
          BaseMapItem bmi = map[ i, j ];
          float h = bmi.pts[0].Y;
          if( useCenter ) h = bmi.Y;
          if( h < minMap ) minMap = h;
          if( h > maxMap ) maxMap = h;
        }
      }
      baseMap = maxMap - minMap;
      return baseMap;
    }
    /// <summary>
    /// Corner 0 and the corners copied from the neighbours at (i+1,j+1), (i+1,j) and (i,j+1) are
    /// all multiplied by jemnost, then baseMoving is added to all four. Interior neighbours are
    /// read before their own corner 0 is scaled, so each corner gets the factor once. A second run
    /// scales again. A jemnost of 0 becomes 0.8, turning a height of 10 into 8.
    /// </summary>
    public static void AnalyzeTerrain( ref BaseMapItem[,] map, float jemnost, float baseMoving )
    {
      int mapaX = map.GetLength(0);
      int mapaY = map.GetLength(1);

      if( jemnost == 0 ) jemnost = 0.8f;

      for( int j = 0; j < mapaY; j ++ )
      {
        for( int i = 0; i < mapaX; i ++ )
        {
          BaseMapItem bmi = map[i,j];
          int cnt = 0;

          bmi.pts[cnt++].Y = bmi.pts[0].Y * jemnost;

          bmi.pts[cnt++].Y = VXMaps.GetY( map, i+1, j+1, mapaX, mapaY ) * jemnost;
          bmi.pts[cnt++].Y = VXMaps.GetY( map, i+1, j, mapaX, mapaY ) * jemnost;
          bmi.pts[cnt++].Y = VXMaps.GetY( map, i, j+1, mapaX, mapaY ) * jemnost;

          if( baseMoving != 0)
          {
            for( int _i = 0; _i < 4; _i ++ ) bmi.pts[_i].Y += baseMoving;
          }
        }
      }

      // With the wrapping map on, the last column and row take their outer corners from the first
      // column and row so the seam matches.
      if( World.EnableInfinityMap )
      {
        for( int j = 0; j < mapaY; j ++ )
        {
          BaseMapItem bmi1 = map[mapaX-1, j];
          BaseMapItem bmi2 = map[0, j];
          bmi1.pts[2].Y = bmi2.pts[0].Y;
        }
        for( int i = 0; i < mapaX; i ++ )
        {
          BaseMapItem bmi1 = map[i, mapaY-1];
          BaseMapItem bmi2 = map[i, 0];
          bmi1.pts[3].Y = bmi2.pts[0].Y;
          bmi1.pts[1].Y = bmi2.pts[2].Y;
        }
      }
    }
    /// <summary>
    /// Copies this cell's corner heights into the matching corners of its eight neighbours; for
    /// example, the cell at x-1 has its corner 2 where this cell's corner 0 is.
    /// </summary>
    public static void AnalyzeTerrainLocal( BaseMapItem[,] map, int x, int y )
    {
      int mapaX = map.GetLength(0);
      int mapaY = map.GetLength(1);

        BaseMapItem bmi = map[x, y];
        VXMaps.GetBMI(map, x-1, y, mapaX, mapaY).pts[2].Y = bmi.pts[0].Y;	// prava z vlastni mapy 1
        VXMaps.GetBMI(map, x-1, y, mapaX, mapaY).pts[1].Y = bmi.pts[3].Y;
        VXMaps.GetBMI(map, x-1, y+1, mapaX, mapaY).pts[2].Y = bmi.pts[3].Y;	// leva z vlastni mapy 2
        VXMaps.GetBMI(map, x, y+1, mapaX, mapaY).pts[0].Y = bmi.pts[3].Y;
        VXMaps.GetBMI(map, x, y+1, mapaX, mapaY).pts[2].Y = bmi.pts[1].Y;
        VXMaps.GetBMI(map, x+1, y+1, mapaX, mapaY).pts[0].Y = bmi.pts[1].Y;	// leva dole z vlastni mapy 3
        VXMaps.GetBMI(map, x+1, y, mapaX, mapaY).pts[3].Y = bmi.pts[1].Y;
        VXMaps.GetBMI(map, x+1, y, mapaX, mapaY).pts[0].Y = bmi.pts[2].Y;	// horni z vlastni mapy 4
        VXMaps.GetBMI(map, x+1, y-1, mapaX, mapaY).pts[3].Y = bmi.pts[2].Y;	// prava z vlastni mapy 5
        VXMaps.GetBMI(map, x, y-1, mapaX, mapaY).pts[3].Y = bmi.pts[0].Y;
        VXMaps.GetBMI(map, x, y-1, mapaX, mapaY).pts[1].Y = bmi.pts[2].Y;
        VXMaps.GetBMI(map, x-1, y-1, mapaX, mapaY).pts[1].Y = bmi.pts[0].Y;	// horni z vlastni mapy 6
    }

    /// <summary>
    /// Linear blend from y1 to y2 by x/r; every branch gives y1 + (y2 - y1) * x / r, so y1 2, y2 6,
    /// x 0.5, r 2 gives 3.
    /// </summary>
    static float TetragonV( float y1, float y2, float x, float r )
    {
      float kx = (float)x / r;
      if( y1 > y2 )
        return y1 - (y1 - y2) * kx;
      else if ( y1 < y2 )
        return y1 + (y2 - y1) * kx;
      else if ( y1 == y2 )
        return y1;
        
      return 0;
    }



    /// <summary>
    /// x selects the first grid index and z the second. With World.Unit 2, x 5 and z 3 pick cell
    /// [2,1] with offsets 1 and 1. Positions off the grid give 0.
    /// </summary>
    public static float GetTerrHeight( BaseMapItem[,] map, float x, float z )
    {
      if( mapRule == null )// 0,2,3,1
      {
    		mapRule = new byte[4];
    		mapRule[0] = 0;
    		mapRule[1] = 2;
    		mapRule[2] = 3;
    		mapRule[3] = 1;
      }

      int mz = (int)(x / (int)World.Unit);
      int mx = (int)(z / (int)World.Unit);
      if( mz < 0 || mx < 0 || mz > map.GetUpperBound(0) || mx > map.GetUpperBound(1) )
        return 0;

      float rx = x - mz * World.Unit;
      float rz = z - mx * World.Unit;
      float a1 = TetragonV(map[mz,mx].pts[mapRule[0]].Y, map[mz,mx].pts[mapRule[1]].Y, rx, World.Unit );
      float a2 = TetragonV(map[mz,mx].pts[mapRule[2]].Y, map[mz,mx].pts[mapRule[3]].Y, rx, World.Unit );
      return TetragonV(a1, a2, rz, World.Unit );
    }
    /// <summary>
    /// Spread between the highest and lowest corner of the cell under (x, z), or 0 off the grid.
    /// </summary>
    public static float GetTerrDiff( BaseMapItem[,] map, float x, float z )
    {
      int mz = (int)(x / (int)World.Unit);
      int mx = (int)(z / (int)World.Unit);
      if( mz < 0 || mx < 0 || mz > map.GetUpperBound(0) || mx > map.GetUpperBound(1) )
        return 0;

      float lower = float.MaxValue;
      float upper = float.MinValue;
      for( int i = 0; i < 4; i ++ )
      {
        float a = map[mz,mx].pts[i].Y;
        if( a < lower ) lower = a;
        if( a > upper ) upper = a;
      }
      return (float)Math.Abs( upper - lower );

    }
    public static float GetTerrLowestHeight( BaseMapItem[,] map, float x, float z )
    {
      int mz = (int)(x / (int)World.Unit);
      int mx = (int)(z / (int)World.Unit);
      if( mz < 0 || mx < 0 || mz > map.GetUpperBound(0) || mx > map.GetUpperBound(1) )
        return 0;

      BaseMapItem bmi = map[mz,mx];
      float lowest = float.MaxValue;
      for( int i = 0; i < 4; i ++ )
      {
        if( bmi.pts[i].Y < lowest ) lowest = bmi.pts[i].Y;
      }
      return lowest;
    }
  }
}
