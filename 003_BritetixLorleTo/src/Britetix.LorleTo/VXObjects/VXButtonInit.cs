using System.Drawing;

namespace Britetix.LorleTo
{
	public partial class VXButton
	{
		#region Constructors
		/// <summary>
		/// Tlacitko s textem na pozadi textury
		/// </summary>
		/// <param name="parent">Formular, z nej se prebira uroven menu</param>
		/// <param name="font">Jmeno fontu ve World</param>
		/// <param name="centerText">Text na stred tlacitka, jinak vlevo nahore</param>
		public VXButton(VXControl parent,string ID,string text,string font,int x,int y,int width,int height,
			VXTexture image,Color textColor,bool centerText)
		{
			BaseId=ID;
			Text=text;
			this.font=font;
			this.textColor=textColor;
			MenuLevel=parent.MenuLevel;
			if (image!=null) Back=image;
			Left=x;
			Top=y;
			Width=width;
			Height=height;
			ShowSize=new Size(width,height);
			ShowLoc=new Point(x,y);
			fontLoc=new Point(x+4,y+4);
			// Empty text is not measured and keeps the 4 px corner offset.
			if (centerText && text!=string.Empty)
			{
				SizeF size=World.GetTextFontSize(text,font);
				// The cast truncates before halving. Width 100 with text 61.5 wide gives (int)38.5
				// = 38, so x+19. Text wider than the button gives a negative offset.
				fontLoc=new Point(x+(int)(width-size.Width)/2,y+(int)(height-size.Height)/2);
			}
		}
		#endregion
	}
}
