/*
 * Runs a blocking menu loop over a frozen copy of the current screen. ShowSubMenu copies the back
 * buffer into a texture. Each pass then scans the keyboard and mouse, draws that texture, raises
 * MenuCall so subscribers draw the menu, draws the cursor at the mouse position, ends the scene,
 * raises MenuKeyTest and pumps Windows messages. The loop repeats until CancelMenu clears
 * sub_world, typically from one of those handlers, and then the copied texture and surface are
 * released.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX.Direct3D;

namespace Britetix.LorleTo
{
	public class VXSubMenu
	{
		#region Public Events
		public event EventHandler MenuCall;
		public event EventHandler MenuKeyTest;
		#endregion

		#region Public attributes
		public int MouseX,MouseY;
		#endregion
		Device device;
		Surface surf;
		int backW=0,backH=0; 
		Texture background=null;
		VXTexture texCursor;
		bool sub_world=true;
		public VXSubMenu(Device device,VXTexture texCursor)
		{
			this.device=device;
			this.texCursor=texCursor;
		}
		/// <summary>
		/// Takes effect only when the current pass of the loop ends.
		/// </summary>
		public void CancelMenu()
		{
			sub_world=false;
		}
		public void ShowSubMenu(Form form)
		{
			int xc=0;
			int yc=0;			
			sub_world=true;
			surf=World.dev_render.GetBackBuffer(0,0,Microsoft.DirectX.Direct3D.BackBufferType.Mono);
			int gs;
			Microsoft.DirectX.GraphicsStream gstream=surf.LockRectangle(
				Microsoft.DirectX.Direct3D.LockFlags.None,out gs);
 			surf.UnlockRectangle();
			backW=surf.Description.Width;
			backH=surf.Description.Height;
			// ulozi obrazovku jako pozadi menu
			background=TextureLoader.FromStream(World.dev_render,SurfaceLoader.SaveToStream(ImageFileFormat.Bmp,surf));
			System.Drawing.Point point;
			do
			{
				World.dev_render.BeginScene();
				VXKeys.ScanKeyboard();
				VXMouse.ScanMouse();
				point=System.Windows.Forms.Cursor.Position;
				// Screen cursor position turned into window client coordinates so the cursor
				// sprite lines up with the drawn scene.
				point=form.PointToClient(point);
				xc=point.X;yc=point.Y;
				World.StartSprites();
				World.DrawSprite(background,0f,0f,backW,backH,new Size(backW,backH),255);
				if(MenuCall!=null) MenuCall(this,null);
				World.DrawSprite(texCursor.TextureImage,xc,yc,42,42,
					texCursor.TextureSize,255);
				World.EndScene();
				if(MenuKeyTest!=null) MenuKeyTest(this,null);
				// Keeps the window processing messages while the loop blocks the caller.
				System.Windows.Forms.Application.DoEvents();
			}while(sub_world);
			if (background!=null) background.Dispose();
			surf.Dispose();
		}
	}
}
