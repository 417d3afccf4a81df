using System;
using System.Windows.Forms;

namespace SELRAFEN_Utility
{
    /// <summary>
    /// Entry point of the SELRAFEN Utility.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Starts the utility's main window.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created, or it throws InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
