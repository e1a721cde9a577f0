/*
 * Asks for the name to save a report spec under, proposes the current report's name and lists the
 * .fmr files in the form's report spec folder for picking. OnOK trims the name and rejects it when
 * it is empty, not usable as a file name, contains a period or comma, or matches a standard
 * report's name compared in upper case. An existing file is replaced only after the user answers
 * Yes. The accepted name is left in m_sReportName for the caller to read after OK.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Asks for the name to save a report spec under, listing the saved reports. The name must be
    /// a valid file name and not a standard report's; replacing a saved report is confirmed.
    /// </summary>
    public class ReportSaveDialog : ZenvilioForm
    {
        /// <summary>
        /// Set only when OnOK accepts a name; otherwise it stays null.
        /// </summary>
        public string m_sReportName;

        private Form1 m_form;
        private TextBox m_textName;
        private ListBox m_listReports;
        private Button m_buttonOK;
        private Button m_buttonCancel;

        public ReportSaveDialog(Form1 p_form)
        {
            m_form = p_form;
            InitializeComponent();
            try
            {
                if (Directory.Exists(p_form.m_sReportSpecPath))
                {
                    // If the folder cannot be read, the error is shown and the dialog still opens
                    // with whatever was listed.
                    foreach (string sFile in Directory.GetFiles(p_form.m_sReportSpecPath, "*.fmr"))
                    {
                        // Names are listed without their extension, and the list keeps them
                        // sorted.
                        m_listReports.Items.Add(Path.GetFileNameWithoutExtension(sFile));
                    }
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Save Report");
            }
            // A standard report gets no name proposed, since it cannot be replaced.
            if (!p_form.m_mapStandardReports.ContainsKey(p_form.m_sReportName.ToUpper()))
            {
                m_textName.Text = p_form.m_sReportName;
            }
            InitializeZenvilioForm();
        }

        private void InitializeComponent()
        {
            Text = "Save Report As";
            ShowInTaskbar = false;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(330, 250);

            Label label = new Label();
            label.Text = "Report name:";
            label.SetBounds(12, 15, 80, 20);
            Controls.Add(label);
            m_textName = new TextBox();
            m_textName.SetBounds(96, 12, 222, 22);
            Controls.Add(m_textName);
            m_listReports = new ListBox();
            m_listReports.Sorted = true;
            m_listReports.SetBounds(12, 44, 306, 160);
            m_listReports.SelectedIndexChanged += delegate (object sender, EventArgs e)
            {
                if (m_listReports.SelectedItem != null)
                {
                    m_textName.Text = m_listReports.SelectedItem.ToString();
                }
            };
            Controls.Add(m_listReports);

            m_buttonOK = new Button();
            m_buttonOK.Text = "Save";
            m_buttonOK.SetBounds(152, 214, 80, 26);
            m_buttonOK.Click += new EventHandler(OnOK);
            Controls.Add(m_buttonOK);
            m_buttonCancel = new Button();
            m_buttonCancel.Text = "Cancel";
            m_buttonCancel.SetBounds(238, 214, 80, 26);
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            Controls.Add(m_buttonCancel);
            AcceptButton = m_buttonOK;
            CancelButton = m_buttonCancel;
        }

        protected override void AddZenvilioControls()
        {
            AddGeneral(m_textName, 0.0, 0.0, 1.0, 0.0);
            AddGeneral(m_listReports, 0.0, 0.0, 1.0, 1.0);
            AddBottomRightButton(m_buttonOK);
            AddBottomRightButton(m_buttonCancel);
        }

        private void OnOK(object sender, EventArgs e)
        {
            string sName = m_textName.Text.Trim();
            // E.g. "Plan.v2" or "A,B" is refused, as is a name of spaces only, which trims to
            // empty.
            if (sName == String.Empty || sName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || sName.IndexOfAny(new char[] { '.', ',' }) >= 0)
            {
                // The saved report's name is read back up to its first period, and the last-used
                // report record is split at commas.
                MessageBox.Show(this, "Enter a name that can be used as a file name, without a period or comma.", Text);
                return;
            }
            // Upper-cased as in the constructor, so "monthly" and "MONTHLY" count as the same
            // standard name.
            if (m_form.m_mapStandardReports.ContainsKey(sName.ToUpper()))
            {
                MessageBox.Show(this, "\"" + sName + "\" is a standard report. Choose another name.", Text);
                return;
            }
            // The path is built the same way as the listed files, folder plus name plus ".fmr";
            // answering No keeps the dialog open.
            if (File.Exists(m_form.m_sReportSpecPath + "\\" + sName + ".fmr")
                && MessageBox.Show(this, "Replace the saved report \"" + sName + "\"?", Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            m_sReportName = sName;
            DialogResult = DialogResult.OK;
        }
    }
}
