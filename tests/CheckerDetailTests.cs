using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using EvvoLix;
using Microsoft.Office.Interop.MSProject;
using Xunit;
using T = EvvoLix.CheckerTest.Tests;

namespace Tests
{
    /// <summary>
    /// What the checker does with its results: the task list of a check, flag and filter, the
    /// fixes, the CSV files, printing, the DCMA view, the traces and redundant links, each on a
    /// stand-in project with known faults and through the checker's own code. Modal dialogs are
    /// answered by a timer; one it has no answer for is cancelled and fails the test.
    /// </summary>
    [Collection("Checker")]
    public class CheckerDetailTests : AddInFixture
    {
        /// <summary>
        /// Add counts task starts and finishes in days from here, so Add("Pour", 5, 5) spans days 5
        /// to 10 after it, at the same time of day.
        /// </summary>
        private static readonly DateTime s_dtStart = new DateTime(2024, 1, 1, 8, 0, 0);
        /// <summary>
        /// Sixty days after s_dtStart, which puts every task that Add places before day 60 in the
        /// past for the actual and forecast checks.
        /// </summary>
        private static readonly DateTime s_dtStatus = new DateTime(2024, 3, 1, 8, 0, 0);

        /// <summary>
        /// Left null until the first Run, which opens it through the add-in; later Runs, ShowDetail
        /// and the assertions all read the same checker and its grid.
        /// </summary>
        private Checker m_checker;
        /// <summary>
        /// One-shot answers for the next dialog of each type; message boxes are answered Yes.
        /// </summary>
        private Dictionary<Type, Action<Form>> m_mapAnswers = new Dictionary<Type, Action<Form>>();
        /// <summary>
        /// Saved at construction because a test may overwrite this static, and statics outlive the
        /// test; Dispose puts the saved value back.
        /// </summary>
        private string m_sFilterEquals = TopLevelObject.localFilterEquals;

        public CheckerDetailTests()
            : base("detail")
        {
            // The tests write XML, CSV and the checker's own text files into this folder, and the
            // fixture removes it afterwards only if it exists.
            Directory.CreateDirectory(m_sLocalDir);
            // Row, Uid and Flagged all read m_project, so tasks added here are the ones those
            // helpers see.
            m_project = m_app.Projects.Add();
            m_project.Name = "Faults";
            m_project.ProjectStart = s_dtStart;
            m_project.StatusDate = s_dtStatus;
            // Every message box shown during these tests gets Yes, in place of the fixture's
            // default OK.
            m_eBoxAnswer = DialogResult.Yes;
            // Set directly instead of through Drive, so the timer hands windows to Answer for the
            // whole test, including those opened by reflected calls outside Drive.
            m_handler = Answer;
        }

        /// <summary>
        /// Runs the answer for the dialog's type; the answer closes its dialog. A modal dialog
        /// with no answer fails the test.
        /// </summary>
        private bool Answer(Form p_form)
        {
            // Matches on the exact runtime type of the form, so an answer for a base class never
            // fires for a derived dialog.
            Action<Form> answer;
            if (m_mapAnswers.TryGetValue(p_form.GetType(), out answer))
            {
                // Removed before the answer runs, so a second dialog of the same type gets no
                // stale answer, and an answer that throws is not retried.
                m_mapAnswers.Remove(p_form.GetType());
                answer(p_form);
            }
            else if (p_form.Modal)
            {
                // The fixture catches this, keeps it as the test's failure and closes the dialog;
                // a modeless window with no answer is simply left open.
                throw new InvalidOperationException("Unexpected dialog " + p_form.GetType().Name);
            }
            // True keeps the fixture from closing the form itself; each registered answer is
            // responsible for closing its own dialog.
            return true;
        }

        public override void Dispose()
        {
            // Output windows and trace dialogs stay open after their tests, so all remaining forms
            // are disposed before the add-in shuts down.
            foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
            // Restores the static filter word changed by FlagAndFilterMarkExactlyTheFlaggedTasks
            // before base.Dispose raises any recorded failure.
            TopLevelObject.localFilterEquals = m_sFilterEquals;
            base.Dispose();
        }

