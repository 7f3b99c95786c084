/*
 * Gives shapes a well-known binary form; Intersects parses both shapes with NetTopologySuite and
 * tests the parsed geometries.
 */
using NetTopologySuite.IO;

namespace DalreNia.Core
{
    public abstract class BaseShape
    {
        public abstract byte[] GetWellKnownBinary();

        public bool Intersects(BaseShape targetShape)
        {
            WKBReader reader = new WKBReader();
            return reader.Read(GetWellKnownBinary()).Intersects(reader.Read(targetShape.GetWellKnownBinary()));
        }
    }
}
