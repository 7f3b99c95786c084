namespace DalreNia.Core
{
    /// <summary>
    /// The values at the four corners of a cell, or of a part of one.
    /// </summary>
    internal class IsoValueRectangle
    {
        public double TopLeft { get; set; }
        public double RightTop { get; set; }
        public double BottomRight { get; set; }
        public double LeftBottom { get; set; }
    }
}
