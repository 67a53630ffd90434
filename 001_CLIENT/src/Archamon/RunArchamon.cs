namespace Archamon
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Britetix.LorleTo;

	/// <summary>
	/// Ovládací formulář
	/// 
	/// Jde o "zastřešující" okno celé aplikace. Slouží k předvedení
	/// konzole a k ovládání.
	/// </summary>
	public class RunArchamon : System.Windows.Forms.Form
	{
		/// <summary>Herní objekt</summary>
		private GameArchamon game;
		private System.Windows.Forms.Label label1;
		/// <summary>Designer that automatically created the file</summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// StartGame runs inside the constructor, so game.Run() and game.Show() execute before
		/// Application.Run displays this form.
		/// </summary>
		public RunArchamon()
		{
			// Required at construction -> Windows Form Designer assistance
			InitializeComponent();
			// Start game
			StartGame();
		}

		/// <summary>
		/// Clean all referenced resources
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if ( components != null ) components.Dispose();
			
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Application main entry method.
		/// 
		/// It uses synchonised application entry mode as required
		/// from DirectX components.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run( new RunArchamon() );
		}

		/// <summary>
		/// Windows Form Designer ukládá kód pro inicializační objekt, jež nemůže
		/// být editován v editoru kódu
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RunArchamon));
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(216, 56);
			this.label1.TabIndex = 0;
			this.label1.Text = "Archamon Engine is running.";
			// 
			// RunArchamon
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(256, 69);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "RunArchamon";
			this.Text = "Archamon Engine";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Startuje herní smyčku
		/// </summary>
		private void StartGame()
		{
			// Init engine
			game = new GameArchamon(this);
			// Subscribe local events into engine
			game.OnExit += new EventHandler(game_OnExit);
			// The handler below casts sender to DeviceVideo, so this event must be raised with a
			// DeviceVideo as sender.
			game.OnScreenSwitch += new EventHandler(game_OnScreenSwitch);
			// Lets GO!
			game.Run();
			// Show background process form
			game.Show();
		}

		/// <summary>
		/// Reakce na OnExit event z engine - halts the app
		/// </summary>
		private void game_OnExit(object sender, EventArgs e)
		{
			// Exit halts the whole application through ArchaSystem rather than closing this form.
			ArchaSystem.HaltSelfApp();
		}

		/// <summary>
		/// Reakce na OnScreenSwitch event z engine
		/// </summary>
		private void game_OnScreenSwitch(object sender, EventArgs e)
		{
			DeviceVideo d = (DeviceVideo)sender;
			// The ref parameter lets SwitchVideoMode replace World.dev_render. The fullscreen flag
			// is read from the game's control object.
			d.SwitchVideoMode(this, game.GetArchaControl.IsFullscreen, ref World.dev_render);
		}
	}
}
