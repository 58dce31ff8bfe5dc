// STAND-IN: not NI code. Stands in for the few members of NI's NationalInstruments.DAQmx assembly
// that the program calls, reading and writing the simulated tester (SimulatedTester.cs) on device
// "Dev1": analog inputs ai0 to ai6, the limit-switch port port0 and the output port port1.
using System;
using System.Collections.Generic;

namespace NationalInstruments.DAQmx
{
    public enum AITerminalConfiguration
    {
        Differential,
        Rse,
        Nrse,
        Pseudodifferential,
    }

    public enum AIVoltageUnits
    {
        Volts,
    }

    public enum ChannelLineGrouping
    {
        OneChannelForEachLine,
        OneChannelForAllLines,
    }

    public class DaqException : Exception
    {
        public DaqException(string Message) : base(Message) { }
    }

    /// <summary>
    /// A task holds the channels that its readers and writers use.
    /// </summary>
    public class Task : IDisposable
    {
        internal readonly List<string> Channels = new List<string>();

        public Task(string name) { }

        public AIChannelCollection AIChannels { get { return new AIChannelCollection(this); } }
        public DigitalChannelCollection DIChannels { get { return new DigitalChannelCollection(this, "port0"); } }
        public DigitalChannelCollection DOChannels { get { return new DigitalChannelCollection(this, "port1"); } }
        public DaqStream Stream { get { return new DaqStream(this); } }

        /// <summary>
        /// Checks that the channel names a terminal of the simulated device and keeps its
        /// terminal part ("ai0:6", "port0").
        /// </summary>
        internal void Add(string PhysicalChannel, string Kind)
        {
            string[] Parts = PhysicalChannel.Split('/');
            if (Parts.Length != 2 || Parts[0] != "Dev1" || !Parts[1].StartsWith(Kind))
                throw new DaqException("Device or channel not found: " + PhysicalChannel);
            Channels.Add(Parts[1]);
        }

        public void Dispose() { }
    }

    public class DaqStream
    {
        internal readonly Task Task;

        internal DaqStream(Task Task)
        {
            this.Task = Task;
        }
    }

    public class AIChannelCollection
    {
        private readonly Task Task;

        internal AIChannelCollection(Task Task)
        {
            this.Task = Task;
        }

        public void CreateVoltageChannel(string physicalChannelName, string nameToAssignChannel, AITerminalConfiguration terminalConfiguration, double minimumValue, double maximumValue, AIVoltageUnits units)
        {
            Task.Add(physicalChannelName, "ai");
        }
    }

    /// <summary>
    /// The digital input (port0) or output (port1) channels of a task.
    /// </summary>
    public class DigitalChannelCollection
    {
        private readonly Task Task;
        private readonly string Port;

        internal DigitalChannelCollection(Task Task, string Port)
        {
            this.Task = Task;
            this.Port = Port;
        }

        public void CreateChannel(string lines, string nameToAssignChannel, ChannelLineGrouping lineGrouping)
        {
            Task.Add(lines, Port);
        }
    }

    public class AnalogMultiChannelReader
    {
        private readonly int First, Last;

        public AnalogMultiChannelReader(DaqStream stream)
        {
            //"aiA:B" or "aiA"
            string[] Range = stream.Task.Channels[0].Substring(2).Split(':');
            First = int.Parse(Range[0]);
            Last = int.Parse(Range[Range.Length - 1]);
        }

        public double[] ReadSingleSample()
        {
            return SimulatedTester.ReadAnalog(First, Last);
        }
    }

    public class DigitalSingleChannelReader
    {
        public DigitalSingleChannelReader(DaqStream stream) { }

        public uint ReadSingleSamplePortUInt32()
        {
            return SimulatedTester.ReadLimitSwitches();
        }
    }

    public class DigitalSingleChannelWriter
    {
        public DigitalSingleChannelWriter(DaqStream stream) { }

        public void WriteSingleSamplePort(bool autoStart, uint data)
        {
            SimulatedTester.WriteOutputs(data);
        }
    }
}
