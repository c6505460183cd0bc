using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using HidSharp;
using TTR_Report.StandIn;
using Xunit;

namespace TTR_Report.Tests
{
    /// <summary>
    /// Drives the form as a user would: the stand-in device, text in the boxes, a click, and the
    /// dialogs answered from a WinForms timer.
    /// </summary>
    static class FormDriver
    {
        public const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// count reports, cycling through products; report i (1-based) holds the values i, -i.
        /// </summary>
        public static List<StoredReport> Reports(int count, params string[] products)
        {
            return Enumerable.Range(1, count).Select(i => new StoredReport
            {
                Date = new DateTime(2026, 1, 1).AddMinutes(i),
                Product = products[(i - 1) % products.Length],
                Values = new[] { (short)i, (short)-i }
            }).ToList();
        }

        /// <summary>
        /// Mono's WinForms posts to the first thread that used it, so every test runs on this one.
        /// </summary>
        static readonly BlockingCollection<Action> uiWork = new BlockingCollection<Action>();

        static FormDriver()
        {
            Thread ui = new Thread(() =>
            {
                foreach (Action work in uiWork.GetConsumingEnumerable())
                {
                    work();
                }
            });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
        }

        /// <summary>
        /// Runs test on the UI thread with the form shown, the stand-in listed (none when
        /// reports is null), and closes the form after it.
        /// </summary>
        public static void WithForm(List<StoredReport> reports, Action<TTR_Reports, StandInDevice> test)
        {
            Exception error = null;
            ManualResetEvent finished = new ManualResetEvent(false);
            uiWork.Add(() =>
            {
                TTR_Reports form = new TTR_Reports();
                StandInDevice device = reports == null ? null : new StandInDevice(StandInProgram.DeviceName(form), reports);
                StandInDeviceList.Install(device == null ? new Device[0] : new Device[] { device });
                try
                {
                    form.Show();
                    Application.DoEvents();
                    test(form, device);
                }
                catch (Exception e)
                {
                    error = e;
                }
                form.Timer3().Dispose();
                form.Dispose();
                finished.Set();
            });
            finished.WaitOne();
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// The form's connection poll, which calls select_Device on the shared device.
        /// </summary>
        public static System.Timers.Timer Timer3(this TTR_Reports form)
        {
            return (System.Timers.Timer)typeof(TTR_Reports).GetField("Timer3", Private).GetValue(form);
        }

        public static T Get<T>(this Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Clicks the button, answering each dialog that opens with the next answer: a DialogResult,
        /// or for a folder dialog the folder to pick. Returns the text of each dialog, and waits
        /// until all answers are used or done() holds.
        /// </summary>
        public static List<string> Press(this Form form, string button, object[] answers, Func<bool> done = null)
        {
            List<string> seen = new List<string>();
            Queue<object> queue = new Queue<object>(answers);
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible);
                    if (dialog == null || queue.Count == 0)
                    {
                        return;
                    }
                    object answer = queue.Dequeue();
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", Private);
                    seen.Add(text == null ? dialog.Text : (string)text.GetValue(dialog));
                    if (answer is string)
                    {
                        ((FolderBrowserDialog)form.GetType().GetField("folderBrowserDialog1", Private).GetValue(form)).SelectedPath = (string)answer;
                        answer = DialogResult.OK;
                    }
                    dialog.DialogResult = (DialogResult)answer;
                };
                timer.Start();
                form.Get<Button>(button).PerformClick();
                Pump(() => queue.Count == 0 && (done == null || done()));
            }
            return seen;
        }

        public static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out");
        }
    }
}
