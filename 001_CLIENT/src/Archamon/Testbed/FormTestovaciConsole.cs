/*
 * Test harness for the texture engine: a button click creates a Direct3D device through
 * DeviceVideo, stores it in the shared World.dev_render, then runs four loading tests on the same
 * four picture files and finally logs the device capabilities. Each test helper catches its own
 * exception, logs it and increments errors, so one failing file never stops the rest. The helpers
 * that produce a picture share the img field and the picture box, each swapping in its new image
 * and disposing the one it replaced.
 */
namespace Archamon
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Britetix.LorleTo;
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;

	/// <summary>
	/// Testovaci okno konzole
	/// </summary>
	public class _FormTestovaciConsole : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.TextBox tbLog;
		private System.Windows.Forms.TextBox tbInfo;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Image currently shown in pictureBox1; each swap disposes the previous one only after the
		/// box points to the new image.
		/// </summary>
		private Image img = null;
		/// <summary>
		/// Failure count for one test run; reset on each click and raised by every helper's catch
		/// block.
		/// </summary>
		private int errors = 0;
		private DeviceVideo devVideo = null;

		public _FormTestovaciConsole()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(_FormTestovaciConsole));
			this.button1 = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.tbLog = new System.Windows.Forms.TextBox();
			this.tbInfo = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(8, 8);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(128, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "Spustit test >>>";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox1.Location = new System.Drawing.Point(152, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(320, 176);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// 
			// tbLog
			// 
			this.tbLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbLog.Location = new System.Drawing.Point(8, 216);
			this.tbLog.Multiline = true;
			this.tbLog.Name = "tbLog";
			this.tbLog.Size = new System.Drawing.Size(464, 88);
			this.tbLog.TabIndex = 2;
			this.tbLog.Text = "";
			this.tbLog.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbLog_KeyDown);
			// 
			// tbInfo
			// 
			this.tbInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbInfo.Location = new System.Drawing.Point(8, 192);
			this.tbInfo.Name = "tbInfo";
			this.tbInfo.ReadOnly = true;
			this.tbInfo.Size = new System.Drawing.Size(464, 20);
			this.tbInfo.TabIndex = 3;
			this.tbInfo.Text = "";
			// 
			// _FormTestovaciConsole
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(480, 309);
			this.Controls.Add(this.tbInfo);
			this.Controls.Add(this.tbLog);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.button1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "_FormTestovaciConsole";
			this.Text = "Testovací konzole v1.0";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new _FormTestovaciConsole());
		}

		/// <summary>
		/// Log
		/// </summary>
		private void AddLog(string str)
		{
			// Appends a CRLF-terminated line by rebuilding the whole Text, so the multiline box
			// shows one entry per line.
			tbLog.Text += str + "\r\n";
		}

		/// <summary>
		/// Test Texture Engine
		/// </summary>
		private void LoadMethod__LoadImage(string name)
		{
			try
			{
				// The old image is kept aside and disposed only after the picture box holds the
				// new one, so the box never paints a disposed image.
				Image old = img;
				img = VXTextureEngine.LoadImage(name);
				pictureBox1.Image = img;
				if (old != null) old.Dispose();
				pictureBox1.Refresh();
			}
			catch(Exception ex)
			{
				AddLog(String.Format("CHYBA [{0}]: {1}", name, ex.Message));
				errors++;
			}
		}

		private void LoadMethod__LoadTexture(string name)
		{
			try
			{
				// A null texture leaves tbInfo showing the previous file's text.
				VXTexture tex = VXTextureEngine.LoadTexture(name, null);
				if (tex != null) tbInfo.Text = String.Format("is_alpha: {0}, size: {1}x{2}", 
					tex.IsAlpha, tex.TextureSize.Width, tex.TextureSize.Height);
				tbInfo.Refresh();
			}
			catch(Exception ex)
			{
				AddLog(String.Format("CHYBA [{0}]: {1}", name, ex.Message));
				errors++;
			}
		}

		private void LoadMethod__GetImageFromTexture(string name)
		{
			try
			{
				VXTexture tex = VXTextureEngine.LoadTexture(name, null);
				if (tex != null)
				{
					tbInfo.Text = String.Format("is_alpha: {0}, size: {1}x{2}", 
						tex.IsAlpha, tex.TextureSize.Width, tex.TextureSize.Height);
					Image old = img;
					img = VXTextureEngine.GetImageFromTexture(tex.TextureImage, false);
					pictureBox1.Image = img;
					if (old != null) old.Dispose();
					pictureBox1.Refresh();
				}
				tbInfo.Refresh();
			}
			catch(Exception ex)
			{
				AddLog(String.Format("CHYBA [{0}]: {1}", name, ex.Message));
				errors++;
			}
		}

		private void LoadMethod__LoadTGATexture(string name)
		{
			try
			{
				VXTexture tex = VXTextureEngine.LoadTexture(name, null);
				if (tex != null)
				{
					// The flag is true only for names ending in lowercase ".tga", and the same
					// value drives both the stream conversion and the image conversion.
					bool convFF = name.EndsWith(".tga");
					System.IO.MemoryStream mem = VXTextureEngine.__GetTextureStream(tex.TextureImage, convFF);
					Texture t = VXTextureEngine.LoadTGATexture(mem);
					Image old = img;
					img = VXTextureEngine.GetImageFromTexture(t, convFF);
					pictureBox1.Image = img;
					if (old != null) old.Dispose();
					pictureBox1.Refresh();
					tbInfo.Text = String.Format("is_alpha: {0}, size: {1}x{2}", 
						tex.IsAlpha, tex.TextureSize.Width, tex.TextureSize.Height);
					// Both the reloaded texture and the source texture are released once the
					// resulting image is on screen.
					t.Dispose();
					tex.Dispose();
				}
				tbInfo.Refresh();
			}
			catch(Exception ex)
			{
				AddLog(String.Format("CHYBA [{0}]: {1}", name, ex.Message));
				errors++;
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			tbLog.Text = "";
			tbLog.Refresh();
			// Reset here so the total logged at the end counts only this click's failures.
			errors = 0;
			// Init Device Video device
			try
			{
				devVideo = new DeviceVideo();
				// The device goes into the global World.dev_render before any test runs; if
				// creation throws, the method logs and returns without testing.
				World.dev_render = devVideo.CreateDevice(this);
			}
			catch (Exception ex)
			{
				AddLog("=== CHYBA INICIALIZACE VYSTUPNIHO ZARIZENI :" + ex.Message);
				return;
			}

			AddLog("=== Test VXTextureEngine.LoadImage()...");
			LoadMethod__LoadImage("hrad.jpg");
			LoadMethod__LoadImage("hrad.bmp");
			LoadMethod__LoadImage("hrad.png");
			LoadMethod__LoadImage("hrad.tga");
			AddLog("");
			AddLog("=== Test VXTextureEngine.LoadTexture()...");
			LoadMethod__LoadTexture("hrad.jpg");
			LoadMethod__LoadTexture("hrad.bmp");
			LoadMethod__LoadTexture("hrad.png");
			LoadMethod__LoadTexture("hrad.tga");
			AddLog("");
			AddLog("=== Test VXTextureEngine.GetImageFromTexture()...");
			LoadMethod__GetImageFromTexture("hrad.jpg");
			LoadMethod__GetImageFromTexture("hrad.bmp");
			LoadMethod__GetImageFromTexture("hrad.png");
			LoadMethod__GetImageFromTexture("hrad.tga");
			AddLog("");
			AddLog("=== Test VXTextureEngine.LoadTGATexture()...");
			LoadMethod__LoadTGATexture("hrad.jpg");
			LoadMethod__LoadTGATexture("hrad.bmp");
			LoadMethod__LoadTGATexture("hrad.png");
			LoadMethod__LoadTGATexture("hrad.tga");
			AddLog("");
			// Sum of failures from all sixteen helper calls.
			AddLog("=== Celkovy pocet chyb: " + errors.ToString());

			// Zjisti vsechny parametry 3D device
			Device d = World.dev_render;
			// Stays "ERROR" only until replaced by the formatted report or by the exception
			// message.
			string info = "ERROR";
			try
			{
				// Placeholder {10} is the DirectX info line, printed second although it is the
				// last argument; {1} to {5} are driver caps and {6} to {9} device caps.
				info = String.Format("Informace: {0}\r\n" +
					"{10}\r\n" +
					"DriverCaps: {1}/{2}/{3}/{4}/{5}\r\n" +
					"DeviceCaps: {6}/{7}/{8}/{9}",
					devVideo.GetGraphicCardName(),
					d.DeviceCaps.DriverCaps.SupportsCopyToSystemMemory,
					d.DeviceCaps.DriverCaps.SupportsCopyToVideoMemory,
					d.DeviceCaps.DriverCaps.SupportsDynamicTextures,
					d.DeviceCaps.DriverCaps.SupportsFullscreenGamma,
					d.DeviceCaps.DriverCaps.SupportsAlphaFullscreenFlipOrDiscard,
					d.DeviceCaps.DeviceCaps.SupportsTextureVideoMemory,
					d.DeviceCaps.DeviceCaps.SupportsTextureSystemMemory,
					d.DeviceCaps.DeviceCaps.SupportsTransformedVertexSystemMemory,
					d.DeviceCaps.DeviceCaps.SupportsTransformedVertexVideoMemory,
					devVideo.GetDXInfo());
			}
			catch (Exception ex)
			{
				info = ex.Message;
			}
			AddLog("");
			AddLog(info);
		}

		private void tbLog_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Ctrl+A is handled here to select the whole log.
			if (e.Control && e.KeyCode == Keys.A) tbLog.SelectAll();
		}
	}
}
