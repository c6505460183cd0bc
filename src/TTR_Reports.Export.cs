/*
 * Exports the report rows selected in the master grid to Excel workbooks with MiniExcel. The
 * writing runs on a BackgroundWorker while a wait indicator is shown. One handler puts all the
 * selected rows into a single workbook, with one sheet per row. The other groups the selected
 * reports by product through GetReportDataTables2 and writes one workbook per product into a new
 * timestamped folder. Both paths use WorkerDoWork to write workbooks and WorkerCompleted to hide
 * the indicator and confirm.
 */
namespace TTR_Report
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using MiniExcelLibs;
    using USB_TTR;

    public partial class TTR_Reports : Form
    {
        //=====================  EXPORT AS A LARGE FILE
        private void button5_Click_980526(object sender, EventArgs e)
        {
            // With no reports loaded, the handler exits without any message.
            if (this.rep == null)
            {
                return;
            }
            if (this.rep.Length < 1)
            {
                return;
            }
            TTRCommands ttrCommands = new TTRCommands();
            // Tables for every report are built before the selection is checked, and they are
            // later picked by grid row index, so grid rows are matched to report entries by
            // position.
            DataTable[] dataTableArray = ttrCommands.GetReportDataTables(this.rep);
            if (this.DgvMaster.SelectedRows.Count < 1)
            {
                MessageBox.Show("سطری انتخاب نشده است", "خطا", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
            }
            else
            {
                DataTable[] Selected_dts = new DataTable[this.DgvMaster.SelectedRows.Count];
                int k = 0;
                // Sorting by Index keeps the sheets in grid order whatever the click order;
                // selecting row 5 and then row 2 still gives row 2's sheet first.
                List<DataGridViewRow> list = this.DgvMaster.SelectedRows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow).OrderBy(row => row.Index).ToList();
                // The smallest selected index becomes the sheet-name offset: with rows 2 and 5
                // selected, the offset is 2 and the sheets are named "Report 3" and "Report 4".
                int firstIndex = list[0].Index;
                foreach (DataGridViewRow row in list)
                {
                    Selected_dts[k] = dataTableArray[row.Index];
                    k++;
                }
                this.saveFileDialog1.FileName = "TTR_Report_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx";
                this.saveFileDialog1.Filter = "Excel files (*.xlsx)|*.xlsx";
                if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    this.pBWait.Visible = true;
                    BackgroundWorker worker = new BackgroundWorker();
                    // The closure captures the selected tables and the offset, and it reads the
                    // dialog's file name when the worker runs.
                    worker.DoWork += delegate (object obj, DoWorkEventArgs n) {
                        this.WorkerDoWork(Selected_dts, this.saveFileDialog1.FileName, firstIndex);
                    };
                    worker.RunWorkerCompleted += delegate (object obj, RunWorkerCompletedEventArgs n) {
                        // An empty string is passed because there is no folder to report for a
                        // single file.
                        this.WorkerCompleted("");
                    };
                    worker.RunWorkerAsync();
                }
            }
        }


        /// <summary>
        /// Exports the selected reports as one workbook per distinct product, placed in a new
        /// timestamped folder under the chosen directory.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            if (this.rep != null)
            {
                if (this.rep.Length >= 1)
                {
                    TTRCommands ttrcmd = new TTRCommands();
                    if (this.DgvMaster.SelectedRows.Count < 1)
                    {
                        MessageBox.Show("سطری انتخاب نشده است", "خطا", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
                    }
                    else
                    {
                        List<DataGridViewRow> list = (from DataGridViewRow row in this.DgvMaster.SelectedRows
                                                      where !row.IsNewRow
                                                      orderby row.Index
                                                      select row).ToList();
                        TTRCommands.report_type[] Selected_reps = new TTRCommands.report_type[list.Count];
                        int k = 0;
                        foreach (DataGridViewRow item in list)
                        {
                            Selected_reps[k] = this.rep[item.Index];
                            k++;
                        }
                        List<TTRCommands.report_type> distinctProductList = null;
                        // The product list is filled through the ref argument, and WorkerDoWork2
                        // pairs Ldts[i] with distinctProductList[i], so both lists must have the
                        // same length and order.
                        List<DataTable[]> Ldts = ttrcmd.GetReportDataTables2(Selected_reps, ref distinctProductList);
                        if (this.folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                        {
                            this.pBWait.Visible = true;
                            BackgroundWorker worker = new BackgroundWorker();
                            // Trimming any trailing separator before appending a backslash keeps a
                            // root path such as "C:\" from becoming "C:\\".
                            string Dir = this.folderBrowserDialog1.SelectedPath.TrimEnd(new char[] { Path.DirectorySeparatorChar }) + @"\";
                            string folder = Dir + "TTR_Report_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                            // The folder is created on the UI thread before the worker starts, so
                            // it already exists when the workbooks are saved.
                            Directory.CreateDirectory(folder);
                            worker.DoWork += delegate (object obj, DoWorkEventArgs n) {
                                // An offset of 0 makes each product workbook's sheets start at
                                // "Report 1".
                                this.WorkerDoWork2(folder, Ldts, distinctProductList, 0);
                            };
                            worker.RunWorkerCompleted += delegate (object obj, RunWorkerCompletedEventArgs n) {
                                this.WorkerCompleted(folder);
                            };
                            worker.RunWorkerAsync();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one .xlsx at fileName, a sheet per table, sheet k named "Report " + (offset + k + 1).
        /// </summary>
        private void WorkerDoWork(DataTable[] dts, string fileName, int offset)
        {
            // Keys must be unique; the running k keeps each sheet name distinct within one
            // workbook.
            Dictionary<string, object> sheets = new Dictionary<string, object>();
            for (int k = 0; k < dts.Length; k++)
            {
                sheets.Add("Report " + (offset + k + 1), dts[k]);
            }
            // Any existing file at that path is replaced.
            MiniExcel.SaveAs(fileName, sheets, overwriteFile: true);
        }

        /// <summary>
        /// Writes &lt;product&gt;.xlsx into folder for each product, with that product's tables.
        /// </summary>
        private void WorkerDoWork2(string folder, List<DataTable[]> Ldts, List<TTRCommands.report_type> distinctProductList, int offset)
        {
            for (int i = 0; i < distinctProductList.Count; i++)
            {
                // The product name is used directly as the workbook file name.
                this.WorkerDoWork(Ldts[i], Path.Combine(folder, distinctProductList[i].Product + ".xlsx"), offset);
            }
        }

        private void WorkerCompleted(string folder)
        {
            // This runs from RunWorkerCompleted, which the worker raises after DoWork ends, so the
            // indicator is hidden only once saving has finished.
            this.pBWait.Visible = false;
            MessageBox.Show("خروجی اکسل ذخیره شد" + Environment.NewLine + folder, "توجه", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
        }
    }
}
