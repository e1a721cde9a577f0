/*
 * Shows one Project task's fields on four tabs; the constructor fills every tab once from the
 * MSP.Task and from the flags the Checker recorded for it. The predecessor tab matches each entry
 * of the task's UniqueIDPredecessors text against the shared list of redundant relationships. A
 * matching row gets an "R" button that opens RedundantPath with a breadth-first chain of links.
 * RemoveRelationship rewrites the task's predecessor text, drops the link from the shared list,
 * adds to the retest mask and refills the predecessor grid. After the form closes, the caller
 * reads GetRetestMask.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// One task's detail, opened from a check's task list on the tab the check names. The
    /// predecessor tab marks each redundant link with an "R" button; the button shows the path
    /// that makes the link redundant and lets the user delete the link.
    /// </summary>
    public class SITaskDetail : ZenvilioForm
    {
        /// <summary>
        /// The constructor casts a value straight to a tab index, so the order must match the order
        /// in which InitializeComponent adds the pages: General, Dates, Predecessors, Resources.
        /// </summary>
        public enum Tabs
        {
            NONE,
            DATES,
            PREDECESSORS,
            RESOURCES,
        }

        private Checker m_inspector;
        private MSP.Task m_task;
        /// <summary>
        /// This is the caller's own list instance, so a removal in RemoveRelationship is also seen
        /// by whoever passed it in.
        /// </summary>
        private List<Relationship> m_listRedundant;
        /// <summary>
        /// The OR of the flag masks of both ends of every deleted link, so deleting several links
        /// adds up their masks.
        /// </summary>
        private uint m_uRetestMask;

        private Label m_labelTask;
        private TabControl m_tabControl;
        private DataGridView m_gridGeneral;
        private DataGridView m_gridDates;
        private DataGridView m_gridPredecessors;
        private DataGridView m_gridResources;
        private DataGridViewTextBoxColumn m_columnPredID;
        private DataGridViewTextBoxColumn m_columnPredTask;
        private DataGridViewTextBoxColumn m_columnPredType;
        private DataGridViewTextBoxColumn m_columnPredLag;
        private RedundantButtonColumn m_columnRedundant;
        private Button m_buttonClose;

        /// <summary>
        /// Create the task detail
        /// </summary>
        /// <param name="p_inspector">the checker whose results are shown</param>
        /// <param name="p_task">the task</param>
        /// <param name="p_eTab">the tab shown first</param>
        /// <param name="p_listRedundant">redundant links found by the last run</param>
        public SITaskDetail(Checker p_inspector, MSP.Task p_task, Tabs p_eTab, List<Relationship> p_listRedundant)
        {
            m_inspector = p_inspector;
            m_task = p_task;
            m_listRedundant = p_listRedundant;
            // Must run before the Fill calls, because the grids they write to are created here.
            InitializeComponent();
            m_labelTask.Text = GetUniqueString(p_task);
            FillGeneral();
            FillDates();
            FillPredecessors();
            FillResources();
            // NONE shows the general tab, the first one.
            m_tabControl.SelectedIndex = (int)p_eTab;
            InitializeZenvilioForm();
        }

        protected override void AddZenvilioControls()
        {
            AddGeneral(m_tabControl, 0.0, 0.0, 1.0, 1.0);
            AddBottomRightButton(m_buttonClose);
        }

        /// <summary>
        /// Masks of the tests to run again because a link was deleted here; 0 when nothing
        /// changed.
        /// </summary>
        public uint GetRetestMask()
        {
            return m_uRetestMask;
        }

        /// <summary>
        /// "ID (Name)", with the subproject's name in front of the name for a task of an inserted
        /// project.
        /// </summary>
        public string GetUniqueString(MSP.Task p_task)
        {
            return new ListBoxTask(p_task).ToString();
        }

        /// <summary>
        /// Deletes this task's link from the predecessor whose UID is the absolute value of
        /// p_nSignedUID; the sign only says which end of the predecessor the link leaves. The link
        /// also leaves the list of redundant links, and the tests that flagged either task are
        /// run again.
        /// </summary>
        public void RemoveRelationship(int p_nSignedUID)
        {
            // Only the magnitude identifies the predecessor, so a link is found the same way
            // whichever sign is passed.
            int nUID = Math.Abs(p_nSignedUID);
            List<string> listKept = new List<string>();
            // Keeps every entry whose UID differs, so duplicate entries for the same predecessor
            // all go in one call.
            foreach (string sEntry in Relationship.Split(m_task.UniqueIDPredecessors))
            {
                if (GetEntryUID(sEntry) != nUID)
                {
                    listKept.Add(sEntry);
                }
            }
            m_task.UniqueIDPredecessors = Relationship.Combine(listKept.ToArray());
            // Uses the same predecessor and successor UID test as the Find in FillPredecessors, so
            // the row loses its button after the refill.
            m_listRedundant.RemoveAll(delegate(Relationship rel)
            {
                return rel.GetPredecessor().GetUniqueId() == nUID && rel.GetSuccessor().GetUniqueId() == m_task.UniqueID;
            });
            // For example, flags 0x4 on this task and 0x10 on the predecessor add 0x14 to the
            // mask.
            m_uRetestMask |= m_inspector.GetFlags(m_task.UniqueID) | m_inspector.GetFlags(nUID);
            // The grid rows still show the deleted link until they are rebuilt from the new text.
            FillPredecessors();
        }

        /// <summary>
        /// The UID at the start of a link entry such as "12FS+2 days", after any "project\"
        /// prefix; 0 when there is none.
        /// </summary>
        private static int GetEntryUID(string p_sEntry)
        {
            // Any negative result is clamped to 0, so callers never see a negative UID.
            return Math.Max(0, new CheckerRelationship(p_sEntry).GetUniqueID());
        }

        private static string FormatDate(object p_oDate)
        {
            // "g" gives the current culture's short date and short time; a value that is not a
            // DateTime is shown as its plain string.
            return p_oDate is DateTime ? ((DateTime)p_oDate).ToString("g") : Convert.ToString(p_oDate);
        }

        private static string FormatDuration(object p_oMinutes)
        {
            // Project's duration fields are taken as whole minutes before formatting.
            return Duration.DurationToString(Convert.ToInt32(p_oMinutes));
        }

        private static void AddRow(DataGridView p_grid, string p_sField, object p_oValue)
        {
            p_grid.Rows.Add(p_sField, Convert.ToString(p_oValue));
        }

        private void FillGeneral()
        {
            AddRow(m_gridGeneral, "ID", m_task.ID);
            AddRow(m_gridGeneral, "Unique ID", m_task.UniqueID);
            AddRow(m_gridGeneral, "Name", m_task.Name);
            AddRow(m_gridGeneral, "Outline Level", m_task.OutlineLevel);
            AddRow(m_gridGeneral, "Duration", FormatDuration(m_task.Duration));
            AddRow(m_gridGeneral, "Total Slack", FormatDuration(m_task.TotalSlack));
            AddRow(m_gridGeneral, "Free Slack", FormatDuration(m_task.FreeSlack));
            AddRow(m_gridGeneral, "Critical", m_task.Critical);
            AddRow(m_gridGeneral, "Summary", m_task.Summary);
            AddRow(m_gridGeneral, "Milestone", m_task.Milestone);
            AddRow(m_gridGeneral, "Calendar", m_task.Calendar);
            // Every check that flagged the task in the last run.
            uint uFlags = m_inspector.GetFlags(m_task.UniqueID);
            // Walks every test value from SUMMARY_RELS up to 30, so a task flagged by three tests
            // gets three "Flagged by" rows.
            for (CheckerTest.Tests testEnum = CheckerTest.Tests.SUMMARY_RELS; (int)testEnum < 31; testEnum++)
            {
                if (CheckerTest.CheckTest(uFlags, testEnum))
                {
                    AddRow(m_gridGeneral, "Flagged by", CheckerTest.GetTestObject(testEnum).GetTestText(false, false, m_inspector));
                }
            }
        }

        private void FillDates()
        {
            AddRow(m_gridDates, "Start", FormatDate(m_task.Start));
            AddRow(m_gridDates, "Finish", FormatDate(m_task.Finish));
            AddRow(m_gridDates, "Early Start", FormatDate(m_task.EarlyStart));
            AddRow(m_gridDates, "Early Finish", FormatDate(m_task.EarlyFinish));
            AddRow(m_gridDates, "Late Start", FormatDate(m_task.LateStart));
            AddRow(m_gridDates, "Late Finish", FormatDate(m_task.LateFinish));
            AddRow(m_gridDates, "Actual Start", FormatDate(m_task.ActualStart));
            AddRow(m_gridDates, "Actual Finish", FormatDate(m_task.ActualFinish));
            AddRow(m_gridDates, "Baseline Start", FormatDate(m_task.BaselineStart));
            AddRow(m_gridDates, "Baseline Finish", FormatDate(m_task.BaselineFinish));
            // "pjMSO" is shown as "MSO".
            AddRow(m_gridDates, "Constraint", ((MSP.PjConstraint)(int)m_task.ConstraintType).ToString().Substring(2) + " " + FormatDate(m_task.ConstraintDate));
            AddRow(m_gridDates, "Deadline", FormatDate(m_task.Deadline));
        }

        private void FillResources()
        {
            AddRow(m_gridResources, "Assignments", m_task.Assignments.Count);
            // Work is held in minutes.
            AddRow(m_gridResources, "Work", (Convert.ToDouble(m_task.Work) / 60.0).ToString("0.##") + " h");
            AddRow(m_gridResources, "Fixed Cost", m_task.FixedCost);
            AddRow(m_gridResources, "Cost", m_task.Cost);
        }

        /// <summary>
        /// One row per link in Project's own text, e.g. "12FS+2 days" gives UID 12, type FS and
        /// lag "+2 days"; an entry without a type is FS.
        /// </summary>
        private void FillPredecessors()
        {
            // Clearing first matters because RemoveRelationship calls this again on a filled grid.
            m_gridPredecessors.Rows.Clear();
            foreach (string sEntry in Relationship.Split(m_task.UniqueIDPredecessors))
            {
                int nUID = GetEntryUID(sEntry);
                // Skips the text up to the last backslash, or from index 0 when there is none,
                // plus the UID's digits: "Sub\12FS+2 days" gives 4 + 2 = 6 and leaves "FS+2 days".
                string sRest = sEntry.Substring(sEntry.LastIndexOf('\\') + 1 + nUID.ToString().Length);
                // When no task has this UID, the row falls back to the raw UID and the whole entry
                // text.
                MSP.Task taskPred = m_inspector.GetTaskFromUID(nUID);
                Relationship relRedundant = m_listRedundant.Find(delegate(Relationship rel)
                {
                    return rel.GetPredecessor().GetUniqueId() == nUID && rel.GetSuccessor().GetUniqueId() == m_task.UniqueID;
                });
                int nRow = m_gridPredecessors.Rows.Add();
                DataGridViewRow row = m_gridPredecessors.Rows[nRow];
                row.Cells[m_columnPredID.Index].Value = taskPred == null ? nUID.ToString() : taskPred.ID.ToString();
                row.Cells[m_columnPredTask.Index].Value = taskPred == null ? sEntry : GetUniqueString(taskPred);
                // For "12" the rest is empty, so the type is FS and the lag empty; "12SS" gives SS
                // with no lag.
                row.Cells[m_columnPredType.Index].Value = sRest.Length >= 2 ? sRest.Substring(0, 2) : "FS";
                row.Cells[m_columnPredLag.Index].Value = sRest.Length > 2 ? sRest.Substring(2) : string.Empty;
                row.Cells[m_columnRedundant.Index] = m_columnRedundant.GetCell(relRedundant != null);
                // The Tag holds the matching relationship or null, and the click handler opens the
                // dialog only for a Relationship.
                row.Tag = relRedundant;
            }
        }

        private void m_gridPredecessors_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header clicks (row index -1), clicks in other columns, and rows without a
            // redundant link.
            if (e.RowIndex < 0 || e.ColumnIndex != m_columnRedundant.Index || !(m_gridPredecessors.Rows[e.RowIndex].Tag is Relationship))
            {
                return;
            }
            Relationship rel = (Relationship)m_gridPredecessors.Rows[e.RowIndex].Tag;
            // The dialog receives this form and the link's signed predecessor UID.
            RedundantPath dlg = new RedundantPath(this, rel.GetPredecessorSignedUID());
            dlg.Initialize("The link from " + GetUniqueString(rel.GetPredecessor().GetTask()) + " is redundant: this path already leads from it to "
                + GetUniqueString(m_task) + ".", GetRedundantPath(rel), this);
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// The shortest chain of other links from the redundant link's predecessor to its
        /// successor, found breadth first over the links of the run that found it.
        /// </summary>
        private static List<Relationship> GetRedundantPath(Relationship p_rel)
        {
            // Maps each reached activity to the link it was first reached by; the start maps to
            // null, which ends the walk back.
            Dictionary<Activity, Relationship> mapCameBy = new Dictionary<Activity, Relationship>();
            Queue<Activity> queue = new Queue<Activity>();
            queue.Enqueue(p_rel.GetPredecessor());
            mapCameBy.Add(p_rel.GetPredecessor(), null);
            // The search stops as soon as the successor is reached, so the first arrival uses the
            // fewest links.
            while (queue.Count > 0 && !mapCameBy.ContainsKey(p_rel.GetSuccessor()))
            {
                foreach (Relationship rel in queue.Dequeue().GetSuccessors())
                {
                    // Skipping the redundant link itself matters; without this the path would be
                    // just that one link.
                    if (rel != p_rel && !mapCameBy.ContainsKey(rel.GetSuccessor()))
                    {
                        mapCameBy.Add(rel.GetSuccessor(), rel);
                        queue.Enqueue(rel.GetSuccessor());
                    }
                }
            }
            List<Relationship> listPath = new List<Relationship>();
            Relationship relCameBy;
            Activity act = p_rel.GetSuccessor();
            // Walks back from the successor and inserts at the front. With links A→B, B→C and
            // redundant A→C, it yields [A→B, B→C]. If the successor was never reached, the list is
            // empty.
            while (mapCameBy.TryGetValue(act, out relCameBy) && relCameBy != null)
            {
                listPath.Insert(0, relCameBy);
                act = relCameBy.GetPredecessor();
            }
            return listPath;
        }

        /// <summary>
        /// Adds its page at once, so the order of calls fixes the tab order.
        /// </summary>
        private DataGridView CreateFieldGrid(string p_sTab)
        {
            DataGridView grid = new DataGridView();
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
            grid.Dock = DockStyle.Fill;
            grid.Columns.Add("Field", "Field");
            grid.Columns.Add("Value", "Value");
            grid.Columns[0].Width = 130;
            grid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            TabPage page = new TabPage(p_sTab);
            page.Controls.Add(grid);
            m_tabControl.TabPages.Add(page);
            return grid;
        }

        /// <summary>
        /// The predecessor grid is built here with its five columns and click handler, between the
        /// Dates and Resources pages. Close is the CancelButton, so Escape closes the form with
        /// DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            m_labelTask = new Label();
            m_tabControl = new TabControl();
            m_buttonClose = new Button();
            SuspendLayout();
            m_labelTask.Location = new Point(12, 9);
            m_labelTask.Size = new Size(496, 20);
            m_tabControl.Location = new Point(12, 32);
            m_tabControl.Size = new Size(496, 320);
            // The tab pages follow the order of Tabs.
            m_gridGeneral = CreateFieldGrid("General");
            m_gridDates = CreateFieldGrid("Dates");
            m_gridPredecessors = new DataGridView();
            m_columnPredID = new DataGridViewTextBoxColumn();
            m_columnPredTask = new DataGridViewTextBoxColumn();
            m_columnPredType = new DataGridViewTextBoxColumn();
            m_columnPredLag = new DataGridViewTextBoxColumn();
            m_columnRedundant = new RedundantButtonColumn();
            m_columnPredID.HeaderText = "ID";
            m_columnPredID.Width = 50;
            m_columnPredTask.HeaderText = "Predecessor";
            m_columnPredTask.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            m_columnPredType.HeaderText = "Type";
            m_columnPredType.Width = 45;
            m_columnPredLag.HeaderText = "Lag";
            m_columnPredLag.Width = 80;
            m_columnRedundant.HeaderText = "R";
            m_columnRedundant.Width = 30;
            m_gridPredecessors.Columns.AddRange(new DataGridViewColumn[] { m_columnPredID, m_columnPredTask, m_columnPredType, m_columnPredLag, m_columnRedundant });
            m_gridPredecessors.AllowUserToAddRows = false;
            m_gridPredecessors.AllowUserToDeleteRows = false;
            m_gridPredecessors.ReadOnly = true;
            m_gridPredecessors.RowHeadersVisible = false;
            m_gridPredecessors.Dock = DockStyle.Fill;
            m_gridPredecessors.CellContentClick += new DataGridViewCellEventHandler(m_gridPredecessors_CellContentClick);
            TabPage pagePredecessors = new TabPage("Predecessors");
            pagePredecessors.Controls.Add(m_gridPredecessors);
            m_tabControl.TabPages.Add(pagePredecessors);
            m_gridResources = CreateFieldGrid("Resources");
            m_buttonClose.DialogResult = DialogResult.Cancel;
            m_buttonClose.Location = new Point(433, 360);
            m_buttonClose.Size = new Size(75, 23);
            m_buttonClose.Text = "Close";
            CancelButton = m_buttonClose;
            ClientSize = new Size(520, 395);
            Controls.AddRange(new Control[] { m_labelTask, m_tabControl, m_buttonClose });
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Task Detail";
            ResumeLayout(false);
        }
    }
}
