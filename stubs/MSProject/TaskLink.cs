// Stands in for Microsoft Project: a link between two tasks, and the link text Project shows and reads
// ("2FS+3 days", "5SS-1 day", "7"; items separated by the culture's list separator).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A link from a predecessor to a successor of the same project, with its type and lag.
    /// </summary>
    public class TaskLink : TaskDependency
    {
        private static readonly string[] s_asTypes = { "FF", "FS", "SF", "SS" };

        public ProjectTask From { get; private set; }

        public ProjectTask To { get; private set; }

        public PjTaskLinkType Type { get; set; }

        /// <summary>The lag, in minutes and in the unit Project shows it.</summary>
        public DurationValue Lag { get; set; }

        private TaskLink(ProjectTask p_from, ProjectTask p_to)
        {
            From = p_from;
            To = p_to;
        }

        /// <summary>
        /// Links p_from to p_to, or changes the type and lag of the link already between them.
        /// </summary>
        internal static TaskLink Add(ProjectTask p_from, ProjectTask p_to, PjTaskLinkType p_eType, DurationValue p_lag)
        {
            if (p_from == p_to || p_from.m_bBlank || p_from.Owner != p_to.Owner)
            {
                throw new COMException("The tasks cannot be linked.");
            }

            TaskLink link = p_to.m_listPredecessors.Find(l => l.From == p_from);
            if (link == null)
            {
                link = new TaskLink(p_from, p_to);
                p_to.m_listPredecessors.Add(link);
                p_from.m_listSuccessors.Add(link);
            }

            link.Type = p_eType;
            link.Lag = p_lag;
            return link;
        }

        internal void Remove()
        {
            From.m_listSuccessors.Remove(this);
            To.m_listPredecessors.Remove(this);
        }

        /// <summary>
        /// The link text of one side of a task: the other tasks by ID or unique ID, with the link
        /// type unless it is finish-to-start without lag, and the lag when there is one.
        /// </summary>
        internal static string ListText(List<TaskLink> p_listLinks, bool p_bPredecessors, bool p_bUnique)
        {
            var sb = new StringBuilder();
            foreach (TaskLink link in p_listLinks)
            {
                ProjectTask other = p_bPredecessors ? link.From : link.To;
                if (sb.Length > 0)
                {
                    sb.Append(Separator);
                }

                sb.Append((p_bUnique ? other.UniqueID : other.ID).ToString(CultureInfo.CurrentCulture));
                bool bLag = link.Lag.WholeMinutes != 0;
                if (bLag || link.Type != PjTaskLinkType.pjFinishToStart)
                {
                    sb.Append(s_asTypes[(int)link.Type]);
                }

                if (bLag)
                {
                    sb.Append(link.Lag.Minutes < 0 ? "-" : "+");
                    sb.Append(DurationValue.Format(Math.Abs(link.Lag.Minutes), link.Lag.Units, other.Owner));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Replaces the predecessors of p_task with those the text names by unique ID. Nothing
        /// changes when an item names no task of the project or cannot be read.
        /// </summary>
        internal static void SetPredecessors(ProjectTask p_task, string p_sText)
        {
            ProjectDocument project = p_task.Owner;
            var listNew = new List<Tuple<ProjectTask, PjTaskLinkType, DurationValue>>();
            foreach (string sRaw in (p_sText ?? string.Empty).Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                string sItem = sRaw.Trim();
                int nDigits = 0;
                while (nDigits < sItem.Length && char.IsDigit(sItem[nDigits]))
                {
                    nDigits++;
                }

                if (nDigits == 0)
                {
                    throw new COMException("The link \"" + sItem + "\" is not valid.");
                }

                int nNumber = int.Parse(sItem.Substring(0, nDigits), CultureInfo.InvariantCulture);
                ProjectTask other = project.FindByUniqueID(nNumber);
                if (other == null || other.m_bBlank)
                {
                    throw new COMException("The task " + nNumber.ToString() + " of the link \"" + sItem + "\" does not exist.");
                }

                string sRest = sItem.Substring(nDigits).Trim();
                var eType = PjTaskLinkType.pjFinishToStart;
                if (sRest.Length >= 2 && char.IsLetter(sRest[0]))
                {
                    int nType = Array.IndexOf(s_asTypes, sRest.Substring(0, 2).ToUpperInvariant());
                    if (nType < 0)
                    {
                        throw new COMException("The link \"" + sItem + "\" is not valid.");
                    }

                    eType = (PjTaskLinkType)nType;
                    sRest = sRest.Substring(2).Trim();
                }

                if (sRest.Length > 0 && sRest[0] != '+' && sRest[0] != '-')
                {
                    throw new COMException("The link \"" + sItem + "\" is not valid.");
                }

                listNew.Add(Tuple.Create(other, eType, DurationValue.Parse(sRest, project)));
            }

            foreach (TaskLink link in p_task.m_listPredecessors.ToArray())
            {
                link.Remove();
            }

            foreach (var item in listNew)
            {
                Add(item.Item1, p_task, item.Item2, item.Item3);
            }
        }

        /// <summary>The culture's list separator, or a comma when it is longer than one character.</summary>
        internal static string Separator
        {
            get
            {
                string s = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                return s.Length == 1 ? s : ",";
            }
        }
    }
}
