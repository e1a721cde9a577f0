// Stands in for Microsoft Project: its window with the task sheet, File Open and Save, and the
// add-in's ribbon. It loads the add-in as Project does and plays no other part.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.MSProject;
using ScheduleInspector;
using MSP = Microsoft.Office.Interop.MSProject;

namespace MSProjectHost
{
    /// <summary>
    /// The host window. It starts the add-in with the stand-in Application, shows one button per
    /// control of the add-in's Ribbon XML and the active project's tasks; the selected rows are
    /// the ActiveSelection and the current row the ActiveCell.
    /// </summary>
    public class HostForm : Form
    {
        const string RIBBON_ID = "Microsoft.Project.Project";

        private MSProjectApplication m_app;
        private ThisAddIn m_addIn;
        private IRibbonExtensibility m_ribbon;
        private MSP.Project m_shownProject = null;
        private bool m_bFilling = false;
        private FlowLayoutPanel m_panelRibbon;
        private DataGridView m_grid;

        /// <summary>
        /// Starts the add-in, builds its ribbon and opens the file, if one is named.
        /// </summary>
        /// <param name="p_sFileName">A Project XML file, or null.</param>
        public HostForm(string p_sFileName)
        {
            InitializeComponent();
            m_app = new MSProjectApplication();
            m_addIn = new ThisAddIn(m_app);
            m_addIn.ThisAddIn_Startup(m_addIn, EventArgs.Empty);
            m_ribbon = m_addIn.CreateRibbonExtensibilityObject();
            BuildRibbon(m_ribbon.GetCustomUI(RIBBON_ID));

            if (p_sFileName != null)
            {
                OpenFile(p_sFileName);
            }
            ShowActiveProject();
        }

        private void InitializeComponent()
        {
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem menuFile = new ToolStripMenuItem("&File");
            menuFile.DropDownItems.Add("&Open...", null, new EventHandler(menuOpen_Click));
            menuFile.DropDownItems.Add("&Save", null, new EventHandler(menuSave_Click));
            menu.Items.Add(menuFile);

            m_panelRibbon = new FlowLayoutPanel();
            m_panelRibbon.Dock = DockStyle.Top;
            m_panelRibbon.AutoSize = true;

            m_grid = new DataGridView();
            m_grid.Dock = DockStyle.Fill;
            m_grid.ReadOnly = true;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.RowHeadersVisible = false;
            m_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_grid.MultiSelect = true;
            m_grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            foreach (string sColumn in new string[] { "ID", "Task Name", "Duration", "Start", "Finish", "Predecessors", "% Complete", "Text1" })
            {
                m_grid.Columns.Add(sColumn, sColumn);
            }
            m_grid.SelectionChanged += new EventHandler(m_grid_SelectionChanged);

            Controls.Add(m_grid);
            Controls.Add(m_panelRibbon);
            Controls.Add(menu);
            MainMenuStrip = menu;
            ClientSize = new Size(1200, 650);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Project";
            Activated += new EventHandler(HostForm_Activated);
            FormClosed += new FormClosedEventHandler(HostForm_FormClosed);
        }

        /// <summary>
        /// Shows one button per button element of the Ribbon XML, grouped as the XML groups them.
        /// </summary>
        private void BuildRibbon(string p_sRibbonXml)
        {
            XDocument doc = XDocument.Parse(p_sRibbonXml);
            XNamespace ns = doc.Root.Name.Namespace;
            foreach (XElement group in doc.Descendants(ns + "group"))
            {
                GroupBox box = new GroupBox();
                box.Text = (string)group.Attribute("label");
                FlowLayoutPanel panel = new FlowLayoutPanel();
                panel.WrapContents = false;
                panel.Location = new Point(6, 18);
                foreach (XElement control in group.Descendants(ns + "button"))
                {
                    Button button = new Button();
                    button.Text = (string)control.Attribute("label");
                    button.AutoSize = true;
                    button.Tag = control;
                    button.Click += new EventHandler(ribbonButton_Click);
                    panel.Controls.Add(button);
                }
                panel.Size = panel.GetPreferredSize(Size.Empty);
                box.Size = new Size(panel.Width + 12, panel.Height + 24);
                box.Controls.Add(panel);
                m_panelRibbon.Controls.Add(box);
            }
        }

