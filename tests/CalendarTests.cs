using System;
using System.IO;
using EvvoLix;
using Microsoft.Office.Interop.MSProject;
using Microsoft.Win32;
using ScheduleInspector;
using Xunit;
using Calendar = EvvoLix.Calendar;

namespace Tests
{
    public class CalendarTests : AddInFixture
    {
        const string DAY = "<WorkingTimes><WorkingTime><FromTime>08:00:00</FromTime><ToTime>12:00:00</ToTime></WorkingTime>"
            + "<WorkingTime><FromTime>13:00:00</FromTime><ToTime>17:00:00</ToTime></WorkingTime></WorkingTimes>";

        // Four shifts on Monday; from 4 March 2024 a work week adds a fifth one, 18:00-20:00.
        const string FOUR = "<WorkingTimes><WorkingTime><FromTime>06:00:00</FromTime><ToTime>08:00:00</ToTime></WorkingTime>"
            + "<WorkingTime><FromTime>09:00:00</FromTime><ToTime>11:00:00</ToTime></WorkingTime>"
            + "<WorkingTime><FromTime>12:00:00</FromTime><ToTime>14:00:00</ToTime></WorkingTime>"
            + "<WorkingTime><FromTime>15:00:00</FromTime><ToTime>17:00:00</ToTime></WorkingTime>";

        public CalendarTests()
            : base("calendar")
        {
        }

