namespace DalreNia.Core
{
    /// <summary>
    /// One grid cell: its four corner points and their indices.
    /// </summary>
    internal class IsoIndexRectangle
    {
        public GridCell TopLeft { get; set; }
        public GridCell RightTop { get; set; }
        public GridCell BottomRight { get; set; }
        public GridCell LeftBottom { get; set; }
        public IsoIndexPoint IndexTopLeft { get; set; }
        public IsoIndexPoint IndexRightTop { get; set; }
        public IsoIndexPoint IndexBottomRight { get; set; }
        public IsoIndexPoint IndexLeftBottom { get; set; }
    }
}
