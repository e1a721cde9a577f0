/*
 * Builds a tree of task nodes, where each node holds a project task (or null), a line number and
 * its children. Sort looks up each node's sort data by line number in a shared map, then orders
 * every child list by that data through CompareTo. FillSortColumn then walks the sorted tree depth
 * first and writes a running counter into each node's grid row at the sort column. It reverses the
 * child order for a descending sort, so the numbers follow the hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace EvvoLix
{
    public class TaskCell : IComparable
    {
        public Microsoft.Office.Interop.MSProject.Task m_task;
        public int m_nLine;
        public List<TaskCell> m_listChildren;
        public TaskSortData m_sortData;

        public TaskCell(Microsoft.Office.Interop.MSProject.Task p_task, int p_nLine)
        {
            m_task = p_task;
            m_nLine = p_nLine;
            m_listChildren = new List<TaskCell>();
        }

        public void AddChild(TaskCell p_tc)
        {
            m_listChildren.Add(p_tc);
        }

        public TaskCell AddChild(Microsoft.Office.Interop.MSProject.Task p_task, int p_nLine)
        {
            TaskCell tc = new TaskCell(p_task, p_nLine);
            m_listChildren.Add(tc);
            return tc;
        }

        public void AddChildren(List<TaskCell> p_list)
        {
            foreach (TaskCell tc in p_list)
            {
                m_listChildren.Add(tc);
            }
        }

        public override string ToString()
        {
            string s = m_nLine.ToString();
            foreach (TaskCell c in m_listChildren)
            {
                s += " (" + c.ToString() + ")";
            }
            return s;
        }

        public DurationCell GetIDCell()
        {
            return new DurationCell(m_task.ID, m_task.ID.ToString());
        }

        public int GetID()
        {
            if (m_task == null)
            {
                return -1;
            }

            return m_task.ID;
        }

        public void Sort(Dictionary<int, TaskSortData> p_map)
        {
            try
            {
                // The lookup runs before the early return, so leaves also get their sort data; a
                // missing key leaves m_sortData null, and CompareTo puts such nodes first.
                p_map.TryGetValue(m_nLine, out m_sortData);

                if ((m_listChildren == null) || (m_listChildren.Count == 0))
                {
                    return;
                }

                foreach (TaskCell tc in m_listChildren)
                {
                    tc.Sort(p_map);
                }

                // Each child's subtree is sorted before the children themselves are ordered;
                // List.Sort uses the CompareTo below.
                m_listChildren.Sort();
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Hierarchy Node Sort");
            }
        }

        public void FillSortColumn(Dictionary<int, TaskSortData> p_map, DataGridViewColumn p_column, ListSortDirection p_direction, ref int p_nNextRowIndex)
        {
            try
            {
                // Nodes with no entry in the map are skipped along with all their descendants, and
                // they take no counter value.
                if (!p_map.TryGetValue(m_nLine, out m_sortData))
                {
                    return;
                }

                // Adds one cell when the sort column sits just past the row's last cell, so the
                // write below has a target.
                if (p_column.Index == m_sortData.m_row.Cells.Count)
                {
                    m_sortData.m_row.Cells.Add(new DataGridViewTextBoxCell());
                }

                // The parent takes the counter before its children; for example, a parent given 5
                // with two children in ascending order leaves 6 and 7 to them, and the ref counter
                // carries on to the next sibling.
                m_sortData.m_row.Cells[p_column.Index].Value = p_nNextRowIndex++;

                if (m_listChildren == null)
                {
                    return;
                }

                // In descending order the children are visited last to first, but the parent is
                // still numbered before them.
                if (p_direction == ListSortDirection.Descending)
                {
                    for (int i = m_listChildren.Count - 1; i >= 0; i--)
                    {
                        m_listChildren[i].FillSortColumn(p_map, p_column, p_direction, ref p_nNextRowIndex);
                    }
                }
                else
                {
                    for (int i = 0; i < m_listChildren.Count; i++)
                    {
                        m_listChildren[i].FillSortColumn(p_map, p_column, p_direction, ref p_nNextRowIndex);
                    }
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Fill Sort Column");
            }
        }

        // Implementation of IComparable

        int IComparable.CompareTo(object p_other)
        {
            // Nodes with no sort value order before those that have one, and two such nodes are
            // equal.
            if ((m_sortData == null) || (m_sortData.m_sortValue == null))
            {
                return ((((TaskCell)p_other).m_sortData == null) || (((TaskCell)p_other).m_sortData.m_sortValue == null)) ? 0 : -1;
            }

            if ((((TaskCell)p_other).m_sortData == null) || (((TaskCell)p_other).m_sortData.m_sortValue == null))
            {
                return 1;
            }

            return ((IComparable)m_sortData).CompareTo(((TaskCell)p_other).m_sortData);
        }
    }
}
