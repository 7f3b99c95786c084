using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NetTopologySuite.Geometries;

namespace DalreNia.Core
{
    /// <summary>
    /// Base of the layers that turn a grid into contours. It builds the contour lines itself.
    /// </summary>
    public abstract class IsoLineLayer
    {
        protected IsoLineLayer(IEnumerable<double> isoLineLevels)
        {
            IsoLineLevels = new Collection<double>(isoLineLevels.ToList());
            IsoLineType = IsoLineType.LinesOnly;
            DataValueColumnName = "Value";
        }

        public Collection<double> IsoLineLevels { get; private set; }
        public IsoLineType IsoLineType { get; set; }
        public string DataValueColumnName { get; set; }

        /// <summary>
        /// Traces the lines of each level in turn and gives every line of two or more points as a
        /// line feature whose column holds its level.
        /// </summary>
        public static Collection<Feature> GetIsoFeatures(GridCell[,] gridMatrix, IEnumerable<double> isoLineLevels, string dataValueColumnName, IsoLineType isoLineType, double noDataValue)
        {
            List<LevelLines> levelLineList = new List<LevelLines>();
            GridScanner scanner = new GridScanner();
            foreach (double level in isoLineLevels)
            {
                scanner.ScanGrid(new object[] { gridMatrix, level, levelLineList, noDataValue });
            }

            Collection<Feature> features = new Collection<Feature>();
            foreach (LevelLines levelLines in levelLineList)
            {
                foreach (List<GridCell> line in levelLines.Lines.Where(l => l.Count >= 2))
                {
                    LineString lineString = new LineString(line.Select(p => new Coordinate(p.CenterX, p.CenterY)).ToArray());
                    Feature feature = new Feature(lineString.AsBinary());
                    feature.ColumnValues.Add(dataValueColumnName, levelLines.LevelValue.ToString());
                    features.Add(feature);
                }
            }
            return features;
        }
    }
}
