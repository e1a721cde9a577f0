/*
 * Lets the user pick a duration distribution type and enter optimistic, most likely, pessimistic
 * and confidence values as percentages, previews the resulting curve, and writes one encoded
 * distribution string into the DURN_DIST text field of the selected tasks or of every task in the
 * project. The constructor loads the last used values from Options. The combo and text handlers
 * keep the most likely box in step through SetMostLikely and repaint the picture box, whose Paint
 * handler rebuilds a preview string with GetDistributionString and draws it through a Sampler.
 * OnGlobalEditOK validates the inputs, builds the stored string, saves the values back to Options
 * and then, between StartBulkUpdate and FinishBulkUpdate, passes each eligible task to GlobalEdit.
 * m_nUpdateCount and m_bSuccessfulUpdate carry the outcome of those writes to the count message
 * and to the result set on Close.
 */
namespace EvvoLix
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Microsoft.Office.Interop.MSProject;

    /// <summary>
    /// Dialog that writes one duration distribution string into the DURN_DIST text field of many
    /// tasks at once, with a live preview of the curve. Values are entered as percentages of the
    /// deterministic remaining duration.
    /// </summary>
    public class GlobalEditDialog2 : ZenvilioForm
    {
        /// <summary>
        /// Builds only the controls and the help wiring. No project, data access or Options values
        /// are loaded, and the distribution combo is left without items.
        /// </summary>
        public GlobalEditDialog2()
        {
            this.InitializeComponent();
            FakeHelp.LoadHelpProvider(this, this.helpProvider1);
            FakeHelp.WriteHelpStuff(this);
        }

        /// <summary>
        /// Passing true for p_bFromNoData unchecks and disables both filter checkboxes (see
        /// EnableEditControls). The update then reaches every non-summary, non-foreign task in the
        /// project, whatever its field already holds.
        /// </summary>
        public GlobalEditDialog2(Microsoft.Office.Interop.MSProject.Project p_project, MSPDataAccess p_dataAccess, bool p_bFromNoData)
        {
            // These fields are set before the combo index is assigned below, because that
            // assignment raises SelectedIndexChanged, and EnableEditControls reads m_bFromNoData.
            this.m_project = p_project;
            this.m_dataAccess = p_dataAccess;
            this.m_bSuccessfulUpdate = false;
            this.m_bFromNoData = p_bFromNoData;
            this.InitializeComponent();
            // The combo lists Sampler.arrDistributionTypeStrings in array order. The first
            // character of each entry later serves as the distribution code in
            // GetDistributionString and OnGlobalEditOK.
            for (int i = 0; i < Sampler.arrDistributionTypeStrings.Count<string>(); i++)
            {
                this.m_comboboxGlobalSelectDistributionType.Items.Add(Sampler.arrDistributionTypeStrings[i]);
            }
            // The cast assumes the combo items were added in the same order as
            // Sampler.DistributionTypeIndices.
            this.m_comboboxGlobalSelectDistributionType.SelectedIndex = (int) Options.s_eDistType;
            this.m_textboxGlobalOptimisticDuration.Text = EditDialog.PercentToDisplayString(Options.s_dOptimistic);
            this.m_textboxGlobalPessimisticDuration.Text = EditDialog.PercentToDisplayString(Options.s_dPessimistic);
            this.m_dMostLikely = Options.s_dMostLikely;
            // Setting the texts above already raised TextChanged, which called SetMostLikely
            // before m_dMostLikely was loaded. This call repeats it with the stored value.
            this.SetMostLikely();
            this.EnableEditControls();
            this.InitializeZenvilioForm();
            this.pictureBox1.Invalidate();
            FakeHelp.LoadHelpProvider(this, this.helpProvider1);
            this.CenterToParent();
        }

        /// <summary>
        /// Hands the three buttons and the preview picture box to the base class helpers. Update is
        /// added before Close, so the two bottom-right buttons are passed in that order.
        /// </summary>
        protected override void AddZenvilioControls()
        {
            double pictureLeft = 0.6;
            // The preview plot takes the right 40% of the client width at full height.
            double pictureWidth = 1.0 - pictureLeft;
            base.AddBottomLeftButton(this.m_buttonHelp);
            base.AddBottomRightButton(this.m_buttonOK);
            base.AddBottomRightButton(this.m_buttonCancel);
            base.AddGeneral(this.pictureBox1, pictureLeft, 0.0, pictureWidth, 1.0);
        }

        /// <summary>
        /// Lets only digits and backspace through when typing. Text set in code can still contain
        /// '%' or decimals, so the parsers must handle them.
        /// </summary>
        private void CheckNumeric(object sender, KeyPressEventArgs e)
        {
            // A minus sign and a decimal point are blocked along with other non-digits, so a typed
            // value can't be negative or fractional.
            if ((e.KeyChar < '0') || (e.KeyChar > '9'))
            {
                if (e.KeyChar != '\b')
                {
                    e.Handled = true;
                }
            }
        }

        private void DrawRotatedText(string text, int angle, float dX, float dY, Brush b, System.Drawing.Graphics g)
        {
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            // A new matrix starts as the identity, so assigning it replaces any rotation left by
            // an earlier call instead of adding to it. Repeated calls therefore don't accumulate
            // turns.
            matrix.Rotate(angle, System.Drawing.Drawing2D.MatrixOrder.Append);
            g.Transform = matrix;
            matrix.Dispose();
            // After a 90 degree rotation, a point (u, v) lands on screen at (-v, u). Drawing at
            // (y, -x) therefore puts the text at screen (x, y). The transform stays on the
            // Graphics, so anything drawn afterwards is rotated too.
            dX = -dX;
            // The picture box's Location.Y within its parent is added to dY, which moves the text
            // that many pixels further down than the y passed in.
            dY += this.pictureBox1.Location.Y;
            g.DrawString(text, SystemFonts.DefaultFont, b, dY, dX);
        }

        /// <summary>
        /// Beta and triangular leave all three value boxes editable. Lognormal, normal and uniform
        /// lock the most likely box, which SetMostLikely fills with a derived value. Constant locks
        /// all three boxes and the confidence box.
        /// </summary>
        private void EnableEditControls()
        {
            bool enableOptimistic = true;
            bool enableMostLikely = true;
            bool enablePessimistic = true;
            bool isConstant = false;
            switch (((Sampler.DistributionTypeIndices) this.m_comboboxGlobalSelectDistributionType.SelectedIndex))
            {
                case Sampler.DistributionTypeIndices.DIST_BETA:
                case Sampler.DistributionTypeIndices.DIST_TRIANGULAR:
                    break;

                case Sampler.DistributionTypeIndices.DIST_LOGNORMAL:
                case Sampler.DistributionTypeIndices.DIST_NORMAL:
                case Sampler.DistributionTypeIndices.DIST_UNIFORM:
                    enableMostLikely = false;
                    break;

                // The default arm also takes an index outside the enum, such as -1 when nothing is
                // selected, so that state locks every box just as constant does.
                case Sampler.DistributionTypeIndices.DIST_CONSTANT:
                default:
                    isConstant = true;
                    enableOptimistic = false;
                    enableMostLikely = false;
                    enablePessimistic = false;
                    break;
            }
            this.m_textboxGlobalOptimisticDuration.Enabled = enableOptimistic;
            this.m_textboxGlobalMostLikelyDuration.Enabled = enableMostLikely;
            this.m_textboxGlobalPessimisticDuration.Enabled = enablePessimistic;
            this.textBoxConfidence.Enabled = !isConstant;
            // These checkboxes are reset on every distribution type change, not just when the
            // dialog opens.
            this.m_checkboxSelectedOnly.Checked = !this.m_bFromNoData;
            // Selected-only can be chosen only when at least one task is selected.
            this.m_checkboxSelectedOnly.Enabled = !this.m_bFromNoData && (RiskAnalysis.GetFirstSelectedTaskUniqueID(true, true, true) >= 0);
            this.m_checkboxNoRiskDataOnly.Checked = !this.m_bFromNoData;
            this.m_checkboxNoRiskDataOnly.Enabled = !this.m_bFromNoData;
            this.pictureBox1.Visible = true;
            this.pictureBox1.Invalidate();
        }

        /// <summary>
        /// Builds the preview string read by the Paint handler and shows message boxes only when
        /// bMessages is true. On a false return s holds just the one-character type code. The
        /// values are parsed as integers by GetPercentFromString, so a box holding a decimal makes
        /// this return false, and no curve is drawn.
        /// </summary>
        private bool GetDistributionString(bool bMessages, out string s)
        {
            // The first character of the type name is the distribution code. "(" stands for
            // constant, which has no curve, so no preview string is built.
            s = Sampler.arrDistributionTypeStrings[this.m_comboboxGlobalSelectDistributionType.SelectedIndex].Substring(0, 1);
            if (s == "(")
            {
                s = "C";
            }
            if ((s == "C") || (s == "c"))
            {
                return false;
            }
            bool invalid = false;
            int optimistic;
            invalid |= !this.GetPercentFromString(this.m_textboxGlobalOptimisticDuration.Text, out optimistic);
            string sOptimistic = optimistic.ToString();
            int mostLikely;
            string sMostLikely;
            // Types without a most likely value use optimistic in its place so the ordering check
            // below passes. Their middle field is left empty, e.g. "N50,,150,10000".
            if ((s == "n") || (s == "N") || (s == "l") || (s == "L") || (s == "u") || (s == "U"))
            {
                mostLikely = optimistic;
                sMostLikely = string.Empty;
            }
            else
            {
                invalid |= !this.GetPercentFromString(this.m_textboxGlobalMostLikelyDuration.Text, out mostLikely);
                sMostLikely = mostLikely.ToString();
            }
            int pessimistic;
            invalid |= !this.GetPercentFromString(this.m_textboxGlobalPessimisticDuration.Text, out pessimistic);
            string sPessimistic = pessimistic.ToString();
            if (invalid)
            {
                if (bMessages)
                {
                    string units = string.Join(",", Duration.sDurationUnits);
                    MessageBox.Show("Durations should comprise a number followed by an optional unit. Valid units are: " + units, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                return false;
            }
            // The rule is optimistic ≤ most likely ≤ pessimistic, with optimistic ≠ pessimistic so
            // the range has width.
            if (((optimistic > mostLikely) || (mostLikely > pessimistic)) || (optimistic == pessimistic))
            {
                if (bMessages)
                {
                    MessageBox.Show("The optimistic duration must not exceed the most likely value, the pessimistic must be at least equal to the most likely value, and they cannot be the same.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                return false;
            }
            // Matches the lognormal check in OnGlobalEditOK. SetMostLikely's lognormal formula
            // also takes Math.Log of the optimistic value, which needs it to be positive.
            if (((s == "L") || (s == "l")) && (optimistic <= 0))
            {
                if (bMessages)
                {
                    MessageBox.Show("The optimistic duration for Lognormal distribution must be greater than zero.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                return false;
            }
            try
            {
                // Unlike the value boxes, the confidence text gets no '%' stripping, so "90%"
                // fails int.Parse exactly as an empty box does.
                this.m_nConfidence = int.Parse(this.textBoxConfidence.Text);
                if ((this.m_nConfidence < 1) || (this.m_nConfidence > 100))
                {
                    if (bMessages)
                    {
                        MessageBox.Show("Confidence interval must be between 1 and 100%.");
                    }
                    return false;
                }
            }
            catch (Exception)
            {
                if (bMessages)
                {
                    MessageBox.Show("Confidence interval must be between 1 and 100%.");
                }
                return false;
            }
            // For example, lognormal with optimistic 50, pessimistic 200 and confidence 90 yields
            // "L50,,200,10000,90", with the letter taking the case of the type entry's first
            // character.
            s = s + sOptimistic;
            s = s + ",";
            s = s + sMostLikely;
            s = s + ",";
            s = s + sPessimistic;
            s = s + ",";
            // This preview string carries 10000 in this field, while the string written to tasks
            // carries 1. The two strings are not interchangeable.
            s = s + "10000";
            // A confidence of 100 is omitted from the string, while 90 appends ",90".
            if (this.m_nConfidence != 100)
            {
                s = s + ",";
                s = s + this.m_nConfidence.ToString();
            }
            return true;
        }

        /// <summary>
        /// Parses an optional trailing "%". An empty string and a lone "%" both succeed with 0, and
        /// anything else that is not an integer fails with 0.
        /// </summary>
        private bool GetPercentFromString(string s, out int n)
        {
            n = 0;
            try
            {
                if (s.Length > 0)
                {
                    // int.Parse uses the current culture and accepts surrounding spaces and a
                    // leading sign, so " -20%" gives -20.
                    if (s.ElementAt<char>(s.Length - 1) == '%')
                    {
                        if (s.Length < 2)
                        {
                            n = 0;
                        }
                        else
                        {
                            n = int.Parse(s.Substring(0, s.Length - 1));
                        }
                    }
                    else
                    {
                        n = int.Parse(s);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                n = 0;
                return false;
            }
        }

        /// <summary>
        /// Replaces only the first ';'-separated segment of the task's DURN_DIST field and keeps
        /// the rest. Summary tasks are never changed.
        /// </summary>
        private void GlobalEdit(Microsoft.Office.Interop.MSProject.Task p_task, string p_sValue, bool p_bExcludeAlreadySet)
        {
            if (p_task != null)
            {
                if (p_task.Summary)
                {
                    return;
                }
                bool upperCase = false;
                bool skip = false;
                // An empty field splits into one empty segment, so textFields[0] is "", and the
                // new value is then written in lower case.
                string[] textFields = this.m_dataAccess.GetTextField(p_task, MSPDataAccess.TextFields.DURN_DIST).Split(new char[] { ';' });
                string value = string.Empty;
                if (textFields.Length > 0)
                {
                    value = textFields[0];
                }
                if ((value != null) && (value.Length > 0))
                {
                    char first = value.ElementAt<char>(0);
                    // The new value takes the case of the existing first letter: upper case if it
                    // was A–Z, otherwise lower case. An empty field also gets lower case.
                    upperCase = ('A' <= first) && (first <= 'Z');
                    // With the exclude option on, only tasks whose field is empty or starts with
                    // C/c (constant) are treated as having no risk data.
                    skip = (p_bExcludeAlreadySet && (first != 'C')) && (first != 'c');
                }
                if (!skip)
                {
                    if (upperCase)
                    {
                        value = p_sValue.ToUpper();
                    }
                    else
                    {
                        value = p_sValue.ToLower();
                    }
                    // Segments after the first are appended back unchanged and in their original
                    // order. For example, the field "N10,,30,1;rest" with the new value
                    // "u50,,150,1" becomes "U50,,150,1;rest". With the exclude option on, the same
                    // field would be skipped, while "c;rest" would be replaced.
                    for (int i = 1; i < textFields.Length; i++)
                    {
                        value = (value + ";") + textFields[i];
                    }
                    // Only successful writes are counted in the message shown after the update.
                    if (this.m_dataAccess.SetTextField(p_task, MSPDataAccess.TextFields.DURN_DIST, value))
                    {
                        this.m_nUpdateCount++;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The help topic is looked up by the form's Name, which InitializeComponent sets to
        /// "GlobalEditDialog2".
        /// </summary>
        protected void m_buttonHelp_Click(object sender, EventArgs e)
        {
            FakeHelp.ShowFormHelp(base.Name);
        }

        /// <summary>
        /// Unlike the preview, the three values are parsed here as doubles with
        /// EditDialog.ParsePercent. The most likely box is read even when it is disabled, and so it
        /// then holds SetMostLikely's derived value.
        /// </summary>
        private void OnGlobalEditOK(object sender, EventArgs e)
        {
            try
            {
                this.m_nUpdateCount = 0;
                // The type code is taken from the combo entry's first character, the same way
                // GetDistributionString takes it.
                string s = Sampler.arrDistributionTypeStrings[this.m_comboboxGlobalSelectDistributionType.SelectedIndex].Substring(0, 1);
                if (s == "(")
                {
                    // The constant type writes just "c". No values are validated or appended.
                    s = "c";
                }
                char first = s.ElementAt<char>(0);
                if ((first != 'C') && (first != 'c'))
                {
                    double optimistic = 0.0;
                    double mostLikely = 0.0;
                    double pessimistic = 0.0;
                    bool invalid = false;
                    try
                    {
                        invalid |= !EditDialog.ParsePercent(this.m_textboxGlobalOptimisticDuration.Text, out optimistic);
                        invalid |= !EditDialog.ParsePercent(this.m_textboxGlobalMostLikelyDuration.Text, out mostLikely);
                        invalid |= !EditDialog.ParsePercent(this.m_textboxGlobalPessimisticDuration.Text, out pessimistic);
                    }
                    catch (Exception exception)
                    {
                        TopLevelObject.ShowMessage(exception.Message, "Global Edit On OK 1");
                        invalid = true;
                    }
                    // For types with a disabled most likely box, SetMostLikely has filled it with
                    // a derived value, so this ordering check still holds for them.
                    if ((invalid || (optimistic > mostLikely)) || ((pessimistic < mostLikely) || (pessimistic == optimistic)))
                    {
                        MessageBox.Show("The optimistic duration must not exceed the most likely value, the pessimistic must be at least equal to the most likely value, and they cannot be the same.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (((first == 'L') || (first == 'l')) && (optimistic <= 0.0))
                    {
                        MessageBox.Show("The optimistic duration for Lognormal distribution must be greater than zero.", "   Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    s = s + optimistic.ToString();
                    s = s + ",";
                    // A disabled most likely box leaves the middle field empty, e.g. "n50,,150,1"
                    // after lower-casing.
                    if (this.m_textboxGlobalMostLikelyDuration.Enabled)
                    {
                        s = s + mostLikely.ToString();
                        // The remembered most likely value changes only while the box is editable.
                        // A value derived for normal, lognormal or uniform therefore doesn't
                        // replace the choice kept for beta and triangular.
                        this.m_dMostLikely = mostLikely;
                    }
                    s = s + ",";
                    s = s + pessimistic.ToString();
                    // For example, normal with 50 and 150 and confidence 90 ends up as
                    // "n50,,150,1,90" once lower-cased and with the confidence appended below.
                    s = s + ",1";
                    // The stored string is lower case here. GlobalEdit re-cases it per task.
                    s = s.ToLower();
                    Options.s_eDistType = (Sampler.DistributionTypeIndices) this.m_comboboxGlobalSelectDistributionType.SelectedIndex;
                    Options.s_dOptimistic = optimistic;
                    Options.s_dMostLikely = this.m_dMostLikely;
                    Options.s_dPessimistic = pessimistic;
                    try
                    {
                        this.m_nConfidence = int.Parse(this.textBoxConfidence.Text);
                        if ((this.m_nConfidence < 1) || (this.m_nConfidence > 100))
                        {
                            MessageBox.Show("Confidence interval must be between 1 and 100%.");
                            invalid = true;
                        }
                        if (this.m_nConfidence != 100)
                        {
                            s = s + ",";
                            s = s + this.m_nConfidence.ToString();
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Confidence interval must be between 1 and 100%.");
                        invalid = true;
                    }
                    // Every early return happens before StartBulkUpdate. Once the bulk update
                    // starts, control must reach FinishBulkUpdate below.
                    if (invalid)
                    {
                        return;
                    }
                }
                this.Cursor = Cursors.WaitCursor;
                this.m_dataAccess.StartBulkUpdate();
                // If the box is disabled (no selected task, or opened from the no-data path), all
                // project tasks are updated, even though the box is checked.
                if (this.m_checkboxSelectedOnly.Checked && this.m_checkboxSelectedOnly.Enabled)
                {
                    // Both branches leave out null entries and tasks that Activity.IsForeign
                    // reports, and both pass the same string and exclude flag to GlobalEdit.
                    foreach (Microsoft.Office.Interop.MSProject.Task task in RiskAnalysis.GetSelectedTaskList())
                    {
                        if ((task != null) && !Activity.IsForeign(task))
                        {
                            this.GlobalEdit(task, s, this.m_checkboxNoRiskDataOnly.Checked);
                        }
                    }
                }
                else
                {
                    // Blank rows in Project.Tasks come back as null.
                    foreach (Microsoft.Office.Interop.MSProject.Task task in this.m_project.Tasks)
                    {
                        if ((task != null) && !Activity.IsForeign(task))
                        {
                            this.GlobalEdit(task, s, this.m_checkboxNoRiskDataOnly.Checked);
                        }
                    }
                }
                // The count is shown even when it is zero, for example when every task is a
                // summary or already has non-constant data with the exclude option on.
                MessageBox.Show(this.m_nUpdateCount.ToString() + " tasks updated.");
                // Sticky across repeated updates, so Close reports OK if any earlier update
                // changed a task.
                this.m_bSuccessfulUpdate |= this.m_nUpdateCount > 0;
            }
            catch (Exception exception)
            {
                TopLevelObject.ShowMessage(exception.Message, "Global Edit OK Clicked");
            }
            // Both success and a caught exception end here, so after StartBulkUpdate the cursor is
            // reset and FinishBulkUpdate is called.
            this.Cursor = Cursors.Default;
            this.m_dataAccess.FinishBulkUpdate();
        }

        /// <summary>
        /// The button's own Cancel result is applied before its Click handler runs, so this
        /// assignment decides the result. Close therefore reports OK when any Update click during
        /// this session changed at least one task.
        /// </summary>
        private void m_buttonCancel_Click(object sender, EventArgs e)
        {
            base.DialogResult = this.m_bSuccessfulUpdate ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// The most likely box is refilled for the new type first, and then its enabled state
        /// changes. For lognormal, normal and uniform the box shows the derived value while locked.
        /// </summary>
        private void m_comboboxGlobalSelectDistributionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetMostLikely();
            this.EnableEditControls();
            this.pictureBox1.Invalidate();
        }

        private void m_textboxGlobal_Leave(object sender, EventArgs e)
        {
            string displayText;
            EditDialog.TextboxPercent_Leave((TextBox) sender, out displayText);
            // A most likely value the user typed is the one SetMostLikely keeps from now on.
            double mostLikely;
            if ((sender == this.m_textboxGlobalMostLikelyDuration) && EditDialog.ParsePercent(displayText, out mostLikely))
            {
                this.m_dMostLikely = mostLikely;
            }
        }

        /// <summary>
        /// This only repaints, since SetMostLikely writes to this same box and would raise this
        /// event again.
        /// </summary>
        private void m_textboxGlobalMostLikelyDuration_TextChanged(object sender, EventArgs e)
        {
            this.pictureBox1.Invalidate();
        }

        private void m_textboxGlobalOptimisticDuration_Enter(object sender, EventArgs e)
        {
            this.pictureBox1.Visible = true;
            this.pictureBox1.Invalidate();
        }

        /// <summary>
        /// Each keystroke in the optimistic box derives most likely again, so the locked box tracks
        /// the range as it is typed.
        /// </summary>
        private void m_textboxGlobalOptimisticDuration_TextChanged(object sender, EventArgs e)
        {
            this.SetMostLikely();
            this.pictureBox1.Invalidate();
        }

        /// <summary>
        /// For beta with a remembered most likely value of 100 and optimistic 50, typing "150" here
        /// passes through 1 and 15, which lie outside the range and leave the box alone. Only at
        /// 150 is the box set to 100.
        /// </summary>
        private void m_textboxGlobalPessimisticDuration_TextChanged(object sender, EventArgs e)
        {
            this.SetMostLikely();
            this.pictureBox1.Invalidate();
        }

        /// <summary>
        /// GetDistributionString also refreshes m_nConfidence, which the percentile lines below
        /// read.
        /// </summary>
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            string distribution;
            if (this.GetDistributionString(false, out distribution))
            {
                // A null sampler, or a curve whose maxX doesn't exceed minX, leaves the picture
                // box blank.
                Sampler sampler = Sampler.CreateSamplerFromString(distribution);
                if (sampler != null)
                {
                    float minX;
                    float maxX;
                    float maxY;
                    PointF[] frequencyFunction = sampler.GetFrequencyFunction(out minX, out maxX, out maxY);
                    int height = this.pictureBox1.Height;
                    int width = this.pictureBox1.Width;
                    // The plot keeps 10% of the height above the curve, 1 px below it, and 5% of
                    // the width on each side. At the designer size of 234×202 this gives top=20,
                    // baseline=201, a plot height of 181, left=11 and a plot width of 212.
                    int top = height / 10;
                    int margin = 1;
                    int baseline = height - margin;
                    height -= top + margin;
                    int left = width / 20;
                    int plotWidth = width - (left * 2);
                    // Guards the divisions by (maxX - minX) below.
                    if (maxX > minX)
                    {
                        float peakX = 0f;
                        // Screen Y grows downward, so the smallest mapped Y is the peak of the
                        // curve.
                        float peakY = 999999f;
                        int index = 0;
                        while (index < frequencyFunction.Length)
                        {
                            // At the designer size, a point at minX maps to x=11 and one at maxX
                            // to 11+212=223. A point with Y equal to maxY maps to 201-181=20,
                            // which is the top line.
                            frequencyFunction[index].X = left + (((frequencyFunction[index].X - minX) * plotWidth) / (maxX - minX));
                            frequencyFunction[index].Y = baseline - ((frequencyFunction[index].Y * height) / maxY);
                            if (frequencyFunction[index].Y < peakY)
                            {
                                peakY = frequencyFunction[index].Y;
                                peakX = frequencyFunction[index].X;
                            }
                            index++;
                        }
                        // Lines must be drawn before DrawRotatedText, which leaves the rotation
                        // set on e.Graphics.
                        e.Graphics.DrawLines(Pens.Red, frequencyFunction);
                        e.Graphics.DrawLine(Pens.Black, 0, baseline, width, baseline);
                        double lowerPercentile;
                        double upperPercentile;
                        // The two vertical lines mark the sampler's percentiles for the current
                        // confidence and are mapped to the screen with the same X formula as the
                        // curve.
                        Sampler.GetPercentilesFromConfidence(this.m_nConfidence, distribution[0], out lowerPercentile, out upperPercentile);
                        float lowerX = (float) (left + (((sampler.GetPercentile(lowerPercentile) - minX) * plotWidth) / (maxX - minX)));
                        float upperX = (float) (left + (((sampler.GetPercentile(upperPercentile) - minX) * plotWidth) / (maxX - minX)));
                        e.Graphics.DrawLine(Pens.Black, lowerX, top, lowerX, baseline);
                        e.Graphics.DrawLine(Pens.Black, upperX, top, upperX, baseline);
                        // A uniform distribution has no single peak, so no most likely line or
                        // label is drawn.
                        if ((distribution[0] != 'U') && (distribution[0] != 'u'))
                        {
                            e.Graphics.DrawLine(Pens.Black, peakX, top, peakX, baseline);
                            // baseline / 2 is integer division, so with baseline 201 the label
                            // starts at 100. The labels show the box texts as typed rather than
                            // the parsed numbers.
                            this.DrawRotatedText(this.m_textboxGlobalMostLikelyDuration.Text, 90, peakX, baseline / 2, Brushes.Black, e.Graphics);
                        }
                        this.DrawRotatedText(this.m_textboxGlobalOptimisticDuration.Text, 90, lowerX, top, Brushes.Black, e.Graphics);
                        this.DrawRotatedText(this.m_textboxGlobalPessimisticDuration.Text, 90, upperX, top, Brushes.Black, e.Graphics);
                    }
                }
            }
        }

        /// <summary>
        /// Strips one trailing '%' from the optimistic and pessimistic texts, parses both as
        /// doubles, derives most likely by type and writes it to the most likely box. That write
        /// raises the box's TextChanged, which repaints. An exception thrown by parsing or by the
        /// write is reported through ShowMessage instead of being raised.
        /// </summary>
        private void SetMostLikely()
        {
            try
            {
                string optimisticText = this.m_textboxGlobalOptimisticDuration.Text;
                string pessimisticText = this.m_textboxGlobalPessimisticDuration.Text;
                if ((optimisticText.Length > 0) && (optimisticText.ElementAt<char>(optimisticText.Length - 1) == '%'))
                {
                    optimisticText = optimisticText.Substring(0, optimisticText.Length - 1);
                }
                if ((pessimisticText.Length > 0) && (pessimisticText.ElementAt<char>(pessimisticText.Length - 1) == '%'))
                {
                    pessimisticText = pessimisticText.Substring(0, pessimisticText.Length - 1);
                }
                double mostLikely;
                double optimistic = EditDialog.ParseDouble(optimisticText);
                double pessimistic = EditDialog.ParseDouble(pessimisticText);
                switch (((Sampler.DistributionTypeIndices) this.m_comboboxGlobalSelectDistributionType.SelectedIndex))
                {
                    case Sampler.DistributionTypeIndices.DIST_NORMAL:
                    case Sampler.DistributionTypeIndices.DIST_UNIFORM:
                        // The midpoint of the range, so optimistic 50 and pessimistic 150 give
                        // 100.
                        mostLikely = (optimistic + pessimistic) * 0.5;
                        break;

                    case Sampler.DistributionTypeIndices.DIST_LOGNORMAL:
                    {
                        // The optimistic and pessimistic values are taken as plus and minus three
                        // sigma in log space, and the mode of the lognormal is exp(mu - sigma^2).
                        // For example, o=50 and p=200 give sigma = ln(4)/6 ≈ 0.231 and mu =
                        // ln(10000)/2 ≈ 4.605, so the most likely value is about 94.8.
                        double sigma = Math.Log(pessimistic / optimistic) / 6.0;
                        mostLikely = Math.Exp((Math.Log(optimistic * pessimistic) / 2.0) - (sigma * sigma));
                        break;
                    }

                    default:
                        // Beta, triangular and constant keep the remembered most likely value, but
                        // only while it lies inside [optimistic, pessimistic]. Otherwise the
                        // textbox is left as it was.
                        if ((this.m_dMostLikely < optimistic) || (this.m_dMostLikely > pessimistic))
                        {
                            return;
                        }
                        mostLikely = this.m_dMostLikely;
                        break;
                }
                // Only this write changes the most likely box from here. The early return in the
                // default branch skips it.
                this.m_textboxGlobalMostLikelyDuration.Text = EditDialog.PercentToDisplayString(mostLikely);
            }
            catch (Exception exception)
            {
                TopLevelObject.ShowMessage(exception.Message, "Set Most Likely");
            }
        }

        /// <summary>
        /// Paint parses the confidence again through GetDistributionString, so an invalid value
        /// simply leaves the preview blank.
        /// </summary>
        private void textBoxConfidence_TextChanged(object sender, EventArgs e)
        {
            this.pictureBox1.Invalidate();
        }

        /// <summary>
        /// The three value boxes share CheckNumeric and m_textboxGlobal_Leave, and only the
        /// optimistic and pessimistic TextChanged handlers call SetMostLikely. Update is the
        /// AcceptButton and Close the CancelButton, so Enter and Escape run them. The checked
        /// states set here for the two checkboxes are overwritten by EnableEditControls.
        /// </summary>
        private void InitializeComponent()
        {
            this.helpProvider1 = new HelpProvider();
            this.m_buttonOK = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBoxConfidence = new System.Windows.Forms.TextBox();
            this.labelConfidence = new System.Windows.Forms.Label();
            this.labelPessimistic = new System.Windows.Forms.Label();
            this.labelMostLikely = new System.Windows.Forms.Label();
            this.labelOptimistic = new System.Windows.Forms.Label();
            this.labelEnterPercentages = new System.Windows.Forms.Label();
            this.labelDistribution = new System.Windows.Forms.Label();
            this.m_buttonHelp = new System.Windows.Forms.Button();
            this.m_textboxGlobalPessimisticDuration = new System.Windows.Forms.TextBox();
            this.m_textboxGlobalMostLikelyDuration = new System.Windows.Forms.TextBox();
            this.m_textboxGlobalOptimisticDuration = new System.Windows.Forms.TextBox();
            this.m_checkboxNoRiskDataOnly = new System.Windows.Forms.CheckBox();
            this.m_checkboxSelectedOnly = new System.Windows.Forms.CheckBox();
            this.m_comboboxGlobalSelectDistributionType = new System.Windows.Forms.ComboBox();
            this.buttonDataGenerator = new System.Windows.Forms.Button();
            ((ISupportInitialize) this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this.m_buttonOK.Location = new System.Drawing.Point(0x87, 0xd5);
            this.m_buttonOK.Name = "m_buttonOK";
            this.m_buttonOK.Size = new System.Drawing.Size(0x4b, 0x17);
            this.m_buttonOK.TabIndex = 13;
            this.m_buttonOK.Text = "Update";
            this.m_buttonOK.UseVisualStyleBackColor = true;
            this.m_buttonOK.Click += new EventHandler(this.OnGlobalEditOK);
            this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_buttonCancel.Location = new System.Drawing.Point(0xe1, 0xd5);
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.Size = new System.Drawing.Size(0x4b, 0x17);
            this.m_buttonCancel.TabIndex = 14;
            this.m_buttonCancel.Text = "Close";
            this.m_buttonCancel.UseVisualStyleBackColor = true;
            this.m_buttonCancel.Click += new EventHandler(this.m_buttonCancel_Click);
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new Point(0x13e, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0xea, 0xca);
            this.pictureBox1.TabIndex = 0x2d;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new PaintEventHandler(this.pictureBox1_Paint);
            this.textBoxConfidence.Location = new System.Drawing.Point(0x87, 142);
            this.textBoxConfidence.Name = "textBoxConfidence";
            this.textBoxConfidence.Size = new System.Drawing.Size(0x42, 20);
            this.textBoxConfidence.TabIndex = 10;
            this.textBoxConfidence.Text = "100";
            this.textBoxConfidence.TextChanged += new EventHandler(this.textBoxConfidence_TextChanged);
            this.labelConfidence.Location = new System.Drawing.Point(12, 142);
            this.labelConfidence.Name = "labelConfidence";
            this.labelConfidence.Size = new System.Drawing.Size(0x8b, 0x19);
            this.labelConfidence.TabIndex = 9;
            this.labelConfidence.Text = "&Confidence interval (%):";
            this.labelPessimistic.AutoSize = true;
            this.labelPessimistic.Location = new System.Drawing.Point(13, 0x75);
            this.labelPessimistic.Name = "labelPessimistic";
            this.labelPessimistic.Size = new System.Drawing.Size(0x3a, 13);
            this.labelPessimistic.TabIndex = 7;
            this.labelPessimistic.Text = "&Pessimistic";
            this.labelMostLikely.AutoSize = true;
            this.labelMostLikely.Location = new System.Drawing.Point(13, 0x5c);
            this.labelMostLikely.Name = "labelMostLikely";
            this.labelMostLikely.Size = new System.Drawing.Size(0x38, 13);
            this.labelMostLikely.TabIndex = 5;
            this.labelMostLikely.Text = "&Most likely";
            this.labelOptimistic.AutoSize = true;
            this.labelOptimistic.Location = new System.Drawing.Point(13, 0x41);
            this.labelOptimistic.Name = "labelOptimistic";
            this.labelOptimistic.Size = new System.Drawing.Size(0x34, 13);
            this.labelOptimistic.TabIndex = 3;
            this.labelOptimistic.Text = "&Optimistic";
            this.labelEnterPercentages.AutoSize = true;
            this.labelEnterPercentages.Location = new System.Drawing.Point(13, 40);
            this.labelEnterPercentages.Name = "labelEnterPercentages";
            this.labelEnterPercentages.Size = new System.Drawing.Size(0x115, 13);
            this.labelEnterPercentages.TabIndex = 2;
            this.labelEnterPercentages.Text = "Enter percentages of the deterministic remaining duration.";
            this.labelDistribution.AutoSize = true;
            this.labelDistribution.Location = new System.Drawing.Point(13, 15);
            this.labelDistribution.Name = "labelDistribution";
            this.labelDistribution.Size = new System.Drawing.Size(0x56, 13);
            this.labelDistribution.TabIndex = 0;
            this.labelDistribution.Text = "Distribution &Type";
            this.m_buttonHelp.Location = new System.Drawing.Point(12, 0xd5);
            this.m_buttonHelp.Name = "m_buttonHelp";
            this.m_buttonHelp.Size = new System.Drawing.Size(0x4b, 0x17);
            this.m_buttonHelp.TabIndex = 15;
            this.m_buttonHelp.Text = "Help";
            this.m_buttonHelp.UseVisualStyleBackColor = true;
            this.m_buttonHelp.Click += new EventHandler(this.m_buttonHelp_Click);
            this.m_textboxGlobalPessimisticDuration.Location = new System.Drawing.Point(110, 0x75);
            this.m_textboxGlobalPessimisticDuration.Name = "m_textboxGlobalPessimisticDuration";
            this.m_textboxGlobalPessimisticDuration.Size = new System.Drawing.Size(0x5b, 20);
            this.m_textboxGlobalPessimisticDuration.TabIndex = 8;
            this.m_textboxGlobalPessimisticDuration.TextChanged += new EventHandler(this.m_textboxGlobalPessimisticDuration_TextChanged);
            this.m_textboxGlobalPessimisticDuration.KeyPress += new KeyPressEventHandler(this.CheckNumeric);
            this.m_textboxGlobalPessimisticDuration.Leave += new EventHandler(this.m_textboxGlobal_Leave);
            this.m_textboxGlobalMostLikelyDuration.Location = new System.Drawing.Point(110, 0x5c);
            this.m_textboxGlobalMostLikelyDuration.Name = "m_textboxGlobalMostLikelyDuration";
            this.m_textboxGlobalMostLikelyDuration.Size = new System.Drawing.Size(0x5b, 20);
            this.m_textboxGlobalMostLikelyDuration.TabIndex = 6;
            this.m_textboxGlobalMostLikelyDuration.TextChanged += new EventHandler(this.m_textboxGlobalMostLikelyDuration_TextChanged);
            this.m_textboxGlobalMostLikelyDuration.KeyPress += new KeyPressEventHandler(this.CheckNumeric);
            this.m_textboxGlobalMostLikelyDuration.Leave += new EventHandler(this.m_textboxGlobal_Leave);
            this.m_textboxGlobalOptimisticDuration.Location = new System.Drawing.Point(110, 0x41);
            this.m_textboxGlobalOptimisticDuration.Name = "m_textboxGlobalOptimisticDuration";
            this.m_textboxGlobalOptimisticDuration.Size = new System.Drawing.Size(0x5b, 20);
            this.m_textboxGlobalOptimisticDuration.TabIndex = 4;
            this.m_textboxGlobalOptimisticDuration.TextChanged += new EventHandler(this.m_textboxGlobalOptimisticDuration_TextChanged);
            this.m_textboxGlobalOptimisticDuration.Enter += new EventHandler(this.m_textboxGlobalOptimisticDuration_Enter);
            this.m_textboxGlobalOptimisticDuration.KeyPress += new KeyPressEventHandler(this.CheckNumeric);
            this.m_textboxGlobalOptimisticDuration.Leave += new EventHandler(this.m_textboxGlobal_Leave);
            this.m_checkboxNoRiskDataOnly.AutoSize = true;
            this.m_checkboxNoRiskDataOnly.Checked = true;
            this.m_checkboxNoRiskDataOnly.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_checkboxNoRiskDataOnly.Location = new System.Drawing.Point(0x10, 0xbd);
            this.m_checkboxNoRiskDataOnly.Name = "m_checkboxNoRiskDataOnly";
            this.m_checkboxNoRiskDataOnly.Size = new System.Drawing.Size(0x10c, 0x11);
            this.m_checkboxNoRiskDataOnly.TabIndex = 12;
            this.m_checkboxNoRiskDataOnly.Text = "&Apply only to tasks without existing Full Monte data.";
            this.m_checkboxNoRiskDataOnly.UseVisualStyleBackColor = true;
            this.m_checkboxSelectedOnly.AutoSize = true;
            this.m_checkboxSelectedOnly.Checked = true;
            this.m_checkboxSelectedOnly.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_checkboxSelectedOnly.Location = new System.Drawing.Point(0x10, 0xa7);
            this.m_checkboxSelectedOnly.Name = "m_checkboxSelectedOnly";
            this.m_checkboxSelectedOnly.Size = new System.Drawing.Size(0x9d, 0x11);
            this.m_checkboxSelectedOnly.TabIndex = 11;
            this.m_checkboxSelectedOnly.Text = "Apply only to &selected tasks";
            this.m_checkboxSelectedOnly.UseVisualStyleBackColor = true;
            this.m_comboboxGlobalSelectDistributionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboboxGlobalSelectDistributionType.FormattingEnabled = true;
            this.m_comboboxGlobalSelectDistributionType.Location = new System.Drawing.Point(110, 12);
            this.m_comboboxGlobalSelectDistributionType.Name = "m_comboboxGlobalSelectDistributionType";
            this.m_comboboxGlobalSelectDistributionType.Size = new System.Drawing.Size(0x79, 0x15);
            this.m_comboboxGlobalSelectDistributionType.TabIndex = 1;
            this.m_comboboxGlobalSelectDistributionType.SelectedIndexChanged += new EventHandler(this.m_comboboxGlobalSelectDistributionType_SelectedIndexChanged);
            this.buttonDataGenerator.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonDataGenerator.Enabled = false;
            this.buttonDataGenerator.Location = new System.Drawing.Point(0x1b0, 0xd5);
            this.buttonDataGenerator.Name = "buttonDataGenerator";
            this.buttonDataGenerator.Size = new System.Drawing.Size(0x6d, 0x17);
            this.buttonDataGenerator.TabIndex = 16;
            this.buttonDataGenerator.Text = "Data Generator";
            this.buttonDataGenerator.UseVisualStyleBackColor = true;
            this.buttonDataGenerator.Visible = false;
            base.AcceptButton = this.m_buttonOK;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.m_buttonCancel;
            base.ClientSize = new Size(0x229, 0xf2);
            base.Controls.Add(this.buttonDataGenerator);
            base.Controls.Add(this.pictureBox1);
            base.Controls.Add(this.textBoxConfidence);
            base.Controls.Add(this.labelConfidence);
            base.Controls.Add(this.labelPessimistic);
            base.Controls.Add(this.labelMostLikely);
            base.Controls.Add(this.labelOptimistic);
            base.Controls.Add(this.labelEnterPercentages);
            base.Controls.Add(this.labelDistribution);
            base.Controls.Add(this.m_buttonOK);
            base.Controls.Add(this.m_buttonCancel);
            base.Controls.Add(this.m_buttonHelp);
            base.Controls.Add(this.m_textboxGlobalPessimisticDuration);
            base.Controls.Add(this.m_textboxGlobalMostLikelyDuration);
            base.Controls.Add(this.m_textboxGlobalOptimisticDuration);
            base.Controls.Add(this.m_checkboxNoRiskDataOnly);
            base.Controls.Add(this.m_checkboxSelectedOnly);
            base.Controls.Add(this.m_comboboxGlobalSelectDistributionType);
            base.HelpButton = true;
            this.helpProvider1.SetHelpKeyword(this, "Global Edit");
            this.helpProvider1.SetHelpNavigator(this, HelpNavigator.KeywordIndex);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "GlobalEditDialog2";
            this.helpProvider1.SetShowHelp(this, true);
            this.Text = "Global Edit";
            ((ISupportInitialize) this.pictureBox1).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Reset at the start of each Update click and raised by GlobalEdit once per successful
        /// write.
        /// </summary>
        private int m_nUpdateCount;
        private MSPDataAccess m_dataAccess;
        private Microsoft.Office.Interop.MSProject.Project m_project;
        /// <summary>
        /// Stays true once any Update click has written a task, and is read when the dialog is
        /// closed.
        /// </summary>
        private bool m_bSuccessfulUpdate;
        /// <summary>
        /// When true, both filter checkboxes are unchecked and disabled.
        /// </summary>
        private bool m_bFromNoData;
        /// <summary>
        /// Most likely percentage kept across type changes. It is loaded from Options and replaced
        /// when the user leaves the most likely box with a parsable value or when Update runs with
        /// the box enabled. SetMostLikely writes it back for beta, triangular and constant while it
        /// lies inside the range.
        /// </summary>
        private double m_dMostLikely;
        /// <summary>
        /// Set from the confidence box by GetDistributionString and OnGlobalEditOK, and read by the
        /// Paint handler for the percentile lines.
        /// </summary>
        private int m_nConfidence;
        private IContainer components;
        private ComboBox m_comboboxGlobalSelectDistributionType;
        private CheckBox m_checkboxSelectedOnly;
        private CheckBox m_checkboxNoRiskDataOnly;
        private TextBox m_textboxGlobalOptimisticDuration;
        private TextBox m_textboxGlobalMostLikelyDuration;
        private TextBox m_textboxGlobalPessimisticDuration;
        private Button m_buttonHelp;
        private Button m_buttonCancel;
        private Button m_buttonOK;
        private System.Windows.Forms.Label labelDistribution;
        private System.Windows.Forms.Label labelEnterPercentages;
        private System.Windows.Forms.Label labelOptimistic;
        private System.Windows.Forms.Label labelMostLikely;
        private System.Windows.Forms.Label labelPessimistic;
        private HelpProvider helpProvider1;
        private TextBox textBoxConfidence;
        private System.Windows.Forms.Label labelConfidence;
        private PictureBox pictureBox1;
        private Button buttonDataGenerator;
    }
}
