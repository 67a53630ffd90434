using System;
using System.Collections;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using System.Drawing;
using ZalviTo;


namespace Britetix.LorleTo
{
	/// <summary>
	/// public class World : contain all objects on the screen
	/// </summary>
	public class World
	{

		/* Common variables: */
		public static float ViewAngle=64f;						//pole
		/// <summary>
		/// AngleZX turns the view around Y and AngleZY around X, in radians as passed to the
		/// rotation matrices.
		/// </summary>
		public static float AngleZX=0;						
		public static float AngleZY=0;
		/// <summary>
		/// Near and far clip distances for the projection built in WorldProjection.
		/// </summary>
		public static float ZNearPlane=0.10f;					//min dohlednost
		public static float ZFarPlane=150.0f;					//max dohlednost
		public static byte MapTextureLevel=3;					//Definice mapy,narocnost
		public static VXRenderQuality RenderQuality = VXRenderQuality.Medium;	//Kvalita 
		public static float Unit = 2;						//1.5 junit x 1 m

		/// <summary>
		/// Must be assigned before InitWorld, which builds DefaultSprite from it and sets render
		/// states on it.
		/// </summary>
		public static Microsoft.DirectX.Direct3D.Device dev_render = null;					//render
		public static Microsoft.DirectX.DirectInput.Device dev_volant = null;					//ovladani
		public static Microsoft.DirectX.DirectInput.Device dev_key = null;
		public static Microsoft.DirectX.DirectInput.Device dev_mouse = null;						

		public static int ScreenW=800;							//720 720p, x360 576p a 360p
		public static int ScreenH=600;							//576
		public static int ScreenX=0;							//x pozice
		public static int ScreenY=0;							//y pozice
		/// <summary>
		/// ScreenWX and ScreenHY are the right and bottom edges: x 100 and w 800 give 900.
		/// IsOnScreen tests against these.
		/// </summary>
		public static int ScreenWX=0;							//max pravy rozmer
		public static int ScreenHY=0;							//max dolni

		public static Vector3 cam = new Vector3(0,0,0);				//cam
		public static Vector3 camBill = new Vector3(0,0,0);			//pozice ve 3d kterou staci predat bills
		public static bool SpriteOn=false;				//sprity na obrazovce?
		public static float ScreenRatio=1f;				//pomer back bufferu vuci oknu (souradnice mysi)
		private static Random myRnd=null;				//generator

		/// <summary>
		/// Universal random generator
		/// </summary>
		public static Random MyRnd 
		{
			get
			{
				// Created on first use, seeded from the tick count.
				if (myRnd==null) myRnd=new Random(Environment.TickCount);
				return(myRnd);
			}
		}
		
		public static Sprite DefaultSprite;
		public static ArrayList Universe;
		public static Color BackColor=Color.Black;
		public static Color TransparentColor=Color.Black;

		/// <summary>
		/// One-entry cache, so repeated draws with the same font name skip the list lookup.
		/// </summary>
		private static Microsoft.DirectX.Direct3D.Font __lastFont=null;
		private static string __lastFontName="no_font_name";

		public static int segSize=10;
		public static int segNX=0;
		public static int segNY=0;

		public static int MapSizeX=1;
		public static int MapSizeZ=1;
		public static bool EnableInfinityMap=false;

		public static string DirData = @"\data\";

		public static bool __debug=false;

		/// <summary>
		/// Class integrity test
		/// </summary>
		public static void __Debug(bool cancel_debug)
		{
			if (__debug) 
			{
				int u = 234; u++;
				if (cancel_debug) __debug=false;
			}
		}

		public static void __Empty()
		{
		}

		public static Material MaterialDefault;
		public static VXTexture[] Textures;

		internal static bool enableFog=false;
		internal static bool enableLighting=false;
		
