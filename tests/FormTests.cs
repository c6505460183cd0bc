using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MiniExcelLibs;
using Xunit;

namespace TTR_Report.Tests
{
    public class FormTests
    {
        /// <summary>
        /// Message texts of the form; tests use StartsWith where the dialog may carry more text
        /// after them, and Equal where it must be exactly this text.
        /// </summary>
        const string NoDeviceSelected = "دستگاهی انتخاب نشده است";
        const string CheckInputs = "لطفا وروردی های خود را کنترل نمایید";
        /// <summary>
        /// With no answers, the Press timer answers nothing, and Press returns once the click
        /// handler has returned.
        /// </summary>
        static readonly object[] None = new object[0];

        /// <summary>
        /// Fills the range boxes and clicks button4, the load button, expecting no dialog to open.
        /// </summary>
        static void Load(TTR_Reports form, string from, string to)
        {
            form.Get<TextBox>("txtRepFrom").Text = from;
            form.Get<TextBox>("txtRepTo").Text = to;
            form.Press("button4", None);
        }

        /// <summary>
        /// Reads column 0 of every row as an int: the tests expect report numbers in the master
        /// grid and the 1-based index of each value in the detail grid.
        /// </summary>
        static int[] Numbers(DataGridView grid)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(row => (int)row.Cells[0].Value).ToArray();
        }

        [Fact]
        public void ConnectionState_NamesTheDeviceOrSaysNotConnected()
        {
            // One report is enough for the device to be listed, and the label must match the name
            // taken from the form's own USB_HID_Name.
            FormDriver.WithForm(FormDriver.Reports(1, "A"), (form, device) =>
            {
                Label label = form.Get<Label>("lblConnectionState");
                Assert.Equal("Connected to " + StandIn.StandInProgram.DeviceName(form), label.Text);
                Assert.Equal(Color.Green, label.ForeColor);
            });
            // With an empty device list, the label shows the disconnected text in red.
            FormDriver.WithForm(null, (form, device) =>
            {
                Label label = form.Get<Label>("lblConnectionState");
                Assert.Equal("Not Connected", label.Text);
                Assert.Equal(Color.Red, label.ForeColor);
            });
        }

        [Fact]
        public void ReportCount_ShowsCountAndCode()
        {
            FormDriver.WithForm(FormDriver.Reports(6, "A", "B"), (form, device) =>
            {
                bool polling = true;
                device.Tamper = frame => { polling = form.Timer3().Enabled; return frame; };
                // An empty list means no dialog opened during the count.
                Assert.Empty(form.Press("Zenremex", None));
                // The count box shows all six reports, and the error box shows code 0.
                Assert.Equal("6", form.Get<TextBox>("txtReportCount").Text);
                Assert.Equal("0", form.Get<TextBox>("txtErrReportCount").Text);
                // The poll stays off while the count is read, and is back on after it.
                Assert.False(polling);
                Assert.True(form.Timer3().Enabled);
            });
        }

        [Fact]
        public void ReportCount_WithNoDevice_SaysSoWithItsCode()
        {
            FormDriver.WithForm(null, (form, device) =>
            {
                // Single also checks that exactly one dialog opened, and the OK answer closes it.
                string message = form.Press("Zenremex", new object[] { DialogResult.OK }).Single();
                Assert.StartsWith(NoDeviceSelected, message);
                // Error code 2 goes to the error box, and the count box stays empty.
                Assert.Equal("2", form.Get<TextBox>("txtErrReportCount").Text);
                Assert.Equal("", form.Get<TextBox>("txtReportCount").Text);
            });
        }

