using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ScratchOperatingSoftware
{
    /// <summary>
    /// The program's shared state (SDD): each channel's scale, the load limits, the captured data
    /// and the busy flag, with the readings of the seven inputs through DataIOHandler.
    /// </summary>
    public class ControlStructure
    {
        public const int ChannelCount = 7;

        /// <summary>
        /// The directory the program started in, with a trailing separator: scale files live here.
        /// </summary>
        public String OriginalWorkingDirectory;
        public SensorScale[] Scales = new SensorScale[ChannelCount];
        public double[] LoadLimits = new double[ChannelCount];
        public bool[] ClearLoadLimitOnTrigger = new bool[ChannelCount];
        /// <summary>
        /// One list a channel in Sensors order, less the tares, then the test signal at index 7.
        /// </summary>
        public List<double>[] DataCapture = Enumerable.Range(0, ChannelCount + 1).Select(i => new List<double>()).ToArray();
        /// <summary>
        /// Recorded with each captured sample: 1 while the test's motion runs, else 0.
        /// </summary>
        public double TestSignal = 0;
        private bool Capturing = false;
        public bool MachineBusy = false;
        public event EventHandler MachineBusyChanged = delegate { };
        public DataIOHandler DIOH;

        public ControlStructure()
        {
            OriginalWorkingDirectory = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar;
            ScaleSerializer ss = new ScaleSerializer();
            for (int i = 0; i < ChannelCount; i++)
            {
                if (File.Exists(OriginalWorkingDirectory + ScaleFileName(i)))
                    Scales[i] = ss.DeSerializeObject(OriginalWorkingDirectory + ScaleFileName(i));
            }
        }

        /// <summary>
        /// The name of a channel's scale file, such as "ZLoad.scale".
        /// </summary>
        public static String ScaleFileName(int Channel)
        {
            return ((Sensors)Channel).ToString() + ".scale";
        }

        /// <summary>
        /// Saves the channel's committed scale to its scale file.
        /// </summary>
        public void CommitScale(int Channel)
        {
            new ScaleSerializer().SerializeObject(OriginalWorkingDirectory + ScaleFileName(Channel), Scales[Channel]);
        }

        /// <summary>
        /// The raw volts of the seven inputs, in Sensors order.
        /// </summary>
        public double[] GetTareData()
        {
            return DIOH.ReadAnalogInputs();
        }

        /// <summary>
        /// The seven inputs through each channel's committed scale; a channel without one gives volts.
        /// </summary>
        public double[] GetScaledTareData()
        {
            return ScaleData(GetTareData());
        }

        public double[] ScaleData(double[] Volts)
        {
            double[] Scaled = new double[Volts.Length];
            for (int i = 0; i < Volts.Length; i++)
            {
                SensorScale s = Scales[i];
                Scaled[i] = (s != null && s.Scaled && s.Scale.Count > 0) ? s.Convert(Volts[i]) : Volts[i];
            }
            return Scaled;
        }

        /// <summary>
        /// The mean of Samples raw reads of one channel.
        /// </summary>
        public double AverageSamples(int Samples, int Channel)
        {
            double Sum = 0;
            for (int i = 0; i < Samples; i++)
            {
                Sum += GetTareData()[Channel];
            }
            return Sum / Samples;
        }

        public void StartDataCapture()
        {
            lock (DataCapture)
            {
                foreach (List<double> l in DataCapture) l.Clear();
                Capturing = true;
            }
        }

        public void EndDataCapture()
        {
            Capturing = false;
        }

        /// <summary>
        /// While capturing, appends one pass of scaled readings less Scratch4Primitive.Tare, and the
        /// test signal.
        /// </summary>
        public void AppendCapture(double[] Scaled, bool MockLateral)
        {
            lock (DataCapture)
            {
                if (!Capturing) return;
                for (int i = 0; i < ChannelCount; i++)
                {
                    // A mocked lateral channel records no lateral load.
                    DataCapture[i].Add((MockLateral && i == (int)Sensors.XLoad) ? 0 : Scaled[i] - Scratch4Primitive.Tare[i]);
                }
                DataCapture[ChannelCount].Add(TestSignal);
            }
        }

        public bool ReadGeneratorLimitHigh()
        {
            return (DIOH.ReadLimitSwitches() & (uint)LimitSwitch.GeneratorHigh) != 0;
        }

        public bool ReadGeneratorLimitLow()
        {
            return (DIOH.ReadLimitSwitches() & (uint)LimitSwitch.GeneratorLow) != 0;
        }

        public bool ReadHeadLimitLeft()
        {
            return (DIOH.ReadLimitSwitches() & (uint)LimitSwitch.HeadLeft) != 0;
        }

        public bool ReadHeadLimitRight()
        {
            return (DIOH.ReadLimitSwitches() & (uint)LimitSwitch.HeadRight) != 0;
        }

        /// <summary>
        /// Marks the machine busy or free; the main window locks its operation buttons while busy.
        /// </summary>
        public void SetMachineBusy(bool Busy)
        {
            MachineBusy = Busy;
            MachineBusyChanged(this, EventArgs.Empty);
        }
    }
}
