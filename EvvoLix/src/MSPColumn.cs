/*
 * Wraps one standard schedule field as a grid column and turns each task's value for that field
 * into a display cell. The constructor copies the field and its data-type letter from a spec and
 * right-aligns cost and number columns. GetCell works in two stages: a switch on the field reads
 * the raw value from the task, then a switch on the letter wraps it as a date, duration, cost,
 * number or enum-text cell, or stores it as it is. For the name field, FormatName builds a second,
 * parent-qualified name that travels with the short name. IsNumeric and IsRightJustified report on
 * the column from the same letter.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Column for a standard schedule field; the MSP data type letter decides how each value is
    /// wrapped for display and sort.
    /// </summary>
    public class MSPColumn : ZenvilioColumn
    {
        /// <summary>
        /// Field this column reads. GetCell switches on it to choose the task property, and
        /// IsMSPNameField and IsMSPIDField compare against it.
        /// </summary>
        private PjField m_eField;
        /// <summary>
        /// Data-type letter taken from the spec. It picks the cell wrapper in GetCell and sets
        /// alignment, IsNumeric and IsRightJustified. It is kept apart from the inherited
        /// m_cDataType, which the constructor fixes for every instance.
        /// </summary>
        private char m_cMSPDataType;

        /// <summary>
        /// The spec supplies the field, header name and type letter. p_nIndex is stored as the
        /// column's index and is not checked here.
        /// </summary>
        public MSPColumn(int p_nIndex, MSPFieldSpec p_spec)
        {
            // Every column of this class reports 'M' through the inherited type field, whatever
            // the schedule field's own type. The finer distinction lives only in m_cMSPDataType.
            m_cDataType = 'M';
            m_nIndex = p_nIndex;
            m_eField = p_spec.m_eField;
            // The header gets the spec's name with an empty second part, so the header shows the
            // field name alone.
            SetHeaderText(p_spec.m_sName, String.Empty);
            m_cMSPDataType = p_spec.m_cDataType;

            // Cost ('C') and number ('N') values are right-aligned.
            switch (m_cMSPDataType)
            {
                case 'C':
                case 'N':
                    {
                        DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        break;
                    }
            }
        }

        public override bool IsMSPNameField()
        {
            // True only for the task name column. It is the one field whose cell value is an
            // MSPNameCell rather than a plain value.
            return (m_eField == PjField.pjTaskName);
        }

        public override bool IsMSPIDField()
        {
            // True only for the task ID column, which is read straight from Task.ID.
            return (m_eField == PjField.pjTaskID);
        }

        /// <summary>
        /// Reads the field straight from the task; a null task or null value gives an empty cell.
        /// </summary>
        public override DataGridViewCell GetCell(MSPDataAccess p_dataAccess, TaskCell p_taskCellValue)
        {
            // A fresh text cell is built on every call. Each early return hands it back with no
            // Value set, so the grid shows it blank.
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();

            // A tree node without a task returns the blank cell before any task property is read.
            if (p_taskCellValue.m_task == null)
            {
                return cell;
            }

            object oValue;

            // Each case reads one property into oValue as an object. Value types are boxed here,
            // so the type tests in the second switch decide which wrapper is used.
            switch (m_eField)
            {
                case PjField.pjTaskID:
                    {
                        // ID is boxed as an int. How it is shown depends on the letter the spec
                        // gave this column, not on the field.
                        oValue = p_taskCellValue.m_task.ID;
                        break;
                    }

                case PjField.pjTaskName:
                    {
                        // Holds both the short name and the subproject-qualified long name so the
                        // indent setting can choose at display time.
                        oValue = new MSPNameCell(p_taskCellValue.m_task.Name, FormatName(p_taskCellValue.m_task), p_taskCellValue.m_task.OutlineLevel);
                        break;
                    }

                case PjField.pjTaskUniqueID:
                    {
                        oValue = p_taskCellValue.m_task.UniqueID;
                        break;
                    }

                case PjField.pjTaskEarlyStart:
                    {
                        // Date properties are passed on as boxed objects. Under 'D' they are
                        // wrapped unchanged into DateCell.
                        oValue = p_taskCellValue.m_task.EarlyStart;
                        break;
                    }

                case PjField.pjTaskEarlyFinish:
                    {
                        oValue = p_taskCellValue.m_task.EarlyFinish;
                        break;
                    }

                case PjField.pjTaskLateStart:
                    {
                        oValue = p_taskCellValue.m_task.LateStart;
                        break;
                    }

                case PjField.pjTaskLateFinish:
                    {
                        oValue = p_taskCellValue.m_task.LateFinish;
                        break;
                    }

                case PjField.pjTaskTotalSlack:
                    {
                        oValue = p_taskCellValue.m_task.TotalSlack;
                        break;
                    }

                case PjField.pjTaskFreeSlack:
                    {
                        oValue = p_taskCellValue.m_task.FreeSlack;
                        break;
                    }

                case PjField.pjTaskDuration:
                    {
                        // Durations are read through GetField, which may give an int or a string;
                        // the 'U' branch handles both.
                        oValue = p_taskCellValue.m_task.GetField(PjField.pjTaskDuration);
                        break;
                    }

                case PjField.pjTaskRemainingDuration:
                    {
                        oValue = p_taskCellValue.m_task.GetField(PjField.pjTaskRemainingDuration);
                        break;
                    }

                case PjField.pjTaskPercentComplete:
                    {
                        oValue = p_taskCellValue.m_task.PercentComplete;
                        break;
                    }

                case PjField.pjTaskStatus:
                    {
                        oValue = p_taskCellValue.m_task.Status;
                        break;
                    }

                case PjField.pjTaskActualStart:
                    {
                        oValue = p_taskCellValue.m_task.ActualStart;
                        break;
                    }

                case PjField.pjTaskActualFinish:
                    {
                        oValue = p_taskCellValue.m_task.ActualFinish;
                        break;
                    }

                case PjField.pjTaskActualDuration:
                    {
                        oValue = p_taskCellValue.m_task.GetField(PjField.pjTaskActualDuration);
                        break;
                    }

                case PjField.pjTaskCost:
                    {
                        oValue = p_taskCellValue.m_task.Cost;
                        break;
                    }

                case PjField.pjTaskActualCost:
                    {
                        oValue = p_taskCellValue.m_task.ActualCost;
                        break;
                    }


                case PjField.pjTaskRemainingCost:
                    {
                        oValue = p_taskCellValue.m_task.RemainingCost;
                        break;
                    }

                case PjField.pjTaskBudgetCost:
                    {
                        oValue = p_taskCellValue.m_task.BudgetCost;
                        break;
                    }

                case PjField.pjTaskConstraintType:
                    {
                        // Cast to the enum so its name, not its number, reaches the 'E'
                        // formatting.
                        oValue = (PjConstraint)p_taskCellValue.m_task.ConstraintType;
                        break;
                    }

                case PjField.pjTaskConstraintDate:
                    {
                        oValue = p_taskCellValue.m_task.ConstraintDate;
                        break;
                    }

                case PjField.pjTaskPredecessors:
                    {
                        // The predecessor list comes back as the task's own text and is wrapped by
                        // whatever letter the spec set.
                        oValue = p_taskCellValue.m_task.Predecessors;
                        break;
                    }

                case PjField.pjTaskSuccessors:
                    {
                        oValue = p_taskCellValue.m_task.Successors;
                        break;
                    }

                case PjField.pjTaskResume:
                    {
                        oValue = p_taskCellValue.m_task.Resume;
                        break;
                    }

                case PjField.pjTaskBaselineStart:
                    {
                        oValue = p_taskCellValue.m_task.BaselineStart;
                        break;
                    }

                case PjField.pjTaskBaselineFinish:
                    {
                        oValue = p_taskCellValue.m_task.BaselineFinish;
                        break;
                    }

                case PjField.pjTaskBaselineDuration:
                    {
                        oValue = p_taskCellValue.m_task.BaselineDuration;
                        break;
                    }

                case PjField.pjTaskBaselineCost:
                    {
                        oValue = p_taskCellValue.m_task.BaselineCost;
                        break;
                    }

                case PjField.pjTaskCalendar:
                    {
                        oValue = p_taskCellValue.m_task.Calendar;
                        // The calendar property is passed on as returned.
                        break;
                    }

                case PjField.pjTaskSummary:
                    {
                        oValue = p_taskCellValue.m_task.Summary;
                        break;
                    }

                case PjField.pjTaskMilestone:
                    {
                        oValue = p_taskCellValue.m_task.Milestone;
                        break;
                    }

                case PjField.pjTaskParentTask:
                    {
                        // A top-level task shows parent 0; otherwise the parent's ID.
                        oValue = p_taskCellValue.m_task.OutlineParent;
                        if (oValue is Task)
                        {
                            // The is-test is false for null as well as for non-task objects, so a
                            // task with no outline parent also falls to 0.
                            oValue = ((Task)oValue).ID;
                        }
                        else
                        {
                            oValue = 0;
                        }
                        break;
                    }

                case PjField.pjTaskOutlineLevel:
                    {
                        oValue = p_taskCellValue.m_task.OutlineLevel;
                        break;
                    }

                case PjField.pjTaskFinishVariance:
                    {
                        oValue = p_taskCellValue.m_task.FinishVariance;
                        break;
                    }

                case PjField.pjTaskWBS:
                    {
                        oValue = p_taskCellValue.m_task.WBS;
                        break;
                    }

                case PjField.pjTaskCritical:
                    {
                        oValue = p_taskCellValue.m_task.Critical;
                        break;
                    }

                case PjField.pjTaskSubproject:
                    {
                        // Subproject and Project are passed through as returned. Under the default
                        // letter the grid shows them as they are.
                        oValue = p_taskCellValue.m_task.Subproject;
                        break;
                    }

                case PjField.pjTaskProject:
                    {
                        oValue = p_taskCellValue.m_task.Project;
                        break;
                    }

                case PjField.pjTaskExternalTask:
                    {
                        oValue = p_taskCellValue.m_task.ExternalTask;
                        break;
                    }

                case PjField.pjTaskUniquePredecessors:
                    {
                        oValue = p_taskCellValue.m_task.UniqueIDPredecessors;
                        break;
                    }

                case PjField.pjTaskUniqueSuccessors:
                    {
                        oValue = p_taskCellValue.m_task.UniqueIDSuccessors;
                        break;
                    }

                case PjField.pjTaskStart:
                    {
                        oValue = p_taskCellValue.m_task.Start;
                        break;
                    }

                case PjField.pjTaskFinish:
                    {
                        oValue = p_taskCellValue.m_task.Finish;
                        break;
                    }

                case PjField.pjTaskDeadline:
                    {
                        oValue = p_taskCellValue.m_task.Deadline;
                        break;
                    }

                default:
                    {
                        // Fields not listed here give an empty cell.
                        oValue = null;
                        break;
                    }
            }

            // Null from a property or from the default field branch stops here. No wrapper below
            // ever receives null, and the 'E' branch's ToString call depends on that.
            if (oValue == null)
            {
                return cell;
            }

            switch (m_cMSPDataType)
            {
                case 'D':
                    {
                        // DateCell takes the raw object, so any conversion from the boxed value
                        // happens inside DateCell.
                        cell.Value = new DateCell(oValue);
                        break;
                    }

                case 'U':
                    {
                        // Any duration that is neither int nor string leaves the cell empty.
                        if (oValue is int)
                        {
                            // The unboxing cast follows the int test, so it cannot throw.
                            int nDuration = (int)oValue;
                            cell.Value = new DurationCell(nDuration);
                        }
                        else if (oValue is string)
                        {
                            string sDuration = (string)oValue;
                            // The string form of a duration is handed over as text for
                            // DurationCell to handle.
                            cell.Value = new DurationCell(sDuration);
                        }
                        else
                        {
                            // This sets Value to null explicitly; it has the same effect as
                            // leaving the new cell untouched.
                            cell.Value = null;
                        }
                        break;
                    }

                case 'C':
                    {
                        // Costs come back as double; any other type leaves the cell empty.
                        if (oValue is double)
                        {
                            // A boxed float or decimal does not match double, so only a true
                            // double produces a CostCell.
                            cell.Value = new CostCell((double)oValue);
                        }
                        else
                        {
                            cell.Value = null;
                        }
                        break;
                    }

                case 'N':
                    {
                        // Goes through a double conversion so every numeric field compares as a
                        // NumberCell.
                        cell.Value = new NumberCell(MSPAddInDataPersister.GetMSPNumberAsDouble(oValue));
                        break;
                    }

                case 'E':
                    {
                        // The text passed is the enum member name for the ConstraintType cast. For
                        // a value that is not an enum, its ordinary ToString text is passed
                        // instead.
                        cell.Value = Formatting.FormatMSPEnum(oValue.ToString());
                        break;
                    }

                default:
                    {
                        // Any other letter stores the raw value. The grid then shows and compares
                        // it by its own runtime type.
                        cell.Value = oValue;
                        break;
                    }
            }

            return cell;
        }

        /// <summary>
        /// Tasks with UniqueID at or above 0x400000 are prefixed with the name of the first
        /// ancestor whose UniqueID is not positive, e.g. "Parent: Task".
        /// </summary>
        private string FormatName(Task p_task)
        {
            // The comparison is inclusive, so a task whose UniqueID equals the offset is also
            // qualified.
            if (p_task.UniqueID >= TopLevelObject.SUBPROJECT_OFFSET)
            {
                Task taskParent = p_task;
                // p_task's own UniqueID is at least the positive offset, so the loop runs at least
                // once. Example: a task "Design" under a parent "Phase 2" whose UniqueID is 0
                // stops at that parent.
                while (taskParent.UniqueID > 0)
                {
                    taskParent = taskParent.OutlineParent;
                }

                // With the example above, the result is "Phase 2: Design".
                return taskParent.Name + ": " + p_task.Name;
            }
            else
            {
                // Tasks below the offset keep their bare name, so both strings in MSPNameCell are
                // then the same.
                return p_task.Name;
            }
        }

        /// <summary>
        /// Strips a leading "pj" and splits camel case, e.g. "pjAsSoonAsPossible" becomes "As Soon
        /// As Possible".
        /// </summary>
        private string FormatMSPEnum(string p_s)
        {
            // The work is done on a copy of the reference; strings are immutable, so p_s is left
            // unchanged.
            string s = p_s;

            // The strict length test leaves the bare string "pj" as it is instead of reducing it
            // to an empty string.
            if ((s.Length > 2) && (s.Substring(0, 2) == "pj"))
            {
                s = s.Substring(2);
            }

            // Walks backwards so inserted spaces do not shift the characters still to be checked;
            // index 0 is never split.
            for (int i = (s.Length - 1); i > 0; i--)
            {
                // Char.IsUpper treats digits and punctuation as not upper, so they never start a
                // new word.
                if (Char.IsUpper(s[i]))
                {
                    s = s.Insert(i, " ");
                }
            }

            return s;
        }

        public override bool IsNumeric()
        {
            // Only cost and number count as numeric. Durations are excluded even though they are
            // wrapped in DurationCell.
            switch(m_cMSPDataType)
            {
                case 'C':
                case 'N':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Durations are right-aligned even though they do not count as numeric.
        /// </summary>
        public override bool IsRightJustified()
        {
            // Adds 'U' to the two letters the constructor right-aligns. Duration columns therefore
            // report right-justified here without getting that alignment in the constructor.
            switch(m_cMSPDataType)
            {
                case 'C':
                case 'N':
                case 'U':
                    return true;
                default:
                    return false;
            }
        }
    }
}
