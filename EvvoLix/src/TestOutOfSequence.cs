using System;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags started tasks whose progress breaks a predecessor link: started before a
    /// finish-start predecessor finished or a start-start predecessor started, or finished before
    /// a finish-finish predecessor finished or a start-finish predecessor started. Only started
    /// tasks count in the total.
    /// </summary>
    public class TestOutOfSequence : CheckerTest
    {
        public TestOutOfSequence(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Out of sequence progress";
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            if (!(p_task.ActualStart is DateTime))
            {
                return false;
            }
            ++m_nTotal;
            GetPredecessors(p_task, p_bFromTaskDetail);
            foreach (CheckerRelationship rel in s_listPreds)
            {
                if (FlagsLink(rel, p_task, p_inspector))
                {
                    ++m_nCount;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A link whose predecessor has not reached, by its actual dates, the point where the
        /// link lets the task's actual start or finish happen.
        /// </summary>
        protected override bool FlagsLink(CheckerRelationship p_rel, MSP.Task p_task, Checker p_inspector)
        {
            MSP.Task pred = p_inspector.GetTaskFromUID(p_rel.GetUniqueID());
            if (pred == null)
            {
                return false;
            }
            switch (p_rel.GetRelType())
            {
                case MSP.PjTaskLinkType.pjFinishToStart:
                    return Before(p_task.ActualStart, pred.ActualFinish);
                case MSP.PjTaskLinkType.pjStartToStart:
                    return Before(p_task.ActualStart, pred.ActualStart);
                case MSP.PjTaskLinkType.pjFinishToFinish:
                    return Before(p_task.ActualFinish, pred.ActualFinish);
                default:
                    return Before(p_task.ActualFinish, pred.ActualStart);
            }
        }

        /// <summary>
        /// True when the successor's actual date exists and the predecessor's does not yet, or
        /// lies later.
        /// </summary>
        private static bool Before(object p_oSuccessor, object p_oPredecessor)
        {
            return p_oSuccessor is DateTime && (!(p_oPredecessor is DateTime) || (DateTime)p_oPredecessor > (DateTime)p_oSuccessor);
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return SITaskDetail.Tabs.PREDECESSORS;
        }

        public override string GetDenomString()
        {
            return " started tasks";
        }

        public override string GetDetailHeader()
        {
            return "Links";
        }

        public override int GetDetailWidth()
        {
            return 120;
        }

        public override object GetDetail(MSP.Task p_task, Checker p_inspector)
        {
            return GetFlaggedLinks(p_task, p_inspector);
        }
    }
}
