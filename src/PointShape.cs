/*
 * An immutable X, Y pair; Feature builds its bounding-box corners from two of these.
 */
namespace DalreNia.Core
{
    public class PointShape
    {
        public PointShape(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
    }
}