        /// <summary>
        /// Appends a task of p_dDays days starting p_dStart days after the project start, planned
        /// as its baseline, with work and no slack; p_asPreds are rows, optionally with type and
        /// lag ("2SS").
        /// </summary>
        private ProjectTask Add(string p_sName, double p_dStart, double p_dDays, params string[] p_asPreds)
        {
            ProjectTask task = (ProjectTask)m_project.Tasks.Add(p_sName);
            DateTime dtStart = s_dtStart.AddDays(p_dStart);
            DateTime dtFinish = s_dtStart.AddDays(p_dStart + p_dDays);
            // Durations are minutes at 480 per day: 5 days gives 2400, and half a day gives 240.
            task.Duration = (int)(p_dDays * 480);
            // Planned, early and baseline dates are equal, so a new task has no baseline variance
            // unless a test changes one of them.
            task.Start = task.EarlyStart = task.BaselineStart = dtStart;
            task.Finish = task.EarlyFinish = task.BaselineFinish = dtFinish;
            task.BaselineDuration = task.Duration;
            task.TotalSlack = 0;
            task.FreeSlack = 0;
            // At least one minute of work, so a zero-day milestone still has work: Add("Handover",
            // 80, 0) gets Work 1.
            task.Work = Math.Max(1, (int)(p_dDays * 480));
            // Zero days is the only case that makes a milestone.
            task.Milestone = p_dDays == 0;
            // Row references such as "2SS" become that task's unique ID followed by "SS"; no
            // arguments give an empty string, so the task has no predecessors.
            task.UniqueIDPredecessors = Uid(p_asPreds);
            return task;
        }

        /// <summary>
        /// Opens the checker from the add-in, selects exactly the given checks with no exclusions
        /// and runs them with "Run now".
        /// </summary>
        private void Run(params T[] p_aeTests)
        {
            // The checker is opened on the first Run only, so its selections and results carry
            // over to later runs in the same test.
            if (m_checker == null)
            {
                m_checker = OpenChecker();
            }
            // Check objects are static, so every check from SUMMARY_RELS up to value 30 is set
            // again: only the requested ones stay selected, and exclusions left by another test
            // are cleared.
            for (T e = T.SUMMARY_RELS; (int)e < 31; e++)
            {
                CheckerTest.GetTestObject(e).SetSelected(p_aeTests.Contains(e));
                CheckerTest.GetTestObject(e).SetExclusions(string.Empty);
            }
            // The grid's tick column is written from each row's check object, so the grid agrees
            // with the selection before rows are hidden and the run starts.
            DataGridView grid = Get<DataGridView>(m_checker, "dataGridView1");
            foreach (DataGridViewRow row in grid.Rows)
            {
                row.Cells[Get<DataGridViewColumn>(m_checker, "ColumnTest").Index].Value = ((CheckerTest)row.Cells[Get<DataGridViewColumn>(m_checker, "ColumnCondition").Index].Value).Selected();
            }
            // Hides the rows of unselected checks; the CSV test relies on this when it counts only
            // the rows that were run.
            Call(m_checker, "HideOrShowRows");
            // The menu handler is called through reflection with a null sender, as the menu item
            // would call it.
            Call(m_checker, "runNowToolStripMenuItem_Click", null, EventArgs.Empty);
        }

        /// <summary>
        /// Clicks the check's result cell, which opens its task list; p_answer works the list
        /// while it is shown, then the list is closed.
        /// </summary>
        private void ShowDetail(T p_eTest, Action<SIDetail> p_answer)
        {
            DataGridView grid = Get<DataGridView>(m_checker, "dataGridView1");
            // The row is found by reference to the check's shared object in the condition column,
            // not by its display text.
            int nRow = grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells[Get<DataGridViewColumn>(m_checker, "ColumnCondition").Index].Value == CheckerTest.GetTestObject(p_eTest)).Index;
            // Stays false unless the task list was actually shown and answered, which makes a
            // click that opens nothing fail.
            bool bShown = false;
            // Registered before the click, because the task list opens during the click and the
            // timer needs the answer ready by then.
            m_mapAnswers[typeof(SIDetail)] = delegate(Form form)
            {
                bShown = true;
                p_answer((SIDetail)form);
                form.Close();
            };
            // The click on the result column is what opens the task list; any nested dialogs it
            // shows are answered through m_mapAnswers meanwhile.
            Call(m_checker, "dataGridView1_CellClick", grid, new DataGridViewCellEventArgs(Get<DataGridViewColumn>(m_checker, "ColumnResult").Index, nRow));
            // This path does not go through Drive, so a failure recorded by the handler is raised
            // here instead of waiting for Dispose.
            if (m_exception != null)
            {
                throw m_exception;
            }
            Assert.True(bShown);
        }

