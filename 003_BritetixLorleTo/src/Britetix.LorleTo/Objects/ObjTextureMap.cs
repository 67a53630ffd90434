namespace Britetix.LorleTo.Objects
{
	using System.Drawing;
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;

	public partial class ObjTexture
	{
		/// <summary>
		/// Ctverec (4 body: bod1 a bod2 protilehle, bod3 a bod4 zbyle rohy) s texturou.
		/// </summary>
		/// <param name="texPlace">Mista textury (8 cisel), null = cela textura.</param>
		public ObjTexture(Vector3 bod1, Vector3 bod2, Vector3 bod3, Vector3 bod4, VXTexture texture, float[] texPlace)
		{
			device = World.dev_render;
			// bod[0] and bod[1] are opposite corners; corner i takes texture coordinates txp[2i]
			// and txp[2i+1].
			bod = new Vector3[] { bod1, bod2, bod3, bod4 };
			SetXYZ(bod1);
			transmatrix = Matrix.Identity;
			vertexFormat = CustomVertex.PositionColoredTextured.Format;
			if (texPlace != null)
				txp = texPlace;
			else
				SetTexPlaceDefault();
			SetMyTexture(texture);
			quadCount = 1;
			Visible = true;
			VertexBufferCreate();
		}

		/// <summary>
		/// Prenese body a mista textury do vertexu (4 na ctverec).
		/// </summary>
		public void AddMap()
		{
			int o = osvit == 0 ? 255 : osvit;	// bez osvitu plne svetlo
			int col = Color.FromArgb(o, o, o).ToArgb();
			for (int i = 0; i < 4; i++)
			{
				// verts and vertsStart must be set beforehand, and txp needs at least 8 values.
				verts[vertsStart + i] = new CustomVertex.PositionColoredTextured(bod[i].X, bod[i].Y, bod[i].Z, col, txp[i * 2], txp[i * 2 + 1]);
			}
		}

		/// <summary>
		/// Stred ctverce z jeho bodu.
		/// </summary>
		public void ComputeObjectCenter()
		{
			// Average of the four corners, which is the quad's centre when it is a parallelogram.
			Center = (bod[0] + bod[1] + bod[2] + bod[3]) * 0.25f;
		}
	}
}
