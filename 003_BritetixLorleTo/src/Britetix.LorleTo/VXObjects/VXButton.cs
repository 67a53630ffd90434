using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Britetix.LorleTo
{
	/// <summary>
	/// Jedno click tlacitko (navaznost na texturu, muze byt odkazem na jinny modul)
	/// </summary>
	public partial class VXButton:VXControl
	{
		#region Public properties && Public attributes
		internal bool only_image;
		public float size_speed;
		#endregion
		#region Private attributes
		Color textColor;
		Point fontLoc;
		string font;
		#endregion
		#region Constructors
		/// <summary>
		/// Zprava z formulare get-set bitmap pozadi
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="image"></param>
		public VXButton(VXControl parent,string ID,VXTexture image,
			int x,int y,int width,int height):
			this(parent,ID,string.Empty,string.Empty,x,y,width,height,
			image,Color.Transparent,false)
		{
			// Image-only buttons skip the text pass in Render, so the empty text and font passed
			// above never reach DrawFont.
			this.only_image=true;
		}
		#endregion
		#region Override render !!!!
		/// <summary>
		/// The base call draws Back, checks clicks and renders children. Back is then drawn again
		/// on a new layer, followed by the text.
		/// </summary>
		public override void Render()
		{
			base.Render();
			World.NewSpritesLayer();
			if (!only_image)
			{
				World.DrawSpriteVX(Back,Left,Top,Width,Height,
					Transparent);
				World.NewSpritesLayer();
				// Text alpha follows Transparent, so fading the button fades its label by the same
				// amount.
				Color color=Color.FromArgb(Transparent,
											textColor.R,textColor.G,textColor.B);
				World.DrawFont(Text,font,fontLoc.X,fontLoc.Y,color);
			}
			else World.DrawSpriteVX(Back,Left,Top,Width,Height,
				Transparent);
		}
		#endregion
	} 
}