        private static string[][] Rows(DataGridView p_grid)
        {
            // Only visible columns are kept, and Convert.ToString turns empty cells into "", so
            // rows compare as plain text.
            return p_grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Where(c => c.OwningColumn.Visible).Select(c => Convert.ToString(c.Value)).ToArray()).ToArray();
        }

        [Fact]
        public void DetailListsFlaggedTasksInOutlineOrderSortedByTheCheck()
        {
            // Slack in minutes: Alpha 10 days, Stage 30, Child A 40, Child C 20 and Omega 50;
            // Child B keeps Add's zero slack.
            Add("Alpha", 0, 5).TotalSlack = 10 * 480;
            Add("Stage", 0, 9).TotalSlack = 30 * 480;
            ProjectTask a = Add("Child A", 0, 4);
            a.OutlineLevel = 2;
            a.TotalSlack = 40 * 480;
            Add("Child B", 4, 2).OutlineLevel = 2;
            ProjectTask c = Add("Child C", 6, 3);
            c.OutlineLevel = 2;
            c.TotalSlack = 20 * 480;
            ProjectTask omega = Add("Omega", 9, 1);
            omega.OutlineLevel = 1;
            omega.TotalSlack = 50 * 480;
            Run(T.HIGH_FLOAT);
            // Five days is 2400 minutes. With this threshold every task except Child B, at zero
            // slack, is above it and flagged.
            Assert.True(CheckerTest.GetTestObject(T.HIGH_FLOAT).SetThreshold(5 * 480));
            // The second run applies the new threshold; the list below comes from it.
            Run(T.HIGH_FLOAT);
            string[][] asRows = null;
            bool bFixAll = true;
            ShowDetail(T.HIGH_FLOAT, delegate(SIDetail dlg)
            {
                asRows = Rows(Get<DataGridView>(dlg, "m_grid"));
                bFixAll = Get<Button>(dlg, "m_buttonFixAll").Enabled;
            });
            // Slack descending among siblings, children right under their summary.
            Assert.Equal(new[] { "6", "2", "3", "5", "1" }, asRows.Select(r => r[0]));
            Assert.Equal(new[] { "Omega", "Stage", "Child A", "Child C", "Alpha" }, asRows.Select(r => r[1]));
            // The slack column must show the project's own text for each listed row, in the same
            // order.
            Assert.Equal(new[] { 6, 2, 3, 5, 1 }.Select(n => Row(n).GetField(PjField.pjTaskTotalSlack)), asRows.Select(r => r[2]));
            // This check offers no Fix All, so its button stays disabled.
            Assert.False(bFixAll);
        }

        [Fact]
        public void FlagAndFilterMarkExactlyTheFlaggedTasks()
        {
            // Fixed (must start on) and Late (finish no later than) carry hard constraints; Free
            // has Flag5 set beforehand to show whether highlighting clears it.
            Add("Fixed", 0, 5).ConstraintType = PjConstraint.pjMSO;
            Add("Free", 5, 5, "1").Flag5 = true;
            Add("Late", 10, 5, "2").ConstraintType = PjConstraint.pjFNLT;
            Run(T.HARD_CONSTRAINTS);
            // Project refuses the filter words of another language until the dialog gives its own.
            TopLevelObject.localFilterEquals = "gleich";
            m_mapAnswers[typeof(FilterLanguageDialog)] = delegate(Form form)
            {
                Assert.Equal("gleich", Get<TextBox>(form, "m_textBoxEquals").Text);
                Get<TextBox>(form, "m_textBoxEquals").Text = "equals";
                Get<Button>(form, "m_buttonOK").PerformClick();
            };
            ShowDetail(T.HARD_CONSTRAINTS, delegate(SIDetail dlg)
            {
                // Index 5 in the flag list is Flag5, the field the assertions below read.
                Get<ComboBox>(dlg, "m_comboBoxFlagField").SelectedIndex = 5;
                Get<Button>(dlg, "m_buttonHighlight").PerformClick();
            });
            // Flag5 ends true only on the two flagged tasks; Free's preset true was cleared.
            Assert.Equal(new[] { true, false, true }, m_project.Tasks.Cast<Task>().Select(t => (bool)t.Flag5));
            Assert.Equal("equals", TopLevelObject.localFilterEquals);
            FilterDefinition filter = m_app.AppliedFilter;
            Assert.Equal("Zenvilio SI", filter.Name);
            Assert.True(m_app.AppliedFilterHighlights);
            // The filter has a single criterion, Flag5 equals Yes, written with the word the
            // dialog supplied.
            Assert.Equal(new[] { "Flag5 equals Yes" }, filter.Criteria.Select(k => k.Field.Name + " " + k.Test + " " + k.Value));
            Assert.Equal("Schedule Inspector Flag 5", m_app.CustomFieldGetName(PjCustomField.pjCustomTaskFlag5));
            // The field chosen in the list becomes the checker's, and Filter hides the others.
            ShowDetail(T.HARD_CONSTRAINTS, delegate(SIDetail dlg)
            {
                // The field chosen on the first opening is shown again on the second.
                Assert.Equal(5, Get<ComboBox>(dlg, "m_comboBoxFlagField").SelectedIndex);
                Get<Button>(dlg, "m_buttonFilter").PerformClick();
            });
            // Filter replaces the highlight, so the applied filter no longer highlights.
            Assert.False(m_app.AppliedFilterHighlights);
            // Cancel removes the applied filter altogether.
            Call(m_checker, "cancelHighlightFilterToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Null(m_app.AppliedFilter);
        }

        /// <summary>
        /// The fix of the check, from its task list; then the values the fix writes, read on
        /// every task, change on the flagged tasks (or the rows given) only and the rerun flags
        /// none.
        /// </summary>
        private void AssertFixAll(T p_eTest, Func<Task, object> p_value, params int[] p_anChanged)
        {
            // The check runs on its own, so Flagged and the fix touch only its tasks.
            Run(p_eTest);
            int[] anFlagged = Flagged(m_checker, p_eTest);
            Assert.True(anFlagged.Length > 0, p_eTest.ToString());
            // One value per task, in task order, so position n - 1 in the list is row n.
            List<object> listBefore = m_project.Tasks.Cast<Task>().Select(p_value).ToList();
            ShowDetail(p_eTest, dlg => Get<Button>(dlg, "m_buttonFixAll").PerformClick());
            List<object> listAfter = m_project.Tasks.Cast<Task>().Select(p_value).ToList();
            // Compares rows whose value changed with the flagged rows, or with p_anChanged when
            // given. For DUPLICATE_NAMES only row 11 changes, though both Pour rows are flagged.
            Assert.Equal(p_anChanged.Length > 0 ? p_anChanged : anFlagged, Enumerable.Range(1, listBefore.Count).Where(n => !Equals(listBefore[n - 1], listAfter[n - 1])));
            // After a fix the check's stored result no longer counts as current, until it is run
            // again.
            Assert.False(CheckerTest.GetTestObject(p_eTest).GetCurrent());
            Run(p_eTest);
            Assert.Empty(Flagged(m_checker, p_eTest));
        }

        [Fact]
        public void EachFixChangesExactlyTheFlaggedTasks()
        {
            // A milestone with a resource comes from a file, as assignments do.
            Add("Handover", 80, 0);
            // Assignments exist only when read from a file, so the project is saved, given an
            // assignment of resource 1 on row 1, and reopened.
            string sPath = Path.Combine(m_sLocalDir, "faults.xml");
            m_app.Save(m_project, sPath);
            XDocument doc = XDocument.Load(sPath);
            XNamespace ns = doc.Root.Name.Namespace;
            doc.Root.Element(ns + "Assignments").Add(new XElement(ns + "Assignment", new XElement(ns + "UID", 1),
                new XElement(ns + "TaskUID", Row(1).UniqueID), new XElement(ns + "ResourceUID", 1)));
            doc.Save(sPath);
            // Reopening yields a new Project object, so the status date set in the constructor
            // must be set again.
            m_project = m_app.Open(sPath);
            m_project.StatusDate = s_dtStatus;
            ProjectTask fixedTask = Add("Fixed", 0, 5);                   // 2
            fixedTask.ConstraintType = PjConstraint.pjMSO;
            fixedTask.ConstraintDate = s_dtStart;
            Add("Due", 5, 5, "2").Deadline = s_dtStart.AddDays(20);      // 3
            Add("Ahead", 70, 5, "3").ActualStart = s_dtStart.AddDays(70);
            ProjectTask done = Add("Done", 10, 5, "3");                   // 5
            done.ActualStart = s_dtStart.AddDays(10);
            done.ActualFinish = s_dtStart.AddDays(15);
            Add("Stale", 20, 5, "5");                                     // 6
            Add("Manual", 70, 5, "6").Manual = true;
            Add("Off", 70, 5, "7").Active = false;
            ProjectTask noBase = Add("No base", 70, 5, "8");              // 9
            noBase.BaselineStart = "NA";
            noBase.BaselineFinish = "NA";
            Add("Pour", 70, 5, "9");
            Add("Pour", 75, 5, "10");
            // An actual start on the status date is invalid, as is one after it.
            Add("On status", 70, 5, "3").ActualStart = s_dtStatus;       // 12

            AssertFixAll(T.HARD_CONSTRAINTS, t => t.ConstraintType + " " + t.Deadline);
            AssertFixAll(T.INVALID_ACTUAL, t => Convert.ToString(t.ActualStart) + Convert.ToString(t.ActualFinish));
            AssertFixAll(T.INVALID_FORECAST, t => Convert.ToString(t.ActualStart) + Convert.ToString(t.ActualFinish));
            // Stale is planned to finish on day 25, before the status date at day 60, and the
            // forecast fix takes that planned finish as its actual finish.
            Assert.Equal(s_dtStart.AddDays(25), Row(6).ActualFinish);
            AssertFixAll(T.TASKMODE, t => t.Manual);
            AssertFixAll(T.MODE, t => t.Active);
            AssertFixAll(T.MISSING_BASELINE, t => Convert.ToString(t.BaselineStart));
            AssertFixAll(T.MILESTONE_RESOURCES, t => t.Assignments.Count);
            // The duplicate-name fix shows RenameTask; OK accepts the name it offers.
            m_mapAnswers[typeof(RenameTask)] = form => Get<Button>(form, "m_buttonOK").PerformClick();
            // The first of the duplicates keeps its name.
            AssertFixAll(T.DUPLICATE_NAMES, t => t.Name, 11);
            Assert.Equal(new[] { "Pour", "Pour (1)" }, new[] { Row(10).Name, Row(11).Name });
        }

        [Fact]
        public void ResultsAndDetailsGoToCsvFiles()
        {
            // A comma in the name tests how each CSV writer handles it.
            Add("Fixed, first", 0, 5).ConstraintType = PjConstraint.pjMSO;
            Add("Free", 5, 5, "1");
            Add("Late", 10, 5, "2SS").ConstraintType = PjConstraint.pjSNLT;
            Run(T.HARD_CONSTRAINTS, T.REL_TYPES);
            DataGridView grid = Get<DataGridView>(m_checker, "dataGridView1");
            string sResults = Path.Combine(m_sLocalDir, "results.csv");
            CSVWriter.SaveToCSV(sResults, grid);
            string[] asLines = File.ReadAllLines(sResults);
            // The "More" buttons are left out of the header and the rows.
            List<DataGridViewColumn> listColumns = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && !(c is DataGridViewButtonColumn)).OrderBy(c => c.DisplayIndex).ToList();
            Assert.Equal(string.Join(",", listColumns.Select(c => c.HeaderText)), asLines[0]);
            Assert.DoesNotContain(asLines, s => s.EndsWith(",More"));
            // Unchecked checks are hidden, so the file has the two rows that were run.
            Assert.Equal(3, asLines.Length);
            int nResult = listColumns.IndexOf(Get<DataGridViewColumn>(m_checker, "ColumnResult"));
            System.Drawing.Color color;
            // The result column holds the check's result text in its BOTH format.
            Assert.Contains(asLines, s => s.Split(',')[nResult] == CheckerTest.GetTestObject(T.HARD_CONSTRAINTS).GetResultText(CheckerTest.ResultFormat.BOTH, true, out color));

            string sDetails = Path.Combine(m_sLocalDir, "details.csv");
            Call(m_checker, "SaveDetailToCSV", sDetails, grid);
            asLines = File.ReadAllLines(sDetails);
            Assert.Equal("Task ID,Task UID,Taskname,Test Name,(Test Parameters),Value", asLines[0]);
            CheckerTest constraints = CheckerTest.GetTestObject(T.HARD_CONSTRAINTS);
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells[Get<DataGridViewColumn>(m_checker, "ColumnCondition").Index].Value == constraints);
            string sParameters = "(Threshold:" + row.Cells[Get<DataGridViewColumn>(m_checker, "ColumnThreshold").Index].Value + " / Exclusions:"
                + row.Cells[Get<DataGridViewColumn>(m_checker, "ColumnExclude").Index].Value + " / Goal:" + constraints.GetGoalString() + ")";
            // In the details file the comma in the name becomes a space, and a comma in the value
            // becomes a dot, so each line keeps six fields.
            Assert.Contains("1,1,Fixed  first,Hard constraints," + sParameters + "," + constraints.GetDetail(Row(1), m_checker).ToString().Replace(",", "."), asLines);
            Assert.Contains(asLines, l => l.StartsWith("3,3,Late,Hard constraints,") && l.EndsWith(constraints.GetDetail(Row(3), m_checker).ToString()));
            // Late's start-to-start link makes its relationship-type value end in 0/1/0.
            Assert.Contains(asLines, l => l.StartsWith("3,3,Late,Finish-Start relationships,") && l.EndsWith(",0/1/0"));
            // Header plus three lines: a constraint line for each of Fixed and Late, and one
            // link-type line for Late.
            Assert.Equal(4, asLines.Length);
        }

        [Fact]
        public void PrintedReportRunsOverThePages()
        {
            for (int n = 0; n < 3; n++)
            {
                Add("Task " + n, 5 * n, 5).ConstraintType = PjConstraint.pjMSO;
            }
            // All 31 checks run, giving enough visible rows to fill more than one small page.
            Run(Enumerable.Range(0, 31).Select(n => (T)n).ToArray());
            DataGridView grid = Get<DataGridView>(m_checker, "dataGridView1");
            int nVisible = grid.Rows.Cast<DataGridViewRow>().Count(r => r.Visible);
            // Pages are printed on bitmaps of a small page, so the checks take several.
            PrintDocument document = new PrintDocument();
            m_checker.printDocument_BeginPrint(document, new PrintEventArgs());
            // A 600 by 500 page with 50-pixel margins leaves 500 by 400 to draw on, which forces
            // the page breaks.
            Rectangle rectPage = new Rectangle(0, 0, 600, 500);
            int nPages = 0;
            PrintPageEventArgs e;
            do
            {
                using (Bitmap bitmap = new Bitmap(rectPage.Width, rectPage.Height))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    e = new PrintPageEventArgs(g, new Rectangle(50, 50, 500, 400), rectPage, document.DefaultPageSettings);
                    m_checker.printDocument_PrintPage(document, e);
                    nPages++;
                }
            } while (e.HasMorePages && nPages < 20);
            Assert.True(nPages > 1 && nPages < 20, nPages.ToString());
            // After printing, the checker's row counter has reached the end of the grid.
            Assert.Equal(grid.Rows.Count, Get<int>(m_checker, "m_nRowCount"));
            Assert.True(nVisible > 20);
            Assert.Equal(nPages, Get<int>(m_checker, "m_nPageNumber"));
        }

        [Fact]
        public void DcmaViewShowsTheLinkTypes()
        {
            Add("Start", 0, 0);
            Add("Dig", 0, 5, "1");
            Add("Pour", 2, 5, "2SS");
            // Four links: Dig and Cure finish-to-start, Pour start-to-start, and Cure
            // finish-to-finish.
            Add("Cure", 3, 5, "3FF", "2");
            Run(T.REL_TYPES, T.HARD_CONSTRAINTS);
            DCMAView view = new DCMAView();
            view.Populate(m_checker);
            string[][] asRows = Rows(Get<DataGridView>(view, "m_grid"));
            System.Drawing.Color color;
            string[] asFS = asRows.First(r => r[0] == "Finish-Start relationships (DCMA metric # 4)");
            Assert.Equal(CheckerTest.GetTestObject(T.REL_TYPES).GetResultText(CheckerTest.ResultFormat.BOTH, true, out color), asFS[1]);
            // The indented rows are the other link types: one link each of SS and FF out of four
            // is 25.00%, and none of SF is 0.00%.
            Assert.Equal(new[] { "1 (25.00%)", "1 (25.00%)", "0 (0.00%)" }, asRows.Where(r => r[0].EndsWith("relationships") && r[0].StartsWith(" ")).Select(r => r[1]));
            Assert.Contains(asRows, r => r[0] == "Hard constraints (DCMA metric # 5)");
            view.Dispose();
        }

        private RichTextOutput Output(string p_sTitle)
        {
            // Output windows stay open until Dispose, so the newest one with that title belongs to
            // the latest trace.
            return System.Windows.Forms.Application.OpenForms.OfType<RichTextOutput>().Last(f => f.Text == p_sTitle);
        }

        /// <summary>
        /// Inserts at the end of m_project a project of A1, A2, B after both, and p_asAfterB
        /// after B, with all tasks shown.
        /// </summary>
        private Project InsertProject(params string[] p_asAfterB)
        {
            Project sub = m_app.Projects.Add();
            foreach (string sName in new[] { "A1", "A2", "B" }.Concat(p_asAfterB))
            {
                // The count already includes the task just added: A1, A2 and B (counts 1 to 3) get
                // no link, and each later task follows B, row 3.
                sub.Tasks.Add(sName).UniqueIDPredecessors = (sub.Tasks.Count > 3) ? "3" : string.Empty;
            }
            // B follows both A1 and A2, joined with the add-in's own list separator.
            sub.Tasks[3].UniqueIDPredecessors = "1" + Duration.cListSeparator + "2";
            string sSub = Path.Combine(m_sLocalDir, "sub.xml");
            m_app.Save(sub, sSub);
            // The saved file is inserted as a task of m_project, and expanding the outline puts
            // its tasks among m_project's tasks.
            m_project.Tasks.Add("Sub").SetField(PjField.pjTaskSubproject, sSub);
            m_project.ProjectSummaryTask.OutlineShowAllTasks();
            return sub;
        }

        /// <summary>
        /// Selects the inserted task B in a trace dialog's task list.
        /// </summary>
        private void SelectB(ComboBox p_combo)
        {
            // Single fails unless exactly one task named B exists and the list holds exactly one
            // item with its unique ID.
            p_combo.SelectedItem = p_combo.Items.Cast<ListBoxTask>().Single(i => i.m_nUniqueID == m_project.Tasks.Cast<Task>().Single(t => t.Name == "B").UniqueID);
        }

        [Fact]
        public void TraceLogicNumbersAndListsTheLinkedTasks()
        {
            Add("Start", 0, 0);
            Add("Dig", 0, 5, "1");
            Add("Pour", 5, 5, "2");
            Add("Cure", 5, 5, "2");
            // Unrelated has no links, so the trace leaves it at 0.
            Add("Unrelated", 0, 5).TotalSlack = 480;
            Run(T.NO_PREDS);
            Assert.True(Get<ToolStripMenuItem>(m_checker, "TraceToolStripMenuItem").Enabled, "menu");
            // Selecting Dig makes it the task the dialog offers to trace from.
            m_app.Select(new[] { Row(2) }, Row(2));
            TraceLogic trace = new TraceLogic(m_project);
            Assert.Equal("2 (Dig)", Get<ComboBox>(trace, "comboboxTraceFrom").SelectedItem.ToString());
            // Index 3 writes the trace numbers into Number3.
            Get<ComboBox>(trace, "comboBoxResultField").SelectedIndex = 3;
            Get<CheckBox>(trace, "checkBoxDisplayTrace").Checked = true;
            Call(trace, "buttonOK_Click", null, EventArgs.Empty);
            // Start, as Dig's predecessor, gets 1, Dig 2, and both of Dig's successors 3;
            // Unrelated stays 0.
            Assert.Equal(new[] { 1.0, 2, 3, 3, 0 }, m_project.Tasks.Cast<Task>().Select(t => t.Number3));
            RichTextBox box = Get<RichTextBox>(Output("Trace Logic Results"), "m_richTextBox");
            string[] asLines = box.Lines;
            Assert.StartsWith("Project: Faults", asLines[0]);
            Assert.Equal("Logic traced from task: 2 (Dig)", asLines[2]);
            Assert.Equal(new[] { "Predecessors", "2 \tDig", "1 \tStart", "Successors", "2 \tDig", "3 \tPour", "4 \tCure" },
                asLines.Skip(3).Where(s => s.Length > 0));
            box.Select(box.Text.IndexOf("3 \tPour"), 1);
            Assert.Equal(System.Drawing.Color.Red, box.SelectionColor);
            box.Select(0, 1);
            Assert.True(box.SelectionFont.Bold, "bold");

            // Links of an inserted project lead to the tasks of that project, which are traced
            // once each as well.
            Project sub = InsertProject("C1", "C2");
            trace = new TraceLogic(m_project);
            SelectB(Get<ComboBox>(trace, "comboboxTraceFrom"));
            Get<ComboBox>(trace, "comboBoxResultField").SelectedIndex = 3;
            Call(trace, "buttonOK_Click", null, EventArgs.Empty);
            // In the inserted project, A1 and A2 get 1 as B's predecessors, B gets 2, and C1 and
            // C2, following B, get 3.
            Assert.Equal(new[] { 1.0, 1, 2, 3, 3 }, sub.Tasks.Cast<Task>().Select(t => t.Number3));
            // With no task to trace from the dialog opens with OK disabled.
            Assert.False(Get<Button>(new TraceLogic(m_app.Projects.Add()), "buttonOK").Enabled);
        }

        [Fact]
        public void TraceFloatNumbersAndListsThePaths()
        {
            Add("Start", 0, 0);
            Add("Dig", 0, 5, "1");
            Add("Pour", 5, 5, "2");
            // Paint has one day of slack, so it falls on a second path.
            Add("Paint", 2, 3, "1").TotalSlack = 480;
            Add("Finish", 10, 0, "3", "4");
            Run(T.NO_PREDS);
            m_app.Select(new[] { Row(5) }, Row(5));
            TraceFloat trace = new TraceFloat(m_project);
            // Index 4 writes path numbers into Number4.
            Get<ComboBox>(trace, "comboBoxResultField").SelectedIndex = 4;
            Get<NumericUpDown>(trace, "numericNumberOfPaths").Value = 0;
            Get<CheckBox>(trace, "checkBoxDisplayTrace").Checked = true;
            Call(trace, "buttonOK_Click", null, EventArgs.Empty);
            // Start, Dig, Pour and Finish form path 1 with zero slack; Paint gets 2.
            Assert.Equal(new[] { 1.0, 1, 1, 2, 1 }, m_project.Tasks.Cast<Task>().Select(t => t.Number4));
            string[] asLines = Get<RichTextBox>(Output("Trace Float Results"), "m_richTextBox").Lines.Where(s => s.Length > 0).ToArray();
            Assert.Equal("Float traced from task: 5 (Finish)  Total Slack: 0 days", asLines[1]);
            Assert.Equal(new[] { "Tasks on Path 1  Total Slack: 0 days", "5\tFinish", "3\tPour", "2\tDig", "1\tStart", "Tasks on Path 2  Total Slack: 1 day", "4\tPaint" },
                asLines.Skip(3));

            // Predecessors in an inserted project are each traced.
            Project sub = InsertProject();
            trace = new TraceFloat(m_project);
            SelectB(Get<ComboBox>(trace, "comboboxTargetEndTask"));
            Get<ComboBox>(trace, "comboBoxResultField").SelectedIndex = 4;
            Call(trace, "buttonOK_Click", null, EventArgs.Empty);
            // A1, A2 and B all land on path 1.
            Assert.Equal(new[] { 1.0, 1, 1 }, sub.Tasks.Cast<Task>().Select(t => t.Number4));
            Assert.False(Get<Button>(new TraceFloat(m_app.Projects.Add()), "buttonOK").Enabled);
        }

        [Fact]
        public void RedundantLinkIsListedAndRemovedFromTheTaskDetail()
        {
            Add("Start", 0, 0);
            Add("Dig", 0, 5, "1");
            // Pour follows Start directly and also through Dig, which makes Start to Pour the
            // redundant link.
            Add("Pour", 5, 5, "2", "1");
            Run(T.REDUNDANT);
            Assert.Equal(new[] { 3 }, Flagged(m_checker, T.REDUNDANT));
            // The run also writes each redundant link to a text file, as the flagged row and then
            // the from and to rows.
            Assert.Contains(File.ReadAllLines(Path.Combine(m_sLocalDir, "RedundantRelationshps.txt")), s => s == "3, 1=>3");
            string[][] asPath = null;
            string sDetailAfter = null;
            m_mapAnswers[typeof(RedundantPath)] = delegate(Form form)
            {
                asPath = Rows(Get<DataGridView>(form, "dataGridView1"));
                // Deleting here removes the redundant link from the project.
                Get<Button>(form, "buttonDeleteRedundant").PerformClick();
            };
            m_mapAnswers[typeof(SITaskDetail)] = delegate(Form form)
            {
                // The task detail opens on its third tab, where the predecessor links are listed.
                Assert.Equal(2, Get<TabControl>(form, "m_tabControl").SelectedIndex);
                DataGridView preds = Get<DataGridView>(form, "m_gridPredecessors");
                // Only the link from Start is marked R.
                Assert.Equal(new[] { "R" }, preds.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[4].Value)).Where(s => s.Length > 0));
                int nRow = preds.Rows.Cast<DataGridViewRow>().First(r => r.Cells[4] is DataGridViewButtonCell).Index;
                // Clicking the R button opens RedundantPath, which is answered above, and the grid
                // then lists only Dig.
                Call(form, "m_gridPredecessors_CellContentClick", preds, new DataGridViewCellEventArgs(4, nRow));
                Assert.Equal(new[] { "2 (Dig)" }, preds.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[1].Value)));
                form.Close();
            };
            ShowDetail(T.REDUNDANT, delegate(SIDetail dlg)
            {
                DataGridView grid = Get<DataGridView>(dlg, "m_grid");
                Assert.Equal(new[] { "3", "Pour" }, Rows(grid)[0].Take(2));
                // Opens the task detail for the first row; the answers above handle it and the
                // dialog it opens.
                Call(dlg, "ShowTaskDetail", grid.Rows[0]);
                sDetailAfter = Rows(grid)[0][2];
            });
            // The path runs from Start through Dig to Pour, each step shown with its type and lag.
            Assert.Equal(new[] { "", "1 (Start)", "FS", "0 days", "=>", "2 (Dig)", "FS", "0 days", "=>", "3 (Pour)", "", "" },
                asPath.SelectMany(r => r.Take(4)));
            // After the link is deleted, Pour's detail text is empty.
            Assert.Equal(string.Empty, sDetailAfter);
            // Pour's only predecessor left is Dig.
            Assert.Equal(Row(2).UniqueID.ToString(), Row(3).UniqueIDPredecessors);
            Assert.False(CheckerTest.GetTestObject(T.REDUNDANT).GetCurrent());
            // The rerun finds no redundant link.
            Run(T.REDUNDANT);
            Assert.Empty(Flagged(m_checker, T.REDUNDANT));
        }
    }
}
