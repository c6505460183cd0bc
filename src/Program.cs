/*
 * Starts the Windows Forms application on an STA thread and runs the TTR_Reports form until it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace TTR_Report
{
    static class Program
    {
        /// <summary>
        /// نقطه شروع برنامه
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new TTR_Reports());
        }
    }
}
