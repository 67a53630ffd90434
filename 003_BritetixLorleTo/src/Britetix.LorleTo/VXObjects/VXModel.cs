/*
 * Static helpers that load a model file into an ObjModel, add a model to World.Universe and save
 * objects with their textures. Saving encodes each texture as TGA bytes inside a TextureSaveItem.
 * Billboard textures go into texturesNext and the others into texturesData, and texCount counts
 * only texturesData.
 */
using System;
using System.Collections;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Britetix.LorleTo.Objects;

namespace Britetix.LorleTo
{
	/// <summary>
	/// Podpurne funkce pro 3D objekty
	/// </summary>
	public partial class VXModel
	{
		#region Public Static methods
		/// <summary>
		/// Reads the file into a ModelItem and hands it to the overload that takes a ModelItem.
		/// </summary>
		public static ObjModel LoadObjectV3D(string modelFile,ref VXTexture[] texs,VXTextureDetail detailTexture,
				bool enableBillboard)
		{
			ModelItem model=ModelItem.Load(modelFile);
			return LoadObjectV3D(model,ref texs,detailTexture,enableBillboard);
		}
		public static void AddModelToWorld(ObjModel obj)
		{
			World.Universe.Add(obj);
		}
		public static void SaveModel(string fileName,ArrayList objs,ArrayList textures,ArrayList billboards)
		{
			ModelItem model=new ModelItem();
			model.texturesSource=new ArrayList();
			model.texturesData=new ArrayList();
			model.texturesNext=new ArrayList();
			if(billboards!=null)
			{
				foreach(VXTexture tex in billboards)
				{
					Microsoft.DirectX.GraphicsStream img=TextureLoader.SaveToStream(ImageFileFormat.Tga,tex.TextureImage);
					//Nacte soubor v byte
					byte[] bufferB=new byte[img.Length];
					img.Read(bufferB,0,(int)img.Length);
					img.Close();
					// Billboards get a generated name from the byte length and the tick count,
					// marked by a leading '#'.
					tex.Filename=string.Format("#billboard_{0}_{1}",img.Length,Environment.TickCount);
					tex.FilenameOnly=tex.Filename;
					TextureSaveItem textureSaveItem=tex.CreateFromMe();
					textureSaveItem.textureData=bufferB;
					model.texturesNext.Add(textureSaveItem);					
				}
			}
			foreach(VXTexture tex in textures)
			{
				// Null entries and textures without an image are left out of the file.
				if(tex==null || tex.TextureImage==null) continue;
				Microsoft.DirectX.GraphicsStream stream=
					TextureLoader.SaveToStream(ImageFileFormat.Tga,tex.TextureImage);
				try
				{
					byte[] buffer=new byte[stream.Length];
					stream.Read(buffer,0,(int)stream.Length);
					TextureSaveItem textureSaveItem=tex.CreateFromMe();
					textureSaveItem.textureData=buffer;
					model.texturesData.Add(textureSaveItem);
				}
				finally
				{
					if(stream!=null) stream.Dispose();
				}
			}
			model.CreateModelFrom(objs);
			model.texCount=model.texturesData.Count;
			model.Save(fileName);
		}
		#endregion
	}
}
