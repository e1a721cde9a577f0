using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Modeless progress window shown while the fields of a new project are searched for
    /// existing data.
    /// </summary>
    public class CollisionCheckDlg : Form
    {
        private Label labelText;
        private ProgressBar progressBar1;

        public CollisionCheckDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Names the project being checked and sets the number of progress steps.
        /// </summary>
        public void Initialize(MSP.Project p_project, int p_nSteps)
        {
            this.labelText.Text = "Checking the risk analysis result fields for existing data in " + p_project.Name + "...";
            this.progressBar1.Minimum = 0;
            this.progressBar1.Maximum = p_nSteps;
            this.progressBar1.Value = 0;
        }

        public ProgressBar GetProgressBar()
        {
            return this.progressBar1;
        }

        private void InitializeComponent()
        {
            this.labelText = new Label();
            this.progressBar1 = new ProgressBar();
            this.SuspendLayout();
            this.labelText.Location = new Point(12, 12);
            this.labelText.Size = new Size(360, 32);
            this.progressBar1.Location = new Point(12, 50);
            this.progressBar1.Size = new Size(360, 20);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new Size(384, 84);
            // Set after the size, so that the caption stays counted in it.
            this.ControlBox = false;
            this.Name = "CollisionCheckDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Collision Check";
            this.ResumeLayout(false);
        }
    }
}
