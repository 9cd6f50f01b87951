using System;
using System.Windows.Forms;

namespace SELVILOR
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until Form1 closes. Clipboard use in the form relies on the STAThread
            // attribute.
            Application.Run(new Form1());
        }
    }
}
