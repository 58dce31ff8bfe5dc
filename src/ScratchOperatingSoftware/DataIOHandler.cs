using System;
using System.Configuration;
using System.Linq;
using System.Threading;
using NationalInstruments.DAQmx;
using NationalInstruments.Visa;

namespace ScratchOperatingSoftware
{
    /// <summary>
    /// The machine's I/O: the DAQ's seven analog inputs, its limit-switch port and output lines,
    /// the servo controllers (QC) and the two depth gauges. One background loop reads the inputs
    /// from start to exit, latches limit switches, halts on an armed switch or a reached load limit
    /// and appends captured samples to SDD.
    /// </summary>
    public class DataIOHandler
    {
        public QCControl QC;
        public DepthGauge HfDepth;
        public DepthGauge NonContactDepth;
        public bool UseDepthSerial;
        public bool UseNonContactDepthSerial;
        /// <summary>
        /// Whether the DAQ and the controllers' port opened.
        /// </summary>
        public bool MachineExists = false;
        /// <summary>
        /// While set, the captured lateral load is zero.
        /// </summary>
        public bool MockLateralDataChannel = false;
        /// <summary>
        /// The direction in which load limits trip.
        /// </summary>
        public BumpOrientation ZOrientation = BumpOrientation.High;
        public uint MaxGeneratorTickValue = 0;

        private readonly ControlStructure SDD;
        private readonly AnalogMultiChannelReader AnalogReader;
        private readonly DigitalSingleChannelReader LimitReader;
        private readonly DigitalSingleChannelWriter OutputWriter;
        private uint OutputLines = 0;
        private uint ArmedSwitches = 0;
        private uint SetSwitches = 0;
        private bool CheckLoadLimit = false;
        private readonly bool[] LoadLimitTripped = new bool[ControlStructure.ChannelCount];
        private readonly object SwitchLock = new object();

        public DataIOHandler(ControlStructure rSDD)
        {
            SDD = rSDD;
            SDD.DIOH = this;
            String Device = ConfigurationManager.AppSettings["daq-device"];
            UseDepthSerial = ConfigurationManager.AppSettings["use-depth-serial"] == "Yes";
            UseNonContactDepthSerial = ConfigurationManager.AppSettings["use-non-contact-depth-serial"] == "Yes";

            SerialSession QCSession = OpenSession(ConfigurationManager.AppSettings["qc-resource"]);
            QC = new QCControl(QCSession);
            HfDepth = new DepthGauge(OpenSession(ConfigurationManager.AppSettings["depth-resource"]));
            NonContactDepth = new DepthGauge(OpenSession(ConfigurationManager.AppSettings["non-contact-depth-resource"]));

            try
            {
                Task AnalogTask = new Task("AnalogInputs");
                AnalogTask.AIChannels.CreateVoltageChannel(Device + "/ai0:6", "", AITerminalConfiguration.Differential, -10.0, 10.0, AIVoltageUnits.Volts);
                AnalogReader = new AnalogMultiChannelReader(AnalogTask.Stream);
                Task LimitTask = new Task("LimitSwitches");
                LimitTask.DIChannels.CreateChannel(Device + "/port0", "", ChannelLineGrouping.OneChannelForAllLines);
                LimitReader = new DigitalSingleChannelReader(LimitTask.Stream);
                Task OutputTask = new Task("OutputLines");
                OutputTask.DOChannels.CreateChannel(Device + "/port1", "", ChannelLineGrouping.OneChannelForAllLines);
                OutputWriter = new DigitalSingleChannelWriter(OutputTask.Stream);
            }
            catch (Exception e)
            {
                DebugConsole.WriteLine("DAQ " + Device + " did not open: " + e.Message);
                return;
            }
            MachineExists = QCSession != null;
            new Thread(InputLoop) { IsBackground = true, Name = "InputLoop" }.Start();
        }

