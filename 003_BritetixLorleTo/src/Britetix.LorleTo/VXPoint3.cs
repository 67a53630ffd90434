namespace Britetix.LorleTo
{
    public struct VXPoint3
    {
        /// <summary>
        /// Four integer fields, set together by the constructor.
        /// </summary>
        public int X, Y, Z, N;

        public VXPoint3(int x, int y, int z,int n)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.N = n;
        }
    }
}