        /// <summary>
        /// A project whose calendar has 8:00-12:00 and 13:00-17:00 from Monday to Friday and a
        /// holiday on Monday 11 March 2024. A (1 day) starts Thursday 7 March; B and C follow it
        /// with the links p_sLagB and p_sLagC (see Task).
        /// </summary>
        static Project OpenProject(MSProjectApplication p_app, string p_sLagB, string p_sLagC)
        {
            string sWeek = "<WeekDay><DayType>1</DayType><DayWorking>0</DayWorking></WeekDay>";
            for (int i = 2; i <= 6; i++)
                sWeek += "<WeekDay><DayType>" + i + "</DayType><DayWorking>1</DayWorking>" + DAY + "</WeekDay>";
            sWeek += "<WeekDay><DayType>7</DayType><DayWorking>0</DayWorking></WeekDay>";
            string sFourWeek = sWeek.Replace("<DayType>2</DayType><DayWorking>1</DayWorking>" + DAY, "<DayType>2</DayType><DayWorking>1</DayWorking>" + FOUR + "</WorkingTimes>");
            string sXml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Project xmlns=\"http://schemas.microsoft.com/project\">"
                + "<Name>Cal.xml</Name><StartDate>2024-03-07T08:00:00</StartDate><CalendarUID>1</CalendarUID>"
                + "<MinutesPerDay>480</MinutesPerDay><MinutesPerWeek>2400</MinutesPerWeek><DaysPerMonth>20</DaysPerMonth><Calendars>"
                + "<Calendar><UID>1</UID><Name>Standard</Name><IsBaseCalendar>1</IsBaseCalendar><WeekDays>" + sWeek + "</WeekDays>"
                + "<Exceptions><Exception><TimePeriod><FromDate>2024-03-11T00:00:00</FromDate><ToDate>2024-03-11T23:59:00</ToDate></TimePeriod>"
                + "<Occurrences>1</Occurrences><Name>Holiday</Name><Type>1</Type><DayWorking>0</DayWorking></Exception></Exceptions></Calendar>"
                + "<Calendar><UID>2</UID><Name>Four shifts</Name><IsBaseCalendar>1</IsBaseCalendar><WeekDays>" + sFourWeek + "</WeekDays>"
                + "<WorkWeeks><WorkWeek><TimePeriod><FromDate>2024-03-04T00:00:00</FromDate><ToDate>2024-03-10T23:59:00</ToDate></TimePeriod>"
                + "<Name>Evening</Name><WeekDays><WeekDay><DayType>2</DayType><DayWorking>1</DayWorking>" + FOUR
                + "<WorkingTime><FromTime>18:00:00</FromTime><ToTime>20:00:00</ToTime></WorkingTime></WorkingTimes></WeekDay></WeekDays></WorkWeek></WorkWeeks></Calendar>"
                + "</Calendars><Tasks>"
                + Task(1, "A", "2024-03-07T08:00:00", "2024-03-07T17:00:00", string.Empty)
                + Task(2, "B", "2024-03-08T08:00:00", "2024-03-08T17:00:00", p_sLagB)
                + Task(3, "C", "2024-03-08T08:00:00", "2024-03-08T17:00:00", p_sLagC)
                + "</Tasks></Project>";
            string sPath = Path.Combine(Path.GetTempPath(), "CalendarTests" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(sPath, sXml);
            try
            {
                return p_app.Open(sPath);
            }
            finally
            {
                File.Delete(sPath);
            }
        }

        /// <summary>A one-day task; p_sLink is "lag in tenths of minutes,lag format" of a finish-to-start link from A.</summary>
        static string Task(int p_nUID, string p_sName, string p_sStart, string p_sFinish, string p_sLink)
        {
            string sLink = string.Empty;
            if (p_sLink.Length > 0)
            {
                string[] ss = p_sLink.Split(',');
                sLink = "<PredecessorLink><PredecessorUID>1</PredecessorUID><Type>1</Type><LinkLag>" + ss[0] + "</LinkLag><LagFormat>" + ss[1] + "</LagFormat></PredecessorLink>";
            }
            return "<Task><UID>" + p_nUID + "</UID><ID>" + p_nUID + "</ID><Name>" + p_sName + "</Name><OutlineLevel>1</OutlineLevel>"
                + "<Start>" + p_sStart + "</Start><Finish>" + p_sFinish + "</Finish><Duration>PT8H0M0S</Duration><DurationFormat>7</DurationFormat>"
                + "<RemainingDuration>PT8H0M0S</RemainingDuration>" + sLink + "</Task>";
        }

        /// <summary>
        /// What TopLevelObject sets for a project before any job, then the network and one pass
        /// as the schedule checker runs it.
        /// </summary>
        static RiskAnalysis RunPass(Project p_project)
        {
            SetStatics(p_project);
            RiskAnalysis ra = new RiskAnalysis(p_project, (Checker)null);
            Assert.True(ra.RunChecks(false, false));
            return ra;
        }

        static DateTime EarlyStart(RiskAnalysis p_ra, int p_nUID)
        {
            return Date.DateToDateTime(p_ra.GetActivityFromId(p_nUID, false).GetEarlyStart());
        }

        [Fact]
        public void ForwardPassAddsWorkingDayLagAcrossWeekendAndHoliday()
        {
            // A finishes Thursday 17:00. Two working days of lag are Friday and Tuesday (Monday is
            // the holiday); a lag ending on a shift's finish gives the start at the next shift.
            Project project = OpenProject(new MSProjectApplication(), "9600,7", "-2400,7");
            Assert.Equal("2FS+2 days", project.Tasks[1].UniqueIDSuccessors.Split(',')[0]);
            RiskAnalysis ra = RunPass(project);

            Assert.Equal(new DateTime(2024, 3, 13, 8, 0, 0), EarlyStart(ra, 2));
            Assert.Equal(new DateTime(2024, 3, 13, 17, 0, 0), Date.DateToDateTime(ra.GetActivityFromId(2, false).GetEarlyFinish()));
            // A lead of half a day goes back into Thursday's afternoon shift: 13:00 is its start.
            Assert.Equal(new DateTime(2024, 3, 7, 13, 0, 0), EarlyStart(ra, 3));
        }

        [Fact]
        public void ElapsedLagCountsRoundTheClock()
        {
            // Two elapsed days from Thursday 17:00 end Saturday 17:00 (on the task calendar they
            // would be six working days); the work then starts at the next working minute,
            // Tuesday 8:00 after the holiday.
            Project project = OpenProject(new MSProjectApplication(), "28800,8", "9600,6");
            Assert.Equal("2FS+2 edays", project.Tasks[1].UniqueIDSuccessors.Split(',')[0]);
            RiskAnalysis ra = RunPass(project);

            Assert.Equal(new DateTime(2024, 3, 12, 8, 0, 0), EarlyStart(ra, 2));
            // 16 elapsed hours from Thursday 17:00 fall inside Friday's working time.
            Assert.Equal(new DateTime(2024, 3, 8, 9, 0, 0), EarlyStart(ra, 3));
        }

        [Fact]
        public void DateTimeToDateRoundTripsFromASundayEpoch()
        {
            DateTime dt = new DateTime(2024, 3, 7, 17, 25, 0);
            int date = Date.DateTimeToDate(dt);
            Assert.Equal(dt, Date.DateToDateTime(date));
            // TimephasedAccumulator's weekly buckets and DateHistogram's weeks start on a Sunday.
            Assert.Equal(DayOfWeek.Sunday, Date.DateToDateTime(date - date % 10080).DayOfWeek);
            // Project's "NA" is no date.
            Assert.Equal(Date.EARLIEST, Date.DateTimeToDate("NA"));
            Assert.False(Date.IsValidMSPDate(Date.DateTimeToDate("NA")));
        }

        [Fact]
        public void LanguageProbeOfStandInGivesUnitLabels()
        {
            // The registry key of its own makes the probe run instead of reading a cached result.
            string sProbed = (string)Registry.CurrentUser.OpenSubKey(LicenseKey.s_sRegistrySubKey).GetValue("DurationUnits");
            Assert.Equal("V2,min,hr,day,wk,mon,mins,hrs,days,wks,mons,e,,NA,None", sProbed);
            Assert.Equal(new[] { "min", "hr", "day", "wk", "mon", "mins", "hrs", "days", "wks", "mons" }, Duration.sDurationUnits);
            Assert.Equal("1 day", Duration.DurationToString(480));
            Assert.Equal("2 days", Duration.DurationToString(960));
        }

        [Fact]
        public void WorkWeekDayWithFiveShiftsIsNotTakenForItsFourShiftWeekDay()
        {
            // The work week's Monday repeats the four standard shifts and adds a fifth; only the
            // fifth slot tells it apart.
            Project project = OpenProject(new MSProjectApplication(), string.Empty, string.Empty);
            Calendar cal = new Calendar(project.BaseCalendars["Four shifts"]);
            int dateMonday = Date.DateTimeToDate(new DateTime(2024, 3, 4));
            Assert.Equal(600, cal.Subtract(dateMonday + 1440, dateMonday));
            Assert.Equal(480, cal.Subtract(dateMonday + 1440 + 10080, dateMonday + 10080));
        }

        [Fact]
        public void LagTextReadsInItsUnits()
        {
            int nLag;
            PjFormatUnit eUnits;
            Duration.m_nMinutesPerDay = 480;
            Assert.True(Duration.StringToDuration("+3 days", out nLag, out eUnits));
            Assert.Equal(1440, nLag);
            Assert.Equal(PjFormatUnit.pjDays, eUnits);
            Assert.True(Duration.StringToDuration("-2ed", out nLag, out eUnits));
            Assert.Equal(-2880, nLag);
            Assert.Equal(PjFormatUnit.pjElapsedDays, eUnits);
            // A lag in percent of the predecessor has no length of its own.
            Assert.False(Duration.StringToDuration("+50%", out nLag, out eUnits));
            Assert.Equal(0, nLag);
        }
    }
}