		/// <summary>
		/// Initialize world : reference of the device
		/// </summary>
		/// <param name="x">window x pos</param>
		/// <param name="y">window y pos</param>
		/// <param name="w">window width</param>
		/// <param name="h">window height</param>
		public static void InitWorld(int x,int y,int w,int h) 
		{
			ScreenW=w;
			ScreenH=h;
			ScreenX=x;
			ScreenY=y;
			ScreenWX=w+x;
			ScreenHY=h+y;

			// DefaultSprite is built from dev_render, so the device must exist first. The font
			// lists are recreated, which drops fonts added before this call.
			DefaultSprite=new Sprite(dev_render);
			Universe=new ArrayList();

			fonts=new NameList();
			fontsWin=new NameList();
			__lastFontName="no_font_name";

			MaterialDefault = new Material();
			MaterialDefault.Diffuse=Color.FromArgb(255,255,255);
			MaterialDefault.Specular=Color.FromArgb(255,255,255);
			MaterialDefault.Ambient=Color.FromArgb(255,255,255);
			MaterialDefault.Emissive=Color.FromArgb(255,255,255);
			
			// Reading MyRnd creates the shared generator now.
			Random rnd=MyRnd;

			// Defaults are no culling, so both faces draw, with depth, alpha test and blending on.
			SetRenderCull(Cull.None);
			SetRender(true,true,true);
			SetRenderBlendingDefault();
		}
		/// <summary>
		/// Extremely important - correctly END of 3D
		/// </summary>
		public static void CloseWorld()
		{
			// Only Universe is cleared; fonts, sprite and textures are left as they are.
			Universe=null; //must be deleted, Universe is used in other objects
		}
		
		private static System.Drawing.Graphics tempg=null;
		private static System.Drawing.Graphics GetG()
		{
			// A 1x1 bitmap provides a Graphics for measuring text. It is created once and reused.
			if (tempg==null)
			{
				Bitmap b=new Bitmap(1,1);
				tempg=Graphics.FromImage(b);
			}
			return(tempg);
		}

		private static NameList fonts;
		private static NameList fontsWin;

		#region // Vytvareni a prochazeni fontu, bohuzel pres dve kolekce = pomale
		/// <summary>
		/// Add custom defined font
		/// </summary>
		public static void AddFont(string myName, string fontName, float size, bool bold)
		{
			// A name already present keeps its first definition. A later call with another size or
			// style is ignored.
			if (fonts.ContainsId(myName)) return;
			if (fontName==string.Empty)
				fontName="Arial";
			System.Drawing.Font zf=new System.Drawing.Font(fontName,size);
			if (bold) 
			{
				// The regular font is disposed before the bold one replaces it.
				zf.Dispose();
				zf=new System.Drawing.Font(fontName,size,FontStyle.Bold);
			}
			Microsoft.DirectX.Direct3D.Font fzf=new Microsoft.DirectX.Direct3D.Font(World.dev_render,zf);
			// Each font goes into both lists under one name. The Direct3D font draws and the GDI
			// font measures, so DrawFont and GetTextFontSize agree.
			fonts.Add(myName,fzf);
			fontsWin.Add(myName,zf);
		}
		/// <summary>
		/// Create new font for rendering
		/// </summary>
		public static void AddFontSpecial(string myName, string fontName, float size, bool bold, string defName, float defSize, bool defBold)
		{
			if (fonts.ContainsId(myName)) 
				return;
			if (fontName==string.Empty)
				fontName="Arial";
			System.Drawing.Text.InstalledFontCollection z=new  System.Drawing.Text.InstalledFontCollection();
			bool has=false;
			// Matches the family name exactly. When the family is missing, the default name, size
			// and bold all replace the requested ones.
			foreach(FontFamily a in z.Families)
				if (a.Name==fontName)
				{
					has=true;
					break;
				}
			z.Dispose();
			if (!has)
			{
				fontName=defName;
				size=defSize;
				bold=defBold;
			}
			AddFont(myName,fontName,size,bold);
		}
		/// <summary>
		/// Create new font for rendering
		/// </summary>
		public static void AddFont(string myName, FontFamily fontFamily, float size, bool bold)
		{
			if (fonts.ContainsId(myName)) return;
			System.Drawing.Font zf=new System.Drawing.Font(fontFamily,size);
			if (bold) 
			{
				zf.Dispose();
				zf=new System.Drawing.Font(fontFamily,size,FontStyle.Bold);
			}
			Microsoft.DirectX.Direct3D.Font fzf=new Microsoft.DirectX.Direct3D.Font(World.dev_render,zf);
			fonts.Add(myName,fzf);
			fontsWin.Add(myName,zf);
		}
		public static Microsoft.DirectX.Direct3D.Font GetFont(string myName)
		{
			// A hit needs the same name and a non-null cached font, so a lookup that gave null is
			// repeated next time. InitWorld resets the name to the sentinel.
			if (myName==__lastFontName && __lastFont!=null)
				return __lastFont;
			__lastFont=(Microsoft.DirectX.Direct3D.Font)fonts[myName];
			__lastFontName=myName;
			return __lastFont;
		}
		public static System.Drawing.SizeF GetTextFontSize(string text, string myFontName)
		{
			System.Drawing.Graphics g;
			System.Drawing.Font f=(System.Drawing.Font)fontsWin[myFontName];
			g=GetG();
			// The font must have been added through AddFont. The result drives button text
			// centring.
			return g.MeasureString(text,f);
		}
		/// <summary>
		/// Draw text on the screen
		/// </summary>
		/// <param name="text">Text</param>
		/// <param name="myFontName">Font name</param>
		/// <param name="x">x pos</param>
		/// <param name="y">y pos</param>
		/// <param name="color">color</param>
		public static void DrawFont(string text, string myFontName, int x, int y, Color color)
		{
			Microsoft.DirectX.Direct3D.Font zf=GetFont(myFontName);
			// With no font of that name nothing is drawn.
			if (zf==null) return;
			zf.DrawText(null,text,x,y,color); //Nebude pridano do spritu, nutno pouzit specialni textovy render
		}
		public static void DrawFont(string text, string myFontName, float fontSize,int x, int y, Color color)
		{
			Microsoft.DirectX.Direct3D.Font zf=GetFont(myFontName);
			zf.DrawText(null,text,x,y,color);
		}
		public static void DrawFontSprite(string text, string myFontName, int x, int y, Color color)
		{
			Microsoft.DirectX.Direct3D.Font zf=GetFont(myFontName);
			// Draws through DefaultSprite, so the text joins the current sprite batch and needs it
			// begun.
			zf.DrawText(DefaultSprite,text,x,y,color);
		}
		#endregion

