using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using HidSharp;

namespace USB_TTR
{
    /// <summary>
    /// فرمان های دستگاه ریپورت گیر
    /// Each command opens the device's stream, writes one request frame, reads the answer frames
    /// and closes the stream. A frame is one HID report of 65 bytes: byte 0 the report ID (0),
    /// byte 1 the command, bytes 2-63 the payload, byte 64 the XOR of bytes 1-63. Numbers are
    /// big-endian.
    /// </summary>
    public class TTRCommands
    {
        const int FrameLength = 65;
        const byte CmdCount = 0x01;
        const byte CmdRead = 0x02;
        const byte CmdDeleteRange = 0x03;
        const byte CmdDeleteAll = 0x04;
        /// <summary>
        /// A read answer holds at most this many values, 16 bits each, from byte 25 on.
        /// </summary>
        const int MaxValues = 19;

        public int ReadTimeOut = 3000;
        public int WriteTimeOut = 3000;

        public class Error_Response
        {
            public const int ErrNone = 0;
            public const int Err_Stream_Write = 1;
            public const int ERROR_DeviceSelected = 2;
            public const int ErrXORRespond_Format = 3;
        }

        /// <summary>
        /// یک گزارش دستگاه
        /// </summary>
        public class report_type
        {
            public DateTime Date;
            public string Product;
            public int[] Values;
        }

        /// <summary>
        /// Finds the HID device whose product name is name. Found: device, P_id, V_id and
        /// device_name (its product name) are set. Not found: device is null.
        /// </summary>
        public void select_Device(string name, ref HidDevice device, ref string device_name, ref int P_id, ref int V_id)
        {
            device = null;
            foreach (HidDevice hid in DeviceList.Local.GetHidDevices())
            {
                string product;
                try
                {
                    product = hid.GetProductName();
                }
                catch (Exception)
                {
                    // A device whose name can't be read is passed over.
                    continue;
                }
                if (product == name)
                {
                    device = hid;
                    P_id = hid.ProductID;
                    V_id = hid.VendorID;
                    device_name = product;
                    return;
                }
            }
        }

        public void Read_Report_count(HidDevice device, ref int report_num, ref int err)
        {
            List<byte[]> answers = Transfer(device, Request(CmdCount, 0, 0), 1, ref err);
            if (answers != null)
            {
                report_num = Number(answers[0], 2);
            }
        }

        /// <summary>
        /// Reads reports from_report to to_report (1-based, inclusive), one answer frame each.
        /// </summary>
        public void Read_Report_number(HidDevice device, ref int err, int from_report, int to_report, ref report_type[] reports)
        {
            List<byte[]> answers = Transfer(device, Request(CmdRead, from_report, to_report), to_report - from_report + 1, ref err);
            if (answers != null)
            {
                reports = answers.Select(ToReport).ToArray();
            }
        }

        public void Delete_Report_number(HidDevice device, ref string response, ref int err, int from_report, int to_report)
        {
            List<byte[]> answers = Transfer(device, Request(CmdDeleteRange, from_report, to_report), 1, ref err);
            if (answers != null)
            {
                response = Text(answers[0], 2, FrameLength - 3);
            }
        }

        public void Delete_All_Report(HidDevice device, ref string response, ref int err)
        {
            List<byte[]> answers = Transfer(device, Request(CmdDeleteAll, 0, 0), 1, ref err);
            if (answers != null)
            {
                response = Text(answers[0], 2, FrameLength - 3);
            }
        }

        /// <summary>
        /// A row per report: its number (from_index + i), date and time, product, and how many
        /// values it holds. The count stays the last column, which the form fills to the width.
        /// </summary>
        public DataTable GetmasterDataTable(report_type[] reports, int from_index)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("شماره", typeof(int));
            dt.Columns.Add("تاریخ و ساعت", typeof(DateTime));
            dt.Columns.Add("محصول", typeof(string));
            dt.Columns.Add("تعداد مقادیر", typeof(int));
            for (int i = 0; i < reports.Length; i++)
            {
                dt.Rows.Add(from_index + i, reports[i].Date, reports[i].Product, reports[i].Values.Length);
            }
            return dt;
        }

