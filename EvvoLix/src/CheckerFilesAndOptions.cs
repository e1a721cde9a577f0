/*
 * Loads and saves the checker's settings and fills the test grid. SetOptions gets a settings
 * string from GetCheckerOptions, which reads the project summary task's notes and a per-user
 * parameter file. When that yields nothing, it falls back to a registry value and then to a
 * defaults file. It then rebuilds m_config and applies the remaining fields through
 * SetOptionsFromString. SaveOptions joins m_config's text with GetOptionString, and
 * SaveCheckerOptions writes that to the notes and rewrites the parameter file. GetCheckerOptions
 * must run first, because saving reuses the list, match index and separators it leaves behind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Interop.MSProject;
using Microsoft.Win32;

namespace EvvoLix
{
    public partial class Checker : ZenvilioForm
    {

        /// <summary>
        /// This compares object identity rather than the file, so a different Project wrapper for
        /// the same file still counts as changed.
        /// </summary>
        public bool ProjectChanged(Project p_other)
        {
            return(!ReferenceEquals(p_other, m_project));
        }

        private void SaveOptions()
        {
            try
            {
                // The option string begins with m_cSplit2New, so it adds fields to m_config's
                // text. The result is one separated string that SetOptionsFromString later reads
                // from m_config.m_nNextParameter onward.
                string sOptions = m_config.ToString() + GetOptionString();
                SaveCheckerOptions(sOptions);
            }
            catch (Exception e)
            {
                // A failure is only reported to the user and is not rethrown to the caller.
                TopLevelObject.ShowMessage(e.Message, "Saving Options");
            }
        }

        private void WriteAll()
        {
            try
            {
                for (int row = 0; row < dataGridView1.RowCount; ++row)
                {
                    CheckerTest test = GetTestFromRow(row);
                }
            }
            catch (Exception)
            {
            }
        }

        private void WriteAllManual()
        {
            try
            {
                for (int row = 0; row < dataGridView1.RowCount; ++row)
                {
                    CheckerTest test = GetTestFromRow(row);
                }
            }
            catch (Exception)
            {
            }
        }

        private void WriteSortOrder()
        {
            Dictionary<int, int> test = new Dictionary<int, int>();
            for (int row = 0; row < dataGridView1.RowCount; ++row)
            {
                test.Add((int)GetTestFromRow(row).GetEnum(), row);
            }
            int row2;
            for (int row = 0; row < dataGridView1.RowCount; ++row)
            {
                test.TryGetValue(row, out row2);
            }
        }

        private void WriteExclusions()
        {
            Dictionary<int, string> exclusions = new Dictionary<int, string>();

            string strEx;
            for (int row = 0; row < dataGridView1.RowCount; ++row)
            {
                GetTestFromRow(row).GetExclusionString(out strEx);
                exclusions.Add((int)GetTestFromRow(row).GetEnum(), strEx);
            }
            for (int row = 0; row < dataGridView1.RowCount; ++row)
            {
                exclusions.TryGetValue(row, out strEx);
            }
        }

        /// <summary>
        /// Layout: separator, hide flag, sort column as one char, 'D' or 'A' for direction,
        /// auto-run flag, DCMA flag, CIOB flag, then the per-test fields. SetOptionsFromString reads
        /// positions 0 to 5 of the first field in this same order.
        /// </summary>
        private string GetOptionString()
        {
            // The leading separator starts a new field after m_config's fields. The sort column is
            // packed by NumberToChar into one character, which SetOptionsFromString turns back
            // with CharToNumber.
            return new string(m_cSplit2New, 1) + (m_bHideUnchecked ? "T" : "F") + MSPDataAccess.NumberToChar(dataGridView1.SortedColumn.Index).ToString()
                 + (dataGridView1.SortOrder==SortOrder.Descending ? 'D' : 'A').ToString()
                 + (m_bAutoRun ? "T" : "F")
                 + (m_bIncludeDCMANumber ? "T" : "F")
                 + (m_bIncludeCIOBNumber ? "T" : "F")
                 + CheckerTest.GetOptionString(m_cSplit2New);
        }

        private void SetOptions()
        {
            try
            {
                // A string from the notes or from a FULL or PARTIAL file match takes priority. The
                // registry and the defaults file are only consulted when this comes back empty.
                string sOptions = GetCheckerOptions();

                if (sOptions != string.Empty)
                {
                    // m_config is replaced before SetOptionsFromString runs, because that method
                    // starts reading at the m_nNextParameter this new object sets.
                    m_config = new ConfigurationObject(m_cSplit2New);
                    // The last argument is true only when GetCheckerOptions settled on a GENERIC
                    // match. That holds on this path and on the fallback path, since
                    // m_eProjectMatch keeps its value.
                    m_config.InitializeFromString(sOptions, m_project, m_eProjectMatch == ProjectMatch.GENERIC);
                    SetOptionsFromString(sOptions);
                    SetMenuCheckedItems();

                    TranslateConfig();
                    SetPPDate();
                    return;
                }

                string regSubKey = @"Software\Zenvilio\Schedule Inspector\MSP";
                RegistryKey regCU = Registry.CurrentUser;

                RegistryKey regKey;
                if (regCU != null)
                {
                    // The current-user key is opened writable, although only the
                    // UserDefaultSettings value is read from it. A missing key simply leaves
                    // sOptions empty.
                    regKey = regCU.OpenSubKey(regSubKey, true);

                    if (regKey != null)
                    {
                        object objOptions = regKey.GetValue(@"UserDefaultSettings");
                        // Only a string value is taken; any other registry value type is ignored.
                        if (objOptions is string)
                        {
                            sOptions = (string)objOptions;
                        }
                        regKey.Close();
                    }
                }

                if (sOptions == string.Empty)
                {
                    string fileName = Path.Combine(TopLevelObject.s_sLocalDir, @"ScheduleInspectorSystemDefaultSettings.txt");
                    if (File.Exists(fileName))
                    {
                        using (FileStream file = File.OpenRead(fileName))
                        {
                            using (TextReader reader = new StreamReader(file))
                            {
                                // The Peek guard matters here. Without it, ReadLine on an empty
                                // file would return null, which is not string.Empty, and the null
                                // would be passed on to InitializeFromString.
                                if (reader.Peek() >= 0)
                                {
                                    sOptions = reader.ReadLine();
                                }
                            }
                        }
                    }
                }

                // When no source yields settings, the current fields and menu state are left
                // unchanged.
                if (sOptions == string.Empty)
                {
                    return;
                }

                m_config = new ConfigurationObject(m_cSplit2New);
                m_config.InitializeFromString(sOptions, m_project, m_eProjectMatch == ProjectMatch.GENERIC);
                SetOptionsFromString(sOptions);
                SetMenuCheckedItems();

                TranslateConfig();
                SetPPDate();

            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "SI Set Options.");
            }
        }

        private void SetMenuCheckedItems()
        {
            runAutomaticallyToolStripMenuItem.Checked = m_bAutoRun;
            hideUncheckedTestsToolStripMenuItem.Checked = m_bHideUnchecked;
            includeDCMAMetricNumberToolStripMenuItem.Checked = m_bIncludeDCMANumber;
            includeCIOBMetricToolStripMenuItem.Checked = m_bIncludeCIOBNumber;

            menuStrip1.ShowItemToolTips = true;
            // The Trace menu depends on the licence feature flag, and its tooltip explains why it
            // is disabled.
            if (TopLevelObject.m_bFeature0)
            {
                TraceToolStripMenuItem.Enabled = true;
                TraceToolStripMenuItem.ToolTipText = "";
            }
            else
            {
                TraceToolStripMenuItem.Enabled = false;
                TraceToolStripMenuItem.ToolTipText = "Trace features not available with current License Key";
            }

        }

        /// <summary>
        /// Every call resets the stored line list, match index and match level. In the parameter
        /// file, a two-character line sets m_cSplit1 and the file's field separator. Every other
        /// line must split on m_cSplit1 into exactly a path and an options part. Each path is
        /// upper-cased, and only its first occurrence is kept. The file's field separator is
        /// replaced by m_cSplit2New before the line is stored.
        /// </summary>
        public string GetCheckerOptions()
        {
            m_listConfigStrings = new List<string>();

            m_nProjectIndex = -1;
            m_eProjectMatch = ProjectMatch.NONE;
            bool bFullMatch = false;
            bool bFormattedConfig = false;
            string sProjectPathUpper = m_project.FullName.ToUpper();
            // The leading backslash means a partial match needs the name to follow a folder
            // separator. For a project named "x.mpp", a stored path such as "D:\OTHER\X.MPP"
            // contains "\X.MPP" and matches.
            string sProjectNameUpper = String.Format("\\{0}", m_project.Name.ToUpper());

            Dictionary<string, int> namecheck = new Dictionary<string, int>();

            try
            {
                string sConfig = m_project.ProjectSummaryTask.Notes;
                // The eleven-character prefix is compared and cut, so the settings follow it.
                if (sConfig.Length > 11 && sConfig.Substring(0, 11) == @"ZenvilioSI:")
                {
                    sConfig = sConfig.Substring(11);
                    bFormattedConfig = true;
                }

                string fileNameParams = Path.Combine(
                                              TopLevelObject.s_sLocalDir,
                                              TopLevelObject.s_sParameterFileName);
                if (File.Exists(fileNameParams))
                {
                    using (FileStream file = File.OpenRead(fileNameParams))
                    {
                        using (TextReader reader = new StreamReader(file))
                        {
                            while (reader.Peek() >= 0)
                            {
                                string line = reader.ReadLine();
                                if (line == null || line == string.Empty)
                                {
                                }
                                else if (line.Length == 2)
                                {
                                    m_cSplit1 = line[0];
                                    m_cSplit2Old = line[1];
                                }
                                else
                                {
                                    string[] split = line.Split(m_cSplit1);
                                    if (split.Length == 2)
                                    {
                                        string sPath = split[0].ToUpper();
                                        if (namecheck.ContainsKey(sPath))
                                        {
                                        }
                                        else
                                        {
                                            namecheck.Add(sPath, 0);
                                            m_listConfigStrings.Add(line.Replace(m_cSplit2Old, m_cSplit2New));
                                            // A later line can still raise a PARTIAL match to
                                            // FULL. GENERIC only marks the first distinct path,
                                            // and only when nothing has matched yet.
                                            if (m_eProjectMatch < ProjectMatch.FULL && sPath == sProjectPathUpper)
                                            {
                                                m_eProjectMatch = ProjectMatch.FULL;
                                                m_nProjectIndex = m_listConfigStrings.Count - 1;
                                                bFullMatch = true;
                                            }
                                            else if (m_eProjectMatch < ProjectMatch.PARTIAL && sPath.Contains(sProjectNameUpper))
                                            {
                                                m_eProjectMatch = ProjectMatch.PARTIAL;
                                                m_nProjectIndex = m_listConfigStrings.Count - 1;
                                                bFullMatch = true;
                                            }
                                            else if (m_eProjectMatch == ProjectMatch.NONE)
                                            {
                                                m_eProjectMatch = ProjectMatch.GENERIC;
                                                m_nProjectIndex = m_listConfigStrings.Count - 1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (bFormattedConfig)
                {
                    return sConfig;
                }
                // A GENERIC match alone leaves bFullMatch false, so only a FULL or PARTIAL match
                // returns stored options.
                if (!bFullMatch || m_nProjectIndex < 0)
                {
                    return string.Empty;
                }
                // Lines were kept only when they split into exactly two parts, so index 1 is the
                // whole options text.
                return m_listConfigStrings[m_nProjectIndex].Split(m_cSplit1)[1];
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Get Inspector Options");
            }
            return string.Empty;
        }

        public void SaveCheckerOptions(string p_sOptions)
        {

            // Nothing is written unless settings changed and the user confirms. Answering No
            // discards the save for both the notes and the file.
            if (!m_bSettingsChanged)
            {
                return;
            }

            if (MessageBox.Show("Save changes to settings?", "Save Test Settings", MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }


            try
            {
                //for writing to projectsummarytask.notes
                string sConfig = m_project.ProjectSummaryTask.Notes;
                // The notes are overwritten only when empty or already carrying the prefix, so
                // unrelated user notes are left alone.
                if (sConfig.Length == 0 || sConfig.StartsWith(@"ZenvilioSI:", StringComparison.Ordinal))
                {
                    m_project.ProjectSummaryTask.Notes = @"ZenvilioSI:" + p_sOptions;
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Saving Schedule Inspector settings To ProjectSummaryTask Notes");

            }

            try
            {
                Directory.CreateDirectory(TopLevelObject.s_sLocalDir);

                using (TextWriter writer = File.CreateText(
                                              Path.Combine(TopLevelObject.s_sLocalDir,
                                              TopLevelObject.s_sParameterFileName)))
                {
                    try
                    {
                        // The header line records m_cSplit2New as the field separator, matching
                        // the stored lines. Those lines already had the old separator swapped for
                        // the new one when they were read.
                        writer.Write(m_cSplit1);
                        writer.WriteLine(m_cSplit2New);
                        // The current project's line is written first, so a later read finds it
                        // before any older duplicate of the same path.
                        writer.WriteLine(m_project.FullName+ m_cSplit1 + p_sOptions);
                    }
                    catch (Exception)
                    {
                    }
                    // Only the first MAX_PROJECT_PARAMETERS stored entries are examined. The entry
                    // that fully matched this project is skipped because the line above replaces
                    // it, while a partially matched entry is kept.
                    for (int i = 0; i < m_listConfigStrings.Count && i < MAX_PROJECT_PARAMETERS; ++i)
                    {
                        if (m_eProjectMatch != ProjectMatch.FULL || m_nProjectIndex != i)
                        {
                            writer.WriteLine(m_listConfigStrings[i]);
                        }
                    }
                    writer.Close();
                }

            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Save Inspector Options");
            }
        }

        /// <summary>
        /// Returns false when the version field is not "V5" or "V6", or when fields run out. Flags
        /// and tests already applied before that point keep their new values. A bad exclusion
        /// number makes int.Parse throw, which is caught and also returns false.
        /// </summary>
        private bool SetOptionsFromString(string p_s)
        {
            string sField = "start";
            try
            {
                string[] splittedParameters = p_s.Split(m_cSplit2New);
                if (splittedParameters[0] != "V5" && splittedParameters[0] != "V6")
                {
                    return false;
                }
                int nParameter = m_config.m_nNextParameter;
                if (nParameter < 0)
                {
                    return false;
                }
                // The flags field and at least one test field must follow the configuration
                // fields.
                if (splittedParameters.Length < nParameter + 2)
                {
                    return false;
                }

                // Each flag is read only if the field is long enough, so a short field such as "T"
                // changes only the hide flag. In "TxDFTF", T hides unchecked rows and x is the
                // sort column character. D sorts descending, F turns auto-run off, T includes the
                // DCMA number and F leaves out the CIOB number.
                sField = splittedParameters[nParameter++].Trim();
                if (sField.Length > 0)
                {
                    m_bHideUnchecked = sField[0] == 'T';
                }
                if (sField.Length > 1)
                {
                    m_nColumnCurrentSortOrder = MSPDataAccess.CharToNumber(sField[1]);
                }
                if (sField.Length > 2)
                {
                    m_eSortDirection = sField[2] == 'D' ? ListSortDirection.Descending : ListSortDirection.Ascending;
                }
                if (sField.Length > 3)
                {
                    m_bAutoRun = sField[3] == 'T';
                }
                if (sField.Length > 4)
                {
                    m_bIncludeDCMANumber = sField[4] == 'T';
                }
                if (sField.Length > 5)
                {
                    m_bIncludeCIOBNumber = sField[5] == 'T';
                }

                // An out-of-range sort column falls back to the sort-order column.
                if (m_nColumnCurrentSortOrder < 0 || m_nColumnCurrentSortOrder >= dataGridView1.ColumnCount)
                {
                    m_nColumnCurrentSortOrder = ColumnSortOrder.Index;
                }

                // Each test from SUMMARY_RELS up to enum value 30 takes three fields in order:
                // selection with exclusions, threshold, and goal.
                for (CheckerTest.Tests test = CheckerTest.Tests.SUMMARY_RELS; (int)test < 31; ++test)
                {
                    CheckerTest t = CheckerTest.GetTestObject(test);
                    if (nParameter >= splittedParameters.Length)
                    {
                        return false;
                    }
                    sField = splittedParameters[nParameter++].Trim();
                    // In a field such as "T12", the T selects the test and the digits after it
                    // become the exclusion number 12. An empty field deselects the test.
                    t.SetSelected(sField.Length > 0 && sField[0] == 'T');
                    if (sField.Length > 1)
                    {
                        t.SetExclusions(int.Parse(sField.Substring(1)));
                    }

                    if (nParameter >= splittedParameters.Length)
                    {
                        return false;
                    }
                    sField = splittedParameters[nParameter++].Trim();
                    t.SetThreshold(sField);
                    if (nParameter >= splittedParameters.Length)
                    {
                        return false;
                    }
                    sField = splittedParameters[nParameter++].Trim();
                    t.SetGoal(sField);
                }
                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Both grids are rebuilt together, one row per test in enum order, so row indexes line up
        /// between them. Each test is initialized before its texts are read.
        /// </summary>
        private void PopulateGrid()
        {
            dataGridView1.Rows.Clear();
            dataGridView2.Rows.Clear();
            for (CheckerTest.Tests test = CheckerTest.Tests.SUMMARY_RELS; (int)test < 31; ++test)
            {
                CheckerTest t = CheckerTest.GetTestObject(test);
                t.Initialize();
                int row = dataGridView1.Rows.Add();
                int row2 = dataGridView2.Rows.Add();
                DataGridViewRow dgRow = dataGridView1.Rows[row];
                // The Condition cell holds the test object itself, and DrawBody reads the test
                // back from this cell.
                dgRow.Cells[ColumnCondition.Index].Value = t;
                string sValue;
                // The exclusion and threshold cells are filled only when the test reports a value;
                // otherwise they stay empty.
                if (t.GetExclusionString(out sValue))
                {
                    dgRow.Cells[ColumnExclude.Index].Value = sValue;
                }
                if (t.GetThresholdString(out sValue))
                {
                    dgRow.Cells[ColumnThreshold.Index].Value = sValue;
                }
                dgRow.Cells[ColumnTest.Index].Value = t.Selected();
                dgRow.Cells[ColumnGoal.Index].Value = t.GetGoalString();
                Color c;
                dgRow.Cells[ColumnResult.Index].Value = t.GetResultText(CheckerTest.ResultFormat.BOTH, true, out c);
                dgRow.Cells[ColumnResult.Index].Style.BackColor = c;
                dgRow.Cells[ColumnResult.Index].Style.SelectionBackColor = c;
                dgRow.Cells[ColumnSortOrder.Index].Value = t.GetSortOrder();

                // The second grid only shows a one-based line number, the enum value plus one.
                dataGridView2.Rows[row2].Cells[ColumnLine.Index].Value = (int)test + 1;
            }
        }
    }
}
