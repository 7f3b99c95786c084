// Stand-in for SqlGeometry from the Microsoft.SqlServer.Types package. That package restores on
// Linux, but its SqlGeometry throws PlatformNotSupportedException there, so this class keeps only
// the members that DalreNia.Core calls and hands the geometry work to NetTopologySuite.
using System.Data.SqlTypes;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;

namespace Microsoft.SqlServer.Types
{
    public class SqlGeometry
    {
        private readonly Geometry geometry;

        private SqlGeometry(Geometry geometry)
        {
            this.geometry = geometry;
        }

        public static SqlGeometry STGeomFromWKB(SqlBytes wkbGeometry, int srid)
        {
            Geometry geometry = new WKBReader().Read(wkbGeometry.Value);
            geometry.SRID = srid;
            return new SqlGeometry(geometry);
        }

        public SqlBoolean STContains(SqlGeometry other)
        {
            return geometry.Contains(other.geometry);
        }

        public SqlBoolean STIntersects(SqlGeometry other)
        {
            return geometry.Intersects(other.geometry);
        }

        public SqlGeometry STDifference(SqlGeometry other)
        {
            return new SqlGeometry(geometry.Difference(other.geometry));
        }

        public SqlGeometry STIntersection(SqlGeometry other)
        {
            return new SqlGeometry(geometry.Intersection(other.geometry));
        }

        public SqlDouble STArea()
        {
            return geometry.Area;
        }

        public SqlBytes STAsBinary()
        {
            return new SqlBytes(new WKBWriter().Write(geometry));
        }

        public SqlBoolean STIsEmpty()
        {
            return geometry.IsEmpty;
        }
    }
}
