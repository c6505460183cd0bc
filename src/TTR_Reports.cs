/*
 * A Windows Forms window that reads stored reports from a USB HID device through TTRCommands,
 * shows them in a master grid and a detail grid, and deletes them by range or all at once. Each
 * device action builds a fresh TTRCommands, calls select_Device to fill the shared device field,
 * then passes that device to a count, read or delete call and checks the Error_Response code
 * returned by ref. Timer3 polls the connection once a second on a thread-pool thread and writes
 * lblConnectionState through SetLabel. Each button handler turns Timer3 off before talking to the
 * device and enables it again once the result is back, so a poll does not run during the action.
 * Reads fill rep, which DgvMaster_CellClick indexes by grid row to fill Dgvdetail, and the range
 * delete runs on a BackgroundWorker while the group boxes are disabled.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;

using USB_TTR;
using HidSharp;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Threading;

namespace TTR_Report
{
    //new uses
    #region
    using System.Resources;
    using report_type = USB_TTR.TTRCommands.report_type;
    using Error_Response = USB_TTR.TTRCommands.Error_Response;
    #endregion


    /// <summary>
    /// دستگاه ریپورت گیر
    /// </summary>
    public partial class TTR_Reports : Form
    {

        #region "Define Variables"
        /// <summary>
        /// نام دستگاه
        /// </summary>
        private string USB_HID_Name = "ZENREMEX TTR10 HID";
        private int fileCount;
        /// <summary>
        /// Reports from the last successful read in button4_Click or button4_Click_980525;
        /// button2_Click sets it to null, and DgvMaster_CellClick indexes into it by grid row.
        /// </summary>
        report_type[] rep;
        List<report_type> rep2;
        bool isProcessRunning = false;

        //select device
        int device_type = 0;
        /// <summary>
        /// Product and vendor ids that select_Device writes back by ref, alongside device.
        /// </summary>
        int P_id = 0;
        int V_id = 0;
        /// <summary>
        /// Shared HidDevice that each select_Device call overwrites by ref; every count, read and
        /// delete call after it, including the one on the worker thread, uses whatever it holds at
        /// that moment.
        /// </summary>
        HidSharp.HidDevice device = null;
        /// <summary>
        /// Range of the last accepted read, set after the read returns ErrNone or
        /// ErrXORRespond_Format; g_from_index is raised to 1 when the text box held a smaller
        /// number.
        /// </summary>
        public int g_from_index = 0;
        public int g_to_index = 0;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread rather than the UI thread,
        /// which is why RefreshConnectionState writes the label through SetLabel. Its Enabled flag
        /// is also the switch that tells a pending tick to skip polling while a button handler is
        /// using the device.
        /// </summary>
        System.Timers.Timer Timer3 = new System.Timers.Timer();
        public bool flagDisconnect = false;
        #endregion


        #region "Property"
        /// <summary>
        /// Starting value only; Form1_Load replaces it with DgvMaster's height after the designer
        /// layout has been applied.
        /// </summary>
        public int masterGrid_DefaultHeight = 173;
        public int detailGrid_DefaultYOffset = 173;
        #endregion


        #region "Controls"
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblConnectionState;
        internal System.Windows.Forms.Timer Timer4;
        internal System.Windows.Forms.GroupBox groupBox3;
        internal System.Windows.Forms.Button Zenremex;
        internal System.Windows.Forms.TextBox txtReportCount;
        internal System.Windows.Forms.TextBox txtErrReportCount;
        internal System.Windows.Forms.Label label61;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.DataGridView Dgvdetail;
        private System.Windows.Forms.DataGridView DgvMaster;
        internal System.Windows.Forms.GroupBox groupBox21;
        internal System.Windows.Forms.Label label1;
        internal System.Windows.Forms.Label label130;
        private System.Windows.Forms.Button button4;
        internal System.Windows.Forms.TextBox txtRepTo;
        internal System.Windows.Forms.Label label129;
        internal System.Windows.Forms.TextBox txtRepFrom;
        internal System.Windows.Forms.TextBox txtErrReport;
        private System.Windows.Forms.Button btnDeleteAllReports;
        private System.Windows.Forms.Button btnDeleteReport;
        internal System.Windows.Forms.GroupBox groupBox1;
        internal System.Windows.Forms.Label label2;
        internal System.Windows.Forms.Label label3;
        internal System.Windows.Forms.TextBox txtRepToDel;
        internal System.Windows.Forms.Label label4;
        internal System.Windows.Forms.TextBox txtRepFromDel;
        internal System.Windows.Forms.TextBox txtErrReportDel;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.PictureBox pBWait;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.Button button8;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        #endregion



        /// <summary>
        /// سازنده
        /// </summary>
        public TTR_Reports()
        {
            // Creates the designer controls; this must run before anything touches the grids, text
            // boxes or labels.
            InitializeComponent();

            //Attach the Elapsed Event for the Timer
            Timer3.Elapsed += OnTimedEvent;
            // One poll per 1000 ms; a System.Timers.Timer starts disabled, so no poll runs until
            // Form1_Load sets Enabled.
            Timer3.Interval = 1000;
        }

        /// <summary>
        /// Elapsed handler, called on a thread-pool thread once a second while Timer3 is enabled.
        /// </summary>
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            RefreshConnectionState();
        }

        /// <summary>
        /// Polls for the device by name and writes the result to lblConnectionState; it can be
        /// called from the timer thread or the UI thread because the label is updated through
        /// SetLabel.
        /// </summary>
        public void RefreshConnectionState()
        {
            // A tick that was already queued when a handler disabled Timer3 can still arrive; this
            // check makes it return before select_Device, so it does not touch device while the
            // handler is using it.
            if (Timer3.Enabled == false)
            {
                return;
            }

            string device_name = "";
            // A new TTRCommands per poll; select_Device overwrites the shared device field as well
            // as returning the name.
            TTRCommands smc = new TTRCommands();
            smc.select_Device(USB_HID_Name, ref device, ref device_name, ref P_id, ref V_id);

            //در صورت اتصال نام دستگاه برگشت داده خواهد شد
            if (device_name == USB_HID_Name)
            {
                // A returned name equal to USB_HID_Name means the device was found; any other
                // value, including the unchanged initial one, falls through to the red label
                // below.
                SetLabel(lblConnectionState, "Connected to " + device_name, Color.Green);
                return;
            }


            SetLabel(lblConnectionState, "Not Connected", Color.Red);
            return;
        }


        #region "Show Message..."
        #region "Status"
        //
        // Summary:
        //     Updates UI status
        //
        // Parameters:
        //   control: Actual widget
        //   value: text to display
        private void SetStatus(Control control, String value)
        {
            control.Text = value;
            // Invalidate, Update and Refresh force an immediate repaint and DoEvents pumps pending
            // messages, so the new text appears even though the calling handler keeps the UI
            // thread busy with device I/O right afterwards.
            control.Invalidate();
            control.Update();
            control.Refresh();
            // DoEvents also lets other queued input run, such as another button click, before the
            // calling handler continues.
            Application.DoEvents();
        }
        #endregion

        /// <summary>
        /// Shows the same error dialog as Msb_ErrConnection with errNum, but it touches no
        /// controls, so the grids keep their contents.
        /// </summary>
        public void Msb_ErrConnection_InsideThread(Int32 errNum)
        {
            MessageBox.Show("خطا در ارتباط با دستگاه" + Environment.NewLine +
                            " کد خطا :" + errNum +
                            Environment.NewLine + " اتصال دستگاه به کامپیوتر توسط کابل را بررسی نمایید" +
                            Environment.NewLine + "دستگاه را یکبار بزنید ومجددا تلاش نمایید on,off دکمه" +
                            Environment.NewLine + "در صورت تکرار خطا کابل را جدا نموده و دوباره متصل کنید" +
                            Environment.NewLine + "در صورت بروز مجدد خطا دستگاه را خاموش و روشن کرده و برنامه را مجددا اجرا نمایید"
                            , "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
        }
        /// <summary>
        /// Shows the error dialog with errNum and, once the user closes it, empties both grids.
        /// </summary>
        public void Msb_ErrConnection(Int32 errNum)
        {
            MessageBox.Show("خطا در ارتباط با دستگاه" + Environment.NewLine +
                            " کد خطا :" + errNum +
                            Environment.NewLine + " اتصال دستگاه به کامپیوتر توسط کابل را بررسی نمایید" +
                            Environment.NewLine + "دستگاه را یکبار بزنید ومجددا تلاش نمایید on,off دکمه" +
                            Environment.NewLine + "در صورت تکرار خطا کابل را جدا نموده و دوباره متصل کنید" +
                            Environment.NewLine + "در صورت بروز مجدد خطا دستگاه را خاموش و روشن کرده و برنامه را مجددا اجرا نمایید"
                            , "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
            // DataSource is cleared before Rows.Clear because a DataGridView throws on Rows.Clear
            // while it is data-bound.
            Dgvdetail.DataSource = null;
            Dgvdetail.Rows.Clear();
            Dgvdetail.Refresh();
            DgvMaster.DataSource = null;
            DgvMaster.Rows.Clear();
            DgvMaster.Refresh();


        }
        #endregion

        /// <summary>
        /// Records the grid's laid-out height, starts the once-a-second poll, and polls right away
        /// so the label is set without waiting a full second.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            masterGrid_DefaultHeight = DgvMaster.Height;
            Timer3.Enabled = true;
            RefreshConnectionState();
        }

        /// <summary>
        /// Delegate type that lets SetLabel pass itself to Control.Invoke.
        /// </summary>
        private delegate void SetLabelCallback(Label label, string text, Color color);

        private void SetLabel(Label label, string text, Color color)
        {
            // Any exception, such as Invoke failing once the form's handle is gone while a tick is
            // still running, is dropped and the label is left as it was.
            try
            {
                // True when called from the timer's thread-pool thread; Invoke then runs SetLabel
                // again on the UI thread, where this check is false and the label is written.
                if (label.InvokeRequired)
                {
                    SetLabelCallback callback = SetLabel;
                    // Invoke blocks the timer thread until the UI thread has applied the text and
                    // colour.
                    Invoke(callback, label, text, color);
                }
                else
                {
                    label.Text = text;
                    label.ForeColor = color;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Has no body; connection polling runs from Timer3.Elapsed through OnTimedEvent.
        /// </summary>
        private void Timer3_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads only the number of stored reports and shows it in txtReportCount, with the
        /// Error_Response code in txtErrReportCount.
        /// </summary>
        private void Zenremex_Click(object sender, EventArgs e)
        {
            // The poll is stopped first so that a poll's select_Device does not run between this
            // handler's select_Device and Read_Report_count on the same device.
            Timer3.Enabled = false;
            Thread.Sleep(100);// since it might be in the middle of reading

            string device_name = "";
            TTRCommands smc = new TTRCommands();
            smc.select_Device(USB_HID_Name, ref device, ref device_name, ref P_id, ref V_id);
            Thread.Sleep(100);// since it might be in the middle of reading

            Int32 err = 0;
            int report_num = 0;
            // Both boxes are blanked before the call so an old count does not stay on screen if
            // this read fails.
            SetStatus(txtReportCount, "");
            SetStatus(txtErrReportCount, "");
            System.Threading.Thread.Sleep(50);

            //Get Report count and Error_Response code 
            smc.Read_Report_count(device, ref report_num, ref err);
            // The poll restarts as soon as the read returns, before the result is shown.
            Timer3.Enabled = true;
            Thread.Sleep(100);// since it might be in the middle of reading

            txtErrReportCount.Text = err.ToString();
            // Err_Stream_Write leads to the error dialog, which also clears the grids; ErrNone
            // shows the count; ERROR_DeviceSelected gets its own dialog; any other code appears
            // only in txtErrReportCount.
            if (err == Error_Response.Err_Stream_Write)
            {
                Msb_ErrConnection(err);
                return;
            }
            else if (err == Error_Response.ErrNone)
            {
                SetStatus(txtReportCount, report_num.ToString());
            }

            if (err == Error_Response.ERROR_DeviceSelected)
            {
                MessageBox.Show("دستگاهی انتخاب نشده است" + Environment.NewLine + " کد خطا :" + err,
                                "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                                MessageBoxOptions.RightAlign);
                return;
            }
        }

        /// <summary>
        /// Deletes the typed range without first reading the report count: it checks only that both
        /// boxes hold integers, then asks for confirmation.
        /// </summary>
        private void btnDeleteReport_Click_old(object sender, EventArgs e)
        {
            Timer3.Enabled = false;

            string device_name = "";
            TTRCommands smc = new TTRCommands();
            smc.select_Device(USB_HID_Name, ref device, ref device_name, ref P_id, ref V_id);

            Int32 err = 0;
            string ZenremexResponse = "";
            SetStatus(txtErrReportDel, "");
            System.Threading.Thread.Sleep(50);
            // Both boxes must be non-blank and parse as int; TryParse discards the value here, and
            // Convert.ToInt32 parses the text again when the range is sent.
            if (string.IsNullOrEmpty(txtRepFromDel.Text.Trim()) || string.IsNullOrEmpty(txtRepToDel.Text.Trim())
                 || !int.TryParse(txtRepFromDel.Text, out _) || !int.TryParse(txtRepToDel.Text, out _))
            {
                MessageBox.Show("لطفا وروردی های خود را کنترل نمایید"
                            , "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                // Timer3 was disabled at the start of the handler, so this early return enables it
                // again.
                Timer3.Enabled = true;
                return;
            }
            if (System.Windows.Forms.MessageBox.Show("آیا می خواهید گزارش های انتخابی حذف شوند؟", "توجه",
                 System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question,
                 System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.RightAlign) ==
                 System.Windows.Forms.DialogResult.Yes)
            {
                //Delete Report
                smc.Delete_Report_number(device, ref ZenremexResponse, ref err, Convert.ToInt32(txtRepFromDel.Text), Convert.ToInt32(txtRepToDel.Text));
                Thread.Sleep(100);// since it might be in the middle of reading
                txtErrReportDel.Text = err.ToString();

                if (err == Error_Response.Err_Stream_Write)
                {
                    Msb_ErrConnection(err);
                    Timer3.Enabled = true;
                    return;
                }
                else if (err == Error_Response.ErrNone)
                {
                    Timer3.Enabled = true;
                    // button2_Click empties both grids and sets rep to null, so
                    // DgvMaster_CellClick ignores clicks until the next read.
                    button2_Click(sender, e);
                }

                if (err == Error_Response.ERROR_DeviceSelected)
                {
                    Timer3.Enabled = true;
                    MessageBox.Show("دستگاهی انتخاب نشده است" + Environment.NewLine + " کد خطا :" + err,
                                    "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                                    MessageBoxOptions.RightAlign);
                    return;
                }

            }

            else
                return;

        }


        /// <summary>
        /// Validates the delete range against the device's current report count, asks for
        /// confirmation, then runs the delete on a BackgroundWorker; after confirmation Timer3
        /// stays disabled until Worker_DeleteFromToCompleted runs.
        /// </summary>
        private void btnDeleteReport_Click(object sender, EventArgs e)
        {
            Timer3.Enabled = false;
            string device_name = "";
            TTRCommands smc = new TTRCommands();
            // Timeouts are set on this instance before select_Device; WorkerDoWork_DeleteFromTo
            // builds its own TTRCommands and sets the same values, because only the device field
            // passes to it.
            smc.ReadTimeOut = 50 * 1000;
            smc.WriteTimeOut = 50 * 1000;
            smc.select_Device(USB_HID_Name, ref device, ref device_name, ref P_id, ref V_id);

            Int32 err = 0;
            SetStatus(txtErrReport, "");
            int report_num = 0;
            System.Threading.Thread.Sleep(50);
            // The count is read first so the upper bound of the range can be checked against it.
            smc.Read_Report_count(device, ref report_num, ref err);
            // Err_Stream_Write gets the dialog that also clears the grids; every other code except
            // ErrNone gets a count-read error dialog that leaves the grids as they are.
            if (err == Error_Response.Err_Stream_Write)
            {
                Msb_ErrConnection(err);
                Timer3.Enabled = true;
                return;
            }
            else if (err != Error_Response.ErrNone)
            {
                MessageBox.Show("خطا در خواندن تعداد گزارشهای دستگاه" + Environment.NewLine +
                                " کد خطا :" + err + Environment.NewLine + " اتصال دستگاه به کامپیوتر توسط کابل را بررسی نمایید" +
                            Environment.NewLine + "دستگاه را یکبار بزنید ومجددا تلاش نمایید on,off دکمه" +
                            Environment.NewLine + "در صورت تکرار خطا کابل را جدا نموده و دوباره متصل کنید" +
                            Environment.NewLine + "در صورت بروز مجدد خطا دستگاه را خاموش و روشن کرده و برنامه را مجددا اجرا نمایید"
                            , "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }

            System.Threading.Thread.Sleep(100);

            // With nothing stored on the device, the handler stops before it looks at the range
            // boxes.
            if (report_num == 0)
            {
                MessageBox.Show("رکوردی یافت نشد", "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }

            if (string.IsNullOrEmpty(txtRepFromDel.Text.Trim())
                 || string.IsNullOrEmpty(txtRepToDel.Text.Trim())
                 || !int.TryParse(txtRepFromDel.Text, out _) || !int.TryParse(txtRepToDel.Text, out _))
            {
                MessageBox.Show("لطفا وروردی های خود را کنترل نمایید" +
                                Environment.NewLine, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }
            // The upper bound must not exceed the stored count. With report_num 120 and a To of
            // 150, the check 120 < 150 is true, so the dialog is shown with the total 120.
            if (report_num < Convert.ToInt32(txtRepToDel.Text))
            {
                MessageBox.Show("لطفا وروردی های خود را کنترل نمایید" +
                                Environment.NewLine + " تعداد کل گزارش ها :" + report_num, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }
            // From must not be greater than To; equal values select a single report.
            if (Convert.ToInt32(txtRepFromDel.Text) > Convert.ToInt32(txtRepToDel.Text))
            {
                MessageBox.Show("لطفا وروردی های خود را کنترل نمایید", "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }

            if (System.Windows.Forms.MessageBox.Show("آیا می خواهید گزارش ها حذف شوند؟", "توجه",
                 System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question,
                 System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.RightAlign) ==
                 System.Windows.Forms.DialogResult.Yes)
            {

                // The four group boxes stay disabled and pBWait stays visible until
                // Worker_DeleteFromToCompleted reverses both.
                this.groupBox1.Enabled = false;
                this.groupBox2.Enabled = false;
                this.groupBox3.Enabled = false;
                this.groupBox21.Enabled = false;
                pBWait.Visible = true;

                BackgroundWorker worker = new BackgroundWorker();
                // The lambdas ignore the worker's own arguments and pass on the click's sender and
                // e. DoWork runs on a thread-pool thread, and RunWorkerCompleted is raised back on
                // the UI thread because RunWorkerAsync is called from it.
                worker.DoWork += (obj, ea) => WorkerDoWork_DeleteFromTo(sender, e);
                worker.RunWorkerCompleted += (obj, ea) => Worker_DeleteFromToCompleted(sender, e);
                worker.RunWorkerAsync();


            }
            else
            {
                Timer3.Enabled = true;
                return;
            }
        }


        /// <summary>
        /// Error_Response code of the last delete that WorkerDoWork_DeleteFromTo ran.
        /// </summary>
        Int32 DeleteFromTo_err = 0;

        /// <summary>
        /// Runs on the BackgroundWorker's thread: deletes txtRepFromDel to txtRepToDel from the
        /// device selected by btnDeleteReport_Click.
        /// </summary>
        private void WorkerDoWork_DeleteFromTo(object sender, EventArgs e)
        {
            // A separate TTRCommands with the click handler's timeouts; only device and
            // DeleteFromTo_err pass between this thread and the UI thread.
            TTRCommands smc = new TTRCommands();
            smc.ReadTimeOut = 50 * 1000;
            smc.WriteTimeOut = 50 * 1000;
            string ZenremexResponse = "";
            // Convert.ToInt32 parses the range text again; the click handler has already checked
            // that both values parse and are in order.
            smc.Delete_Report_number(device, ref ZenremexResponse, ref DeleteFromTo_err, Convert.ToInt32(txtRepFromDel.Text), Convert.ToInt32(txtRepToDel.Text));
        }

        /// <summary>
        /// Runs on the UI thread after the delete returns. It restores the group boxes and the poll
        /// first, then reports DeleteFromTo_err the same way the synchronous handlers report err.
        /// </summary>
        private void Worker_DeleteFromToCompleted(object sender, EventArgs e)
        {
            this.groupBox1.Enabled = true;
            this.groupBox2.Enabled = true;
            this.groupBox3.Enabled = true;
            this.groupBox21.Enabled = true;
            pBWait.Visible = false;
            // The poll restarts here rather than in the click handler because the device is in use
            // until this point.
            Timer3.Enabled = true;
            // The code is written before any dialog, so it stays visible whichever branch follows.
            txtErrReportDel.Text = DeleteFromTo_err.ToString();

            if (DeleteFromTo_err == Error_Response.Err_Stream_Write)
            {
                Msb_ErrConnection(DeleteFromTo_err);
                return;
            }
            else if (DeleteFromTo_err == Error_Response.ErrNone)
            {
                // On success the loaded reports are discarded through button2_Click.
                button2_Click(sender, e);
            }

            if (DeleteFromTo_err == Error_Response.ERROR_DeviceSelected)
            {
                MessageBox.Show("دستگاهی انتخاب نشده است" + Environment.NewLine + " کد خطا :" + DeleteFromTo_err,
                                "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                                MessageBoxOptions.RightAlign);
            }
        }

        /// <summary>
        /// Asks first and returns before Timer3 is touched, so cancelling leaves the poll running;
        /// on confirmation it selects the device and deletes all stored reports in one call.
        /// </summary>
        private void btnDeleteAllReports_Click(object sender, EventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show("آیا می خواهید تمامی گزارش ها حذف شوند؟", "توجه",
                                 System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question,
                                 System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.RightAlign) !=
                                 System.Windows.Forms.DialogResult.Yes)
                return;

            Timer3.Enabled = false;

            string device_name = "";
            TTRCommands smc = new TTRCommands();
            smc.select_Device(USB_HID_Name, ref device, ref device_name, ref P_id, ref V_id);

            Int32 err = 0;
            string ZenremexResponse = "";
            SetStatus(txtErrReportDel, "");
            System.Threading.Thread.Sleep(50);
            //Delete All Report
            smc.Delete_All_Report(device, ref ZenremexResponse, ref err);
            Thread.Sleep(100);// since it might be in the middle of reading

            txtErrReportDel.Text = err.ToString();

            if (err == Error_Response.Err_Stream_Write)
            {
                Timer3.Enabled = true;
                Msb_ErrConnection(err);
                return;
            }
            else if (err == Error_Response.ErrNone)
            {
                // A successful delete-all unbinds both grids without calling Rows.Clear.
                Dgvdetail.DataSource = null;
                Dgvdetail.Refresh();
                DgvMaster.DataSource = null;
                DgvMaster.Refresh();
                Timer3.Enabled = true;
            }

            if (err == Error_Response.ERROR_DeviceSelected)
            {
                Timer3.Enabled = true;
                MessageBox.Show("دستگاهی انتخاب نشده است" + Environment.NewLine + " کد خطا :" + err,
                                    "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                                    MessageBoxOptions.RightAlign);
                return;
            }


        }


        /// <summary>
        /// Reads the whole From to To range in one Read_Report_number call, after the same count
        /// read and range checks that button4_Click uses.
        /// </summary>
        private void button4_Click_980525(object sender, EventArgs e)
        {
            Timer3.Enabled = false;

            string device_name = "";
            TTRCommands smc = new TTRCommands();
            // Both timeouts are set on this instance before select_Device, and the same instance
            // carries out the count and range reads below.
            smc.WriteTimeOut = 50 * 1000;
            smc.ReadTimeOut = 50 * 1000;
            smc.select_Device(USB_HID_Name, ref device, ref device_name, ref P_id, ref V_id);

            Int32 err = 0;
            SetStatus(txtErrReport, "");
            // rep is cleared up front, so after a failed read or an early return a click on the
            // old master rows does nothing.
            rep = null;
            int report_num = 0;
            System.Threading.Thread.Sleep(50);
            smc.Read_Report_count(device, ref report_num, ref err);
            if (err == Error_Response.Err_Stream_Write)
            {
                Msb_ErrConnection(err);
                Timer3.Enabled = true;
                return;
            }
            else if (err != Error_Response.ErrNone)
            {
                MessageBox.Show("خطا در خواندن تعداد گزارشهای دستگاه" + Environment.NewLine +
                                " کد خطا :" + err + Environment.NewLine + " اتصال دستگاه به کامپیوتر توسط کابل را بررسی نمایید" +
                            Environment.NewLine + "دستگاه را یکبار بزنید ومجددا تلاش نمایید on,off دکمه" +
                            Environment.NewLine + "در صورت تکرار خطا کابل را جدا نموده و دوباره متصل کنید" +
                            Environment.NewLine + "در صورت بروز مجدد خطا دستگاه را خاموش و روشن کرده و برنامه را مجددا اجرا نمایید"
                            , "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }

            System.Threading.Thread.Sleep(100);

            if (report_num == 0)
            {
                MessageBox.Show("رکوردی یافت نشد", "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }

            if (string.IsNullOrEmpty(txtRepTo.Text.Trim())
                 || string.IsNullOrEmpty(txtRepFrom.Text.Trim())
                 || !int.TryParse(txtRepTo.Text, out _) || !int.TryParse(txtRepFrom.Text, out _))
            {
                MessageBox.Show("لطفا وروردی های خود را کنترل نمایید" +
                                Environment.NewLine, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }
            // Same bound checks as the range delete: To must not exceed the stored count, and From
            // must not exceed To.
            if (report_num < Convert.ToInt32(txtRepTo.Text))
            {
                MessageBox.Show("لطفا وروردی های خود را کنترل نمایید" +
                                Environment.NewLine + " تعداد کل گزارش ها :" + report_num, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }
            if (Convert.ToInt32(txtRepFrom.Text) > Convert.ToInt32(txtRepTo.Text))
            {
                MessageBox.Show("لطفا وروردی های خود را کنترل نمایید", "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }

            // Read_Report_number fills rep by ref with the reports from From to To and sets err.
            smc.Read_Report_number(device, ref err, Convert.ToInt32(txtRepFrom.Text), Convert.ToInt32(txtRepTo.Text), ref rep);
            System.Threading.Thread.Sleep(100);// since it might be in the middle of reading
            txtErrReport.Text = err.ToString();

            // ErrXORRespond_Format is accepted like ErrNone, so the returned reports are shown in
            // either case.
            if (err == Error_Response.ErrNone || err == Error_Response.ErrXORRespond_Format)
            {

                if (rep != null)
                {
                    g_from_index = Convert.ToInt32(txtRepFrom.Text);
                    g_to_index = Convert.ToInt32(txtRepTo.Text);
                    // A From below 1, such as 0, is raised to 1 before it goes to
                    // GetmasterDataTable as its second argument, while g_to_index keeps the typed
                    // value.
                    if (g_from_index < 1) { g_from_index = 1; }
                    DataTable dt = smc.GetmasterDataTable(rep, g_from_index);
                    DgvMaster.DataSource = dt;
                    if (DgvMaster != null)
                    {
                        // Columns size to their content, and the last one takes up the remaining
                        // width.
                        DgvMaster.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
                        DgvMaster.Columns[DgvMaster.ColumnCount - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    }
                    Timer3.Enabled = true;
                    return;
                }
            }
            else if (err == Error_Response.ERROR_DeviceSelected)
            {
                Timer3.Enabled = true;
                MessageBox.Show("دستگاهی انتخاب نشده است" + Environment.NewLine + " کد خطا :" + err,
                                    "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                                    MessageBoxOptions.RightAlign);
                return;
            }
            else
            {
                // Any other code gets the error dialog, which also clears both grids.
                Msb_ErrConnection(err);
                Timer3.Enabled = true;
                return;
            }


        }

        /// <summary>
        /// Reads the From to To range in batches of up to batch_size reports, collects each batch's
        /// array in order, and joins them into rep before filling DgvMaster.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            Timer3.Enabled = false;

            string device_name = "";
            TTRCommands smc = new TTRCommands();
            smc.WriteTimeOut = 50 * 1000;
            smc.ReadTimeOut = 50 * 1000;
            smc.select_Device(USB_HID_Name, ref device, ref device_name, ref P_id, ref V_id);

            Int32 err = 0;
            SetStatus(txtErrReport, "");
            rep = null;
            int report_num = 0;
            System.Threading.Thread.Sleep(50);
            smc.Read_Report_count(device, ref report_num, ref err);
            if (err == Error_Response.Err_Stream_Write)
            {
                Msb_ErrConnection(err);
                Timer3.Enabled = true;
                return;
            }
            else if (err != Error_Response.ErrNone)
            {
                MessageBox.Show("خطا در خواندن تعداد گزارشهای دستگاه" + Environment.NewLine +
                                " کد خطا :" + err + Environment.NewLine + " اتصال دستگاه به کامپیوتر توسط کابل را بررسی نمایید" +
                            Environment.NewLine + "دستگاه را یکبار بزنید ومجددا تلاش نمایید on,off دکمه" +
                            Environment.NewLine + "در صورت تکرار خطا کابل را جدا نموده و دوباره متصل کنید" +
                            Environment.NewLine + "در صورت بروز مجدد خطا دستگاه را خاموش و روشن کرده و برنامه را مجددا اجرا نمایید"
                            , "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }

            System.Threading.Thread.Sleep(100);

            if (report_num == 0)
            {
                MessageBox.Show("رکوردی یافت نشد", "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }

            if (string.IsNullOrEmpty(txtRepTo.Text.Trim())
                 || string.IsNullOrEmpty(txtRepFrom.Text.Trim())
                 || !int.TryParse(txtRepTo.Text, out _) || !int.TryParse(txtRepFrom.Text, out _))
            {
                MessageBox.Show("لطفا وروردی های خود را کنترل نمایید" +
                                Environment.NewLine, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }
            if (report_num < Convert.ToInt32(txtRepTo.Text))
            {
                MessageBox.Show("لطفا وروردی های خود را کنترل نمایید" +
                                Environment.NewLine + " تعداد کل گزارش ها :" + report_num, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }
            if (Convert.ToInt32(txtRepFrom.Text) > Convert.ToInt32(txtRepTo.Text))
            {
                MessageBox.Show("لطفا وروردی های خود را کنترل نمایید", "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            , MessageBoxOptions.RightAlign);
                Timer3.Enabled = true;
                return;
            }

            int from_report = Convert.ToInt32(txtRepFrom.Text);
            int to_report = Convert.ToInt32(txtRepTo.Text);


            List<report_type[]> rep_list = new List<report_type[]>();

            // The range is inclusive, so From 5 and To 5 give a report_count of 1.
            int report_count = to_report - from_report + 1;
            // At most this many reports go into each Read_Report_number call; the batch bounds
            // below are all derived from it.
            int batch_size = 200;

            // Split the range into batches of batch_size and round the batch count up. For
            // reports 1 to 450: report_count is 450, 450 / 200 gives 2 full batches with remainder
            // 50, so iteration becomes 3.
            int remainder = report_count % batch_size;
            int iteration = report_count / batch_size;
            iteration = remainder != 0 ? iteration + 1 : iteration;
            for (int i = 0; i < iteration; i++)
            {
                int start_rep = from_report + i * batch_size;
                // Every batch but the last ends batch_size - 1 after its start, and the last ends
                // at to_report. For reports 1 to 450 this gives 1 to 200, 201 to 400 and 401 to
                // 450.
                int end_rep = iteration != i + 1 ? start_rep + batch_size - 1 : to_report;
                report_type[] Report_data = null;
                // Report_data is a new array for each batch, filled by ref; err is overwritten by
                // each call.
                smc.Read_Report_number(device, ref err, start_rep, end_rep, ref Report_data);
                // Batches that return ErrNone or ErrXORRespond_Format are kept in request order.
                if (err == Error_Response.ErrNone || err == Error_Response.ErrXORRespond_Format)
                {
                    rep_list.Add(Report_data);
                }
                else if (err == Error_Response.ERROR_DeviceSelected)
                {
                    // On ERROR_DeviceSelected the dialog is shown, this batch is not added, and
                    // the loop goes on to the next batch.
                    txtErrReport.Text = err.ToString();
                    MessageBox.Show("دستگاهی انتخاب نشده است" + Environment.NewLine + " کد خطا :" + err,
                                   "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                                   MessageBoxOptions.RightAlign);
                }
                else
                {
                    // Any other code stops the whole read; batches already collected are dropped
                    // and rep stays null.
                    txtErrReport.Text = err.ToString();
                    Msb_ErrConnection(err);
                    Timer3.Enabled = true;
                    return;
                }
                Thread.Sleep(100);// since it might be in the middle of reading
            }

            // err now holds the last batch's code, and that code decides below whether the joined
            // result is shown.
            txtErrReport.Text = err.ToString();

            // The batch lengths are summed so rep can be allocated once at the total size; batches
            // of 200, 200 and 50 give 450.
            int count = 0;
            foreach (var rep_list_item in rep_list)
            {
                count += rep_list_item.Length;
            }
            // When no batch was kept, count is 0 and rep becomes an empty array rather than null.
            rep = new report_type[count];
            int acc_count = 0;
            foreach (var rep_list_item in rep_list)
            {
                // Each batch is copied after the ones before it, so the reports stay in the order
                // they were read; the third batch of 1 to 450 starts at acc_count 400.
                Array.Copy(rep_list_item, 0, rep, acc_count, rep_list_item.Length);
                acc_count += rep_list_item.Length;
            }


            if (err == Error_Response.ErrNone || err == Error_Response.ErrXORRespond_Format)
            {
                if (rep != null)
                {
                    // The bounds are parsed from the text boxes again rather than taken from
                    // from_report and to_report, and the same clamp to 1 applies.
                    g_from_index = Convert.ToInt32(txtRepFrom.Text);
                    g_to_index = Convert.ToInt32(txtRepTo.Text);
                    if (g_from_index < 1) { g_from_index = 1; }
                    DataTable dt = smc.GetmasterDataTable(rep, g_from_index);
                    DgvMaster.DataSource = dt;
                    if (DgvMaster != null)
                    {
                        DgvMaster.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
                        DgvMaster.Columns[DgvMaster.ColumnCount - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    }
                    Timer3.Enabled = true;
                    return;
                }
            }
            else if (err == Error_Response.ERROR_DeviceSelected)
            {
                Timer3.Enabled = true;
                MessageBox.Show("دستگاهی انتخاب نشده است" + Environment.NewLine + " کد خطا :" + err,
                                    "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                                    MessageBoxOptions.RightAlign);
                return;
            }
            else
            {
                Msb_ErrConnection(err);
                Timer3.Enabled = true;
                return;
            }

        }

        /// <summary>
        /// Empties both grids and the loaded reports, which no longer match the device.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            rep = null;
            Dgvdetail.DataSource = null;
            DgvMaster.DataSource = null;
        }

        /// <summary>
        /// Shows the values of the clicked master row's report in Dgvdetail.
        /// </summary>
        private void DgvMaster_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 for header clicks, and rep is null before any read and after
            // button2_Click.
            if (rep == null || e.RowIndex < 0)
            {
                return;
            }
            TTRCommands smc = new TTRCommands();
            // Row index i is taken as rep[i], which holds while DgvMaster keeps the row order of
            // the table GetmasterDataTable built. The report goes in as a one-element array, and
            // the first table returned is shown.
            Dgvdetail.DataSource = smc.GetReportDataTables(new report_type[] { rep[e.RowIndex] })[0];
        }
    }
}
