/*
 * Splits a grid of map cells into blocks of SegmSizeX by SegmSizeY cells, each a SegmentItem with
 * three object lists and a centre. A segment counts as visible when its 2D distance from the
 * camera's segment is within the parent's ViewDist.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using System.Xml.Serialization;

using Britetix;
using Britetix.LorleTo;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using Britetix.LorleTo.Objects;


namespace Britetix.LorleTo
{
  public partial class SegmentItem
  {
    public bool Visible;
    public bool Prepared;
    public bool Changed;
    public ArrayList Universe;
    public ArrayList Universe2;
    public ArrayList Universe3;
    public object Obj;
    public int X, Y;
    public float RealX, RealY;
    private SegmentSystem parent;
    public int MyID;

    public Vector3 center;

    public int GetIDManual( int x, int y )
    {
      // Packs x and y into one int: x 2 and y 3 give 20,100,003.
      return x*10000000 + y + 100000;
    }

    public bool IsVisibleSegment( SegmentItem whereCam )
    {
      // A segment without a parent system is never visible.
      if( this.parent == null ) return false;
      float d = VXFces.GetLength2d( whereCam.center, this.center );
      return d <= this.parent.ViewDist;
    }
  }
  public class SegmentSystem
  {
    SegmentItem[,] segMap;
    public int SegmSizeX, SegmSizeY;
    public int SegmCountX, SegmCountY;
    public float ViewDist = 50.0f;

    public SegmentSystem( BaseMapItem[,] maps, int segSizeX, int segSizeY )
    {
      this.SegmSizeX = segSizeX;
      this.SegmSizeY = segSizeY;
      // Integer division drops partial blocks: 100 cells with segments of 16 give 6 segments and
      // leave 4 cells uncovered.
      this.SegmCountX = maps.GetLength(0) / segSizeX;
      this.SegmCountY = maps.GetLength(1) / segSizeY;
      
      segMap = new SegmentItem[SegmCountX, SegmCountY];

      for( int i = 0; i < SegmCountX; i ++ )
        for( int j = 0; j < SegmCountY; j ++ )
          segMap[i,j] = new SegmentItem(this, i*segSizeX, j*segSizeY, segSizeX, segSizeY);
    }

    public SegmentItem GetSegmItem( int x, int y )
    {
      VXFces.ToInterval1( ref x, 0, SegmCountX, SegmCountX );
      VXFces.ToInterval1( ref y, 0, SegmCountY, SegmCountY );
      return segMap[x,y];
    }

    public void SegmentsReset( bool uni, bool uni2, bool uni3 )
    {
      for( int i = 0; i < SegmCountX; i ++ )
        for( int j = 0; j < SegmCountY; j ++ )
        {
          SegmentItem si = segMap[i,j];
          if( uni ) si.Universe.Clear();
          if( uni2 ) si.Universe2.Clear();
          if( uni3 ) si.Universe3.Clear();
        }
    }
    public Point GetSegmentPos( float x, float z )
    {
      // Divides by the segment size in cells and truncates toward zero: x 35 with SegmSizeX 16
      // gives column 2.
      return new Point( (int)(x / this.SegmSizeX), (int)(z / this.SegmSizeY) );
    }
    public Point GetSegmentCenter( int x, int y )
    {
      // Segment centre in world units: segment 1 with size 16 and World.Unit 2 gives (16 + 8) * 2
      // = 48.
      return new Point( (int)( (x * this.SegmSizeX + this.SegmSizeX/2) * World.Unit )
        , (int)( (y * this.SegmSizeY + this.SegmSizeY/2) * World.Unit) );
    }
  }
}
