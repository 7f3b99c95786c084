/*
 * Defines a geometry wrapper in which each public operation forwards to an abstract Core method,
 * and the subclass implements that method over its own engine object. Instances come only from
 * Create, which always builds a SqlTypesIsoLineGeometry from WKB, or from CreatePoint, which
 * encodes a point first and then calls Create.
 */
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;

namespace DalreNia.Core
{
    /// <summary>
    /// A geometry held by some geometry engine. Subclasses wrap the engine's own type in
    /// ConcreteGeometry and carry out each operation in its Core method.
    /// </summary>
    internal abstract class IsoLineGeometry
    {
        /// <summary>
        /// This is typed as object so that each subclass can hold its own engine's geometry, and
        /// any reader must cast it to that type.
        /// </summary>
        public object ConcreteGeometry { get; set; }

        public static IsoLineGeometry Create(byte[] wkb)
        {
            return new SqlTypesIsoLineGeometry(wkb);
        }

        public static IsoLineGeometry CreatePoint(double x, double y, double z)
        {
            // The writer emits little-endian WKB with Z but without an SRID, so z goes into the
            // bytes along with x and y.
            return Create(new WKBWriter(ByteOrder.LittleEndian, false, true).Write(new Point(x, y, z)));
        }

        public bool Contains(IsoLineGeometry geometry)
        {
            return ContainsCore(geometry);
        }

        public bool Intersects(IsoLineGeometry geometry)
        {
            return IntersectsCore(geometry);
        }

        public IsoLineGeometry Difference(IsoLineGeometry target)
        {
            return DifferenceCore(target);
        }

        public IsoLineGeometry Intersection(IsoLineGeometry target)
        {
            return IntersectionCore(target);
        }

        public double GetArea()
        {
            return GetAreaCore();
        }

        public byte[] GetWellKnownBinary()
        {
            return GetWellKnownBinaryCore();
        }

        public bool IsEmpty()
        {
            return IsEmptyCore();
        }

        protected abstract void Initialize(byte[] wkb);
        protected abstract bool ContainsCore(IsoLineGeometry geometry);
        protected abstract bool IntersectsCore(IsoLineGeometry geometry);
        protected abstract IsoLineGeometry DifferenceCore(IsoLineGeometry target);
        protected abstract IsoLineGeometry IntersectionCore(IsoLineGeometry target);
        protected abstract double GetAreaCore();
        protected abstract byte[] GetWellKnownBinaryCore();
        protected abstract bool IsEmptyCore();
    }
}
