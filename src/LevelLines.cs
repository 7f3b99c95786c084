using System.Collections.Generic;

namespace DalreNia.Core
{
    /// <summary>
    /// Every line traced at one level, each line being its points in order.
    /// </summary>
    internal class LevelLines
    {
        public double LevelValue { get; set; }
        public List<List<GridCell>> Lines { get; set; }
    }
}
