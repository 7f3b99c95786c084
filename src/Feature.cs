/*
 * Stores the bytes exactly as passed in and hands back that same array. GetBoundingBox parses them
 * again with NetTopologySuite on each call, so nothing is cached.
 */
using System.Collections.Generic;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;

namespace DalreNia.Core
{
    /// <summary>
    /// A shape, kept as well-known binary, with its column values.
    /// </summary>
    public class Feature
    {
        private readonly byte[] wellKnownBinary;

        public Feature(byte[] wellKnownBinary)
        {
            this.wellKnownBinary = wellKnownBinary;
            ColumnValues = new Dictionary<string, string>();
        }

        public Dictionary<string, string> ColumnValues { get; private set; }

        public byte[] GetWellKnownBinary()
        {
            return wellKnownBinary;
        }

        public RectangleShape GetBoundingBox()
        {
            Envelope envelope = new WKBReader().Read(wellKnownBinary).EnvelopeInternal;
            // The least X and greatest Y make the upper-left point, so a line from (0, 0) to (10,
            // 5) gives corners (0, 5) and (10, 0).
            return new RectangleShape(new PointShape(envelope.MinX, envelope.MaxY), new PointShape(envelope.MaxX, envelope.MinY));
        }
    }
}
