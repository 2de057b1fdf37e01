/*
 * Creates the RecordData folder beside the executable, doing nothing if it already exists, then
 * runs the main window with the command-line arguments.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DT_171H
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "RecordData"));
            Application.Run(new MainForm(args));
        }
    }
}
