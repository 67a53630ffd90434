using System;

namespace Britetix.LorleTo
{
	public partial class VXForm
	{
		/// <summary>
		/// Prida zaviraci tlacitko do praveho horniho rohu formulare
		/// </summary>
		/// <param name="close">Textura zaviraciho tlacitka</param>
		public void InitForm(VXTexture close)
		{
			// Without a texture no close button is added.
			if (close==null) return;
			int size=24;
			// Places a 24 px button 4 px inside the top-right corner; Right 400 gives x 372.
			VXButton button=new VXButton(this,"close",close,Right-size-4,Top+4,size,size);
			button.OnClick+=new EventHandler(close_OnClick);
			Controls.Add(button);
		}
	}
}
