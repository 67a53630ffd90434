using System;
using System.Collections;
using System.Drawing;

namespace Britetix.LorleTo
{
	/// <summary>
	/// Control predek vsech komponent
	/// </summary>
	public class VXControl
	{
		#region Public Events
		public event EventHandler OnClick;
		public event EventHandler OnHover;
		#endregion
		#region Public properties && Public attributes
		public VXMenu menu;
		/// <summary>
		/// Key of Control (unique)
		/// </summary>
		public string BaseId;
		private VXTexture back;
		private Size backSize;
		/// <summary>
		/// Position
		/// </summary>
		public int Left
		{
			// Each setter also resets the float shadow, so ChangeLoc and ChangeSize continue from
			// the new whole value.
			set { left=value; fLeft=left;}
			get { return left;}
		}
		public int Top
		{
			set { top=value; fTop=top;}
			get { return top;}
		}
		public int Width
		{
			set { width=value;fWidth=width;}
			get { return width;}
		}
		public int Height
		{
			set { height=value;fHeight=height;}
			get { return height;}
		}
		/// <summary>
		/// Size
		/// </summary>
		public VXTexture Back		       
		{
			// Setting Back also resets ShowSize to the texture size. A null value fails on
			// TextureSize, so callers check for null first.
			set { back=value; backSize=value.TextureSize;ShowSize=backSize;}
			get { return back;}
		}
		public Size BackSize	       
		{
			get { return backSize;}
		}
		/// <summary>
		/// The hit tests treat Right and Bottom as inclusive. A control at Left 0 with Width 10
		/// accepts x from 0 to 10.
		/// </summary>
		public int Right { get { return Width+Left;} }
		public int Bottom { get { return Top+Height;} }
		/// <summary>
		/// Control change size
		/// </summary>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		public void ChangeSize(float dx,float dy)
		{
			// Fractions accumulate in the float fields. Four calls with dx 0.25 grow the width by
			// 1, where truncating each step would add 0.
			fWidth+=dx;
			fHeight+=dy;
			width=(int)fWidth;
			height=(int)fHeight;
		}
		/// <summary>
		/// Conrol change position
		/// </summary>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		public void ChangeLoc(float dx,float dy)
		{
			fLeft+=dx;fTop+=dy;
			left=(int)fLeft;top=(int)fTop;
		}
		/// <summary>
		/// Get center pos (in 2D surface render)
		/// </summary>
		/// <param name="x">pos x</param>
		/// <param name="y">pos y</param>
		/// <param name="w">width</param>
		/// <param name="h">height</param>
		/// <returns></returns>
		public static Point GetCenterPos(Rectangle place,int x,int y,float w,float h)
		{
			Point point=new Point(x,y);
			// int.MinValue on an axis means centre within place. Place X 0, Width 800 and w 200
			// give 300.
			if (x==int.MinValue) point.X=(int)(place.X+place.Width/2-w/2);
			if (y==int.MinValue) point.Y=(int)(place.Y+place.Height/2-h/2);
			return point;
		}
		public static int GetCenterPoint(int maxWidth,int width)
		{
			// Both halves are integer-divided separately, so 801 and 201 give 400 - 100 = 300.
			return maxWidth/2-width/2;
		}
		/// <summary>
		/// When true, a held button fires OnClick once. It rearms only after a frame with no
		/// buttons pressed over the control.
		/// </summary>
		public bool OnlyOneClick=true;
		public bool is_hover=false;
		/// <summary>
		/// Font v menu
		/// </summary>
		public string UseFont="default";
		public int MenuLevel=0;
		#endregion
		#region Public Attributes
		public bool VisibleCtrl;
		//controls local size
		private int width;		// x
		private int height;		// y
		private int left;		// x
		private int top;		// y
		//controls own size (beforce teh C# rounds it to ints..it help to fast moving alghoritm)
		protected float fTop;
		protected float fLeft;
		protected float fWidth;
		protected float fHeight;
		/// <summary>
		/// config control jestli zmena velikosti nebo priblizovani
		/// </summary>
		public Size ShowSize;
		public Point ShowLoc;
		public byte Transparent;
		/// <summary>
		/// Sprievodni controls
		/// </summary>
		public ArrayList Controls;
		/// <summary>
		/// Text
		/// </summary>
		public string Text;
		#endregion
		#region Private attributes
		int button;
		int mx;
		int my;
		bool can_click=true;
		#endregion
		#region Constructors
		public VXControl()
		{
			Controls=new ArrayList();
			Transparent=255;
			BaseId=string.Empty;
			VisibleCtrl=true;
		}
		#endregion
		#region Public setter mouse
		public void SetMouse(int mx,int my,int buttons)
		{
			this.mx=mx;
			this.my=my;
			button=buttons;
			// Uses the same inclusive edges as the click test in Render.
			is_hover=mx>=Left && mx<=Right && my>=Top && my<=Bottom;
			if(OnHover!=null && is_hover)
			{
				OnHover(this, null);
			}
		}
		#endregion
		
		/// <summary>
		/// Clicks are detected here from the state stored by the last SetMouse, so a control that
		/// is not rendered never raises OnClick. Back must be set before the first Render.
		/// </summary>
		public virtual void Render()
		{
			World.NewSpritesLayer();
			//vrati zobrazeni polozek
			World.DrawSprite(back.TextureImage,Left,Top,Width,Height,backSize,Transparent);
			if (OnClick!=null)
			{
				if (mx>=Left && mx<=Right)
				{
					if (my>=Top && my<=Bottom)
					{
						// Release rearms. With OnlyOneClick false the next line rearms every
						// frame, so OnClick fires on each rendered frame while the button is held.
						if (this.button==0) this.can_click=true;
						if(this.OnlyOneClick==false) this.can_click=true;
						if (this.button!=0 && this.can_click==true)
						{
							OnClick(this,new EventArgs());
							this.can_click=false;
						}
					}
				}
			}
			// Children render after the parent, so they draw over it.
			foreach(VXControl item in this.Controls)
			{
				item.Render();
			}
		}
	}
}
