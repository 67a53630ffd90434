using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Britetix.LorleTo
{
	/// <summary>
	/// Poleba tyle casto pouzivane v menu
	/// </summary>
	public class VXDesk:VXControl
	{
		#region Public properties && Public attributes
		public int BorderWidth;
		#endregion
		#region Private attributes
		int tex_size;		// velikost pouzite textury 2x2 textura
		int menuWidth;
		int menuHeight;
		Size szTex;
		bool texFull;
		#endregion
		#region Constructors
		/// <summary>
		/// Deska z dlazdic textury menu (texs[0] pozadi, texs[1] okraje)
		/// </summary>
		/// <param name="texSize">Velikost dlazdice</param>
		/// <param name="x">Pozice x nebo int.MinValue na stred obrazovky</param>
		/// <param name="y">Pozice y nebo int.MinValue na stred obrazovky</param>
		/// <param name="width">Sirka v dlazdicich</param>
		/// <param name="height">Vyska v dlazdicich</param>
		/// <param name="texFull">Pozadi jednou texturou pres celou desku</param>
		public VXDesk(VXMenu menu,string ID,int texSize,int x,int y,int width,int height,bool texFull)
		{
			this.menu=menu;
			BaseId=ID;
			tex_size=texSize;
			menuWidth=width;
			menuHeight=height;
			szTex=new Size(texSize,texSize);
			this.texFull=texFull;
			// width and height are in tiles, so 5 tiles of 32 px give 160 px.
			Width=width*texSize;
			Height=height*texSize;
			// int.MinValue centres on the screen. ScreenW 800 and Width 160 give Left 320.
			Left=(x==int.MinValue) ? World.ScreenW/2-Width/2 : x;
			Top=(y==int.MinValue) ? World.ScreenH/2-Height/2 : y;
			ShowSize=new Size(Width,Height);
			ShowLoc=new Point(Left,Top);
		}
		#endregion
		#region Override render function's !!!
		public override void Render()
		{
			// Nothing is drawn until the menu has its textures.
			if (menu.texs==null) return;
			World.NewSpritesLayer();
			// texs[0] is the background tile. It is repeated per cell, or stretched once over the
			// whole desk when texFull.
			VXTexture tex=menu.texs[0];
			if (!this.texFull)
			{
				for(int xp=0;xp<menuWidth;xp++)
					for(int yp=0;yp<menuHeight;yp++)
					{
						World.DrawSpriteVX(tex,Left+xp*tex_size,Top+yp*tex_size,
							tex_size,tex_size,Transparent);
					}
			}
			else World.DrawSpriteVX(tex,Left,Top,Width,Height,Transparent);
			//okraje-vertikalni
			tex=menu.texs[1];
			// texs[1] is a strip of edge tiles read at x offsets 0, tex_size, 2·tex_size and
			// 3·tex_size. These serve the left, top, right and bottom edges.
			for(int hci=0;hci<menuHeight;hci++)
			{
				World.DrawSpritePartVX(tex,Left,Top+hci*tex_size,tex_size,tex_size,
					0,0,szTex,Transparent);
				World.DrawSpritePartVX(tex,Right-tex_size,Top+hci*tex_size,
					tex_size,tex_size,tex_size*2,0,szTex,
					Transparent);
			}
			//okraje-horizontalni
			for(int hci=0;hci<menuWidth;hci++)
			{
				World.DrawSpritePartVX(tex,Left+hci*tex_size,Top,tex_size,tex_size,
					tex_size,0,szTex,Transparent);
				World.DrawSpritePartVX(tex,Left+hci*tex_size,Bottom-tex_size,tex_size,tex_size,
					tex_size*3,0,szTex,Transparent);
			}
			// The closing layer flushes the desk, so controls drawn afterwards appear above it.
			World.NewSpritesLayer();
		}
		#endregion
	}
}
