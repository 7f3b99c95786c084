/*
 * Five named values, four sides plus Death, with no behaviour.
 */
namespace DalreNia.Core
{
    internal enum IsoTrackDirection
    {
        Left,
        Top,
        Right,
        Bottom,
        Death,
    }
}
