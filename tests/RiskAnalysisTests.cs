using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvvoLix;
using Microsoft.Office.Interop.MSProject;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Monte Carlo engine run through RiskAnalysis on projects made in code, its results read
    /// back through MSPDataAccess as the report window reads them.
    /// </summary>
    [Collection("Risk dialogs")]
    public class RiskAnalysisTests : AddInFixture
    {
        private static readonly DateTime s_dtStart = new DateTime(2024, 1, 1, 8, 0, 0);
        private static readonly DateTime s_dtStatus = new DateTime(2024, 1, 3, 8, 0, 0);

        private MSPDataAccess m_da;

        public RiskAnalysisTests()
            : base("riskeng")
        {
            m_da = MSPDataAccess.GetDefaultDataAccess();
            Options.SetOptionDefaults();
            m_project = m_app.Projects.Add();
            m_project.ProjectStart = s_dtStart;
            m_project.StatusDate = s_dtStatus;
        }

        public override void Dispose()
        {
            Options.SetOptionDefaults();
            base.Dispose();
        }

        /// <summary>
        /// Appends a task of p_dDays days with its input data; p_sPreds lists predecessors as
        /// "row" or "rowTYPE+lag" in rows of this project, joined with the list separator.
        /// </summary>
        private Task Add(string p_sName, double p_dDays, string p_sInput, params string[] p_asPreds)
        {
            Task task = m_project.Tasks.Add(p_sName);
            task.OutlineLevel = 1;
            int nMinutes = (int)(p_dDays * 480);
            task.Duration = nMinutes;
            task.RemainingDuration = nMinutes;
            task.Cost = 100.0 * p_dDays;
            if (p_sInput != null)
                m_da.SetTextField(task, MSPDataAccess.TextFields.DURN_DIST, p_sInput);
            if (p_asPreds.Length > 0)
            {
                task.UniqueIDPredecessors = Uid(p_asPreds);
            }
            return task;
        }

        /// <summary>
        /// Twelve tasks and a summary: an in-progress constant start, then two parallel paths
        /// (a summary holding an SS link with a lag and an FF link; and two FS tasks) that merge,
        /// an SF link, and a finish milestone.
        /// </summary>
        private void BuildMergingPaths()
        {
            Task a = Add("Mobilise", 4, "c");                          // 1, half done
            a.ActualStart = s_dtStart;
            a.ActualDuration = 960;
            a.RemainingDuration = 960;
            Add("Design", 5, "t80,100,150,1", "1");                    // 2
            Add("Build", 0, null);                                     // 3, summary of 4-6
            Add("Frame", 10, "n70,,130,1", "2").OutlineLevel = 2;      // 4
            Add("Fit out", 8, "u80,,120,1", "4SS+2d").OutlineLevel = 2; // 5
            Add("Inspect", 6, "L80,,160,1", "5FF").OutlineLevel = 2;   // 6
            Add("Procure", 4, "b90,100,200,1", "2");                   // 7
            Add("Install", 5, "t90,110,140,1", "7");                   // 8
            Add("Integrate", 3, "n90,,110,1", "6", "8");               // 9, merge point
            Add("Commission", 4, "t90,100,130,1", "9");                // 10
            Add("Permit", 1, "c", "10SF");                             // 11
            Add("Handover", 2, "t90,100,120,1", "10", "11");           // 12
            Add("Done", 0, "c", "12");                                 // 13
            SetStatics(m_project);
        }

        private bool Run(int p_nIterations)
        {
            Options.s_nSimulations = p_nIterations;
            Options.s_bUseFixedSeed = true;
            return new RiskAnalysis(m_project, m_da).Run(null);
        }

        private DateTime MeanDate(int p_nRow, MSPDataAccess.DateFields p_e)
        {
            return m_da.GetDateField(Row(p_nRow), p_e);
        }

        private int Minutes(int p_nRow, MSPDataAccess.DurationFields p_e)
        {
            return m_da.GetDurationField(Row(p_nRow), p_e);
        }

        private double Number(int p_nRow, MSPDataAccess.NumericFields p_e)
        {
            return m_da.GetNumericField(Row(p_nRow), p_e);
        }

        /// <summary>
        /// The lowest and highest value the histogram record of the field holds; returns its bin width.
        /// </summary>
        private int Spread(int p_nRow, MSPDataAccess.TextFields p_e, out int p_nLow, out int p_nHigh)
        {
            int nRun, nIterations, nMean, nSD, nStart, nCount, nInterval, nPosition = 0;
            bool bSingle;
            Report.HistogramUnits eUnits;
            string sFlags;
            double[] arrCum;
            Assert.True(Report.InterpretOneHistogram(m_da.GetTextField(Row(p_nRow), p_e), out nRun, out nIterations, out bSingle, ref nPosition,
                out eUnits, out nMean, out nSD, out nStart, out nCount, out nInterval, out sFlags, out arrCum, out p_nLow, out p_nHigh));
            return nInterval;
        }

        [Fact]
        public void AnalysisOfMergingPathsWritesPlausibleResults()
        {
            BuildMergingPaths();
            Assert.True(Run(400));

            // The constant task in progress keeps its actual start and, with its remaining work
            // from the status date, a fixed finish.
            Assert.Equal(s_dtStart, MeanDate(1, MSPDataAccess.DateFields.MEAN_ES));
            Assert.Equal(new DateTime(2024, 1, 4, 17, 0, 0), MeanDate(1, MSPDataAccess.DateFields.MEAN_EF));
            Assert.Equal(0, Minutes(1, MSPDataAccess.DurationFields.SDEV_ES));
            Assert.Equal(0, Minutes(1, MSPDataAccess.DurationFields.SDEV_EF));
            Assert.True(Minutes(13, MSPDataAccess.DurationFields.SDEV_EF) > 480);

            // The merge point starts after either path's mean finish, and later than its
            // deterministically driving path alone would make it.
            DateTime dtMerge = MeanDate(9, MSPDataAccess.DateFields.MEAN_ES);
            Assert.True(dtMerge > MeanDate(6, MSPDataAccess.DateFields.MEAN_EF));
            Assert.True(dtMerge > MeanDate(8, MSPDataAccess.DateFields.MEAN_EF));
            Assert.True(Minutes(9, MSPDataAccess.DurationFields.MERGE_DELAY) > 0);

            // One of the two parallel paths is critical in each iteration; the tasks every path
            // passes through always are, and the SF-linked permit never is.
            double dPath1 = Number(6, MSPDataAccess.NumericFields.CRITICAL);
            double dPath2 = Number(8, MSPDataAccess.NumericFields.CRITICAL);
            Assert.True(dPath1 > 5 && dPath2 > 5, dPath1 + " " + dPath2);
            Assert.InRange(dPath1 + dPath2, 99.9, 105);
            Assert.Equal(dPath1, Number(4, MSPDataAccess.NumericFields.CRITICAL));
            foreach (int nRow in new[] { 1, 2, 9, 10, 12, 13 })
                Assert.Equal(100.0, Number(nRow, MSPDataAccess.NumericFields.CRITICAL));
            Assert.Equal(0.0, Number(11, MSPDataAccess.NumericFields.CRITICAL));
            Assert.Equal(100.0, Number(11, MSPDataAccess.NumericFields.ACTIVE));
            Assert.True(Minutes(11, MSPDataAccess.DurationFields.MEAN_TF) > 480);

            // Design drives every path, so it leads the sensitivity; the constant permit has none.
            Assert.True(Number(2, MSPDataAccess.NumericFields.SENSITIVITY) > 20);
            Assert.True(m_da.GetDateField(Row(2), MSPDataAccess.DateFields.SENS_PESS) > m_da.GetDateField(Row(2), MSPDataAccess.DateFields.SENS_OPT));
            Assert.Equal(0.0, Number(11, MSPDataAccess.NumericFields.SENSITIVITY));
            Assert.True(m_da.GetCostField(Row(13), MSPDataAccess.CostFields.MEAN_COST) == 0);
            Assert.InRange(m_da.GetCostField(m_project.ProjectSummaryTask, MSPDataAccess.CostFields.MEAN_COST), 5000, 6500);
            Assert.Contains("400 iterations", m_da.GetTextField(m_project.ProjectSummaryTask, MSPDataAccess.TextFields.LOG_MESSAGE));

            // The same seed repeats every result.
            DateTime dtFinish = MeanDate(13, MSPDataAccess.DateFields.MEAN_EF);
            int nSD = Minutes(13, MSPDataAccess.DurationFields.SDEV_EF);
            string sHistogram = m_da.GetTextField(Row(13), MSPDataAccess.TextFields.HIST_EF);
            int nLow, nHigh;
            Spread(13, MSPDataAccess.TextFields.HIST_EF, out nLow, out nHigh);
            Assert.True(Run(400));
            Assert.Equal(dtFinish, MeanDate(13, MSPDataAccess.DateFields.MEAN_EF));
            Assert.Equal(nSD, Minutes(13, MSPDataAccess.DurationFields.SDEV_EF));
            Assert.Equal(sHistogram.Split(',').Skip(4), m_da.GetTextField(Row(13), MSPDataAccess.TextFields.HIST_EF).Split(',').Skip(4));
            Assert.Equal(dPath1, Number(6, MSPDataAccess.NumericFields.CRITICAL));

            // Fewer runs than a histogram buffers: the costs alone set its range, so its bins
            // stay fine across their spread.
            Assert.True(Run(40));
            int nCostLow, nCostHigh, nInterval = Spread(4, MSPDataAccess.TextFields.HIST_COST, out nCostLow, out nCostHigh);
            Assert.True(nCostHigh - nCostLow > 15 * nInterval, nCostLow + " " + nCostHigh + " " + nInterval);

            // With every duration constant the runs give the deterministic schedule without
            // spread; its finish lies within the spread of the uncertain runs, below their mean.
            for (int nRow = 1; nRow <= 13; nRow++)
                m_da.SetTextField(Row(nRow), MSPDataAccess.TextFields.DURN_DIST, "c");
            Assert.True(Run(20));
            int dateDeterministic = Date.DateTimeToDate(MeanDate(13, MSPDataAccess.DateFields.MEAN_EF));
            Assert.InRange(dateDeterministic, nLow, nHigh);
            Assert.InRange(Date.DateTimeToDate(dtFinish), dateDeterministic + 1, nHigh);
            // The finish milestone starts where it finishes, at its predecessor's finish.
            Assert.Equal(MeanDate(12, MSPDataAccess.DateFields.MEAN_EF), MeanDate(13, MSPDataAccess.DateFields.MEAN_ES));
            for (int nRow = 1; nRow <= 13; nRow++)
                Assert.Equal(0, Minutes(nRow, MSPDataAccess.DurationFields.SDEV_EF));
            Assert.Equal(0, Minutes(9, MSPDataAccess.DurationFields.MERGE_DELAY));
        }

        [Fact]
        public void BranchingTakesOneFinishToStartSuccessorPerIteration()
        {
            Add("Decide", 2, "t80,100,150,1");
            Add("Repair", 5, "t80,100,150,1", "1");
            Add("Replace", 10, "t80,100,150,1", "1");
            Add("Reopen", 1, null, "2", "3");
            m_da.SetTextField(Row(1), MSPDataAccess.TextFields.DURN_DIST, "t80,100,150,1;" + Row(2).UniqueID + ":70," + Row(3).UniqueID + ":30");
            SetStatics(m_project);
            Assert.True(Run(1000));

            Assert.InRange(Number(2, MSPDataAccess.NumericFields.ACTIVE), 65, 75);
            Assert.InRange(Number(3, MSPDataAccess.NumericFields.ACTIVE), 25, 35);
            Assert.Equal(100.0, Number(2, MSPDataAccess.NumericFields.ACTIVE) + Number(3, MSPDataAccess.NumericFields.ACTIVE));
            Assert.Equal(100.0, Number(4, MSPDataAccess.NumericFields.ACTIVE));
            // A taken branch is the only way to the end, so it is critical whenever active.
            Assert.Equal(Number(3, MSPDataAccess.NumericFields.ACTIVE), Number(3, MSPDataAccess.NumericFields.CRITICAL));
        }

        [Fact]
        public void InvalidInputDataAndLoopsAreLogged()
        {
            Add("One", 2, "t150,100,80,1");
            Add("Two", 2, "x1,2,3,1", "1");
            Add("Three", 2, null, "2");
            Row(2).UniqueIDPredecessors = Uid("1", "3");
            SetStatics(m_project);
            Assert.True(Run(10));
            Assert.Contains("not a valid distribution", m_da.GetTextField(Row(1), MSPDataAccess.TextFields.LOG_MESSAGE));
            Assert.Contains("not a valid distribution", m_da.GetTextField(Row(2), MSPDataAccess.TextFields.LOG_MESSAGE));
            Assert.Contains("loop", m_da.GetTextField(Row(3), MSPDataAccess.TextFields.LOG_MESSAGE));
        }

        [Fact]
        public void DistributionStringsParseIntoTheirSamplers()
        {
            Assert.IsType<TriangularSampler>(Sampler.CreateSamplerFromString("t80,100,150,1"));
            Assert.IsType<TriangularSampler>(Sampler.CreateSamplerFromString("T80,100,150,10000"));
            Assert.IsType<NormalSampler>(Sampler.CreateSamplerFromString("n50,,150,1,90"));
            Assert.IsType<LogNormalSampler>(Sampler.CreateSamplerFromString("L50,,150,1"));
            Assert.IsType<UniformSampler>(Sampler.CreateSamplerFromString("u80,,120,1"));
            Assert.IsType<BetaSampler>(Sampler.CreateSamplerFromString("b90,100,200,1"));
            Assert.IsType<ConstantSampler>(Sampler.CreateSamplerFromString("c"));
            Assert.IsType<TriangularSampler>(Sampler.CreateSamplerFromString("t80.5,100,150.5,1"));
            foreach (string s in new[] { "", "x1,2,3,1", "t150,100,80,1", "t80,,150,1", "l0,,150,1", "n80,,120", "n80,,120,1,0", "n80,,120,1,101", "u80,,80,1", "nA,,120,1" })
                Assert.Null(Sampler.CreateSamplerFromString(s));

            // The three-point beta: mean (a + 4m + b) / 6; at 80% confidence the stated ends are
            // the 10th and 90th percentiles.
            Sampler beta = Sampler.CreateSamplerFromString("b90,100,200,1");
            Assert.Equal(1150, beta.GetMean(1000));
            Assert.Equal(1000, beta.GetMode(1000));
            Assert.InRange(beta.GetPercentile(50) * 1000, 1100, 1140);
            Sampler beta80 = Sampler.CreateSamplerFromString("b90,100,200,1,80");
            Assert.Equal(0.9, beta80.GetPercentile(10), 4);
            Assert.Equal(2.0, beta80.GetPercentile(90), 4);
            Assert.True(beta80.GetOptimistic(1000) < 900 && beta80.GetPessimistic(1000) > 2000);
            Sampler.InitializeRandom(5);
            int[] arrSamples = Enumerable.Range(0, 4000).Select(i => beta.GetSample(1000)).ToArray();
            Assert.InRange(arrSamples.Average(), 1135, 1165);
            Assert.InRange(arrSamples.Min(), 900, 960);

            // The report's percentile lines: the normal's ends are its three-sigma points.
            double dLow, dHigh;
            Sampler.GetPercentilesFromConfidence(100, 'n', out dLow, out dHigh);
            Assert.Equal(0.135, dLow, 3);
            Sampler normal = Sampler.CreateSamplerFromString("n50,,150,10000");
            Assert.Equal(0.5, normal.GetPercentile(dLow), 3);
            Assert.Equal(1.5, normal.GetPercentile(dHigh), 3);
            Sampler.GetPercentilesFromConfidence(80, 't', out dLow, out dHigh);
            Assert.Equal(10.0, dLow, 9);
            Assert.Equal(90.0, dHigh, 9);
        }

        [Fact]
        public void OneSourceCorrelatesDrawsAndKeepsTheirDistribution()
        {
            Sampler.InitializeRandom(3);
            Correlation.Reset();
            char cFull = Correlation.Register("Weather", 100);
            char cHalf = Correlation.Register("weather ", 50);
            Assert.Equal(cFull, Correlation.Register("WEATHER", 100));
            Assert.Equal('\0', Correlation.Register("", 60));
            List<double> listFull = new List<double>(), listHalf = new List<double>(), listOwn = new List<double>();
            for (int i = 0; i < 4000; i++)
            {
                Correlation.NewIteration();
                double d = Correlation.CorrelatedNextDouble(cFull);
                Assert.Equal(d, Correlation.CorrelatedNextDouble(cFull));
                listFull.Add(d);
                listHalf.Add(Correlation.CorrelatedNextDouble(cHalf));
                listOwn.Add(Correlation.CorrelatedNextDouble('\0'));
            }
            Assert.InRange(listHalf.Average(), 0.48, 0.52);
            Assert.InRange(Pearson(listFull, listHalf), 0.4, 0.6);
            Assert.InRange(Pearson(listFull, listOwn), -0.06, 0.06);
            Assert.Equal(0.5, Correlation.cdf(0), 6);
            Assert.Equal(0.97725, Correlation.cdf(2), 4);
        }

        private static double Pearson(List<double> p_list1, List<double> p_list2)
        {
            double d1 = p_list1.Average(), d2 = p_list2.Average();
            double dCov = p_list1.Zip(p_list2, (x, y) => (x - d1) * (y - d2)).Sum();
            return dCov / Math.Sqrt(p_list1.Sum(x => (x - d1) * (x - d1)) * p_list2.Sum(y => (y - d2) * (y - d2)));
        }

        /// <summary>
        /// A2: a run of one repeated date far from zero has no spread, although the running sums
        /// alone would give rounding noise.
        /// </summary>
        [Fact]
        public void RepeatedLargeValuesHaveZeroVariance()
        {
            DateAccumulator acc = new DateAccumulator(false, 0);
            for (int i = 0; i < 10000; i++)
                acc.AddValue(21000017);
            int nMean;
            double dVariance;
            acc.GetMeanAndVariance(10000, out nMean, out dVariance);
            Assert.Equal(21000017, nMean);
            Assert.Equal(0.0, dVariance);
            // Without a histogram the record is a single step at that date.
            Assert.EndsWith(",10000,TF,21000017,0,21000017,0,0,0,RS", acc.GetHistogramData(10000));
        }

        [Fact]
        public void RankCorrelationOrdersTiedFinishesByTheDraws()
        {
            // Draws rising with the target's finish, which ties in runs of ten.
            Spearman spearman = new Spearman();
            for (int i = 39; i >= 0; i--)
                spearman.AddValuePair(1000 + i, 5000 + i / 10);
            Assert.Equal(1.0, spearman.CalculateSpearman(), 9);
        }

        /// <summary>
        /// R1: a successor that started before its SS predecessor's start plus the lag is out of
        /// sequence, and its remaining work waits for that lag.
        /// </summary>
        [Fact]
        public void StartBeforeLaggedStartToStartIsOutOfSequence()
        {
            Task pred = Add("Pour", 5, null);
            pred.ActualStart = s_dtStart;
            Task succ = Add("Finish", 3, null, "1SS+4d");
            succ.ActualStart = s_dtStart.AddDays(1);
            succ.RemainingDuration = 960;
            Task early = Add("Strip", 3, null, "1SS+1d");
            early.ActualStart = s_dtStart.AddDays(1);
            early.RemainingDuration = 960;
            SetStatics(m_project);
            Assert.True(Run(5));

            Assert.Contains("out of sequence", m_da.GetTextField(succ, MSPDataAccess.TextFields.LOG_MESSAGE));
            Assert.Equal(string.Empty, m_da.GetTextField(early, MSPDataAccess.TextFields.LOG_MESSAGE));
            // The remaining two days follow the start plus four days (Friday), not the status date.
            Assert.Equal(new DateTime(2024, 1, 8, 17, 0, 0), m_da.GetDateField(succ, MSPDataAccess.DateFields.MEAN_EF));
            Assert.Equal(new DateTime(2024, 1, 4, 17, 0, 0), m_da.GetDateField(early, MSPDataAccess.DateFields.MEAN_EF));
        }

        [Fact]
        public void SummaryRecordIsReadBackAsMappingsAndOptions()
        {
            Task task = Add("One", 4, "t80,100,150,1;;Weather;60");
            SetStatics(m_project);
            Options.s_nSimulations = 1234;
            Options.s_bUseFixedSeed = true;
            // As TopLevelObject saves them after each job: the options, then the mappings.
            Options.SaveToProject(m_project, m_da);
            m_da.SaveDataMappings(m_project);
            Assert.StartsWith("FMSRA,1;" + m_da.GetMappingString() + ";1234,", m_da.GetTextField(m_project.ProjectSummaryTask, MSPDataAccess.TextFields.DURN_DIST));
            MSPDataAccess.MappingStatus eStatus;
            MSPDataAccess.GetDataAccess(m_project, out eStatus);
            Assert.NotEqual(MSPDataAccess.MappingStatus.NEW_PROJECT, eStatus);
            Options.SetOptionDefaults();
            Assert.True(Options.SetFromProject(m_project, m_da));
            Assert.Equal(1234, Options.s_nSimulations);
            Assert.True(Options.s_bUseFixedSeed);

            Assert.Equal("Triangular", m_da.GetInputDataField(task, MSPDataAccess.InputDataFields.IDF_DISTRIBUTION));
            Assert.Equal(Duration.DurationToString(1536), m_da.GetInputDataField(task, MSPDataAccess.InputDataFields.IDF_OPTIMISTIC));
            Assert.Equal(Duration.DurationToString(2880), m_da.GetInputDataField(task, MSPDataAccess.InputDataFields.IDF_PESSIMISTIC));
            Assert.Equal("Weather", m_da.GetInputDataField(task, MSPDataAccess.InputDataFields.IDF_CORRELATION_GROUP));
            Assert.Equal("60", m_da.GetInputDataField(task, MSPDataAccess.InputDataFields.IDF_CORRELATION_PERCENT));
        }

        [Fact]
        public void CheckerPassFindsImpliedLinksAndSlack()
        {
            Add("A", 2, null);
            Add("B", 3, null, "1");
            Add("C", 1, null, "2", "1");        // 1 -> 3 is implied by 1 -> 2 -> 3
            Add("D", 1, null, "1SS");           // SS from the start: 1 -> 4 only
            Add("E", 1, null, "4", "1");        // 1 FS -> 5 is not implied by 1 SS -> 4 -> 5
            SetStatics(m_project);
            Checker checker = new Checker(m_addIn.GetTopLevelObject(), m_project, m_da, null);
            checker.InitializeTest12Slacks("Delay absorbed");
            Assert.True(new RiskAnalysis(m_project, checker).RunChecks(true, true));

            Assert.True(checker.IsRedundant(Row(1).UniqueID, Row(3).UniqueID));
            Assert.False(checker.IsRedundant(Row(2).UniqueID, Row(3).UniqueID));
            Assert.False(checker.IsRedundant(Row(1).UniqueID, Row(5).UniqueID));
            Assert.Equal(0, checker.GetTest12Slack(Row(2).UniqueID).CompareTo(new Test12DurationObject(0)));
            Assert.Equal(0, checker.GetTest12Slack(Row(4).UniqueID).CompareTo(new Test12DurationObject(4 * 480)));
            checker.Dispose();
        }
    }
}
