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
		#region Override render function's !!!
		public override void Render()
		{
			if (menu.texs==null) return;
			World.NewSpritesLayer();
			VXTexture tex=menu.texs[0];
			if (!this.texFull)
			{
				for(int xp=0;xp<menuWidth;xp++)
					for(int yp=0;yp<menuHeight;yp++)
					{
						World.DrawSpriteVX(tex,Left+xp*tex_size,Top+yp*tex_size,
							tex_size,tex_size,(int)Transparent);
					}
			}
			else World.DrawSpriteVX(tex,Left,Top,Width,Height,(int)Transparent);
			//okraje-vertikalni
			tex=menu.texs[1];
			for(int hci=0;hci<menuHeight;hci++)
			{
				World.DrawSpritePartVX(tex,Left,Top+hci*tex_size,tex_size,tex_size,
					0,0,szTex,Transparent);
				World.DrawSpritePartVX(tex,Right-tex_size,Top+hci*tex_size,
					tex_size,tex_size,tex_size*2,0,szTex,
					(int)Transparent);
			}
			//okraje-horizontalni
			for(int hci=0;hci<menuWidth;hci++)
			{
				World.DrawSpritePartVX(tex,Left+hci*tex_size,Top,tex_size,tex_size,
					tex_size,0,szTex,(int)Transparent);
				World.DrawSpritePartVX(tex,Left+hci*tex_size,Bottom-tex_size,tex_size,tex_size,
					tex_size*3,0,szTex,(int)Transparent);
			}
			World.NewSpritesLayer();
		}
		#endregion
	}
}
