using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NationalInstruments.Visa;

namespace ScratchOperatingSoftware
{
    /// <summary>
    /// A serial depth gauge: Z zeroes it, R sets it free-running, H halts it, C starts a capture
    /// and E ends it, answered with "D" and the captured points in microns.
    /// </summary>
    public class DepthGauge
    {
        /// <summary>
        /// Set once the last capture's points are kept; cleared when a capture starts.
        /// </summary>
        public bool DataReady = false;
        /// <summary>
        /// Each ended capture's points, under the name of its buffer.
        /// </summary>
        public Dictionary<String, List<double>> Buffers = new Dictionary<String, List<double>>();
        private readonly SerialSession Session;

        /// <summary>
        /// A null session, where the gauge's port did not open, answers nothing.
        /// </summary>
        public DepthGauge(SerialSession Session)
        {
            this.Session = Session;
        }

        private String Send(String Command)
        {
            lock (this)
            {
                try
                {
                    Session.RawIO.Write(Command + "\r");
                    return Session.RawIO.ReadString().Trim();
                }
                catch (Exception e)
                {
                    DebugConsole.WriteLine("Depth gauge: no reply to " + Command + ": " + e.Message);
                    return null;
                }
            }
        }

        public void StartCaptureData()
        {
            DataReady = false;
            Send("C");
        }

        /// <summary>
        /// Ends the capture and keeps its points, less DepthTare, under Buffer. The gauge reports
        /// depth alone, so PositionTare has nothing to apply to.
        /// </summary>
        public void EndCaptureData(String Buffer, double? DepthTare, double? PositionTare)
        {
            String Reply = Send("E");
            if (Reply == null || !Reply.StartsWith("D")) return;
            Buffers[Buffer] = Reply.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1)
                .Select(p => double.Parse(p, CultureInfo.InvariantCulture) - (DepthTare ?? 0)).ToList();
            DataReady = true;
        }

        public void Zero()
        {
            Send("Z");
        }

        public void FreeRun()
        {
            Send("R");
        }

        public void HaltZeroAndRun()
        {
            Send("H");
            Send("Z");
            Send("R");
        }
    }
}
