using System;
using System.Windows.Forms;

namespace ScratchOperatingSoftware
{
    static class Program
    {
        /// <summary>
        /// Starts the main window, which sets the machine going.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Primary());
        }
    }
}
