// STAND-IN: not NI code. Stands in for the few members of NI's NationalInstruments.Visa assembly
// that the program calls: serial sessions to the simulated tester's ports (SimulatedTester.cs),
// ASRL1 the servo controllers, ASRL2 the depth gauge and ASRL3 the non-contact depth gauge.
using System;
using System.Collections.Generic;
using System.Text;

namespace NationalInstruments.Visa
{
    public class SerialSession : IDisposable
    {
        public int BaudRate { get; set; }
        public byte TerminationCharacter { get; set; } = 10;
        public bool TerminationCharacterEnabled { get; set; }
        public int TimeoutMilliseconds { get; set; } = 2000;
        public MessageBasedRawIO RawIO { get; }

        public SerialSession(string resourceName)
        {
            if (!SimulatedTester.Exists(resourceName))
                throw new ArgumentException("Resource not found: " + resourceName);
            RawIO = new MessageBasedRawIO(this, resourceName);
        }

        public void Dispose() { }
    }

    /// <summary>
    /// Each line written (up to the termination character) is answered by the simulated device;
    /// ReadString returns the answers in order, each with the termination character.
    /// </summary>
    public class MessageBasedRawIO
    {
        private readonly SerialSession Session;
        private readonly string Resource;
        private readonly StringBuilder Pending = new StringBuilder();
        private readonly Queue<string> Answers = new Queue<string>();

        internal MessageBasedRawIO(SerialSession Session, string Resource)
        {
            this.Session = Session;
            this.Resource = Resource;
        }

        public void Write(string buffer)
        {
            char End = (char)Session.TerminationCharacter;
            foreach (char c in buffer)
            {
                if (c != End)
                {
                    Pending.Append(c);
                    continue;
                }
                string Answer = SimulatedTester.Answer(Resource, Pending.ToString());
                Pending.Clear();
                if (Answer != null) Answers.Enqueue(Answer + End);
            }
        }

        public string ReadString()
        {
            if (Answers.Count == 0)
                throw new TimeoutException("Timeout expired before operation completed.");
            return Answers.Dequeue();
        }
    }
}
