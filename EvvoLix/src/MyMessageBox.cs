/*
 * Builds a fixed dialog sized to its wrapped text, waits modally for one of three answers, and
 * returns that answer through the static Show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// A message box with Yes, No and Yes to All, for questions asked once per subproject.
    /// </summary>
    public class MyMessageBox : Form
    {
        public enum MyDialogResult
        {
            YES,
            NO,
            YES_TO_ALL,
        }

        private Label labelText;
        private Button buttonYes;
        private Button buttonNo;
        private Button buttonYesToAll;
        // Closing the box any other way counts as No.
        private MyDialogResult m_eResult = MyDialogResult.NO;

        private MyMessageBox(string p_sText, string p_sCaption)
        {
            InitializeComponent(p_sText, p_sCaption);
        }

        /// <summary>
        /// Shows the question modally and returns the button pressed.
        /// </summary>
        public static MyMessageBox.MyDialogResult Show(string p_sText, string p_sCaption)
        {
            using (MyMessageBox box = new MyMessageBox(p_sText, p_sCaption))
            {
                box.ShowDialog();
                // The answer is read inside the using block, before the box is disposed.
                return box.m_eResult;
            }
        }

        private void Answer(MyDialogResult p_eResult)
        {
            m_eResult = p_eResult;
            Close();
        }

        /// <summary>
        /// The label wraps at 396 pixels and the buttons sit 12 pixels below it, but never higher
        /// than 60. Example: text 30 pixels high ends at 46, which gives 58 and so 60. Escape
        /// presses No, which answers NO.
        /// </summary>
        private void InitializeComponent(string p_sText, string p_sCaption)
        {
            this.labelText = new Label();
            this.buttonYes = new Button();
            this.buttonNo = new Button();
            this.buttonYesToAll = new Button();
            this.SuspendLayout();

            this.labelText.Location = new Point(12, 12);
            this.labelText.Text = p_sText;
            Size size = TextRenderer.MeasureText(p_sText, this.Font, new Size(396, 0), TextFormatFlags.WordBreak);
            this.labelText.Size = new Size(396, size.Height + 4);
            int nTop = Math.Max(60, this.labelText.Bottom + 12);

            this.buttonYes.Location = new Point(171, nTop);
            this.buttonYes.Size = new Size(75, 23);
            this.buttonYes.Text = "Yes";
            this.buttonYes.Click += delegate { Answer(MyDialogResult.YES); };
            this.buttonNo.Location = new Point(252, nTop);
            this.buttonNo.Size = new Size(75, 23);
            this.buttonNo.Text = "No";
            this.buttonNo.Click += delegate { Answer(MyDialogResult.NO); };
            this.buttonYesToAll.Location = new Point(333, nTop);
            this.buttonYesToAll.Size = new Size(75, 23);
            this.buttonYesToAll.Text = "Yes to All";
            this.buttonYesToAll.Click += delegate { Answer(MyDialogResult.YES_TO_ALL); };

            this.Controls.Add(this.labelText);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.buttonNo);
            this.Controls.Add(this.buttonYesToAll);
            this.AcceptButton = this.buttonYes;
            this.CancelButton = this.buttonNo;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new Size(420, nTop + 35);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MyMessageBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = p_sCaption;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
