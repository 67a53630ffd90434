/*
 * Builds and runs a 2D menu of forms that hold desks, buttons and labels, all drawn through World
 * sprite and font calls. Forms are registered by string ID in the parallel lists ids and forms.
 * SetEditForm picks the form that the Add* methods fill, and SetShowForm picks the one that
 * ShowMenu draws and ControllingMenu feeds mouse input to. AddDesk records lastDesk, and later
 * controls are placed relative to it until ClearDesk or NewForm resets it. Clicks and hovers come
 * back through button_OnClick and button_OnHover, which fade or zoom the control and pass the
 * event on. Click detection runs inside Render using the mouse state stored by ControllingMenu, so
 * a frame calls ControllingMenu before ShowMenu.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;

namespace Britetix.LorleTo
{
	/// <summary>
	/// poleba formularu
	/// </summary>
	public class VXMenu
	{
		#region Public Events
		public event EventHandler OnClickButton;
		public event EventHandler OnClickClose;
		public event EventHandler OnHoverButton;
		#endregion
		#region Public properties && Public attributes
		/// <summary>
		/// Capacity of the menu's own texs array; AddTextures fills the first empty slot.
		/// </summary>
		public const int MaxTexs=64;
		/// <summary>
		/// Textures owned by the menu; VXDesk.Render reads slot 0 as the background tile and slot 1
		/// as the border strip.
		/// </summary>
		internal VXTexture[] texs;
		/// <summary>
		/// Caller's array, kept by reference, that GetTex indexes for form, button and image-button
		/// textures.
		/// </summary>
		internal VXTexture[] global_texs;
		/// <summary>
		/// Nastaveni prehledu
		/// </summary>
		public float MaxZoomX=1.2f,MaxZoomY=1.2f;
		/// <summary>
		/// Alpha set on a clicked button; ControllingMenu then raises it by SpeedTransparent per
		/// call, so 50 with speed 1 is back to 255 after 205 calls.
		/// </summary>
		public byte ClickTransparent=50;
		/// <summary>
		/// Size growth per hover event; the position moves by half of it so the button grows around
		/// its centre. With 0.1, ten hover events add 1 pixel of width.
		/// </summary>
		public float SpeedZoom=0.1f;
		public byte SpeedTransparent=1;
		public Color TextColor=Color.Red;
		public string FontSet=string.Empty;
		/// <summary>
		/// Written by ControllingMenu; the click and hover handlers ignore controls on any other
		/// level.
		/// </summary>
		public int MenuLevelActive=0;
		/// <summary>
		/// When true, AddButton drops the desk and form offsets and positions through
		/// VXControl.GetCenterPos against lastDesk.
		/// </summary>
		public bool PosCenter=false;
		/// <summary>
		/// Copied to each new button and label; in VXControl.Render it makes the mouse button be
		/// released before another click fires.
		/// </summary>
		public bool OnlyOneClick=true;
		#endregion
		#region Private attributes
		/// <summary>
		/// Index of the edit form in forms and ids, which always share indexes.
		/// </summary>
		int selIndexForm=-1;
		int showIndexForm=-1;
		/// <summary>
		/// Pixels per grid cell; AddButton, AddImageButton and non-centred AddLabel multiply
		/// coordinates by these, so x=3 becomes 96.
		/// </summary>
		int GridX=32;
		int GridY=32;
		Sprite sprite;
		ArrayList textures;
		/// <summary>
		/// Forms in registration order; ids holds the ID at the same index.
		/// </summary>
		ArrayList forms;
		ArrayList ids;
		VXForm editForm;
		VXForm showForm;
		#endregion
		#region Constructors
		public VXMenu(Sprite sprite,VXTexture[] textures)
		{
			// The caller's array is kept, not copied; texs starts as 64 empty slots.
			this.global_texs=textures;
			this.texs=new VXTexture[VXMenu.MaxTexs];
			this.sprite=sprite;
			lastDesk=Rectangle.Empty;
			forms=new ArrayList();
			ids=new ArrayList();
		}
		#endregion
		#region Private helpers
		/// <summary>
		/// Direct array index with no range check.
		/// </summary>
		VXTexture GetTex(int index) { return global_texs[index];}
		#endregion
		#region Adding and Edit textures
		/// <summary>
		/// Scans for the first null slot, loads the file there and returns that slot index.
		/// </summary>
		public int AddTextures(int index,string file,VXPackLoader loader)
		{
			int useId=-1;
			for(int c=0;c<texs.Length;c++)
				if (texs[c]==null)
				{
					useId=c;
					break;
				}
			texs[useId]=VXTextureEngine.LoadTexture(file,loader,VXTextureEngine.GetTexMode(file));
			return useId;
		}
		public void AddMenuTextures(string fileBack,string fileBorder)
		{
			AddMenuTextures(fileBack,fileBorder,null);
		}
		/// <summary>
		/// Fills slots 0 and 1, which VXDesk draws, replacing anything AddTextures put there.
		/// </summary>
		public void AddMenuTextures(string fileBack,string fileBorder,VXPackLoader loader)
		{
			if (texs==null) texs=new VXTexture[5];
			texs[0]=VXTextureEngine.LoadTexture(fileBack,loader,VXTextureEngine.GetTexMode(fileBack));
			texs[1]=VXTextureEngine.LoadTexture(fileBorder,loader,VXTextureEngine.GetTexMode(fileBorder));
		}
		#endregion
		#region Public properties
		public Rectangle GetLastDesk { get { return this.lastDesk; } }
		#endregion
		#region Private helpers
		Image RotateImage(Image imgOriginal,float stupne)
		{
			Bitmap bmpOut=new Bitmap(imgOriginal);
			Graphics g=Graphics.FromImage(bmpOut);
			System.Drawing.Drawing2D.Matrix m=new System.Drawing.Drawing2D.Matrix();
			m.Rotate(90f);
			g.Transform=m;
			g.DrawImage(imgOriginal,0,0,imgOriginal.Width,imgOriginal.Height);
			return bmpOut;
		}
		#endregion
		#region Forms
		/// <summary>
		/// Form with zero size and no background; the VXForm constructor then sets VisibleCtrl
		/// false, so ShowMenu draws its controls one by one. A duplicate ID keeps the first form,
		/// but lastDesk is still cleared.
		/// </summary>
		public void NewForm(string ID,int menuLevel)
		{
			VXForm form=new VXForm(0,0,null);
			form.BaseId=ID;
			form.MenuLevel=menuLevel;
			lastDesk=Rectangle.Empty;
			if (ids.Contains(ID)) return;
			forms.Add(form);
			ids.Add(ID);
		}
		/// <summary>
		/// Nova sablona pro formular
		/// </summary>
		/// <param name="width">Sirka</param>
		/// <param name="height">Vyska</param>
		/// <param name="texBack">Id z textur</param>
		public void NewForm(string ID,int width,int height,int texBack,int texClose,int menuLevel)
		{
			// Nonzero width and height make VXForm centre itself on screen. The close handler is
			// attached before the duplicate check, so a rejected form is still wired but never
			// stored.
			VXForm form=new VXForm(width,height,GetTex(texBack));
			lastDesk=Rectangle.Empty;
			form.MenuLevel=menuLevel;
			form.BaseId=ID;
			form.InitForm(GetTex(texClose));
			form.OnClose+=new EventHandler(form_OnClose);
			if (ids.Contains(ID)) return;
			forms.Add(form);
			ids.Add(ID);
		}
		public void SetGrid(int x,int y)
		{
			GridX=x;
			GridY=y;
		}
		/// <summary>
		/// Add* methods do nothing until this finds a form.
		/// </summary>
		public bool SetEditForm(string ID)
		{
			if (!ids.Contains(ID)) return false;
			selIndexForm=ids.IndexOf(ID);
			editForm=(VXForm)forms[selIndexForm];
			return (editForm!=null);
		}
		public string GetActiveForm()
		{
			if (editForm==null) return string.Empty;
			return editForm.BaseId;
		}
		/// <summary>
		/// Also makes the named form the edit form, then removes all its controls.
		/// </summary>
		public bool ClearEditForm(string ID)
		{
			if (!ids.Contains(ID)) return false;
			int id=ids.IndexOf(ID);
			editForm=(VXForm)forms[id];
			editForm.Controls.Clear();
			return true;
		}
		/// <summary>
		/// Only controls added afterwards copy the new level; existing ones keep theirs.
		/// </summary>
		public void SetMenuLevel(int menuLevel)
		{
			if (editForm==null) return;
			this.editForm.MenuLevel=menuLevel;
		}
		public VXForm EditForm
		{
			get { return editForm;}
		}
		/// <summary>
		/// Chooses the form that ShowMenu draws and that ControllingMenu and the click handler use.
		/// </summary>
		public bool SetShowForm(string ID)
		{
			if (!ids.Contains(ID)) return false;
			showIndexForm=ids.IndexOf(ID);
			showForm=(VXForm)forms[showIndexForm];
			return (showForm!=null);
		}
		#endregion
		#region Public generator for controls
		/// <summary>
		/// Pixel rectangle of the latest desk, used as the origin for following controls; Empty
		/// means the form's top-left is used.
		/// </summary>
		Rectangle lastDesk;
		public void ClearDesk() { lastDesk=Rectangle.Empty;}
		/// <summary>
		/// Deska (podklad) pro dalsi ovladaci prvky, ty se pak umistuji relativne k ni
		/// </summary>
		/// <param name="texSize">Velikost dlazdice</param>
		/// <param name="x">Pozice x nebo int.MinValue na stred</param>
		/// <param name="y">Pozice y nebo int.MinValue na stred</param>
		/// <param name="width">Sirka v dlazdicich</param>
		/// <param name="height">Vyska v dlazdicich</param>
		public void AddDesk(string ID,int texSize,int x,int y,int width,int height,bool texFull)
		{
			// Desk x and y are screen pixels, not grid cells, and int.MinValue centres the desk on
			// screen. Width 10 with texSize 32 gives 320 pixels, which on an 800-wide screen puts
			// Left at 240.
			if (editForm==null) return;
			VXDesk desk=new VXDesk(this,ID,texSize,x,y,width,height,texFull);
			desk.MenuLevel=editForm.MenuLevel;
			editForm.Controls.Add(desk);
			lastDesk=new Rectangle(desk.Left,desk.Top,desk.Width,desk.Height);
		}
		public void AddButton(string ID,string text,string font,int imageBack,
			int x,int y,int width,int height)
		{
			// Same as the full overload with the text centred.
			AddButton(ID,text,font,imageBack,x,y,width,height,true);
		}
		/// <summary>
		/// Button
		/// </summary>
		/// <param name="text">Text</param>
		/// <param name="font">Pismo "Arial:12K" nebo index v poli fontu</param>
		/// <param name="imageBack">Id pozadi</param>
		/// <param name="x">Pozice x</param>
		/// <param name="y">Pozice y</param>
		/// <param name="width">Sitka</param>
		/// <param name="height">Vyska</param>
		public void AddButton(string ID,string text,string font,int imageBack,
			int x,int y,int width,int height,bool centerText)
		{
			// x and y are grid cells and width and height are pixels. With GridX 32, x=2 and a
			// desk at X 240, Left is 240+64=304. Without a desk, the form's top-left is the
			// origin.
			if (editForm==null) return;
			int xc=editForm.Left;
			int yc=editForm.Top;
			x*=GridX;
			y*=GridY;
			if(PosCenter)
			{
				xc=0;
				yc=0;
				Point pos=VXControl.GetCenterPos(lastDesk,x,y,width,height);
				x=pos.X;
				y=pos.Y;
			}
			else if(lastDesk!=Rectangle.Empty)
			{
				xc=lastDesk.X;
				yc=lastDesk.Y;
			}

			VXButton button=new VXButton(editForm,ID,text,font,xc+x,yc+y,width,height,
				GetTex(imageBack),TextColor,centerText);
			// OnHover is raised from VXControl.SetMouse and OnClick from VXControl.Render; both
			// are routed to this menu's handlers.
			button.menu=this;
			button.OnlyOneClick=OnlyOneClick;
			button.MenuLevel=editForm.MenuLevel;
			button.OnClick+=new EventHandler(button_OnClick);
			button.OnHover+=new EventHandler(button_OnHover);
			editForm.Controls.Add(button);
		}
		/// <summary>
		/// Image-Button
		/// </summary>
		/// <param name="image">Id pozadi</param>
		/// <param name="x">Pozice x</param>
		/// <param name="y">Pozice y</param>
		/// <param name="width">Sitka</param>
		/// <param name="height">Vyska</param>
		public void AddImageButton(string ID,VXTexture image,int x,int y,int width,int height)
		{
			// Placed like AddButton without the PosCenter branch.
			if (editForm==null) return;
			int xc=editForm.Left;
			int yc=editForm.Top;
			if(lastDesk!=Rectangle.Empty)
			{
				xc=lastDesk.X;
				yc=lastDesk.Y;
			}
			x*=GridX;
			y*=GridY;
			VXButton button=new VXButton(editForm,ID,image,xc+x,yc+y,width,height);
			button.menu=this;
			button.OnlyOneClick=OnlyOneClick;
			button.OnClick+=new EventHandler(button_OnClick);
			button.OnHover+=new EventHandler(button_OnHover);
			editForm.Controls.Add(button);
		}
		/// <summary>
		/// Image-Button
		/// </summary>
		/// <param name="imageTex">Id pozadi</param>
		/// <param name="x">Pozice x</param>
		/// <param name="y">Pozice y</param>
		/// <param name="width">Sitka</param>
		/// <param name="height">Vyska</param>
		public void AddImageButton(string ID,int imageTex,int x,int y,int width,int height)
		{
			// Resolves the texture index through GetTex.
			AddImageButton(ID,GetTex(imageTex),x,y,width,height);
		}
		/// <summary>
		/// Label s textem
		/// </summary>
		/// <param name="text">Text</param>
		/// <param name="font">Pismo "Arial:12K" nebo index v poli fontu</param>
		/// <param name="x">Pozice x</param>
		/// <param name="y">Pozice y</param>
		public void AddLabel(string ID,string text,string font,int x,int y,bool center)
		{
			// When centring, the grid scaling is skipped so int.MinValue survives as the marker.
			// Example: a desk at 240,100 sized 320x160, text measuring 80x16, x=int.MinValue and
			// y=1 gives y=101 and x=240+160-40=360.
			if (editForm==null) return;
			if(!center)
			{
				x*=GridX;
				y*=GridY;
			}
			if(lastDesk!=Rectangle.Empty)
			{
				if (x!=int.MinValue) x+=lastDesk.X;
				if (y!=int.MinValue) y+=lastDesk.Y;
			}
			if(center)
			{
				SizeF sizeFont=World.GetTextFontSize(text,font);
				Point pos=VXControl.GetCenterPos(lastDesk,x,y,sizeFont.Width,sizeFont.Height);
				x=pos.X;
				y=pos.Y;
			}
			VXLabel label=new VXLabel(editForm,ID,font,text,x,y,TextColor);
			label.menu=this;
			label.OnlyOneClick=OnlyOneClick;
			editForm.Controls.Add(label);
		}
		public void AddLabel(string ID,string text,string font,int x,int y)
		{
			// Centring is chosen when either coordinate is int.MinValue, and the other coordinate
			// is then taken in pixels, not grid cells.
			AddLabel(ID,text,font,x,y,x==int.MinValue || y==int.MinValue);
		}
		/// <summary>
		/// Searches only the edit form's top-level controls, returns the first match and skips
		/// controls with an empty ID.
		/// </summary>
		VXControl FindControl(string ID)
		{
			if (editForm==null) return null;
			foreach(VXControl item in editForm.Controls)
				if (item.BaseId!=string.Empty && item.BaseId==ID)
				{
					return item;
				}
			return null;
		}
		/// <summary>
		/// Does nothing when there is no edit form or no match.
		/// </summary>
		public void TextLabel(string ID,string text)
		{
			VXControl ctrl=FindControl(ID);
			if (ctrl==null) return;
			ctrl.Text=text;
		}
		public string ShowOnlyMenu(int menuLevel)
		{
			return string.Empty;
		}
		#endregion
		#region Show Menu
		/// <summary>
		/// A form with a background is drawn whole by its own Render, only when its level matches.
		/// A form without one draws each child whose level matches. Render also fires OnClick.
		/// </summary>
		public void ShowMenu(int viewMenuLevel)
		{
			Color color=Color.FromArgb(255,255,255,255);	
			if (showForm==null) return;
			if (showForm.VisibleCtrl==true)
			{
				if (showForm.MenuLevel==viewMenuLevel)
					showForm.Render();
			}
			else
			{
				foreach(VXControl item in showForm.Controls)
				{
					if(item.MenuLevel!=viewMenuLevel) continue;
					item.Render();
				}
			}
		}
		public void ShowMenu(string id)
		{
		}
		#endregion
		#region Controlling
		/// <summary>
		/// SetMouse updates is_hover and raises OnHover, which drives the hover zoom. For a form
		/// without a background, controls on the active level also fade back toward opaque, and any
		/// control not hovered snaps back to ShowSize and ShowLoc, undoing the zoom.
		/// </summary>
		public void ControllingMenu(int mx,int my,int mb,int activeMenuLevel)
		{
			this.MenuLevelActive=activeMenuLevel;
			if (showForm==null) return;
			showForm.SetMouse(mx,my,mb);
			foreach(VXControl item in showForm.Controls)
			{
				if(item.MenuLevel!=activeMenuLevel) continue;
				item.SetMouse(mx,my,mb);
			}
			if(showForm.VisibleCtrl==false)
			{
				foreach(VXControl item in showForm.Controls)
				{
					item.SetMouse(mx,my,mb);
					if(item.MenuLevel!=activeMenuLevel) continue;

					if (item.Transparent<255)
						item.Transparent+=SpeedTransparent;
					else item.Transparent=255;
					if (!item.is_hover)
					{
						item.Width=item.ShowSize.Width;
						item.Height=item.ShowSize.Height;
						item.Left=item.ShowLoc.X;
						item.Top=item.ShowLoc.Y;
					}
				}
			}
		}
		#endregion
		#region Events motion and click
		/// <summary>
		/// Forwards with showForm as the sender.
		/// </summary>
		void form_OnClose(object sender, EventArgs e)
		{
			if (this.OnClickClose==null) return;
			OnClickClose(showForm,e);
		}
		/// <summary>
		/// The event sender is "formId:controlId", built from the shown form, for example
		/// "main:start".
		/// </summary>
		void button_OnClick(object sender, EventArgs e)
		{
			VXControl item=(VXControl)sender;
			if(item.MenuLevel!=MenuLevelActive) return;
			item.Transparent=ClickTransparent;
			if (this.OnClickButton==null) return;
			string baseID=string.Format("{0}:{1}",showForm.BaseId,item.BaseId);
			OnClickButton(baseID,e);
		}
		/// <summary>
		/// Grows the control on each event while both sides are below MaxZoom times ShowSize; a
		/// 100x40 button at 1.2 stops near 120x48. The hover event passes only the control's own
		/// ID.
		/// </summary>
		void button_OnHover(object sender, EventArgs e) 
		{
			VXControl item=(VXControl)sender;
			if(item.MenuLevel!=MenuLevelActive) return;
			if (item.Width<item.ShowSize.Width * MaxZoomX && 
				item.Height<item.ShowSize.Height * MaxZoomY)
			{
				item.ChangeSize(SpeedZoom,SpeedZoom);
				item.ChangeLoc(-SpeedZoom/2f,-SpeedZoom/2f);
			}
			if (this.OnHoverButton!=null) OnHoverButton(item.BaseId,e);
		}
		#endregion
	}
}
