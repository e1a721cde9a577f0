// Stands in for Microsoft Project: a calendar of the in-memory project.
using System;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.MSProject
{
    public class ProjectCalendar : Calendar
    {
        /// <summary>Project's default "Standard" calendar.</summary>
        public ProjectCalendar()
        {
        }

        /// <summary>Reads one Calendar element of a Microsoft Project XML file.</summary>
        public static ProjectCalendar FromMspdi(XElement p_element, XNamespace p_ns)
        {
            throw new NotImplementedException();
        }

        /// <summary>Writes the calendar as a Calendar element of a Microsoft Project XML file.</summary>
        public XElement ToMspdi(XNamespace p_ns)
        {
            throw new NotImplementedException();
        }
    }
}
