/*
 * Drives the add-in's risk-analysis ribbon jobs through their dialogs on a four-task project and
 * checks what each job writes back into task fields, custom field names, the mapping file and the
 * stored options. Each test first puts data into rows, often saving the mappings so the project is
 * known, then calls Drive with a ribbon handler and a callback. The callback recognises a dialog
 * by its type, sets named controls found through Get, presses a button with Click and returns
 * true; it returns false for any other window. Warning boxes are answered through AnswerBox with
 * the m_eBoxAnswer a test chooses. The constructor stores the default mappings before the ribbon
 * exists, and Dispose stores them again, so remapping in one test does not reach the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvvoLix;
using Microsoft.Office.Interop.MSProject;
using ScheduleInspector;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The risk-analysis jobs, each started from its ribbon button on a project made in code. The
    /// dialogs are driven while their ShowDialog runs: a timer hands every newly shown window to
    /// the test, which sets its controls and presses its buttons; message boxes are answered too.
    /// </summary>
    [Collection("Risk dialogs")]
    public class RiskDialogTests : AddInFixture
    {
        /// <summary>
        /// The add-in's ribbon object; tests call its On… handlers with null, as a button press
        /// would, to start each job.
        /// </summary>
        private Ribbon m_ribbon;

        public RiskDialogTests()
            : base("riskdlg")
        {
            // The test runner loads the add-in from a shadow copy without its help file.
            TopLevelObject.s_sInstallDir = AppDomain.CurrentDomain.BaseDirectory;
            // Stores the mappings here as well as in Dispose, so each test starts from the default
            // fields (Start1 for early start, Text1 for input data) whatever an earlier test
            // remapped.
            MSPDataAccess.GetDefaultDataAccess().StoreMappings();
            m_ribbon = (Ribbon)m_addIn.CreateRibbonExtensibilityObject();
            // Rows 1 to 4 (A to D) have no links and no input data, so each test adds only the
            // data it checks.
            m_project = m_app.Projects.Add();
            foreach (string sName in new[] { "A", "B", "C", "D" })
            {
                Task task = m_project.Tasks.Add(sName);
                task.Duration = "5d";
                // Remaining duration equals duration, so migrated percentages in
                // RiskPlusDataIsMigratedIntoInputData are taken against 5 days.
                task.RemainingDuration = "5d";
            }
        }

        public override void Dispose()
        {
            // Later tests find the compiled-in mappings again.
            MSPDataAccess.GetDefaultDataAccess().StoreMappings();
            base.Dispose();
        }

        /// <summary>
        /// A message box titled "Warning" gets m_eBoxAnswer, any other one OK.
        /// </summary>
        protected override DialogResult AnswerBox(Form p_box)
        {
            // Only the title is compared, so any warning, whether a collision or a new subproject,
            // gets the same answer within a test.
            return (p_box.Text == "Warning") ? m_eBoxAnswer : DialogResult.OK;
        }

        private static void Click(Form p_form, string p_sButton)
        {
            // PerformClick raises the button's Click as a user press would, running the dialog's
            // own handler while ShowDialog is still running.
            Get<Button>(p_form, p_sButton).PerformClick();
        }

        [Fact]
        public void EditTaskWritesInputDataOfTheSelectedTaskOnly()
        {
            // Input data in the default Text1: a triangular distribution, an empty branching
            // segment and correlation source G1.
            Row(3).Text1 = "t50,100,200,1;;G1";
            // Saved mappings keep the job from treating the project as new, which would bring up
            // the collision prompt tested below.
            MSPDataAccess.GetCurrentDataAccess().SaveDataMappings(m_project);
            // Only row 3 is selected, which is why rows 2 and 4 are checked as still empty
            // afterwards.
            m_app.Select(new[] { Row(3) }, Row(3));
            bool bShown = false;
            Drive(() => m_ribbon.OnEditTask(null), form =>
            {
                if (!(form is EditDialog))
                    return false;
                bShown = true;
                // The stored data is shown in display form.
                Assert.Equal("Task 3: C", Get<Label>(form, "labelTask").Text);
                Assert.Equal("50%", Get<TextBox>(form, "textBoxOptimistic").Text);
                Assert.Equal("G1", Get<TextBox>(form, "textBoxCorrelationSources").Text);
                // The normal distribution takes no most likely value, which is why its stored
                // string has an empty middle entry.
                Get<ComboBox>(form, "comboBoxDistribution").SelectedIndex = (int)Sampler.DistributionTypeIndices.DIST_NORMAL;
                Assert.False(Get<TextBox>(form, "textBoxMostLikely").Enabled);
                // Leaving a percentage box shows it with '%'; the confidence is a whole number.
                TextBox textBoxOptimistic = Get<TextBox>(form, "textBoxOptimistic");
                TextBox textBoxConfidence = Get<TextBox>(form, "textBoxConfidence");
                // Assigning ActiveControl moves the focus, so the box left behind runs its leave
                // handling, as tabbing would.
                form.ActiveControl = textBoxOptimistic;
                textBoxOptimistic.Text = "80";
                form.ActiveControl = textBoxConfidence;
                textBoxConfidence.Text = "90";
                // Moving on to the branching box makes the confidence box lose focus too, so both
                // boxes have their leave handling applied before they are read.
                form.ActiveControl = Get<TextBox>(form, "textBoxBranching");
                Assert.Equal("80%", textBoxOptimistic.Text);
                Assert.Equal("90", textBoxConfidence.Text);
                Get<TextBox>(form, "textBoxPessimistic").Text = "130.5";
                Get<TextBox>(form, "textBoxBranching").Text = "4:50";
                Click(form, "buttonOK");
                return true;
            });
            Assert.True(bShown);
            // Segments are distribution, branching and correlation source: n, optimistic 80, no
            // mode, pessimistic 130.5 with its decimal kept, 1, confidence 90; then 4:50; then the
            // unchanged G1.
            Assert.Equal("n80,,130.5,1,90;4:50;G1", Row(3).Text1);
            // The written distribution segment must also parse back into a sampler.
            Assert.NotNull(Sampler.CreateSamplerFromString(Row(3).Text1.Split(';')[0]));
            Assert.Equal("", Row(2).Text1);
            Assert.Equal("", Row(4).Text1);
        }

        [Fact]
        public void GlobalEditChangesOnlyTheSelectedTasksAndShowsHelp()
        {
            // An upper-case distribution letter and a branching segment, both expected to survive
            // the edit.
            Row(4).Text1 = "B10,20,30,1;4:50";
            MSPDataAccess.GetCurrentDataAccess().SaveDataMappings(m_project);
            // Rows 2 and 4 are selected; rows 1 and 3 must stay empty.
            m_app.Select(new[] { Row(2), Row(4) }, Row(2));
            Drive(() => m_ribbon.OnGlobalEdit(null), form =>
            {
                if (!(form is GlobalEditDialog2))
                    return false;
                // The help file gives the controls their help strings.
                HelpProvider help = Get<HelpProvider>(form, "helpProvider1");
                Assert.StartsWith("How sure you are", help.GetHelpString(Get<TextBox>(form, "textBoxConfidence")));
                Assert.True(Get<CheckBox>(form, "m_checkboxSelectedOnly").Checked && Get<CheckBox>(form, "m_checkboxSelectedOnly").Enabled);
                Get<ComboBox>(form, "m_comboboxGlobalSelectDistributionType").SelectedIndex = (int)Sampler.DistributionTypeIndices.DIST_TRIANGULAR;
                Get<TextBox>(form, "m_textboxGlobalOptimisticDuration").Text = "90";
                // A most likely value typed before the pessimistic one is kept.
                TextBox pessimistic = Get<TextBox>(form, "m_textboxGlobalPessimisticDuration");
                form.ActiveControl = Get<TextBox>(form, "m_textboxGlobalMostLikelyDuration");
                form.ActiveControl.Text = "110";
                form.ActiveControl = pessimistic;
                pessimistic.Text = "150";
                // Cleared so that row 4, which already holds input data, is updated along with row
                // 2.
                Get<CheckBox>(form, "m_checkboxNoRiskDataOnly").Checked = false;
                Click(form, "m_buttonOK");
                // Cancel is pressed after OK; the changes OK made stand, as the checks below show.
                Click(form, "m_buttonCancel");
                return true;
            });
            Assert.Contains(m_listBoxes, s => s.Contains("2 tasks updated."));
            Assert.Equal("t90,110,150,1", Row(2).Text1);
            // The existing letter case and the later segments are kept.
            Assert.Equal("T90,110,150,1;4:50", Row(4).Text1);
            Assert.Equal("", Row(1).Text1);
            Assert.Equal("", Row(3).Text1);
        }

        [Fact]
        public void RemappingMovesResultsRenamesTitlesAndKeepsTheCheckerFile()
        {
            // Results of an earlier run in the default fields, and the project's stored mappings.
            MSPDataAccess.MappingStatus eStatus;
            // The project holds no saved mappings yet, so da uses the defaults and the values
            // below sit in the default result fields.
            MSPDataAccess da = MSPDataAccess.GetDataAccess(m_project, out eStatus);
            DateTime dtES = new DateTime(2024, 3, 4, 8, 0, 0);
            DateTime dtLS = new DateTime(2024, 3, 11, 8, 0, 0);
            Row(1).Start1 = dtES;
            Row(1).Start2 = dtLS;
            // Number6 is the field in grid row 15, which the remap moves to Number11.
            Row(1).Number6 = 80.0;
            da.SaveDataMappings(m_project);
            string sCheckerFile = Path.Combine(m_sLocalDir, TopLevelObject.s_sParameterFileName);
            // The file's content must be unchanged after remapping, showing that the mapping is
            // written to a separate file.
            File.WriteAllText(sCheckerFile, "#|\r\nPlan.mpp#V6|FTF\r\n");

            Drive(() => m_ribbon.OnMappings(null), form =>
            {
                if (!(form is FieldMappingDialog))
                    return false;
                DataGridView grid = Get<DataGridView>(form, "dataGridView1");
                // Grid row 0 is early start, column 1 its mapped field.
                Assert.Equal("Start1", grid.Rows[0].Cells[1].Value);
                // The log messages may not share the input data's field: refused, the dialog stays.
                object oLogField = grid.Rows[25].Cells[1].Value;
                grid.Rows[25].Cells[1].Value = "Text1";
                Click(form, "buttonOK");
                // The refused OK leaves the dialog open so the mapping can be corrected.
                Assert.True(form.Visible);
                Assert.Contains(m_listBoxes, s => s.Contains("Input Data and Analysis Log Messages are both mapped to Text1"));
                grid.Rows[25].Cells[1].Value = oLogField;
                // Early start moves to Start2, which late start leaves for Start3.
                grid.Rows[0].Cells[1].Value = "Start2";
                grid.Rows[2].Cells[1].Value = "Start3";
                grid.Rows[15].Cells[1].Value = "Number11";
                // Apply is checked by default; with it the existing values move into the new
                // fields, as the asserts after Drive show.
                Assert.True(Get<CheckBox>(form, "checkBoxApply").Checked);
                Click(form, "buttonOK");
                return true;
            });
            Assert.Contains(m_listBoxes, s => s.Contains("Update Successful"));
            Assert.Equal(dtES, (DateTime)Row(1).Start2);
            Assert.Equal(dtLS, (DateTime)Row(1).Start3);
            Assert.Equal(80.0, (double)Row(1).Number11);
            // The vacated Start1 reads as NA once its value has moved.
            Assert.Equal("NA", (string)Row(1).Start1.ToString());
            Assert.Equal("Early Start Expected Value", m_app.CustomFieldGetName(PjCustomField.pjCustomTaskStart2));
            Assert.Equal("Late Start Expected Value", m_app.CustomFieldGetName(PjCustomField.pjCustomTaskStart3));
            // A field no longer mapped loses its custom name.
            Assert.Equal("", m_app.CustomFieldGetName(PjCustomField.pjCustomTaskStart1));
            MSPDataAccess.GetDataAccess(m_project, out eStatus);
            // The project's saved mappings now match the current ones.
            Assert.Equal(MSPDataAccess.MappingStatus.CURRENT, eStatus);
            // The installation mapping is kept apart from the checker's settings.
            Assert.Equal("#|\r\nPlan.mpp#V6|FTF\r\n", File.ReadAllText(sCheckerFile));
            Assert.StartsWith("DCLDMNO,", File.ReadAllText(Path.Combine(m_sLocalDir, MSPDataAccess.MAPPING_FILE_NAME)));
        }

        [Fact]
        public void NewProjectWithDataInResultFieldsGetsTheCollisionPromptAndAProposal()
        {
            DateTime dtUser = new DateTime(2024, 5, 6, 8, 0, 0);
            // User data in the default early-start and input fields of a project with no saved
            // mappings, which is what raises the collision warning.
            Row(2).Start1 = dtUser;
            Row(2).Text1 = "user text";
            string sProposed = null;
            bool bAnalysisShown = false;
            // Yes accepts the warning, and the mapping dialog follows with a proposed field for
            // early start.
            m_eBoxAnswer = DialogResult.Yes;
            Drive(() => m_ribbon.OnAnalysis(null), form =>
            {
                // Both dialogs are handled in turn: the mapping proposal is read and accepted,
                // then the analysis dialog is closed.
                if (form is FieldMappingDialog)
                {
                    DataGridView grid = Get<DataGridView>(form, "dataGridView1");
                    sProposed = (string)grid.Rows[0].Cells[1].Value;
                    Click(form, "buttonOK");
                    return true;
                }
                if (form is RiskAnalysisDialog)
                {
                    bAnalysisShown = true;
                    Click(form, "buttonClose");
                    return true;
                }
                return false;
            });
            Assert.Contains(m_listBoxes, s => s.StartsWith("Warning: This project is new to") && s.Contains("Start1"));
            // The proposal avoids the fields holding data, and the job goes on with it.
            Assert.StartsWith("Start", sProposed);
            Assert.NotEqual("Start1", sProposed);
            Assert.True(bAnalysisShown);
            // The user's values are left in place, and the current mappings point away from them.
            Assert.Equal(dtUser, (DateTime)Row(2).Start1);
            Assert.Equal("user text", Row(2).Text1);
            Assert.Equal(sProposed, MSPDataAccess.GetCurrentDataAccess().GetDateFieldMSPString(MSPDataAccess.DateFields.MEAN_ES));
            Assert.NotEqual("Text1", MSPDataAccess.GetCurrentDataAccess().GetTextFieldMSPString(MSPDataAccess.TextFields.DURN_DIST));
        }

        [Fact]
        public void NewExternalSubprojectHasItsOwnInputDataBlanked()
        {
            Row(1).Text1 = "t80,100,150,1";
            // The main project is known, so only the subproject is reported as new.
            MSPDataAccess.GetCurrentDataAccess().SaveDataMappings(m_project);
            Project sub = m_app.Projects.Add();
            sub.Tasks.Add("S").Text1 = "other data";
            string sSub = Path.Combine(m_sLocalDir, "sub.xml");
            // Save needs the folder; CreateDirectory does nothing if it already exists.
            Directory.CreateDirectory(m_sLocalDir);
            m_app.Save(sub, sSub);
            // The saved file is inserted as an external subproject of a new task in the main
            // project.
            m_project.Tasks.Add("Sub").SetField(PjField.pjTaskSubproject, sSub);
            // Projects.Add made sub the active project; the job must run on m_project.
            m_project.Activate();
            m_eBoxAnswer = DialogResult.OK;
            Drive(() => m_ribbon.OnAnalysis(null), form =>
            {
                if (!(form is RiskAnalysisDialog))
                    return false;
                Click(form, "buttonClose");
                return true;
            });
            Assert.Contains(m_listBoxes, s => s.StartsWith("Warning: External subproject sub.xml is new"));
            // The subproject's own input field is cleared, while the main project's input data
            // stays.
            Assert.Equal("", sub.Tasks[1].Text1);
            Assert.Equal("t80,100,150,1", Row(1).Text1);
        }

        [Fact]
        public void RiskPlusDataIsMigratedIntoInputData()
        {
            // Risk+ minimum, most likely and maximum remaining durations, curve and branching.
            Row(1).Duration1 = "4d";
            // Duration1, Duration3 and Duration2 are the minimum, most likely and maximum; Number1
            // is the curve; Text8 is the branching.
            Row(1).Duration3 = "5d";
            Row(1).Duration2 = "8d";
            Row(1).Number1 = 3.0;
            Row(2).Duration1 = "3d";
            Row(2).Duration3 = "5d";
            Row(2).Duration2 = "7.5d";
            Row(2).Number1 = 4.0;
            Row(2).Text8 = "3:40";
            Row(3).Number1 = 1.0;
            // A uniform curve does not use its most likely duration.
            Row(4).Duration1 = "5d";
            Row(4).Duration3 = "0d";
            Row(4).Duration2 = "8d";
            Row(4).RemainingDuration = "6d";
            // Row 4's percentages are taken against its 6-day remaining duration: 5/6 gives 83.3
            // and 8/6 gives 133.3, to one decimal.
            Row(4).Number1 = 2.0;
            bool bShown = false;
            Drive(() => m_ribbon.OnMigrate(null), form =>
            {
                if (!(form is FieldMappingDialog))
                    return false;
                bShown = true;
                Assert.Equal(5, Get<DataGridView>(form, "dataGridView1").Rows.Count);
                Click(form, "buttonOK");
                return true;
            });
            Assert.True(bShown);
            Assert.Contains(m_listBoxes, s => s.Contains("4 tasks migrated."));
            // 4, 5 and 8 days over 5 remaining give 80, 100 and 160; curve 3 becomes triangular.
            Assert.Equal("t80,100,160,1", Row(1).Text1);
            // 3 and 7.5 days over 5 give 60 and 150; curve 4 becomes normal with no mode, and
            // Text8's branching is appended.
            Assert.Equal("n60,,150,1;3:40", Row(2).Text1);
            // Curve 1 becomes a constant, even though the row has no Risk+ durations.
            Assert.Equal("c", Row(3).Text1);
            Assert.Equal("u83.3,,133.3,1", Row(4).Text1);
            MSPDataAccess.MappingStatus eStatus;
            MSPDataAccess.GetDataAccess(m_project, out eStatus);
            // Migration leaves the project's saved mappings current.
            Assert.Equal(MSPDataAccess.MappingStatus.CURRENT, eStatus);
        }
        [Fact]
        public void AnalysisRunWritesResultsShowsTheLogAndKeepsTheTarget()
        {
            Row(1).Text1 = "t80,100,150,1";
            // Predecessor lists are written as unique IDs: row 1 precedes row 2, and row 3
            // precedes row 4.
            Row(2).UniqueIDPredecessors = Row(1).UniqueID.ToString();
            Row(2).Text1 = "n90,,120,1";
            Row(4).UniqueIDPredecessors = Row(3).UniqueID.ToString();
            MSPDataAccess.GetCurrentDataAccess().SaveDataMappings(m_project);
            string sLogTitle = null;
            Drive(() => m_ribbon.OnAnalysis(null), form =>
            {
                if (!(form is RiskAnalysisDialog))
                    return false;
                Get<NumericUpDown>(form, "numericUpDownIterations").Value = 50;
                Get<CheckBox>(form, "checkBoxFixedSeed").Checked = true;
                Get<CheckBox>(form, "checkBoxMessageLog").Checked = true;
                // The tornado and histogram windows are switched off, leaving the message log as
                // the one Form1 that Single below expects.
                Get<CheckBox>(form, "checkBoxTornado").Checked = false;
                Get<CheckBox>(form, "checkBoxCostTornado").Checked = false;
                Get<CheckBox>(form, "checkBoxEFHistogram").Checked = false;
                Get<CheckBox>(form, "checkBoxCostHistogram").Checked = false;
                ComboBox target = Get<ComboBox>(form, "comboBoxTarget");
                // The target combo lists ListBoxTask items, so the index is found by task ID 2.
                target.SelectedIndex = target.Items.Cast<ListBoxTask>().ToList().FindIndex(t => t.GetTask().ID == 2);
                Click(form, "buttonRun");
                Form1 log = System.Windows.Forms.Application.OpenForms.OfType<Form1>().Single();
                sLogTitle = log.Text;
                log.Close();
                return true;
            });
            Assert.Contains("Message Log", sLogTitle);
            // Results are in the mapped fields: mean early start, criticality and histograms.
            Assert.IsType<DateTime>(Row(2).Start1);
            Assert.True((double)Row(2).Number7 > 0.0);
            Assert.StartsWith("FMSRAH,", Row(2).Text12);
            // The options went into the project with the results and come back from it.
            Options.s_nSensitivityTarget = 0;
            Options.s_nSimulations = 1000;
            MSPDataAccess.MappingStatus eStatus;
            Assert.True(Options.SetFromProject(m_project, MSPDataAccess.GetDataAccess(m_project, out eStatus)));
            Assert.Equal(2, Options.s_nSensitivityTarget);
            Assert.Equal(50, Options.s_nSimulations);
            // No colour string is stored with these options.
            Assert.Equal("", Options.s_sColorString);
        }
    }
}