		private static int lastTime=0;
		private static int numberOfFrames=0;
		public static int FPSNow=0;
		private static uint fpsCount=0; 
		private static uint fpsFrames=0;
		public static float FPS=0;

		/// <summary>
		/// Reset average FPS count
		/// </summary>
		public static void ResetFpsAverage()
		{
			fpsFrames=0;
			fpsCount=0;
		}
		/// <summary>
		/// Count number of frames rendered
		/// </summary>
		public static void CountFPS()
		{
			// The first call only records the start time.
			if (lastTime==0)
				lastTime=Environment.TickCount;
			else
			{
				// The rate is recomputed once more than 100 ms have passed; 12 frames in 120 ms
				// give 100.
				if (Environment.TickCount-lastTime>100)
				{
					FPSNow=(numberOfFrames*1000)/(Environment.TickCount-lastTime);
					fpsFrames+=(uint)FPSNow;
					fpsCount++;
					// After more than 20 samples, FPS is the average of all samples since
					// ResetFpsAverage. Before that it is the latest sample.
					if (fpsCount>20)
						FPS=(float)fpsFrames/(float)fpsCount;
					else
						FPS=FPSNow;

					lastTime=Environment.TickCount;
					numberOfFrames=0;
				}
				// The counter is bumped after the reset, so the frame closing one window counts
				// toward the next.
				numberOfFrames++;
			}
		}

		public static VXTimer dxTimer;
		private static VXTimer dx_timer=null;
		public static int FPSNow2=0;

		/// <summary>
		/// Exactly count FPS using internal timer
		/// </summary>
		public static void CountFPSExactly()
		{
			if (dx_timer==null)
			{
				dx_timer=new VXTimer();
				dx_timer.Start();
			}

			// The interval read ends at the previous call's refresh; 0.02 s gives 50.
			float f=dx_timer.ElapsedTime;
			FPSNow2=(int)(1/f);

			dx_timer.RefreshTimer();
		}

		private static float __fieldView=0;
		private static float __ratio=0;