        [Fact]
        public void LoadReports_ReadsTheRangeInBatchesNumberedFromItsFirst()
        {
            // With 401 reports cycling A, B and C, report 401 gets product (401 - 1) % 3 = 1,
            // which is B, and sits in row 400.
            FormDriver.WithForm(FormDriver.Reports(401, "A", "B", "C"), (form, device) =>
            {
                DataGridView master = form.Get<DataGridView>("DgvMaster");
                // 1-200, 201-400 and the remainder 401-401.
                Load(form, "1", "401");
                // Code 0 in the error box means every batch was read without error.
                Assert.Equal("0", form.Get<TextBox>("txtErrReport").Text);
                Assert.Equal(Enumerable.Range(1, 401), Numbers(master));
                Assert.Equal("B", master.Rows[400].Cells[2].Value);
                // Exactly one batch, from the middle.
                Load(form, "201", "400");
                Assert.Equal(Enumerable.Range(201, 200), Numbers(master));
                // Rows are numbered from the first report of the range, so row 0 is report 201,
                // whose date is the base date plus 201 minutes, as Reports builds it.
                Assert.Equal(new DateTime(2026, 1, 1).AddMinutes(201), master.Rows[0].Cells[1].Value);
            });
        }

        [Fact]
        public void LoadReports_WithAnEmptyOrNonNumericToOrFromAboveTo_SaysSoAndReadsNothing()
        {
            FormDriver.WithForm(FormDriver.Reports(10, "A"), (form, device) =>
            {
                // The To box is still empty here, so the first press fails the input check.
                form.Get<TextBox>("txtRepFrom").Text = "1";
                Assert.StartsWith(CheckInputs, form.Press("button4", new object[] { DialogResult.OK }).Single());
                form.Get<TextBox>("txtRepTo").Text = "x";
                Assert.StartsWith(CheckInputs, form.Press("button4", new object[] { DialogResult.OK }).Single());
                // Both values are numeric, but From is above To; this message is compared exactly.
                form.Get<TextBox>("txtRepFrom").Text = "5";
                form.Get<TextBox>("txtRepTo").Text = "4";
                Assert.Equal(CheckInputs, form.Press("button4", new object[] { DialogResult.OK }).Single());
                // None of the three failed presses loaded anything into the master grid.
                Assert.Equal(0, form.Get<DataGridView>("DgvMaster").Rows.Count);
            });
        }

        [Fact]
        public void ClickingAMasterRow_ShowsItsReportInDetail()
        {
            FormDriver.WithForm(FormDriver.Reports(5, "A"), (form, device) =>
            {
                // Loads reports 2 to 5, so master row 2 holds report 4.
                Load(form, "2", "5");
                DataGridView master = form.Get<DataGridView>("DgvMaster");
                // OnCellClick is protected, so it is invoked by reflection with column 1 and row
                // 2, the arguments a click on that cell raises.
                typeof(DataGridView).GetMethod("OnCellClick", FormDriver.Private).Invoke(master, new object[] { new DataGridViewCellEventArgs(1, 2) });
                DataGridView detail = form.Get<DataGridView>("Dgvdetail");
                // The detail grid numbers the two values 1 and 2, and report 4 holds 4 and -4.
                Assert.Equal(new[] { 1, 2 }, Numbers(detail));
                Assert.Equal(new object[] { 4, -4 }, detail.Rows.Cast<DataGridViewRow>().Select(row => row.Cells[1].Value));
            });
        }

        [Fact]
        public void DeleteRange_DeletesOnYesOnlyAndClearsTheGrids()
        {
            FormDriver.WithForm(FormDriver.Reports(10, "A"), (form, device) =>
            {
                Load(form, "1", "10");
                // A non-numeric From fails the check before any confirmation is asked.
                form.Get<TextBox>("txtRepFromDel").Text = "x";
                form.Get<TextBox>("txtRepToDel").Text = "5";
                Assert.StartsWith(CheckInputs, form.Press("btnDeleteReport", new object[] { DialogResult.OK }).Single());
                form.Get<TextBox>("txtRepFromDel").Text = "3";
                // Answering No to the confirmation leaves all ten reports on the device.
                form.Press("btnDeleteReport", new object[] { DialogResult.No });
                Assert.Equal(10, device.Reports.Count);

                // Press also waits until txtErrReportDel is filled, which marks the end of the
                // deletion.
                form.Press("btnDeleteReport", new object[] { DialogResult.Yes }, () => form.Get<TextBox>("txtErrReportDel").Text != "");
                Assert.Equal("0", form.Get<TextBox>("txtErrReportDel").Text);
                // Reports 3 to 5 are gone; the first value of each remaining report is its number.
                Assert.Equal(new short[] { 1, 2, 6, 7, 8, 9, 10 }, device.Reports.Select(r => r.Values[0]));
                // The grids are cleared after a deletion, and groupBox21 is enabled again.
                Assert.Equal(0, form.Get<DataGridView>("DgvMaster").Rows.Count);
                Assert.True(form.Get<GroupBox>("groupBox21").Enabled);
            });
        }

