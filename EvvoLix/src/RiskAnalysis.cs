using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// The schedule network of a project and what is run on it.
    ///
    /// new RiskAnalysis(project, dataAccess) reads the network. Run(progressBar) then runs the
    /// Monte Carlo analysis: Options.s_nSimulations iterations (a fixed seed when
    /// Options.s_bUseFixedSeed), each drawing every remaining duration from the task's input data
    /// and scheduling the network forward and backward, and writes the results to the mapped
    /// fields. Cancel() stops it.
    ///
    /// new RiskAnalysis(project, checker).RunChecks(redundant, slack) instead makes one pass with
    /// the durations as they are, without input data, and tells the checker the delay each task
    /// absorbs (its total slack) and the links that other links already imply.
    /// </summary>
    public class RiskAnalysis
    {
        /// <summary>
        /// When the run started, as a Date; stamped into every histogram.
        /// </summary>
        public static int s_dateRun;

        public bool m_bCancelled;

        const int FIXED_SEED = 1;

        MSP.Project m_project;
        MSPDataAccess m_dataAccess;
        Checker m_checker;

        List<Activity> m_listActivities = new List<Activity>();
        Dictionary<int, Activity> m_mapActivities = new Dictionary<int, Activity>();
        Dictionary<Activity, int> m_mapIndices = new Dictionary<Activity, int>();
        Activity m_actProject;
        Activity m_actTarget;
        Activity m_actCostTarget;

        // The order in which the passes visit the network. Node 2i is activity i, or the start of
        // a summary activity i, whose finish is node 2i + 1.
        int[] m_arrOrder;
        int[] m_arrPosition;

        int m_nIterations;
        int m_nSampled;
        DateAccumulator[][] m_arrDates;
        DurationAccumulator[][] m_arrDateSpreads;
        DurationAccumulator[] m_arrFreeSlack;
        DurationAccumulator[] m_arrTotalSlack;
        DurationAccumulator[] m_arrMergeDelay;
        CostAccumulator[] m_arrCost;
        int[] m_arrActive;
        int[] m_arrCritical;
        int[] m_arrMerges;
        // Per sampled activity, the duration drawn in each iteration (-1 when inactive), and per
        // iteration the target's finish and cost, for the full sensitivity view.
        int[][] m_arrSamples;
        int[] m_arrTargetDates;
        int[] m_arrTargetCosts;

        /// <summary>
        /// Reads the project's network; the data access is where Run reads the input data and
        /// writes the results.
        /// </summary>
        public RiskAnalysis(MSP.Project p_project, MSPDataAccess p_dataAccess)
        {
            m_project = p_project;
            m_dataAccess = p_dataAccess;
            BuildNetwork();
        }

        /// <summary>
        /// For the schedule checker: the network only, run by RunChecks.
        /// </summary>
        public RiskAnalysis(MSP.Project p_project, Checker p_checker)
        {
            m_project = p_project;
            m_checker = p_checker;
            BuildNetwork();
        }

        public void Cancel()
        {
            m_bCancelled = true;
        }

        #region Network

        /// <summary>
        /// One activity per task (and one for the project summary task, UID 0), each under its
        /// outline parent, linked by the tasks' successor strings; then the order of the passes
        /// and the out-of-sequence progress.
        /// </summary>
        void BuildNetwork()
        {
            Activity.SetStaticVariables(m_project);
            MSP.Task taskProject = m_project.ProjectSummaryTask;
            m_actProject = AddActivity(new Activity(taskProject, 0));
            List<MSP.Task> listTasks = new List<MSP.Task>();
            foreach (MSP.Task task in m_project.Tasks)
            {
                if (task != null && task.UniqueID != 0 && !m_mapActivities.ContainsKey(task.UniqueID))
                {
                    listTasks.Add(task);
                    AddActivity(new Activity(task, task.UniqueID));
                }
            }
            foreach (MSP.Task task in listTasks)
            {
                Activity act = m_mapActivities[task.UniqueID];
                int nUID = task.UniqueID;
                Activity actParent;
                if (!m_mapActivities.TryGetValue(TopLevelObject.GetParentGlobalUniqueID(task, nUID - (nUID % TopLevelObject.SUBPROJECT_OFFSET)), out actParent) || actParent == act)
                {
                    actParent = m_actProject;
                }
                act.SetParent(actParent);
            }
            foreach (MSP.Task task in listTasks)
            {
                Activity act = m_mapActivities[task.UniqueID];
                string[] ss = Relationship.Split(task.UniqueIDSuccessors);
                for (int i = 0; i < ss.Length; i++)
                {
                    try
                    {
                        Relationship rel = new Relationship();
                        if (!rel.InitializeSucc(this, act, i, ss[i]))
                        {
                            act.AddLog("Link \"" + ss[i] + "\" names an unknown subproject.");
                        }
                        else if (rel.GetSuccessor() == act)
                        {
                            act.AddLog("Links to itself.");
                        }
                    }
                    catch (Exception)
                    {
                        act.AddLog("Link \"" + ss[i] + "\" could not be read.");
                    }
                }
            }
            SetOrder();
            SetOutOfSequence();
        }

        Activity AddActivity(Activity p_act)
        {
            m_mapIndices.Add(p_act, m_listActivities.Count);
            m_listActivities.Add(p_act);
            m_mapActivities[p_act.GetUniqueId()] = p_act;
            return p_act;
        }

        /// <summary>
        /// The activity of a global unique ID. With p_bCreate an ID no task has gets an activity
        /// without a task, so that a link to it still joins the network.
        /// </summary>
        public Activity GetActivityFromId(int p_nUID, bool p_bCreate)
        {
            Activity act;
            if (!m_mapActivities.TryGetValue(p_nUID, out act) && p_bCreate)
            {
                act = AddActivity(new Activity(null, p_nUID));
                act.SetParent(m_actProject);
            }
            return act;
        }

        public Activity GetActivityFromTask(MSP.Task p_task)
        {
            if (p_task == null)
            {
                return null;
            }
            Activity act;
            m_mapActivities.TryGetValue(p_task.UniqueID, out act);
            return act;
        }

        public int GetStatusDate()
        {
            return Activity.GetStatusDate();
        }

        int GetEntryNode(int p_nIndex)
        {
            return 2 * p_nIndex;
        }

        int GetExitNode(int p_nIndex)
        {
            return m_listActivities[p_nIndex].IsTrueSummary() ? 2 * p_nIndex + 1 : 2 * p_nIndex;
        }

        /// <summary>
        /// The node a link reaches: a summary's finish for a link to its finish, otherwise its
        /// start.
        /// </summary>
        int GetTargetNode(Relationship p_rel)
        {
            int nIndex = m_mapIndices[p_rel.GetSuccessor()];
            return (p_rel.IsXF() && p_rel.GetSuccessor().IsTrueSummary()) ? 2 * nIndex + 1 : 2 * nIndex;
        }

        /// <summary>
        /// Orders the nodes so that each comes after everything that drives it: a summary's start
        /// before its children, its children before its finish, a link's predecessor before its
        /// successor. Links out of a summary leave from its finish. Tasks in a loop of links are
        /// reported and placed after the rest in task order.
        /// </summary>
        void SetOrder()
        {
            int nNodes = 2 * m_listActivities.Count;
            List<int>[] arrEdges = new List<int>[nNodes];
            int[] arrInDegree = new int[nNodes];
            bool[] arrUsed = new bool[nNodes];
            for (int i = 0; i < nNodes; i++)
            {
                arrEdges[i] = new List<int>();
            }
            for (int i = 0; i < m_listActivities.Count; i++)
            {
                Activity act = m_listActivities[i];
                arrUsed[GetEntryNode(i)] = true;
                arrUsed[GetExitNode(i)] = true;
                if (act.IsTrueSummary())
                {
                    arrEdges[GetEntryNode(i)].Add(GetExitNode(i));
                }
                if (act.GetParent() != null)
                {
                    int nParent = m_mapIndices[act.GetParent()];
                    arrEdges[GetEntryNode(nParent)].Add(GetEntryNode(i));
                    arrEdges[GetExitNode(i)].Add(GetExitNode(nParent));
                }
                foreach (Relationship rel in act.GetSuccessors())
                {
                    arrEdges[GetExitNode(i)].Add(GetTargetNode(rel));
                }
            }
            for (int i = 0; i < nNodes; i++)
            {
                foreach (int n in arrEdges[i])
                {
                    arrInDegree[n]++;
                }
            }
            List<int> listOrder = new List<int>();
            Queue<int> queue = new Queue<int>();
            for (int i = 0; i < nNodes; i++)
            {
                if (arrUsed[i] && arrInDegree[i] == 0)
                {
                    queue.Enqueue(i);
                }
            }
            while (queue.Count > 0)
            {
                int n = queue.Dequeue();
                listOrder.Add(n);
                foreach (int nNext in arrEdges[n])
                {
                    if (--arrInDegree[nNext] == 0)
                    {
                        queue.Enqueue(nNext);
                    }
                }
            }
            for (int i = 0; i < nNodes; i++)
            {
                if (arrUsed[i] && arrInDegree[i] > 0)
                {
                    listOrder.Add(i);
                    m_listActivities[i / 2].AddLog("Is in a loop of links.");
                }
            }
            m_arrOrder = listOrder.ToArray();
            m_arrPosition = new int[nNodes];
            for (int i = 0; i < m_arrOrder.Length; i++)
            {
                m_arrPosition[m_arrOrder[i]] = i;
            }
        }

        /// <summary>
        /// Passes each task's progress along its links, so that a task started or finished before
        /// its predecessors allowed is out of sequence, as are the tasks waiting on it.
        /// </summary>
        void SetOutOfSequence()
        {
            foreach (Activity act in m_listActivities)
            {
                act.ResetOOS();
            }
            foreach (int nNode in m_arrOrder)
            {
                Activity act = m_listActivities[nNode / 2];
                if (nNode != GetExitNode(nNode / 2))
                {
                    continue;
                }
                Activity.OOSStatus eStatus = act.CalculateOOSStatus();
                foreach (Relationship rel in act.GetSuccessors())
                {
                    rel.ForwardPassOOS(eStatus, this);
                }
            }
        }

        /// <summary>
        /// Each task's distribution, branching and correlation from its input data. A task
        /// without input data keeps its duration; one whose data cannot be read too, with a log
        /// message.
        /// </summary>
        void ReadInputData()
        {
            Correlation.Reset();
            DataStrings ds = new DataStrings(m_dataAccess, null, false);
            foreach (Activity act in m_listActivities)
            {
                MSP.Task task = act.GetTask();
                if (task == null || act.IsFixed() || act.IsTrueSummary())
                {
                    continue;
                }
                ds.GetAllDataStrings(task);
                act.SetBranching(ds.GetBranchingData());
                if (ds.GetDistribution().Length == 0 || act.GetIsFinished())
                {
                    continue;
                }
                Sampler sampler = Sampler.CreateSamplerFromString(ds.GetDistribution());
                if (sampler == null)
                {
                    act.AddLog("Input data \"" + ds.GetDistribution() + "\" is not a valid distribution; the duration is fixed.");
                    continue;
                }
                double dPercent = 0.0;
                if (ds.GetCorrelationGroups().Length > 0
                    && !Sampler.ParsePercent(ds.GetCorrelationPercent(), out dPercent))
                {
                    act.AddLog("Correlation coefficient \"" + ds.GetCorrelationPercent() + "\" is not a number.");
                }
                sampler.SetCorrelation(Correlation.Register(ds.GetCorrelationGroups(), dPercent));
                act.SetSampler(sampler);
                if (sampler is InversionSampler)
                {
                    ((InversionSampler)sampler).InitializeSensitivity();
                }
            }
            m_actTarget = GetTarget(Options.s_nSensitivityTarget);
            m_actCostTarget = GetTarget(Options.s_nCostSensitivityTarget);
        }

        /// <summary>
        /// The task of a sensitivity target, given by its ID as the run dialog stores it and
        /// Form1 reads it; the project summary task for 0 or an ID no task has.
        /// </summary>
        Activity GetTarget(int p_nID)
        {
            foreach (Activity act in m_listActivities)
            {
                if (p_nID > 0 && act.GetTask() != null && act.GetTask().ID == p_nID)
                {
                    return act;
                }
            }
            return m_actProject;
        }

        #endregion

        #region Passes

        /// <summary>
        /// Early dates in the order of the network; with p_bSample each task's duration and branch
        /// are drawn first.
        /// </summary>
        void ForwardPass(bool p_bSample)
        {
            foreach (Activity act in m_listActivities)
            {
                act.StartPass(p_bSample);
            }
            foreach (int nNode in m_arrOrder)
            {
                int nIndex = nNode / 2;
                Activity act = m_listActivities[nIndex];
                if (act.IsTrueSummary())
                {
                    if (nNode == GetEntryNode(nIndex))
                    {
                        act.CalculateSummaryStart();
                        continue;
                    }
                    act.CalculateSummaryFinish();
                }
                else
                {
                    act.CalculateEarlyDates();
                }
                act.CalculateCost();
                if (!act.IsActive())
                {
                    continue;
                }
                foreach (Relationship rel in act.GetSuccessors())
                {
                    if (act.IsLinkTaken(rel))
                    {
                        act.PassForward(rel);
                    }
                }
            }
        }

        /// <summary>
        /// Late dates in the reverse order, from the project's early finish.
        /// </summary>
        void BackwardPass()
        {
            int dateFinish = m_actProject.GetEarlyFinish();
            for (int i = m_arrOrder.Length - 1; i >= 0; i--)
            {
                int nNode = m_arrOrder[i];
                int nIndex = nNode / 2;
                Activity act = m_listActivities[nIndex];
                bool bSummary = act.IsTrueSummary();
                if (!bSummary)
                {
                    act.CalculateLateDates(dateFinish);
                }
                else if (nNode == GetExitNode(nIndex))
                {
                    act.LimitLateFinish(dateFinish);
                }
                else
                {
                    act.CalculateSummaryLateDates();
                }
                foreach (Relationship rel in act.GetPredecessors())
                {
                    if (!bSummary || GetTargetNode(rel) == nNode)
                    {
                        act.PassBackward(rel);
                    }
                }
            }
        }

        /// <summary>
        /// One pass with the durations as they are; keeps which link drives each merge point.
        /// </summary>
        void DeterministicPass()
        {
            ForwardPass(false);
            BackwardPass();
            foreach (Activity act in m_listActivities)
            {
                act.KeepDeterministicDriver();
            }
        }

        #endregion

        #region Schedule checker

        /// <summary>
        /// One pass with the durations as they are. With p_bSlack the delay each task absorbs
        /// before the project finish moves, its total slack in minutes (none when negative),
        /// goes to Checker.RegisterTest12Slack; 0 marks the critical path. With p_bRedundant
        /// every link that a chain of other links already implies goes to
        /// Checker.RegisterRedundant. False when cancelled.
        /// </summary>
        public bool RunChecks(bool p_bRedundant, bool p_bSlack)
        {
            m_bCancelled = false;
            DeterministicPass();
            if (p_bSlack)
            {
                foreach (Activity act in m_listActivities)
                {
                    if (act.GetTask() != null && !act.IsFixed() && !act.IsTrueSummary())
                    {
                        m_checker.RegisterTest12Slack(act.GetUniqueId(), Math.Max(0, act.GetTotalSlack()));
                    }
                }
            }
            if (p_bRedundant)
            {
                int nCount = 0;
                foreach (Activity act in m_listActivities)
                {
                    foreach (Relationship rel in act.GetSuccessors())
                    {
                        if (++nCount % 100 == 0)
                        {
                            Application.DoEvents();
                        }
                        if (m_bCancelled)
                        {
                            return false;
                        }
                        if (IsRedundant(rel))
                        {
                            m_checker.RegisterRedundant(rel);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True when another chain of links from the predecessor to the successor gives at least
        /// what this link does. A chain may pass a task from its start to its finish (the finish
        /// is never before the start) but not back; it must leave the predecessor from the end
        /// this link leaves, or from the finish, and reach the successor at the end this link
        /// reaches, or at the start for a link to the finish; and its lags must add up to at least
        /// this link's lag.
        /// </summary>
        bool IsRedundant(Relationship p_rel)
        {
            Activity actPred = p_rel.GetPredecessor();
            Activity actSucc = p_rel.GetSuccessor();
            if (actPred == actSucc)
            {
                return false;
            }
            int nLastPosition = m_arrPosition[GetTargetNode(p_rel)];
            // A state is an activity index times 2 plus 1 at its finish; the value is the most
            // lag a chain to it has.
            Dictionary<int, int> mapBest = new Dictionary<int, int>();
            Stack<int> stack = new Stack<int>();
            int nPred = m_mapIndices[actPred];
            mapBest[2 * nPred + 1] = 0;
            stack.Push(2 * nPred + 1);
            if (!p_rel.IsFX())
            {
                mapBest[2 * nPred] = 0;
                stack.Push(2 * nPred);
            }
            while (stack.Count > 0)
            {
                int nState = stack.Pop();
                int nIndex = nState / 2;
                bool bAtFinish = (nState % 2) == 1;
                int nLag = mapBest[nState];
                int nPosition = m_arrPosition[GetExitNode(nIndex)];
                foreach (Relationship rel in m_listActivities[nIndex].GetSuccessors())
                {
                    if (rel == p_rel || (bAtFinish && !rel.IsFX()))
                    {
                        continue;
                    }
                    int nTarget = GetTargetNode(rel);
                    if (m_arrPosition[nTarget] <= nPosition || m_arrPosition[nTarget] > nLastPosition)
                    {
                        continue;
                    }
                    int nNext = 2 * m_mapIndices[rel.GetSuccessor()] + (rel.IsXF() ? 1 : 0);
                    int nNextLag = nLag + rel.GetLag();
                    if (rel.GetSuccessor() == actSucc && (p_rel.IsXF() || !rel.IsXF()) && nNextLag >= p_rel.GetLag())
                    {
                        return true;
                    }
                    int nBest;
                    if (!mapBest.TryGetValue(nNext, out nBest) || nNextLag > nBest)
                    {
                        mapBest[nNext] = nNextLag;
                        stack.Push(nNext);
                    }
                }
            }
            return false;
        }

        #endregion

        #region Monte Carlo analysis

        /// <summary>
        /// Runs Options.s_nSimulations iterations and writes the results. The progress bar, when
        /// given, shows the iterations done, and the window's events are processed between
        /// iterations so that Cancel can be clicked. False when cancelled or failed; nothing is
        /// written then.
        /// </summary>
        public bool Run(ProgressBar p_progressBar)
        {
            m_bCancelled = false;
            try
            {
                int nIterations = Math.Max(1, Options.s_nSimulations);
                Sampler.InitializeRandom(Options.s_bUseFixedSeed ? FIXED_SEED : -1);
                s_dateRun = Date.DateTimeToDate(DateTime.Now);
                RenteroTimer.Reset();
                ReadInputData();
                DeterministicPass();
                CreateAccumulators(nIterations);
                if (p_progressBar != null)
                {
                    p_progressBar.Minimum = 0;
                    p_progressBar.Maximum = nIterations;
                    p_progressBar.Value = 0;
                }
                m_nIterations = 0;
                for (int i = 0; i < nIterations; i++)
                {
                    if (p_progressBar != null)
                    {
                        p_progressBar.Value = i;
                        Application.DoEvents();
                    }
                    if (m_bCancelled)
                    {
                        return false;
                    }
                    Correlation.NewIteration();
                    ForwardPass(true);
                    BackwardPass();
                    Accumulate(i);
                    m_nIterations++;
                }
                if (p_progressBar != null)
                {
                    p_progressBar.Value = nIterations;
                }
                WriteResults();
                return true;
            }
            catch (Exception ex)
            {
                TopLevelObject.ShowMessage(ex.Message, "Risk Analysis");
                return false;
            }
        }

        /// <summary>
        /// The accumulators of each activity. A histogram is kept only where its field is
        /// mapped; dates are measured from the deterministic pass's dates.
        /// </summary>
        void CreateAccumulators(int p_nIterations)
        {
            int n = m_listActivities.Count;
            m_arrDates = new DateAccumulator[4][];
            m_arrDateSpreads = new DurationAccumulator[4][];
            for (int k = 0; k < 4; k++)
            {
                m_arrDates[k] = new DateAccumulator[n];
                m_arrDateSpreads[k] = new DurationAccumulator[n];
            }
            m_arrFreeSlack = new DurationAccumulator[n];
            m_arrTotalSlack = new DurationAccumulator[n];
            m_arrMergeDelay = new DurationAccumulator[n];
            m_arrCost = new CostAccumulator[n];
            m_arrActive = new int[n];
            m_arrCritical = new int[n];
            m_arrMerges = new int[n];
            m_arrSamples = new int[n][];
            m_arrTargetDates = new int[p_nIterations];
            m_arrTargetCosts = new int[p_nIterations];
            m_nSampled = 0;
            for (int j = 0; j < n; j++)
            {
                Activity act = m_listActivities[j];
                int[] arrReferences = { act.GetEarlyStart(), act.GetEarlyFinish(), act.GetLateStart(), act.GetLateFinish() };
                for (int k = 0; k < 4; k++)
                {
                    m_arrDates[k][j] = new DateAccumulator(IsMapped(MSPDataAccess.TextFields.HIST_ES + k), arrReferences[k]);
                    m_arrDateSpreads[k][j] = new DurationAccumulator(false);
                }
                m_arrFreeSlack[j] = new DurationAccumulator(IsMapped(MSPDataAccess.TextFields.HIST_FF));
                m_arrTotalSlack[j] = new DurationAccumulator(IsMapped(MSPDataAccess.TextFields.HIST_TF));
                m_arrMergeDelay[j] = new DurationAccumulator(false);
                m_arrCost[j] = new CostAccumulator(IsMapped(MSPDataAccess.TextFields.HIST_COST));
                if (act.IsSampled())
                {
                    m_arrSamples[j] = new int[p_nIterations];
                    m_nSampled++;
                }
            }
        }

        bool IsMapped(MSPDataAccess.TextFields p_eField)
        {
            return m_dataAccess.IsTextFieldMapped(p_eField);
        }

        /// <summary>
        /// Adds one iteration's dates, slacks, cost, criticality and merge delay of every active
        /// activity, and its draw against the target's finish and cost for sensitivity.
        /// </summary>
        void Accumulate(int p_nIteration)
        {
            int dateTarget = m_actTarget.IsActive() ? m_actTarget.GetEarlyFinish() : m_actProject.GetEarlyFinish();
            double dCostTarget = m_actCostTarget.GetCost();
            m_arrTargetDates[p_nIteration] = dateTarget;
            m_arrTargetCosts[p_nIteration] = (int)Math.Round(dCostTarget);
            for (int j = 0; j < m_listActivities.Count; j++)
            {
                Activity act = m_listActivities[j];
                if (m_arrSamples[j] != null)
                {
                    m_arrSamples[j][p_nIteration] = act.IsActive() ? act.GetSample() : -1;
                }
                if (!act.IsActive())
                {
                    continue;
                }
                if (m_arrSamples[j] != null)
                {
                    ((InversionSampler)act.GetSampler()).UpdateSensitivity(dateTarget, dCostTarget);
                }
                m_arrActive[j]++;
                int[] arrValues = { act.GetEarlyStart(), act.GetEarlyFinish(), act.GetLateStart(), act.GetLateFinish() };
                for (int k = 0; k < 4; k++)
                {
                    m_arrDates[k][j].AddValue(arrValues[k]);
                    m_arrDateSpreads[k][j].AddValue(m_arrDates[k][j].DateToDuration(arrValues[k], act.GetCalendar()));
                }
                m_arrFreeSlack[j].AddValue(act.GetFreeSlack());
                m_arrTotalSlack[j].AddValue(act.GetTotalSlack());
                m_arrCost[j].AddValue((int)Math.Round(act.GetCost()));
                if (act.IsCritical())
                {
                    m_arrCritical[j]++;
                }
                if (act.IsMergePoint())
                {
                    int nDelay = act.GetMergeDelay();
                    if (nDelay >= 0)
                    {
                        m_arrMergeDelay[j].AddValue(nDelay);
                        m_arrMerges[j]++;
                    }
                }
            }
        }

        /// <summary>
        /// The duration drawn for the task in each iteration it was active, paired with the
        /// sensitivity target's finish (or, with p_bIsCost, the cost target's cost); null for a
        /// task that was not drawn.
        /// </summary>
        internal Spearman GetSensitivityData(MSP.Task p_task, bool p_bIsCost)
        {
            Activity act = GetActivityFromTask(p_task);
            if (act == null || m_arrSamples == null || m_arrSamples[m_mapIndices[act]] == null)
            {
                return null;
            }
            int[] arrSamples = m_arrSamples[m_mapIndices[act]];
            Spearman spearman = new Spearman();
            for (int i = 0; i < m_nIterations; i++)
            {
                if (arrSamples[i] >= 0)
                {
                    spearman.AddValuePair(arrSamples[i], p_bIsCost ? m_arrTargetCosts[i] : m_arrTargetDates[i]);
                }
            }
            return spearman;
        }

        #endregion

        #region Results

        /// <summary>
        /// Writes every task's results, the sensitivity field titles and the log, as one bulk
        /// update.
        /// </summary>
        void WriteResults()
        {
            m_dataAccess.StartBulkUpdate();
            try
            {
                for (int j = 0; j < m_listActivities.Count; j++)
                {
                    Activity act = m_listActivities[j];
                    if (act.GetTask() != null && !act.IsFixed())
                    {
                        WriteTaskResults(j);
                    }
                }
                m_dataAccess.SetSensitivityFieldNames(m_actTarget.GetTask());
                m_dataAccess.SetCostSensitivityFieldNames(m_actCostTarget.GetTask());
                string sLog = m_nIterations.ToString() + " iterations, " + m_nSampled.ToString() + " tasks drawn, "
                    + (Options.s_bUseFixedSeed ? "fixed seed" : "random seed") + ", writing took "
                    + (RenteroTimer.GetSpecialMilliseconds() / 1000.0).ToString("0.0") + " s.";
                if (m_actProject.GetLog().Length > 0)
                {
                    sLog = m_actProject.GetLog() + " " + sLog;
                }
                if (RenteroTimer.nCountExceptions > 0)
                {
                    sLog += " " + RenteroTimer.nCountExceptions.ToString() + " field accesses failed.";
                }
                m_dataAccess.SetTextField(m_actProject.GetTask(), MSPDataAccess.TextFields.LOG_MESSAGE, sLog);
            }
            finally
            {
                m_dataAccess.FinishBulkUpdate();
            }
        }

        void WriteTaskResults(int j)
        {
            Activity act = m_listActivities[j];
            MSP.Task task = act.GetTask();
            int nActive = m_arrActive[j];
            m_dataAccess.SetNumericField(task, MSPDataAccess.NumericFields.ACTIVE, Percent(nActive));
            m_dataAccess.SetNumericField(task, MSPDataAccess.NumericFields.CRITICAL, Percent(m_arrCritical[j]));
            if (act != m_actProject)
            {
                m_dataAccess.SetTextField(task, MSPDataAccess.TextFields.LOG_MESSAGE, act.GetLog());
            }
            if (nActive == 0)
            {
                ClearTaskResults(task);
                return;
            }
            string sMean, sSD;
            for (int k = 0; k < 4; k++)
            {
                // The mean is taken in working time from the deterministic date, so that it is a
                // working time of the task's calendar.
                int nMean;
                double dVariance;
                m_arrDateSpreads[k][j].GetMeanAndVariance(nActive, out nMean, out dVariance);
                int dateMean = act.MoveDate(m_arrDates[k][j].GetReference(), nMean, k % 2 == 0);
                m_dataAccess.SetDateField(task, MSPDataAccess.DateFields.MEAN_ES + k, Date.DateToDateTime(dateMean));
                m_arrDateSpreads[k][j].GetDurationMeanAndSD(nActive, out sMean, out sSD);
                m_dataAccess.SetDurationField(task, MSPDataAccess.DurationFields.SDEV_ES + k, sSD);
                if (IsMapped(MSPDataAccess.TextFields.HIST_ES + k))
                {
                    m_dataAccess.SetTextField(task, MSPDataAccess.TextFields.HIST_ES + k, m_arrDates[k][j].GetHistogramData(nActive));
                }
            }
            m_arrFreeSlack[j].GetDurationMeanAndSD(nActive, out sMean, out sSD);
            m_dataAccess.SetDurationField(task, MSPDataAccess.DurationFields.MEAN_FF, sMean);
            m_dataAccess.SetDurationField(task, MSPDataAccess.DurationFields.SDEV_FF, sSD);
            m_arrTotalSlack[j].GetDurationMeanAndSD(nActive, out sMean, out sSD);
            m_dataAccess.SetDurationField(task, MSPDataAccess.DurationFields.MEAN_TF, sMean);
            m_dataAccess.SetDurationField(task, MSPDataAccess.DurationFields.SDEV_TF, sSD);
            if (IsMapped(MSPDataAccess.TextFields.HIST_FF))
            {
                m_dataAccess.SetTextField(task, MSPDataAccess.TextFields.HIST_FF, m_arrFreeSlack[j].GetHistogramData(nActive));
            }
            if (IsMapped(MSPDataAccess.TextFields.HIST_TF))
            {
                m_dataAccess.SetTextField(task, MSPDataAccess.TextFields.HIST_TF, m_arrTotalSlack[j].GetHistogramData(nActive));
            }
            if (m_arrMerges[j] > 0)
            {
                m_arrMergeDelay[j].GetDurationMeanAndSD(m_arrMerges[j], out sMean, out sSD);
                m_dataAccess.SetDurationField(task, MSPDataAccess.DurationFields.MERGE_DELAY, sMean);
            }
            else
            {
                m_dataAccess.SetDurationFieldEmpty(task, MSPDataAccess.DurationFields.MERGE_DELAY);
            }
            int nCostMean, nCostSD;
            m_arrCost[j].GetCostMeanAndSD(nActive, out nCostMean, out nCostSD);
            m_dataAccess.SetCostField(task, MSPDataAccess.CostFields.MEAN_COST, nCostMean);
            m_dataAccess.SetCostField(task, MSPDataAccess.CostFields.SDEV_COST, nCostSD);
            if (IsMapped(MSPDataAccess.TextFields.HIST_COST))
            {
                m_dataAccess.SetTextField(task, MSPDataAccess.TextFields.HIST_COST, m_arrCost[j].GetHistogramData(nActive));
            }
            WriteSensitivity(act, task);
        }

        /// <summary>
        /// From the fit of the target's finish and cost against the task's draws: the index (the
        /// correlation in percent, or its square with s_bSensitivityIndexUseSquare), the share of
        /// the target's variance the task explains, and the target's finish and cost at the
        /// task's optimistic and pessimistic ends. The shares and ends are written only where
        /// the correlation is significant.
        /// </summary>
        void WriteSensitivity(Activity p_act, MSP.Task p_task)
        {
            NewSensitivity sensitivity = (p_act.IsSampled()) ? ((InversionSampler)p_act.GetSampler()).GetSensitivity() : null;
            bool bScheduleOK = false, bCostOK = false;
            int nLowY = 0, nHighY = 0;
            double dLowC = 0, dHighC = 0, dPearson = 0, dCostPearson = 0, dSDRatio;
            if (sensitivity != null)
            {
                sensitivity.GetSensitivityValues(0, 1, out bScheduleOK, out nLowY, out nHighY, out bCostOK, out dLowC, out dHighC,
                    out dPearson, out dCostPearson, out dSDRatio);
            }
            double dIndex = NewSensitivity.s_bSensitivityIndexUseSquare ? dPearson * dPearson : dPearson;
            m_dataAccess.SetNumericField(p_task, MSPDataAccess.NumericFields.SENSITIVITY, Math.Round(100.0 * dIndex, 1));
            m_dataAccess.SetNumericField(p_task, MSPDataAccess.NumericFields.SCHED_VARIANCE, bScheduleOK ? Math.Round(100.0 * dPearson * dPearson, 1) : 0.0);
            m_dataAccess.SetNumericField(p_task, MSPDataAccess.NumericFields.COST_VARIANCE, bCostOK ? Math.Round(100.0 * dCostPearson * dCostPearson, 1) : 0.0);
            if (bScheduleOK)
            {
                m_dataAccess.SetDateField(p_task, MSPDataAccess.DateFields.SENS_OPT, Date.DateToDateTime(nLowY));
                m_dataAccess.SetDateField(p_task, MSPDataAccess.DateFields.SENS_PESS, Date.DateToDateTime(nHighY));
            }
            else
            {
                m_dataAccess.SetDateFieldEmpty(p_task, MSPDataAccess.DateFields.SENS_OPT);
                m_dataAccess.SetDateFieldEmpty(p_task, MSPDataAccess.DateFields.SENS_PESS);
            }
            if (bCostOK)
            {
                m_dataAccess.SetCostField(p_task, MSPDataAccess.CostFields.SENS_OPT, dLowC);
                m_dataAccess.SetCostField(p_task, MSPDataAccess.CostFields.SENS_PESS, dHighC);
            }
            else
            {
                m_dataAccess.SetCostFieldEmpty(p_task, MSPDataAccess.CostFields.SENS_OPT);
                m_dataAccess.SetCostFieldEmpty(p_task, MSPDataAccess.CostFields.SENS_PESS);
            }
        }

        /// <summary>
        /// A task no iteration reached keeps no results.
        /// </summary>
        void ClearTaskResults(MSP.Task p_task)
        {
            for (MSPDataAccess.DateFields e = MSPDataAccess.DateFields.MEAN_ES; e < MSPDataAccess.DateFields.DATEFIELD_COUNT; e++)
            {
                m_dataAccess.SetDateFieldEmpty(p_task, e);
            }
            for (MSPDataAccess.DurationFields e = MSPDataAccess.DurationFields.SDEV_ES; e < MSPDataAccess.DurationFields.DURNFIELD_COUNT; e++)
            {
                m_dataAccess.SetDurationFieldEmpty(p_task, e);
            }
            for (MSPDataAccess.NumericFields e = MSPDataAccess.NumericFields.SENSITIVITY; e < MSPDataAccess.NumericFields.NUMFIELD_COUNT; e++)
            {
                m_dataAccess.SetNumericFieldEmpty(p_task, e);
            }
            for (MSPDataAccess.CostFields e = MSPDataAccess.CostFields.MEAN_COST; e < MSPDataAccess.CostFields.COSTFIELD_COUNT; e++)
            {
                m_dataAccess.SetCostFieldEmpty(p_task, e);
            }
            for (MSPDataAccess.TextFields e = MSPDataAccess.TextFields.HIST_FIRST; e < MSPDataAccess.TextFields.HIST_COUNT; e++)
            {
                m_dataAccess.SetTextFieldEmpty(p_task, e);
            }
        }

        /// <summary>
        /// A count as a percentage of the iterations run, to one decimal.
        /// </summary>
        double Percent(int p_nCount)
        {
            return Math.Round(100.0 * p_nCount / m_nIterations, 1);
        }

        #endregion

        #region Selection

        /// <summary>
        /// The unique ID of the first selected task, the active cell's first when
        /// p_bActiveCellFirst; summary and foreign tasks are passed over when asked. -1 when none.
        /// </summary>
        public static int GetFirstSelectedTaskUniqueID(bool p_bNoSummary, bool p_bNoForeign, bool p_bActiveCellFirst)
        {
            List<MSP.Task> list = new List<MSP.Task>();
            if (p_bActiveCellFirst)
            {
                try
                {
                    MSP.Cell cell = TopLevelObject.GetApplication().ActiveCell;
                    if (cell != null)
                    {
                        list.Add(cell.Task);
                    }
                }
                catch (Exception)
                {
                    // No cell is active.
                }
            }
            list.AddRange(GetSelectedTaskList());
            foreach (MSP.Task task in list)
            {
                if (task == null || (p_bNoSummary && (bool)task.Summary) || (p_bNoForeign && Activity.IsForeign(task)))
                {
                    continue;
                }
                return task.UniqueID;
            }
            return -1;
        }

        /// <summary>
        /// The tasks of the active selection, blank rows as null; empty when nothing is selected.
        /// </summary>
        public static List<MSP.Task> GetSelectedTaskList()
        {
            List<MSP.Task> list = new List<MSP.Task>();
            try
            {
                MSP.Selection selection = TopLevelObject.GetApplication().ActiveSelection;
                if (selection != null && selection.Tasks != null)
                {
                    foreach (MSP.Task task in selection.Tasks)
                    {
                        list.Add(task);
                    }
                }
            }
            catch (Exception)
            {
                // The selection holds no tasks.
            }
            return list;
        }

        #endregion
    }
}
