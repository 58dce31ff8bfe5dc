using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ScratchOperatingSoftware;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScratchOperatingSoftware.Tests
{
    /// <summary>
    /// The program as it starts, once for all tests: the main window runs on its own thread over
    /// the simulated tester, in a fresh working directory so that scale files start empty.
    /// </summary>
    public static class Machine
    {
        private static Primary window;

        public static Primary Window
        {
            get
            {
                lock (typeof(Machine))
                {
                    if (window == null) Start();
                    return window;
                }
            }
        }

        private static void Start()
        {
            string Directory = Path.Combine(Path.GetTempPath(), "ScratchTests-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Directory);
            Environment.CurrentDirectory = Directory;
            ManualResetEvent Shown = new ManualResetEvent(false);
            Thread UiThread = new Thread(() =>
            {
                window = new Primary();
                window.Shown += (s, e) => Shown.Set();
                Application.Run(window);
            }) { IsBackground = true };
            UiThread.SetApartmentState(ApartmentState.STA);
            UiThread.Start();
            if (!Shown.WaitOne(60000)) throw new TimeoutException("The main window did not open.");
        }

        public static T OnWindow<T>(Func<T> Action)
        {
            return (T)Window.Invoke(Action);
        }

        public static void OnWindow(Action Action)
        {
            Window.Invoke(Action);
        }

        public static Control Find(Control Parent, string Name)
        {
            return Parent.Controls.Find(Name, true).Single();
        }

        /// <summary>
        /// Types into a parameter field, as a user would, and clicks a button of the main window.
        /// </summary>
        public static void Type(string Field, string Text)
        {
            OnWindow(() => Find(Window, Field + "TextBox").Text = Text);
        }

        public static void Click(string Button)
        {
            OnWindow(() => ((Button)Find(Window, Button + "Button")).PerformClick());
        }

        public static string Shown(string Label)
        {
            return OnWindow(() => Find(Window, Label + "Label").Text);
        }

        public static bool WaitUntil(Func<bool> Condition, int Seconds)
        {
            DateTime End = DateTime.Now.AddSeconds(Seconds);
            while (!Condition())
            {
                if (DateTime.Now > End) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// Clicks an operation and waits for the window to show the data it completes with.
        /// </summary>
        public static string RunToCompletion(string Button, int Seconds)
        {
            OnWindow(() => Find(Window, "ResultsLabel").Text = "");
            Click(Button);
            Assert.True(WaitUntil(() => Shown("Results") != "", Seconds), Button + " did not complete");
            return Shown("Results");
        }
    }
}