        /// <summary>
        /// One table per report, a row per value: its position (1..n) and the value.
        /// </summary>
        public DataTable[] GetReportDataTables(report_type[] reports)
        {
            DataTable[] dts = new DataTable[reports.Length];
            for (int i = 0; i < reports.Length; i++)
            {
                dts[i] = new DataTable();
                dts[i].Columns.Add("ردیف", typeof(int));
                dts[i].Columns.Add("مقدار", typeof(int));
                for (int k = 0; k < reports[i].Values.Length; k++)
                {
                    dts[i].Rows.Add(k + 1, reports[i].Values[k]);
                }
            }
            return dts;
        }

        /// <summary>
        /// Groups the reports by product. distinctProductList becomes the first report of each
        /// product, in order of first appearance; the list returned holds, at the same index, the
        /// tables of that product's reports, in order.
        /// </summary>
        public List<DataTable[]> GetReportDataTables2(report_type[] reports, ref List<report_type> distinctProductList)
        {
            distinctProductList = new List<report_type>();
            List<DataTable[]> Ldts = new List<DataTable[]>();
            foreach (IGrouping<string, report_type> product in reports.GroupBy(r => r.Product))
            {
                distinctProductList.Add(product.First());
                Ldts.Add(GetReportDataTables(product.ToArray()));
            }
            return Ldts;
        }

        /// <summary>
        /// Writes request and reads answerCount frames. Returns null, with err set, when there is
        /// no device or the stream fails or times out. An answer whose checksum or echoed command
        /// is wrong sets ErrXORRespond_Format, and the answers are still returned.
        /// </summary>
        private List<byte[]> Transfer(HidDevice device, byte[] request, int answerCount, ref int err)
        {
            if (device == null)
            {
                err = Error_Response.ERROR_DeviceSelected;
                return null;
            }
            err = Error_Response.ErrNone;
            List<byte[]> answers = new List<byte[]>();
            try
            {
                using (HidStream stream = device.Open())
                {
                    stream.ReadTimeout = ReadTimeOut;
                    stream.WriteTimeout = WriteTimeOut;
                    stream.Write(request);
                    for (int i = 0; i < answerCount; i++)
                    {
                        byte[] answer = new byte[FrameLength];
                        stream.Read(answer, 0, FrameLength);
                        if (answer[1] != request[1] || answer[FrameLength - 1] != Checksum(answer))
                        {
                            err = Error_Response.ErrXORRespond_Format;
                        }
                        answers.Add(answer);
                    }
                }
            }
            catch (Exception)
            {
                err = Error_Response.Err_Stream_Write;
                return null;
            }
            return answers;
        }

        private static byte[] Request(byte command, int first, int last)
        {
            byte[] request = new byte[FrameLength];
            request[1] = command;
            request[2] = (byte)(first >> 8);
            request[3] = (byte)first;
            request[4] = (byte)(last >> 8);
            request[5] = (byte)last;
            request[FrameLength - 1] = Checksum(request);
            return request;
        }

        private static byte Checksum(byte[] frame)
        {
            byte xor = 0;
            for (int i = 1; i < FrameLength - 1; i++)
            {
                xor ^= frame[i];
            }
            return xor;
        }

        private static int Number(byte[] frame, int index)
        {
            return (frame[index] << 8) | frame[index + 1];
        }

        private static string Text(byte[] frame, int index, int length)
        {
            return Encoding.ASCII.GetString(frame, index, length).TrimEnd('\0');
        }

        private static report_type ToReport(byte[] frame)
        {
            report_type report = new report_type();
            report.Date = new DateTime(2000 + frame[2], frame[3], frame[4], frame[5], frame[6], frame[7]);
            report.Product = Text(frame, 8, 16);
            report.Values = new int[Math.Min((int)frame[24], MaxValues)];
            for (int k = 0; k < report.Values.Length; k++)
            {
                report.Values[k] = (short)Number(frame, 25 + 2 * k);
            }
            return report;
        }
    }
}
