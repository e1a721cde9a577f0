/*
 * Flags tasks whose non-empty name is shared with another task. A map from name to count is built
 * over every task of the project on the first task of a run, because Initialize clears it. It is
 * built again on each call from the task detail. Each task is then looked up in it, and GetDetail
 * reads the same map.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags tasks whose name another task of the project also has. Names are counted over all
    /// tasks once per run; the fix renames the flagged tasks.
    /// </summary>
    public class TestDuplicateNames : CheckerTest
    {
        private Dictionary<string, int> m_mapNames;

        public TestDuplicateNames(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Duplicate task names";
        }

        public override bool CanFixAll()
        {
            return true;
        }

        public override bool FixAll(Checker p_inspector)
        {
            return p_inspector.FixDuplicateNames(this);
        }

        public override void Initialize()
        {
            base.Initialize();
            m_mapNames = null;
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            if (m_mapNames == null || p_bFromTaskDetail)
            {
                m_mapNames = new Dictionary<string, int>();
                foreach (MSP.Task task in p_inspector.GetProject().Tasks)
                {
                    // Null entries in the project's task collection are skipped and not counted.
                    if (task != null)
                    {
                        int n;
                        // TryGetValue leaves n at 0 for a new name, so three tasks named "Pour"
                        // end with a count of 3, and all three are flagged.
                        m_mapNames.TryGetValue(task.Name, out n);
                        m_mapNames[task.Name] = n + 1;
                    }
                }
            }
            ++m_nTotal;
            // An empty name is never flagged, however many tasks share it.
            if (p_task.Name.Length > 0 && m_mapNames[p_task.Name] > 1)
            {
                ++m_nCount;
                return true;
            }
            return false;
        }

        public override string GetDetailHeader()
        {
            return "# with Name";
        }

        public override object GetDetail(MSP.Task p_task, Checker p_inspector)
        {
            int n = 0;
            // Before any run the map is null, and the detail shows 0.
            if (m_mapNames != null)
            {
                m_mapNames.TryGetValue(p_task.Name, out n);
            }
            return n;
        }

        public override DataGridViewColumn GetSortColumn(SIDetail p_dlg, out ListSortDirection p_sortDirection)
        {
            // Descending order puts the most shared names first.
            p_sortDirection = ListSortDirection.Descending;
            return p_dlg.GetDetailColumn();
        }
    }
}
