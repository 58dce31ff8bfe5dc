// STAND-IN: not NI code. The simulated tester that stands behind the DAQmx and VISA stand-ins of
// this library, where NI's drivers and the machine can't be had. Every value it returns comes from
// its state: two servo axes that move at the commanded speed, their limit switches at the ends of
// travel, a sample that the load generator meets a short way up, and two depth gauges.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace NationalInstruments
{
    /// <summary>
    /// The tester behind the stand-in: the head (serial address 16), the load generator (17), the
    /// DAQ's seven analog inputs, its limit-switch port and output lines, and two depth gauges.
    /// </summary>
    internal static class SimulatedTester
    {
        //Speed units: int.MaxValue is 4000 rpm, and a revolution is 16000 counts.
        private const double CountsPerSecondPerSpeedUnit = 4000.0 / 60.0 * 16000.0 / int.MaxValue;
        //Timed moves give their time in ticks of 8333 a second.
        private const double TicksPerSecond = 8333.0;
        private const double HeadCountsPerMm = 16000.0 / 12.7;
        private const double HeadEnd = 200 * HeadCountsPerMm;
        private const double HeadSwitchZone = 2 * HeadCountsPerMm;
        private const double GeneratorEnd = 610000;
        private const double GeneratorHighSwitch = 600000;
        private const double GeneratorLowSwitch = 1000;
        private const double SampleSurface = 12000;
        private const double CountsPerLoadVolt = 4000;
        private const double CountsPerDepthVolt = 10000;
        private const double MicronsPerCount = 0.05;
        private const double LateralLoadPerZLoad = 0.3;
        //The non-contact probe sits this far left of the stylus.
        private const double ProbeOffsetMm = 30.6197;

        private static readonly object Lock = new object();
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static long LastUpdateMs = 0;
        private static readonly Axis Head = new Axis(0, HeadEnd, 60 * HeadCountsPerMm);
        private static readonly Axis Generator = new Axis(0, GeneratorEnd, 8000);
        //Depth in microns that scratches have left in the sample, a bin a tenth of a millimetre.
        private static readonly double[] Groove = new double[2001];
        private static readonly Gauge HfGauge = new Gauge(() => Penetration() * MicronsPerCount);
        private static readonly Gauge NonContactGauge = new Gauge(() => GrooveAt(Head.Position / HeadCountsPerMm - ProbeOffsetMm));
        internal static uint Outputs = 0;

        private class Axis
        {
            public double Position, EncoderZero, Target, Speed;
            public bool Moving;
            public readonly double Low, High;

            public Axis(double Low, double High, double Start)
            {
                this.Low = Low;
                this.High = High;
                Position = Start;
                EncoderZero = Start;
            }

            public void Step(double Seconds)
            {
                if (!Moving) return;
                double Remaining = Target - Position;
                double Travel = Speed * Seconds;
                if (Math.Abs(Remaining) <= Travel)
                {
                    Position = Target;
                    Moving = false;
                }
                else
                {
                    Position += Math.Sign(Remaining) * Travel;
                }
                //The ends of travel stop the axis.
                if (Position <= Low || Position >= High)
                {
                    Position = Math.Min(High, Math.Max(Low, Position));
                    Moving = false;
                }
            }

            public void MoveTo(double Target, double Speed)
            {
                this.Target = Target;
                this.Speed = Math.Abs(Speed);
                Moving = Target != Position;
            }
        }

        private class Gauge
        {
            public bool Running = true, Capturing;
            public double ZeroOffset;
            public readonly List<double> Points = new List<double>();
            public readonly Func<double> Depth;

            public Gauge(Func<double> Depth)
            {
                this.Depth = Depth;
            }

            public double Reading()
            {
                return Depth() - ZeroOffset;
            }
        }

        private static double Penetration()
        {
            return Math.Max(0, Generator.Position - SampleSurface);
        }

        private static double GrooveAt(double Mm)
        {
            int Bin = (int)Math.Round(Mm * 10);
            return (Bin >= 0 && Bin < Groove.Length) ? Groove[Bin] : 0;
        }

        /// <summary>
        /// Brings the machine up to now, a millisecond at a time: the axes move, the stylus cuts its
        /// groove and capturing gauges take a point every ten milliseconds.
        /// </summary>
        private static void Update()
        {
            long Now = Clock.ElapsedMilliseconds;
            for (; LastUpdateMs < Now; LastUpdateMs++)
            {
                Head.Step(0.001);
                Generator.Step(0.001);
                int Bin = (int)Math.Round(Head.Position / HeadCountsPerMm * 10);
                if (Bin >= 0 && Bin < Groove.Length)
                    Groove[Bin] = Math.Max(Groove[Bin], Penetration() * MicronsPerCount);
                if (LastUpdateMs % 10 == 0)
                {
                    foreach (Gauge g in new[] { HfGauge, NonContactGauge })
                        if (g.Running && g.Capturing) g.Points.Add(g.Reading());
                }
            }
        }

        /// <summary>
        /// The seven analog inputs in volts, from first to last.
        /// </summary>
        internal static double[] ReadAnalog(int First, int Last)
        {
            lock (Lock)
            {
                Update();
                double ZLoad = Math.Min(10, Penetration() / CountsPerLoadVolt);
                double ProbeMm = Head.Position / HeadCountsPerMm - ProbeOffsetMm;
                double[] Volts = new double[] {
                    Head.Moving ? Math.Sign(Head.Target - Head.Position) * LateralLoadPerZLoad * ZLoad : 0,
                    ZLoad,
                    Head.Position / HeadCountsPerMm * 0.05,
                    Math.Min(10, Penetration() / CountsPerDepthVolt),
                    GrooveAt(ProbeMm) / 100.0,
                    (Generator.Position - Generator.EncoderZero) / 100000.0,
                    ProbeMm * 0.05,
                };
                return Volts.Skip(First).Take(Last - First + 1).ToArray();
            }
        }

        /// <summary>
        /// The limit-switch port: head left 0x1, head right 0x2, generator high 0x4, generator low 0x8.
        /// </summary>
        internal static uint ReadLimitSwitches()
        {
            lock (Lock)
            {
                Update();
                uint Port = 0;
                if (Head.Position <= Head.Low + HeadSwitchZone) Port |= 0x1;
                if (Head.Position >= Head.High - HeadSwitchZone) Port |= 0x2;
                if (Generator.Position >= GeneratorHighSwitch) Port |= 0x4;
                if (Generator.Position <= GeneratorLowSwitch) Port |= 0x8;
                return Port;
            }
        }

        /// <summary>
        /// The output lines; line 7 drives the air solenoid.
        /// </summary>
        internal static void WriteOutputs(uint Lines)
        {
            lock (Lock)
            {
                Update();
                Outputs = Lines;
            }
        }

        /// <summary>
        /// Answers one line sent to a serial resource, or null where nothing answers.
        /// </summary>
        internal static string Answer(string Resource, string Line)
        {
            lock (Lock)
            {
                Update();
                switch (Resource)
                {
                    case "ASRL1::INSTR": return AnswerController(Line);
                    case "ASRL2::INSTR": return AnswerGauge(HfGauge, Line);
                    case "ASRL3::INSTR": return AnswerGauge(NonContactGauge, Line);
                }
                return null;
            }
        }

        internal static bool Exists(string Resource)
        {
            return Resource == "ASRL1::INSTR" || Resource == "ASRL2::INSTR" || Resource == "ASRL3::INSTR";
        }

        /// <summary>
        /// "@addr cmd args": ACK "* addr", data "# addr cmd value", refusal "! addr cmd".
        /// </summary>
        private static string AnswerController(string Line)
        {
            string[] Words = Line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            long[] Args;
            try
            {
                Args = Words.Skip(2).Select(w => long.Parse(w, CultureInfo.InvariantCulture)).ToArray();
            }
            catch (FormatException)
            {
                Args = null;
            }
            Axis A = null;
            if (Words.Length > 1 && Words[0] == "@16") A = Head;
            if (Words.Length > 1 && Words[0] == "@17") A = Generator;
            if (A == null) return null;
            string Address = Words[0].Substring(1);
            if (!int.TryParse(Words[1], out int Command) || Args == null) return "! " + Address + " " + Words[1];
            switch (Command)
            {
                case 0:     //poll: bit 0 is set while moving
                    return "# " + Address + " 0 " + (A.Moving ? 1 : 0);
                case 2:     //halt
                case 4:     //restart
                    A.Moving = false;
                    break;
                case 12:    //read register; register 1 is the position
                    if (Args.Length < 1 || Args[0] != 1) return "! " + Address + " 12";
                    return "# " + Address + " 12 " + (long)Math.Round(A.Position - A.EncoderZero);
                case 145:   //zero the position
                    A.EncoderZero = A.Position;
                    A.Moving = false;
                    break;
                case 134:   //absolute move: position, acceleration, velocity
                case 135:   //relative move: distance, acceleration, velocity
                    if (Args.Length < 3) return "! " + Address + " " + Command;
                    A.MoveTo((Command == 134 ? A.EncoderZero : A.Position) + Args[0], Args[2] * CountsPerSecondPerSpeedUnit);
                    break;
                case 177:   //timed move: distance, acceleration time, total time
                    if (Args.Length < 3) return "! " + Address + " " + Command;
                    A.MoveTo(A.Position + Args[0], Args[2] > 0 ? Args[0] / (Args[2] / TicksPerSecond) : double.PositiveInfinity);
                    break;
            }
            return "* " + Address;
        }

        /// <summary>
        /// Z zero, R free-run, H halt, C start capture, E end capture ("D p1 p2 …" in microns).
        /// </summary>
        private static string AnswerGauge(Gauge g, string Line)
        {
            switch (Line.Trim())
            {
                case "Z": g.ZeroOffset = g.Depth(); break;
                case "R": g.Running = true; break;
                case "H": g.Running = false; break;
                case "C": g.Points.Clear(); g.Capturing = true; break;
                case "E":
                    g.Capturing = false;
                    return string.Join(" ", new[] { "D" }.Concat(g.Points.Select(p => p.ToString("R", CultureInfo.InvariantCulture))));
                default: return "?";
            }
            return "OK";
        }
    }
}
