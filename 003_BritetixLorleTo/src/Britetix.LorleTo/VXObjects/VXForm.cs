using System;

namespace Britetix.LorleTo
{
	/// <summary>
	/// Formular (base projde na-to tj, pokud neni ten formulat ukladat)
	/// </summary>
	public partial class VXForm:VXControl
	{
		#region Public Events
		public event EventHandler OnClose;
		#endregion
		#region Constructors
		/// <summary>
		/// Definice
		/// </summary>
		/// <param name="width">Sirka</param>
		/// <param name="height">Vyska</param>
		public VXForm(int width,int height,VXTexture back)
		{
			if (back!=null) Back=back;
			else VisibleCtrl=false;
			Width=width;
			Height=height;
			// A zero width or height pins the form to the origin. Otherwise the form is centred,
			// but only on an axis where Left or Top is still 0. With ScreenW 800 and width 200,
			// Left becomes 300.
			if(width==0 || height==0)
			{
				Left=0;
				Top=0;
			}
			else
			{
				if (Left==0)	Left=World.ScreenW/2-width/2;
				if (Top==0)	Top=World.ScreenH/2-height/2;
			}
		}
		#endregion
		#region Private helper functions
		/// <summary>
		/// Pokud je aktivovano close bod
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void close_OnClick(object sender, EventArgs e)
		{
			// Forwards the click to OnClose with the form as sender. If nothing is subscribed,
			// nothing happens.
			if (OnClose!=null) OnClose(this,e);
		}
		#endregion
	} 
}
