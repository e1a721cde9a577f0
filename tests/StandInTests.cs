using System;
using System.IO;
using System.Linq;
using EvvoLix;
using Microsoft.Office.Interop.MSProject;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The answers of the stand-in for Project that first-commit jobs read: the language probe's
    /// labels, link texts read from a Project XML file, and duration text in custom fields.
    /// </summary>
    public class StandInTests
    {
        [Fact]
        public void LanguageProbeFindsProjectsEnglishLabels()
        {
            var app = new MSProjectApplication();
            string sSubKey = @"Software\StandInTests " + Guid.NewGuid().ToString("N");
            RegistryKey sk = Registry.CurrentUser.CreateSubKey(sSubKey);
            try
            {
                TopLevelObject.InitializeStatics(sk, app, ".", ".", sSubKey, "Tests", "Tests", TopLevelObject.RegistrationStatus.NONE);
                LanguageProbe.SetLocalStrings(sk);

                Assert.Equal("V2,min,hr,day,wk,mon,mins,hrs,days,wks,mons,e,,NA,None", sk.GetValue("DurationUnits"));
                Assert.Equal("V1,SS,SF,FS,FF", sk.GetValue("RelationshipTypes"));
                // The probe worked in a new project and took its tasks away again.
                Assert.Equal("Project1", app.ActiveProject.Name);
                Assert.Equal(0, app.ActiveProject.Tasks.Count);
                Assert.Equal(PjUnit.pjDay, app.ActiveProject.DefaultDurationUnits);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(sSubKey);
            }
        }

        [Fact]
        public void FinishToStartSuccessorsComeFromTheLinksOfTheFile()
        {
            string sSep = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            string sPath = Path.Combine(Path.GetTempPath(), "StandInLinks" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(sPath, "<Project xmlns=\"http://schemas.microsoft.com/project\"><MinutesPerDay>480</MinutesPerDay><Tasks>"
                + "<Task><UID>1</UID><ID>1</ID><Name>A</Name><OutlineLevel>1</OutlineLevel></Task>"
                + "<Task><UID>2</UID><ID>2</ID><IsNull>1</IsNull></Task>"
                + TaskXml(3, "B", "<PredecessorLink><PredecessorUID>1</PredecessorUID><Type>1</Type><LinkLag>4800</LinkLag><LagFormat>7</LagFormat></PredecessorLink>")
                + TaskXml(4, "C", "<PredecessorLink><PredecessorUID>1</PredecessorUID><Type>3</Type></PredecessorLink>")
                + TaskXml(5, "D", "<PredecessorLink><PredecessorUID>1</PredecessorUID><Type>1</Type></PredecessorLink>")
                + TaskXml(6, "E", "<PredecessorLink><PredecessorUID>1</PredecessorUID><Type>0</Type><LinkLag>-2400</LinkLag><LagFormat>5</LagFormat></PredecessorLink>")
                + "</Tasks></Project>");
            try
            {
                var app = new MSProjectApplication();
                Project project = app.Open(sPath);
                Relationship.SetStaticVariables();
                Task a = project.Tasks[1];

                Assert.Null(project.Tasks[2]);
                Assert.Equal(1, project.Tasks.Cast<Task>().Count(t => t == null));
                Assert.Equal(string.Join(sSep, "3FS+1 day", "4SS", "5", "6FF-4 hrs"), a.UniqueIDSuccessors);
                Assert.Equal(new[] { 3, 5 }, Relationship.GetFSSuccessorGlobalTaskIDs(a));
                Assert.True(Relationship.CanBranch(a));

                // Written back and read again, the links keep their types and lags.
                app.Save(project, sPath);
                Assert.Equal(a.UniqueIDSuccessors, new MSProjectApplication().Open(sPath).Tasks[1].UniqueIDSuccessors);
            }
            finally
            {
                File.Delete(sPath);
            }
        }

        [Fact]
        public void DurationResultsAreReadInMinutesAndKeptInTheFile()
        {
            string sPath = Path.Combine(Path.GetTempPath(), "StandInDurations" + Guid.NewGuid().ToString("N") + ".xml");
            var app = new MSProjectApplication();
            Project project = app.Projects.Add();
            MSPDataAccess dataAccess = MSPDataAccess.GetDefaultDataAccess();
            Task task = project.Tasks.Add("A");
            try
            {
                // Standard deviations are elapsed durations, mean float a working one.
                dataAccess.SetDurationField(task, MSPDataAccess.DurationFields.SDEV_ES, "2.5 edays");
                dataAccess.SetDurationField(task, MSPDataAccess.DurationFields.MEAN_FF, "3 days");
                app.Save(project, sPath);
                task = new MSProjectApplication().Open(sPath).Tasks[1];

                Assert.Equal(3600, dataAccess.GetDurationField(task, MSPDataAccess.DurationFields.SDEV_ES));
                Assert.Equal("2.5 edays", dataAccess.GetDurationFieldMSPFormat(task, MSPDataAccess.DurationFields.SDEV_ES));
                Assert.Equal(1440, dataAccess.GetDurationField(task, MSPDataAccess.DurationFields.MEAN_FF));
                dataAccess.SetDurationFieldEmpty(task, MSPDataAccess.DurationFields.MEAN_FF);
                Assert.Equal(0, dataAccess.GetDurationField(task, MSPDataAccess.DurationFields.MEAN_FF));
            }
            finally
            {
                File.Delete(sPath);
            }
        }

        private static string TaskXml(int p_nUID, string p_sName, string p_sLinks)
        {
            return "<Task><UID>" + p_nUID + "</UID><ID>" + p_nUID + "</ID><Name>" + p_sName + "</Name><OutlineLevel>1</OutlineLevel>" + p_sLinks + "</Task>";
        }
    }
}
