using System.Collections.Generic;

namespace DalreNia.Core
{
    /// <summary>
    /// Traces every contour line of one level through a grid. One scanner may serve several
    /// levels at once, so all state of a scan stays inside the call.
    /// </summary>
    internal class GridScanner
    {
        /// <summary>
        /// paras holds the grid, the level, the shared List&lt;LevelLines&gt; that receives the
        /// result, and the no-data value.
        /// </summary>
        public void ScanGrid(object paras)
        {
            object[] parameters = (object[])paras;
            GridCell[,] grid = (GridCell[,])parameters[0];
            double level = (double)parameters[1];
            List<LevelLines> results = (List<LevelLines>)parameters[2];
            double noDataValue = (double)parameters[3];

            FunctionGrid functionGrid = new FunctionGrid(grid, noDataValue);
            LevelLines levelLines = new LevelLines() { LevelValue = level, Lines = new List<List<GridCell>>() };

            // Lines that start on a boundary come first, so that only closed lines are left after.
            for (int rowIndex = 0; rowIndex < functionGrid.RowCount; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < functionGrid.ColumnCount - 1; columnIndex++)
                {
                    foreach (IsoTrackDirection enterDirection in new[] { IsoTrackDirection.Top, IsoTrackDirection.Bottom })
                    {
                        if (functionGrid.PermitEnterRowStartOnlyBoundary(columnIndex, columnIndex + 1, rowIndex, level, enterDirection))
                        {
                            levelLines.Lines.Add(TraceLine(functionGrid, level, rowIndex, columnIndex, enterDirection));
                        }
                    }
                }
            }
            for (int columnIndex = 0; columnIndex < functionGrid.ColumnCount; columnIndex++)
            {
                for (int rowIndex = 0; rowIndex < functionGrid.RowCount - 1; rowIndex++)
                {
                    foreach (IsoTrackDirection enterDirection in new[] { IsoTrackDirection.Left, IsoTrackDirection.Right })
                    {
                        if (functionGrid.PermitEnterColumnStartOnlyBoundary(rowIndex, rowIndex + 1, columnIndex, level, enterDirection))
                        {
                            levelLines.Lines.Add(TraceLine(functionGrid, level, rowIndex, columnIndex, enterDirection));
                        }
                    }
                }
            }
            // Every closed line crosses some row edge, so the row edges are enough to find them.
            for (int rowIndex = 0; rowIndex < functionGrid.RowCount; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < functionGrid.ColumnCount - 1; columnIndex++)
                {
                    if (functionGrid.PermitEnterRowStart(columnIndex, columnIndex + 1, rowIndex, level, IsoTrackDirection.Top))
                    {
                        levelLines.Lines.Add(TraceLine(functionGrid, level, rowIndex, columnIndex, IsoTrackDirection.Top));
                    }
                }
            }

            lock (results)
            {
                results.Add(levelLines);
            }
        }

        /// <summary>
        /// Follows one line from the edge at (edgeRow, edgeColumn), entering the cell on the
        /// enterDirection side of it. A row edge joins (edgeRow, edgeColumn) to the next column, a
        /// column edge joins it to the next row, and its points are always taken in that order,
        /// so a closed line ends exactly on its first point.
        /// </summary>
        private static List<GridCell> TraceLine(FunctionGrid functionGrid, double level, int edgeRow, int edgeColumn, IsoTrackDirection enterDirection)
        {
            bool isRowEdge = enterDirection == IsoTrackDirection.Top || enterDirection == IsoTrackDirection.Bottom;
            SignEdge(functionGrid, isRowEdge, edgeRow, edgeColumn);
            List<GridCell> line = new List<GridCell>();
            line.Add(isRowEdge
                ? functionGrid.GetEnterPoint(level, edgeRow, edgeColumn, edgeRow, edgeColumn + 1)
                : functionGrid.GetEnterPoint(level, edgeRow, edgeColumn, edgeRow + 1, edgeColumn));

            ExitSelector exitSelector = new ExitSelector();
            while (true)
            {
                int rowIndex = enterDirection == IsoTrackDirection.Bottom ? edgeRow - 1 : edgeRow;
                int columnIndex = enterDirection == IsoTrackDirection.Right ? edgeColumn - 1 : edgeColumn;
                IsoIndexRectangle cell = functionGrid.GetIsoIndexRect(rowIndex, columnIndex);
                IsoValueRectangle cellValues = new IsoValueRectangle()
                {
                    TopLeft = cell.TopLeft.Value,
                    RightTop = cell.RightTop.Value,
                    BottomRight = cell.BottomRight.Value,
                    LeftBottom = cell.LeftBottom.Value,
                };
                IsoTrackDirection exitDirection = exitSelector.CheckExit(cellValues, enterDirection, level);
                if (exitDirection == IsoTrackDirection.Death)
                {
                    break;
                }

                isRowEdge = exitDirection == IsoTrackDirection.Top || exitDirection == IsoTrackDirection.Bottom;
                edgeRow = exitDirection == IsoTrackDirection.Bottom ? rowIndex + 1 : rowIndex;
                edgeColumn = exitDirection == IsoTrackDirection.Right ? columnIndex + 1 : columnIndex;
                bool isPermit = isRowEdge
                    ? functionGrid.PermitEnterRowContinue(edgeColumn, edgeColumn + 1, edgeRow)
                    : functionGrid.PermitEnterColumnContinue(edgeRow, edgeRow + 1, edgeColumn);
                if (isPermit)
                {
                    SignEdge(functionGrid, isRowEdge, edgeRow, edgeColumn);
                }

                IsoIndexPoint secondIndex = isRowEdge ? new IsoIndexPoint(edgeRow, edgeColumn + 1) : new IsoIndexPoint(edgeRow + 1, edgeColumn);
                GridCell point = functionGrid.GetEnterPoint(level, new IsoIndexPoint(edgeRow, edgeColumn), secondIndex, line[line.Count - 1]);
                if (point != null)
                {
                    line.Add(point);
                }
                if (!isPermit)
                {
                    break;
                }

                // The neighbouring cell is entered by the side opposite the exit: Left and Right,
                // Top and Bottom lie two apart in IsoTrackDirection.
                enterDirection = (IsoTrackDirection)(((int)exitDirection + 2) % 4);
            }
            return line;
        }

        private static void SignEdge(FunctionGrid functionGrid, bool isRowEdge, int edgeRow, int edgeColumn)
        {
            if (isRowEdge)
            {
                functionGrid.SignRow(edgeColumn, edgeColumn + 1, edgeRow);
            }
            else
            {
                functionGrid.SignColumn(edgeRow, edgeRow + 1, edgeColumn);
            }
        }
    }
}
