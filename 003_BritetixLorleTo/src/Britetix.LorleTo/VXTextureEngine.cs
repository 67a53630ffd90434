/*
 * Declares enums for texture file mode, storage group and detail level; several members are
 * aliases that share another member's value.
 */
using System.Drawing.Imaging;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;



namespace Britetix.LorleTo
{
	public enum VXTexModes:int 
	{
		Jpg,TGA,NORMAL,WITHOUT_ERRORS=NORMAL
	}
	public enum VXTexStores:int 
	{
		Unknown,System,Objects,Bills,Editor,Menu,TEX_SYSTEM=System,TEX_ENVIRONMENT=Objects,VXTD_NORMAL=Unknown,VXTD_SPECIAL=Objects
	}
	public enum VXTextureDetail:int 
	{
		/// <summary>
		/// HIGH and NONE both equal High, so neither can be told apart from High.
		/// </summary>
		High, Medium, Low, VeryLow, HighResolution=High, HIGH=High, NONE=High
	}
}
