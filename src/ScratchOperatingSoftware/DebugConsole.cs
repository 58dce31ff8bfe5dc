using System;

namespace ScratchOperatingSoftware
{
    /// <summary>
    /// Trace output of the operations, one timed line each, to the console.
    /// </summary>
    public static class DebugConsole
    {
        public static void WriteLine(string Message)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + Message);
        }
    }
}
