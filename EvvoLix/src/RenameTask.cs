/*
 * Offers each renaming method as a radio button whose Tag carries the enum value, and checks in
 * advance the defaults held in m_eMethod and m_eMethodChild. On OK the checked buttons are read
 * back into those fields. Cancel closes without touching them, so they keep their defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Asks how tasks with duplicate names are to be renamed: one method for top-level tasks and
    /// one for subtasks, since only a subtask has a parent name to prefix. The choices are read
    /// from m_eMethod and m_eMethodChild after OK.
    /// </summary>
    public class RenameTask : ZenvilioForm
    {
        public enum RenamingMethod
        {
            NONE,
            ID,
            UID,
            PARENT,
            GENERATE,
        }

        public RenameTask.RenamingMethod m_eMethod = RenamingMethod.GENERATE;

        public RenameTask.RenamingMethod m_eMethodChild = RenamingMethod.PARENT;

        private GroupBox m_groupTop;
        private GroupBox m_groupChild;
        private Label m_labelIntro;
        private Button m_buttonOK;
        private Button m_buttonCancel;

        /// <summary>
        /// Create the renaming dialog
        /// </summary>
        /// <param name="p_test">the duplicate-name test whose flagged tasks are renamed</param>
        public RenameTask(CheckerTest p_test)
        {
            InitializeComponent();
            m_labelIntro.Text = "Rename the tasks flagged by \"" + p_test.ToString() + "\". Example: task 12 (UID 40) \"Pour\" under \"Level 2\".";
            AddChoices(m_groupTop, new RenamingMethod[] { RenamingMethod.GENERATE, RenamingMethod.ID, RenamingMethod.UID, RenamingMethod.NONE }, m_eMethod);
            AddChoices(m_groupChild, new RenamingMethod[] { RenamingMethod.PARENT, RenamingMethod.GENERATE, RenamingMethod.ID, RenamingMethod.UID, RenamingMethod.NONE }, m_eMethodChild);
            InitializeZenvilioForm();
        }

        /// <summary>
        /// Only the buttons are handed to the base form's layout; the groups keep their fixed
        /// positions.
        /// </summary>
        protected override void AddZenvilioControls()
        {
            AddBottomRightButton(m_buttonOK);
            AddBottomRightButton(m_buttonCancel);
        }

        /// <summary>
        /// The text shows what each method makes of the example in the introduction.
        /// </summary>
        private static string GetMethodText(RenamingMethod p_eMethod)
        {
            switch (p_eMethod)
            {
                case RenamingMethod.ID: return "Append the ID: \"Pour (12)\"";
                case RenamingMethod.UID: return "Append the Unique ID: \"Pour (40)\"";
                case RenamingMethod.PARENT: return "Prefix the parent's name: \"Level 2:Pour\"";
                case RenamingMethod.GENERATE: return "Number the repeats: \"Pour\", \"Pour (1)\", ...";
            }
            return "Do not rename";
        }

        /// <summary>
        /// One radio button per method, top to bottom; each button's Tag holds its method.
        /// </summary>
        private void AddChoices(GroupBox p_group, RenamingMethod[] p_arrMethods, RenamingMethod p_eChecked)
        {
            // The buttons start 20 pixels down and stand 23 pixels apart; all the buttons in one
            // group box form one exclusive choice.
            for (int i = 0; i < p_arrMethods.Length; i++)
            {
                RadioButton radio = new RadioButton();
                radio.Location = new Point(10, 20 + 23 * i);
                radio.Size = new Size(p_group.Width - 20, 22);
                radio.Text = GetMethodText(p_arrMethods[i]);
                radio.Tag = p_arrMethods[i];
                radio.Checked = (p_arrMethods[i] == p_eChecked);
                p_group.Controls.Add(radio);
            }
            // The height fits the list. The top group's 4 methods give 120, so that group ends at
            // 178, before the subtask group at 188. That group's 5 methods give 143, so it ends at
            // 331, above the buttons at 345.
            p_group.Height = 28 + 23 * p_arrMethods.Length;
        }

        private static RenamingMethod GetChecked(GroupBox p_group)
        {
            foreach (Control control in p_group.Controls)
            {
                if (control is RadioButton && ((RadioButton)control).Checked)
                {
                    // The Tag is unboxed back to the enum value that AddChoices stored.
                    return (RenamingMethod)control.Tag;
                }
            }
            // When no button is checked, the result reads the same as choosing Do not rename.
            return RenamingMethod.NONE;
        }

        private void m_buttonOK_Click(object sender, EventArgs e)
        {
            m_eMethod = GetChecked(m_groupTop);
            m_eMethodChild = GetChecked(m_groupChild);
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Only the widths of the group boxes are set here; their heights come from AddChoices,
        /// which the constructor runs after this.
        /// </summary>
        private void InitializeComponent()
        {
            m_labelIntro = new Label();
            m_groupTop = new GroupBox();
            m_groupChild = new GroupBox();
            m_buttonOK = new Button();
            m_buttonCancel = new Button();
            SuspendLayout();
            m_labelIntro.Location = new Point(12, 9);
            m_labelIntro.Size = new Size(336, 44);
            m_groupTop.Location = new Point(12, 58);
            m_groupTop.Width = 336;
            m_groupTop.Text = "Top-level tasks";
            m_groupChild.Location = new Point(12, 188);
            m_groupChild.Width = 336;
            m_groupChild.Text = "Subtasks";
            m_buttonOK.Location = new Point(192, 345);
            m_buttonOK.Size = new Size(75, 23);
            m_buttonOK.Text = "OK";
            m_buttonOK.Click += new EventHandler(m_buttonOK_Click);
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            m_buttonCancel.Location = new Point(273, 345);
            m_buttonCancel.Size = new Size(75, 23);
            m_buttonCancel.Text = "Cancel";
            AcceptButton = m_buttonOK;
            CancelButton = m_buttonCancel;
            ClientSize = new Size(360, 380);
            Controls.AddRange(new Control[] { m_labelIntro, m_groupTop, m_groupChild, m_buttonOK, m_buttonCancel });
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Rename Duplicate Tasks";
            ResumeLayout(false);
        }
    }
}