		/// <summary>
		/// Reset the view angle, including width pole and A/R
		/// </summary>
		public static void ResetViewAngle()
		{
			__fieldView=0;
		}
		/// <summary>
		/// Recount field of view including W/R after resizing the window
		/// </summary>
		public static void RecountViews() 
		{
			// Computed once until ResetViewAngle, so changing ViewAngle or the screen size has no
			// effect before that. 64 degrees give about 1.117 rad, and 800x600 gives a ratio of
			// 1.333.
			if (__fieldView==0) 
			{
				__fieldView = World.ViewAngle * 3.1415927f / 180;
				__ratio=(float)World.ScreenW/(float)World.ScreenH;
			}
		}

		private static Matrix myView;

		/// <summary>
		/// Generate camera matrixes
		/// </summary>
		public static void WorldProjection()
		{
			RecountViews();
			// Translation by the negated camera comes first, then yaw, then pitch. This makes the
			// view rotate around the camera and not around the origin.
			myView=Matrix.Translation(-World.cam.X,-World.cam.Y,-World.cam.Z);
			myView*=Matrix.RotationY(World.AngleZX);
			myView*=Matrix.RotationX(World.AngleZY);
			World.dev_render.Transform.View=myView;
			World.dev_render.Transform.Projection=Matrix.PerspectiveFovLH(World.__fieldView,World.__ratio,World.ZNearPlane,World.ZFarPlane);
		}
		/// <summary>
		/// Begin any scene
		/// </summary>
		public static void StartScene()
		{
			World.dev_render.BeginScene();
			// Colour and depth are cleared each frame, depth to 1.0, the far end of the range.
			World.dev_render.Clear(ClearFlags.Target | ClearFlags.ZBuffer,World.BackColor , 1.0f, 0);

			World.dev_render.RenderState.ShadeMode=ShadeMode.Gouraud;
			World.dev_render.Material=World.MaterialDefault;

			World.dev_render.RenderState.FogEnable=enableFog;
			World.dev_render.RenderState.Lighting=enableLighting;	//z prazdného

			// Sampler filters are set again from RenderQuality here, replacing any SetRenderStates
			// values made before the scene began.
			ApplyRenderDetail();
		}
		/// <summary>
		/// Set rendermodes
		/// </summary>
		public static void SetRenderStates(Microsoft.DirectX.Direct3D.TextureFilter min, Microsoft.DirectX.Direct3D.TextureFilter mag, Microsoft.DirectX.Direct3D.TextureFilter mip, Microsoft.DirectX.Direct3D.ShadeMode shade)
		{
			World.dev_render.RenderState.ShadeMode=shade;
			World.dev_render.SamplerState[0].MinFilter=min;
			World.dev_render.SamplerState[0].MagFilter=mag;
			World.dev_render.SamplerState[0].MipFilter=mip;
		}
		/// <summary>
		/// Set rendermodes
		/// </summary>
		public static void SetRender(bool zBuffer,bool alphaTest, bool alphaBlend)
		{
			World.dev_render.RenderState.AlphaTestEnable=alphaTest;
			World.dev_render.RenderState.ZBufferEnable=zBuffer;
			// One flag drives both depth testing and depth writing.
			World.dev_render.RenderState.ZBufferWriteEnable=zBuffer;
			World.dev_render.RenderState.AlphaBlendEnable=alphaBlend;
		}
		/// <summary>
		/// Set Z buffer
		/// </summary>
		public static void SetRender(bool zBuffer)
		{
			World.dev_render.RenderState.ZBufferEnable=zBuffer;
			World.dev_render.RenderState.ZBufferWriteEnable=zBuffer;
		}
		/// <summary>
		/// Set basic blending (default render settings)
		/// </summary>
		public static void SetRenderBlendingDefault()
		{
			// Standard alpha blending: result = source × alpha + destination × (1 − alpha).
			World.dev_render.RenderState.DestinationBlend = Blend.InvSourceAlpha;
			World.dev_render.RenderState.SourceBlend = Blend.SourceAlpha;
		}
		/// <summary>
		/// Set culling mode (affects speed)
		/// </summary>
		public static void SetRenderCull(Cull cull)
		{
			dev_render.RenderState.CullMode=cull;
		}
		/// <summary>
		/// End scene
		/// </summary>
		public static void EndScene()
		{
			// The sprite batch is ended before EndScene and Present so queued sprites reach the
			// frame.
			World.DefaultSprite.End();
			World.SpriteOn=false;
			World.dev_render.EndScene();									//nutno volat v Run
			World.dev_render.Present();									//	"
		}
		private static void ApplyRenderDetail()
		{
			// High filters linearly without mipmaps, Medium uses point sampling, and Low adds
			// point mip filtering. The alias members map to these three.
			switch (RenderQuality) 
			{
				case VXRenderQuality.High:
					World.dev_render.SamplerState[0].MinFilter = TextureFilter.Linear;
					World.dev_render.SamplerState[0].MagFilter = TextureFilter.Linear;
					World.dev_render.SamplerState[0].MipFilter = TextureFilter.None;
					break;
				case VXRenderQuality.Medium:
					World.dev_render.SamplerState[0].MinFilter = TextureFilter.Point;
					World.dev_render.SamplerState[0].MagFilter = TextureFilter.Point;
					World.dev_render.SamplerState[0].MipFilter = TextureFilter.None;
					break;
				case VXRenderQuality.Low:
					World.dev_render.SamplerState[0].MinFilter = TextureFilter.Point;
					World.dev_render.SamplerState[0].MagFilter = TextureFilter.Point;
					World.dev_render.SamplerState[0].MipFilter = TextureFilter.Point;
					break;								
			}
		}
		/// <summary>
		/// Start sprites, only if it is not auto started
		/// </summary>
		public static void StartSprites()
		{
			// Guards against beginning a sprite that is already begun.
			if (World.SpriteOn) return;
			World.DefaultSprite.Begin(SpriteFlags.AlphaBlend);
			World.SpriteOn=true;
		}
		/// <summary>
		/// Draw specific sprite
		/// </summary>
		public static void DrawSprite(Microsoft.DirectX.Direct3D.Texture tex, float x,float y,int w,int h,System.Drawing.Size origSize)
		{
			DrawSprite(tex,x,y,w,h,origSize,255);
		}
		public static void DrawSprite(Microsoft.DirectX.Direct3D.Texture tex, float x,float y,int w,int h,System.Drawing.Size origSize, int transparent)
		{
			System.Drawing.Color col=System.Drawing.Color.FromArgb(transparent,255,255,255);
			
			// The position is multiplied by texture size over drawn size. A 256-wide texture drawn
			// at w 128 turns x 100 into 200. With w equal to the texture width the position is
			// unchanged.
			float cX=(float)origSize.Width/(float)w;
			float cY=(float)origSize.Height/(float)h;

			int x_r=(int)Math.Round(x*cX);
			int y_r=(int)Math.Round(y*cY);

			World.DefaultSprite.Draw2D(tex,System.Drawing.Rectangle.Empty, new System.Drawing.Rectangle(0,0,w,h),
			System.Drawing.Point.Empty,0,new System.Drawing.Point(x_r,y_r),col);
		}

