namespace DalreNia.Core
{
    /// <summary>
    /// A grid point by index: X is the row and Y is the column.
    /// </summary>
    internal class IsoIndexPoint
    {
        public IsoIndexPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
    }
}
