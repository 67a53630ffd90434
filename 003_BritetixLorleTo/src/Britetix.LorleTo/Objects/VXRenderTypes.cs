namespace Britetix.LorleTo.Objects
{
	public enum VXRenderTypes:int
	{
		None=0,			//Will be not rendered
		IndexBuffer=1,	//Normal IVert rendering
		Triangles=2,	//Non-Index Buffer rendering - Verts
		TexturedTriangles=3, //VertsColoredTex
		SuperVertex=4, //VertsEX
		Mesh=5,			//Mesh
		/// <summary>
		/// Aliases share values, so a switch cannot list both VERTEXBUFFER and IndexBuffer.
		/// </summary>
		VERTEXBUFFER=IndexBuffer, SOLID=Mesh
	}
	public enum VXColorEffects:int
	{
		None, AddColor, SubstractColor, MultiplyColor
	}
}
