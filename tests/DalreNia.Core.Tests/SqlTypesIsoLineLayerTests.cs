/*
 * Runs SqlTypesIsoLineLayer over a 6 x 6 hill and checks the geometry it returns. Filled bands
 * must stay inside the 50 x 50 outline, overlap only along edges, sum to its area, and carry the
 * mean of the grid points they touch. Every line vertex must sit at its interpolated place on a
 * straddling data edge, and no segment may cross a cell with a no-data corner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DalreNia.Core;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using Xunit;

namespace DalreNia.Core.Tests
{
    public class SqlTypesIsoLineLayerTests
    {
        private const double NoData = -9999;
        /// <summary>
        /// Hill values are only 96, 80, 64, 48, 32 and 0, so each level lies strictly between two
        /// of them and no grid point sits exactly on a level.
        /// </summary>
        private static readonly double[] Levels = { 30.5, 60.5, 90.5 };

        /// <summary>
        /// 6 x 6 points 10 apart, rows from the top (Y 50) down: a hill of 96 in the middle that
        /// falls to 0 at the corners, so the lowest level runs off the edges.
        /// </summary>
        private static GridCell[,] Hill(params (int Row, int Column)[] noDataPoints)
        {
            GridCell[,] grid = new GridCell[6, 6];
            for (int row = 0; row < 6; row++)
            {
                for (int column = 0; column < 6; column++)
                {
                    double dx = column - 2.5, dy = row - 2.5;
                    grid[row, column] = new GridCell(column * 10, 50 - row * 10, 100 - 8 * (dx * dx + dy * dy));
                }
            }
            // No-data points overwrite the built value in place; calling Hill() with no arguments
            // leaves every point as data.
            foreach ((int row, int column) in noDataPoints)
            {
                grid[row, column].Value = NoData;
            }
            return grid;
        }

        private static Collection<Feature> Features(GridCell[,] grid, IsoLineType isoLineType, double noDataValue = double.NaN)
        {
            return new SqlTypesIsoLineLayer(grid, Levels) { IsoLineType = isoLineType, NoDataValue = noDataValue }.GetIsoLineFeatures();
        }

        private static Geometry Shape(Feature feature)
        {
            return new WKBReader().Read(feature.GetWellKnownBinary());
        }

        private static List<Geometry> AssertBandsTileTheOutline(Collection<Feature> bands)
        {
            // Every grid centre lies in this square from 0 to 50 on both axes, which has an area
            // of 2500.
            Polygon outline = new Polygon(new LinearRing(new[] { new Coordinate(0, 50), new Coordinate(50, 50), new Coordinate(50, 0), new Coordinate(0, 0), new Coordinate(0, 50) }));
            List<Geometry> shapes = bands.Select(Shape).ToList();
            Assert.True(shapes.Count > 1);
            foreach (Geometry shape in shapes)
            {
                Assert.True(shape is Polygon || shape is MultiPolygon);
                Assert.True(outline.Buffer(1e-9).Covers(shape));
            }
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Assert.True(shapes[i].Intersection(shapes[j]).Area < 1e-9);
                }
            }
            // Bands that lie inside the outline and do not overlap, yet sum to 2500, leave no gap.
            Assert.Equal(outline.Area, shapes.Sum(s => s.Area), 6);
            return shapes;
        }

        /// <summary>
        /// Asserts that the point lies on the edge between two neighbouring data points whose
        /// values straddle the level, where linear interpolation puts it.
        /// </summary>
        private static void AssertOnInterpolatedEdge(GridCell[,] grid, double level, Coordinate point)
        {
            bool found = false;
            for (int row = 0; row < 6; row++)
            {
                for (int column = 0; column < 6; column++)
                {
                    foreach (GridCell next in new[] { column < 5 ? grid[row, column + 1] : null, row < 5 ? grid[row + 1, column] : null })
                    {
                        GridCell first = grid[row, column];
                        // A negative product means the two values lie on opposite sides of the
                        // level; an equal value or a no-data end never counts.
                        if (next == null || first.Value == NoData || next.Value == NoData || (level - first.Value) * (level - next.Value) >= 0)
                        {
                            continue;
                        }
                        double rate = (level - first.Value) / (next.Value - first.Value);
                        // For example, grid[0, 0] = 0 at (0, 50) and grid[0, 1] = 32 at (10, 50)
                        // give rate 30.5 / 32 = 0.953125 at level 30.5, so the point must be
                        // (9.53125, 50).
                        found |= Math.Abs(first.CenterX + (next.CenterX - first.CenterX) * rate - point.X) < 1e-9
                            && Math.Abs(first.CenterY + (next.CenterY - first.CenterY) * rate - point.Y) < 1e-9;
                    }
                }
            }
            Assert.True(found, $"({point.X}, {point.Y}) at {level} lies on no edge at its interpolated place");
        }

        [Fact]
        public async Task FilledPolygon_GivesBandsThatTileTheGridAndHoldTheMeanOfTheCellsTheyTouch()
        {
            GridCell[,] grid = Hill();
            // Several calls at once, as each waits for its own averages.
            Task<Collection<Feature>>[] calls = Enumerable.Range(0, 8).Select(_ => Task.Run(() => Features(grid, IsoLineType.FilledPolygon))).ToArray();
            // WaitAsync turns a hang in any of the eight parallel calls into a failure after 30
            // seconds.
            Collection<Feature>[] results = await Task.WhenAll(calls).WaitAsync(TimeSpan.FromSeconds(30));

            foreach (Collection<Feature> bands in results)
            {
                List<Geometry> shapes = AssertBandsTileTheOutline(bands);
                for (int i = 0; i < bands.Count; i++)
                {
                    // Intersects also counts points on a band's boundary, so a point on a shared
                    // border can enter the averages of both bands.
                    List<double> touched = grid.Cast<GridCell>().Where(c => shapes[i].Intersects(new Point(c.CenterX, c.CenterY))).Select(c => c.Value).ToList();
                    Assert.NotEmpty(touched);
                    Assert.Equal(touched.Average(), double.Parse(bands[i].ColumnValues["Value"]), 9);
                }
            }
        }

        [Fact]
        public void LinesOnly_GivesClosedLinesRoundTheHilltopAndOpenLinesOffTheEdge()
        {
            GridCell[,] grid = Hill();
            Collection<Feature> lines = Features(grid, IsoLineType.LinesOnly);

            foreach (double level in Levels)
            {
                // Lines are matched by their text, so the level must have been written with the
                // same ToString formatting.
                List<Coordinate[]> levelLines = lines.Where(f => f.ColumnValues["Value"] == level.ToString()).Select(f => Shape(f).Coordinates).ToList();
                Assert.NotEmpty(levelLines);
                foreach (Coordinate[] line in levelLines)
                {
                    // Exact comparison works because interpolating along a border edge keeps its
                    // fixed coordinate exact, as in Y = 50 + (50 - 50) * rate.
                    bool onOuterEdge(Coordinate c) => c.X == 0 || c.X == 50 || c.Y == 0 || c.Y == 50;
                    // The lowest level runs off the grid near each corner; the others circle the top.
                    if (level == Levels[0])
                    {
                        Assert.True(onOuterEdge(line[0]) && onOuterEdge(line[line.Length - 1]) && !line[0].Equals2D(line[line.Length - 1]));
                    }
                    else
                    {
                        Assert.True(line.Length > 4 && line[0].Equals2D(line[line.Length - 1]));
                    }
                    foreach (Coordinate point in line)
                    {
                        AssertOnInterpolatedEdge(grid, level, point);
                    }
                }
            }
            // Only the four corners lie below 30.5, giving one open line per corner. Values of 64
            // and above fill the inner 4 x 4 block and 96 fills the middle 2 x 2, each ringed by
            // one closed line, so 4 + 1 + 1 = 6.
            Assert.Equal(6, lines.Count);
        }

        [Fact]
        public void LinesOnly_KeepsOutOfEveryCellWithANoDataCorner_OnTheEdgeToo()
        {
            GridCell[,] grid = Hill((2, 3), (0, 4));
            Collection<Feature> lines = Features(grid, IsoLineType.LinesOnly, NoData);

            foreach (double level in Levels)
            {
                Assert.Contains(lines, f => f.ColumnValues["Value"] == level.ToString());
            }
            foreach (Feature feature in lines)
            {
                Coordinate[] line = Shape(feature).Coordinates;
                foreach (Coordinate point in line)
                {
                    AssertOnInterpolatedEdge(grid, double.Parse(feature.ColumnValues["Value"]), point);
                }
                for (int k = 1; k < line.Length; k++)
                {
                    // The segment's midpoint finds its cell: column = floor(midX / 10) and row =
                    // floor((50 - midY) / 10). The segment from (9.53125, 50) to (0, 40.46875)
                    // gives cell (0, 0).
                    int column = (int)Math.Floor((line[k - 1].X + line[k].X) / 20);
                    int row = (int)Math.Floor((100 - line[k - 1].Y - line[k].Y) / 20);
                    Assert.DoesNotContain(NoData, new[] { grid[row, column], grid[row, column + 1], grid[row + 1, column], grid[row + 1, column + 1] }.Select(c => c.Value));
                }
            }
        }

        [Fact]
        public void FilledPolygon_StillTilesTheGridRoundNoDataPoints()
        {
            // The bands must still cover the whole outline even though two of the points hold no
            // data.
            GridCell[,] grid = Hill((2, 3), (0, 4));
            AssertBandsTileTheOutline(Features(grid, IsoLineType.FilledPolygon, NoData));
            // The caller's grid keeps its values.
            Assert.Equal(Hill((2, 3), (0, 4)).Cast<GridCell>().Select(c => c.Value), grid.Cast<GridCell>().Select(c => c.Value));
        }
    }
}
