/*
 * Holds a loaded texture with its file names and ID, and converts to and from TextureSaveItem for
 * saving. The ID comes from file name and size and is also kept as text in data1, which
 * CreateFromSave parses back. GetTextures pulls the texture objects out of a list of items.
 */
using System.Collections;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Britetix.LorleTo
{
	public class TextureItem
	{
		public Texture texture;
		public int index;
		public int TextureID;
		public string fileName;
		public string fileNameFull;
		public int size;
		public string data1;
		public string data2;
		public int imgX1;
		public int imgX2;
		public int imgX3;
		public TextureItem()
		{}
		/// <summary>
		/// data1 mirrors the ID as text so it is written out by CreateFromMe.
		/// </summary>
		public void SetTextureHash(int fileSize)
		{
			TextureID=TextureObjSave.GetTextureID(fileName,fileSize);
			data1=TextureID.ToString();
		}
		/// <summary>
		/// Copies metadata only; data2 is written empty and arrData starts as an empty list.
		/// </summary>
		public TextureSaveItem CreateFromMe()
		{
			TextureSaveItem tsi=new TextureSaveItem();
			tsi.arrData=new ArrayList();
			tsi.data1=this.data1;
			tsi.data2="";
			tsi.fileName=this.fileName;
			tsi.fileNameFull=this.fileNameFull;
			tsi.imgX1=this.imgX1;
			tsi.imgX2=this.imgX2;
			tsi.imgX3=this.imgX3;
			tsi.index=this.index;
			tsi.size=this.size;
			return tsi;
		}
		/// <summary>
		/// Restores metadata only; the texture field is left as it was.
		/// </summary>
		public void CreateFromSave(TextureSaveItem tsi)
		{
			fileName=tsi.fileName;
			fileNameFull=tsi.fileNameFull;
			data1=tsi.data1;
			try
			{
				TextureID=int.Parse(data1);
			}
			catch
			{
				// When data1 is not an integer, the ID is rebuilt from the file name and saved
				// size.
				TextureID=TextureObjSave.GetTextureID(fileName,tsi.size);
			}
			data2=tsi.data2;
			imgX1=tsi.imgX1;
			imgX2=tsi.imgX2;
			imgX3=tsi.imgX3;
			index=tsi.index;
			size=tsi.size;
		}
		/// <summary>
		/// Gets textures from items
		/// </summary>
		/// <param name="textureList"></param>
		/// <returns></returns>
		public static Texture[] GetTextures(ArrayList textureList)
		{
			// Keeps list order; any entry that is not a TextureItem makes the cast throw.
			Texture[] tex=new Texture[textureList.Count];
			for(int sc=0;sc<tex.Length;sc++)
			{
				tex[sc]=((TextureItem)textureList[sc]).texture;
			}
			
			return tex;
		}
	}
}