		public static void DrawSpritePartVX(VXTexture tex, float x,float y,int w,int h,int fromX,int fromY, System.Drawing.Size outXY, int transparent)
		{
			System.Drawing.Color col=System.Drawing.Color.FromArgb(transparent,255,255,255);
			
			// Same scaling against outXY. VXDesk passes the tile size for both, so the ratio is 1.
			float cX=(float)outXY.Width/(float)w;
			float cY=(float)outXY.Height/(float)h;

			int x_r=(int)Math.Round(x*cX);
			int y_r=(int)Math.Round(y*cY);

			World.DefaultSprite.Draw2D(tex.TextureImage,new System.Drawing.Rectangle(fromX,fromY,w,h), new System.Drawing.Rectangle(0,0,w,h),
				System.Drawing.Point.Empty,0f,new System.Drawing.Point(x_r,y_r),col);
		}
		/// <summary>
		/// Draw specific rotation sprite (sprites can be also rotated)
		/// </summary>
		public static void DrawSpriteRot(Microsoft.DirectX.Direct3D.Texture tex, float x, float y, int w, int h,
			float sizeX, float sizeY, float rot, byte transparent)
		{
			System.Drawing.Color col=System.Drawing.Color.FromArgb(transparent,255,255,255);
			// Scale, then rotate, then translate. The transform is reset to identity afterwards so
			// later sprites are not affected.
			Matrix a=Matrix.Scaling(sizeX,sizeY,0)*Matrix.RotationZ(rot)*Matrix.Translation(x,y,0);
			World.DefaultSprite.Transform=a;
			World.DefaultSprite.Draw(tex,System.Drawing.Rectangle.Empty,new Vector3(x+(w/2),y+(h/2),0),new Vector3(x,y,0),col);
			World.DefaultSprite.Transform=Matrix.Identity;
		}
		/// <summary>
		/// Draw VX 2D core
		/// </summary>
		public static void DrawSpriteVX(VXTexture tex, float x,float y,int w,int h,int transparent)
		{
			DrawSprite(tex.TextureImage,x,y,w,h,tex.TextureSize,transparent);
		}
		/// <summary>
		/// End sprites, if needs to begin after < world_end
		/// </summary>
		public static void EndSprites()
		{
			World.DefaultSprite.End();
			World.SpriteOn=false;
		}
		/// <summary>
		/// Create new layer for rendering - complicated, must call again StartSprites()
		/// </summary>
		public static void NewSpritesLayer()
		{
			// End flushes everything queued so far and a new batch begins, so what follows draws
			// on top. SpriteOn is left unchanged.
			World.DefaultSprite.End();
			World.DefaultSprite.Begin(SpriteFlags.AlphaBlend);
		}
		/// <summary>
		/// Store camera position for billboards...
		/// </summary>
		public static void SetBillboardCamera()
		{
			World.camBill=World.cam;
		}
		/// <summary>
		/// Other
		/// </summary>
		public static Vector3 PickRayFromScreen(Microsoft.DirectX.Vector2 screenCoordinate,Viewport wholeViewport,out Vector3 rayDirection)
		{
			// Unprojecting at depth 0 and 1 gives points on the near and far planes, and the ray
			// runs from the first toward the second. The identity world matrix yields world
			// coordinates.
			Vector3 rayOrigin=Vector3.Unproject(new Vector3(screenCoordinate.X,screenCoordinate.Y,0f),wholeViewport,World.dev_render.Transform.Projection,World.dev_render.Transform.View,Matrix.Identity);
			Vector3 unprojectedPoint = Vector3.Unproject(new Vector3(screenCoordinate.X, screenCoordinate.Y, 1f), wholeViewport, World.dev_render.Transform.Projection, World.dev_render.Transform.View, Matrix.Identity);
			rayDirection=Vector3.Normalize(unprojectedPoint-rayOrigin);
			return rayOrigin;
		}
		/// <summary>
		/// Return screen point of specific object
		/// </summary>
		public static Point WhereIsObject(Vector3 position)
		{
			Vector3 resultVect=Vector3.Project(position,World.dev_render.Viewport,World.dev_render.Transform.Projection,World.dev_render.Transform.View,World.dev_render.Transform.World);
			Point p=new Point((int)resultVect.X,(int)resultVect.Y);
			// Depth past 1 lies outside the view depth range; both coordinates are negated to mark
			// such points.
			if (resultVect.Z>1)
			{
				p.X=-p.X;
				p.Y=-p.Y;
			}
			return p;
		}
		/// <summary>
		/// Detect if object is on the screen space only
		/// </summary>
		public static bool IsOnScreen(Vector3 bod)
		{
			Point wp=WhereIsObject(bod);
			// Bounds are inclusive and use ScreenWX and ScreenHY, the window right and bottom
			// edges.
			if (wp.X<0 || wp.X>World.ScreenWX || wp.Y<0 || wp.Y>World.ScreenHY) 
				return false; else return true;
		}

