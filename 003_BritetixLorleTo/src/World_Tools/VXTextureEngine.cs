using System.Drawing.Imaging;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;



namespace Britetix.LorleTo
{
	public enum VXTexModes:int 
	{
		Jpg,TGA
	}
	public enum VXTexStores:int 
	{
		Unknown,System,Objects,Bills,Editor,Menu
	}
	public enum VXTextureDetail:int 
	{
		High, Medium, Low, VeryLow
	}
}
