/*
 * Shows a small modal prompt filled with the previous search text and returns the entered text
 * through textToFind. The Find button goes through OnOK, which closes the dialog with OK only when
 * the box is not empty. Cancel and Escape close it with Cancel and leave textToFind at the value
 * passed in.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Asks for the text to find in a report column; textToFind holds it after OK.
    /// </summary>
    public class FormFind : ZenvilioForm
    {
        public string textToFind;

        private TextBox m_textBox;
        private Button m_buttonOK;
        private Button m_buttonCancel;

        public FormFind(string p_sText)
        {
            textToFind = p_sText;
            Text = "Find in Column";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(330, 84);

            Label label = new Label();
            label.Text = "Find:";
            label.SetBounds(12, 15, 40, 20);
            Controls.Add(label);
            m_textBox = new TextBox();
            m_textBox.Text = p_sText;
            m_textBox.SetBounds(56, 12, 262, 22);
            Controls.Add(m_textBox);

            m_buttonOK = new Button();
            m_buttonOK.Text = "Find";
            m_buttonOK.SetBounds(152, 48, 80, 26);
            m_buttonOK.Click += new EventHandler(OnOK);
            Controls.Add(m_buttonOK);
            m_buttonCancel = new Button();
            m_buttonCancel.Text = "Cancel";
            m_buttonCancel.SetBounds(238, 48, 80, 26);
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            Controls.Add(m_buttonCancel);
            // Enter presses the Find button, so it passes through the same empty-text check as a
            // click.
            AcceptButton = m_buttonOK;
            CancelButton = m_buttonCancel;
            InitializeZenvilioForm();
        }

        protected override void AddZenvilioControls()
        {
            AddGeneral(m_textBox, 0.0, 0.0, 1.0, 0.0);
            AddBottomRightButton(m_buttonOK);
            AddBottomRightButton(m_buttonCancel);
        }

        private void OnOK(object sender, EventArgs e)
        {
            // An empty box leaves DialogResult unset, so the dialog stays open; text of only
            // spaces is accepted as typed.
            if (m_textBox.Text == String.Empty)
            {
                return;
            }
            textToFind = m_textBox.Text;
            DialogResult = DialogResult.OK;
        }
    }
}
