/*
 * Checks FunctionGrid's edge bookkeeping on tiny grids: which edges a line may start from or
 * continue through, how marking an edge blocks it, how the border and no-data cells limit entry,
 * and where GetEnterPoint interpolates.
 */
using DalreNia.Core;
using Xunit;

namespace DalreNia.Core.Tests
{
    public class FunctionGridTests
    {
        /// <summary>
        /// Row 0 sits at Y 0, each later row lies 10 lower, and X = column * 10, so coordinates can
        /// be checked by hand.
        /// </summary>
        private static FunctionGrid Grid(double[,] values, double noDataValue)
        {
            GridCell[,] grid = new GridCell[values.GetLength(0), values.GetLength(1)];
            for (int row = 0; row < values.GetLength(0); row++)
            {
                for (int column = 0; column < values.GetLength(1); column++)
                {
                    grid[row, column] = new GridCell(column * 10, -row * 10, values[row, column]);
                }
            }
            return new FunctionGrid(grid, noDataValue);
        }

        [Fact]
        public void InnerEdge_IsCrossedOnlyWhenItStraddlesTheLevelAndIsNotCrossedYet()
        {
            FunctionGrid grid = Grid(new double[,] { { 0, 0, 0 }, { 0, 10, 10 }, { 0, 0, 0 } }, double.NaN);

            // In row 1, the edge from column 0 to 1 joins 0 and 10, so it straddles 5. The edge
            // from column 1 to 2 joins 10 and 10, so it fails at level 5 and also at 10, a value
            // it only touches.
            Assert.True(grid.PermitEnterRowStart(0, 1, 1, 5, IsoTrackDirection.Top));
            Assert.False(grid.PermitEnterRowStart(1, 2, 1, 5, IsoTrackDirection.Top));
            Assert.False(grid.PermitEnterRowStart(1, 2, 1, 10, IsoTrackDirection.Top));
            Assert.True(grid.PermitEnterRowContinue(0, 1, 1));

            grid.SignRow(0, 1, 1);
            Assert.False(grid.PermitEnterRowStart(0, 1, 1, 5, IsoTrackDirection.Top));
            Assert.False(grid.PermitEnterRowContinue(0, 1, 1));
        }

        [Fact]
        public void OuterEdge_IsEnteredOnlyFromInsideTheGridAndStopsALineThatReachesIt()
        {
            FunctionGrid grid = Grid(new double[,] { { 0, 10, 0 }, { 10, 0, 10 }, { 0, 10, 0 } }, double.NaN);

            // An outer row edge may be entered only towards the grid: Top from row 0, or Bottom
            // from the last row. Inner row 1 is never a boundary start here.
            Assert.True(grid.PermitEnterRowStartOnlyBoundary(0, 1, 0, 5, IsoTrackDirection.Top));
            Assert.False(grid.PermitEnterRowStartOnlyBoundary(0, 1, 0, 5, IsoTrackDirection.Bottom));
            Assert.True(grid.PermitEnterRowStartOnlyBoundary(0, 1, 2, 5, IsoTrackDirection.Bottom));
            Assert.False(grid.PermitEnterRowStartOnlyBoundary(0, 1, 2, 5, IsoTrackDirection.Top));
            Assert.True(grid.PermitEnterColumnStartOnlyBoundary(0, 1, 0, 5, IsoTrackDirection.Left));
            Assert.False(grid.PermitEnterColumnStartOnlyBoundary(0, 1, 0, 5, IsoTrackDirection.Right));
            Assert.True(grid.PermitEnterColumnStartOnlyBoundary(0, 1, 2, 5, IsoTrackDirection.Right));
            Assert.False(grid.PermitEnterRowStartOnlyBoundary(0, 1, 1, 5, IsoTrackDirection.Top));

            // Reaching the boundary ends the line there, and no line starts on it afterwards.
            Assert.False(grid.PermitEnterColumnContinue(0, 1, 2));
            // This edge passed the start check above, so the Continue call just before must have
            // left it marked.
            Assert.False(grid.PermitEnterColumnStartOnlyBoundary(0, 1, 2, 5, IsoTrackDirection.Right));
        }

        [Fact]
        public void BoundaryStart_IsRefusedOnlyWhenTheCellBehindIsClosedOff()
        {
            // The no-data point (1, 1) closes off every cell round it. Cell (2, 0) keeps a free
            // right edge, so it may be entered from the last row below it and from row 2 above it.
            FunctionGrid grid = Grid(new double[,] { { 0, 10, 0 }, { 0, -9999, 0 }, { 0, 10, 0 }, { 0, 10, 0 } }, -9999);

            Assert.True(grid.PermitEnterRowStartOnlyBoundary(0, 1, 3, 5, IsoTrackDirection.Bottom));
            // Row 2 is an inner row, but the cell above it has the no-data corner (1, 1). It
            // therefore counts as a boundary that may be entered only by Top, into cell (2, 0).
            Assert.True(grid.PermitEnterRowStartOnlyBoundary(0, 1, 2, 5, IsoTrackDirection.Top));
            Assert.False(grid.PermitEnterRowStartOnlyBoundary(0, 1, 2, 5, IsoTrackDirection.Bottom));
        }

        [Fact]
        public void GetEnterPoint_InterpolatesAlongTheEdgeAndSkipsARepeatedPoint()
        {
            FunctionGrid grid = Grid(new double[,] { { 10, 20 }, { 30, 40 } }, double.NaN);

            // At level 12, the edge from 10 at X 0 to 20 at X 10 gives rate 0.2, so X = 2. At
            // level 35, the vertical edge from 20 to 40 gives rate 0.75, so Y = -7.5.
            GridCell point = grid.GetEnterPoint(12, 0, 0, 0, 1);
            Assert.Equal(2, point.CenterX, 9);
            Assert.Equal(0, point.CenterY, 9);
            Assert.Equal(12, point.Value);

            Assert.Equal(-7.5, grid.GetEnterPoint(35, 0, 1, 1, 1).CenterY, 9);
            // With the last point passed in as the previous one, the same edge yields null, and
            // TraceLine adds nothing in that case.
            Assert.Null(grid.GetEnterPoint(12, new IsoIndexPoint(0, 0), new IsoIndexPoint(0, 1), point));
        }
    }
}
