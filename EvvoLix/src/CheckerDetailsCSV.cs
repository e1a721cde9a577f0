/*
 * Exports the checker's per-task detail results to a CSV file the user picks. The menu handler
 * asks for a path, and SaveDetailToCSV then walks the visible grid rows that have test results.
 * For each such row it calls SetDetailTasks to load the project tasks, the flag map and that row's
 * test mask into shared fields. It then writes one line per task whose flags share a bit with the
 * mask.
 */
using Microsoft.Office.Interop.MSProject;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;


namespace EvvoLix
{
    public partial class Checker : ZenvilioForm
    {
        private void saveDetailsToCSVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var save = new SaveFileDialog();
            save.OverwritePrompt = true;
            save.DefaultExt = "csv";
            save.AddExtension = true;
            if (save.ShowDialog() == DialogResult.OK)
            {
                SaveDetailToCSV(save.FileName, dataGridView1);
            }
        }

        void SaveDetailToCSV(string p_sFileName, DataGridView p_datagrid)
        {
            TextWriter tw;
            try
            {
                // If the file cannot be created, the error is shown with the file name and nothing
                // is written.
                tw = File.CreateText(p_sFileName);
            }
            catch (Exception ex)
            {
                TopLevelObject.ShowMessage(ex.Message, p_sFileName);
                return;
            }
            string sLine = string.Empty;
            string sDetail = string.Empty;
            CSVWriter.CreateDisplayIndexMap(p_datagrid, 0);
            sLine = "Task ID,Task UID,Taskname,Test Name,(Test Parameters),Value";
            tw.WriteLine(sLine);
            for (int i = 0; i < p_datagrid.RowCount; i++)
            {
                DataGridViewRow row = p_datagrid.Rows[i];
                if (!row.Visible)
                    continue;
                sLine = string.Empty;
                CheckerTest checkerTest = GetTestObject(i);
                if (!HasTestResults(i))
                {
                    continue;
                }
                // The loop below reads m_tasks, m_map and m_uMask, so this call must come first;
                // with a null flag map the fields keep their earlier values.
                SetDetailTasks(m_project.Tasks, m_mapUIDtoFlags, checkerTest.GetMask());
                uint uFlags;
                foreach (Task ptask in m_tasks)
                {
                    if (ptask == null)
                        continue;
                    if (!m_map.TryGetValue(ptask.UniqueID, out uFlags))
                        continue;
                    // A task is written only if its flags share a bit with the mask, e.g. flags
                    // 0b0110 and mask 0b0010 give 2, which is non-zero.
                    if ((uFlags & m_uMask) == 0)
                        continue;
                    // Commas in text fields are replaced so each value stays in one CSV column.
                    sLine = ptask.ID.ToString() + "," + ptask.UniqueID.ToString() + "," + ptask.Name.Replace(",", " ") + ",";
                    sLine += row.Cells[0].Value.ToString().Replace(",", " ") + ",";
                    sLine += ("(Threshold:" + row.Cells[2].Value?.ToString() + " / Exclusions:" + row.Cells[3].Value?.ToString() + " / Goal:" + row.Cells[4].Value?.ToString() + ")").Replace(",", ".");
                    sDetail = checkerTest.GetDetail(ptask, this).ToString();
                    // The detail column is added only when the detail differs from the task's
                    // unique ID text, so some lines have one field fewer.
                    if (sDetail != ptask.UniqueID.ToString())
                    {
                        sLine = sLine + "," + sDetail.Replace(",", ".");
                    }
                    tw.WriteLine(sLine);
                }
            }

            tw.Close();
        }

        public void SetDetailTasks(Tasks p_tasks, Dictionary<int, uint> p_map, uint p_uMask)
        {
            // A null map leaves the previous tasks, map and mask in place.
            if (p_map == null)
                return;
            m_tasks = p_tasks;
            m_map = p_map;
            m_uMask = p_uMask;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
