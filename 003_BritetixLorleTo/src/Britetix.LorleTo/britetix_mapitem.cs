namespace Britetix.LorleTo
{
  public partial class BaseMapItem
  {
    /// <summary>
    /// Policko [i,j] mapy velikosti unit ve vysce height.
    /// </summary>
    public BaseMapItem( int i, int j, float height, float unit ) : this()
    {
      // X/Z corners are laid out first; the Y setter then puts all four corners at height.
      ResetMapItemXZ( this, i, j, unit );
      Y = height;
    }
  }
}
