/*
 * Static math helpers shared by the engine. They cover grid rounding, degree and radian
 * conversion, 3D and ground-plane distances, wrapping numbers back into a range, moving a point
 * along the camera heading, and random values around a number.
 */
using System;
using Microsoft.DirectX; 

namespace Britetix.LorleTo
{
    /// <summary>
    /// Pomocne funkce DX.
    /// </summary>
    public class VXFces
    {
        public VXFces() { }

        #region >>>> math methods <<<

        public static float FindNearestGrid(float cislo, float grid)
        {
            // Rounds to the nearest multiple of grid. For example, 7.3 with grid 0.5 gives
            // round(14.6) = 15, which is 7.5. Math.Round rounds halves to even, so 7.25 gives
            // round(14.5) = 14, which is 7.0.
            float pos = (float)Math.Round(cislo * (1 / grid), 0);
            return pos * grid;
        }

        /// <summary>
        /// Degrees per radian, about 57.2958, the same factor written out in ToRadF and ToDeg.
        /// </summary>
        public const double Pi180 = 180 / Math.PI;
        public static readonly System.Drawing.Point EmptyPoint = new System.Drawing.Point(0, 0);
        public static readonly Vector3 EmptyVector3 = new Vector3(0, 0, 0);

        // udrzuje angle v mirne desitkach
        public static void ReductionAngle(ref float angle)
        {
            // Applies at most one 360 step per call. For example, 800 becomes 440, but 1500 only
            // becomes 1140 and needs more calls.
            if (angle > 720) angle -= 360;
            if (angle < -720) angle += 360;
        }

        public static void ReductionAngleRad(ref float angleRad)
        {
        }

        /// <summary>
        /// Vrací úhel směru od Y1 do Y2.
        /// </summary>
        /// <param name="dist"> - Vzdálenost od Y1 do Cíle.</param>
        /// <returns>Vrací směr uhlu od Y1 do Y2.</returns>
        public static float GetDeclinationRad(float y1, float y2, float dist)
        {
            // A zero distance returns 0 instead of ±90 degrees. Otherwise, y1 0, y2 10 and dist 10
            // give Atan2(10, 10) = π/4.
            if (dist == 0) return 0;
            float vys = y2 - y1;
            return (float)Math.Atan2(vys, dist);
        }

        public static float ToRadF(float stupne)
        {
            return stupne / 57.29577951308232f;
        }

        public static float ToDeg(float rad)
        {
            return rad * 57.29577951308232f;
        }

        public static float RoundUp(float cislo)
        {
            // The int cast truncates toward zero, which makes this a ceiling for both signs: 2.1
            // gives 3 and -2.5 gives -2.
            float i = (int)cislo;
            if (i < cislo) i++;
            return i;
        }

        public static float GetLength3d(Vector3 v1, Vector3 v2)
        {
            return (float)Math.Sqrt(Math.Pow(v1.X - v2.X, 2) + Math.Pow(v1.Y - v2.Y, 2) + Math.Pow(v1.Z - v2.Z, 2));
        }

        public static float GetLength2d(Vector3 v1, Vector3 v2)
        {
            // Ignores Y, so this is the distance on the ground plane.
            return (float)Math.Sqrt(Math.Pow(v1.X - v2.X, 2) + Math.Pow(v1.Z - v2.Z, 2));
        }

        public static float GetLength2d(System.Drawing.Point p1, System.Drawing.Point p2)
        {
            return (float)Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
        }

        public static float GetLength2d(int x1, int y1, int x2, int y2)
        {
            return (float)Math.Sqrt(Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2));
        }

        /// <summary>
        /// Wraps into min to max-1 by steps of step; the decrement and +1 cancel out. With max and
        /// step 64, -1 becomes 63 and 64 becomes 0.
        /// </summary>
        public static void ToInterval1(ref int cislo, int min, int max, int step)
        {
            max--;
            step--;
            if (cislo < min)
            {
                while (cislo < min) cislo += (step + 1);
            }
            else if (cislo > max)
            {
                while (cislo > max) cislo -= (step + 1);
            }
        }

        /// <summary>
        /// Here max is inclusive: ToInterval(ref 370, 0, 360, 360) gives 10, while 360 stays 360.
        /// </summary>
        public static void ToInterval(ref int cislo, int min, int max, int step)
        {
            if (cislo < min)
            {
                while (cislo < min) cislo += step;
            }
            else if (cislo > max)
            {
                while (cislo > max) cislo -= step;
            }
        }

        public static void ToIntervalF(ref float cislo, float min, float max, float step)
        {
            if (cislo < min)
            {
                while (cislo < min) cislo += step;
            }
            else if (cislo > max)
            {
                while (cislo > max) cislo -= step;
            }
        }

        /// <summary>
        /// The heading comes from World.AngleZX. At heading 0, a distance of -0.5 leaves x
        /// unchanged and adds 0.5 to y.
        /// </summary>
        public static void DirectionUpDown(ref float x, ref float y, float angle, float distance)
        {
            x -= (float)Math.Sin(-World.AngleZX) * distance;
            y -= (float)Math.Cos(-World.AngleZX) * distance;
        }

        public static void DirectionLeftRight(ref float x, ref float y, float angle, float distance)
        {
            // At heading 0, a distance of 0.5 adds 0.5 to x, at right angles to DirectionUpDown.
            x += (float)Math.Cos(World.AngleZX) * distance;
            y += (float)Math.Sin(World.AngleZX) * distance;
        }

        public static int GetAroundInt(Random rnd, int max)
        {
            return GetAroundInt(rnd, max, max);
        }

        /// <summary>
        /// Returns number plus a value from -maxAround to maxAround-1. For example, 10 with
        /// maxAround 3 gives 7 to 12. A null rnd is replaced by a tick-seeded Random.
        /// </summary>
        public static int GetAroundInt(Random rnd, int number, int maxAround)
        {
            if (rnd == null) rnd = new Random(Environment.TickCount);
            return number + (rnd.Next(maxAround * 2) - maxAround);
        }

        public static float GetAroundFloat(Random rnd, float max)
        {
            return GetAroundFloat(rnd, 0, max);
        }

        /// <summary>
        /// Vrací pozici kolem Number
        /// </summary>
        /// <param name="rnd"></param>
        /// <param name="number"></param>
        /// <param name="around"></param>
        /// <returns></returns>
        public static float GetAroundFloat(Random rnd, float number, float around)
        {
            // Spreads by half of around on each side: number 5 and around 2 give a value in [4,
            // 6).
            return number + ((((float)rnd.NextDouble() * around) - (around / 2)));
        }

        public static bool IsRandomPerc(Random rnd, int pravdepodobnost)
        {
            // Next(100)+1 is 1 to 100, so pravdepodobnost is a percentage: 30 is true 30% of the
            // time, 0 never and 100 always.
            return rnd.Next(100) + 1 <= pravdepodobnost;
        }
        #endregion
    }
}
