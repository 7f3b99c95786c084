namespace DalreNia.Core
{
    /// <summary>
    /// One point of the grid: the centre of a cell and the value measured there.
    /// </summary>
    public class GridCell
    {
        public GridCell(double centerX, double centerY, double value)
        {
            CenterX = centerX;
            CenterY = centerY;
            Value = value;
        }

        public double CenterX { get; private set; }
        public double CenterY { get; private set; }
        public double Value { get; set; }
    }
}
