/*
 * Draws the text twice, in black one pixel down and right and then in the label colour, to give a
 * drop shadow.
 */
using System.Drawing;

namespace Britetix.LorleTo
{
	/// <summary>
	/// Label s textem
	/// </summary>
	public partial class VXLabel:VXControl
	{
		#region Public properties
		public string TextLabel { set{ Text=value;} get { return Text;}}
		#endregion
		#region Private attributes
		string font;
		Color color;
		#endregion
		#region Override Render function !!
		public override void Render()
		{
			World.NewSpritesLayer();
			World.DrawFont(Text,font,Left+1,Top+1,Color.Black);
			World.DrawFont(Text,font,Left,Top,color);
			World.NewSpritesLayer();
		}
		#endregion
	} 
}
