using System;
using System.Windows.Forms;

namespace Neurotec.Samples
{
    static class Program
    {
        /// <summary>
        /// Starts the program: the first argument is the mode (1 identify hidden, 2 enroll,
        /// 4 no mode, anything else identify), the second the cursist id.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(args.Length > 0 ? args[0] : "", args.Length > 1 ? args[1] : ""));
        }
    }
}
