/*
 * Flags tasks that carry a hard date constraint and offers to strip constraints from the project.
 * Every task given to ApplyTestInternal adds to the total. Those whose constraint type is not one
 * of the four flexible kinds also add to the flagged count. GetDetail supplies the constraint
 * label and date shown for a task, falling back to its deadline. FixAll asks the user before
 * handing removal to the Checker.
 */
using System;
using Microsoft.Office.Interop.MSProject;
using System.Windows.Forms;

namespace EvvoLix
{
    public class TestConstraint : DCMATest
    {
        public TestConstraint(Tests p_eTest) 
            : base(p_eTest)
        {
        }

        public override bool CanFixAll()
        {
            return (true);
        }

        /// <summary>
        /// The returned mask is the bitwise OR of the s_testMasks entries for the TASKMODE,
        /// SCHEDMODE and MODE tests, each indexed by its Tests value.
        /// </summary>
        public override uint GetRetestMask()
        {
            return (s_testMasks[(int)Tests.TASKMODE] | s_testMasks[(int)Tests.SCHEDMODE] | s_testMasks[(int)Tests.MODE]);
        }

        public override bool FixAll(Checker p_inspector)
        {
            // Prompt to make sure that the user wants to delete all constraints
            DialogResult dr = MessageBox.Show(FormText("Are you sure you want to remove date constraints?"), "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            // If the user answered yes to the warning:
            // Then, attempt to delete all constraints
            // And, then return whether or not the removal worked
            return ((dr == System.Windows.Forms.DialogResult.Yes) && p_inspector.RemoveAllConstraints(this));
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            string sText = "Hard constraints";
            // When both flags are set the DCMA label wins, because the CIOB branch is an else-if.
            if (p_bDCMA)
            {
                sText += " (DCMA metric # 5)";
            }
            else if (p_bCIOB)
            {
                sText += " (CIOB metric # 5)";
            }

            return (sText);
        }

        protected override bool ApplyTestInternal(Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            // The total is raised before the type check, so every examined task counts toward the
            // denominator whether or not it is flagged.
            ++m_nTotal;
            // ASAP, ALAP, SNET and FNET pass. Any other value lands in default and is flagged,
            // such as SNLT, FNLT, MSO, MFO or a type not named here.
            switch ((PjConstraint)p_task.ConstraintType)
            {
                case PjConstraint.pjASAP:
                case PjConstraint.pjALAP:
                case PjConstraint.pjSNET:
                case PjConstraint.pjFNET:
                    {
                        return(false);
                    }
                default:
                    {
                        ++m_nCount;
                        return (true);
                    }
            }
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return (SITaskDetail.Tabs.DATES);
        }

        public override string GetDetailHeader()
        {
            return ("Constraint");
        }

        public override int GetDetailWidth()
        {
            return (120);
        }


        /// <summary>
        /// Only SNLT, FNLT, MSO and MFO get a constraint label with the task's ConstraintDate.
        /// Every other type, flexible ones included, falls through to the deadline check below.
        /// </summary>
        public override object GetDetail(Task p_task, Checker p_inspector)
        {
            object objTargetDateObject = null;
            switch ((PjConstraint)p_task.ConstraintType)
            {
                case PjConstraint.pjSNLT:
                    {
                        objTargetDateObject = new TargetDateObject("SNLT", p_task.ConstraintDate);
                        break;
                    }
                case PjConstraint.pjFNLT:
                    {
                        objTargetDateObject = new TargetDateObject("FNLT", p_task.ConstraintDate);
                        break;
                    }
                case PjConstraint.pjMSO:
                    {
                        objTargetDateObject = new TargetDateObject("MSO", p_task.ConstraintDate);
                        break;
                    }
                case PjConstraint.pjMFO:
                    {
                        objTargetDateObject = new TargetDateObject("MFO", p_task.ConstraintDate);
                        break;
                    }
            }
            if (objTargetDateObject == null)
            {
                // A task without a DateTime deadline gets a GenericDateObject built from null, so
                // the detail column always receives an object rather than null.
                if (p_task.Deadline is DateTime)
                {
                    objTargetDateObject = new TargetDateObject("Deadline", p_task.Deadline);
                }
                else
                {
                    objTargetDateObject = new GenericDateObject(null);
                }
            }
            return (objTargetDateObject);
        }
    }
}
