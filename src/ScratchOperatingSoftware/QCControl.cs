using System;
using System.IO;
using NationalInstruments.Visa;

namespace ScratchOperatingSoftware
{
    /// <summary>
    /// The two servo controllers on one serial line. Each packet goes out as "@addr cmd args" and
    /// is answered by one line: "* addr" acknowledges, "# addr cmd value" carries data and
    /// "! addr cmd" refuses. While the emergency halt is latched every send is refused unless it
    /// is sent NoMatterWhat; halts always go.
    /// </summary>
    public class QCControl
    {
        private const String Poll = "0";
        private const String ClearPoll = "1";
        private const String HaltCommand = "2";
        private const String Restart = "4";
        private const String ReadRegister = "12";
        private const String ZeroTarget = "145";
        // Bit of the poll's status word that is set while a move runs.
        private const int MovingBit = 0x1;

        /// <summary>
        /// Why the halt was latched, for the waits that end on it.
        /// </summary>
        public ControllerResponse EmergencyHaltResponse = ControllerResponse.EmergencyHalt;
        /// <summary>
        /// The last reply line.
        /// </summary>
        public String CurrentPacket = "";
        private volatile bool HaltIsSet = false;
        private readonly SerialSession Session;
        private readonly object SessionLock = new object();
        private readonly object LogLock = new object();
        private readonly String LogFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QCControl.log");

        /// <summary>
        /// A null session, where the controllers' port did not open, answers nothing.
        /// </summary>
        public QCControl(SerialSession Session)
        {
            this.Session = Session;
        }

        public bool IsEmergencyHaltSet()
        {
            return HaltIsSet;
        }

        public void EmergencyHalt(ControllerResponse Response, String Source)
        {
            EmergencyHaltResponse = Response;
            HaltIsSet = true;
            LogMessage("Emergency halt, " + Response.ToString() + ": " + Source);
        }

        public void ClearEmergencyHalt()
        {
            HaltIsSet = false;
        }

        /// <summary>
        /// Appends a timed line to QCControl.log beside the program.
        /// </summary>
        public void LogMessage(String Message)
        {
            lock (LogLock)
            {
                File.AppendAllText(LogFileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + Message + Environment.NewLine);
            }
        }

        /// <summary>
        /// Sends one line and returns its reply, or null where the halt refuses it or nothing answers.
        /// </summary>
        private String Transact(String Line, bool NoMatterWhat)
        {
            if (HaltIsSet && !NoMatterWhat) return null;
            lock (SessionLock)
            {
                try
                {
                    Session.RawIO.Write(Line.Trim() + "\r");
                    CurrentPacket = Session.RawIO.ReadString().Trim();
                    return CurrentPacket;
                }
                catch (Exception e)
                {
                    CurrentPacket = "";
                    DebugConsole.WriteLine("QC: no reply to " + Line.Trim() + ": " + e.Message);
                    return null;
                }
            }
        }

        private String Send(Controllers Controller, String Command, bool NoMatterWhat)
        {
            return Transact("@" + ((int)Controller).ToString() + " " + Command, NoMatterWhat);
        }

        /// <summary>
        /// Sends a command that already names its controller ("@16 …"); true when acknowledged.
        /// </summary>
        public bool SendCommand(String Command, bool NoMatterWhat)
        {
            if (Command == null) return false;
            String Reply = Transact(Command, NoMatterWhat);
            return Reply != null && Reply.StartsWith("*");
        }

        public bool SendPacket(Controllers Controller, String Command)
        {
            return SendCommand("@" + ((int)Controller).ToString() + " " + Command, false);
        }

        /// <summary>
        /// Polls the controller: CommandInProgress while its move runs, else CommandComplete.
        /// </summary>
        public ControllerResponse POR(Controllers Controller)
        {
            if (HaltIsSet) return EmergencyHaltResponse;
            String Reply = Send(Controller, Poll, false);
            if (Reply == null) return ControllerResponse.TimeOut;
            if (Reply.StartsWith("!")) return ControllerResponse.NAK;
            String[] Words = Reply.Split(' ');
            int Status;
            if (Words.Length != 4 || Words[0] != "#" || !int.TryParse(Words[3], out Status)) return ControllerResponse.ParseError;
            return ((Status & MovingBit) != 0) ? ControllerResponse.CommandInProgress : ControllerResponse.CommandComplete;
        }

        /// <summary>
        /// Reads a register (1 is the position); 0 where no value comes back.
        /// </summary>
        public uint RRG(Controllers Controller, int Register)
        {
            String[] Words = (Send(Controller, ReadRegister + " " + Register.ToString(), false) ?? "").Split(' ');
            long Value;
            return (Words.Length == 4 && Words[0] == "#" && long.TryParse(Words[3], out Value)) ? (uint)Value : 0;
        }

        public void Halt(Controllers Controller)
        {
            Send(Controller, HaltCommand, true);
        }

        public void HaltAndReset(Controllers Controller)
        {
            Send(Controller, HaltCommand, true);
            Send(Controller, ClearPoll, true);
        }

        public void ResetPSW(Controllers Controller)
        {
            Send(Controller, ClearPoll, false);
        }

        public void RestartController(Controllers Controller)
        {
            Send(Controller, Restart, false);
        }

        public void ZeroEncoder(Controllers Controller)
        {
            Send(Controller, ZeroTarget, false);
        }

        public void ClearMessages()
        {
            CurrentPacket = "";
        }
    }
}
