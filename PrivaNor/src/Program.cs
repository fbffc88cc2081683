/*
 * Starts the program by running MainForm as its main window.
 */
using System;
using System.Windows.Forms;

namespace PrivaNor
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
