/*
 * Stores a mouse button and a screen point, and holds the point converted by Mapa.GetOnlyMapXY as
 * whereMap.
 */
using System.Drawing;

using Britetix.LorleTo;


namespace Archamon{
  public class ClickItem{
    public byte button;
    public System.Drawing.Point where,whereMap;

    public ClickItem(byte button,Point where){
      this.button = button;
      this.where = where;
      int x = where.X,y = where.Y;
      Mapa.GetOnlyMapXY(ref x,ref y);
      this.whereMap = new Point(x,y);
    }
  }
}
