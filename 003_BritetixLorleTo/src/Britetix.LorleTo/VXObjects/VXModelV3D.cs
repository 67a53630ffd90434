/*
 * Turns a saved model into an ObjModel of textured quads, after loading its textures into texs and
 * mapping saved texture indexes to slots in texs.
 */
using System;
using System.Collections;
using Microsoft.DirectX;
using Britetix.LorleTo.Objects;

namespace Britetix.LorleTo
{
	public partial class VXModel
	{
		/// <summary>
		/// Z ulozeneho modelu (ModelItem) nacte jeho textury do texs a ze ctvercu (TextureObjSave) postavi ObjModel z ObjTexture.
		/// </summary>
		public static ObjModel LoadObjectV3D(ModelItem model,ref VXTexture[] texs,VXTextureDetail detailTexture,
				bool enableBillboard)
		{
			if(texs==null) texs=World.TexCore_CreateArray(texs);
			// Count before loading, kept as StartTextures.
			int start=VXTexture.GetTexturesCount(texs);
			model.texsIndex=new ArrayList();
			model.texsBillboardsIndex=new ArrayList();
			VXTextureEngine.InitModelTextureItems(model,ref texs,detailTexture,enableBillboard);
			// index textury pri ulozeni -> index v texs
			Hashtable texMap=new Hashtable();
			int k=0;
			foreach(TextureSaveItem tsave in model.texturesData)
			{
				if(tsave==null || tsave.textureData==null) continue;
				// k advances once per entry with data, in step with texsIndex; for a repeated
				// saved index the first entry wins.
				if(!texMap.ContainsKey(tsave.index)) texMap[tsave.index]=model.texsIndex[k];
				k++;
			}
			ObjModel om=new ObjModel(0,0,0);
			om.StartTextures=start;
			om.BillIndexes=model.texsBillboardsIndex;
			foreach(TextureObjSave uo in model.uniObjsSaved)
			{
				Vector3[] b=new Vector3[4];
				for(int i=0;i<4;i++)
					b[i]=new Vector3(uo.body[i].X,uo.body[i].Y,uo.body[i].Z);
				// A quad whose saved texture is unknown gets a null texture.
				VXTexture tex=texMap.ContainsKey(uo.texture) ? texs[(int)texMap[uo.texture]] : null;
				// A null GetTexPlaces result means the whole texture.
				ObjTexture ot=new ObjTexture(b[0],b[1],b[2],b[3],tex,uo.GetTexPlaces());
				ot.Visible=uo.visible;
				ot.TextureID=uo.ID;
				om.AddTextureObj(ot);
			}
			return om;
		}
	}
}
