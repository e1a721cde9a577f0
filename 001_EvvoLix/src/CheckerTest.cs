using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public abstract class CheckerTest
    {
        public enum Tests
        {
            SUMMARY_RELS,
            TASKMODE,
            SCHEDMODE,
            MODE,
        }

        public enum ResultFormat
        {
            BOTH,
        }

        public enum GoalType
        {
            EQ,
            LT,
            LE,
            GE,
            GT,
            EQPC,
            LTPC,
            LEPC,
            GEPC,
            GTPC,
        }

        protected CheckerTest(CheckerTest.Tests p_eTest)
        {
            throw new NotImplementedException();
        }

        public static uint[] s_testMasks;

        public static Checker s_checker;

        public static Color s_colorGreen;

        public static Color s_colorYellow;

        public static Color s_colorRed;

        public static List<CheckerRelationship> s_listPreds;

        public static CheckerTest GetTestObject(CheckerTest.Tests p_eTest)
        {
            throw new NotImplementedException();
        }

        public static bool CheckTest(uint p_uTestMask, CheckerTest.Tests p_eTest)
        {
            throw new NotImplementedException();
        }

        public static bool IsTestSelected(CheckerTest.Tests p_eTest)
        {
            throw new NotImplementedException();
        }

        public static List<CheckerTest> GetSelectedTestList()
        {
            throw new NotImplementedException();
        }

        public static string GetOptionString(char p_cSplit)
        {
            throw new NotImplementedException();
        }

        public static void InitializeResetableColumns(string p_sGTPoint95)
        {
            throw new NotImplementedException();
        }

        public static void InitializeResetableColumnsDCMA(string p_sGTPoint95)
        {
            throw new NotImplementedException();
        }

        protected int m_nTotal;

        protected int m_nCount;

        protected int m_nThreshold;

        protected int m_nGoal;

        protected CheckerTest.GoalType m_eGoalType;

        protected bool m_bCurrent;

        protected string FormText(string p_sText)
        {
            throw new NotImplementedException();
        }

        protected string GetGoalString(int p_nGoalDifference, CheckerTest.GoalType p_eGoalType)
        {
            throw new NotImplementedException();
        }

        protected void GetPredecessors(MSP.Task p_task, bool p_bForceRefresh)
        {
            throw new NotImplementedException();
        }

        public CheckerTest.Tests GetEnum()
        {
            throw new NotImplementedException();
        }

        public uint GetMask()
        {
            throw new NotImplementedException();
        }

        public bool GetCurrent()
        {
            throw new NotImplementedException();
        }

        public bool Selected()
        {
            throw new NotImplementedException();
        }

        public void SetSelected(bool p_bSelected)
        {
            throw new NotImplementedException();
        }

        public bool DecrementCount()
        {
            throw new NotImplementedException();
        }

        public bool Excluded(MSP.Task p_task, Checker p_inspector, bool p_bRequireBaseline)
        {
            throw new NotImplementedException();
        }

        public bool GetExclusionString(out string p_sText)
        {
            throw new NotImplementedException();
        }

        public bool SetExclusions(string p_sExclusions)
        {
            throw new NotImplementedException();
        }

        public bool SetExclusions(int p_nExclusions)
        {
            throw new NotImplementedException();
        }

        public bool GetThresholdString(out string p_sText)
        {
            throw new NotImplementedException();
        }

        public bool SetThreshold(int p_nThreshold)
        {
            throw new NotImplementedException();
        }

        public bool SetThreshold(string p_sThreshold)
        {
            throw new NotImplementedException();
        }

        public string GetGoalString()
        {
            throw new NotImplementedException();
        }

        public bool SetGoal(string p_sGoal)
        {
            throw new NotImplementedException();
        }

        public string GetResultText(CheckerTest.ResultFormat p_eFormat, bool p_b, out Color p_color)
        {
            throw new NotImplementedException();
        }

        public int GetRowNumber()
        {
            throw new NotImplementedException();
        }

        public void SetRowNumber(int p_nRow)
        {
            throw new NotImplementedException();
        }

        public int GetSortOrder()
        {
            throw new NotImplementedException();
        }

        public virtual bool CanFixAll()
        {
            throw new NotImplementedException();
        }

        public virtual string RequiredExclusions()
        {
            throw new NotImplementedException();
        }

        public virtual string AllowedExclusions()
        {
            throw new NotImplementedException();
        }

        public virtual uint GetRetestMask()
        {
            throw new NotImplementedException();
        }

        public virtual bool FixAll(Checker p_inspector)
        {
            throw new NotImplementedException();
        }

        public virtual string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            throw new NotImplementedException();
        }

        public virtual bool GetToolTipText(out string sToolTipText, Checker p_inspector)
        {
            throw new NotImplementedException();
        }

        public virtual bool UsesStatusDate()
        {
            throw new NotImplementedException();
        }

        public virtual bool UsesThreshold()
        {
            throw new NotImplementedException();
        }

        public virtual bool Enable(Checker p_inspector)
        {
            throw new NotImplementedException();
        }

        protected virtual bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            throw new NotImplementedException();
        }

        public virtual SITaskDetail.Tabs GetTab()
        {
            throw new NotImplementedException();
        }

        public virtual string GetDenomString()
        {
            throw new NotImplementedException();
        }

        public virtual string GetDetailHeader()
        {
            throw new NotImplementedException();
        }

        public virtual int GetDetailWidth()
        {
            throw new NotImplementedException();
        }

        public virtual object GetDetail(MSP.Task p_task, Checker p_inspector)
        {
            throw new NotImplementedException();
        }

        public virtual DataGridViewColumn GetSortColumn(SIDetail p_dlg, out ListSortDirection p_sortDirection)
        {
            throw new NotImplementedException();
        }

        public virtual void Initialize()
        {
            throw new NotImplementedException();
        }

        protected virtual string GetThresholdString()
        {
            throw new NotImplementedException();
        }
    }
}
