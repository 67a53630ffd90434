/*
 * Sets up a segment at grid cell (x, y): world coordinates scaled by World.Unit, a ground-level
 * centre halfway across its sizeX by sizeY cells, an ID and three empty lists.
 */
using System.Collections;
using Microsoft.DirectX;

namespace Britetix.LorleTo
{
  public partial class SegmentItem
  {
    public SegmentItem( SegmentSystem parent, int x, int y, int sizeX, int sizeY )
    {
      this.parent = parent;
      this.X = x;
      this.Y = y;
      this.RealX = x * World.Unit;
      this.RealY = y * World.Unit;
      this.center = new Vector3( (x + sizeX/2f) * World.Unit, 0, (y + sizeY/2f) * World.Unit );
      this.MyID = GetIDManual( x, y );
      this.Universe = new ArrayList();
      this.Universe2 = new ArrayList();
      this.Universe3 = new ArrayList();
    }
  }
}