		public static int TexturesSize=256;

		/// <summary>
		/// Add texture to the core array.
		/// </summary>
		public static int TexCore_AddTexture(ref VXTexture[] texs, VXTexture tex)
		{
			if (texs==null)
				texs=TexCore_CreateArray(texs);

			int MaxTexs=VXTexture.GetTexturesCount(texs);
			// Throws when the add would fill the last slot, so with 256 slots at most 255 textures
			// fit. The new texture goes at the index equal to the current count and takes that
			// index as its Id.
			if (MaxTexs+1>=texs.Length)
			{
				throw new Exception("LorleTo.World.AddTextureCore() : Prilis mnoho textur - nutno zvetsit World.TexturesSize !");
			}
			texs[MaxTexs]=tex;
			tex.Id=MaxTexs;
			return MaxTexs;
		}
		/// <summary>
		/// Clear texture core
		/// </summary>
		public static void TexCore_Clear()
		{
			// World.Textures must not be null here. It is null afterwards, so it has to be created
			// again before reuse.
			foreach (VXTexture tex in World.Textures)
				if (tex!=null)
					tex.Dispose();
			World.Textures=null;
		}
		/// <summary>
		/// Create texture array
		/// </summary>
		public static VXTexture[] TexCore_CreateArray(VXTexture[] texs) 
		{
			// An existing array is returned as is. A new one is sized from TexturesSize at call
			// time, so later changes do not resize existing arrays.
			if (texs!=null) 
				return texs;
			texs = new VXTexture[World.TexturesSize];
			return texs;
		}

