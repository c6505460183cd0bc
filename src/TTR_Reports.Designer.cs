namespace TTR_Report
{
    partial class TTR_Reports
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.Zenremex = new System.Windows.Forms.Button();
            this.txtReportCount = new System.Windows.Forms.TextBox();
            this.label61 = new System.Windows.Forms.Label();
            this.txtErrReportCount = new System.Windows.Forms.TextBox();
            this.groupBox21 = new System.Windows.Forms.GroupBox();
            this.label130 = new System.Windows.Forms.Label();
            this.txtRepFrom = new System.Windows.Forms.TextBox();
            this.label129 = new System.Windows.Forms.Label();
            this.txtRepTo = new System.Windows.Forms.TextBox();
            this.button4 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtErrReport = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtRepFromDel = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtRepToDel = new System.Windows.Forms.TextBox();
            this.btnDeleteReport = new System.Windows.Forms.Button();
            this.btnDeleteAllReports = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.txtErrReportDel = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.button5 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.lblConnectionState = new System.Windows.Forms.Label();
            this.DgvMaster = new System.Windows.Forms.DataGridView();
            this.Dgvdetail = new System.Windows.Forms.DataGridView();
            this.pBWait = new System.Windows.Forms.PictureBox();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox3.SuspendLayout();
            this.groupBox21.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DgvMaster)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dgvdetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pBWait)).BeginInit();
            this.SuspendLayout();
            //
            // groupBox3
            //
            this.groupBox3.Controls.Add(this.Zenremex);
            this.groupBox3.Controls.Add(this.txtReportCount);
            this.groupBox3.Controls.Add(this.label61);
            this.groupBox3.Controls.Add(this.txtErrReportCount);
            this.groupBox3.Location = new System.Drawing.Point(12, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(235, 135);
            this.groupBox3.Text = "تعداد گزارش ها";
            //
            // Zenremex
            //
            this.Zenremex.Location = new System.Drawing.Point(10, 22);
            this.Zenremex.Name = "Zenremex";
            this.Zenremex.Size = new System.Drawing.Size(215, 30);
            this.Zenremex.Text = "خواندن تعداد گزارش ها";
            this.Zenremex.Click += new System.EventHandler(this.Zenremex_Click);
            //
            // txtReportCount
            //
            this.txtReportCount.Location = new System.Drawing.Point(10, 62);
            this.txtReportCount.Name = "txtReportCount";
            this.txtReportCount.ReadOnly = true;
            this.txtReportCount.Size = new System.Drawing.Size(215, 20);
            //
            // label61
            //
            this.label61.Location = new System.Drawing.Point(10, 100);
            this.label61.Name = "label61";
            this.label61.Size = new System.Drawing.Size(70, 20);
            this.label61.Text = "کد خطا";
            //
            // txtErrReportCount
            //
            this.txtErrReportCount.Location = new System.Drawing.Point(85, 97);
            this.txtErrReportCount.Name = "txtErrReportCount";
            this.txtErrReportCount.ReadOnly = true;
            this.txtErrReportCount.Size = new System.Drawing.Size(140, 20);
            //
            // groupBox21
            //
            this.groupBox21.Controls.Add(this.label130);
            this.groupBox21.Controls.Add(this.txtRepFrom);
            this.groupBox21.Controls.Add(this.label129);
            this.groupBox21.Controls.Add(this.txtRepTo);
            this.groupBox21.Controls.Add(this.button4);
            this.groupBox21.Controls.Add(this.label1);
            this.groupBox21.Controls.Add(this.txtErrReport);
            this.groupBox21.Location = new System.Drawing.Point(257, 12);
            this.groupBox21.Name = "groupBox21";
            this.groupBox21.Size = new System.Drawing.Size(235, 135);
            this.groupBox21.Text = "خواندن گزارش ها";
            //
            // label130
            //
            this.label130.Location = new System.Drawing.Point(10, 25);
            this.label130.Name = "label130";
            this.label130.Size = new System.Drawing.Size(25, 20);
            this.label130.Text = "از";
            //
            // txtRepFrom
            //
            this.txtRepFrom.Location = new System.Drawing.Point(40, 22);
            this.txtRepFrom.Name = "txtRepFrom";
            this.txtRepFrom.Size = new System.Drawing.Size(70, 20);
            //
            // label129
            //
            this.label129.Location = new System.Drawing.Point(120, 25);
            this.label129.Name = "label129";
            this.label129.Size = new System.Drawing.Size(25, 20);
            this.label129.Text = "تا";
            //
            // txtRepTo
            //
            this.txtRepTo.Location = new System.Drawing.Point(155, 22);
            this.txtRepTo.Name = "txtRepTo";
            this.txtRepTo.Size = new System.Drawing.Size(70, 20);
            //
            // button4
            //
            this.button4.Location = new System.Drawing.Point(10, 55);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(215, 30);
            this.button4.Text = "خواندن گزارش ها";
            this.button4.Click += new System.EventHandler(this.button4_Click);
            //
            // label1
            //
            this.label1.Location = new System.Drawing.Point(10, 100);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 20);
            this.label1.Text = "کد خطا";
            //
            // txtErrReport
            //
            this.txtErrReport.Location = new System.Drawing.Point(85, 97);
            this.txtErrReport.Name = "txtErrReport";
            this.txtErrReport.ReadOnly = true;
            this.txtErrReport.Size = new System.Drawing.Size(140, 20);
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtRepFromDel);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.txtRepToDel);
            this.groupBox1.Controls.Add(this.btnDeleteReport);
            this.groupBox1.Controls.Add(this.btnDeleteAllReports);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.txtErrReportDel);
            this.groupBox1.Location = new System.Drawing.Point(502, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(235, 135);
            this.groupBox1.Text = "حذف گزارش ها";
            //
            // label2
            //
            this.label2.Location = new System.Drawing.Point(10, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(25, 20);
            this.label2.Text = "از";
            //
            // txtRepFromDel
            //
            this.txtRepFromDel.Location = new System.Drawing.Point(40, 22);
            this.txtRepFromDel.Name = "txtRepFromDel";
            this.txtRepFromDel.Size = new System.Drawing.Size(70, 20);
            //
            // label3
            //
            this.label3.Location = new System.Drawing.Point(120, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(25, 20);
            this.label3.Text = "تا";
            //
            // txtRepToDel
            //
            this.txtRepToDel.Location = new System.Drawing.Point(155, 22);
            this.txtRepToDel.Name = "txtRepToDel";
            this.txtRepToDel.Size = new System.Drawing.Size(70, 20);
            //
            // btnDeleteReport
            //
            this.btnDeleteReport.Location = new System.Drawing.Point(10, 55);
            this.btnDeleteReport.Name = "btnDeleteReport";
            this.btnDeleteReport.Size = new System.Drawing.Size(100, 30);
            this.btnDeleteReport.Text = "حذف بازه";
            this.btnDeleteReport.Click += new System.EventHandler(this.btnDeleteReport_Click);
            //
            // btnDeleteAllReports
            //
            this.btnDeleteAllReports.Location = new System.Drawing.Point(125, 55);
            this.btnDeleteAllReports.Name = "btnDeleteAllReports";
            this.btnDeleteAllReports.Size = new System.Drawing.Size(100, 30);
            this.btnDeleteAllReports.Text = "حذف همه";
            this.btnDeleteAllReports.Click += new System.EventHandler(this.btnDeleteAllReports_Click);
            //
            // label4
            //
            this.label4.Location = new System.Drawing.Point(10, 100);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 20);
            this.label4.Text = "کد خطا";
            //
            // txtErrReportDel
            //
            this.txtErrReportDel.Location = new System.Drawing.Point(85, 97);
            this.txtErrReportDel.Name = "txtErrReportDel";
            this.txtErrReportDel.ReadOnly = true;
            this.txtErrReportDel.Size = new System.Drawing.Size(140, 20);
            //
            // groupBox2
            //
            this.groupBox2.Controls.Add(this.button5);
            this.groupBox2.Controls.Add(this.button2);
            this.groupBox2.Location = new System.Drawing.Point(747, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(235, 135);
            this.groupBox2.Text = "گزارش های خوانده شده";
            //
            // button5
            //
            this.button5.Location = new System.Drawing.Point(10, 22);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(215, 30);
            this.button5.Text = "خروجی اکسل سطرهای انتخابی";
            this.button5.Click += new System.EventHandler(this.button5_Click);
            //
            // button2
            //
            this.button2.Location = new System.Drawing.Point(10, 62);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(215, 30);
            this.button2.Text = "پاک کردن جدول ها";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            //
            // lblConnectionState
            //
            this.lblConnectionState.AutoSize = true;
            this.lblConnectionState.Location = new System.Drawing.Point(12, 157);
            this.lblConnectionState.Name = "lblConnectionState";
            //
            // DgvMaster
            //
            this.DgvMaster.AllowUserToAddRows = false;
            this.DgvMaster.AllowUserToDeleteRows = false;
            this.DgvMaster.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.DgvMaster.Location = new System.Drawing.Point(12, 180);
            this.DgvMaster.MultiSelect = true;
            this.DgvMaster.Name = "DgvMaster";
            this.DgvMaster.ReadOnly = true;
            this.DgvMaster.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DgvMaster.Size = new System.Drawing.Size(600, 420);
            this.DgvMaster.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvMaster_CellClick);
            //
            // Dgvdetail
            //
            this.Dgvdetail.AllowUserToAddRows = false;
            this.Dgvdetail.AllowUserToDeleteRows = false;
            this.Dgvdetail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.Dgvdetail.Location = new System.Drawing.Point(622, 180);
            this.Dgvdetail.Name = "Dgvdetail";
            this.Dgvdetail.ReadOnly = true;
            this.Dgvdetail.Size = new System.Drawing.Size(360, 420);
            //
            // pBWait
            //
            this.pBWait.Location = new System.Drawing.Point(447, 360);
            this.pBWait.Name = "pBWait";
            this.pBWait.Size = new System.Drawing.Size(100, 60);
            this.pBWait.Visible = false;
            //
            // TTR_Reports
            //
            this.ClientSize = new System.Drawing.Size(994, 612);
            this.Controls.Add(this.pBWait);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox21);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.lblConnectionState);
            this.Controls.Add(this.DgvMaster);
            this.Controls.Add(this.Dgvdetail);
            this.Name = "TTR_Reports";
            this.Text = "گزارش های دستگاه";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox21.ResumeLayout(false);
            this.groupBox21.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DgvMaster)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dgvdetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pBWait)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
