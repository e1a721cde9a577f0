// Stands in for Microsoft Project: the program that starts, loads the add-in and shows its ribbon.
using System;
using System.Windows.Forms;

namespace MSProjectHost
{
    static class Program
    {
        /// <summary>
        /// Starts the host; the first argument names a Project XML file to open.
        /// </summary>
        [STAThread]
        static void Main(string[] p_asArgs)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new HostForm(p_asArgs.Length > 0 ? p_asArgs[0] : null));
        }
    }
}
