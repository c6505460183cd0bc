// Stand-in for the USB HID report recorder, which can't be had here. It is not the device: it
// keeps reports in memory and answers the device's wire format from them (count, read, delete
// range, delete all), as a HidSharp device that a StandInDeviceList lists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using HidSharp;

namespace TTR_Report.StandIn
{
    public class StoredReport
    {
        public DateTime Date;
        public string Product;
        public short[] Values;

        /// <summary>
        /// One report a line: yyyy-MM-dd HH:mm:ss;product;v1,v2,...
        /// </summary>
        public static List<StoredReport> ReadFile(string path)
        {
            return File.ReadAllLines(path).Where(line => line.Trim() != "").Select(line =>
            {
                string[] parts = line.Split(';');
                return new StoredReport
                {
                    Date = DateTime.ParseExact(parts[0].Trim(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                    Product = parts[1].Trim(),
                    Values = parts[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(short.Parse).ToArray()
                };
            }).ToList();
        }
    }

    public class StandInDevice : HidDevice
    {
        const int FrameLength = 65;
        readonly string productName;
        public readonly List<StoredReport> Reports;
        /// <summary>
        /// Set by a test only: changes each answer frame before it is sent, or drops it (null).
        /// </summary>
        public Func<byte[], byte[]> Tamper;

        public StandInDevice(string productName, List<StoredReport> reports)
        {
            this.productName = productName;
            Reports = reports;
        }

        /// <summary>
        /// The name is a fixed string here and the flags are ignored, whereas a HidSharp device
        /// reads the product string from the operating system, where the read can fail.
        /// </summary>
        public override string GetProductName(GetStringFlags flags) { return productName; }
        public override string DevicePath { get { return "standin:" + productName; } }
        public override string GetFileSystemName() { return DevicePath; }
        public override int GetMaxInputReportLength() { return FrameLength; }
        public override int GetMaxOutputReportLength() { return FrameLength; }
        /// <summary>
        /// This is always 0 here, whereas a HidSharp device gives the feature report length taken
        /// from its descriptor.
        /// </summary>
        public override int GetMaxFeatureReportLength() { return 0; }
        public override int ProductID { get { return 0x0010; } }
        public override int VendorID { get { return 0x0483; } }
        public override int ReleaseNumberBcd { get { return 0x0100; } }

        protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig)
        {
            return new StandInStream(this);
        }

        /// <summary>
        /// The answer frames to one request, or none when its checksum is wrong.
        /// </summary>
        internal List<byte[]> Answer(byte[] request)
        {
            List<byte[]> answers = new List<byte[]>();
            if (Xor(request) != request[FrameLength - 1])
            {
                return answers;
            }
            int first = (request[2] << 8) | request[3];
            int last = (request[4] << 8) | request[5];
            lock (Reports)
            {
                switch (request[1])
                {
                    case 0x01:
                        answers.Add(Frame(0x01, new[] { (byte)(Reports.Count >> 8), (byte)Reports.Count }));
                        break;
                    case 0x02:
                        for (int number = Math.Max(first, 1); number <= Math.Min(last, Reports.Count); number++)
                        {
                            answers.Add(Frame(0x02, Payload(Reports[number - 1])));
                        }
                        break;
                    case 0x03:
                        first = Math.Max(first, 1);
                        last = Math.Min(last, Reports.Count);
                        if (last >= first)
                        {
                            Reports.RemoveRange(first - 1, last - first + 1);
                        }
                        answers.Add(Frame(0x03, Encoding.ASCII.GetBytes("OK")));
                        break;
                    case 0x04:
                        Reports.Clear();
                        answers.Add(Frame(0x04, Encoding.ASCII.GetBytes("OK")));
                        break;
                }
            }
            return answers.Select(frame => Tamper == null ? frame : Tamper(frame)).Where(frame => frame != null).ToList();
        }

        static byte[] Payload(StoredReport report)
        {
            List<byte> payload = new List<byte>
            {
                (byte)(report.Date.Year - 2000), (byte)report.Date.Month, (byte)report.Date.Day,
                (byte)report.Date.Hour, (byte)report.Date.Minute, (byte)report.Date.Second
            };
            byte[] product = new byte[16];
            Encoding.ASCII.GetBytes(report.Product, 0, Math.Min(report.Product.Length, 16), product, 0);
            payload.AddRange(product);
            payload.Add((byte)report.Values.Length);
            foreach (short value in report.Values)
            {
                payload.Add((byte)(value >> 8));
                payload.Add((byte)value);
            }
            return payload.ToArray();
        }

        static byte[] Frame(byte command, byte[] payload)
        {
            byte[] frame = new byte[FrameLength];
            frame[1] = command;
            Array.Copy(payload, 0, frame, 2, payload.Length);
            frame[FrameLength - 1] = Xor(frame);
            return frame;
        }

        static byte Xor(byte[] frame)
        {
            return (byte)frame.Skip(1).Take(FrameLength - 2).Aggregate(0, (xor, b) => xor ^ b);
        }
    }

    /// <summary>
    /// The stand-in device's stream: each request written queues its answers for Read.
    /// </summary>
    public class StandInStream : HidStream
    {
        readonly Queue<byte[]> answers = new Queue<byte[]>();

        public StandInStream(StandInDevice device) : base(device) { }

        public override int ReadTimeout { get; set; }
        public override int WriteTimeout { get; set; }

        /// <summary>
        /// WriteTimeout is stored but never read here, so a write never blocks or times out, unlike
        /// a HidSharp stream, whose write can throw when the device does not take the report in
        /// time.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] request = new byte[count];
            Array.Copy(buffer, offset, request, 0, count);
            foreach (byte[] answer in ((StandInDevice)Device).Answer(request))
            {
                answers.Enqueue(answer);
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (answers.Count == 0)
            {
                Thread.Sleep(ReadTimeout);
                throw new TimeoutException("The device did not answer.");
            }
            byte[] answer = answers.Dequeue();
            count = Math.Min(count, answer.Length);
            Array.Copy(answer, 0, buffer, offset, count);
            return count;
        }

        /// <summary>
        /// Feature reports throw here, whereas a HidSharp stream exchanges them with the device.
        /// </summary>
        public override void GetFeature(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override void SetFeature(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override void Flush() { }
    }

    /// <summary>
    /// Lists the stand-in devices in place of HidSharp's own DeviceList.Local.
    /// </summary>
    public class StandInDeviceList : DeviceList
    {
        readonly Device[] devices;

        StandInDeviceList(Device[] devices) { this.devices = devices; }

        public override IEnumerable<Device> GetAllDevices() { return devices; }
        public override bool AreDriversBeingInstalled { get { return false; } }

        /// <summary>
        /// Puts a list of these devices in place of DeviceList.Local (a private setter).
        /// </summary>
        public static void Install(params Device[] devices)
        {
            typeof(DeviceList).GetProperty("Local").SetValue(null, new StandInDeviceList(devices), null);
        }
    }
}
