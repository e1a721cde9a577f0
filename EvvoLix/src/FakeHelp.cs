using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Help for the forms, read from a text file in the install directory that holds one
    /// HelpContainer per form in the format of HelpContainer.Save. It gives the HelpProvider
    /// strings of the controls and the place in the user guide that a form's Help button opens.
    /// </summary>
    public static class FakeHelp
    {
        public const string s_sHelpFileName = "EvvoLixHelp.txt";

        /// <summary>
        /// Opens the user guide at the named destination of the form or topic. A topic without
        /// its own entry opens the default guide at a destination of the same name.
        /// </summary>
        public static void ShowFormHelp(string p_sTopic)
        {
            string sTarget = string.Empty;
            try
            {
                HelpContainer hc = GetHelp(p_sTopic);
                if (hc == null)
                {
                    hc = new HelpContainer(string.Empty, p_sTopic);
                }
                sTarget = hc.GetURL();
                if (!sTarget.Contains("://"))
                {
                    // Guides ship in the install directory, whatever folder the stored URL names.
                    string[] tokens = sTarget.Split('#');
                    string sFile = Path.Combine(TopLevelObject.s_sInstallDir, Path.GetFileName(tokens[0]));
                    sTarget = new Uri(sFile).AbsoluteUri + (tokens.Length > 1 ? "#" + tokens[1] : string.Empty);
                }
                Process.Start(sTarget);
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Show Help " + sTarget);
            }
        }

        /// <summary>
        /// Sets the help strings of the form and its controls from the form's entry, if it has one.
        /// </summary>
        public static void LoadHelpProvider(Form p_form, HelpProvider p_helpProvider)
        {
            try
            {
                HelpContainer hc = GetHelp(p_form.Name);
                if (hc != null)
                {
                    hc.LoadHelpProvider(p_form, p_helpProvider);
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Load Help");
            }
        }

        /// <summary>
        /// When help editing is switched on (registry value EditHelp), adds the form and every
        /// control still missing from the help file, with placeholder text, and saves the file.
        /// </summary>
        public static void WriteHelpStuff(Form p_form)
        {
            if (!TopLevelObject.s_bEditHelpFile)
            {
                return;
            }
            try
            {
                Dictionary<string, HelpContainer> mapHelp = LoadHelpFile();
                HelpContainer hc;
                if (!mapHelp.TryGetValue(p_form.Name, out hc))
                {
                    hc = new HelpContainer(string.Empty, p_form.Name);
                    hc.SetFormHelp("{enter form text here}");
                    mapHelp.Add(p_form.Name, hc);
                }
                foreach (Control c in p_form.Controls)
                {
                    if (!(c is Label) && !hc.ControlExists(c.Name))
                    {
                        hc.SetControlHelp(c.Name, hc.GetControlHelp(c));
                    }
                }
                using (TextWriter tw = File.CreateText(GetHelpFileName()))
                {
                    foreach (KeyValuePair<string, HelpContainer> pair in mapHelp)
                    {
                        pair.Value.Save(tw, pair.Key);
                    }
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Write Help");
            }
        }

        private static string GetHelpFileName()
        {
            return Path.Combine(TopLevelObject.s_sInstallDir, s_sHelpFileName);
        }

        private static HelpContainer GetHelp(string p_sName)
        {
            HelpContainer hc;
            LoadHelpFile().TryGetValue(p_sName, out hc);
            return hc;
        }

        /// <summary>
        /// Reads the help file. Each entry is "FORM url", the form name, the form text and
        /// then pairs of lines, control name and control text. A blank line followed by text
        /// continues the form or control text above it with a new paragraph.
        /// </summary>
        private static Dictionary<string, HelpContainer> LoadHelpFile()
        {
            Dictionary<string, HelpContainer> mapHelp = new Dictionary<string, HelpContainer>();
            string sFileName = GetHelpFileName();
            if (!File.Exists(sFileName))
            {
                return mapHelp;
            }
            string[] lines = File.ReadAllLines(sFileName);
            HelpContainer hc = null;
            string sControl = string.Empty;
            bool bParagraph = false;
            for (int i = 0; i < lines.Length; i++)
            {
                string sLine = lines[i].TrimEnd();
                if (sLine.StartsWith("FORM "))
                {
                    hc = new HelpContainer(sLine.Substring(5).Trim(), string.Empty);
                    if (i + 2 < lines.Length)
                    {
                        mapHelp[lines[++i].Trim()] = hc;
                        hc.SetFormHelp(lines[++i]);
                    }
                    sControl = string.Empty;
                    bParagraph = false;
                }
                else if (hc == null)
                {
                    continue;
                }
                else if (sLine.Length == 0)
                {
                    bParagraph = true;
                }
                else if (bParagraph)
                {
                    hc.AddToLastHelp(sControl, sLine);
                    bParagraph = false;
                }
                else
                {
                    sControl = sLine.Trim();
                    hc.SetControlHelp(sControl, (i + 1 < lines.Length) ? lines[++i] : string.Empty);
                }
            }
            return mapHelp;
        }
    }
}