        private static SerialSession OpenSession(String ResourceName)
        {
            try
            {
                SerialSession Session = new SerialSession(ResourceName);
                Session.BaudRate = 57600;
                Session.TerminationCharacter = 13;
                Session.TerminationCharacterEnabled = true;
                Session.TimeoutMilliseconds = 500;
                return Session;
            }
            catch (Exception e)
            {
                DebugConsole.WriteLine("Serial resource " + ResourceName + " did not open: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// The raw volts of the seven analog inputs, in Sensors order.
        /// </summary>
        public double[] ReadAnalogInputs()
        {
            lock (AnalogReader)
            {
                return AnalogReader.ReadSingleSample();
            }
        }

        /// <summary>
        /// The limit-switch port as it is now, bits as in LimitSwitch.
        /// </summary>
        public uint ReadLimitSwitches()
        {
            lock (LimitReader)
            {
                return LimitReader.ReadSingleSamplePortUInt32();
            }
        }

        private void InputLoop()
        {
            while (true)
            {
                try
                {
                    ReadInputs();
                }
                catch (Exception e)
                {
                    DebugConsole.WriteLine("Input loop: " + e.Message);
                }
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// One pass of the input loop. A switch whose input is on is latched as set until
        /// ClearLimitSwitches, or until its check is armed again. A load limit trips once each time checking is
        /// turned on, so a generator halted at its limit is not halted again once cleared.
        /// </summary>
        private void ReadInputs()
        {
            uint Switches = ReadLimitSwitches();
            double[] Scaled = SDD.ScaleData(ReadAnalogInputs());
            bool ArmedSwitchSet;
            lock (SwitchLock)
            {
                SetSwitches |= Switches;
                ArmedSwitchSet = (SetSwitches & ArmedSwitches) != 0;
            }
            if (ArmedSwitchSet && !QC.IsEmergencyHaltSet())
            {
                QC.EmergencyHalt(ControllerResponse.EmergencyHalt, "limit switch, " + LimitSwitchList());
                QC.Halt(Controllers.HeadXMotion);
                QC.Halt(Controllers.LoadGenerator);
            }
            for (int i = 0; CheckLoadLimit && i < Scaled.Length; i++)
            {
                double Limit = SDD.LoadLimits[i];
                bool Reached = (ZOrientation == BumpOrientation.High) ? Scaled[i] >= Limit : Scaled[i] <= Limit;
                if (Limit != 0 && Reached && !LoadLimitTripped[i] && !QC.IsEmergencyHaltSet())
                {
                    LoadLimitTripped[i] = true;
                    QC.EmergencyHalt(ControllerResponse.LoadLimitExceeded, ((Sensors)i).ToString() + " at " + Scaled[i].ToString() + " for limit " + Limit.ToString());
                    QC.Halt(Controllers.LoadGenerator);
                    if (SDD.ClearLoadLimitOnTrigger[i]) SDD.LoadLimits[i] = 0;
                }
            }
            SDD.AppendCapture(Scaled, MockLateralDataChannel);
        }

        /// <summary>
        /// Arms the check of a switch, forgetting where it was set before: once it is on, the
        /// machine is halted.
        /// </summary>
        public void AddLimitSwitchCheck(LimitSwitch Switch, String Source)
        {
            lock (SwitchLock)
            {
                ArmedSwitches |= (uint)Switch;
                SetSwitches &= ~(uint)Switch;
            }
        }

        public void RemoveLimitSwitchCheck(LimitSwitch Switch, String Source)
        {
            lock (SwitchLock)
            {
                ArmedSwitches &= ~(uint)Switch;
            }
        }

        public void ClearLimitSwitches()
        {
            lock (SwitchLock)
            {
                SetSwitches = 0;
            }
        }

        public void SetAllLimitSwitches()
        {
            lock (SwitchLock)
            {
                SetSwitches = Enum.GetValues(typeof(LimitSwitch)).Cast<LimitSwitch>().Aggregate(0u, (a, s) => a | (uint)s);
            }
        }

        /// <summary>
        /// The set and the armed switches, by name, for the log.
        /// </summary>
        public String LimitSwitchList()
        {
            lock (SwitchLock)
            {
                return "set: " + SwitchNames(SetSwitches) + " armed: " + SwitchNames(ArmedSwitches);
            }
        }

        private static String SwitchNames(uint Switches)
        {
            return String.Join(",", Enum.GetValues(typeof(LimitSwitch)).Cast<LimitSwitch>().Distinct().Where(s => (Switches & (uint)s) != 0));
        }

        public void SetCheckLoadLimit(bool Check, String Source)
        {
            if (Check) Array.Clear(LoadLimitTripped, 0, LoadLimitTripped.Length);
            CheckLoadLimit = Check;
            QC.LogMessage("Load limit check " + (Check ? "on" : "off") + ": " + Source);
        }

        /// <summary>
        /// Sets or clears one output line; line 7 is the air solenoid.
        /// </summary>
        public void WriteDigitalLine(int Line, bool On)
        {
            lock (OutputWriter)
            {
                OutputLines = On ? (OutputLines | (1u << Line)) : (OutputLines & ~(1u << Line));
                OutputWriter.WriteSingleSamplePort(true, OutputLines);
            }
        }

        /// <summary>
        /// Sends the head's move over Length at Velocity without waiting for it.
        /// </summary>
        public void StartLateralMotion(double StartPosition, int Length, int Velocity)
        {
            QC.LogMessage("Lateral motion from " + StartPosition.ToString() + " over " + Length.ToString() + " at " + Velocity.ToString());
            QC.SendPacket(Controllers.HeadXMotion, Scratch4Primitive.MoveHeadCommand(Length, Velocity));
        }

        public void StopLateralMotion()
        {
            QC.Halt(Controllers.HeadXMotion);
        }
    }
}
