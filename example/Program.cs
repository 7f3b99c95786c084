/*
 * Builds a 6 x 6 hill grid and contours it at three levels, first as filled bands and then as
 * lines, printing each feature's column value and shape.
 */
using System;
using DalreNia.Core;
using NetTopologySuite.IO;

// A 6 x 6 grid with one hill; rows run from top (greatest Y) to bottom.
GridCell[,] grid = new GridCell[6, 6];
for (int row = 0; row < 6; row++)
{
    for (int column = 0; column < 6; column++)
    {
        double dx = column - 2.5, dy = row - 2.5;
        // Values follow 100 - 8 * (dx² + dy²): the four middle points get 96, and the corners get
        // 0; at row 0, column 0, dx = dy = -2.5, so 100 - 100 = 0.
        grid[row, column] = new GridCell(column * 10, 50 - row * 10, Math.Round(100 - 8 * (dx * dx + dy * dy), 1));
    }
}

foreach (IsoLineType isoLineType in new[] { IsoLineType.FilledPolygon, IsoLineType.LinesOnly })
{
    SqlTypesIsoLineLayer layer = new SqlTypesIsoLineLayer(grid, new[] { 30.5, 60.5, 90.5 }) { IsoLineType = isoLineType };
    Console.WriteLine(isoLineType);
    foreach (Feature feature in layer.GetIsoLineFeatures())
    {
        // Reading the bytes back into a NetTopologySuite geometry lets it print as WKT.
        Console.WriteLine($"  {feature.ColumnValues[layer.DataValueColumnName]}\t{new WKBReader().Read(feature.GetWellKnownBinary())}");
    }
}
