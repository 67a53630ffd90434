/*
 * Shades a height map from a sun direction given by two angles. The constructor turns the angles,
 * converted by VXFces.ToRadF, into a unit light vector. ColorizeMapItem builds a surface normal
 * from a cell's height and two neighbours and returns the cosine between it and the light.
 * ApplySvetylko scales every cell's value against the map maximum and stores the brightness in
 * osvit.
 */
using System;
using ZalviTo;

namespace Britetix.LorleTo
{
    /// <summary>
    /// Sledovani slunka na celkem fungovani a vysledku.
    /// </summary>
    public class VXSvetylko
    {
        private float xl = 0;
        private float yl = 0;
        private float zl = 0;

        public VXSvetylko(float slunkoX, float slunkoY)
        {
            slunkoX = VXFces.ToRadF(slunkoX);
            slunkoY = VXFces.ToRadF(slunkoY);

            // Spherical coordinates, with slunkoX as the turn and slunkoY as the elevation, so the
            // length is always 1. For example, slunkoY of 90 degrees gives (0, 0, 1).
            this.xl = (float)(Math.Cos(slunkoY) * Math.Cos(slunkoX));
            this.yl = (float)(Math.Cos(slunkoY) * Math.Sin(slunkoX));
            this.zl = (float)(Math.Sin(slunkoY));
        }

        public float ColorizeMapItem(BaseMapItem bmi1, BaseMapItem bmi2, BaseMapItem bmi3)
        {
            float v1 = 0, v2 = 0, v3 = 0;
            // A missing neighbour counts as height 0.
            if (bmi1 != null) v1 = bmi1.Y;
            if (bmi2 != null) v2 = bmi2.Y;
            if (bmi3 != null) v3 = bmi3.Y;

            return this.ColorizeMapItem(v1, v2, v3);
        }

        public float ColorizeMapItem(float v1, float v2, float v3)
        {
            // For a flat cell (v1 = v2 = v3) the normal is (0, 0, 1), paired so that zl meets the
            // upward term; with the sun straight up the result is 1.
            float dx = v2 - v1;
            float dz = v1 - v3;
            float dy = 1;
            float length0 = (float)Math.Sqrt(Math.Pow(this.xl, 2) + Math.Pow(this.yl, 2) + Math.Pow(this.zl, 2));
            float length1 = (float)Math.Sqrt(Math.Pow(dx, 2) + Math.Pow(dz, 2) + Math.Pow(dy, 2));
            float angle = (xl * dx + yl * dz + zl * dy) / (length0 * length1);
            return angle;
        }


        public static void ApplySvetylko(BaseMapItem[,] mapa, float slunkoX, float slunkoY, float gamma)
        {
            VXSvetylko vse = new VXSvetylko(slunkoX, slunkoY);
            int mapX = mapa.GetLength(0);
            int mapY = mapa.GetLength(1);
            float max = 0;
            float[,] stinece = new float[mapX, mapY];

            for (int x = 0; x < mapX; x++)
                for (int y = 0; y < mapY; y++)
                {
                    BaseMapItem bmi, bmi2, bmi3;
                    bmi = mapa[x, y];
                    bmi2 = null;
                    bmi3 = null;
                    // The right edge wraps to column 0, while row 0 has no lower neighbour and
                    // gets null.
                    if (x < mapX - 1)
                        bmi2 = mapa[x + 1, y];
                    else
                        bmi2 = mapa[0, y];
                    if (y > 0)
                        bmi3 = mapa[x, y - 1];

                    float v = vse.ColorizeMapItem(bmi, bmi2, bmi3);
                    stinece[x, y] = v;
                    if (v > max)
                        max = v;
                }

            for (int x = 0; x < mapX; x++)
                for (int y = 0; y < mapY; y++)
                {
                    BaseMapItem bmi = mapa[x, y];
                    // The cell with the largest value gets 255, a value of 0 gets 100, and half
                    // the maximum gets 177. Strongly negative values are clamped to 0.
                    int r = (int)(100 + 155 * stinece[x, y] / max);
                    if (r < 0)
                        r = 0;

                    float g = gamma; // gamma pro toto policko
                    // Gamma is cut so that the sum never exceeds 255; for example, gamma 50 with r
                    // 230 gives 25.
                    if ((int)g + r > 255)
                        g = 255 - r;

                    bmi.osvit = (byte)(r + g);
			    }
        }
    }
}
