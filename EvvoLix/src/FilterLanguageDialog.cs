/*
 * Fills two text boxes from the public fields in OnLoad. On OK it writes their trimmed text back
 * to those fields and closes with OK. Cancel leaves the fields as they were.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Asks for the words that Project's filter test uses in the user's language for "equals" and
    /// for the flag value "Yes", after Project refused the filter built with the last words. The
    /// caller sets m_textEquals and m_textYes before ShowDialog and reads them back after OK.
    /// </summary>
    public class FilterLanguageDialog : ZenvilioForm
    {
        /// <summary>
        /// Copied into its box in OnLoad, so it must be set before the dialog is shown.
        /// </summary>
        public string m_textEquals;

        public string m_textYes;

        private Label m_labelIntro;
        private Label m_labelEquals;
        private Label m_labelYes;
        private TextBox m_textBoxEquals;
        private TextBox m_textBoxYes;
        private Button m_buttonOK;
        private Button m_buttonCancel;

        public FilterLanguageDialog()
        {
            InitializeComponent();
            InitializeZenvilioForm();
        }

        protected override void AddZenvilioControls()
        {
            AddGeneral(m_textBoxEquals, 0.0, 0.0, 1.0, 0.0);
            AddGeneral(m_textBoxYes, 0.0, 0.0, 1.0, 0.0);
            AddBottomRightButton(m_buttonOK);
            AddBottomRightButton(m_buttonCancel);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after the base load, so the caller's values appear when the dialog first opens.
            m_textBoxEquals.Text = m_textEquals;
            m_textBoxYes.Text = m_textYes;
        }

        private void m_buttonOK_Click(object sender, EventArgs e)
        {
            // Stray leading and trailing spaces are dropped, and an empty box gives an empty
            // string.
            m_textEquals = m_textBoxEquals.Text.Trim();
            m_textYes = m_textBoxYes.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            m_labelIntro = new Label();
            m_labelEquals = new Label();
            m_labelYes = new Label();
            m_textBoxEquals = new TextBox();
            m_textBoxYes = new TextBox();
            m_buttonOK = new Button();
            m_buttonCancel = new Button();
            SuspendLayout();
            m_labelIntro.Location = new Point(12, 9);
            m_labelIntro.Size = new Size(336, 44);
            m_labelIntro.Text = "Project did not accept the filter. Please enter the words that your version of Project uses in a filter test for \"equals\" and for the flag value \"Yes\".";
            m_labelEquals.Location = new Point(12, 62);
            m_labelEquals.Size = new Size(90, 20);
            m_labelEquals.Text = "Equals:";
            m_textBoxEquals.Location = new Point(108, 59);
            m_textBoxEquals.Size = new Size(240, 20);
            m_labelYes.Location = new Point(12, 90);
            m_labelYes.Size = new Size(90, 20);
            m_labelYes.Text = "Yes:";
            m_textBoxYes.Location = new Point(108, 87);
            m_textBoxYes.Size = new Size(240, 20);
            m_buttonOK.Location = new Point(192, 122);
            m_buttonOK.Size = new Size(75, 23);
            m_buttonOK.Text = "OK";
            m_buttonOK.Click += new EventHandler(m_buttonOK_Click);
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            m_buttonCancel.Location = new Point(273, 122);
            m_buttonCancel.Size = new Size(75, 23);
            m_buttonCancel.Text = "Cancel";
            AcceptButton = m_buttonOK;
            CancelButton = m_buttonCancel;
            ClientSize = new Size(360, 157);
            Controls.AddRange(new Control[] { m_labelIntro, m_labelEquals, m_textBoxEquals, m_labelYes, m_textBoxYes, m_buttonOK, m_buttonCancel });
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Filter Language";
            ResumeLayout(false);
        }
    }
}
