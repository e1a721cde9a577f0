/*
 * Builds a tree of Microsoft Project tasks in which each node holds one task and its child nodes.
 * Sort looks up each node's TaskSortData by task UniqueID, recurses into the children and then
 * orders each child list, so siblings are ordered while the outline is kept. FillSortColumn then
 * walks the tree depth-first and writes increasing numbers into a grid column for each mapped
 * task. Sort must run first, because FillSortColumn takes the order of children as it finds it.
 */
using System;
using System.Collections.Generic;
using MSP = Microsoft.Office.Interop.MSProject;
using System.Windows.Forms;
using System.ComponentModel;

namespace EvvoLix
{
    public class MSPTaskHierarchyNode : System.IComparable
    {
         public static MSP.Project s_project;

         private MSP.Task m_task;
         /// <summary>
         /// Kept in insertion order until Sort reorders it.
         /// </summary>
         private List<MSPTaskHierarchyNode> m_children;
         /// <summary>
         /// Set by Sort or FillSortColumn from the map; null for tasks the map lacks.
         /// </summary>
         private TaskSortData m_sortData;

        public MSPTaskHierarchyNode (MSP.Task p_task)
        {
            m_task = p_task;
            m_children = new List<MSPTaskHierarchyNode>();
        }
        
        public MSPTaskHierarchyNode AddNode (MSP.Task p_task)
        {
            MSPTaskHierarchyNode child = new MSPTaskHierarchyNode (p_task);
            m_children.Add (child);

            return child;
        }
        
        public override string ToString()
        {
            // Pre-order and flat: parent 1 with children 2 and 3 gives "1, 2, 3, ".
            string s = m_task.UniqueID.ToString() + ", ";
            if (m_children != null)
            {
                foreach (MSPTaskHierarchyNode node in m_children)
                {
                    s += node.ToString();
                }
            }
            
            return s;
        }

        int IComparable.CompareTo(object p_other)
        {
            // A node without sort data sorts before every node that has some, and equals another
            // node without data.
            if (m_sortData == null || m_sortData.m_sortValue == null)
                return ((p_other as MSPTaskHierarchyNode).m_sortData == null || (p_other as MSPTaskHierarchyNode).m_sortData.m_sortValue == null) ? 0 : -1;

            if ((p_other as MSPTaskHierarchyNode).m_sortData == null || (p_other as MSPTaskHierarchyNode).m_sortData.m_sortValue == null)
                return 1;

            return ((IComparable)m_sortData).CompareTo ((p_other as MSPTaskHierarchyNode).m_sortData);
        }

        public void Sort (Dictionary<int, TaskSortData> p_map)
        {
            try
            {
                // On a miss TryGetValue sets m_sortData to null, so an unmapped task sorts before
                // its mapped siblings.
                p_map.TryGetValue (m_task.UniqueID, out m_sortData);

                if (m_children == null)
                return;

                foreach (MSPTaskHierarchyNode node in m_children)
                {
                    node.Sort (p_map);
                }

                // Runs after the children's own subtrees are sorted, so every level ends up
                // ordered; List.Sort is not stable, so equal siblings may swap.
                m_children.Sort();
            }
            catch (Exception e)
            {
                // The error is caught here, so the parent's loop goes on with the remaining
                // siblings.
                TopLevelObject.ShowMessage (e.Message, "Hierarchy Node Sort");
            }
        }
        
        public void FillSortColumn (Dictionary<int, TaskSortData> p_map, DataGridViewColumn p_column, ListSortDirection p_direction, ref int p_nNextRowIndex)
        {
            try
            {
                // An unmapped task gets no number, and neither do any of its descendants.
                if (!p_map.TryGetValue (m_task.UniqueID, out m_sortData))
                return;

                // Adds a cell only when the row is exactly one cell short of the column index.
                if (p_column.Index == m_sortData.m_row.Cells.Count)
                    m_sortData.m_row.Cells.Add (new DataGridViewTextBoxCell());

                // Post-increment numbers a parent before its descendants: starting at 0, the
                // parent gets 0, its first child 1 and that child's child 2.
                m_sortData.m_row.Cells[p_column.Index].Value = p_nNextRowIndex++;

                if (m_children == null)
                return;
                
                // Reverses only the order of siblings; a parent still precedes its children.
                if (p_direction == ListSortDirection.Descending)
                {
                    for (int i=m_children.Count-1; i >= 0; i--)
                    {
                        m_children[i].FillSortColumn (p_map, p_column, p_direction, ref p_nNextRowIndex);
                    }
                }
                else
                {
                    for (int i=0; i < m_children.Count; i++)
                    {
                        m_children[i].FillSortColumn (p_map, p_column, p_direction, ref p_nNextRowIndex);
                    }
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage (e.Message, "Fill Sort Column");
            }
        }
    }
}
