/*
 * Each quarter keeps one original corner and takes the centres of the two edges that meet there.
 * Its inner corner is the cell centre, so all four quarters share the centre value, and
 * neighbouring quarters share an edge centre.
 */
namespace DalreNia.Core
{
    /// <summary>
    /// Splits a cell into quarters for the saddle choice. An edge centre holds the mean of that
    /// edge's two corners, and the cell centre the mean of all four.
    /// </summary>
    internal static class RectangleCalculator
    {
        public static double GetCenterLeftValue(IsoValueRectangle rect)
        {
            return (rect.TopLeft + rect.LeftBottom) / 2;
        }

        public static double GetCenterTopValue(IsoValueRectangle rect)
        {
            return (rect.TopLeft + rect.RightTop) / 2;
        }

        public static double GetCenterRightValue(IsoValueRectangle rect)
        {
            return (rect.RightTop + rect.BottomRight) / 2;
        }

        public static double GetCenterBottomValue(IsoValueRectangle rect)
        {
            return (rect.LeftBottom + rect.BottomRight) / 2;
        }

        /// <summary>
        /// For example, corners TopLeft 0, RightTop 10, BottomRight 0 and LeftBottom 10 give top
        /// and left centres of 5 and a cell centre of 5. This quarter is then 0, 5, 5, 5, and a
        /// level of 2.5 cuts off only its top-left corner.
        /// </summary>
        public static IsoValueRectangle GetTopLeftRectValue(IsoValueRectangle rect)
        {
            return new IsoValueRectangle()
            {
                TopLeft = rect.TopLeft,
                RightTop = GetCenterTopValue(rect),
                BottomRight = GetCenterValue(rect),
                LeftBottom = GetCenterLeftValue(rect),
            };
        }

        public static IsoValueRectangle GetRightTopRectValue(IsoValueRectangle rect)
        {
            return new IsoValueRectangle()
            {
                TopLeft = GetCenterTopValue(rect),
                RightTop = rect.RightTop,
                BottomRight = GetCenterRightValue(rect),
                LeftBottom = GetCenterValue(rect),
            };
        }

        public static IsoValueRectangle GetBottomRightRectValue(IsoValueRectangle rect)
        {
            return new IsoValueRectangle()
            {
                TopLeft = GetCenterValue(rect),
                RightTop = GetCenterRightValue(rect),
                BottomRight = rect.BottomRight,
                LeftBottom = GetCenterBottomValue(rect),
            };
        }

        public static IsoValueRectangle GetLeftBottomRectValue(IsoValueRectangle rect)
        {
            return new IsoValueRectangle()
            {
                TopLeft = GetCenterLeftValue(rect),
                RightTop = GetCenterValue(rect),
                BottomRight = GetCenterBottomValue(rect),
                LeftBottom = rect.LeftBottom,
            };
        }

        /// <summary>
        /// The centre value reaches callers only as the inner corner of a quarter.
        /// </summary>
        private static double GetCenterValue(IsoValueRectangle rect)
        {
            return (rect.TopLeft + rect.RightTop + rect.BottomRight + rect.LeftBottom) / 4;
        }
    }
}
