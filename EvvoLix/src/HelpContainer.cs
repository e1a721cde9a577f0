/*
 * Wraps Microsoft Project tasks for display in list boxes, ordered by unique ID, and holds one
 * form's help text: a form-level string plus per-control strings keyed by control name. The manual
 * link lives in the fragment after '#' in the URL, and SetKey and SetPage each replace that
 * fragment. Help is filled with SetFormHelp, SetControlHelp and AddToLastHelp. LoadHelpProvider
 * then pushes it into a WinForms HelpProvider, and Save writes it out as plain text lines.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.MSProject;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Orders by m_nUniqueID; CompareTo casts its argument, so comparing against anything other
    /// than a ListBoxTask throws.
    /// </summary>
    public class ListBoxTask : IComparable
    {
        Task m_task;
        public int m_nUniqueID;

        public ListBoxTask(Task p_task)
        {
            m_task = p_task;
            m_nUniqueID = m_task.UniqueID;
        }
        /// <summary>
        /// Lets the caller supply an ID other than the task's own UniqueID; that ID drives both
        /// ordering and the subproject check.
        /// </summary>
        public ListBoxTask(Task p_task, int p_nUniqueID)
        {
            m_task = p_task;
            m_nUniqueID = p_nUniqueID;
        }
        public int GetUniqueID()
        {
            return m_nUniqueID;
        }
        /// <summary>
        /// Task ID 5 named "Design" shows as "5 (Design)", while an unnamed task shows only "5".
        /// </summary>
        public override string ToString()
        {
            string str = m_task.ID.ToString();
            if (m_task.Name != string.Empty)
            {
                str = str + " (" + GetSubprojectName() + m_task.Name + ")";
            }
            return str;
        }
        string GetSubprojectName()
        {
            // IDs below TopLevelObject.SUBPROJECT_OFFSET get no prefix.
            if (m_nUniqueID < TopLevelObject.SUBPROJECT_OFFSET)
            {
                return string.Empty;
            }
            Task parentTask = m_task;
            // Climbs OutlineParent until it reaches a task whose UniqueID is not positive, and
            // uses that task's name followed by ": " as the prefix.
            while (parentTask.UniqueID > 0)
            {
                parentTask = parentTask.OutlineParent;
            }
            return parentTask.Name + ": ";
        }
        public Task GetTask()
        {
            return m_task;
        }
        public int CompareTo(object p_other)
        {
            return m_nUniqueID.CompareTo(((ListBoxTask)p_other).m_nUniqueID);
        }
    }
    public class HelpContainer
    {
        public string m_sFormHelp;
        public string m_sURL;
        public string m_sKey;
        public Dictionary<string, string> m_mapControlHelp;

        public HelpContainer(string p_sURL, string p_sKey)
        {
            m_sURL = p_sURL;
            m_sKey = p_sKey;
            m_mapControlHelp = new Dictionary<string, string>();
            // With no URL, the default manual path is used and the key becomes its named
            // destination, for example key "Setup" gives "...Guide.pdf#namedest=Setup". A
            // non-empty URL is kept exactly as given.
            if (m_sURL == string.Empty)
            {
                m_sURL = "Zenvilio/Schedule Inspector/Schedule Inspector User Guide.pdf";
                SetKey(p_sKey);
            }
        }

        public void SetKey(string p_sKey)
        {
            // Only text before the first '#' is kept, so repeated calls replace the fragment
            // rather than stacking them.
            string[] tokens = m_sURL.Split(new char[] { '#' });
            m_sURL = tokens[0] + "#namedest=" + p_sKey;
        }

        public void SetPage(string p_sPage)
        {
            string[] tokens = m_sURL.Split(new char[] { '#' });
            m_sURL = tokens[0] + "#page=" + p_sPage;
        }

        public string GetManualLink()
        {
            // Returns the fragment without the '#', for example "namedest=Setup", or empty when
            // the URL has no '#'.
            string[] tokens = m_sURL.Split(new char[] { '#' });
            if (tokens.Length > 1)
            {
                return tokens[1];
            }
            return string.Empty;
        }

        public void SetFormHelp(string p_sFormHelp)
        {
            m_sFormHelp = p_sFormHelp.Trim();
            while (m_sFormHelp.EndsWith("\n"))
                m_sFormHelp = m_sFormHelp.Substring(0, m_sFormHelp.Length - 1).Trim();
        }
        public void SetControlHelp(string p_sControlName, string p_sControlHelp)
        {
            string sHelp;
            // The first text stored for a control name wins, and later calls for that name are
            // ignored. Use AddToLastHelp to extend existing text.
            if (!m_mapControlHelp.TryGetValue(p_sControlName, out sHelp))
                m_mapControlHelp.Add(p_sControlName, p_sControlHelp);
        }
        public void AddToLastHelp(string p_sControl, string p_sHelp)
        {
            string sHelp = string.Empty;
            // An empty control name targets the form text. The new text is joined with a blank
            // line, and a control name not already in the map is silently dropped.
            if (p_sControl == string.Empty)
            {
                m_sFormHelp = m_sFormHelp + "\n\n" + p_sHelp;
            }
            else if (m_mapControlHelp.TryGetValue(p_sControl, out sHelp))
            {
                m_mapControlHelp[p_sControl] = sHelp + "\n\n" + p_sHelp;
            }
        }
        public bool ControlExists(string p_sControl)
        {
            string sHelp;
            if (m_mapControlHelp.TryGetValue(p_sControl, out sHelp))
                return true;
            return false;
        }

        public void LoadHelpProvider(Form p_form, HelpProvider p_helpProvider)
        {
            string sHelp;
            foreach (Control c in p_form.Controls)
            {
                // Labels are skipped. Only controls directly on the form, or one level inside a
                // GroupBox, are looked up.
                if(c is Label) continue;
                if (c is GroupBox && ((GroupBox)c).Controls != null)
                {
                    foreach (Control d in ((GroupBox)c).Controls)
                    {
                        if (m_mapControlHelp.TryGetValue(d.Name, out sHelp))
                        {
                            sHelp = sHelp.Trim();
                            // Empty text, or text starting with '{' such as GetControlHelp's
                            // placeholder, is shown as "Not available".
                            if (sHelp.Length < 1 || sHelp[0] == '{')
                                sHelp = "Not available";
                            p_helpProvider.SetHelpString(d, sHelp);
                        }
                    }
                }
                if (m_mapControlHelp.TryGetValue(c.Name, out sHelp))
                {
                    sHelp = sHelp.Trim();
                    if (sHelp.Length < 1 || sHelp[0] == '{')
                        sHelp = "Not available";
                    p_helpProvider.SetHelpString(c, sHelp);
                }
            }
            p_helpProvider.SetHelpString(p_form, m_sFormHelp);
        }

        public string GetFormHelp()
        {
            return m_sFormHelp;
        }
        public string GetControlHelp(Control c)
        {
            string sHelp;
            if (m_mapControlHelp.TryGetValue(c.Name, out sHelp))
                return sHelp;
            // The leading '{' lets LoadHelpProvider treat this placeholder as missing help.
            return "{enter control text here}";
        }

        public string GetURL()
        {
            return m_sURL;
        }
        public void Save(System.IO.TextWriter p_tw, string p_sName)
        {
            // Writes the URL line and the name, then the non-blank form help lines separated by
            // blank lines. Each control follows as a name line and a text line, with straight
            // double quotes turned into curly ones.
            p_tw.WriteLine("FORM " + m_sURL);
            p_tw.WriteLine(p_sName);
            string sLine;
            string s = m_sFormHelp.Trim().Replace('"', '”');
            string[] tokens = s.Split(new char[] { '\n' });
            for (int i = 0; i < tokens.Length; i++)
            {
                sLine = tokens[i].Trim();
                if (sLine == string.Empty)
                    continue;
                // "A\n\nB" yields tokens "A", "" and "B", which are written as A, a blank line,
                // then B.
                if (i != 0)
                    p_tw.WriteLine(string.Empty);
                p_tw.WriteLine(sLine);
            }
            foreach (KeyValuePair<string, string> kv in m_mapControlHelp)
            {
                s = kv.Key.Replace('"', '”');
                p_tw.WriteLine(s);
                s = kv.Value.Replace('"', '”');
                p_tw.WriteLine(s);
            }
        }
    }
}
