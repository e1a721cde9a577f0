using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class Activity
    {
        public enum OOSStatus
        {
            OK_PLANNED,
            OK_STARTED,
            OK_FINISHED,
            OOS_STARTED,
            OOS_FINISHED,
        }

        public static bool m_bIgnorePredsOnProgress;

        public static void SetStaticVariables(MSP.Project p_project)
        {
            throw new NotImplementedException();
        }

        public static bool IsForeign(MSP.Task p_task)
        {
            throw new NotImplementedException();
        }

        public MSP.Task GetTask()
        {
            throw new NotImplementedException();
        }

        public int GetUniqueId()
        {
            throw new NotImplementedException();
        }

        public Calendar GetCalendar()
        {
            throw new NotImplementedException();
        }

        public void AddPredecessor(Relationship p_rel)
        {
            throw new NotImplementedException();
        }

        public void AddSuccessor(Relationship p_rel)
        {
            throw new NotImplementedException();
        }

        public bool GetIsStarted()
        {
            throw new NotImplementedException();
        }

        public bool GetIsFinished()
        {
            throw new NotImplementedException();
        }

        public bool IsDiscontinuous()
        {
            throw new NotImplementedException();
        }

        public bool IsTrueSummary()
        {
            throw new NotImplementedException();
        }

        public bool IsParentOf(Activity p_act)
        {
            throw new NotImplementedException();
        }

        public void SetActive()
        {
            throw new NotImplementedException();
        }

        public void SetEarlyStart(int p_date)
        {
            throw new NotImplementedException();
        }

        public bool SetEarlyFinish(int p_date)
        {
            throw new NotImplementedException();
        }

        public void SetEarlyStartFromEarlyFinish()
        {
            throw new NotImplementedException();
        }

        public void SetLateStart(int p_date)
        {
            throw new NotImplementedException();
        }

        public void SetLateFinish(int p_date)
        {
            throw new NotImplementedException();
        }

        public void SetLateFinishFromLateStart()
        {
            throw new NotImplementedException();
        }

        public void SetFreeLateStart(int p_date)
        {
            throw new NotImplementedException();
        }

        public void SetFreeLateFinish(int p_date)
        {
            throw new NotImplementedException();
        }

        public void SetFreeLateFinishFromFreeLateStart()
        {
            throw new NotImplementedException();
        }

        public void SetStartOOS(bool p_b)
        {
            throw new NotImplementedException();
        }

        public void SetFinishOOS(bool p_b)
        {
            throw new NotImplementedException();
        }
    }
}
