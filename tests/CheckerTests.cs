/*
 * Drives the schedule checker window against projects built in code with known faults, and asserts
 * the rows each check flags, its result text and colour, and how goals, exclusions, presets and
 * settings are stored and read back. The constructor gives each test a fresh project. Add builds
 * tasks on it, Open creates a window and records it for Dispose, and Run selects exactly the
 * requested checks before calling the window's own run handler. Check state lives in CheckerTest
 * objects fetched statically by enum, so later assertions read what the last run left there. The
 * xUnit collection attribute keeps these tests from running in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using EvvoLix;
using Microsoft.Office.Interop.MSProject;
using Xunit;
using T = EvvoLix.CheckerTest.Tests;

namespace Tests
{
    /// <summary>
    /// The schedule checker window on stand-in projects with known faults: each check family
    /// through the checker's own run, then the rules the checks rest on and the settings.
    /// </summary>
    [Collection("Checker")]
    public class CheckerTests : AddInFixture
    {
        /// <summary>
        /// Project start for every project NewProject creates; Add measures its day offsets from
        /// here.
        /// </summary>
        private static readonly DateTime s_dtStart = new DateTime(2024, 1, 1, 8, 0, 0);
        /// <summary>
        /// Status date, 60 days after the start, so a task placed at day 62 lies just beyond it and
        /// one at day 30 or 35 lies before it.
        /// </summary>
        private static readonly DateTime s_dtStatus = new DateTime(2024, 3, 1, 8, 0, 0);

        /// <summary>
        /// Every window Open creates, kept so Dispose can release each one after the test.
        /// </summary>
        private List<Checker> m_listCheckers = new List<Checker>();

        /// <summary>
        /// Message boxes are answered No unless a test says otherwise.
        /// </summary>
        public CheckerTests()
            : base("checker")
        {
            // Each test starts on its own new project, which becomes the m_project that Add and
            // Row work on.
            m_project = NewProject();
            // Tests that need a Yes reply set m_eBoxAnswer themselves before the call that
            // prompts.
            m_eBoxAnswer = DialogResult.No;
        }

        public override void Dispose()
        {
            // Windows are released before the base class's own cleanup runs.
            foreach (Checker checker in m_listCheckers)
            {
                checker.Dispose();
            }
            base.Dispose();
        }

        private Project NewProject()
        {
            Project project = m_app.Projects.Add();
            // The count is taken after Add, so it includes the new project: with one project
            // already open, the new one is named Faults2.
            project.Name = "Faults" + m_app.Projects.Cast<Project>().Count();
            // Start and status date are set on each new project so that Add's day offsets and the
            // date checks line up with s_dtStart and s_dtStatus.
            project.ProjectStart = s_dtStart;
            project.StatusDate = s_dtStatus;
            return project;
        }

        /// <summary>
        /// Appends a task of p_dDays days starting p_dStart days after the project start, with the
        /// same baseline, one day of work per day and no slack; p_asPreds are "row" or
        /// "rowTYPE+lag" in rows of this project.
        /// </summary>
        private Task Add(string p_sName, double p_dStart, double p_dDays, params string[] p_asPreds)
        {
            ProjectTask task = (ProjectTask)m_project.Tasks.Add(p_sName);
            DateTime dtStart = s_dtStart.AddDays(p_dStart);
            DateTime dtFinish = s_dtStart.AddDays(p_dStart + p_dDays);
            // 480 minutes make a day: a 5-day task is 2400 minutes and a half-day one 240; the
            // cast truncates any fraction of a minute.
            int nMinutes = (int)(p_dDays * 480);
            task.Duration = nMinutes;
            task.RemainingDuration = nMinutes;
            // Current, early and baseline dates are all the same, so a task starts on its baseline
            // with no slip; tests that want slip or no baseline overwrite the baseline afterwards.
            task.Start = dtStart;
            task.Finish = dtFinish;
            task.EarlyStart = dtStart;
            task.EarlyFinish = dtFinish;
            task.BaselineStart = dtStart;
            task.BaselineFinish = dtFinish;
            task.BaselineDuration = nMinutes;
            // Zero slack makes every task critical by its own field; the critical path test relies
            // on the checker finding float that this field does not show.
            task.TotalSlack = 0;
            // Work is at least one minute, so a zero-day milestone still carries work; the
            // resource test sets Work to 0 itself on the task it expects to have none.
            task.Work = Math.Max(1, nMinutes);
            task.Milestone = p_dDays == 0;
            if (p_asPreds.Length > 0)
            {
                // Predecessors are set only when given, as the unique-ID text that Uid builds from
                // the row references.
                task.UniqueIDPredecessors = Uid(p_asPreds);
            }
            return task;
        }

        /// <summary>
        /// The checker as the ribbon's button opens it on the active project.
        /// </summary>
        private Checker Open()
        {
            Checker checker = OpenChecker();
            m_listCheckers.Add(checker);
            return checker;
        }

        /// <summary>
        /// Selects exactly the given checks and runs them with "Run now".
        /// </summary>
        private static void Run(Checker p_checker, params T[] p_aeTests)
        {
            // Walks the checks from SUMMARY_RELS up to value 30, selecting the listed ones and
            // deselecting every other, so other checks' earlier results are not refreshed.
            for (T e = T.SUMMARY_RELS; (int)e < 31; e++)
            {
                CheckerTest.GetTestObject(e).SetSelected(p_aeTests.Contains(e));
            }
            // Calls the window's own Run now handler, the same path the menu item takes.
            Call(p_checker, "runNowToolStripMenuItem_Click", null, EventArgs.Empty);
            // Each requested check must report itself current after the run; the check's name is
            // the assertion message, so a failure names the check.
            foreach (T e in p_aeTests)
            {
                Assert.True(CheckerTest.GetTestObject(e).GetCurrent(), e.ToString());
            }
        }

        private static string Result(T p_eTest)
        {
            System.Drawing.Color color;
            // Returns the same text the grid shows; the colour from this call is thrown away, and
            // Color reads it instead.
            return CheckerTest.GetTestObject(p_eTest).GetResultText(CheckerTest.ResultFormat.BOTH, true, out color);
        }

        private static System.Drawing.Color Color(T p_eTest)
        {
            System.Drawing.Color color;
            // Repeats Result's call and keeps only the colour.
            CheckerTest.GetTestObject(p_eTest).GetResultText(CheckerTest.ResultFormat.BOTH, true, out color);
            return color;
        }

        [Fact]
        public void LogicChecksFlagTheirTasks()
        {
            // The row numbers in the trailing comments are the task positions that Flagged returns
            // and that predecessor strings refer to.
            Add("Start", 0, 0);                                // 1
            Add("Design", 0, 5, "1");                          // 2
            // Build becomes a summary because rows 4 and 5 below it are set to outline level 2;
            // its own link from row 2 is what SUMMARY_RELS flags.
            Add("Build", 5, 10, "2");                          // 3 summary with a link
            Add("Frame", 5, 5).OutlineLevel = 2;               // 4
            Add("Fit out", 7, 5, "4SS+2d").OutlineLevel = 2;   // 5 SS with a lag
            Add("Procure", 2, 3, "2FS-3d");                    // 6 lead
            Add("Paint", 10, 5, "5FF");                        // 7 start driven by nothing
            Add("Orphan", 3, 2, "2");                          // 8 no successor
            Add("Finish", 15, 1, "3", "6", "7", "2");          // 9 four predecessors
            Run(Open(), T.SUMMARY_RELS, T.MANY_PREDS, T.MANY_SUCCS, T.NO_PREDS, T.NO_SUCCS, T.LEADS, T.LAGS, T.REL_TYPES,
                T.DANGLING_STARTS, T.DANGLING_FINISHES);
            Checker checker = m_listCheckers[0];
            Assert.Equal(new[] { 3 }, Flagged(checker, T.SUMMARY_RELS));
            Assert.Empty(Flagged(checker, T.MANY_PREDS));
            // Rows 1 and 4 have no predecessor; row 3 has one but is a summary.
            Assert.Equal(new[] { 1, 4 }, Flagged(checker, T.NO_PREDS));
            // Rows 8 and 9 are the only tasks that no link leaves.
            Assert.Equal(new[] { 8, 9 }, Flagged(checker, T.NO_SUCCS));
            Assert.Equal(new[] { 6 }, Flagged(checker, T.LEADS));
            Assert.Equal(new[] { 5 }, Flagged(checker, T.LAGS));
            Assert.Equal(new[] { 5, 7 }, Flagged(checker, T.REL_TYPES));
            // Row 7's only link is finish-to-finish, so nothing drives its start; row 4's only
            // successor link is start-to-start from row 5, so its finish drives nothing.
            Assert.Equal(new[] { 7 }, Flagged(checker, T.DANGLING_STARTS));
            Assert.Equal(new[] { 4 }, Flagged(checker, T.DANGLING_FINISHES));
            // Links: 1-2, 2-3, 4-5, 2-6, 5-7, 2-8, 3/6/7/2-9 = 10; the SS and FF are the non-FS.
            Assert.Equal("8 of 10 relationships (80.00%)", Result(T.REL_TYPES));
            Assert.Equal(System.Drawing.Color.LightCoral, Color(T.REL_TYPES));
            // Only 2FS-3d has a negative lag: 1 of 10 = 10.00%. The SS+2d link is the one LAGS
            // flags on row 5.
            Assert.Equal("1 of 10 relationships (10.00%)", Result(T.LEADS));
            // A lower threshold flags the task with four predecessors.
            Assert.True(CheckerTest.GetTestObject(T.MANY_PREDS).SetThreshold(3));
            // Run deselects every other check, so only MANY_PREDS is refreshed here.
            Run(checker, T.MANY_PREDS);
            Assert.Equal(new[] { 9 }, Flagged(checker, T.MANY_PREDS));
        }

        [Fact]
        public void DateFloatAndProgressChecksFlagTheirTasks()
        {
            // Row 1 is fully complete with actual dates, the one due task that counts as finished.
            ProjectTask start = (ProjectTask)Add("Start", 0, 1);            // 1 finished
            start.ActualStart = s_dtStart;
            start.ActualFinish = s_dtStart.AddDays(1);
            start.PercentComplete = 100;
            // Every later row depends on row 1. A must-start-on constraint is hard, while ALAP in
            // row 3 is reported by SCHEDMODE instead.
            Add("Constrained", 62, 2, "1").ConstraintType = PjConstraint.pjMSO;   // 2
            // On the next two lines, 60 * 480 minutes give row 4 sixty days of float and -960
            // minutes give row 5 two days of negative float.
            Add("As late as possible", 62, 2, "1").ConstraintType = PjConstraint.pjALAP; // 3
            ((ProjectTask)Add("Float", 62, 2, "1")).TotalSlack = 60 * 480;  // 4
            ((ProjectTask)Add("Late", 62, 2, "1")).TotalSlack = -960;       // 5
            // Row 6 runs from day 62 to 122 against a baseline of 52 to 112, ten days late; its 60
            // days also trip both duration checks.
            Task taskLong = Add("Long", 62, 60, "1");                       // 6 slipped ten days
            taskLong.BaselineStart = s_dtStart.AddDays(52);
            taskLong.BaselineFinish = s_dtStart.AddDays(112);
            // Row 7 has not started, yet its forecast start at day 30 is before the status date at
            // day 60.
            Add("Forecast past", 30, 5, "1");                               // 7 unstarted, before status
            // An actual start at day 70 lies after the status date.
            Add("Actual future", 70, 5, "1").ActualStart = s_dtStart.AddDays(70); // 8
            // Row 9 was due by day 40 on its baseline but is forecast for days 65 to 70.
            Task missed = Add("Missed", 65, 5, "1");                        // 9 due by its baseline
            missed.BaselineStart = s_dtStart.AddDays(35);
            missed.BaselineFinish = s_dtStart.AddDays(40);
            Task added = Add("Unbaselined", 62, 2, "1");                    // 10
            // Assigning NA clears a date field in the Project object model, leaving row 10 with no
            // baseline.
            added.BaselineStart = "NA";
            added.BaselineFinish = "NA";
            // Row 11 started on day 55 while its predecessor, row 7, has not started.
            ProjectTask oos = (ProjectTask)Add("Out of sequence", 55, 15, "7"); // 11 started before 7
            oos.ActualStart = s_dtStart.AddDays(55);
            Checker checker = Open();
            Run(checker, T.HARD_CONSTRAINTS, T.SCHEDMODE, T.HIGH_FLOAT, T.NEGATIVE_FLOAT, T.HIGH_DURATION, T.PLANNED_DURATION,
                T.INVALID_FORECAST, T.INVALID_ACTUAL, T.MISSED_TASKS, T.BEI, T.CPLI, T.MISSING_BASELINE, T.OUT_OF_SEQUENCE);
            Assert.Equal(new[] { 2 }, Flagged(checker, T.HARD_CONSTRAINTS));
            Assert.Equal(new[] { 3 }, Flagged(checker, T.SCHEDMODE));
            Assert.Equal(new[] { 4 }, Flagged(checker, T.HIGH_FLOAT));
            Assert.Equal(new[] { 5 }, Flagged(checker, T.NEGATIVE_FLOAT));
            Assert.Equal(new[] { 6 }, Flagged(checker, T.HIGH_DURATION));
            Assert.Equal(new[] { 6 }, Flagged(checker, T.PLANNED_DURATION));
            Assert.Equal(new[] { 7 }, Flagged(checker, T.INVALID_FORECAST));
            Assert.Equal(new[] { 8 }, Flagged(checker, T.INVALID_ACTUAL));
            Assert.Equal(new[] { 7, 9 }, Flagged(checker, T.MISSED_TASKS));
            Assert.Equal(new[] { 7, 9 }, Flagged(checker, T.BEI));
            Assert.Empty(Flagged(checker, T.CPLI));
            Assert.Equal(new[] { 10 }, Flagged(checker, T.MISSING_BASELINE));
            Assert.Equal(new[] { 11 }, Flagged(checker, T.OUT_OF_SEQUENCE));
            // Row 2 alone holds a hard constraint: 1 of 11 tasks = 9.09%.
            Assert.Equal("1 of 11 tasks (9.09%)", Result(T.HARD_CONSTRAINTS));
            // One task finished of three due; 52 days to the baseline finish over 62 to the forecast.
            Assert.Equal(0.33.ToString("0.00") + " (1/3 tasks)", Result(T.BEI));
            // Measured from the status date at day 60: baseline finish 112 - 60 = 52 and forecast
            // finish 122 - 60 = 62, so 52/62 = 0.839, shown as 0.84.
            Assert.Equal(0.84.ToString("0.00") + " (52/62 days)", Result(T.CPLI));
            Assert.Equal(System.Drawing.Color.LightCoral, Color(T.CPLI));
            // A higher threshold lets the long task pass.
            Assert.True(CheckerTest.GetTestObject(T.PLANNED_DURATION).SetThreshold("61d"));
            Run(checker, T.PLANNED_DURATION);
            Assert.Empty(Flagged(checker, T.PLANNED_DURATION));
            Assert.Equal(System.Drawing.Color.LightGreen, Color(T.PLANNED_DURATION));
            // No message box was raised during any of the runs.
            Assert.Empty(m_listBoxes);
        }

        [Fact]
        public void ResourceAndTaskChecksFlagTheirTasks()
        {
            // Row 1 becomes a summary because row 2 under it is at outline level 2.
            Add("Phase", 62, 4);                                            // 1 summary with a resource
            Add("Pour", 62, 2).OutlineLevel = 2;                            // 2
            Add("Gate", 64, 0, "2");                                        // 3 milestone with a resource
            // Setting Work to 0 overrides the one-minute minimum that Add gives.
            Add("Idle", 62, 2).Work = 0;                                    // 4 no resources
            Add("Manual", 62, 2);                                           // 5
            Add("Inactive", 62, 2);                                         // 6
            Add("Pour", 62, 2);                                             // 7 same name as 2
            // Assignments come from the file, as in Project.
            string sFile = Path.Combine(Directory.CreateDirectory(m_sLocalDir).FullName, "res.xml");
            m_app.Save(m_project, sFile);
            XDocument doc = XDocument.Load(sFile);
            XNamespace ns = doc.Root.Name.Namespace;
            XElement xAssignments = doc.Root.Element(ns + "Assignments");
            // A project with no assignments may lack the Assignments element, so one is appended
            // to the root.
            if (xAssignments == null)
            {
                doc.Root.Add(xAssignments = new XElement(ns + "Assignments"));
            }
            // Rows 1 and 3 get resource UID 1. The row number doubles as the assignment UID, and
            // TaskUID ties the assignment to the task by its unique ID.
            foreach (int nRow in new[] { 1, 3 })
            {
                xAssignments.Add(new XElement(ns + "Assignment", new XElement(ns + "UID", nRow), new XElement(ns + "TaskUID", Row(nRow).UniqueID), new XElement(ns + "ResourceUID", 1)));
            }
            doc.Save(sFile);
            // From here on, m_project and Row act on the reopened project, so the manual and
            // inactive flags below land on the loaded copy.
            m_project = m_app.Open(sFile);
            Row(5).Manual = true;
            Row(6).Active = false;
            Checker checker = Open();
            Run(checker, T.SUMMARY_RESOURCES, T.MILESTONE_RESOURCES, T.NO_RESOURCES, T.TASKMODE, T.MODE, T.DUPLICATE_NAMES);
            Assert.Equal(new[] { 1 }, Flagged(checker, T.SUMMARY_RESOURCES));
            Assert.Equal(new[] { 3 }, Flagged(checker, T.MILESTONE_RESOURCES));
            Assert.Equal(new[] { 4 }, Flagged(checker, T.NO_RESOURCES));
            Assert.Equal(new[] { 5 }, Flagged(checker, T.TASKMODE));
            Assert.Equal(new[] { 6 }, Flagged(checker, T.MODE));
            // Rows 2 and 7 share the name Pour, and both are flagged.
            Assert.Equal(new[] { 2, 7 }, Flagged(checker, T.DUPLICATE_NAMES));
            // Row 1 is the only summary and it has an assignment: 1 of 1 = 100.00%.
            Assert.Equal("1 of 1 summary tasks (100.00%)", Result(T.SUMMARY_RESOURCES));
            Assert.Empty(m_listBoxes);
        }

        [Fact]
        public void CriticalPathAndRedundantLinksComeFromTheDeterministicPass()
        {
            // Every task comes from Add with zero total slack, so all four read as critical by
            // their own field.
            Add("A", 0, 2);                                                 // 1
            Add("B", 2, 3, "1");                                            // 2
            // Short ends on day 3 while C starts on day 5, leaving two days of float that only the
            // links reveal.
            Add("Short", 2, 1, "1");                                        // 3 critical only by its own value
            Add("C", 5, 2, "2", "3", "1");                                  // 4; 1-4 is implied by 1-2-4
            Checker checker = Open();
            Run(checker, T.CRITICAL_PATH, T.REDUNDANT);
            // Only the task whose own field marks it critical but which has float through its
            // links is flagged: 1 of 4 = 25.00%, with the 2 days as its detail.
            Assert.Equal(new[] { 3 }, Flagged(checker, T.CRITICAL_PATH));
            Assert.Equal(new[] { 4 }, Flagged(checker, T.REDUNDANT));
            Assert.Equal("1 of 4 critical tasks (25.00%)", Result(T.CRITICAL_PATH));
            Assert.Equal("2 days", CheckerTest.GetTestObject(T.CRITICAL_PATH).GetDetail(Row(3), checker).ToString());
            // The redundant-link pass also leaves its report file in the local folder.
            Assert.True(File.Exists(Path.Combine(m_sLocalDir, "RedundantRelationshps.txt")));
        }

        /// <summary>
        /// Settings as the checker saves them in the project's notes: the configuration with LOE
        /// in Text1, user exclusion in Text3 and planning packages in Text2, then the options and
        /// the 31 triplets, the hard-constraint check alone selected with p_nExclusions.
        /// </summary>
        private static string Settings(int p_nExclusions)
        {
            // One triplet per check, 31 in all, matching the checks that Run walks; every check
            // starts with the F-led triplet.
            string[] asTriplets = Enumerable.Repeat("F0|0|=0%", 31).ToArray();
            // The hard-constraint slot is indexed by its enum value and gets a T-led triplet
            // carrying p_nExclusions; the exclusion test passes 127, which reads back as the seven
            // letters CLSMPNX.
            asTriplets[(int)T.HARD_CONSTRAINTS] = "T" + p_nExclusions + "|0|ZERO";
            return "V6|FTF|0|0|60|0|0|0|Text1|LOE|Text3|X|Text2|PP|(None)|1|0|F0ATF|" + string.Join("|", asTriplets);
        }

        [Fact]
        public void LinkTypesAreReadInProjectsLanguage()
        {
            // The names are given in the same order as the restoring call below uses (SS, SF, FS,
            // FF), so AA reads as start-to-start and EE as finish-to-finish.
            Relationship.SetRelationTypes("V1,AA,AE,EA,EE");
            try
            {
                // The UID is the number before the type letters: 12AA gives UID 12.
                CheckerRelationship rel = new CheckerRelationship("12AA");
                Assert.Equal(PjTaskLinkType.pjStartToStart, rel.GetRelType());
                Assert.Equal(12, rel.GetUniqueID());
                // A link into another file carries a path before the UID; the trailing letters
                // still decide the type.
                Assert.Equal(PjTaskLinkType.pjFinishToFinish, new CheckerRelationship("Sub.mpp\\7EE").GetRelType());
            }
            finally
            {
                // The type names are set through a static call, so they are put back in finally; a
                // failed assertion would otherwise leave later tests reading links in the other
                // names.
                Relationship.SetRelationTypes("V1,SS,SF,FS,FF");
            }
        }

        [Fact]
        public void EachExclusionLetterSkipsItsTasks()
        {
            // Rows 1 and 6 match no exclusion letter; every other row matches exactly one.
            Add("Plain", 62, 2);                                            // 1
            ProjectTask done = (ProjectTask)Add("Done", 0, 2);              // 2 completed
            done.ActualStart = s_dtStart;
            done.ActualFinish = s_dtStart.AddDays(2);
            // Text1 holds lowercase loe while the settings name LOE, and L still excludes this
            // row.
            Add("Level of effort", 62, 2).Text1 = "loe";                    // 3
            Add("Gate", 62, 0);                                             // 4 milestone
            Add("Phase", 62, 2);                                            // 5 summary
            Add("Child", 62, 2).OutlineLevel = 2;                           // 6
            Add("Package", 62, 2).Text2 = "PP";                             // 7
            // Day 130 lies 70 days past the status date.
            Add("Far", 130, 2);                                             // 8 after the cutoff, 60 days after the status date
            Add("Off", 62, 2).Active = false;                               // 9
            Add("Ex", 62, 2).Text3 = "X";                                   // 10
            // A must-finish-on constraint on every task makes all ten hard-constrained, so only
            // exclusions remove rows.
            foreach (Task task in m_project.Tasks)
            {
                task.ConstraintType = PjConstraint.pjMFO;
            }
            // Written before Open, so the window reads these settings from the summary task's
            // notes when it opens.
            m_project.ProjectSummaryTask.Notes = "ZenvilioSI:" + Settings(127);
            Checker checker = Open();
            CheckerTest test = CheckerTest.GetTestObject(T.HARD_CONSTRAINTS);
            string sExclusions;
            Assert.True(test.GetExclusionString(out sExclusions));
            Assert.Equal("CLSMPNX", sExclusions);
            // The settings select only the hard-constraint check; LEADS, like every other check,
            // is left unselected.
            Assert.True(test.Selected());
            Assert.False(CheckerTest.IsTestSelected(T.LEADS));
            Run(checker, T.HARD_CONSTRAINTS);
            // With all seven letters in force, only rows 1 and 6 remain.
            Assert.Equal(new[] { 1, 6 }, Flagged(checker, T.HARD_CONSTRAINTS));
            string[] asLetters = { "C", "L", "S", "M", "P", "N", "X" };
            int[][] aanExcluded = { new[] { 2 }, new[] { 3 }, new[] { 5 }, new[] { 4 }, new[] { 7, 8 }, new[] { 9 }, new[] { 10 } };
            // Each letter alone, given in lowercase, excludes just its own rows: C row 2, L row 3,
            // S row 5, M row 4, P rows 7 and 8, N row 9, X row 10.
            for (int i = 0; i < asLetters.Length; i++)
            {
                Assert.True(test.SetExclusions(asLetters[i].ToLower()));
                Run(checker, T.HARD_CONSTRAINTS);
                Assert.Equal(Enumerable.Range(1, 10).Except(aanExcluded[i]).ToArray(), Flagged(checker, T.HARD_CONSTRAINTS));
            }
            // Required letters stay, letters a check does not allow are dropped.
            CheckerTest actual = CheckerTest.GetTestObject(T.INVALID_ACTUAL);
            // For this check C is dropped and S added, so CL comes back as LS.
            actual.SetExclusions("CL");
            actual.GetExclusionString(out sExclusions);
            Assert.Equal("LS", sExclusions);
            // SetExclusions also takes a number; 6 is refused for this check.
            Assert.False(actual.SetExclusions(6));
        }

        [Fact]
        public void GoalsReadWriteAndColourTheResult()
        {
            // One constrained task of four gives 25.00%, the value each goal below is measured
            // against.
            Add("Constrained", 62, 2).ConstraintType = PjConstraint.pjMSO;
            Add("Free", 62, 2);
            Add("Free", 62, 2);
            Add("Free", 62, 2);
            Checker checker = Open();
            CheckerTest test = CheckerTest.GetTestObject(T.HARD_CONSTRAINTS);
            Run(checker, T.HARD_CONSTRAINTS);
            Assert.Equal("1 of 4 tasks (25.00%)", Result(T.HARD_CONSTRAINTS));
            string[] asGoals = { "ZERO", "=1", "<1", "<=25%", "<25%", ">=1", ">0%", "z" };
            string[] asShown = { "ZERO", "=1", "<1", "<=25%", "<25%", ">=1", ">0%", "ZERO" };
            // With one flagged task at 25%, the goals =1, <=25%, >=1 and >0% are met, while ZERO,
            // <1 and <25% are not; the invalid z shows as ZERO and fails like it.
            bool[] abMet = { false, true, false, true, false, true, true, false };
            for (int i = 0; i < asGoals.Length; i++)
            {
                // The colour is read straight after SetGoal without a rerun, so it is judged from
                // the stored result.
                test.SetGoal(asGoals[i]);
                Assert.Equal(asShown[i], test.GetGoalString());
                Assert.Equal(abMet[i] ? System.Drawing.Color.LightGreen : System.Drawing.Color.LightCoral, Color(T.HARD_CONSTRAINTS));
            }
            // Null, a comparison with no number and an unknown word are all refused, and the goal
            // stays ZERO.
            Assert.False(test.SetGoal(null));
            Assert.False(test.SetGoal("<x"));
            Assert.False(test.SetGoal("z"));
            Assert.Equal("ZERO", test.GetGoalString());
            // A ratio goal keeps its decimals; the relationship check's non-FS goal is the
            // complement of its FS percentage.
            CheckerTest bei = CheckerTest.GetTestObject(T.BEI);
            // A ratio goal is shown with two decimals in the current culture, so 0.9 reads back as
            // 0.90.
            bei.SetGoal(">=0.9");
            Assert.Equal(">=" + 0.9.ToString("0.00"), bei.GetGoalString());
            TestFS fs = (TestFS)CheckerTest.GetTestObject(T.REL_TYPES);
            // A goal of more than 90% FS links means fewer than 10% non-FS links, which is the
            // goal GetExtraStringsAndColors hands back.
            fs.SetGoal(">90%");
            Run(checker, T.REL_TYPES);
            string sFF, sSS, sSF, sFFPC, sSSPC, sSFPC, sGoal;
            System.Drawing.Color c1, c2;
            fs.GetExtraStringsAndColors(out sFF, out sSS, out sSF, out sFFPC, out sSSPC, out sSFPC, out c1, out c2, out sGoal);
            Assert.Equal("<10%", sGoal);
            // Nothing to measure reads yellow; an unselected check shows nothing.
            Assert.Equal("0 of 0 relationships", Result(T.REL_TYPES));
            Assert.Equal(System.Drawing.Color.Yellow, Color(T.REL_TYPES));
            // Deselecting the check hides its result text even though a result exists.
            test.SetSelected(false);
            Assert.Equal("", Result(T.HARD_CONSTRAINTS));
        }

        [Fact]
        public void OptionStringHoldsEveryCheckAndReadsBack()
        {
            Add("Task", 62, 2);
            Checker checker = Open();
            CheckerTest.InitializeResetableColumnsDCMA(">0.95");
            string sOptions = CheckerTest.GetOptionString('|');
            // The first character is dropped before splitting; the rest is 31 checks times three
            // fields, 93 in all.
            string[] asFields = sOptions.Substring(1).Split('|');
            Assert.Equal(93, asFields.Length);
            // A check's three fields start at three times its enum value: its flag field, its
            // threshold, then its goal.
            Assert.Equal("T31", asFields[3 * (int)T.HIGH_DURATION]);
            Assert.Equal("44d", asFields[3 * (int)T.HIGH_DURATION + 1]);
            Assert.Equal("<5%", asFields[3 * (int)T.HIGH_DURATION + 2]);
            Assert.Equal("10", asFields[3 * (int)T.MANY_PREDS + 1]);
            Assert.Equal("600d", asFields[3 * (int)T.CRITICAL_PATH + 1]);
            // In this preset's sort order, BEI comes ahead of SUMMARY_RELS.
            Assert.True(CheckerTest.GetTestObject(T.BEI).GetSortOrder() < CheckerTest.GetTestObject(T.SUMMARY_RELS).GetSortOrder());
            CheckerTest.InitializeResetableColumns(">0.95");
            // The other preset gives a different option string, so the read-back below has
            // something to restore.
            Assert.NotEqual(sOptions, CheckerTest.GetOptionString('|'));
            string sConfig = new ConfigurationObject('|').ToString();
            // The configuration, a window options field and the saved option string are joined
            // with |; the call returns true and restores every check exactly.
            Assert.True((bool)Call(checker, "SetOptionsFromString", sConfig + "|T0DTFT" + sOptions));
            Assert.Equal(sOptions, CheckerTest.GetOptionString('|'));
            // The window options turn on metric numbers, which then appear in the check's text.
            Assert.True(checker.m_bIncludeCIOBNumber);
            Assert.Equal("Finish-Start relationships (DCMA metric # 4)", CheckerTest.GetTestObject(T.REL_TYPES).GetTestText(true, false, checker));
        }

        [Fact]
        public void PresetAndSettingsComeBackAfterClosingAndReopening()
        {
            Add("Task", 62, 2);
            Checker checker = Open();
            // Applies a preset through its menu handler.
            Call(checker, "forCIOB_PP21_Click", null, EventArgs.Empty);
            Assert.True(CheckerTest.IsTestSelected(T.MISSED_TASKS));
            Assert.False(CheckerTest.IsTestSelected(T.LEADS) && !CheckerTest.IsTestSelected(T.NO_PREDS));
            Assert.Equal("Logic Type (CIOB metric # 4)", CheckerTest.GetTestObject(T.REL_TYPES).ToString());
            // The selected checks' enum values, joined so they can be compared after reopening.
            string sSelected = string.Join(",", CheckerTest.GetSelectedTestList().Select(t => t.GetEnum()));
            // Yes answers the save prompt that Close raises.
            m_eBoxAnswer = DialogResult.Yes;
            checker.Close();
            Assert.True(checker.m_bIsClosed);
            Assert.Contains(m_listBoxes, s => s.Contains("Save Test Settings"));
            // Closing saved the settings both in the summary task's notes and, under the project's
            // full name followed by *, in the parameter file in the local folder.
            Assert.StartsWith("ZenvilioSI:V6|", m_project.ProjectSummaryTask.Notes);
            Assert.Contains(m_project.FullName + "*V6|", File.ReadAllText(Path.Combine(m_sLocalDir, TopLevelObject.s_sParameterFileName)));
            // Another preset in memory; the reopened checker reads the saved one back.
            CheckerTest.InitializeResetableColumnsDCMA(">0.95");
            // Opening reads the saved settings back over the preset just loaded.
            Checker reopened = Open();
            Assert.NotSame(checker, reopened);
            Assert.Equal(sSelected, string.Join(",", CheckerTest.GetSelectedTestList().Select(t => t.GetEnum())));
            Assert.Equal("Logic Type (CIOB metric # 4)", CheckerTest.GetTestObject(T.REL_TYPES).ToString());
            // Closing while the checks run and answering Yes cancels the run.
            for (int n = 0; n < 100; n++)
            {
                // A hundred more tasks lengthen the run.
                Add("Task " + n, 62, 2);
            }
            // BeginInvoke queues Close on the window's message queue, so it runs only when
            // messages are processed during the run started below; m_eBoxAnswer is still Yes,
            // which confirms the cancel prompt.
            reopened.BeginInvoke((MethodInvoker)reopened.Close);
            Call(reopened, "runNowToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.True(reopened.m_bIsClosed);
            Assert.Contains("Closing: Cancel tests?", m_listBoxes);
            // The cancelled run leaves no selected check current.
            Assert.DoesNotContain(CheckerTest.GetSelectedTestList(), t => t.GetCurrent());
        }

        [Fact]
        public void ChecksNeedingStatusDateOrBaselineAreDisabledUntilTheyExist()
        {
            // The only task has no baseline finish, and the project has no status date.
            Add("Task", 0, 2).BaselineFinish = "NA";
            m_project.StatusDate = "NA";
            Checker checker = Open();
            DataGridView grid = Get<DataGridView>(checker, "dataGridView1");
            CheckerTest forecast = CheckerTest.GetTestObject(T.INVALID_FORECAST);
            // The grid row whose first cell holds the check object itself.
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells[0].Value == forecast);
            // While the check cannot run, its selection cell is read-only and the check is
            // unselected.
            Assert.True(row.Cells[1].ReadOnly);
            Assert.False(forecast.Selected());
            string sTip;
            Assert.True(forecast.GetToolTipText(out sTip, checker));
            Assert.Equal("There is no status date defined.", sTip);
            Assert.True(CheckerTest.GetTestObject(T.BEI).GetToolTipText(out sTip, checker));
            Assert.Equal("There is no baseline defined.", sTip);
            Assert.False(CheckerTest.GetTestObject(T.HIGH_DURATION).Enable(checker));
            // Setting the status date in the window writes it to the project and enables the check.
            Get<DateTimePicker>(checker, "dateTimePickerStatus").Value = s_dtStatus;
            Call(checker, "textBox1_Click", null, EventArgs.Empty);
            Assert.Equal(s_dtStatus, (DateTime)m_project.StatusDate);
            Assert.False(row.Cells[1].ReadOnly);
            Assert.True(forecast.Enable(checker));
            // An edited threshold cell reruns in auto-run mode and changes the count.
            Call(checker, "runAutomaticallyToolStripMenuItem_Click", null, EventArgs.Empty);
            CheckerTest planned = CheckerTest.GetTestObject(T.PLANNED_DURATION);
            planned.SetSelected(true);
            DataGridViewRow rowPlanned = grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells[0].Value == planned);
            // The one 2-day task exceeds a 1-day threshold but not a 3-day one, giving 1 of 1 and
            // then 0 of 1.
            rowPlanned.Cells[2].Value = "1d";
            Assert.Equal("1 of 1 tasks (100.00%)", rowPlanned.Cells[5].Value);
            rowPlanned.Cells[2].Value = "3d";
            Assert.Equal("0 of 1 tasks (0.00%)", rowPlanned.Cells[5].Value);
            // An edited order stays a number; other text, or none, puts the check's own back.
            foreach (string sOrder in new[] { "7", "x", null })
            {
                rowPlanned.Cells[6].Value = sOrder;
                // The end-edit handler is called for column 6 of the planned check's row, as after
                // a user edit.
                Call(checker, "dataGridView1_CellEndEdit", grid, new DataGridViewCellEventArgs(6, rowPlanned.Index));
                // 7 is kept as a number; x and null are replaced by the check's own sort order.
                Assert.Equal(sOrder == "7" ? 7 : planned.GetSortOrder(), rowPlanned.Cells[6].Value);
            }
        }

        [Fact]
        public void WindowFollowsAnotherProjectOnlyWithinTheAcademicLimit()
        {
            Add("Task", 0, 2);
            Checker checker = Open();
            // A new project becomes the test's current one while the window still shows the first.
            m_project = NewProject();
            Add("Other", 0, 2);
            // Entering the window makes it follow the current project and retitle itself.
            Call(checker, "Checker_Enter", null, EventArgs.Empty);
            Assert.Equal("Schedule Inspector - " + m_project.Name, checker.Text);
            // An expired licence keeps its limit of 100 tasks when the window switches project.
            m_project = NewProject();
            // 101 tasks, one over the limit of 100.
            for (int n = 0; n < 101; n++)
            {
                Add("Task " + n, 0, 1);
            }
            // The status is a static field, so it is saved and put back in finally for the tests
            // that follow.
            TopLevelObject.RegistrationStatus eStatus = TopLevelObject.s_eStatus;
            TopLevelObject.s_eStatus = TopLevelObject.RegistrationStatus.RESTRICTED_MAC;
            try
            {
                Call(checker, "Checker_Enter", null, EventArgs.Empty);
            }
            finally
            {
                TopLevelObject.s_eStatus = eStatus;
            }
            // Switching to the over-limit project shows the academic message and closes the
            // window.
            Assert.Contains(m_listBoxes, s => s.StartsWith("Academic Version: "));
            Assert.True(checker.m_bIsClosed);
        }

        [Fact]
        public void ConfigurationDialogAndSystemDefaultsSetTheOptions()
        {
            Add("Plain", 62, 2).ConstraintType = PjConstraint.pjMSO;
            Add("Level of effort", 62, 2).Text1 = "LOE";
            Add("Far", 130, 60);                                            // 3 a planning package at 60 days
            // Row 2's constraint is set through Row because Add's result was used for Text1; rows
            // 1 and 2 are hard-constrained and row 3 is not.
            Row(2).ConstraintType = PjConstraint.pjMSO;
            Checker checker = Open();
            ConfigurationObject config = Get<ConfigurationObject>(checker, "m_config");
            // The dialog edits the window's own configuration object, as the assertion on config
            // after OK shows.
            Configuration dlg = new Configuration(m_project, config);
            ComboBox combo = Get<ComboBox>(dlg, "m_comboLOEField");
            combo.SelectedItem = "Text1";
            Call(dlg, "m_buttonOK_Click", null, EventArgs.Empty);
            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            Assert.Equal("Text1", config.m_cfLOEField.ToString());
            // Zero planning-package days; the two handlers then apply the configuration and
            // recompute the cutoff date from it.
            config.m_nPlanningPackageDays = 0;
            Call(checker, "TranslateConfig");
            Call(checker, "SetPPDate");
            CheckerTest test = CheckerTest.GetTestObject(T.HARD_CONSTRAINTS);
            // L excludes row 2, and row 3 has no constraint, so only row 1 is flagged.
            test.SetExclusions("L");
            Run(checker, T.HARD_CONSTRAINTS);
            Assert.Equal(new[] { 1 }, Flagged(checker, T.HARD_CONSTRAINTS));
            // Saved as the system defaults, then loaded back over a preset.
            Call(checker, "toolStripMenuItem1_Click", null, EventArgs.Empty);
            // The preset replaces the configuration and leaves no LOE field.
            Call(checker, "forBasicBestPracticeMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal("(None)", Get<ConfigurationObject>(checker, "m_config").m_cfLOEField.ToString());
            // The preset runs its checks on its own configuration: the long task lies beyond its
            // planning package cutoff.
            Assert.Equal("0 of 2 tasks (0.00%)", Result(T.PLANNED_DURATION));
            Assert.Equal("=0%", test.GetGoalString());
            // Restoring the system defaults brings back the LOE field, the selection and the L
            // exclusion saved above.
            Call(checker, "ToSystemDefaultMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal("Text1", Get<ConfigurationObject>(checker, "m_config").m_cfLOEField.ToString());
            Assert.True(CheckerTest.IsTestSelected(T.HARD_CONSTRAINTS));
            Assert.Equal("L", test.GetExclusionString(out string sExclusions) ? sExclusions : null);
            // None of these handlers raised a message box.
            Assert.Empty(m_listBoxes);
        }
    }
}
