using System.Collections.Generic;

namespace DalreNia.Core
{
    /// <summary>
    /// A layer whose grid is held in memory. NoDataValue is NaN unless set, which means that no
    /// value marks a missing point.
    /// </summary>
    public class InMemoryGridIsoLineLayer : IsoLineLayer
    {
        public InMemoryGridIsoLineLayer(GridCell[,] gridMatrix, IEnumerable<double> isoLineLevels) : base(isoLineLevels)
        {
            GridMatrix = gridMatrix;
            NoDataValue = double.NaN;
        }

        public GridCell[,] GridMatrix { get; set; }
        public double NoDataValue { get; set; }
    }
}