        [Fact]
        public void DeleteAll_EmptiesTheDeviceAndTheGrids()
        {
            FormDriver.WithForm(FormDriver.Reports(4, "A"), (form, device) =>
            {
                Load(form, "1", "4");
                // Yes to the single confirmation removes every report from the device.
                form.Press("btnDeleteAllReports", new object[] { DialogResult.Yes });
                Assert.Empty(device.Reports);
                Assert.Equal("0", form.Get<TextBox>("txtErrReportDel").Text);
                Assert.Equal(0, form.Get<DataGridView>("DgvMaster").Rows.Count);
            });
        }

        [Fact]
        public void ConnectionErrorAfterALoad_ClearsTheBoundGrids()
        {
            FormDriver.WithForm(FormDriver.Reports(4, "A"), (form, device) =>
            {
                Load(form, "1", "4");
                device.Tamper = frame => null;
                form.Press("Zenremex", new object[] { DialogResult.OK });
                Assert.Equal("1", form.Get<TextBox>("txtErrReportCount").Text);
                Assert.Equal(0, form.Get<DataGridView>("DgvMaster").Rows.Count);
                // Unbound, so the old reports can't come back into the grid.
                Assert.Null(form.Get<DataGridView>("DgvMaster").DataSource);
            });
        }

        [Fact]
        public void Export_WritesOneFilePerSelectedProductWithASheetPerReport()
        {
            // A new folder under the temp path, so exactly one export subfolder can appear in it.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            FormDriver.WithForm(FormDriver.Reports(6, "A", "B", "C"), (form, device) =>
            {
                Load(form, "1", "6");
                DataGridView master = form.Get<DataGridView>("DgvMaster");
                master.ClearSelection();
                // With no row selected, the form shows only this message, compared exactly.
                Assert.Equal("سطری انتخاب نشده است", form.Press("button5", new object[] { DialogResult.OK }).Single());

                // Rows 0, 1, 3 and 4 are reports 1, 2, 4 and 5, with products A, B, A and B;
                // product C, in rows 2 and 5, is left out.
                foreach (int row in new[] { 0, 1, 3, 4 })
                {
                    master.Rows[row].Selected = true;
                }
                // The string answer sets the folder in the folder dialog and closes it with OK,
                // and the second answer closes the next dialog.
                form.Press("button5", new object[] { folder, DialogResult.OK });
            });
            string export = Directory.GetDirectories(folder).Single();
            // One workbook is written for each selected product.
            Assert.Equal(new[] { "A.xlsx", "B.xlsx" }, Directory.GetFiles(export).Select(Path.GetFileName).OrderBy(f => f));
            string a = Path.Combine(export, "A.xlsx");
            // A.xlsx holds reports 1 and 4, one sheet each, named by their position in the file.
            Assert.Equal(new[] { "Report 1", "Report 2" }, MiniExcel.GetSheetNames(a));
            DataTable second = MiniExcel.QueryAsDataTable(a, sheetName: "Report 2");
            // Report 2 in A.xlsx is report 4, whose values come back from the sheet as the doubles
            // 4 and -4.
            Assert.Equal(new object[] { 4.0, -4.0 }, second.Rows.Cast<DataRow>().Select(row => row[1]));
            Directory.Delete(folder, true);
        }
    }
}
