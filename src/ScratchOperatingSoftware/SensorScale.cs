using System;
using System.Collections.Generic;
using System.Linq;

namespace ScratchOperatingSoftware
{
    /// <summary>
    /// One straight piece of a scale, from (X1, Y1) to (X2, Y2): X is the value, Y the reading and
    /// m the slope, reading per value.
    /// </summary>
    public class ScaleSegment
    {
        public double X1, Y1, X2, Y2, m;
    }

    /// <summary>
    /// A channel's calibration: readings taken against known values, and the piecewise-linear scale
    /// built from them that turns a reading into a value.
    /// </summary>
    public class SensorScale
    {
        /// <summary>
        /// Each pair holds [0] the value and [1] the reading, in the order they were added.
        /// </summary>
        public List<double[]> Readings = new List<double[]>();
        public List<ScaleSegment> Scale = new List<ScaleSegment>();
        /// <summary>
        /// Set when the scale is committed to a channel; only then are its readings converted.
        /// </summary>
        public bool Scaled = false;

        public void AddReading(double Reading, double Value)
        {
            Readings.Add(new double[2] { Value, Reading });
        }

        /// <summary>
        /// Builds a segment between each two neighbouring readings, taken in order of reading.
        /// </summary>
        public void Process()
        {
            List<double[]> Sorted = Readings.OrderBy(r => r[1]).ToList();
            for (int i = 1; i < Sorted.Count; i++)
            {
                Scale.Add(new ScaleSegment
                {
                    X1 = Sorted[i - 1][0],
                    Y1 = Sorted[i - 1][1],
                    X2 = Sorted[i][0],
                    Y2 = Sorted[i][1],
                    m = (Sorted[i][1] - Sorted[i - 1][1]) / (Sorted[i][0] - Sorted[i - 1][0])
                });
            }
        }

        public void Clear()
        {
            Readings.Clear();
            Scale.Clear();
        }

        /// <summary>
        /// The value of a reading: through the segment whose readings hold it, or through the end
        /// segment on that side where it lies outside the calibrated span.
        /// </summary>
        public double Convert(double Reading)
        {
            ScaleSegment Segment = Scale.FirstOrDefault(s => Reading <= s.Y2) ?? Scale.Last();
            return Segment.X1 + (Reading - Segment.Y1) / Segment.m;
        }
    }
}
