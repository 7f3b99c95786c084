/*
 * Holds a rectangular array of grid cells for contour tracing, plus per-edge flags that decide
 * where a contour line may start, continue and stop. A horizontal edge joins two neighbouring
 * cells in one row, and a vertical edge joins two neighbouring cells in one column. One set of
 * flags records edges already used; the other records barrier edges, which are the outer rim plus
 * every edge touching a no-data cell. The constructor sets the barrier flags; the Permit methods
 * then read both sets, while SignRow, SignColumn and the Continue methods write the used flags.
 * GetEnterPoint and GetIsoIndexRect turn cell indices into interpolated crossing points and 2x2
 * cell squares.
 */
using System;

namespace DalreNia.Core
{
    internal class FunctionGrid
    {
        /// <summary>
        /// Indexed [row, column]; the array passed to the constructor is kept by reference, not
        /// copied, so later changes to it show through here.
        /// </summary>
        private GridCell[,] gridCell;
        /// <summary>
        /// Tolerance, in the cells' X and Y units, below which GetEnterPoint treats a new crossing
        /// point as identical to the previous one.
        /// </summary>
        private const double precision = 0.0000001d;
        /// <summary>
        /// Used flags for horizontal edges, sized [RowCount, ColumnCount - 1]: entry [r, c] is the
        /// edge between cells (r, c) and (r, c + 1). A true entry makes CanThroughRow refuse any
        /// range containing it.
        /// </summary>
        public bool[,] signRowGrid;
        /// <summary>
        /// Used flags for vertical edges, sized [RowCount - 1, ColumnCount]: entry [r, c] is the
        /// edge between cells (r, c) and (r + 1, c).
        /// </summary>
        public bool[,] signColumnGrid;
        /// <summary>
        /// Barrier flags with the same shape and indexing as signRowGrid; this class only ever sets
        /// them to true, for the first and last rows and around no-data cells.
        /// </summary>
        public bool[,] boundaryRowGrid;
        public bool[,] boundaryColumnGrid;
        public int RowCount { get; private set; }
        public int ColumnCount { get; private set; }
        /// <summary>
        /// True when the constructor received a no-data value other than NaN, so cells equal to it
        /// were fenced with barrier edges.
        /// </summary>
        public bool HasNoDatavalue { get; private set; }

        /// <summary>
        /// Builds all edge flags from grid. Passing double.NaN as noDataValue skips the no-data
        /// scan; any other value puts barriers around every cell equal to it.
        /// </summary>
        public FunctionGrid(GridCell[,] grid, double noDataValue)
        {
            // double.Equals is used because NaN == NaN is false, while NaN.Equals(NaN) is true.
            if (!noDataValue.Equals(double.NaN))
            {
                HasNoDatavalue = true;
                CreateFunctionGrid(grid, noDataValue);
            }
            else
            {
                HasNoDatavalue = false;
                CreateFunctionGrid(grid);
            }
        }
        /// <summary>
        /// Marks horizontal edges [lowwerColumnIndex, upperColumnIndex) of rowIndex as used. The
        /// upper bound is exclusive, so (3, 4, r) marks only the edge between columns 3 and 4.
        /// </summary>
        public void SignRow(int lowwerColumnIndex, int upperColumnIndex, int rowIndex)
        {
            for (int columnIndex = lowwerColumnIndex; columnIndex < upperColumnIndex; columnIndex++)
            {
                signRowGrid[rowIndex, columnIndex] = true;
            }
        }
        /// <summary>
        /// Column counterpart of SignRow: marks vertical edges in column ColumnIndex for rows
        /// [lowwerRowIndex, upperRowIndex), upper bound exclusive.
        /// </summary>
        public void SignColumn(int lowwerRowIndex, int upperRowIndex, int ColumnIndex)
        {
            for (int rowIndex = lowwerRowIndex; rowIndex < upperRowIndex; rowIndex++)
            {
                signColumnGrid[rowIndex, ColumnIndex] = true;
            }
        }