        /// <summary>
        /// Calls the button's onAction method on the ribbon object, as Office does, by name.
        /// </summary>
        private void ribbonButton_Click(object sender, EventArgs e)
        {
            XElement control = (XElement)((Button)sender).Tag;
            string sOnAction = (string)control.Attribute("onAction");
            MethodInfo method = m_ribbon.GetType().GetMethod(sOnAction, new Type[] { typeof(IRibbonControl) });
            if (method == null)
            {
                MessageBox.Show("The add-in has no callback " + sOnAction + ".", "Add-in Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                method.Invoke(m_ribbon, new object[] { new RibbonControl((string)control.Attribute("id"), (string)control.Attribute("tag")) });
            }
            catch (TargetInvocationException ex)
            {
                MessageBox.Show(ex.InnerException.Message, "Add-in Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            ShowActiveProject();
        }

        private void OpenFile(string p_sFileName)
        {
            try
            {
                m_app.Open(Path.GetFullPath(p_sFileName));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Open", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "Project XML (*.xml)|*.xml|All files (*.*)|*.*";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    OpenFile(dlg.FileName);
                    ShowActiveProject();
                }
            }
        }

        /// <summary>
        /// Saves the active project to the file it came from, or asks for a file name.
        /// </summary>
        private void menuSave_Click(object sender, EventArgs e)
        {
            MSP.Project project = m_app.ActiveProject;
            if (project == null)
                return;

            string sFileName = project.FullName;
            if (!File.Exists(sFileName))
            {
                using (SaveFileDialog dlg = new SaveFileDialog())
                {
                    dlg.Filter = "Project XML (*.xml)|*.xml";
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                        return;

                    sFileName = dlg.FileName;
                }
            }

            try
            {
                m_app.Save(project, sFileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Save", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            ShowActiveProject();
        }

        /// <summary>
        /// Fills the grid from the active project. When it is the project already shown, the
        /// selected rows and the current row are kept.
        /// </summary>
        private void ShowActiveProject()
        {
            MSP.Project project = m_app.ActiveProject;
            bool bSameProject = project != null && project == m_shownProject;
            List<int> lSelectedRows = bSameProject ? m_grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).ToList() : new List<int>();
            int nCurrentRow = bSameProject && m_grid.CurrentRow != null ? m_grid.CurrentRow.Index : -1;

            m_bFilling = true;
            m_grid.Rows.Clear();
            m_shownProject = project;
            Text = project == null ? "Project" : project.Name + " - Project";
            // Project names the applied filter in its ribbon; the host names it in the title.
            if (m_app.AppliedFilter != null)
            {
                Text += " - " + (m_app.AppliedFilterHighlights ? "Highlight: " : "Filter: ") + m_app.AppliedFilter.Name + " ("
                    + string.Join(" ", m_app.AppliedFilter.Criteria.Select(c => c.Field.Name + " " + c.Test + " " + c.Value)) + ")";
            }
            if (project != null)
            {
                foreach (MSP.Task task in project.Tasks)
                {
                    if (task == null)
                        continue;

                    int nRow = m_grid.Rows.Add(task.ID, new string(' ', 4 * Math.Max(0, task.OutlineLevel - 1)) + task.Name,
                        (string)m_app.DurationFormat(task.Duration), DateText(task.Start), DateText(task.Finish),
                        task.Predecessors, Convert.ToString(task.PercentComplete) + "%", task.Text1);
                    m_grid.Rows[nRow].Tag = task;
                }
            }

            if (nCurrentRow >= 0 && nCurrentRow < m_grid.Rows.Count)
            {
                m_grid.CurrentCell = m_grid.Rows[nCurrentRow].Cells[0];
            }
            m_grid.ClearSelection();
            foreach (int nRow in lSelectedRows.Where(n => n < m_grid.Rows.Count))
            {
                m_grid.Rows[nRow].Selected = true;
            }
            m_bFilling = false;
            SelectTasks();
        }

        private static string DateText(object p_oDate)
        {
            if (p_oDate is DateTime)
                return ((DateTime)p_oDate).ToString("g");

            return Convert.ToString(p_oDate);
        }

        private void m_grid_SelectionChanged(object sender, EventArgs e)
        {
            if (!m_bFilling)
            {
                SelectTasks();
            }
        }

        /// <summary>
        /// Makes the selected rows the ActiveSelection and the current row the ActiveCell.
        /// </summary>
        private void SelectTasks()
        {
            List<MSP.Task> lTasks = m_grid.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).Select(r => (MSP.Task)r.Tag).ToList();
            MSP.Task activeTask = m_grid.CurrentRow == null ? null : (MSP.Task)m_grid.CurrentRow.Tag;
            m_app.Select(lTasks, activeTask);
        }

        private void HostForm_Activated(object sender, EventArgs e)
        {
            // The add-in's own windows may have changed the project or opened another one.
            ShowActiveProject();
        }

        private void HostForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_addIn.ThisAddIn_Shutdown(m_addIn, EventArgs.Empty);
        }
    }
}
