/*
 * Raises a height grid in place by stamping circular bumps at pseudo-random cells until the mean
 * height reaches a target. The constructor keeps a reference to the caller's array, so the caller
 * sees every change, and GetMap returns that same array. Heights are read from the Y of each
 * cell's first point, and edge indices wrap around.
 */
using System;

namespace Britetix.LorleTo
{
    /// <summary>
    /// Generátor polí pro 3D objekty. A budoucí editor map.
    /// </summary>
    public class VXDemoGenerateMap
    {
        BaseMapItem[,] map;
        public int GeneMaxKruh = 40;
        public int GeneHeightKruh = 30;

        int MapaX = 0, MapaY = 0;

        public VXDemoGenerateMap(BaseMapItem[,] map)
        {
            MapaX = map.GetLength(0);
            MapaY = map.GetLength(1);

            this.map = map;
        }

        /// <summary>
        /// Vrací konečnou mapu.
        /// </summary>
        public BaseMapItem[,] GetMap()
        {
            return map;
        }

        internal float GetY(int i, int j)
        {
            // Indices are wrapped by one map size, so on a 64-wide map -1 reads column 63 and 64
            // reads column 0.
            VXFces.ToInterval1(ref i, 0, MapaX, MapaX);
            VXFces.ToInterval1(ref j, 0, MapaY, MapaY);
            return map[i, j].pts[0].Y;
        }

        private float PrumernaKopcovitost()
        {
            float celkovaKotovita = 0f;
            for (short i = 0; i < MapaX; i++)
                for (short j = 0; j < MapaY; j++)
                    celkovaKotovita += GetY(i, j);
            // This is the mean height over all cells, compared against nadmVyska in GenerateHills.
            return celkovaKotovita / (MapaX * MapaY);
        }

        /// <summary>
        /// Generování pahorků.
        /// </summary>
        /// <param name="nadmVyska"></param>
        public void GenerateHills(int nadmVyska)
        {
            bool pocitat = false;
            int knotMapa = GeneMaxKruh;
            int knot = 30;
            int[,] kruh = new int[knotMapa, knotMapa];
            // Every stamp starts from CreateCircleMap(30, 25) with knot 30 until the random branch
            // below replaces it.
            kruh = VXMaps.CreateCircleMap(knot, 25);
            int neustale = 0;

            // The fixed seed 1110 makes the sequence of stamp positions the same on every run. The
            // stamp shapes come from World.MyRnd, and the last AddCircle3D argument comes from a
            // time-seeded Random, so those parts vary.
            System.Random rndTmp = new System.Random(1110);
            do
            {
                // Next(100) above 70 holds for 71 to 99, which is 29 of 100 values. With
                // GeneMaxKruh 40, knot becomes Next(30)+10, which is 10 to 39, so the clamps below
                // do not trigger.
                if (World.MyRnd.Next(100) > 70)
                {
                    knot = World.MyRnd.Next(knotMapa - 10) + 10;
                    if (knot < 5) knot = 5;
                    if (knot > knotMapa) knot = knotMapa;

                    kruh = VXMaps.CreateCircleMap(knot, knot - 5 + World.MyRnd.Next(GeneHeightKruh));
                }
                System.Random rn = new System.Random(DateTime.Now.Millisecond);
                int r1 = rndTmp.Next(MapaX);
                int r2 = rndTmp.Next(MapaY);
                VXMaps.AddCircle3D(ref map, kruh, r1, r2, knot, rn.Next(10));

                neustale++;
                // The mean is recomputed only after every MapaX/4+1 stamps, because each check
                // scans all MapaX*MapaY cells. For example, a 64-wide map is checked every 17
                // stamps.
                if (neustale > MapaX / 4)
                {
                    pocitat = PrumernaKopcovitost() >= nadmVyska;
                    neustale = 0;
                }

            } while (!pocitat);
        }
    }
}
