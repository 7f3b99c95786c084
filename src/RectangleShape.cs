namespace DalreNia.Core
{
    /// <summary>
    /// An axis-aligned box: UpperLeftPoint holds the least X and the greatest Y.
    /// </summary>
    public class RectangleShape
    {
        public RectangleShape(PointShape upperLeftPoint, PointShape lowerRightPoint)
        {
            UpperLeftPoint = upperLeftPoint;
            LowerRightPoint = lowerRightPoint;
        }

        public PointShape UpperLeftPoint { get; private set; }
        public PointShape LowerRightPoint { get; private set; }
    }
}
