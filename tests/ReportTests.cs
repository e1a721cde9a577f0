using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvvoLix;
using Microsoft.Office.Interop.MSProject;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace Tests
{
    /// <summary>
    /// The report window's jobs on a project made in code, after the add-in started on a fresh
    /// registry (its trial). Results are written into the mapped fields through MSPDataAccess,
    /// as an analysis writes them: the early finish histograms hold known uniform spreads over
    /// ten days, so their percentiles are known. Windows shown modally are handed to the test by
    /// a timer; a message box fails the test.
    /// </summary>
    public class ReportTests : AddInFixture
    {
        private MSPDataAccess m_dataAccess;
        private DateTime m_dtLow = new DateTime(2024, 3, 4);

        public ReportTests()
            : base("report")
        {
            Directory.CreateDirectory(m_sLocalDir);
            MSPDataAccess.GetDefaultDataAccess().StoreMappings();

            // Phase (Design, Build), Test, Done.
            m_project = m_app.Projects.Add();
            string[] arrNames = { "Phase", "Design", "Build", "Test", "Done" };
            short[] arrLevels = { 1, 2, 2, 1, 1 };
            for (int i = 0; i < arrNames.Length; i++)
            {
                Task task = m_project.Tasks.Add(arrNames[i]);
                task.OutlineLevel = arrLevels[i];
                task.Start = m_dtLow;
                task.Finish = m_dtLow.AddDays(4);
                task.Duration = "5d";
            }
            Assert.True(m_addIn.GetTopLevelObject().CheckProject(true));
            m_dataAccess = MSPDataAccess.GetCurrentDataAccess();
            WriteResults();
        }

        /// <summary>
        /// A message box fails the test.
        /// </summary>
        protected override DialogResult AnswerBox(Form p_box)
        {
            m_exception = m_exception ?? new InvalidOperationException(m_listBoxes.Last());
            return DialogResult.Cancel;
        }

        private Task T(string p_sName)
        {
            return m_project.Tasks.Cast<Task>().First(t => t != null && t.Name == p_sName);
        }

        /// <summary>
        /// Early finish histograms of 1000 iterations spread evenly over ten days from
        /// m_dtLow + p_nDays: each day bin adds 100 thousandths, and the bin reaching 1000 is left
        /// out, as Histogram writes it. Done's finish is always the same (a step record). Build
        /// has a log message. The tornado fields spread Design by 3 days, Build by 6 and Test by
        /// none.
        /// </summary>
        private void WriteResults()
        {
            int nRun = Date.DateTimeToDate(new DateTime(2024, 2, 1));
            foreach (string sName in new[] { "Design", "Build", "Test" })
            {
                int nDays = (sName == "Design") ? 0 : (sName == "Build") ? 5 : 10;
                int nLow = Date.DateTimeToDate(m_dtLow.AddDays(nDays));
                string sBins = String.Empty;
                for (int n = 100; n < 1000; n += 100)
                {
                    sBins += "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"[n / 36].ToString() + "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"[n % 36];
                }
                m_dataAccess.SetTextField(T(sName), MSPDataAccess.TextFields.HIST_EF, "FMSRAH,2,D," + nRun + ",1000,FF," + (nLow + 7200) + ",4157,"
                    + nLow + ",1440," + nLow + "," + (nLow + 14399) + "," + sBins);
                m_dataAccess.SetDateField(T(sName), MSPDataAccess.DateFields.MEAN_EF, Date.DateToDateTime(nLow + 7200));
                m_dataAccess.SetDurationField(T(sName), MSPDataAccess.DurationFields.SDEV_EF, Duration.DurationToMSPStringRounded(4157, 0));
                m_dataAccess.SetNumericField(T(sName), MSPDataAccess.NumericFields.CRITICAL, 10 * nDays);
                m_dataAccess.SetCostField(T(sName), MSPDataAccess.CostFields.MEAN_COST, 1000 + nDays);
                int nSpread = (sName == "Design") ? 3 : (sName == "Build") ? 6 : 0;
                m_dataAccess.SetDateField(T(sName), MSPDataAccess.DateFields.SENS_OPT, m_dtLow.AddDays(20));
                m_dataAccess.SetDateField(T(sName), MSPDataAccess.DateFields.SENS_PESS, m_dtLow.AddDays(20 + nSpread));
            }
            int nDone = Date.DateTimeToDate(m_dtLow.AddDays(21));
            m_dataAccess.SetTextField(T("Done"), MSPDataAccess.TextFields.HIST_EF, "FMSRAH,2,D," + nRun + ",1000,TF," + nDone + ",0," + nDone + ",0,0,0,RS");
            m_dataAccess.SetDateField(T("Done"), MSPDataAccess.DateFields.MEAN_EF, Date.DateToDateTime(nDone));
            m_dataAccess.SetTextField(T("Build"), MSPDataAccess.TextFields.LOG_MESSAGE, "Merge point.");
        }

        #region reading and driving the window

        private static void Set(object p_o, string p_sName, object p_value)
        {
            p_o.GetType().GetField(p_sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(p_o, p_value);
        }

        /// <summary>
        /// A report window on the project with its specs kept in the test's folder, shown with
        /// the report it remembers as the last one used.
        /// </summary>
        private Form1 OpenReport(string p_sReport)
        {
            File.WriteAllText(Path.Combine(m_sLocalDir, "PreviousReport.fmp"), p_sReport + ",20,20,1000,600,F");
            Form1 form = new Form1(m_project, null, m_dataAccess);
            form.m_sReportSpecPath = m_sLocalDir;
            Drive(delegate { form.Show(); Application.DoEvents(); }, f => true);
            Assert.EndsWith(p_sReport, form.Text);
            Assert.Equal(1000, form.Width);
            return form;
        }

        private void Open(Form1 p_form, string p_sReport)
        {
            Set(p_form, "m_bDirty", false);
            Set(p_form, "m_sReportToOpen", p_sReport);
            Drive(delegate { Call(p_form, "PerformOpen"); }, f => true);
        }

        private void Close(Form1 p_form)
        {
            Set(p_form, "m_bDirty", false);
            p_form.Close();
        }

        private static DataGridView Grid(Form1 p_form)
        {
            return Get<DataGridView>(p_form, "dataGridView1");
        }

        /// <summary>
        /// Visible columns in display order.
        /// </summary>
        private static List<DataGridViewColumn> Columns(Form1 p_form)
        {
            return Grid(p_form).Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
        }

        private static List<string> VisibleTaskNames(Form1 p_form)
        {
            return Grid(p_form).Rows.Cast<DataGridViewRow>().Where(r => r.Visible && r.Cells[0].Value is TaskCell && ((TaskCell)r.Cells[0].Value).m_task != null)
                .Select(r => (string)((TaskCell)r.Cells[0].Value).m_task.Name).ToList();
        }

        private static DataGridViewRow Row(Form1 p_form, string p_sName)
        {
            return Grid(p_form).Rows.Cast<DataGridViewRow>().First(r => r.Cells[0].Value is TaskCell && ((TaskCell)r.Cells[0].Value).m_task != null
                && ((TaskCell)r.Cells[0].Value).m_task.Name == p_sName);
        }

        private static DataGridViewColumn Column(Form1 p_form, string p_sHeader)
        {
            return Columns(p_form).First(c => c.HeaderText == p_sHeader);
        }

        private string Day(int p_nDays)
        {
            return Date.FormatDate(m_dtLow.AddDays(p_nDays), Form1.m_sDateFormatBody);
        }

        #endregion

        [Fact]
        public void ReportButtonOpensStandardReportsWithTheirColumnsAndRows()
        {
            Form1 form = null;
            Drive(delegate { m_addIn.GetTopLevelObject().Report(); }, f =>
            {
                form = (Form1)f;
                // Nothing remembered: Default, its columns, every task in project order.
                Assert.EndsWith("Default", form.Text);
                Assert.Equal(new[] { "ID", "Name", "Early Start Expected Value", "Early Start Standard Deviation", "Early Finish Expected Value" },
                    Columns(form).Take(5).Select(c => c.HeaderText));
                Assert.Equal(14, Columns(form).Count);
                Assert.Equal(new[] { "Phase", "Design", "Build", "Test", "Done" }, VisibleTaskNames(form));
                Assert.Equal(Day(5), Row(form, "Design").Cells[Column(form, "Early Finish Expected Value").Index].Value.ToString());
                Assert.Equal(Duration.DurationToMSPStringRounded(4157, 0), Row(form, "Build").Cells[Column(form, "Early Finish Standard Deviation").Index].Value.ToString());

                // Graphs: rows with a histogram, under their summary; the step record has none.
                form.m_sReportSpecPath = m_sLocalDir;
                Open(form, "Graphs");
                string sSummary = m_project.ProjectSummaryTask.Name;
                Assert.Equal(new[] { sSummary, "Phase", "Design", "Build", "Test" }, VisibleTaskNames(form));
                Assert.Equal("Graph", Row(form, "Build").Cells[Column(form, "Early Finish Histogram").Index].Value);
                Assert.Null(Row(form, "Phase").Cells[Column(form, "Early Finish Histogram").Index].Value);
                // A shown graph column is not offered again (its code carries the graph options).
                Assert.DoesNotContain(Get<ToolStripMenuItem>(form, "fullMonteColumnToolStripMenuItem").DropDownItems.Cast<ToolStripItem>(), i => (i.Tag as string) == "G2");

                Open(form, "Message Log");
                Assert.Equal(new[] { sSummary, "Build" }, VisibleTaskNames(form));
                Assert.Equal("Merge point.", Row(form, "Build").Cells[Column(form, "Analysis Log Messages").Index].Value);

                // Tornado: bars of positive length only, widest pessimistic finish first.
                Open(form, "Tornado (Schedule)");
                Assert.Equal(new[] { "Build", "Design" }, VisibleTaskNames(form));
                BarchartColumn bars = (BarchartColumn)Columns(form).Last();
                Assert.Equal(BarchartColumn.BarSort.FINISH, bars.m_eBarSort);
                Assert.Equal(m_dtLow.AddDays(26), ((DateCell)Row(form, "Build").Cells[bars.Index].Value).GetDate());
                Set(form, "m_bControlledByCaller", true);
                Close(form);
                return true;
            });
            Assert.NotNull(form);
        }

        [Fact]
        public void GraphButtonShowsHistogramWithTenFiftyNinetyLinesAtTheirDates()
        {
            Form1 form = OpenReport("Graphs");
            Report report = null;
            DataGridViewRow row = Row(form, "Build");
            int nColumn = Column(form, "Early Finish Histogram").Index;
            Drive(delegate { Call(form, "dataGridView1_CellClick", Grid(form), new DataGridViewCellEventArgs(nColumn, row.Index)); }, f =>
            {
                report = (Report)f;
                Assert.Equal(new double[] { 10, 50, 90 }, Report.GetConfidencePercentiles(report.m_eConfidenceIntervals));
                // Build spreads evenly over days 5 to 15: 10% after one day, 50% after five.
                Assert.Equal(Date.DateTimeToDate(m_dtLow.AddDays(6)), report.GetPercentileValue(10));
                Assert.Equal(Date.DateTimeToDate(m_dtLow.AddDays(10)), report.GetPercentileValue(50));
                Assert.Equal(Date.DateTimeToDate(m_dtLow.AddDays(14)), report.GetPercentileValue(90));
                Assert.Equal(Report.HistogramUnits.DATE, report.m_eUnits);
                Assert.StartsWith("[3] Build", report.Text);
                report.DrawGraph(report.CreateGraphics(), report.ClientRectangle);
                return false;
            });
            Assert.NotNull(report);
            Close(form);
        }

        /// <summary>
        /// Also the mended slip where the first bin was interpolated over a whole bin from the
        /// lowest value, past the bin's end, away from the S-curve.
        /// </summary>
        [Fact]
        public void PercentileColumnAgreesWithHistogram()
        {
            // Test finishes at 17:00 on day 0 (18%) or on day 3, as around a weekend.
            int nStart = Date.DateTimeToDate(m_dtLow);
            m_dataAccess.SetTextField(T("Test"), MSPDataAccess.TextFields.HIST_EF, "FMSRAH,2,D,0,1000,FF," + (nStart + 2880) + ",1889,"
                + nStart + ",1440," + (nStart + 1020) + "," + (nStart + 5340) + ",505050");
            Form1 form = OpenReport("Default");
            Set(form, "m_RightMouseColumn", Column(form, "Name"));
            Set(form, "m_sPercentileDataCode", "P1");
            Set(form, "m_bInsertPercentileBefore", false);
            foreach (string sPercent in new[] { "10%", "90%" })
            {
                Call(form, "ToolStripPercentile_Clicked", null, new ToolStripItemClickedEventArgs(new ToolStripMenuItem(sPercent)));
            }
            DataGridViewColumn column10 = Column(form, "Early Finish Percentile 10%");
            DataGridViewColumn column90 = Column(form, "Early Finish Percentile 90%");
            Assert.Equal(m_dtLow.AddDays(1), ((DateCell)Row(form, "Design").Cells[column10.Index].Value).GetDate());
            // The S-curve runs from the lowest value to 18% at the first bin's end, and from the
            // last bin's start to 100% at the highest value.
            Assert.Equal(m_dtLow.AddMinutes(1020 + 420 * 10 / 18), ((DateCell)Row(form, "Test").Cells[column10.Index].Value).GetDate());
            Assert.Equal(m_dtLow.AddDays(3).AddMinutes(1020 * 72 / 82), ((DateCell)Row(form, "Test").Cells[column90.Index].Value).GetDate());
            // A record of one value gives that value at every percentile; no record gives NA.
            Assert.Equal(m_dtLow.AddDays(21), ((DateCell)Row(form, "Done").Cells[column10.Index].Value).GetDate());
            Assert.Equal("NA", Row(form, "Phase").Cells[column90.Index].Value.ToString());
            Close(form);
        }

        /// <summary>
        /// Also the mended slips: a saved spec had one field too many and could not be read
        /// back (F2), frozen columns were saved only for a sorted report (F3), and the printed
        /// header kept the default date format instead of the file's (F9).
        /// </summary>
        [Fact]
        public void SavedSpecReopensIdentical()
        {
            // Message Log is not sorted.
            Form1 form = OpenReport("Message Log");
            Set(form, "m_RightMouseColumn", Column(form, "Name"));
            Call(form, "AddColumn", new ToolStripItemClickedEventArgs(new ToolStripMenuItem { Tag = "N1" }), false);
            Set(form, "m_sPercentileDataCode", "P1");
            Call(form, "ToolStripPercentile_Clicked", null, new ToolStripItemClickedEventArgs(new ToolStripMenuItem("97.5%")));
            Set(form, "m_RightMouseColumn", Column(form, "ID"));
            Call(form, "toolStripMenuItemDeleteColumn_Click", null, EventArgs.Empty);
            Set(form, "m_RightMouseColumn", Column(form, "Name"));
            Call(form, "freezeColumnToolStripMenuItem_Click", null, EventArgs.Empty);
            Set(form, "m_sDateFormatHeader", "VDay");
            Call(form, "SaveReportSpec", "Mine");
            string[] arrSaved = File.ReadAllLines(Path.Combine(m_sLocalDir, "Mine.fmr"));
            List<string> listHeaders = Columns(form).Select(c => c.HeaderText).ToList();
            Assert.Equal(new[] { "Analysis Log Messages", "Early Finish Percentile 97.5%", "Name", "Percent Critical" }, listHeaders.OrderBy(x => x));

            Open(form, "Default");
            Open(form, "Mine");
            Assert.EndsWith("Mine", form.Text);
            Assert.Equal(listHeaders, Columns(form).Select(c => c.HeaderText));
            Assert.Equal(new[] { "Name" }, Columns(form).Where(c => c.Frozen).Select(c => c.HeaderText));
            Assert.Equal("VDay", Get<string>(Get<object>(form, "m_header"), "m_sDateFormat"));
            Assert.Equal(new[] { m_project.ProjectSummaryTask.Name, "Build" }, VisibleTaskNames(form));
            Assert.Equal("50", Row(form, "Build").Cells[Column(form, "Percent Critical").Index].Value.ToString());
            Call(form, "SaveReportSpec", "Again");
            Assert.Equal(arrSaved, File.ReadAllLines(Path.Combine(m_sLocalDir, "Again.fmr")));
            Close(form);
        }

        /// <summary>
        /// The mended slips where Cancel Sort and Add Column failed on the no-data row, whose
        /// cell 0 is empty.
        /// </summary>
        [Fact]
        public void NoDataRowTakesCancelSortAndNewColumns()
        {
            // A project whose only line is blank, which the add-in's check for tasks lets through.
            m_project = m_app.Projects.Add();
            m_project.Tasks.Add("Blank");
            string sPath = Path.Combine(m_sLocalDir, "blank.xml");
            m_app.Save(m_project, sPath);
            File.WriteAllText(sPath, File.ReadAllText(sPath).Replace("<Name>Blank</Name>", "<IsNull>1</IsNull>"));
            m_project = m_app.Open(sPath);
            Assert.True(m_addIn.GetTopLevelObject().CheckProject(true));
            Form1 form = OpenReport("Default");
            Assert.Equal("No Data to Show.", Grid(form).Rows.Cast<DataGridViewRow>().Last().Cells[1].Value);
            Call(form, "cancelSortToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(SortOrder.None, Get<SortOrder>(form, "m_eSortOrder"));
            Set(form, "m_RightMouseColumn", Column(form, "Name"));
            Call(form, "AddColumn", new ToolStripItemClickedEventArgs(new ToolStripMenuItem { Tag = "N1" }), false);
            Assert.Contains("Percent Critical", Columns(form).Select(c => c.HeaderText));
            Close(form);
        }

        /// <summary>
        /// The mended slip where a window narrower than its columns squeezed the bar chart into
        /// what little room was left.
        /// </summary>
        [Fact]
        public void BarChartKeepsItsWidthInAFullGrid()
        {
            Form1 form = OpenReport("Tornado (Schedule)");
            BarchartColumn bars = Columns(form).OfType<BarchartColumn>().Single();
            int nWidth = bars.Width;
            form.Width = 600;
            Assert.Equal(nWidth, bars.Width);
            Close(form);
        }

        [Fact]
        public void CsvHoldsTheVisibleGrid()
        {
            Form1 form = OpenReport("Message Log");
            Open(form, "Default");
            Set(form, "m_RightMouseColumn", Column(form, "Early Start Expected Value"));
            Call(form, "toolStripMenuItemDeleteColumn_Click", null, EventArgs.Empty);
            string sPath = Path.Combine(m_sLocalDir, "grid.csv");
            Call(form, "SaveToCSV", sPath);
            string[] arrLines = File.ReadAllLines(sPath);
            List<DataGridViewColumn> listColumns = Columns(form);
            Assert.Equal("Id," + string.Join(",", listColumns.Skip(1).Select(c => c.HeaderText)), arrLines[0]);
            Assert.Equal(6, arrLines.Length);
            string[] arrBuild = arrLines[3].Split(',');
            Assert.Equal(listColumns.Count, arrBuild.Length);
            Assert.Equal("3", arrBuild[0]);
            Assert.Equal("      Build", arrBuild[1]);
            Assert.Equal(Day(10), arrBuild[listColumns.IndexOf(Column(form, "Early Finish Expected Value"))]);
            Close(form);
        }

        [Fact]
        public void PrintPreviewPagesColumnGroupsAndRows()
        {
            Form1 form = OpenReport("Default");
            // The document's events are raised as printing raises them, each page on a bitmap of
            // a portrait A4 page with one inch margins (there is no printer here).
            PrintDocument document = new PrintDocument();
            form.printDocument_BeginPrint(document, new PrintEventArgs());
            Rectangle rectPage = new Rectangle(0, 0, 827, 1169);
            Rectangle rectMargins = new Rectangle(100, 100, 627, 969);
            int nPages = 0;
            PrintPageEventArgs e;
            do
            {
                using (Bitmap bitmap = new Bitmap(rectPage.Width, rectPage.Height))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    e = new PrintPageEventArgs(g, rectMargins, rectPage, null);
                    form.printDocument_PrintPage(document, e);
                    nPages++;
                }
            } while (e.HasMorePages && nPages < 20);
            List<ColumnListObject> listGroups = Get<List<ColumnListObject>>(form, "m_listOfLists");
            // 16 columns of 100 pixels less the frozen ones do not fit one portrait page.
            Assert.True(listGroups.Count >= 2);
            Assert.Equal(listGroups.Count, nPages);
            int nFrozen = Get<List<int>>(form, "m_listFrozenColumns").Sum(n => Grid(form).Columns[n].Width);
            foreach (ColumnListObject group in listGroups)
            {
                Assert.Equal(rectMargins.Width - nFrozen, group.m_listColumnWidths.Sum());
            }
            Assert.Equal(Columns(form).Count(c => !c.Frozen), listGroups.Sum(g => g.m_listColumnIndices.Count));
            Close(form);
        }

        /// <summary>
        /// The mended slips where Find read an amount only with a dollar sign, whatever the
        /// project's currency, and where a hierarchy sort reversed tasks without a value.
        /// </summary>
        [Fact]
        public void FindAndSortFollowTheProject()
        {
            m_project.CurrencySymbol = "€";
            m_project.Tasks.Add("Review").OutlineLevel = 1;
            Assert.True(m_addIn.GetTopLevelObject().CheckProject(true));
            Form1 form = OpenReport("Default");
            foreach (string sCode in new[] { "C0", "G3" })
            {
                Set(form, "m_RightMouseColumn", Column(form, "Name"));
                Call(form, "AddColumn", new ToolStripItemClickedEventArgs(new ToolStripMenuItem { Tag = sCode }), false);
            }
            Set(form, "m_RightMouseColumn", Column(form, "Cost Expected Value"));
            Drive(delegate { Call(form, "findInColumnToolStripMenuItem_Click", null, EventArgs.Empty); }, f =>
            {
                Get<TextBox>(f, "m_textBox").Text = "€1005";
                Call(f, "OnOK", null, EventArgs.Empty);
                return true;
            });
            Assert.Equal(Row(form, "Build").Index, Get<int>(form, "m_nFindRow"));

            // Tasks without a graph come first, in project order.
            Call(form, "dataGridView1_CellClick", Grid(form), new DataGridViewCellEventArgs(Column(form, "Early Finish Histogram").Index, -1));
            Grid(form).Sort(Get<DataGridViewColumn>(form, "m_columnHierarchySort"), System.ComponentModel.ListSortDirection.Ascending);
            Assert.Equal(new[] { "Phase", "Design", "Build", "Done", "Review", "Test" }, VisibleTaskNames(form));
            Close(form);
        }

        /// <summary>
        /// The mended slip F1: a column code one past its field list made an empty column.
        /// </summary>
        [Fact]
        public void ColumnCodesPastTheirFieldListsAreSkipped()
        {
            Form1 form = OpenReport("Default");
            Assert.True(form.LoadReport("FMSRAR;1;Tabular;FFFTTTTF;0;;;F0;S0;M2;100;D6;100;U9;100;N5;100;C4;100;T10;100;G9;100;S7;100;D5;90", false));
            // An analysis renames the sensitivity fields after its target.
            Assert.Equal(new[] { "Name", MSPDataAccess.DateUserFieldNames[(int)MSPDataAccess.DateFields.SENS_PESS] }, Columns(form).Select(c => c.HeaderText));
            Close(form);
        }
    }
}
