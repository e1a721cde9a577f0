using System;
using System.Collections.Generic;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// One task of the network RiskAnalysis schedules: its links, calendar, progress and input
    /// data, and the dates of the current pass.
    ///
    /// Dates are Date minutes. A started task keeps its actual start as early start; its
    /// remaining work starts no earlier than the status date (time now) and, unless
    /// m_bIgnorePredsOnProgress, no earlier than its predecessors allow. A finished task keeps its
    /// actual dates. A summary task takes its dates from its children, and every child starts no
    /// earlier than its summary's predecessors allow and finishes no later than its summary's
    /// successors need.
    /// </summary>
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

        /// <summary>
        /// Progress override: once a task has started in sequence, its predecessors no longer
        /// drive it, and a finished task is no longer driven back by its successors.
        /// </summary>
        public static bool m_bIgnorePredsOnProgress;

        static int s_dateStatus = Date.EARLIEST;
        static int s_dateNow = Date.EARLIEST;

        MSP.Task m_task;
        int m_nUID;
        Calendar m_cal;
        List<Relationship> m_listPreds = new List<Relationship>();
        List<Relationship> m_listSuccs = new List<Relationship>();
        Activity m_parent;
        List<Activity> m_listChildren = new List<Activity>();

        bool m_bStarted;
        bool m_bFinished;
        // Foreign tasks, and unknown tasks links point to, keep the dates Project gives them.
        bool m_bFixed;
        int m_dateActualStart;
        int m_dateActualFinish;
        OOSStatus m_eOOSStatus;
        bool m_bStartInSequence;
        bool m_bFinishInSequence;

        // The deterministic remaining duration, and this iteration's.
        int m_nDuration;
        int m_nSample;
        Sampler m_sampler;
        string m_sLog = string.Empty;

        // Branching: the finish-to-start successors one of which is taken in each iteration.
        List<Relationship> m_listBranches;
        double[] m_arrBranchCumulative;
        Relationship m_relBranchTaken;

        double m_dCostActual;
        double m_dCostRemaining;
        double m_dCost;

        // The dates of the current pass.
        int m_dateES;
        int m_dateEF;
        int m_dateLS;
        int m_dateLF;
        int m_dateFreeLS;
        int m_dateFreeLF;
        // Where the remaining work of a started task begins: time now, or without a status date
        // the end of its actual duration; and in the current pass, what its links allow.
        int m_dateResumeBase;
        int m_dateResume;
        bool m_bActive;

        // Merge points: the link that drove the early start in the deterministic pass, and the
        // start that link alone gives in the current pass.
        Relationship m_relCurrent;
        Relationship m_relDriving;
        Relationship m_relDeterministicDriver;
        int m_dateFromDriver;

        public static void SetStaticVariables(MSP.Project p_project)
        {
            s_dateStatus = Date.DateTimeToDate(p_project.StatusDate);
            s_dateNow = Date.DateTimeToDate(p_project.ProjectStart);
            if (Date.IsValidMSPDate(s_dateStatus) && s_dateStatus > s_dateNow)
            {
                s_dateNow = s_dateStatus;
            }
        }

        public static int GetStatusDate()
        {
            return s_dateStatus;
        }

        /// <summary>
        /// A task that belongs to another project: the external tasks Project shows for links to
        /// other files.
        /// </summary>
        public static bool IsForeign(MSP.Task p_task)
        {
            object o = p_task.ExternalTask;
            return (o is bool) && (bool)o;
        }

        /// <summary>
        /// p_task may be null for a unique ID that a link names but no task of the project has;
        /// such an activity has no duration and stands at time now.
        /// </summary>
        public Activity(MSP.Task p_task, int p_nUID)
        {
            m_task = p_task;
            m_nUID = p_nUID;
            m_cal = (p_task == null) ? Calendar.GetElapsedCalendar() : Calendar.GetCalendar(p_task.Calendar);
            if (p_task == null)
            {
                m_bFixed = true;
                m_dateActualStart = s_dateNow;
                m_dateActualFinish = s_dateNow;
                return;
            }
            m_dateActualStart = Date.DateTimeToDate(p_task.ActualStart);
            m_dateActualFinish = Date.DateTimeToDate(p_task.ActualFinish);
            m_bStarted = Date.IsValidMSPDate(m_dateActualStart);
            m_bFinished = m_bStarted && Date.IsValidMSPDate(m_dateActualFinish);
            if (IsForeign(p_task))
            {
                m_bFixed = true;
                m_dateActualStart = Date.DateTimeToDate(p_task.Start);
                m_dateActualFinish = Date.DateTimeToDate(p_task.Finish);
            }
            if (m_bStarted)
            {
                m_dateResumeBase = Date.IsValidMSPDate(s_dateStatus) ? s_dateStatus : m_cal.AddLatest(m_dateActualStart, (int)p_task.ActualDuration);
            }
            m_nDuration = m_bFinished ? 0 : (int)p_task.RemainingDuration;
            m_nSample = m_nDuration;
            m_dCostRemaining = m_bFinished ? 0.0 : Convert.ToDouble(p_task.RemainingCost);
            m_dCostActual = Convert.ToDouble(p_task.Cost) - m_dCostRemaining;
        }

        public MSP.Task GetTask()
        {
            return m_task;
        }

        public int GetUniqueId()
        {
            return m_nUID;
        }

        public Calendar GetCalendar()
        {
            return m_cal;
        }

        public void AddPredecessor(Relationship p_rel)
        {
            m_listPreds.Add(p_rel);
        }

        public void AddSuccessor(Relationship p_rel)
        {
            m_listSuccs.Add(p_rel);
        }

        public List<Relationship> GetPredecessors()
        {
            return m_listPreds;
        }

        public List<Relationship> GetSuccessors()
        {
            return m_listSuccs;
        }

        public void SetParent(Activity p_parent)
        {
            m_parent = p_parent;
            p_parent.m_listChildren.Add(this);
        }

        public Activity GetParent()
        {
            return m_parent;
        }

        public bool GetIsStarted()
        {
            return m_bStarted;
        }

        public bool GetIsFinished()
        {
            return m_bFinished;
        }

        /// <summary>
        /// A task that started before its predecessors let it: its remaining work waits for them
        /// even under progress override, and a later finish does not move its start.
        /// </summary>
        public bool IsDiscontinuous()
        {
            return m_eOOSStatus == OOSStatus.OOS_STARTED;
        }

        /// <summary>
        /// A summary task with children in the network; its dates come from them.
        /// </summary>
        public bool IsTrueSummary()
        {
            return m_listChildren.Count > 0;
        }

        public bool IsParentOf(Activity p_act)
        {
            for (Activity act = p_act.m_parent; act != null; act = act.m_parent)
            {
                if (act == this)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsFixed()
        {
            return m_bFixed;
        }

        public void AddLog(string p_s)
        {
            if (m_sLog.Contains(p_s))
            {
                return;
            }
            m_sLog = (m_sLog.Length == 0) ? p_s : m_sLog + " " + p_s;
        }

        public string GetLog()
        {
            return m_sLog;
        }

        #region Input data

        public void SetSampler(Sampler p_sampler)
        {
            m_sampler = p_sampler;
        }

        public Sampler GetSampler()
        {
            return m_sampler;
        }

        /// <summary>
        /// Only tasks with remaining work and a distribution are drawn.
        /// </summary>
        public bool IsSampled()
        {
            return m_sampler is InversionSampler && !m_bFinished && !m_bFixed && !IsTrueSummary();
        }

        /// <summary>
        /// Reads the branching data "UID:percent,UID:percent" against this task's
        /// finish-to-start successors. Percentages that do not add up to 100 are scaled; a UID
        /// that is no such successor is reported and left out.
        /// </summary>
        public void SetBranching(string p_sBranching)
        {
            m_listBranches = null;
            if (p_sBranching.Length == 0)
            {
                return;
            }
            List<Relationship> listBranches = new List<Relationship>();
            List<double> listPercents = new List<double>();
            int nOffset = m_nUID - (m_nUID % TopLevelObject.SUBPROJECT_OFFSET);
            foreach (string sBranch in p_sBranching.Split(','))
            {
                string[] ss = sBranch.Split(':');
                int nUID;
                double dPercent;
                if (ss.Length != 2 || !int.TryParse(ss[0].Trim(), out nUID)
                    || !Sampler.ParsePercent(ss[1], out dPercent)
                    || dPercent < 0)
                {
                    AddLog("Branching data \"" + p_sBranching + "\" is not valid.");
                    return;
                }
                Relationship rel = m_listSuccs.Find(r => r.GetRelType() == MSP.PjTaskLinkType.pjFinishToStart && r.GetSuccessor().GetUniqueId() == nUID + nOffset);
                if (rel == null)
                {
                    AddLog("Branch to UID " + nUID + " is not a finish-to-start successor.");
                    continue;
                }
                listBranches.Add(rel);
                listPercents.Add(dPercent);
            }
            double dTotal = 0;
            foreach (double d in listPercents)
            {
                dTotal += d;
            }
            if (listBranches.Count < 2 || dTotal <= 0)
            {
                AddLog("Branching needs two or more finish-to-start successors.");
                return;
            }
            m_listBranches = listBranches;
            m_arrBranchCumulative = new double[listPercents.Count];
            double dSum = 0;
            for (int i = 0; i < listPercents.Count; i++)
            {
                dSum += listPercents[i] / dTotal;
                m_arrBranchCumulative[i] = dSum;
            }
        }

        #endregion

        #region Out of sequence progress

        /// <summary>
        /// Called for each link into this task with whether the predecessor has done what the
        /// link needs before this task starts.
        /// </summary>
        public void SetStartOOS(bool p_b)
        {
            m_bStartInSequence &= p_b;
        }

        /// <summary>
        /// Called for each link into this task with whether the predecessor has done what the
        /// link needs before this task finishes.
        /// </summary>
        public void SetFinishOOS(bool p_b)
        {
            m_bFinishInSequence &= p_b;
        }

        public void ResetOOS()
        {
            m_bStartInSequence = true;
            m_bFinishInSequence = true;
        }

        /// <summary>
        /// Once every link into the task has reported: a task that started (or finished) before
        /// its predecessors allowed is out of sequence. Returns the status its successors see.
        /// </summary>
        public OOSStatus CalculateOOSStatus()
        {
            if (!m_bStarted)
            {
                m_eOOSStatus = OOSStatus.OK_PLANNED;
            }
            else if (!m_bStartInSequence)
            {
                m_eOOSStatus = m_bFinished ? OOSStatus.OOS_FINISHED : OOSStatus.OOS_STARTED;
            }
            else if (m_bFinished)
            {
                m_eOOSStatus = m_bFinishInSequence ? OOSStatus.OK_FINISHED : OOSStatus.OOS_FINISHED;
            }
            else
            {
                m_eOOSStatus = OOSStatus.OK_STARTED;
            }
            if ((m_eOOSStatus == OOSStatus.OOS_STARTED || m_eOOSStatus == OOSStatus.OOS_FINISHED) && !IsTrueSummary())
            {
                AddLog(m_eOOSStatus == OOSStatus.OOS_STARTED ? "Started out of sequence." : "Finished out of sequence.");
            }
            return m_eOOSStatus;
        }

        #endregion

        #region Forward pass

        /// <summary>
        /// Clears the dates of a pass; p_bSample draws this iteration's duration and branch.
        /// </summary>
        public void StartPass(bool p_bSample)
        {
            m_nSample = m_nDuration;
            if (p_bSample && IsSampled())
            {
                m_nSample = Math.Max(0, m_sampler.GetSample(m_nDuration));
            }
            m_relBranchTaken = null;
            if (m_listBranches != null)
            {
                int i = 0;
                if (p_bSample)
                {
                    double d = Sampler.random.NextDouble();
                    while (i < m_arrBranchCumulative.Length - 1 && d >= m_arrBranchCumulative[i])
                    {
                        i++;
                    }
                }
                else
                {
                    // Without sampling the likeliest branch is taken.
                    for (int j = 1; j < m_arrBranchCumulative.Length; j++)
                    {
                        if (m_arrBranchCumulative[j] - m_arrBranchCumulative[j - 1] > m_arrBranchCumulative[i] - ((i > 0) ? m_arrBranchCumulative[i - 1] : 0.0))
                        {
                            i = j;
                        }
                    }
                }
                m_relBranchTaken = m_listBranches[i];
            }
            m_bActive = false;
            m_dateES = Date.EARLIEST;
            m_dateEF = Date.EARLIEST;
            m_dateResume = m_dateResumeBase;
            m_dateLS = int.MaxValue;
            m_dateLF = int.MaxValue;
            m_dateFreeLS = int.MaxValue;
            m_dateFreeLF = int.MaxValue;
            m_relDriving = null;
            m_relCurrent = null;
            m_dateFromDriver = Date.EARLIEST;
        }

        /// <summary>
        /// A link not taken by this task's branching leaves its successor alone.
        /// </summary>
        public bool IsLinkTaken(Relationship p_rel)
        {
            return m_relBranchTaken == null || p_rel == m_relBranchTaken || !m_listBranches.Contains(p_rel);
        }

        /// <summary>
        /// Forward pass of one link out of this task: the link gets this task's finish or start.
        /// </summary>
        public void PassForward(Relationship p_rel)
        {
            Activity actSucc = p_rel.GetSuccessor();
            actSucc.m_relCurrent = p_rel;
            p_rel.ForwardPass(p_rel.IsFX() ? m_dateEF : m_dateES);
            actSucc.m_relCurrent = null;
        }

        public void SetActive()
        {
            m_bActive = true;
        }

        public bool IsActive()
        {
            return m_bActive;
        }

        /// <summary>
        /// The date a link gives the start; only later dates count. A finished or fixed task
        /// keeps its dates, and a started one moves only its remaining work. For a summary task
        /// it is the earliest start of its children.
        /// </summary>
        public void SetEarlyStart(int p_date)
        {
            if (m_bFixed)
            {
                return;
            }
            if (IsTrueSummary())
            {
                m_dateES = Math.Max(m_dateES, p_date);
                return;
            }
            if (m_bFinished)
            {
                return;
            }
            if (m_relCurrent != null && m_relCurrent == m_relDeterministicDriver)
            {
                m_dateFromDriver = p_date;
            }
            if (m_bStarted)
            {
                m_dateResume = Math.Max(m_dateResume, p_date);
                return;
            }
            if (p_date > m_dateES)
            {
                m_dateES = p_date;
                m_relDriving = m_relCurrent;
            }
        }

        /// <summary>
        /// The date a link gives the finish; true when it moves the finish later.
        /// </summary>
        public bool SetEarlyFinish(int p_date)
        {
            if (m_bFixed || (m_bFinished && !IsTrueSummary()) || p_date <= m_dateEF)
            {
                return false;
            }
            m_dateEF = p_date;
            return true;
        }

        /// <summary>
        /// After a link moved the finish: the start (or the start of the remaining work) that
        /// gives that finish.
        /// </summary>
        public void SetEarlyStartFromEarlyFinish()
        {
            if (IsTrueSummary())
            {
                return;
            }
            SetEarlyStart(m_nSample == 0 ? m_dateEF : m_cal.AddLatest(m_dateEF, -m_nSample));
        }

        /// <summary>
        /// Early dates of a task without children, once every link into it has passed: its start
        /// is the latest of its links, its summary's start and time now.
        /// </summary>
        public void CalculateEarlyDates()
        {
            ActivateWithoutPredecessors();
            if (m_bFixed || m_bFinished)
            {
                m_dateES = m_dateActualStart;
                m_dateEF = m_dateActualFinish;
                return;
            }
            int dateStart;
            if (m_bStarted)
            {
                m_dateES = m_dateActualStart;
                dateStart = Math.Max(m_dateResume, m_dateActualStart);
            }
            else
            {
                if (m_nSample == 0)
                {
                    // A task without work stays at the moment its links give, as Project puts a
                    // milestone at its predecessor's finish and not at the next shift's start.
                    m_dateES = m_cal.AddEarliestSpecial(m_dateES, 0);
                }
                m_dateES = Math.Max(m_dateES, s_dateNow);
                if (m_parent != null)
                {
                    m_dateES = Math.Max(m_dateES, m_parent.m_dateES);
                }
                dateStart = m_dateES;
            }
            if (m_nSample > 0)
            {
                // Work starts at the next working minute of the calendar.
                dateStart = m_cal.AddLatest(dateStart, 0);
                if (!m_bStarted)
                {
                    m_dateES = dateStart;
                }
                m_dateEF = Math.Max(m_dateEF, m_cal.AddEarliest(dateStart, m_nSample));
            }
            else
            {
                m_dateEF = Math.Max(m_dateEF, dateStart);
            }
        }

        /// <summary>
        /// A task no link reaches takes part in the pass when its summary does.
        /// </summary>
        void ActivateWithoutPredecessors()
        {
            if (m_listPreds.Count == 0 && (m_parent == null || m_parent.m_bActive))
            {
                m_bActive = true;
            }
        }

        /// <summary>
        /// Start of a summary task, before its children: the latest of its links and its own
        /// summary's start. The children read it as their earliest start.
        /// </summary>
        public void CalculateSummaryStart()
        {
            ActivateWithoutPredecessors();
            if (m_parent != null)
            {
                m_dateES = Math.Max(m_dateES, m_parent.m_dateES);
            }
        }

        /// <summary>
        /// Dates of a summary task after its children: from the earliest start to the latest
        /// finish of its active children. It is active when one of them is.
        /// </summary>
        public void CalculateSummaryFinish()
        {
            int dateStart = int.MaxValue;
            int dateFinish = m_dateEF;
            bool bActive = false;
            foreach (Activity act in m_listChildren)
            {
                if (act.m_bActive)
                {
                    bActive = true;
                    dateStart = Math.Min(dateStart, act.m_dateES);
                    dateFinish = Math.Max(dateFinish, act.m_dateEF);
                }
            }
            m_bActive = bActive;
            if (bActive)
            {
                m_dateES = dateStart;
                m_dateEF = Math.Max(dateFinish, dateStart);
            }
        }

        public int GetEarlyStart()
        {
            return m_dateES;
        }

        public int GetEarlyFinish()
        {
            return m_dateEF;
        }

        #endregion

        #region Backward pass

        public void SetLateStart(int p_date)
        {
            m_dateLS = Math.Min(m_dateLS, p_date);
        }

        public void SetLateFinish(int p_date)
        {
            m_dateLF = Math.Min(m_dateLF, p_date);
        }

        public void SetLateFinishFromLateStart()
        {
            if (m_dateLS != int.MaxValue)
            {
                SetLateFinish(m_nSample == 0 ? m_dateLS : m_cal.AddEarliest(m_dateLS, m_nSample));
            }
        }

        public void SetFreeLateStart(int p_date)
        {
            m_dateFreeLS = Math.Min(m_dateFreeLS, p_date);
        }

        public void SetFreeLateFinish(int p_date)
        {
            m_dateFreeLF = Math.Min(m_dateFreeLF, p_date);
        }

        public void SetFreeLateFinishFromFreeLateStart()
        {
            if (m_dateFreeLS != int.MaxValue)
            {
                SetFreeLateFinish(m_nSample == 0 ? m_dateFreeLS : m_cal.AddEarliest(m_dateFreeLS, m_nSample));
            }
        }

        /// <summary>
        /// Late dates of a task without children, once every link out of it has passed back: its
        /// finish is the earliest its links, its summary and the project finish allow.
        /// </summary>
        public void CalculateLateDates(int p_dateProjectFinish)
        {
            LimitLateFinish(p_dateProjectFinish);
            if (m_bFixed || m_bFinished)
            {
                m_dateLS = m_dateES;
                m_dateLF = m_dateEF;
                m_dateFreeLF = m_dateEF;
                return;
            }
            if (m_nSample > 0)
            {
                // A finish at the start of a shift is the finish of the shift before.
                m_dateLF = m_cal.AddEarliest(m_dateLF, 0);
            }
            // For a started task this is the latest start of its remaining work.
            int dateLateStart = (m_nSample == 0) ? m_dateLF : m_cal.AddLatest(m_dateLF, -m_nSample);
            if (m_bStarted)
            {
                m_dateLS = dateLateStart;
            }
            else
            {
                SetLateStart(dateLateStart);
            }
        }

        /// <summary>
        /// The late finish the project finish and the summary allow; for a summary task, before
        /// its children read it as their latest finish.
        /// </summary>
        public void LimitLateFinish(int p_dateProjectFinish)
        {
            SetLateFinish(p_dateProjectFinish);
            SetFreeLateFinish(p_dateProjectFinish);
            if (m_parent != null)
            {
                SetLateFinish(m_parent.m_dateLF);
            }
        }

        /// <summary>
        /// Late dates of a summary task, after its children: from the earliest late start to the
        /// latest late finish among them.
        /// </summary>
        public void CalculateSummaryLateDates()
        {
            int dateLateFinish = int.MinValue;
            int dateFreeLateFinish = int.MinValue;
            foreach (Activity act in m_listChildren)
            {
                if (act.m_bActive)
                {
                    SetLateStart(act.m_dateLS);
                    dateLateFinish = Math.Max(dateLateFinish, act.m_dateLF);
                    dateFreeLateFinish = Math.Max(dateFreeLateFinish, act.m_dateFreeLF);
                }
            }
            if (dateLateFinish != int.MinValue)
            {
                SetLateFinish(dateLateFinish);
                SetFreeLateFinish(dateFreeLateFinish);
            }
            SetLateStart(m_dateLF);
        }

        /// <summary>
        /// Backward pass of one link into this task: the predecessor gets this task's start or
        /// finish, late for total slack and early for free slack. A link from an inactive task,
        /// or one its task's branching did not take, passes nothing.
        /// </summary>
        public void PassBackward(Relationship p_rel)
        {
            Activity actPred = p_rel.GetPredecessor();
            if (!m_bActive || !actPred.m_bActive || !actPred.IsLinkTaken(p_rel))
            {
                return;
            }
            if (p_rel.IsXF())
            {
                p_rel.BackwardPass(m_dateEF, m_dateLF, m_cal);
            }
            else
            {
                p_rel.BackwardPass(m_dateES, m_dateLS, m_cal);
            }
        }

        public int GetLateStart()
        {
            return m_dateLS;
        }

        public int GetLateFinish()
        {
            return m_dateLF;
        }

        /// <summary>
        /// A date of this task moved by working minutes: a start to a shift's start and a finish
        /// to a shift's finish. A task without work has one date for start and finish, which
        /// stays where the pass put it unless the minutes move it.
        /// </summary>
        public int MoveDate(int p_date, int p_nMinutes, bool p_bStart)
        {
            if (m_nDuration > 0)
            {
                return p_bStart ? m_cal.AddLatest(p_date, p_nMinutes) : m_cal.AddEarliest(p_date, p_nMinutes);
            }
            return (p_nMinutes == 0) ? p_date : m_cal.AddEarliest(p_date, p_nMinutes);
        }

        /// <summary>
        /// Working minutes from the early to the late finish.
        /// </summary>
        public int GetTotalSlack()
        {
            return m_cal.Subtract(m_dateLF, m_dateEF);
        }

        /// <summary>
        /// Working minutes the finish can move without moving a successor or the project finish.
        /// </summary>
        public int GetFreeSlack()
        {
            return m_cal.Subtract(m_dateFreeLF, m_dateEF);
        }

        /// <summary>
        /// Critical in this pass: unfinished, active, and without total slack.
        /// </summary>
        public bool IsCritical()
        {
            return m_bActive && !m_bFinished && !m_bFixed && GetTotalSlack() <= 0;
        }

        #endregion

        #region Merge points and cost

        /// <summary>
        /// A task whose start two or more links drive.
        /// </summary>
        public bool IsMergePoint()
        {
            return m_listPreds.Count > 1 && !m_bStarted && !IsTrueSummary();
        }

        /// <summary>
        /// After the deterministic pass: the link that drove the start then.
        /// </summary>
        public void KeepDeterministicDriver()
        {
            m_relDeterministicDriver = m_relDriving;
        }

        /// <summary>
        /// How much later the start is than the deterministically driving link alone makes it,
        /// in working minutes; -1 when that link did not reach the task in this pass.
        /// </summary>
        public int GetMergeDelay()
        {
            if (m_relDeterministicDriver == null || !Date.IsValidMSPDate(m_dateFromDriver))
            {
                return -1;
            }
            return Math.Max(0, m_cal.Subtract(m_dateES, Math.Max(m_dateFromDriver, s_dateNow)));
        }

        /// <summary>
        /// The cost of the pass: what is spent, and the remaining cost in proportion to the
        /// remaining duration drawn. A summary task costs what its active children cost.
        /// </summary>
        public void CalculateCost()
        {
            if (!m_bActive)
            {
                m_dCost = 0.0;
            }
            else if (IsTrueSummary())
            {
                m_dCost = 0.0;
                foreach (Activity act in m_listChildren)
                {
                    m_dCost += act.m_dCost;
                }
            }
            else
            {
                m_dCost = m_dCostActual + ((m_nDuration > 0) ? m_dCostRemaining * m_nSample / m_nDuration : m_dCostRemaining);
            }
        }

        public double GetCost()
        {
            return m_dCost;
        }

        public int GetSample()
        {
            return m_nSample;
        }

        #endregion
    }
}
