/*
 * Configures fog and lights on the shared World.dev_render device. A lighting setup calls
 * LightsStart first, which resets the shared slot counter. Then SetLightMain writes slot 0, and
 * each SetLight call fills the next slot; without SetLightMain, the first spot light lands in slot
 * 0.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Drawing.Text;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;


namespace Britetix.LorleTo
{
	public class VXLights
	{
		/// <summary>
		/// Index of the next device light slot to fill; every SetLightMain or SetLight call raises
		/// it by one.
		/// </summary>
		static int lightsCount = 0;
		public static Color BackgroundColor = Color.Empty;

		public static void SetFog( FogMode mode, float startFog, float distFog, float density)
		{
			if( World.dev_render == null ) return;
			World.enableFog = true;
			// The background is taken from World.BackColor only while BackgroundColor is still
			// Color.Empty, so later background changes leave the fog colour as it was.
			if( BackgroundColor == Color.Empty ) BackgroundColor = World.BackColor;

			Device dev = World.dev_render;
			dev.RenderState.FogColor = BackgroundColor;

			dev.RenderState.FogDensity = density;
			dev.RenderState.FogVertexMode = mode;
			dev.RenderState.FogStart = startFog;
			// FogEnd is an offset from the start, not an absolute distance: start 10 and dist 40
			// give fog from 10 to 50.
			dev.RenderState.FogEnd = startFog + distFog;
			dev.RenderState.FogEnable = World.enableFog;
		}

		public static void LightsStart()
		{
			World.enableLighting = true;
			lightsCount = 0;
		}

		public static void SetLightMain( Color cDiff, Color cAmb, Color cSpec, Vector3 direction ) 
		{
			Device dev = World.dev_render;
			dev.Lights[0].Type = LightType.Directional;
			dev.Lights[0].Diffuse = cDiff;
			dev.Lights[0].Ambient = cAmb;
			dev.Lights[0].Specular = cSpec;
			dev.Lights[0].Attenuation0 = 10.0f; 
			dev.Lights[0].Range = 100f;
			dev.Lights[0].Falloff = 0.0f;
			dev.Lights[0].Direction = direction;
			dev.Lights[0].Enabled = true;
			// The counter rises even though the slot is always 0, so calling this twice leaves
			// slot 1 unused by the next SetLight.
			lightsCount ++;
		}
		public static void SetLightMain( Color cMain, Vector3 direction )
		{
			SetLightMain( cMain, cMain, cMain, direction );
		}

		public static void SetLight( Color cMain, Vector3 position, Vector3 direction )
		{
			SetLight( cMain, cMain, cMain, position, direction );
		}
		public static void SetLight( Color cDiff, Color cAmb, Color cSpec, Vector3 position, Vector3 direction )
		{
			
			Light light = new Light();
			light.Type = LightType.Spot;
			light.Diffuse = cDiff;
			light.Ambient = cAmb;
			light.Specular = cSpec;
			light.Direction = direction;
			light.Position = position;
			light.Falloff = 1.0f;
			light.Range = 200f;

			light.InnerConeAngle = 0.55f;
			light.OuterConeAngle = 1.3f;

			light.Attenuation1 = 0.01f;

			World.dev_render.Lights[lightsCount].FromLight( light );
			World.dev_render.Lights[lightsCount].Enabled = true;
			lightsCount ++;
		}
	}
}
