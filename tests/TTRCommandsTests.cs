using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using HidSharp;
using TTR_Report.StandIn;
using USB_TTR;
using Xunit;
using Error_Response = USB_TTR.TTRCommands.Error_Response;
using report_type = USB_TTR.TTRCommands.report_type;

namespace TTR_Report.Tests
{
    public class TTRCommandsTests
    {
        /// <summary>
        /// A device whose product name read throws IOException, placed before the named device in
        /// the list.
        /// </summary>
        class NamelessDevice : StandInDevice
        {
            public NamelessDevice() : base(null, null) { }
            public override string GetProductName(GetStringFlags flags) { throw new System.IO.IOException(); }
        }

        static report_type[] Read(HidDevice device, int from, int to, out int err)
        {
            err = -1;
            report_type[] reports = null;
            // A short ReadTimeOut, so a frame that never comes ends the read quickly.
            new TTRCommands { ReadTimeOut = 100 }.Read_Report_number(device, ref err, from, to, ref reports);
            return reports;
        }

        [Fact]
        public void SelectDevice_PassesOverADeviceWhoseNameCantBeRead()
        {
            StandInDevice recorder = new StandInDevice("Recorder", FormDriver.Reports(1, "A"));
            // The nameless device comes first, so select_Device has to get past its exception to
            // reach the recorder.
            StandInDeviceList.Install(new NamelessDevice(), recorder);
            HidDevice device = null;
            string name = "";
            int pid = 0, vid = 0;
            new TTRCommands().select_Device("Recorder", ref device, ref name, ref pid, ref vid);
            Assert.Same(recorder, device);
            Assert.Equal("Recorder", name);
            Assert.Equal(recorder.ProductID, pid);
            Assert.Equal(recorder.VendorID, vid);
        }

        [Fact]
        public void AnswerWithAWrongChecksumOrCommand_IsAFormatErrorAndStillHandedBack()
        {
            StandInDevice device = new StandInDevice("Recorder", FormDriver.Reports(3, "A"));
            // The first change flips a bit of byte 64. The second sets byte 1 to 0x05 and adjusts
            // byte 64 as if byte 1 had been 0x02, so only the command byte is wrong.
            foreach (Func<byte[], byte[]> tamper in new Func<byte[], byte[]>[] {
                frame => { frame[64] ^= 0x01; return frame; },
                frame => { frame[1] = 0x05; frame[64] ^= 0x02 ^ 0x05; return frame; } })
            {
                device.Tamper = tamper;
                report_type[] reports = Read(device, 2, 3, out int err);
                Assert.Equal(Error_Response.ErrXORRespond_Format, err);
                // The format error is reported, but reports 2 and 3 are still returned.
                Assert.Equal(new[] { 2, 3 }, reports.Select(r => r.Values[0]));
            }
        }

        [Fact]
        public void NoDeviceOrNoAnswer_AreTheirOwnErrors()
        {
            // A null device fails before any read is attempted.
            Assert.Null(Read(null, 1, 1, out int err));
            Assert.Equal(Error_Response.ERROR_DeviceSelected, err);
            // The device holds 3 reports and answers 3 frames, so the fourth read times out.
            Assert.Null(Read(new StandInDevice("Recorder", FormDriver.Reports(3, "A")), 1, 4, out err));
            Assert.Equal(Error_Response.Err_Stream_Write, err);
        }

        [Fact]
        public void GetReportDataTables2_GroupsByProductInOrderOfFirstAppearance()
        {
            // Each report's value is its index, which shows where each report lands.
            report_type[] reports = new[] { "B", "A", "B", "C", "A" }.Select((product, i) =>
                new report_type { Product = product, Values = new[] { i } }).ToArray();
            List<report_type> products = null;
            List<DataTable[]> tables = new TTRCommands().GetReportDataTables2(reports, ref products);
            // The products list holds the first report of each product: B at index 0, A at 1 and C
            // at 3.
            Assert.Equal(new[] { reports[0], reports[1], reports[3] }, products);
            // Each product gets one table per report, in input order: B gets reports 0 and 2, A
            // gets 1 and 4, C gets 3; the value sits in column 1 of row 0.
            Assert.Equal(new[] { new[] { 0, 2 }, new[] { 1, 4 }, new[] { 3 } },
                tables.Select(dts => dts.Select(dt => (int)dt.Rows[0][1]).ToArray()));
        }
    }
}