        /// <summary>
        /// Decides whether a contour may begin on a horizontal edge. The range must be unused, a
        /// barrier edge must also pass CanEnterBoundaryRow for the given direction, and the iso
        /// value must lie on the edge. Non-barrier edges skip the direction check. Nothing is
        /// marked used here.
        /// </summary>
        public bool PermitEnterRowStart(int lowwerColumnIndex, int upperColumnIndex, int rowIndex, double isoValue, IsoTrackDirection enterDirection)
        {
            bool isPermit = true;
            if (!CanThroughRow(lowwerColumnIndex, upperColumnIndex, rowIndex))
            {
                isPermit = false;
            }
            else if (IsBoundaryRow(lowwerColumnIndex, upperColumnIndex, rowIndex))
            {
                // On a barrier edge, only a direction that leads into a square not fenced on all
                // sides is accepted.
                if (!CanEnterBoundaryRow(lowwerColumnIndex, upperColumnIndex, rowIndex, enterDirection))
                {
                    isPermit = false;
                }
            }
            if (isPermit)
            {
                double leftValue, rightValue;
                if (enterDirection == IsoTrackDirection.Top)
                {
                    leftValue = this.gridCell[rowIndex, upperColumnIndex].Value;
                    rightValue = this.gridCell[rowIndex, lowwerColumnIndex].Value;
                }
                else
                {
                    leftValue = this.gridCell[rowIndex, lowwerColumnIndex].Value;
                    rightValue = this.gridCell[rowIndex, upperColumnIndex].Value;
                }
                // Rejects the edge when the iso value lies outside the two end values, or when
                // both ends are equal. Ends of 10 and 20 accept 10, 15 or 20, but not 25.
                // Rejecting equal ends keeps the divisor in GetEnterPoint nonzero for edges
                // accepted here.
                if (!IsValidIsoValue(leftValue, rightValue, isoValue))
                {
                    isPermit = false;
                }
            }
            return isPermit;
        }
        /// <summary>
        /// Column counterpart of PermitEnterRowStart: the same three checks on a vertical edge,
        /// with Left and Right as the directions CanEnterBoundaryColumn can accept.
        /// </summary>
        public bool PermitEnterColumnStart(int lowwerRowIndex, int upperRowIndex, int ColumnIndex, double isoValue, IsoTrackDirection enterDirection)
        {
            bool isPermit = true;
            if (!CanThroughColumn(lowwerRowIndex, upperRowIndex, ColumnIndex))
            {
                isPermit = false;
            }
            else if (IsBoundaryColumn(lowwerRowIndex, upperRowIndex, ColumnIndex))
            {
                if (!CanEnterBoundaryColumn(lowwerRowIndex, upperRowIndex, ColumnIndex, enterDirection))
                {
                    isPermit = false;
                }
            }
            if (isPermit)
            {
                double leftValue, rightValue;
                if (enterDirection == IsoTrackDirection.Right)
                {
                    leftValue = this.gridCell[upperRowIndex, ColumnIndex].Value;
                    rightValue = this.gridCell[lowwerRowIndex, ColumnIndex].Value;
                }
                else
                {
                    leftValue = this.gridCell[lowwerRowIndex, ColumnIndex].Value;
                    rightValue = this.gridCell[upperRowIndex, ColumnIndex].Value;
                }
                if (!IsValidIsoValue(leftValue, rightValue, isoValue))
                {
                    isPermit = false;
                }
            }
            return isPermit;
        }
        /// <summary>
        /// Like PermitEnterRowStart, except only barrier edges qualify: a rim edge, or an edge
        /// fenced by a no-data cell. Any non-barrier edge returns false.
        /// </summary>
        public bool PermitEnterRowStartOnlyBoundary(int lowwerColumnIndex, int upperColumnIndex, int rowIndex, double isoValue, IsoTrackDirection enterDirection)
        {
            bool isPermit = true;
            if (!CanThroughRow(lowwerColumnIndex, upperColumnIndex, rowIndex))
            {
                isPermit = false;
            }
            // A false set by the used-edge test above is never cleared, because every later branch
            // only assigns false. The result is true only when all four checks pass.
            if (!IsBoundaryRow(lowwerColumnIndex, upperColumnIndex, rowIndex))
            {
                isPermit = false;
            }
            else if (!CanEnterBoundaryRow(lowwerColumnIndex, upperColumnIndex, rowIndex, enterDirection))
            {
                isPermit = false;
            }
            else
            {
                double leftValue, rightValue;
                if (enterDirection == IsoTrackDirection.Top)
                {
                    leftValue = this.gridCell[rowIndex, upperColumnIndex].Value;
                    rightValue = this.gridCell[rowIndex, lowwerColumnIndex].Value;
                }
                else
                {
                    leftValue = this.gridCell[rowIndex, lowwerColumnIndex].Value;
                    rightValue = this.gridCell[rowIndex, upperColumnIndex].Value;
                }
                if (!IsValidIsoValue(leftValue, rightValue, isoValue))
                {
                    isPermit = false;
                }
            }
            return isPermit;
        }
        /// <summary>
        /// Column counterpart of PermitEnterRowStartOnlyBoundary, with the same rule that an
        /// earlier false is never reset.
        /// </summary>
        public bool PermitEnterColumnStartOnlyBoundary(int lowwerRowIndex, int upperRowIndex, int ColumnIndex, double isoValue, IsoTrackDirection enterDirection)
        {
            bool isPermit = true;
            if (!CanThroughColumn(lowwerRowIndex, upperRowIndex, ColumnIndex))
            {
                isPermit = false;
            }
            if (!IsBoundaryColumn(lowwerRowIndex, upperRowIndex, ColumnIndex))
            {
                isPermit = false;
            }
            else if (!CanEnterBoundaryColumn(lowwerRowIndex, upperRowIndex, ColumnIndex, enterDirection))
            {
                isPermit = false;
            }
            else
            {
                double leftValue, rightValue;
                if (enterDirection == IsoTrackDirection.Right)
                {
                    leftValue = this.gridCell[upperRowIndex, ColumnIndex].Value;
                    rightValue = this.gridCell[lowwerRowIndex, ColumnIndex].Value;
                }
                else
                {
                    leftValue = this.gridCell[lowwerRowIndex, ColumnIndex].Value;
                    rightValue = this.gridCell[upperRowIndex, ColumnIndex].Value;
                }
                if (!IsValidIsoValue(leftValue, rightValue, isoValue))
                {
                    isPermit = false;
                }
            }
            return isPermit;
        }
        /// <summary>
        /// Decides whether a contour already being traced may cross a horizontal edge. A used edge
        /// blocks it. A barrier edge also blocks it and is marked used first. An open edge returns
        /// true without being marked.
        /// </summary>
        public bool PermitEnterRowContinue(int lowwerColumnIndex, int upperColumnIndex, int rowIndex)
        {
            bool isPermit = true;
            if (!CanThroughRow(lowwerColumnIndex, upperColumnIndex, rowIndex))
            {
                isPermit = false;
            }
            else if (IsBoundaryRow(lowwerColumnIndex, upperColumnIndex, rowIndex))
            {
                // Because the barrier edge is now marked used, any later PermitEnterRowStart or
                // PermitEnterRowStartOnlyBoundary call on it fails at CanThroughRow.
                SignRow(lowwerColumnIndex, upperColumnIndex, rowIndex);
                isPermit = false;
            }
            return isPermit;
        }
        /// <summary>
        /// Column counterpart of PermitEnterRowContinue, with the same marking of a barrier edge
        /// before refusing.
        /// </summary>
        public bool PermitEnterColumnContinue(int lowwerRowIndex, int upperRowIndex, int ColumnIndex)
        {
            bool isPermit = true;
            if (!CanThroughColumn(lowwerRowIndex, upperRowIndex, ColumnIndex))
            {
                isPermit = false;
            }
            else if (IsBoundaryColumn(lowwerRowIndex, upperRowIndex, ColumnIndex))
            {
                SignColumn(lowwerRowIndex, upperRowIndex, ColumnIndex);
                isPermit = false;
            }
            return isPermit;
        }
        /// <summary>
        /// Returns the point where the iso value crosses between two cells, by linear interpolation
        /// of their centers, or null when that point coincides with previousCell. GetCell takes
        /// (row, column), so each IsoIndexPoint's X is used as the row and Y as the column.
        /// </summary>
        public GridCell GetEnterPoint(double isoValue, IsoIndexPoint enterIndex1, IsoIndexPoint enterIndex2, GridCell previousCell)
        {
            GridCell firstCell = GetCell(enterIndex1.X, enterIndex1.Y);
            GridCell secondCell = GetCell(enterIndex2.X, enterIndex2.Y);
            // Fraction of the way from the first cell toward the second. With values 10 and 20 and
            // iso 12, rate is 2 / 10 = 0.2. If the first center is at X 0 and the second at X 5,
            // the point lands at X 1.
            double rate = Math.Abs(isoValue - firstCell.Value) / Math.Abs(secondCell.Value - firstCell.Value);
            double centerX = firstCell.CenterX * (1 - rate) + secondCell.CenterX * rate;
            double centerY = firstCell.CenterY * (1 - rate) + secondCell.CenterY * rate;

            // The new point carries the iso value itself as its Value.
            GridCell enterPoint = new GridCell(centerX, centerY, isoValue);

            if (previousCell != null)
            {
                // Both coordinates must be within precision (1e-7) of previousCell; a match on X
                // alone is not enough. Null marks such a duplicate point.
                if (Math.Abs(enterPoint.CenterX - previousCell.CenterX) < precision && Math.Abs(enterPoint.CenterY - previousCell.CenterY) < precision)
                {
                    return null;
                }
            }

            return enterPoint;
        }
        /// <summary>
        /// Overload taking (row, column) pairs with no previous point, so it never returns null for
        /// coincidence.
        /// </summary>
        public GridCell GetEnterPoint(double isoValue, int pointIndexX1, int pointIndexY1, int pointIndexX2, int pointIndexY2)
        {
            IsoIndexPoint enterIndex1 = new IsoIndexPoint(pointIndexX1, pointIndexY1);
            IsoIndexPoint enterIndex2 = new IsoIndexPoint(pointIndexX2, pointIndexY2);
            return GetEnterPoint(isoValue, enterIndex1, enterIndex2, null);
        }
        /// <summary>
        /// There is no check beyond the array's own; out-of-range indices throw
        /// IndexOutOfRangeException.
        /// </summary>
        public GridCell GetCell(int rowIndex, int columnIndex)
        {
            return gridCell[rowIndex, columnIndex];
        }
        /// <summary>
        /// Builds the 2x2 cell square whose top-left cell is at row leftTopIndexX, column
        /// leftTopIndexY. Corners go clockwise: top-left, top-right (column + 1), bottom-right (row
        /// + 1, column + 1), bottom-left (row + 1). Valid top-left indices stop one short of the
        /// last row and the last column.
        /// </summary>
        public IsoIndexRectangle GetIsoIndexRect(int leftTopIndexX, int leftTopIndexY)
        {
            IsoIndexRectangle rectangle = new IsoIndexRectangle();
            rectangle.TopLeft = GetCell(leftTopIndexX, leftTopIndexY);
            rectangle.RightTop = GetCell(leftTopIndexX, leftTopIndexY + 1);
            rectangle.BottomRight = GetCell(leftTopIndexX + 1, leftTopIndexY + 1);
            rectangle.LeftBottom = GetCell(leftTopIndexX + 1, leftTopIndexY);
            rectangle.IndexTopLeft = new IsoIndexPoint(leftTopIndexX, leftTopIndexY);
            rectangle.IndexRightTop = new IsoIndexPoint(leftTopIndexX, leftTopIndexY + 1);
            rectangle.IndexBottomRight = new IsoIndexPoint(leftTopIndexX + 1, leftTopIndexY + 1);
            rectangle.IndexLeftBottom = new IsoIndexPoint(leftTopIndexX + 1, leftTopIndexY);
            return rectangle;
        }
        /// <summary>
        /// Stores the grid, sizes the four edge-flag arrays, and turns the outer rim into barriers.
        /// A grid with one column gives horizontal arrays of width zero, so the row loops in that
        /// direction do nothing.
        /// </summary>
        private void CreateFunctionGrid(GridCell[,] grid)
        {
            gridCell = grid;
            RowCount = grid.GetLength(0);
            ColumnCount = grid.GetLength(1);
            //一个网格单元的行比列少1，对于等值线算法来说，唯一有用的是在网格单元内部进入等值线，
            //网格单元之间的行列设置一个布尔值，表示是否有需要进入的等值线，如果有则为true，没有为false
            signRowGrid = new bool[RowCount, ColumnCount - 1];
            // Barrier and used flags share one indexing, so [r, c] names the same edge in both
            // arrays.
            boundaryRowGrid = new bool[RowCount, ColumnCount - 1];
            signColumnGrid = new bool[RowCount - 1, ColumnCount];
            boundaryColumnGrid = new bool[RowCount - 1, ColumnCount];

            //布尔值默认全部初始化为false，对于非无效值而言，步骤不变
            for (int rowIndex = 0; rowIndex < RowCount; rowIndex++)
            {
                InitSignRow(0, ColumnCount - 1, rowIndex);
            }
            for (int columnIndex = 0; columnIndex < ColumnCount; columnIndex++)
            {
                InitSignColumn(0, RowCount - 1, columnIndex);
            }

            //对于网格单元而言，所有行列之间的row或column过滤器，上限和下限处必赋予一个true，表示必须进入的等值线
            SetBoundaryRow(0, ColumnCount - 1, 0); //第一行的上边界，true
            // Together with the call above, every horizontal edge of the top and bottom rows is a
            // barrier. For a 3x4 grid that is 3 edges in each of those two rows.
            SetBoundaryRow(0, ColumnCount - 1, RowCount - 1);//最后一行的下边界，，true
            SetBoundaryColumn(0, RowCount - 1, 0); //第一列的左边界，true
            SetBoundaryColumn(0, RowCount - 1, ColumnCount - 1);//最后一列的右边界，true
        }
        /// <summary>
        /// Builds the plain grid first, because the array sizes and rim barriers are needed. It
        /// then turns into barriers every edge of each 2x2 cell square that has a no-data cell as a
        /// corner. That is four squares for an inner cell, two for a side cell and one for a corner
        /// cell.
        /// </summary>
        private void CreateFunctionGrid(GridCell[,] grid, double noDataValue)
        {
            // 在无效值基础上，若无效值位于网格数组非边界处，那么需要将附近的行列通道过滤器全部设置为true，不能通过；
            // 若无效值位于边界或角点处，同样需要将其附近朝向网格内部的行列通道过滤器设置为true。
            CreateFunctionGrid(grid);
            for (int rowIndex = 0; rowIndex < RowCount; rowIndex++)
            {
                for (int ColumnIndex = 0; ColumnIndex < ColumnCount; ColumnIndex++)
                {
                    // Exact equality, so a value that differs from noDataValue by rounding counts
                    // as data. For an inner cell at (2, 3), the barriers are the horizontal edges
                    // in rows 1, 2 and 3 spanning columns 2 to 4, and the vertical edges in
                    // columns 2, 3 and 4 spanning rows 1 to 3: twelve edges.
                    if (grid[rowIndex, ColumnIndex].Value == noDataValue)
                    {
                        // The corner test must come first, because a corner cell would also match
                        // the side and top/bottom tests below.
                        if ((rowIndex == 0 || rowIndex == RowCount - 1) && (ColumnIndex == 0 || ColumnIndex == ColumnCount - 1))
                        {
                            //位于角点
                            if (rowIndex == 0 && ColumnIndex == 0)
                            {
                                // Top-left corner: the square's top and left edges are already rim
                                // barriers, so only its bottom edge (row 1) and right edge (column
                                // 1) are added.
                                SetBoundaryRow(ColumnIndex, ColumnIndex + 1, rowIndex + 1);
                                SetBoundaryColumn(rowIndex, rowIndex + 1, ColumnIndex + 1);
                            }
                            else if (rowIndex == 0 && ColumnIndex == ColumnCount - 1)
                            {
                                SetBoundaryRow(ColumnIndex - 1, ColumnIndex, rowIndex + 1);
                                SetBoundaryColumn(rowIndex, rowIndex + 1, ColumnIndex - 1);
                            }
                            else if (rowIndex == RowCount - 1 && ColumnIndex == 0)
                            {
                                SetBoundaryRow(ColumnIndex, ColumnIndex + 1, rowIndex - 1);
                                SetBoundaryColumn(rowIndex - 1, rowIndex, ColumnIndex + 1);
                            }
                            else
                            {
                                SetBoundaryRow(ColumnIndex - 1, ColumnIndex, rowIndex - 1);
                                SetBoundaryColumn(rowIndex - 1, rowIndex, ColumnIndex - 1);
                            }
                        }
                        else if (ColumnIndex == 0 || ColumnIndex == ColumnCount - 1)
                        {
                            //位于左右边界
                            if (ColumnIndex == 0)
                            {
                                // Left-side cell: column 0 is already a rim barrier. This adds
                                // three horizontal edges and the vertical edges in columns 0 and 1
                                // spanning rows r - 1 to r + 1. rowIndex is at least 1 here, since
                                // corners were handled above.
                                SetBoundaryRow(ColumnIndex, ColumnIndex + 1, rowIndex - 1);
                                SetBoundaryRow(ColumnIndex, ColumnIndex + 1, rowIndex);
                                SetBoundaryRow(ColumnIndex, ColumnIndex + 1, rowIndex + 1);
                                SetBoundaryColumn(rowIndex - 1, rowIndex + 1, ColumnIndex);
                                SetBoundaryColumn(rowIndex - 1, rowIndex + 1, ColumnIndex + 1);
                            }
                            else
                            {
                                SetBoundaryRow(ColumnIndex - 1, ColumnIndex, rowIndex - 1);
                                SetBoundaryRow(ColumnIndex - 1, ColumnIndex, rowIndex);
                                SetBoundaryRow(ColumnIndex - 1, ColumnIndex, rowIndex + 1);
                                SetBoundaryColumn(rowIndex - 1, rowIndex + 1, ColumnIndex - 1);
                                SetBoundaryColumn(rowIndex - 1, rowIndex + 1, ColumnIndex);
                            }
                        }
                        else if (rowIndex == 0 || rowIndex == RowCount - 1)
                        {
                            //位于最顶和最后一行
                            if (rowIndex == 0)
                            {
                                // Top-row cell: the two squares below it gain their bottom edges
                                // in row 1 and three vertical edges between rows 0 and 1.
                                // ColumnIndex - 1 stays non-negative, since corners were excluded.
                                SetBoundaryRow(ColumnIndex - 1, ColumnIndex + 1, rowIndex);
                                SetBoundaryRow(ColumnIndex - 1, ColumnIndex + 1, rowIndex + 1);
                                SetBoundaryColumn(rowIndex, rowIndex + 1, ColumnIndex - 1);
                                SetBoundaryColumn(rowIndex, rowIndex + 1, ColumnIndex);
                                SetBoundaryColumn(rowIndex, rowIndex + 1, ColumnIndex + 1);
                            }
                            else
                            {
                                SetBoundaryRow(ColumnIndex - 1, ColumnIndex + 1, rowIndex - 1);
                                SetBoundaryRow(ColumnIndex - 1, ColumnIndex + 1, rowIndex);
                                SetBoundaryColumn(rowIndex - 1, rowIndex, ColumnIndex - 1);
                                SetBoundaryColumn(rowIndex - 1, rowIndex, ColumnIndex);
                                SetBoundaryColumn(rowIndex - 1, rowIndex, ColumnIndex + 1);
                            }
                        }
                        else
                        {
                            //位于中间
                            SetBoundaryRow(ColumnIndex - 1, ColumnIndex + 1, rowIndex - 1);
                            SetBoundaryRow(ColumnIndex - 1, ColumnIndex + 1, rowIndex);
                            SetBoundaryRow(ColumnIndex - 1, ColumnIndex + 1, rowIndex + 1);
                            SetBoundaryColumn(rowIndex - 1, rowIndex + 1, ColumnIndex - 1);
                            SetBoundaryColumn(rowIndex - 1, rowIndex + 1, ColumnIndex);
                            SetBoundaryColumn(rowIndex - 1, rowIndex + 1, ColumnIndex + 1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True when none of the horizontal edges [lowwerColumnIndex, upperColumnIndex) in rowIndex
        /// is used. An empty range gives true.
        /// </summary>
        private bool CanThroughRow(int lowwerColumnIndex, int upperColumnIndex, int rowIndex)
        {
            bool canThrough = true;
            for (int columnIndex = lowwerColumnIndex; columnIndex < upperColumnIndex; columnIndex++)
            {
                if (signRowGrid[rowIndex, columnIndex])
                {
                    canThrough = false;
                    break;
                }
            }
            return canThrough;
        }
        /// <summary>
        /// Column counterpart of CanThroughRow, checking signColumnGrid over rows [lowwerRowIndex,
        /// upperRowIndex).
        /// </summary>
        private bool CanThroughColumn(int lowwerRowIndex, int upperRowIndex, int ColumnIndex)
        {
            bool canThrough = true;
            for (int rowIndex = lowwerRowIndex; rowIndex < upperRowIndex; rowIndex++)
            {
                if (signColumnGrid[rowIndex, ColumnIndex])
                {
                    canThrough = false;
                    break;
                }
            }
            return canThrough;
        }
        /// <summary>
        /// True only when every edge in the range is a barrier; a single open edge gives false, and
        /// an empty range gives true.
        /// </summary>
        private bool IsBoundaryRow(int lowwerColumnIndex, int upperColumnIndex, int rowIndex)
        {
            bool isBoundary = true;
            for (int columnIndex = lowwerColumnIndex; columnIndex < upperColumnIndex; columnIndex++)
            {
                if (!boundaryRowGrid[rowIndex, columnIndex])
                {
                    isBoundary = false;
                    break;
                }
            }
            return isBoundary;
        }
        /// <summary>
        /// Column counterpart of IsBoundaryRow.
        /// </summary>
        private bool IsBoundaryColumn(int lowwerRowIndex, int upperRowIndex, int ColumnIndex)
        {
            bool isBoundary = true;
            for (int rowIndex = lowwerRowIndex; rowIndex < upperRowIndex; rowIndex++)
            {
                if (!boundaryColumnGrid[rowIndex, ColumnIndex])
                {
                    isBoundary = false;
                    break;
                }
            }
            return isBoundary;
        }
        /// <summary>
        /// Decides whether a barrier horizontal edge may start a contour. Top enters the square
        /// below the edge (rows rowIndex to rowIndex + 1) and Bottom enters the square above. Entry
        /// is refused when that square's other three sides are also barriers, as next to a no-data
        /// cell. Left or Right always gives false.
        /// </summary>
        private bool CanEnterBoundaryRow(int lowwerColumnIndex, int upperColumnIndex, int rowIndex, IsoTrackDirection enterDirection)
        {
            bool canEnter = false;

            // Row 0 has no square above it, so only Top can lead into the grid; likewise the last
            // row accepts only Bottom.
            if (rowIndex == 0)
            {
                if (enterDirection == IsoTrackDirection.Top)
                {
                    if (!(IsBoundaryRow(lowwerColumnIndex, upperColumnIndex, rowIndex + 1)
                        && IsBoundaryColumn(rowIndex, rowIndex + 1, lowwerColumnIndex)
                        && IsBoundaryColumn(rowIndex, rowIndex + 1, upperColumnIndex)))
                    {
                        canEnter = true;
                    }
                }
            }
            else if (rowIndex == RowCount - 1)
            {
                if (enterDirection == IsoTrackDirection.Bottom)
                {
                    if (!(IsBoundaryRow(lowwerColumnIndex, upperColumnIndex, rowIndex - 1)
                        && IsBoundaryColumn(rowIndex - 1, rowIndex, lowwerColumnIndex)
                        && IsBoundaryColumn(rowIndex - 1, rowIndex, upperColumnIndex)))
                    {
                        canEnter = true;
                    }
                }
            }
            else
            {
                // An inner barrier row, such as one bordering a no-data cell, can be entered from
                // either side. Each side is refused only when the square on that side is fenced on
                // its other three sides.
                if (enterDirection == IsoTrackDirection.Top)
                {
                    if (!(IsBoundaryRow(lowwerColumnIndex, upperColumnIndex, rowIndex + 1)
                        && IsBoundaryColumn(rowIndex, rowIndex + 1, lowwerColumnIndex)
                        && IsBoundaryColumn(rowIndex, rowIndex + 1, upperColumnIndex)))
                    {
                        canEnter = true;
                    }
                }
                else if (enterDirection == IsoTrackDirection.Bottom)
                {
                    if (!(IsBoundaryRow(lowwerColumnIndex, upperColumnIndex, rowIndex - 1)
                        && IsBoundaryColumn(rowIndex - 1, rowIndex, lowwerColumnIndex)
                        && IsBoundaryColumn(rowIndex - 1, rowIndex, upperColumnIndex)))
                    {
                        canEnter = true;
                    }
                }
            }

            return canEnter;
        }
        /// <summary>
        /// Column counterpart of CanEnterBoundaryRow. Left enters the square to the right (columns
        /// ColumnIndex to ColumnIndex + 1) and Right enters the square to the left. Column 0
        /// accepts only Left, the last column only Right, and Top or Bottom always gives false.
        /// </summary>
        private bool CanEnterBoundaryColumn(int lowwerRowIndex, int upperRowIndex, int ColumnIndex, IsoTrackDirection enterDirection)
        {
            bool canEnter = false;

            if (ColumnIndex == 0)
            {
                if (enterDirection == IsoTrackDirection.Left)
                {
                    // For ColumnIndex 0 and rows 2 to 3, entry is refused when the column 1 edge
                    // between rows 2 and 3 and the row edges at rows 2 and 3 between columns 0 and
                    // 1 are all barriers.
                    if (!(IsBoundaryColumn(lowwerRowIndex, upperRowIndex, ColumnIndex + 1)
                        && IsBoundaryRow(ColumnIndex, ColumnIndex + 1, lowwerRowIndex)
                        && IsBoundaryRow(ColumnIndex, ColumnIndex + 1, upperRowIndex)))
                    {
                        canEnter = true;
                    }
                }
            }
            else if (ColumnIndex == ColumnCount - 1)
            {
                if (enterDirection == IsoTrackDirection.Right)
                {
                    if (!(IsBoundaryColumn(lowwerRowIndex, upperRowIndex, ColumnIndex - 1)
                        && IsBoundaryRow(ColumnIndex - 1, ColumnIndex, lowwerRowIndex)
                        && IsBoundaryRow(ColumnIndex - 1, ColumnIndex, upperRowIndex)))
                    {
                        canEnter = true;
                    }
                }
            }
            else
            {
                if (enterDirection == IsoTrackDirection.Left)
                {
                    if (!(IsBoundaryColumn(lowwerRowIndex, upperRowIndex, ColumnIndex + 1)
                        && IsBoundaryRow(ColumnIndex, ColumnIndex + 1, lowwerRowIndex)
                        && IsBoundaryRow(ColumnIndex, ColumnIndex + 1, upperRowIndex)))
                    {
                        canEnter = true;
                    }
                }
                else if (enterDirection == IsoTrackDirection.Right)
                {
                    if (!(IsBoundaryColumn(lowwerRowIndex, upperRowIndex, ColumnIndex - 1)
                        && IsBoundaryRow(ColumnIndex - 1, ColumnIndex, lowwerRowIndex)
                        && IsBoundaryRow(ColumnIndex - 1, ColumnIndex, upperRowIndex)))
                    {
                        canEnter = true;
                    }
                }
            }

            return canEnter;
        }
        /// <summary>
        /// Marks horizontal edges [lowwerColumnIndex, upperColumnIndex) of rowIndex as barriers.
        /// The upper bound is exclusive, so (c - 1, c + 1, r) marks the two edges on either side of
        /// column c.
        /// </summary>
        private void SetBoundaryRow(int lowwerColumnIndex, int upperColumnIndex, int rowIndex)
        {
            for (int columnIndex = lowwerColumnIndex; columnIndex < upperColumnIndex; columnIndex++)
            {
                boundaryRowGrid[rowIndex, columnIndex] = true;
            }
        }
        /// <summary>
        /// Column counterpart of SetBoundaryRow: (r - 1, r + 1, c) marks the vertical edges just
        /// above and below row r in column c.
        /// </summary>
        private void SetBoundaryColumn(int lowwerRowIndex, int upperRowIndex, int ColumnIndex)
        {
            for (int rowIndex = lowwerRowIndex; rowIndex < upperRowIndex; rowIndex++)
            {
                boundaryColumnGrid[rowIndex, ColumnIndex] = true;
            }
        }
        /// <summary>
        /// Sets the horizontal used flags in the range to false; the constructor calls it over each
        /// whole row before any tracing.
        /// </summary>
        private void InitSignRow(int lowwerColumnIndex, int upperColumnIndex, int rowIndex)
        {
            for (int columnIndex = lowwerColumnIndex; columnIndex < upperColumnIndex; columnIndex++)
            {
                signRowGrid[rowIndex, columnIndex] = false;
            }
        }
        /// <summary>
        /// Column counterpart of InitSignRow, called over each whole column at construction.
        /// </summary>
        private void InitSignColumn(int lowwerRowIndex, int upperRowIndex, int ColumnIndex)
        {
            for (int rowIndex = lowwerRowIndex; rowIndex < upperRowIndex; rowIndex++)
            {
                signColumnGrid[rowIndex, ColumnIndex] = false;
            }
        }
        /// <summary>
        /// True when destIsoValue lies on the segment between the two values: strictly between them
        /// in either order, or equal to one end as long as the ends differ. (10, 20, 15) and (20,
        /// 10, 10) give true; (10, 10, 10) and (10, 20, 25) give false. A NaN destIsoValue gives
        /// false, because every comparison with NaN is false.
        /// </summary>
        private static bool IsValidIsoValue(double isoValue1, double isoValue2, double destIsoValue)
        {
            if ((destIsoValue < isoValue1 && destIsoValue > isoValue2)
                 || (destIsoValue > isoValue1 && destIsoValue < isoValue2)
                 || ((destIsoValue == isoValue1 || destIsoValue == isoValue2) && isoValue1 != isoValue2))
            {
                return true;
            }
            return false;
        }
    }
}
