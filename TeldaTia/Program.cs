using System;
using System.IO;
using System.Windows.Forms;

namespace TeldaTia
{
    public static class Program
    {
        /// <summary>
        /// The updater's start. The signing tool passes its own folder, quoted, as the only argument.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(CreateMainForm(args));
        }

        public static frmMain CreateMainForm(string[] args)
        {
            frmMain form = new frmMain(false);
            form.BaseDirectory = args.Length > 0 ? args[0] : Path.GetDirectoryName(Application.ExecutablePath);
            return form;
        }
    }
}
