// Start of the program with the stand-in for the USB HID report recorder in place of the real
// device: it reads the stand-in's reports from the file named on the command line.
using System;
using System.Reflection;
using System.Windows.Forms;

namespace TTR_Report.StandIn
{
    public static class StandInProgram
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            TTR_Reports form = new TTR_Reports();
            StandInDeviceList.Install(new StandInDevice(DeviceName(form), StoredReport.ReadFile(args[0])));
            Application.Run(form);
        }

        /// <summary>
        /// The product name that the form looks for, its own USB_HID_Name.
        /// </summary>
        public static string DeviceName(TTR_Reports form)
        {
            return (string)typeof(TTR_Reports).GetField("USB_HID_Name", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }
    }
}
