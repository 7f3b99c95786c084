/*
 * Chooses whether a layer gives contour lines or filled bands.
 */
namespace DalreNia.Core
{
    public enum IsoLineType
    {
        LinesOnly,
        FilledPolygon,
    }
}
