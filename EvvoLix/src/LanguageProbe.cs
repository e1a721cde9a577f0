/*
 * Finds the strings that Microsoft Project shows for the current language and hands them to
 * Relationship, Duration, MSPDataAccess and Calendar. These strings are duration unit labels, the
 * elapsed marker, dependency type codes, the not-available text and the no-calendar text.
 * SetLocalStrings asks ProbeDurationCharacters for two comma strings. That method reads them from
 * a registry cache, or builds them by writing sample values into scratch tasks and reading back
 * the formatted text, then stores them in the cache. ResetLanguageStrings separately rebuilds the
 * Duration unit maps from Application.DurationFormat, using ExtractDurationUnits to cut the label
 * off the number. DeleteRegistryEntry clears the cache so the next SetLocalStrings call probes
 * again.
 */
using System;
using System.Linq;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Provides the capability of reading the strings of the local language.
    /// </summary>
    public class LanguageProbe
    {
        /// <summary>
        /// Reads language definitions from cache or probe.
        /// </summary>
        /// <param name="sk">Defines registry key.</param>
        public static void SetLocalStrings(Microsoft.Win32.RegistryKey sk)
        {
            // Both strings are filled by ProbeDurationCharacters and are used only when it returns
            // true.
            string sDurationUnitsCommas;
            string sRelTypesCommas;

            // When the cache is missing and probing throws, nothing below runs and the current
            // local strings stay as they were.
            if (ProbeDurationCharacters(sk, out sDurationUnitsCommas, out sRelTypesCommas))
            {
                // sSource names the stage being applied, so an error message shows which setter
                // failed.
                string sSource = "Relationships";
                try
                {
                    // The relationship string is "V1" followed by the four type codes, or just
                    // "V1" when the probe did not find exactly four.
                    Relationship.SetRelationTypes(sRelTypesCommas);

                    sSource = "Durations";
                    // Split layout: index 0 is "V2", indexes 1 to 10 are the ten duration labels,
                    // 11 and 12 are the elapsed marker before and after, 13 is the not-available
                    // text and 14 is the calendar text.
                    var oSplit = sDurationUnitsCommas.Split(',');
                    // More than 12 elements means the string reaches at least the elapsed-after
                    // slot at index 12, so shorter strings are not passed to Duration.
                    if (oSplit.Length > 12)
                    {
                        Duration.SetDurationUnits(sDurationUnitsCommas);
                    }

                    sSource = "Not Available String";
                    // Each later slot has its own length check, so a shorter string still applies
                    // whatever parts it has.
                    if (oSplit.Length > 13)
                    {
                        MSPDataAccess.SetLocalNotAvailableString(oSplit[13]);
                    }

                    sSource = "No Calendar String";
                    if (oSplit.Length > 14)
                    {
                        EvvoLix.Calendar.SetLocalNoCalendarString(oSplit[14]);
                    }
                }
                catch (Exception ex)
                {
                    // The caption carries the stage and both raw strings, so a bad cached value
                    // can be seen in the message.
                    TopLevelObject.ShowMessage(ex.Message, "Set Local Strings:" + sSource + ":" + sRelTypesCommas + ":" + sDurationUnitsCommas);
                }
            }
        }

        /// <summary>
        /// Deletes the registry key entry for Language Probes.
        /// </summary>
        public static void DeleteRegistryEntry()
        {
            // The key is opened writable because values are deleted from it; it is a subkey of
            // HKEY_CURRENT_USER named by TopLevelObject.s_sRegistryAddInName.
            var oSubkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(TopLevelObject.s_sRegistryAddInName, true);
            if (oSubkey == null)
            {
                System.Windows.Forms.MessageBox.Show("Add-In registry key was not found.");
                return;
            }

            // Each value is checked before deletion because RegistryKey.DeleteValue with a single
            // argument throws when the value is absent. Removing DurationUnits alone is enough to
            // force a new probe, since the cache check needs both values.
            if (oSubkey.GetValue("DurationUnits", null) != null)
            {
                oSubkey.DeleteValue("DurationUnits");
            }

            if (oSubkey.GetValue("FilterText", null) != null)
            {
                oSubkey.DeleteValue("FilterText");
            }
            // The key is only closed on this path; the early return above has no key to close.
            oSubkey.Close();
        }

        /// <summary>
        /// Checks registry key entry for Duration Units.
        /// </summary>
        /// <param name="sk">Maintains cache of language probes in registry.</param>
        /// <param name="sDurationUnitsCommas">Returns the comma delimited elements describing duration units.</param>
        /// <param name="sRelTypesCommas">Returns string of relationship relationships.</param>
        /// <returns>True if values exist in the cache.</returns>
        private static bool ProbeDurationCharacters(Microsoft.Win32.RegistryKey sk, out string sDurationUnitsCommas, out string sRelTypesCommas)
        {
            // The out strings start empty so the caller never sees null, even when this method
            // returns false.
            sDurationUnitsCommas = string.Empty;
            sRelTypesCommas = string.Empty;
            try
            {
                // A null key skips the cache read and goes straight to probing.
                if (sk != null)
                {
                    var oCacheValue = sk.GetValue("DurationUnits");
                    // The version prefix guards the format: a DurationUnits value without "V2," is
                    // treated as a cache miss and is rebuilt by probing.
                    if (oCacheValue is string && ((string)oCacheValue).StartsWith("V2,"))
                    {
                        sDurationUnitsCommas = (string)oCacheValue;
                        oCacheValue = sk.GetValue("RelationshipTypes");
                        // The cache is used only when both values carry their prefixes; otherwise
                        // both are probed again and overwritten.
                        if (oCacheValue is string && ((string)oCacheValue).StartsWith("V1,"))
                        {
                            sRelTypesCommas = (string)oCacheValue;
                            // return, all definitions exist in cache
                            return true;
                        }
                    }
                }

                // Probing adds tasks, so it uses the active project only when that project is
                // empty. A missing project or one with tasks causes a new blank project to be
                // added.
                MSProject.Project oCurrentProject = TopLevelObject.GetApplication().ActiveProject;
                if (oCurrentProject == null || oCurrentProject.Tasks.Count > 0)
                {
                    // Missing.Value leaves each optional COM argument of Projects.Add at its
                    // default.
                    oCurrentProject = TopLevelObject.GetApplication().Projects.Add(System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                    try
                    {
                        // Activation failure is ignored; the probe works on the oCurrentProject
                        // object either way.
                        oCurrentProject.Activate();
                    }
                    catch { }
                }

                // The ten task handles are declared outside the loop so they can be deleted after
                // a successful attempt, and inside the catch after a failed one.
                MSProject.Task otask = null;
                MSProject.Task otask2 = null;
                MSProject.Task otask3 = null;
                MSProject.Task otask4 = null;
                MSProject.Task otask5 = null;
                MSProject.Task otask6 = null;
                MSProject.Task otask7 = null;
                MSProject.Task otask8 = null;
                MSProject.Task otask9 = null;
                MSProject.Task otask10 = null;
                // Slots 0 to 4 hold the labels for the value 1 in minutes, hours, days, weeks and
                // months; slots 5 to 9 hold the labels for the value 2 in the same units.
                string[] asDurations = new string[10];
                // The project's default duration unit is changed for each sample and restored from
                // this copy after probing.
                MSProject.PjUnit iDefaultDurationUnits = oCurrentProject.DefaultDurationUnits;
                string[] asRelationshipTypes = new string[4];
                // These defaults remain in the cache string when no custom duration field can be
                // probed.
                string sNotAvailable = "NA";
                string sCalendar = "None";
                string sElapsedBefore = "e";
                string sElapsedAfter = string.Empty;
                MSProject.View oView = oCurrentProject.Views[oCurrentProject.CurrentView];
                // Screen updating is switched off during the probe and switched back on after the
                // cleanup.
                TopLevelObject.GetApplication().ScreenUpdating = false;
                // The custom duration fields are tried in this order, and the first one that
                // completes every step is used.
                MSProject.PjField[] apjfs = new MSProject.PjField[]
                {
                    MSProject.PjField.pjTaskDuration1
                    ,MSProject.PjField.pjTaskDuration2
                    ,MSProject.PjField.pjTaskDuration3
                    ,MSProject.PjField.pjTaskDuration4
                    ,MSProject.PjField.pjTaskDuration5
                    ,MSProject.PjField.pjTaskDuration6
                    ,MSProject.PjField.pjTaskDuration7
                    ,MSProject.PjField.pjTaskDuration8
                    ,MSProject.PjField.pjTaskDuration9
                    ,MSProject.PjField.pjTaskDuration10
                };
                // Each pass either ends in break after full success or fails into the catch, which
                // removes its tasks before the next field is tried.
                for (int iPJF = 0; iPJF < apjfs.Count(); iPJF++)
                {
                    var pjfCurrent = apjfs[iPJF];

                    try
                    {
                        // The default unit is set before the bare "1" is written, so Project reads
                        // it in that unit. GetField then returns it with the local label, for
                        // example something like "1 min".
                        otask = oCurrentProject.Tasks.Add("A", System.Reflection.Missing.Value);
                        oCurrentProject.DefaultDurationUnits = MSProject.PjUnit.pjMinute;
                        otask.SetField(pjfCurrent, "1");
                        asDurations[0] = otask.GetField(pjfCurrent);

                        otask2 = oCurrentProject.Tasks.Add("B", System.Reflection.Missing.Value);
                        oCurrentProject.DefaultDurationUnits = MSProject.PjUnit.pjHour;
                        otask2.SetField(pjfCurrent, "1");
                        asDurations[1] = otask2.GetField(pjfCurrent);

                        otask3 = oCurrentProject.Tasks.Add("C", System.Reflection.Missing.Value);
                        oCurrentProject.DefaultDurationUnits = MSProject.PjUnit.pjDay;
                        otask3.SetField(pjfCurrent, "1");
                        asDurations[2] = otask3.GetField(pjfCurrent);

                        otask4 = oCurrentProject.Tasks.Add("D", System.Reflection.Missing.Value);
                        oCurrentProject.DefaultDurationUnits = MSProject.PjUnit.pjWeek;
                        otask4.SetField(pjfCurrent, "1");
                        asDurations[3] = otask4.GetField(pjfCurrent);

                        otask5 = oCurrentProject.Tasks.Add("E", System.Reflection.Missing.Value);
                        oCurrentProject.DefaultDurationUnits = MSProject.PjUnit.pjMonthUnit;
                        otask5.SetField(pjfCurrent, "1");
                        asDurations[4] = otask5.GetField(pjfCurrent);

                        otask6 = oCurrentProject.Tasks.Add("F", System.Reflection.Missing.Value);
                        // The second five samples repeat the units with "2", so each label slot
                        // also has a plural form.
                        oCurrentProject.DefaultDurationUnits = MSProject.PjUnit.pjMinute;
                        otask6.SetField(pjfCurrent, "2");
                        asDurations[5] = otask6.GetField(pjfCurrent);

                        otask7 = oCurrentProject.Tasks.Add("G", System.Reflection.Missing.Value);
                        oCurrentProject.DefaultDurationUnits = MSProject.PjUnit.pjHour;
                        otask7.SetField(pjfCurrent, "2");
                        asDurations[6] = otask7.GetField(pjfCurrent);

                        otask8 = oCurrentProject.Tasks.Add("H", System.Reflection.Missing.Value);
                        oCurrentProject.DefaultDurationUnits = MSProject.PjUnit.pjDay;
                        otask8.SetField(pjfCurrent, "2");
                        asDurations[7] = otask8.GetField(pjfCurrent);

                        otask9 = oCurrentProject.Tasks.Add("J", System.Reflection.Missing.Value);
                        oCurrentProject.DefaultDurationUnits = MSProject.PjUnit.pjWeek;
                        otask9.SetField(pjfCurrent, "2");
                        asDurations[8] = otask9.GetField(pjfCurrent);

                        otask10 = oCurrentProject.Tasks.Add("K", System.Reflection.Missing.Value);
                        oCurrentProject.DefaultDurationUnits = MSProject.PjUnit.pjMonthUnit;
                        otask10.SetField(pjfCurrent, "2");
                        asDurations[9] = otask10.GetField(pjfCurrent);

                        // Each sample has its leading number and spaces removed. For example, "2
                        // hrs" scans past '2' and ' ', stops at 'h' and keeps "hrs".
                        for (int iDuration = 0; iDuration < 10; iDuration++)
                        {
                            int iI = 0;
                            try
                            {
                                for (iI = 0; iI < asDurations[iDuration].Length; iI++)
                                {
                                    var ch = asDurations[iDuration][iI];
                                    // A sample made only of digits and spaces never hits the
                                    // break, so it keeps its number.
                                    if (ch != ' ' && (ch < '0' || ch > '9'))
                                    {
                                        asDurations[iDuration] = asDurations[iDuration].Substring(iI);
                                        break;
                                    }
                                }
                            }
                            catch (Exception exx)
                            {
                                // The message shows the slot, the character index and the sample
                                // text; processing then goes on to the next slot.
                                TopLevelObject.ShowMessage(exx.Message, iDuration.ToString() + ", " + iI.ToString() + ", " + asDurations[iDuration]);
                            }
                        }
                        // Task E, holding "1 month" in the field, is reused to test elapsed
                        // markers against the week label in slot 3.
                        TryElapsedCharacters(otask5, pjfCurrent, asDurations[3], out sElapsedBefore, out sElapsedAfter);

                        // Task E becomes the successor of tasks A to D, with one link of each
                        // type, so its predecessor text shows all four local type codes.
                        otask5.TaskDependencies.Add(otask, MSProject.PjTaskLinkType.pjStartToStart);
                        otask5.TaskDependencies.Add(otask2, MSProject.PjTaskLinkType.pjStartToFinish);
                        // The finish-to-start link gets a lag of 1440, so its entry carries a
                        // signed lag suffix that Strip removes.
                        otask5.TaskDependencies.Add(otask3, MSProject.PjTaskLinkType.pjFinishToStart, 1440);
                        otask5.TaskDependencies.Add(otask4, MSProject.PjTaskLinkType.pjFinishToFinish);

                        string sListSeparator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                        // The culture's list separator is used when it is a single character;
                        // otherwise a comma is assumed.
                        var cListSeparator = sListSeparator.Length == 1 ? sListSeparator[0] : ',';
                        // The predecessor text has one entry per link, each made of a unique ID, a
                        // type code and, for the lagged link, a lag such as "+1 day".
                        asRelationshipTypes = otask5.UniqueIDPredecessors.Split(cListSeparator);
                        for (int iRelation = 0; iRelation < asRelationshipTypes.Length; iRelation++)
                        {
                            // Strip turns each entry into just the type code, for example "12FS+1
                            // day" into "FS".
                            Strip(ref asRelationshipTypes[iRelation]);
                        }
                        // The new task has no actual start, so this field gives the text Project
                        // shows for an empty date.
                        sNotAvailable = otask5.GetField(MSProject.PjField.pjTaskActualStart);
                        // No calendar was assigned to the task, so this reads the text shown for
                        // "no calendar".
                        sCalendar = otask5.GetField(MSProject.PjField.pjTaskCalendar);

                        // break leaves the task handles set, so the code after the loop deletes
                        // the ten scratch tasks.
                        break;
                    }
                    catch (Exception ex)
                    {
                        // A failure is reported only on the last field, when no alternatives are
                        // left.
                        if (pjfCurrent == MSProject.PjField.pjTaskDuration10)
                        {
                            TopLevelObject.ShowMessage(ex.Message, "Probing duration formats");
                        }

                        // Only the tasks created before the failure are non-null, so each is
                        // deleted if present.
                        if (otask != null)
                        {
                            // delete task
                            otask.Delete();
                        }

                        if (otask2 != null)
                        {
                            // delete task
                            otask2.Delete();
                        }

                        if (otask3 != null)
                        {
                            // delete task
                            otask3.Delete();
                        }

                        if (otask4 != null)
                        {
                            // delete task
                            otask4.Delete();
                        }

                        if (otask5 != null)
                        {
                            // delete task
                            otask5.Delete();
                        }

                        if (otask6 != null)
                        {
                            // delete task
                            otask6.Delete();
                        }

                        if (otask7 != null)
                        {
                            // delete task
                            otask7.Delete();
                        }

                        if (otask8 != null)
                        {
                            // delete task
                            otask8.Delete();
                        }

                        if (otask9 != null)
                        {
                            // delete task
                            otask9.Delete();
                        }

                        if (otask10 != null)
                        {
                            // delete task
                            otask10.Delete();
                        }

                        // The handles are cleared so the next attempt starts clean and the code
                        // after the loop does not delete the same tasks again.
                        otask = null;
                        otask2 = null;
                        otask3 = null;
                        otask4 = null;
                        otask5 = null;
                        otask6 = null;
                        otask7 = null;
                        otask8 = null;
                        otask9 = null;
                        otask10 = null;
                    }
                }

                // This is reached after a successful break, or after every field has failed, in
                // which case all handles are already null.
                if (otask != null)
                {
                    // delete task
                    otask.Delete();
                }

                if (otask2 != null)
                {
                    // delete task
                    otask2.Delete();
                }

                if (otask3 != null)
                {
                    // delete task
                    otask3.Delete();
                }

                if (otask4 != null)
                {
                    // delete task
                    otask4.Delete();
                }

                if (otask5 != null)
                {
                    // delete task
                    otask5.Delete();
                }

                if (otask6 != null)
                {
                    // delete task
                    otask6.Delete();
                }

                if (otask7 != null)
                {
                    // delete task
                    otask7.Delete();
                }

                if (otask8 != null)
                {
                    // delete task
                    otask8.Delete();
                }

                if (otask9 != null)
                {
                    // delete task
                    otask9.Delete();
                }

                if (otask10 != null)
                {
                    // delete task
                    otask10.Delete();
                }

                // The user's default duration unit is restored, because each sample changed it.
                oCurrentProject.DefaultDurationUnits = iDefaultDurationUnits;
                TopLevelObject.GetApplication().ScreenUpdating = true;

                // The cache string is built in the layout that SetLocalStrings splits. For
                // example, with ten labels it has 15 comma-separated parts in total.
                sDurationUnitsCommas = "V2";
                for (int iDuration = 0; iDuration < 10; iDuration++)
                {
                    sDurationUnitsCommas += "," + asDurations[iDuration];
                }

                // The elapsed-before and elapsed-after markers are appended, then the
                // not-available and no-calendar texts. At most one of the two markers is
                // non-empty.
                sDurationUnitsCommas += "," + sElapsedBefore + "," + sElapsedAfter;

                // Not Available
                sDurationUnitsCommas += "," + sNotAvailable + "," + sCalendar;

                sRelTypesCommas = "V1";
                // The type codes are added only when the predecessor text split into exactly four
                // entries; otherwise the cached value is just "V1".
                if (asRelationshipTypes.Length == 4)
                {
                    for (int iRelation = 0; iRelation < 4; iRelation++)
                    {
                        sRelTypesCommas += "," + asRelationshipTypes[iRelation];
                    }
                }

                // These writes use the same value names the cache check reads, so the next call
                // can skip probing.
                sk.SetValue("DurationUnits", sDurationUnitsCommas);
                sk.SetValue("RelationshipTypes", sRelTypesCommas);
            }
            catch (Exception)
            {
                // Any exception, including one from the cache writes, makes the caller skip
                // applying the strings.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Strips away numbers from relation strings.
        /// </summary>
        private static void Strip(ref string s)
        {
            // iIndex is the position of the first non-digit character, which starts the type code
            // after the leading unique ID.
            int iIndex = -1;
            int iNonDigits = 0;
            char ch;
            for (int i = 0; i < s.Length; i++)
            {
                ch = s[i];
                if (iIndex == -1)
                {
                    // Leading digits are skipped; the first other character fixes the start of the
                    // code.
                    if (ch < '0' || ch > '9')
                    {
                        iIndex = i;
                        continue;
                    }
                }
                else if (ch == '-' || ch == '+')
                {
                    // A sign after the code starts the lag. For example, "3FS+1 day" has iIndex 1
                    // and the sign at 3, giving length 2 and "FS".
                    iNonDigits = i - iIndex;
                    s = s.Substring(iIndex, iNonDigits);
                    return;
                }
            }
            // Without a lag, everything from the first non-digit character is kept, so "4FF"
            // becomes "FF".
            s = s.Substring(iIndex);
        }

        /// <summary>
        /// Determines elapsed characters from duration string.
        /// </summary>
        /// <param name="p_task">Task on which to test.</param>
        /// <param name="p_pjf">Field on which to test.</param>
        /// <param name="sWeek">String used to represent duration <see cref="MSProject.PjUnit.pjWeek"/>.</param>
        /// <param name="sElapsedBefore">Characters such as "e", "Days", where elapsed characters are placed before the duration string.</param>
        /// <param name="sElapsedAfter">Characters such as "Days", and "Days Elapsed", where elapsed characters are placed after the duration string.</param>
        private static void TryElapsedCharacters(MSProject.Task p_task, MSProject.PjField p_pjf, string sWeek, out string sElapsedBefore, out string sElapsedAfter)
        {
            // Both markers start empty, so when no test character is accepted, neither marker is
            // set.
            sElapsedBefore = string.Empty;
            sElapsedAfter = string.Empty;
            var sTest = string.Empty;
            // Candidate letters are tried in this order, starting with 'e' and 'f', and only the
            // first accepted letter is kept.
            var sTestCharacters = "eftabcdghijklmnopqrsuvwxyz";
            for (int iT = 0; iT < sTestCharacters.Length; iT++)
            {
                // Pass 0 puts the letter before the week label and pass 1 puts it after, so each
                // letter is tried in both positions before the next letter.
                for (int iPass = 0; iPass < 2; iPass++)
                {
                    if (TryElapsedCharacter(p_task, p_pjf, sWeek, sTestCharacters[iT], iPass == 1, out sTest))
                    {
                        if (iPass == 1)
                        {
                            sElapsedAfter = sTest;
                        }
                        else
                        {
                            sElapsedBefore = sTest;
                        }

                        // On the first accepted letter, only that position's marker is set and the
                        // search stops.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Tests if one duration string is equal to 10080 minutes.
        /// </summary>
        /// <param name="p_task">Task on which to test.</param>
        /// <param name="p_pjf">Field on which to test.</param>
        private static bool TryElapsedCharacter(MSProject.Task p_task, MSProject.PjField p_pjf, string p_sWeek, char p_c, bool p_bAfter, out string p_sElapsedChars)
        {
            string sTest;
            // iEquals stays 0 for a field outside the switch, which can never match the
            // elapsed-week value.
            int iEquals = 0;
            p_sElapsedChars = string.Empty;
            try
            {
                if (p_bAfter)
                {
                    // After-form test: for letter 'x' and week label "wk", the text is "1 wkx".
                    sTest = "1 " + p_sWeek + p_c.ToString();
                }
                else
                {
                    // Before-form test: for the same inputs, the text is "1 xwk".
                    sTest = "1 " + p_c.ToString() + p_sWeek;
                }

                p_task.SetField(p_pjf, sTest);
                // The value is read back because Project reformats accepted input, and the marker
                // is taken from this formatted text.
                sTest = p_task.GetField(p_pjf);

                // The numeric duration property that matches the probed field gives the stored
                // value in minutes.
                switch (p_pjf)
                {
                    case MSProject.PjField.pjTaskDuration1: iEquals = p_task.Duration1; break;
                    case MSProject.PjField.pjTaskDuration2: iEquals = p_task.Duration2; break;
                    case MSProject.PjField.pjTaskDuration3: iEquals = p_task.Duration3; break;
                    case MSProject.PjField.pjTaskDuration4: iEquals = p_task.Duration4; break;
                    case MSProject.PjField.pjTaskDuration5: iEquals = p_task.Duration5; break;
                    case MSProject.PjField.pjTaskDuration6: iEquals = p_task.Duration6; break;
                    case MSProject.PjField.pjTaskDuration7: iEquals = p_task.Duration7; break;
                    case MSProject.PjField.pjTaskDuration8: iEquals = p_task.Duration8; break;
                    case MSProject.PjField.pjTaskDuration9: iEquals = p_task.Duration9; break;
                    case MSProject.PjField.pjTaskDuration10: iEquals = p_task.Duration10; break;
                }

                // 10080 is 7 × 24 × 60, a full calendar week in minutes, so a match means Project
                // took the text as one elapsed week.
                if (iEquals == 10080)
                {
                    // The marker is what remains after removing the 1 and the week label. For
                    // example, "1 ewk" leaves "e".
                    p_sElapsedChars = sTest.Replace("1", "").Replace(p_sWeek, "").Trim();
                    return true;
                }
            }
            catch (Exception)
            {
            }
            // Rejected input and exceptions thrown by Project both count as "not this letter".
            return false;
        }

        /// <summary>
        /// Verifies language strings. This software has dependencies on language strings varying only for
        /// projects that are not using a reasonable set of standard display options.
        /// </summary>
        public static void VerifyLanguageStrings(MSProject.Project p_project)
        {
            // The project argument is not used; the check always rebuilds the duration strings.
            ResetLanguageStrings();
        }
        
        /// <summary>
        /// For the currently open project, determines from language probes the values of the following fields:
        /// <see cref="Duration.bAllowPeriodsInDurationUnits"/>
        /// <see cref="Duration.s_mapDurationUnits"/>
        /// </summary>
        public static bool ResetLanguageStrings()
        {
            MSProject.Application oAppCurrent = TopLevelObject.GetApplication();
            // The period flag is cleared first and set again only if a fresh unit label contains a
            // period.
            Duration.bAllowPeriodsInDurationUnits = false;
            string sDurationUnits = string.Empty;

            // clear caches
            Duration.s_mapDurationUnits.Clear();
            // Both maps are cleared because the rebuild uses Dictionary.Add, which would throw on
            // keys left from an earlier run.
            Duration.s_mapDurationEnums.Clear();

            // Each of the twenty format units, covering plain, elapsed and estimated forms, adds
            // its plural and singular labels in turn.
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjMinutes);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjHours);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjDays);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjWeeks);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjMonths);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjElapsedMinutes);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjElapsedHours);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjElapsedDays);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjElapsedWeeks);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjElapsedMonths);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjMinutesEstimated);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjHoursEstimated);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjDaysEstimated);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjWeeksEstimated);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjMonthsEstimated);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjElapsedMinutesEstimated);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjElapsedHoursEstimated);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjElapsedDaysEstimated);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjElapsedWeeksEstimated);
            AddDurationUnitstoMap(oAppCurrent, MSProject.PjFormatUnit.pjElapsedMonthsEstimated);

            // The result is always true; failures for single units are swallowed inside
            // AddDurationUnitstoMap.
            return true;
        }

        /// <summary>
        /// Adds values to cache of duration values from language probe.
        /// </summary>
        public static void AddDurationUnitstoMap(MSProject.Application p_app, MSProject.PjFormatUnit p_eFormatUnit)
        {
            // Formatting 0 in the unit gives a sample with the local label, and the label is then
            // cut off the number.
            string sUnits = p_app.DurationFormat(0, p_eFormatUnit);
            sUnits = ExtractDurationUnits(sUnits);
            // The label is formatted again with 2 to get the plural form used as the main key.
            sUnits = p_app.DurationFormat("2 " + sUnits, p_eFormatUnit);
            sUnits = ExtractDurationUnits(sUnits);
            // A period in any plural label switches on the period flag for all duration parsing.
            if (sUnits.Contains("."))
            {
                Duration.bAllowPeriodsInDurationUnits = true;
            }

            try
            {
                // Keys are upper-cased so lookups can ignore case. A duplicate plural label makes
                // Add throw, which skips the rest of this unit, including its singular form.
                Duration.s_mapDurationUnits.Add(sUnits.ToUpper(), p_eFormatUnit);
                Duration.s_mapDurationEnums.Add(p_eFormatUnit, sUnits);
                switch (p_eFormatUnit)
                {
                    // Plural labels for the five plain units fill slots 5 to 9, the same order as
                    // the probe's value-2 samples.
                    case MSProject.PjFormatUnit.pjMinutes: Duration.sDurationUnits[5] = sUnits; break;
                    case MSProject.PjFormatUnit.pjHours: Duration.sDurationUnits[6] = sUnits; break;
                    case MSProject.PjFormatUnit.pjDays: Duration.sDurationUnits[7] = sUnits; break;
                    case MSProject.PjFormatUnit.pjWeeks: Duration.sDurationUnits[8] = sUnits; break;
                    case MSProject.PjFormatUnit.pjMonths: Duration.sDurationUnits[9] = sUnits; break;
                }

                // Formatting 1 with the plural label gives the singular label.
                sUnits = p_app.DurationFormat("1 " + sUnits, p_eFormatUnit);
                sUnits = ExtractDurationUnits(sUnits);

                try
                {
                    // A singular label already in the map, such as one equal to the plural, is
                    // ignored. The enum Add then always throws because the plural step already
                    // added this unit, so s_mapDurationEnums keeps the plural.
                    Duration.s_mapDurationUnits.Add(sUnits.ToUpper(), p_eFormatUnit);
                    Duration.s_mapDurationEnums.Add(p_eFormatUnit, sUnits);
                }
                catch { }

                // Singular labels for the five plain units fill slots 0 to 4, matching the probe's
                // value-1 samples.
                switch (p_eFormatUnit)
                {
                    case MSProject.PjFormatUnit.pjMinutes: Duration.sDurationUnits[0] = sUnits; break;
                    case MSProject.PjFormatUnit.pjHours: Duration.sDurationUnits[1] = sUnits; break;
                    case MSProject.PjFormatUnit.pjDays: Duration.sDurationUnits[2] = sUnits; break;
                    case MSProject.PjFormatUnit.pjWeeks: Duration.sDurationUnits[3] = sUnits; break;
                    case MSProject.PjFormatUnit.pjMonths: Duration.sDurationUnits[4] = sUnits; break;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Extracts duration units following duration digit string.
        /// </summary>
        /// <param name="p_sDuration">Length or work duration string such as "10", "2 m", or "11 e".</param>
        public static string ExtractDurationUnits(string p_sDuration)
        {
            // Trimming first makes a whitespace-only input count as empty and keeps trailing
            // spaces out of the scan.
            p_sDuration = p_sDuration.Trim();
            if (p_sDuration == string.Empty)
            {
                return string.Empty;
            }

            char cCurrent;
            // The scan runs from the end back to the last digit, so the label is whatever follows
            // the final digit. For "1.5 days", the scan stops at '5'.
            int iAfterNumbers = p_sDuration.Length;
            for (; iAfterNumbers > 0; iAfterNumbers--)
            {
                cCurrent = p_sDuration.ElementAt(iAfterNumbers - 1);
                if (cCurrent >= '0' && cCurrent <= '9')
                {
                    break;
                }
            }

            // Text with no digits at all counts as having no units.
            if (iAfterNumbers == 0)
            {
                // no number prefix
                return string.Empty;
            }

            // A string that ends in a digit, such as "10", has no units.
            if (iAfterNumbers == p_sDuration.Length)
            {
                // no postfix text
                return string.Empty;
            }

            // The text after the last digit is trimmed, so "2 wks" gives "wks" and "11 e" gives
            // "e".
            return p_sDuration.Substring(iAfterNumbers).Trim();
        }
    }
}