		/// <summary>
		/// Add single auto JPG/TGA texture
		/// </summary>
		public static int AddTexture(string fileName)
		{
			// Mode is chosen from the file name, at High detail and not animated.
			return VXTextureEngine.AddTexture(VXTexStores.Unknown,null,fileName,VXTextureEngine.GetTexMode(fileName),VXTextureDetail.High,false);
		}
		/// <summary>
		/// Add single JPG/TGA texture
		/// </summary>
		/// <param name="store">Auto/Objects/...</param>
		/// <param name="fileName">pic</param>
		/// <param name="mode">Tga/Jpg</param>
		public static int AddTexture(VXTexStores store, string fileName, VXTexModes mode)
		{
			return VXTextureEngine.AddTexture(store,null,fileName,mode,VXTextureDetail.High,false);
		}
		/// <summary>
		/// Add animated JPG/TGA texture, with custom PACKED loader - filename must be1xxxxxx etc
		/// </summary>
		/// <param name="store">Auto/Objects/...</param>
		/// <param name="loader">Store</param>
		/// <param name="fileName">Minimal file name</param>
		/// <param name="mode">JPG/TGA</param>
		/// <param name="detail">Size</param>
		public static int AddTextureAnim(VXTexStores store, VXPackLoader loader, string fileName, VXTexModes mode, VXTextureDetail detail)
		{
			// The final true marks the texture as animated; the other overloads pass false.
			return VXTextureEngine.AddTexture(store,loader,fileName,mode,detail,true);
		}
		/// <summary>
		/// Add animated texture
		/// </summary>
		public static int AddTextureAnim(VXTexStores store, VXPackLoader loader, string fileName, VXTexModes mode)
		{
			return VXTextureEngine.AddTexture(store,loader,fileName,mode,VXTextureDetail.High,true);
		}
		/// <summary>
		/// Add single auto JPG/TGA texture - Packed
		/// </summary>
		public static int AddTexture(VXTexStores store, VXPackLoader loader, string fileName)
		{
			return VXTextureEngine.AddTexture(store,loader,fileName,VXTextureEngine.GetTexMode(fileName),VXTextureDetail.High,false);
		}
		/// <summary>
		/// Add single texture - Packed
		/// </summary>
		public static int AddTexture(VXTexStores store, VXPackLoader loader, string fileName, VXTexModes mode)
		{
			return VXTextureEngine.AddTexture(store,loader,fileName,mode,VXTextureDetail.High,false);
		}
		/// <summary>
		/// Add single texture - Packed
		/// </summary>
		public static int AddTexture(VXTexStores store, VXPackLoader loader, string fileName, VXTexModes mode, VXTextureDetail detail)
		{
			return VXTextureEngine.AddTexture(store,loader,fileName,mode,detail,false);
		}
	}

	public enum VXRenderQuality:int
	{
		High, Medium, Low, Normal=Medium, LIGHT=Low
	}
}
