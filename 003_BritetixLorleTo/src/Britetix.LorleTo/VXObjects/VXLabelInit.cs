using System.Drawing;

namespace Britetix.LorleTo
{
	public partial class VXLabel
	{
		#region Constructors
		/// <summary>
		/// Label s textem
		/// </summary>
		/// <param name="parent">Formular, z nej se prebira uroven menu</param>
		/// <param name="font">Jmeno fontu ve World</param>
		public VXLabel(VXControl parent,string ID,string font,string text,int x,int y,Color color)
		{
			BaseId=ID;
			this.font=font;
			Text=text;
			this.color=color;
			// The menu level is copied once, and later changes on the parent are not followed.
			// Width and Height keep their defaults here.
			MenuLevel=parent.MenuLevel;
			Left=x;
			Top=y;
			ShowLoc=new Point(x,y);
		}
		#endregion
	}
}
