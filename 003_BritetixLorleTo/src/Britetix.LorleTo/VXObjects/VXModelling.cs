/*
 * Builds textured quads and cubes from explicit corner vertices, tagging each with the shared
 * static BaseID. A quad always gets two opposite corners first and the other two after; every cube
 * face follows the same pattern.
 */
using Microsoft.DirectX;
using Britetix.LorleTo.Objects;

namespace Britetix.LorleTo
{
	/// <summary>
	/// Vytvari z primitiv z vertices zakladni objekty s custom velikostmi
	/// </summary>
	public class VXModelling
	{
		#region Public Static attributes
		/// <summary>
		/// Base identity
		/// </summary>
		public static string BaseID=string.Empty;
		#endregion
		public VXModelling()
		{}
		#region Public GetItems
		/// <summary>
		/// Subitem v coskovano textZone
		/// </summary>
		/// <param name="x"></param>
		/// <param name="z"></param>
		/// <param name="heightY"></param>
		/// <param name="texture"></param>
		/// <returns></returns>
		public static ObjTexture GetFloorItem(float x,float z,float heightY,VXTexture texture)
		{
			// x and z are grid cells scaled by World.Unit, and heightY is used as given. With Unit
			// 2, x=3 and z=1, the corners are (6,h,2), (8,h,4), (8,h,2) and (6,h,4).
			float _unit=World.Unit;
			Vector3 vec1=new Vector3(x*_unit,heightY,z*_unit);
			Vector3 vec2=new Vector3((x+1)*_unit,heightY,(z+1)*_unit);
			Vector3 vec3=new Vector3((x+1)*_unit,heightY,z*_unit);
			Vector3 vec4=new Vector3(x*_unit,heightY,(z+1)*_unit);
			ObjTexture tc=new ObjTexture(vec1,vec2,vec3,vec4,texture);
			tc.baseId=BaseID;
			tc.SetMyTexture(texture);
			return tc;
		}
		/// <summary>
		/// Subitem v coskovano textZone
		/// </summary>
		/// <param name="x"></param>
		/// <param name="z"></param>
		/// <param name="texture"></param>
		/// <returns></returns>
		public static ObjTexture GetWallItem(float x,float y,float z,
			float x2,float y2,float z2,VXTexture texture)
		{
			// Coordinates are used as given, not scaled by the unit. vec3 takes the far x and z at
			// the first y and vec4 the near x and z at the second y, giving an upright quad
			// between the two points.
			float _unit=World.Unit;

			Vector3 vec1=new Vector3(x,y,z);
			Vector3 vec2=new Vector3(x2,y2,z2);
			Vector3 vec3=new Vector3(x2,y,z2);
			Vector3 vec4=new Vector3(x,y2,z);

			ObjTexture tc=new ObjTexture(vec1,vec2,vec3,vec4,texture);
			tc.baseId=BaseID;
			tc.SetMyTexture(texture);
			return tc;
		}
		/// <summary>
		/// Cube centred on (x,y,z) with edge length size; the model's position is that centre.
		/// </summary>
		public static ObjModel GetKrychle(float x,float y,float z,float size,VXTexture texture)
		{
			float _unit=World.Unit;
			ObjModel obj=new ObjModel(x,y,z);
			obj.baseId=BaseID;
			obj.SetMyTexture(texture);
			// Each corner is the centre plus step or plus step+size, so size 2 at the origin spans
			// -1 to 1 on each axis.
			float step=-size/2;
			float stepPos=size;
			// Face at minimum z.
			Vector3 vec1=new Vector3(x+step,y+step,z+step);
			Vector3 vec2=new Vector3(x+stepPos+step,y+stepPos+step,z+step);
			Vector3 vec3=new Vector3(x+stepPos+step,y+step,z+step);
			Vector3 vec4=new Vector3(x+step,y+stepPos+step,z+step);
			obj.AddTextureObj(new ObjTexture(vec1,vec2,vec3,vec4,texture));
			// Face at maximum x.
			vec1=new Vector3(x+stepPos+step,y+step,z+step);
			vec2=new Vector3(x+stepPos+step,y+stepPos+step,z+stepPos+step);
			vec3=new Vector3(x+stepPos+step,y+step,z+stepPos+step);
			vec4=new Vector3(x+stepPos+step,y+stepPos+step,z+step);
			obj.AddTextureObj(new ObjTexture(vec1,vec2,vec3,vec4,texture));
			// Face at maximum z.
			vec1=new Vector3(x+stepPos+step,y+step,z+stepPos+step);
			vec2=new Vector3(x+step,y+stepPos+step,z+stepPos+step);
			vec3=new Vector3(x+step,y+step,z+stepPos+step);
			vec4=new Vector3(x+stepPos+step,y+stepPos+step,z+stepPos+step);
			obj.AddTextureObj(new ObjTexture(vec1,vec2,vec3,vec4,texture));
			// Face at minimum x.
			vec1=new Vector3(x+step,y+step,z+stepPos+step);
			vec2=new Vector3(x+step,y+stepPos+step,z+step);
			vec3=new Vector3(x+step,y+step,z+step);
			vec4=new Vector3(x+step,y+stepPos+step,z+stepPos+step);
			obj.AddTextureObj(new ObjTexture(vec1,vec2,vec3,vec4,texture));
			// Face at maximum y.
			vec1=new Vector3(x+step,y+stepPos+step,z+step);
			vec2=new Vector3(x+stepPos+step,y+stepPos+step,z+stepPos+step);
			vec3=new Vector3(x+stepPos+step,y+stepPos+step,z+step);
			vec4=new Vector3(x+step,y+stepPos+step,z+stepPos+step);
			obj.AddTextureObj(new ObjTexture(vec1,vec2,vec3,vec4,texture));
			// Face at minimum y.
			vec1=new Vector3(x+step,y+step,z+step);
			vec2=new Vector3(x+stepPos+step,y+step,z+stepPos+step);
			vec3=new Vector3(x+stepPos+step,y+step,z+step);
			vec4=new Vector3(x+step,y+step,z+stepPos+step);
			obj.AddTextureObj(new ObjTexture(vec1,vec2,vec3,vec4,texture));
			return obj;
		}
		/// <summary>
		/// Vrati zakladni kostru mista terenu
		/// </summary>
		/// <param name="sizeX"></param>
		/// <param name="sizeZ"></param>
		/// <param name="centreX"></param>
		/// <param name="centreZ"></param>
		/// <param name="heightY"></param>
		/// <returns></returns>
		public static ObjModel GetFloor(int sizeX,int sizeZ,int centreX,int centreZ,int heightY)
		{
			return null;
		}
		#endregion
	}
}
