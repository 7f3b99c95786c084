/*
 * Turns a grid of cell values into contour features; only the filled-polygon type is handled here,
 * and other types go to IsoLineLayer.GetIsoFeatures. The grid is copied into a larger one with a
 * one-cell border set far below the lowest value so contours close into rings, and no-data cells
 * in the copy are lowered to that border value. Each level is scanned on its own task. The rings
 * are sorted by area, peeled off from the smallest, each subtracted from the nearest ring around
 * it, and clipped to the original grid outline. Each polygon's value column is then replaced by
 * the mean of the grid values it covers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NetTopologySuite.Index.Strtree;

namespace DalreNia.Core
{
    public class SqlTypesIsoLineLayer : InMemoryGridIsoLineLayer
    {
        public SqlTypesIsoLineLayer(GridCell[,] gridMatrix, IEnumerable<double> isoLineLevels) : base(gridMatrix, isoLineLevels)
        {
        }

        public Collection<Feature> GetIsoLineFeatures()
        {
            return GetIsoFeatures(GridMatrix, IsoLineLevels, DataValueColumnName, IsoLineType, NoDataValue);
        }

        public static Collection<Feature> GetIsoFeatures(GridCell[,] gridMatrix, IEnumerable<double> isoLineLevels, string dataValueColumnName, IsoLineType isoLineType, double noDataValue)
        {
            Collection<Feature> results;
            double minValue = 0;
            if (isoLineType == IsoLineType.FilledPolygon)
            {
                // GetOriginalGridGeometry rewrites no-data cells of extensionGrid in place, so it
                // has to run before GetIsoLine scans that grid; swapping the two lines would let
                // no-data values reach the scanner.
                GridCell[,] extensionGrid = GetExtensionGrid(gridMatrix, noDataValue, ref minValue);
                IsoLineGeometry gridGeometry = GetOriginalGridGeometry(gridMatrix, extensionGrid, noDataValue, minValue);

                List<LevelLines> isoLine = GetIsoLine(extensionGrid, isoLineLevels, noDataValue);
                results = GetFeaturesWithPolygon(isoLine, gridMatrix, gridGeometry, dataValueColumnName);
            }
            else
            {
                results = IsoLineLayer.GetIsoFeatures(gridMatrix, isoLineLevels, dataValueColumnName, isoLineType, noDataValue);
            }

            return results;
        }

        /// <summary>
        /// Reads grid[0, 1] and grid[1, 0] for spacing, so the grid needs at least two rows and two
        /// columns; the returned grid is two larger in each dimension, with the original cells at
        /// offset (1, 1).
        /// </summary>
        private static GridCell[,] GetExtensionGrid(GridCell[,] grid, double noDataValue, ref double minValue)
        {
            double maxValue = double.MinValue;
            double curMinValue = double.MaxValue;

            GridCell[,] extensionGrid = new GridCell[grid.GetLength(0) + 2, grid.GetLength(1) + 2];

            // The border is placed using the absolute distance between the first two columns and
            // between the first two rows.
            double xOffset = Math.Abs(grid[0, 1].CenterX - grid[0, 0].CenterX);
            double yOffset = Math.Abs(grid[1, 0].CenterY - grid[0, 0].CenterY);

            for (int i = 0; i < grid.GetLength(0); i++)
            {
                for (int j = 0; j < grid.GetLength(1); j++)
                {
                    // Original cells are copied, so later edits to their values leave the caller's
                    // grid as it was.
                    extensionGrid[i + 1, j + 1] = new GridCell(grid[i, j].CenterX, grid[i, j].CenterY, grid[i, j].Value);

                    if (grid[i, j].Value > maxValue)
                    {
                        maxValue = grid[i, j].Value;
                    }
                    if (grid[i, j].Value < curMinValue)
                    {
                        curMinValue = grid[i, j].Value;
                    }
                }
            }

            // The border value lies two value ranges below the minimum, e.g. values from 10 to 30
            // give 10 - 20 * 2 = -30, so contours meeting the grid edge close through the border;
            // if all values are equal the range is zero and the border takes that same value.
            minValue = curMinValue - (maxValue - curMinValue) * 2;
            // Shifting by one keeps the border from equalling the no-data value, which
            // GetOriginalGridGeometry matches by exact equality.
            if (minValue == noDataValue)
            {
                minValue -= 1;
            }

            var gridColumns = extensionGrid.GetLength(1);
            var gridRows = extensionGrid.GetLength(0);

            for (int x = 1; x < gridRows - 1; x++)
            {
                extensionGrid[x, 0] = new GridCell(extensionGrid[x, 1].CenterX - xOffset, extensionGrid[x, 1].CenterY, minValue);
                extensionGrid[x, gridColumns - 1] = new GridCell(extensionGrid[x, gridColumns - 2].CenterX + xOffset, extensionGrid[x, gridColumns - 2].CenterY, minValue);
            }

            // Row 0 is placed yOffset above row 1 and the last row yOffset below its neighbour, so
            // this layout expects Y to fall as the row index rises.
            for (int y = 1; y < gridColumns - 1; y++)
            {
                extensionGrid[0, y] = new GridCell(extensionGrid[1, y].CenterX, extensionGrid[1, y].CenterY + yOffset, minValue);
                extensionGrid[gridRows - 1, y] = new GridCell(extensionGrid[gridRows - 2, y].CenterX, extensionGrid[gridRows - 2, y].CenterY - yOffset, minValue);
            }

            // The corners are set on their own because the two loops above cover only inner rows
            // and columns.
            extensionGrid[0, 0] = new GridCell(extensionGrid[1, 1].CenterX - xOffset, extensionGrid[1, 1].CenterY + yOffset, minValue);
            extensionGrid[gridRows - 1, 0] = new GridCell(extensionGrid[gridRows - 2, 1].CenterX - xOffset, extensionGrid[gridRows - 2, 1].CenterY - yOffset, minValue);
            extensionGrid[0, gridColumns - 1] = new GridCell(extensionGrid[1, gridColumns - 2].CenterX + xOffset, extensionGrid[1, gridColumns - 2].CenterY + yOffset, minValue);
            extensionGrid[gridRows - 1, gridColumns - 1] = new GridCell(extensionGrid[gridRows - 2, gridColumns - 2].CenterX + xOffset, extensionGrid[gridRows - 2, gridColumns - 2].CenterY - yOffset, minValue);

            return extensionGrid;
        }

        /// <summary>
        /// Starts one Task per level, each calling ScanGrid with an object array of the grid, the
        /// level, the shared results list and the no-data value; all tasks share one scanner and
        /// one list, and WaitAll returns only when every level has been scanned. With no levels the
        /// task array is empty and an empty list comes back.
        /// </summary>
        private static List<LevelLines> GetIsoLine(GridCell[,] gridPoints, IEnumerable<double> levels, double noDataValue)
        {
            List<LevelLines> results = new List<LevelLines>();
            GridScanner scanner = new GridScanner();

            List<double> isoLineLevels = new List<double>(levels);

            Task[] allTasks = new Task[isoLineLevels.Count];
            for (int i = 0; i < allTasks.Length; i++)
            {
                object[] paras = new object[] { gridPoints, isoLineLevels[i], results, noDataValue };
                allTasks[i] = new Task(scanner.ScanGrid, paras);

                allTasks[i].Start();
            }

            Task.WaitAll(allTasks);
            return results;
        }

        /// <summary>
        /// Builds the clipping outline from the centres of the original grid's four corner cells,
        /// closed by repeating the first vertex, so the padded border lies outside it.
        /// </summary>
        private static IsoLineGeometry GetOriginalGridGeometry(GridCell[,] originalGrid, GridCell[,] extensionGrid, double noDataValue, double minValue)
        {
            Collection<Vertex> gridVertices = new Collection<Vertex>();
            gridVertices.Add(new Vertex(originalGrid[0, 0].CenterX, originalGrid[0, 0].CenterY));
            gridVertices.Add(new Vertex(originalGrid[0, originalGrid.GetLength(1) - 1].CenterX, originalGrid[0, originalGrid.GetLength(1) - 1].CenterY));
            gridVertices.Add(new Vertex(originalGrid[originalGrid.GetLength(0) - 1, originalGrid.GetLength(1) - 1].CenterX, originalGrid[originalGrid.GetLength(0) - 1, originalGrid.GetLength(1) - 1].CenterY));
            gridVertices.Add(new Vertex(originalGrid[originalGrid.GetLength(0) - 1, 0].CenterX, originalGrid[originalGrid.GetLength(0) - 1, 0].CenterY));
            gridVertices.Add(new Vertex(originalGrid[0, 0].CenterX, originalGrid[0, 0].CenterY));

            IsoLineGeometry returnGeometry = IsoLineGeometry.Create(new RingShape(gridVertices).GetWellKnownBinary());

            // With a NaN no-data value equality could never match, so the pass is skipped;
            // otherwise each matching cell of the padded copy takes the border value.
            if (!double.IsNaN(noDataValue))
            {
                for (int i = 0; i < extensionGrid.GetLength(0); i++)
                {
                    for (int j = 0; j < extensionGrid.GetLength(1); j++)
                    {
                        if (extensionGrid[i, j].Value == noDataValue)
                        {
                            extensionGrid[i, j].Value = minValue;
                        }
                    }
                }
            }

            return returnGeometry;
        }

        /// <summary>
        /// features and geometries are parallel by index, and a feature's value column is
        /// overwritten in place when at least one grid point falls in its geometry.
        /// </summary>
        private static void GeneratePolygonAverageValue(Collection<Feature> features, Collection<IsoLineGeometry> geometries, GridCell[,] grid, string dataValueColumnName)
        {
            // Indexes every grid point under a box of 0.000005 either side of its centre, storing
            // the point geometry with its value so the work items need not revisit the grid.
            STRtree<object> gridPointTree = new STRtree<object>();

            for (int i = 0; i < grid.GetLength(0); i++)
            {
                for (int j = 0; j < grid.GetLength(1); j++)
                {
                    var centerX = grid[i, j].CenterX;
                    var centerY = grid[i, j].CenterY;
                    var point = IsoLineGeometry.CreatePoint(centerX, centerY, 0);
                    var envelope = new NetTopologySuite.Geometries.Envelope(centerX - 0.000005, centerX + 0.000005, centerY - 0.000005, centerY + 0.000005);
                    gridPointTree.Insert(envelope, new object[] { point, grid[i, j].Value });
                }
            }

            gridPointTree.Build();

            // Each queued item calls Signal once when it finishes, so Wait returns after all
            // features are processed.
            if (features.Count > 0)
            {
                using CountdownEvent countdown = new CountdownEvent(features.Count);
                for (int i = 0; i < features.Count; i++)
                {
                    object[] paras = new object[] { gridPointTree, features[i], geometries[i], dataValueColumnName, countdown };
                    ThreadPool.QueueUserWorkItem(GenerateEachPolygonAverageValue, paras);
                }
                // Blocks until the last work item of this call signals.
                countdown.Wait();
            }
        }

        /// <summary>
        /// Expects an object array of tree, feature, geometry, column name and countdown in that
        /// order, as GeneratePolygonAverageValue packs it.
        /// </summary>
        private static void GenerateEachPolygonAverageValue(object obj)
        {
            object[] paras = obj as object[];

            STRtree<object> gridPointTree = paras[0] as STRtree<object>;
            CountdownEvent countdown = paras[4] as CountdownEvent;

            Feature feature = paras[1] as Feature;

            var bbx = feature.GetBoundingBox();
            // Envelope arguments are min X, max X, min Y, max Y, taken from the lower-right and
            // upper-left corners of the feature's bounding box.
            var envelope = new NetTopologySuite.Geometries.Envelope(bbx.UpperLeftPoint.X, bbx.LowerRightPoint.X, bbx.LowerRightPoint.Y, bbx.UpperLeftPoint.Y);
            // The tree query only narrows candidates by box; the exact intersection test below
            // decides which points count.
            var containGridPointDataList = gridPointTree.Query(envelope);

            double sum = 0;
            int count = 0;

            if (paras[2] is BaseShape)//Intersects
            {
                var polygonBaseShape = (BaseShape)paras[2];
                foreach (var item in containGridPointDataList)
                {
                    var gridPointData = item as object[];
                    if (polygonBaseShape.Intersects((BaseShape)gridPointData[0]))
                    {
                        count++;
                        sum += (double)gridPointData[1];
                    }
                }
            }
            else if (paras[2] is IsoLineGeometry)
            {
                var polygonIsoLineGeometry = (IsoLineGeometry)paras[2];
                foreach (var item in containGridPointDataList)
                {
                    var gridPointData = item as object[];
                    if (polygonIsoLineGeometry.Intersects((IsoLineGeometry)gridPointData[0]))
                    {
                        count++;
                        sum += (double)gridPointData[1];
                    }
                }
            }

            string dataValueColumnName = paras[3] as string;
            // The mean replaces the level value set earlier, e.g. points valued 2, 4 and 9 give 5;
            // with no point inside, the level value stays.
            if (count != 0)
            {
                feature.ColumnValues[dataValueColumnName] = (sum / count).ToString();
            }

            // Signal is the last step, so Wait in the caller returns only after the column is
            // written.
            countdown.Signal();
        }

        /// <summary>
        /// Turns the scanned lines of every level into rings, orders them and peels them into
        /// non-overlapping polygons clipped to gridGeometry; returned features and geometries stay
        /// parallel for the averaging step.
        /// </summary>
        private static Collection<Feature> GetFeaturesWithPolygon(List<LevelLines> levelLineList, GridCell[,] grid, IsoLineGeometry gridGeometry, string dataValueColumnName)
        {
            Collection<IsoLineGeometry> ringGeometries = new Collection<IsoLineGeometry>();
            // Maps each ring to its working shape, which gains holes as smaller rings inside it
            // are peeled off.
            Dictionary<IsoLineGeometry, IsoLineGeometry> geometriesDict = new Dictionary<IsoLineGeometry, IsoLineGeometry>();
            Collection<double> ringAreas = new Collection<double>();
            Collection<double> ringLevels = new Collection<double>();

            bool originalPolygonIsIncluded = false;
            for (int i = 0; i < levelLineList.Count; i++)
            {
                for (int j = 0; j < levelLineList[i].Lines.Count; j++)
                {
                    Collection<Vertex> vertexCollection = new Collection<Vertex>();
                    for (var k = 0; k < levelLineList[i].Lines[j].Count; k++)
                    {
                        vertexCollection.Add(new Vertex(levelLineList[i].Lines[j][k].CenterX, levelLineList[i].Lines[j][k].CenterY));
                    }
                    var ring = new RingShape(vertexCollection);

                    if (!ring.Validate(ShapeValidationMode.Simple).IsValid)
                    {
                        continue;
                    }

                    IsoLineGeometry ringGeometry = IsoLineGeometry.Create(ring.GetWellKnownBinary());
                    // Only the first ring that encloses the whole grid outline is kept; later ones
                    // would cover the same area.
                    if (ringGeometry.Contains(gridGeometry))
                    {
                        if (originalPolygonIsIncluded)
                        {
                            continue;
                        }
                        else
                        {
                            originalPolygonIsIncluded = true;
                        }
                    }

                    double currentRingArea = ringGeometry.GetArea();
                    // Finds the first stored area smaller than this one so the lists stay in
                    // descending area order, e.g. areas 50 and 20 with a new 30 give index 1 and
                    // the order 50, 30, 20; equal areas go after existing ones.
                    int index = 0;
                    foreach (double area in ringAreas)
                    {
                        if (currentRingArea > area)
                        {
                            break;
                        }
                        index++;
                    }

                    ringGeometries.Insert(index, ringGeometry);
                    geometriesDict.Add(ringGeometry, ringGeometry);
                    ringAreas.Insert(index, currentRingArea);
                    ringLevels.Insert(index, levelLineList[i].LevelValue);
                }
            }

            Collection<Feature> returnFeatures = new Collection<Feature>();
            Collection<IsoLineGeometry> returnGeometries = new Collection<IsoLineGeometry>();
            // rest starts as a separate geometry of the grid outline and tracks the part no
            // polygon has covered yet.
            var rest = IsoLineGeometry.Create(gridGeometry.GetWellKnownBinary());
            while (ringGeometries.Count > 0)
            {
                // Each pass takes the smallest remaining ring as its holed shape; removing the
                // last level keeps the levels aligned with ClipSqlGeometries, which also takes
                // from the end.
                var singleGeometry = ClipSqlGeometries(ringGeometries, geometriesDict);
                singleGeometry = singleGeometry.Intersection(gridGeometry);
                double ringLevel = ringLevels[ringLevels.Count - 1];
                ringLevels.RemoveAt(ringLevels.Count - 1);

                if (!singleGeometry.IsEmpty())
                {
                    Feature polygonAreaFeature = new Feature(singleGeometry.GetWellKnownBinary());
                    polygonAreaFeature.ColumnValues.Add(dataValueColumnName, ringLevel.ToString());

                    // When the last ring is used up, whatever of the outline is still uncovered
                    // becomes an extra feature carrying that ring's level, added before that
                    // ring's own polygon.
                    if (!rest.IsEmpty() && !singleGeometry.Contains(gridGeometry))
                    {
                        rest = rest.Difference(singleGeometry);
                        if (ringGeometries.Count == 0 && !rest.IsEmpty())
                        {
                            Feature restFeature = new Feature(rest.GetWellKnownBinary());
                            restFeature.ColumnValues.Add(dataValueColumnName, polygonAreaFeature.ColumnValues[dataValueColumnName]);
                            returnFeatures.Add(restFeature);
                            returnGeometries.Add(rest);
                        }
                    }

                    returnFeatures.Add(polygonAreaFeature);
                    returnGeometries.Add(singleGeometry);
                }
            }

            GeneratePolygonAverageValue(returnFeatures, returnGeometries, grid, dataValueColumnName);

            return returnFeatures;
        }

        /// <summary>
        /// The last ring is the smallest by area; scanning from the next larger ring outward, the
        /// first ring that contains it is its nearest enclosing ring, and only that ring's working
        /// shape loses the smallest ring as a hole. Outer rings lose that area later, when the
        /// enclosing ring itself is subtracted from them.
        /// </summary>
        private static IsoLineGeometry ClipSqlGeometries(Collection<IsoLineGeometry> ringGeometries, Dictionary<IsoLineGeometry, IsoLineGeometry> geometriesDict)
        {
            var smallestRing = ringGeometries[ringGeometries.Count - 1];
            for (int i = ringGeometries.Count - 2; i >= 0; i--)
            {
                if (ringGeometries[i].Contains(smallestRing))
                {
                    geometriesDict[ringGeometries[i]] = geometriesDict[ringGeometries[i]].Difference(smallestRing);
                    break;
                }
            }

            // The working shape is returned, so holes cut earlier by rings inside it are kept.
            var smallestRingShape = geometriesDict[smallestRing];
            ringGeometries.Remove(smallestRing);
            geometriesDict.Remove(smallestRing);

            return smallestRingShape;
        }
    }
}
