/*
 * Wraps a SqlGeometry from Microsoft.SqlServer.Types as the concrete geometry behind
 * IsoLineGeometry. Each Core override casts both this instance's ConcreteGeometry and the
 * argument's to SqlGeometry, so both operands must come from this class. Difference and
 * Intersection results are new instances made with the parameterless constructor, with the result
 * assigned straight to ConcreteGeometry, so Initialize does not run for them.
 */
using System;
using System.Data.SqlTypes;
using Microsoft.SqlServer.Types;

namespace DalreNia.Core
{
    internal class SqlTypesIsoLineGeometry : IsoLineGeometry
    {
        public SqlTypesIsoLineGeometry() { }

        public SqlTypesIsoLineGeometry(Byte[] wkb)
        {
            Initialize(wkb);
        }

        protected override void Initialize(byte[] wkb)
        {
            // Parses the well-known binary with SRID 0, so every geometry built here shares one
            // SRID, as the ST operations between two geometries require.
            ConcreteGeometry = SqlGeometry.STGeomFromWKB(new SqlBytes(wkb), 0);
        }

        protected override bool ContainsCore(IsoLineGeometry geometry)
        {
            SqlGeometry tmpGeometry = (SqlGeometry)ConcreteGeometry;
            // IsTrue is false both for a false result and for a null SqlBoolean.
            return tmpGeometry.STContains((SqlGeometry)geometry.ConcreteGeometry).IsTrue;
        }

        protected override bool IntersectsCore(IsoLineGeometry geometry)
        {
            SqlGeometry tmpGeometry = (SqlGeometry)ConcreteGeometry;
            return tmpGeometry.STIntersects((SqlGeometry)geometry.ConcreteGeometry).IsTrue;
        }

        protected override IsoLineGeometry DifferenceCore(IsoLineGeometry target)
        {
            SqlGeometry tmpGeometry = (SqlGeometry)ConcreteGeometry;
            SqlGeometry returnGeometry = tmpGeometry.STDifference((SqlGeometry)target.ConcreteGeometry);

            return new SqlTypesIsoLineGeometry() { ConcreteGeometry = returnGeometry };
        }

        protected override double GetAreaCore()
        {
            SqlGeometry tmpGeometry = (SqlGeometry)ConcreteGeometry;
            return tmpGeometry.STArea().Value;
        }

        protected override byte[] GetWellKnownBinaryCore()
        {
            SqlGeometry tmpGeometry = (SqlGeometry)ConcreteGeometry;
            return tmpGeometry.STAsBinary().Value;
        }

        protected override IsoLineGeometry IntersectionCore(IsoLineGeometry gridGeometry)
        {
            SqlGeometry tmpGeometry = (SqlGeometry)ConcreteGeometry;
            SqlGeometry returnGeometry = tmpGeometry.STIntersection((SqlGeometry)gridGeometry.ConcreteGeometry);
            return new SqlTypesIsoLineGeometry() { ConcreteGeometry = returnGeometry };
        }

        protected override bool IsEmptyCore()
        {
            SqlGeometry tmpGeometry = (SqlGeometry)ConcreteGeometry;
            // Reading Value throws if the SqlBoolean is null.
            return tmpGeometry.STIsEmpty().Value;
        }
    }
}
