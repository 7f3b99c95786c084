using System.Collections.ObjectModel;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;

namespace DalreNia.Core
{
    /// <summary>
    /// A closed ring of vertices, the first one repeated at the end. Its shape is the polygon
    /// that the ring bounds.
    /// </summary>
    public class RingShape : BaseShape
    {
        private readonly Collection<Vertex> vertices;

        public RingShape(Collection<Vertex> vertices)
        {
            this.vertices = vertices;
        }

        public override byte[] GetWellKnownBinary()
        {
            return new WKBWriter().Write(new Polygon(new LinearRing(GetCoordinates())));
        }

        /// <summary>
        /// A simple ring is closed, has at least four vertices and does not cross itself.
        /// </summary>
        public ShapeValidationResult Validate(ShapeValidationMode validationMode)
        {
            Coordinate[] coordinates = GetCoordinates();
            bool isValid = coordinates.Length >= 4
                && coordinates[0].Equals2D(coordinates[coordinates.Length - 1])
                && new LinearRing(coordinates).IsSimple;
            return new ShapeValidationResult(isValid);
        }

        private Coordinate[] GetCoordinates()
        {
            return vertices.Select(v => new Coordinate(v.X, v.Y)).ToArray();
        }
    }
}
