/*
 * One terrain cell: four corner points, a texture id per level in texs, a coefficient array per
 * level in txps, and a brightness osvit. CreateBaseMap builds a grid of cells, gives each
 * mapLevels levels with default coefficients and puts texture into level 0.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Drawing.Text;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using Britetix.LorleTo.Objects;
using System.Xml.Serialization;


namespace Britetix.LorleTo
{
  public partial class BaseMapItem
  {
    public static float MapElementSize = 2.0f;
    public static byte MapTexLevels = 1;
    public Vector3[] pts;
    public short[] texs;
    object[] txps;
    public short data;

    

    /// <summary>
    /// Must run before GetLevels, which throws while txps is null.
    /// </summary>
    public void CreateLevels( byte levels )
    {
      txps = new object[levels];
    }
    public void CreateDefaultTXP( byte level )
    {
          float[] set_txp = ObjVertex.GetTXPDefault();
          SetTxp( level, set_txp );
    }
    public byte GetLevels()
    {
      if( txps == null ) throw new Exception("Britetix.LorleTo.BaseMapItem: neni nastaven pocet urovni mapy ! Viz CreateLevels( byte levels )");
      return (byte)txps.Length;
    }
    public float[] GetTxp( int level )
    {
      // Levels past the array fall back to level 0 here and in SetTxp instead of throwing.
      if( level >= txps.Length ) level = 0;
      return (float[])txps[ level ];
    }
    public object[] GetTxps()
    {
      return this.txps;
    }
    public void SetTxps( object[] txps )
    {
      this.txps = txps;
    }
    /// <summary>
    /// Checks only the first eight values, so the stored array must hold at least eight.
    /// </summary>
    public bool IsTxpEmpty( int level )
    {
      float[] a = GetTxp(level);
      for( int i = 0; i < 8; i ++ )
        if( a[i] != 0 ) return false;
      return true;
    }
    public void SetTxp( int level, float[] set_txp )
    {
      // A cell without CreateLevels gets MapTexLevels slots on its first write.
      if( txps == null ) txps = new object[MapTexLevels];
      if( level >= txps.Length ) level = 0;
      txps[level] = set_txp;
    }
    /// <summary>
    /// Grey with equal channels at full alpha, packed as an ARGB int: osvit 128 gives 0xFF808080.
    /// </summary>
    public int GetLightedMap()
    {
      return Color.FromArgb( osvit, osvit, osvit ).ToArgb();
    }
    public static int GetLightedMap( byte osvit )
    {
      return Color.FromArgb( osvit, osvit, osvit ).ToArgb();
    }
    public byte osvit = 0;  // svetlost <0, 255>


    public BaseMapItem()
    {
      this.pts = new Vector3[4];
      this.texs = new short[ World.MapTextureLevel ];
      osvit = 255;
      txps = null;
      data = 0;
    }

    /// <summary>
    /// Also overwrites the shared static MapElementSize with unit. Corner 0 sits at (x, z), 2 at
    /// (x+unit, z), 3 at (x, z+unit), 1 at (x+unit, z+unit); with unit 2, cell (1, 0) spans x 2 to
    /// 4.
    /// </summary>
    public static BaseMapItem ResetMapItemXZ( BaseMapItem item, int x, int z, float unit )
    {
      MapElementSize = unit;
      float unitInt = MapElementSize;
      float zacX = x * unitInt;
      float zacZ = z * unitInt;
      item.pts[0].X = zacX;
      item.pts[0].Z = zacZ;
      item.pts[1].X = zacX + unitInt;
      item.pts[1].Z = zacZ + unitInt;
      item.pts[2].X = zacX + unitInt;
      item.pts[2].Z = zacZ;
      item.pts[3].X = zacX;
      item.pts[3].Z = zacZ + unitInt;
      return item;
    }
    public static BaseMapItem[,] CreateBaseMap( int xSize, int ySize, float vyska, byte mapLevels, short texture )
    {
      BaseMapItem[,] maps = new BaseMapItem[xSize,ySize];
      for( int i = 0; i < xSize; i ++ )
        for( int j = 0; j < ySize; j ++ )
        {
          maps[i,j] = new BaseMapItem( i, j, vyska, World.Unit );
          maps[i,j].CreateLevels( mapLevels );
          for( byte k = 0; k < mapLevels; k ++ )
            maps[i,j].CreateDefaultTXP(k);
          maps[i,j].texs[0] = texture;
        }
      return maps;
    }


    /// <summary>
    /// Average of the four corner heights; setting it flattens the cell to one height.
    /// </summary>
    public float Y
    {
      get{ return ( pts[0].Y + pts[1].Y + pts[2].Y + pts[3].Y ) / 4; }
      set
      {
        for( int i = 0; i < 4; i ++ ) pts[i].Y = value;
      }
    }
    public float YMax
    {
      get
      {
        float toRet = float.MinValue;
        for( int i = 0; i < 4; i ++ )
          if( pts[i].Y > toRet ) toRet = pts[i].Y;
        return toRet;
      }
    }
  }
}
