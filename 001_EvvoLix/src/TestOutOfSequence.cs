using System;
using System.Collections.Generic;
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
            if (GetOutOfSequenceLinks(p_task, p_inspector, p_bFromTaskDetail).Count > 0)
            {
                ++m_nCount;
                return true;
            }
            return false;
        }

        private List<CheckerRelationship> GetOutOfSequenceLinks(MSP.Task p_task, Checker p_inspector, bool p_bForceRefresh)
        {
            List<CheckerRelationship> list = new List<CheckerRelationship>();
            object oStart = p_task.ActualStart;
            object oFinish = p_task.ActualFinish;
            GetPredecessors(p_task, p_bForceRefresh);
            foreach (CheckerRelationship rel in s_listPreds)
            {
                MSP.Task pred = p_inspector.GetTaskFromUID(rel.GetUniqueID());
                if (pred == null)
                {
                    continue;
                }
                object oPredStart = pred.ActualStart;
                object oPredFinish = pred.ActualFinish;
                bool bOutOfSequence = false;
                switch (rel.GetRelType())
                {
                    case MSP.PjTaskLinkType.pjFinishToStart:
                        bOutOfSequence = Before(oStart, oPredFinish);
                        break;
                    case MSP.PjTaskLinkType.pjStartToStart:
                        bOutOfSequence = Before(oStart, oPredStart);
                        break;
                    case MSP.PjTaskLinkType.pjFinishToFinish:
                        bOutOfSequence = Before(oFinish, oPredFinish);
                        break;
                    case MSP.PjTaskLinkType.pjStartToFinish:
                        bOutOfSequence = Before(oFinish, oPredStart);
                        break;
                }
                if (bOutOfSequence)
                {
                    list.Add(rel);
                }
            }
            return list;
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
            return string.Join("; ", GetOutOfSequenceLinks(p_task, p_inspector, true));
        }
    }
}
