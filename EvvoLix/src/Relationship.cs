/*
 * Models one dependency link between two schedule activities read from Microsoft Project, and
 * parses Project's relation strings into it. A relation string has a unique id, an optional
 * subproject prefix before a backslash, and an optional two-letter type plus lag, for example
 * "Sub\12SS+2d". Parsing sets the link type, lag and endpoint activity, and then the link
 * registers itself on both activities. During scheduling, ForwardPass and BackwardPass move dates
 * across the link by its lag, and ForwardPassOOS with ModifyForLag decide whether progress puts
 * the successor out of sequence. Static helpers shared by all instances split and join relation
 * lists, drop repeated "<>" entries and map link types to the replaceable labels in sRelTypes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.MSProject;
using System.Globalization;

namespace EvvoLix
{
    public class Relationship
    {
        /// <summary>
        /// Split and Combine both read this separator, so any list split before SetStaticVariables
        /// runs is split on ','.
        /// </summary>
        public static char cRelSeparator = ',';

        /// <summary>
        /// Reads the list separator of the current culture, so a culture whose separator is ';'
        /// makes relation lists split and join on ';'. On failure the error is shown and the
        /// separator keeps its previous value.
        /// </summary>
        public static void SetStaticVariables()
        {
            try
            {
                string sSep = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                // An empty separator falls back to ','; a separator longer than one character is
                // cut to its first character.
                cRelSeparator = (sSep.Length == 0) ? ',' : sSep[0];
            }
            catch (Exception ex)
            {
                TopLevelObject.ShowMessage(ex.Message, "Setting Relationship Separator Information.");
            }
        }

        /// <summary>
        /// Leaves every field unset; InitializeSucc or InitializePred fills them from a relation
        /// string.
        /// </summary>
        public Relationship()
        {
            
        }

        /// <summary>
        /// Builds a link directly from two activities with zero lag and registers it on neither
        /// activity; m_lagUnits is not assigned here.
        /// </summary>
        public Relationship(Activity p_actPred, Activity p_actSucc, PjTaskLinkType p_type)
        {
            m_actPred = p_actPred;
            m_actSucc = p_actSucc;
            m_type = p_type;
            m_nLag = 0;
        }

        public static string[] Split(string s)
        {
            // With ',' as separator, "12,15FS+2d" gives ["12","15FS+2d"]. An empty input gives
            // [""], which the next check turns into an empty array so callers loop zero times.
            string[] ss = s.Split(cRelSeparator);
            if (ss.Length == 1 && ss[0] == string.Empty)
                return new string[0];

            // The test looks at the whole input, so one "<>" anywhere sends every entry through
            // duplicate removal.
            if (s.Contains("<>"))
                ss = RemoveDuplicates(ss);

            return ss;
        }

		/// <summary>
		/// Only called when the rel strings have "<>" in them, which indicates
		/// that random branching inserted an already existing relationship.
		/// </summary>
		/// <param name="p_sRels"></param>
		/// <returns></returns>
        static private string[] RemoveDuplicates(string[] p_sRels) {
            string uid;
            // uids that have <> associated with them...
            Dictionary<string, int> dctRels = new Dictionary<string,int>();
            // eliminate uids from list of duplicates
            for (int i = 0; i < p_sRels.Length; i++) {
                // First pass: for each key, records the index of the first entry that starts with
                // "<>". Plain entries are not recorded even when they share a key.
                if (p_sRels[i].StartsWith("<>")) {
                    uid = GetUID(p_sRels[i]);
                    if (dctRels.ContainsKey(uid) == false) {
                        dctRels.Add(uid, i);
                    }
                }
            }
            // When no entry starts with "<>", the input array itself is returned unchanged.
            if (dctRels.Count < 1) {
                return p_sRels;
            }
            List<string> lstout = new List<string>();
            int index;
            // remove the <> for first occurrence
            for (int i = 0; i < p_sRels.Length; i++) {
                // Second pass keeps an entry only if its key was never marked, or if it is the
                // marked "<>" entry itself. For ["P\5", "<>P\5"], both entries have the key "\5"
                // and the marked index is 1, so "P\5" is dropped and only "<>P\5" survives, still
                // carrying its prefix.
                uid = GetUID(p_sRels[i]);
                // if the UID is not a key, or it is a key, and i.e. the first occurrence, when the index is same as i.
                if (dctRels.TryGetValue(uid, out index) == false
                    || i == index) {
                    lstout.Add(p_sRels[i]);
                }
            }
            return lstout.ToArray();
        }
		/// <summary>
		/// The UID can be specified, after a backslash, in a rel string.
		/// For example: 445555\123
		/// Here the UID is 123.
		/// </summary>
		/// <param name="p_sRel"></param>
		/// <returns></returns>
        static private string GetUID(string p_sRel) {
            // The key keeps the backslash and any type letters. "Sub\123FS+2d" becomes "\123FS",
            // while a string with no backslash, "<>" prefix included, is returned whole as its own
            // key.
            int ind = p_sRel.LastIndexOf('\\');

            if(ind < 0) {
                return p_sRel;
            }
            string subStr = p_sRel.Substring(ind);
            // '-' is searched only when there is no '+', so the cut happens at the first '+' if
            // the string has one.
            ind = subStr.IndexOf('+');
            if(ind < 0) {
                ind = subStr.IndexOf('-');
            }
            // ignore time units.
            if (ind >= 0) {
                subStr = subStr.Substring(0, ind);
            }
            return subStr;
        }

        public static string Combine(string[] ss)
        {
            if (ss.Length == 0)
                return string.Empty;

            // Joins with the current separator, reversing Split: ["1","2FS+1d"] becomes "1,2FS+1d"
            // when the separator is ','. An empty array gives an empty string.
            string sRet = ss[0];
            for (int i = 1; i < ss.Length; ++i)
                sRet += cRelSeparator + ss[i];

            return sRet;
        }

        public bool InitializeSucc(RiskAnalysis p_ra, Activity p_actPred, int p_nIndex, string p_sRel)
        {
            m_actPred = p_actPred;
            // The parse sets m_type, m_nLag and m_lagUnits and looks up the successor; an id
            // without a prefix is placed in the predecessor's subproject block. If the parse
            // returns false, nothing is registered on either activity.
            if (!ParseSuccessorString(p_ra, m_actPred.GetTask(), p_nIndex, p_sRel, m_actPred.GetUniqueId(), out m_actSucc))
                return false;

            // Registration runs only after a successful parse, so each activity's lists hold the
            // link with its type and lag already set.
            m_actSucc.AddPredecessor(this);
            m_actPred.AddSuccessor(this);

            return true;
        }

        public bool InitializePred(RiskAnalysis p_ra, Activity p_actSucc, int p_nIndex, string p_sRel)
        {
            m_actSucc = p_actSucc;
            // Mirror of InitializeSucc: the string names the predecessor, and the id without a
            // prefix is placed in the successor's subproject block.
            if (!ParsePredecessorString(p_ra, m_actSucc.GetTask(), p_nIndex, p_sRel, m_actSucc.GetUniqueId(), out m_actPred))
                return false;

            m_actSucc.AddPredecessor(this);
            m_actPred.AddSuccessor(this);

            return true;
        }

        public static string GetShortString(PjTaskLinkType p_eType)
        {
            // FS and any value not listed here fall through to the FS label.
            switch (p_eType)
            {
                case (PjTaskLinkType.pjFinishToFinish):
                    return GetShortString(RelTypes.FF);
                case (PjTaskLinkType.pjStartToFinish):
                    return GetShortString(RelTypes.SF);
                case (PjTaskLinkType.pjStartToStart):
                    return GetShortString(RelTypes.SS);
            }

            return GetShortString(RelTypes.FS);
        }

        /// <summary>
        /// Member order is the index into sRelTypes and sRelTypesLong: SS=0, SF=1, FS=2, FF=3.
        /// </summary>
        public enum RelTypes { SS, SF, FS, FF };

        /// <summary>
        /// Public and mutable: SetRelationTypes overwrites these labels, and every later parse,
        /// lookup and label output uses the new text. Parsing compares exactly two upper-cased
        /// characters, so only two-letter upper-case labels can match there.
        /// </summary>
        public static string[] sRelTypes = { "SS", "SF", "FS", "FF" };

        public static string GetShortString(RelTypes p_eType)
        {
            // Indexes the array directly, so the label returned reflects any replacement made by
            // SetRelationTypes.
            return sRelTypes[(int)p_eType];
        }


        /// <summary>
        /// These long names are never replaced by SetRelationTypes.
        /// </summary>
        private static string[] sRelTypesLong = { "Start to Start", "Start to Finish", "Finish to Start", "Finish to Finish" };

        public static string GetLongString(PjTaskLinkType p_eType)
        {
            switch (p_eType)
            {
                case (PjTaskLinkType.pjFinishToFinish):
                    return GetLongString(RelTypes.FF);
                case (PjTaskLinkType.pjStartToFinish):
                    return GetLongString(RelTypes.SF);
                case (PjTaskLinkType.pjStartToStart):
                    return GetLongString(RelTypes.SS);
            }

            return GetLongString(RelTypes.FS);
        }

        public static string GetLongString(RelTypes p_eType)
        {
            return sRelTypesLong[(int)p_eType];
        }
        

        public static PjTaskLinkType GetRelType(string p_sType)
        {
            // Exact, case-sensitive comparison against the current labels; a string matching none
            // of them yields FS.
            if (p_sType == sRelTypes[(int)RelTypes.FS])
                return PjTaskLinkType.pjFinishToStart;
            else if (p_sType == sRelTypes[(int)RelTypes.SS])
                return PjTaskLinkType.pjStartToStart;
            else if (p_sType == sRelTypes[(int)RelTypes.FF])
                return PjTaskLinkType.pjFinishToFinish;
            else if (p_sType == sRelTypes[(int)RelTypes.SF])
                return PjTaskLinkType.pjStartToFinish;

            return PjTaskLinkType.pjFinishToStart;
        }

        public static void SetRelationTypes(string s)
        {
            int i = -1;
            try
            {
                // The first comma-separated field is skipped and field i+1 fills slot i.
                // "Labels,A1,A2,A3,A4" sets SS="A1", SF="A2", FS="A3", FF="A4"; fewer fields leave
                // the later slots unchanged, and extra fields are ignored. The split is always on
                // ',', not on cRelSeparator.
                string[] ss = s.Split(',');
                for (i = 0; i < ss.Length-1 && i < sRelTypes.Length; i++)
                {
                    sRelTypes[i] = ss[i + 1];
                }
            }
            catch (Exception ex)
            {
                // i is reported so the message shows how far the copy got before the exception.
                TopLevelObject.ShowMessage(ex.Message, "Set Relation Types " + i.ToString() + ":" + s.ToString());
            }
        }

        public static bool CanBranch(Microsoft.Office.Interop.MSProject.Task p_task)
        {
            // True as soon as two successor entries resolve to FS links. An entry whose parse
            // throws is reported and counted as not FS.
            string sSuccs = p_task.UniqueIDSuccessors;
            int nCount = 0;
            if (sSuccs != string.Empty)
            {
                string[] ss = Split(sSuccs);
                for (int i = 0; i < ss.Length; i++)
                {
                    try
                    {
                        // A negative result means an unknown subproject or a non-FS type, and such
                        // an entry is not counted.
                        if (GetGlobalFSSuccessorUniqueID(ss[i], p_task.UniqueID) >= 0)
                        {
                            nCount++;
                            if (nCount >= 2)
                                return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        TopLevelObject.ShowMessage(ex.Message, "Can branch");
                    }
                }
            }

            return false;
        }

        public static List<int> GetFSSuccessorGlobalTaskIDs(Microsoft.Office.Interop.MSProject.Task p_task)
        {
            List<int> lstIds = new List<int>();
            // Returns the global unique ids of the FS successors, in list order. An entry that
            // throws is reported and skipped, so the list can be shorter than the number of
            // entries.
            string sSuccs = p_task.UniqueIDSuccessors;
            if (sSuccs != string.Empty)
            {
                string[] ss = Split(sSuccs);
                int nUID;
                for (int i = 0; i < ss.Length; i++)
                {
                    try
                    {
                        nUID = GetGlobalFSSuccessorUniqueID(ss[i], p_task.UniqueID);
                        if (nUID >= 0)
                            lstIds.Add(nUID);
                    }
                    catch (Exception ex)
                    {
                        TopLevelObject.ShowMessage(ex.Message, "FS Successors");
                    }
                }
            }

            return lstIds;
        }

        public static int GetGlobalFSSuccessorUniqueID(string p_sRel, int p_nOtherTaskId)
        {
            int nUIDOffset;
            // A backslash after position 0 splits the entry into a subproject prefix and the local
            // entry. A backslash at position 0 is not treated as a prefix.
            int ind = p_sRel.LastIndexOf('\\');

            string sUID;
            if (ind > 0)
            {
                // An unknown prefix yields a negative offset, and the entry is then rejected with
                // -1.
                nUIDOffset = TopLevelObject.GetSubprojectOffset(p_sRel.Substring(0, ind));
                if (nUIDOffset < 0)
                    return -1;
                sUID = p_sRel.Substring(ind + 1);
            }
            else
            {
                // Without a prefix, the offset rounds the other task's id down to a multiple of
                // SUBPROJECT_OFFSET. With K = SUBPROJECT_OFFSET, other id 3K+17 and entry "12",
                // the result is 3K+12.
                nUIDOffset = p_nOtherTaskId - (p_nOtherTaskId % TopLevelObject.SUBPROJECT_OFFSET);
                sUID = p_sRel;
            }

            int indComma;
            // indComma ends at the first non-digit: for "12FS+3d" it is 2, and for "12" it equals
            // the length.
            for (indComma = 0; indComma < sUID.Length; ++indComma)
            {
                // break at   , + -
                if (sUID[indComma] < '0' || sUID[indComma] > '9')
                    break;
            }

            // int.Parse throws when the entry does not start with a digit, such as "FS" or "<>12".
            // The callers catch and report this.
            int nRealUID = int.Parse(sUID.Substring(0, indComma)) + nUIDOffset;

            // At least two characters after the digits must equal the FS label; "12SS" and "12+3d"
            // return -1. A single trailing character, as in "12+", is not checked, so that entry
            // counts as FS.
            if (sUID.Length > indComma + 1 && sUID.Substring(indComma, 2).ToUpper() != sRelTypes[(int)RelTypes.FS])
                return -1;

            return nRealUID;
        }

        /// <summary>
        /// Passes null as the other task, so the relation is always resolved by unique id in the
        /// first branch of ParseRelationshipString.
        /// </summary>
        bool ParsePredecessorString(RiskAnalysis p_ra, Microsoft.Office.Interop.MSProject.Task p_taskSucc, int p_nIndex, string p_sRel, int p_nUniqueId, out Activity p_act)
        {
            return ParseRelationshipString(p_ra, null, p_sRel, p_nUniqueId, out p_act);
        }

        bool ParseSuccessorString(RiskAnalysis p_ra, Microsoft.Office.Interop.MSProject.Task p_taskPred, int p_nIndex, string p_sRel, int p_nUniqueId, out Activity p_act)
        {
            return ParseRelationshipString(p_ra, null, p_sRel, p_nUniqueId, out p_act);
        }

        /// <summary>
        /// Fills m_type, m_nLag and m_lagUnits from the string and returns the other activity
        /// through p_act. It returns false only when a subproject prefix is unknown; int.Parse and
        /// StringToDuration failures propagate to the caller.
        /// </summary>
        bool ParseRelationshipString(RiskAnalysis p_ra, Microsoft.Office.Interop.MSProject.Task p_taskOther, string p_sRel, int p_nUniqueId, out Activity p_act)
        {
            if (p_taskOther == null)
            {
                int nUIDOffset;
                int ind = p_sRel.LastIndexOf('\\');
                p_act = null;

                string sUID;
                if (ind > 0)
                {
                    // The prefix is resolved to an id offset just as in
                    // GetGlobalFSSuccessorUniqueID; an unknown prefix makes the method return
                    // false with p_act null.
                    nUIDOffset = TopLevelObject.GetSubprojectOffset(p_sRel.Substring(0, ind));
                    if (nUIDOffset < 0)
                        return false;
                    sUID = p_sRel.Substring(ind + 1);
                }
                else
                {
                    // Offset is the base of the subproject block that p_nUniqueId belongs to, the
                    // id of the activity that owns the string.
                    nUIDOffset = p_nUniqueId - (p_nUniqueId % TopLevelObject.SUBPROJECT_OFFSET);
                    sUID = p_sRel;
                }

                int indComma;
                for (indComma = 0; indComma < sUID.Length; ++indComma)
                {
                    // break at   , + -
                    if (sUID[indComma] < '0' || sUID[indComma] > '9')
                        break;
                }

                // Throws when no digits lead the local part; there is no try block here.
                int nRealUID = int.Parse(sUID.Substring(0, indComma)) + nUIDOffset;

                // Type and lag are read only when at least two characters follow the digits. For
                // "12SS+2d" the type is SS and "+2d" goes to StringToDuration.
                if (sUID.Length > indComma + 1)
                {
                    // A label that matches none of the four leaves m_type as it was, while the lag
                    // is still parsed.
                    string sRelType = sUID.Substring(indComma, 2).ToUpper();

                    // eventually may pass in parameter for logic or project relationship strings
                    if (sRelType == sRelTypes[(int)RelTypes.FS])
                        m_type = PjTaskLinkType.pjFinishToStart;
                    else if (sRelType == sRelTypes[(int)RelTypes.SS])
                        m_type = PjTaskLinkType.pjStartToStart;
                    else if (sRelType == sRelTypes[(int)RelTypes.FF])
                        m_type = PjTaskLinkType.pjFinishToFinish;
                    else if (sRelType == sRelTypes[(int)RelTypes.SF])
                        m_type = PjTaskLinkType.pjStartToFinish;

                    // Everything after the two label characters is lag text, and it fills both the
                    // amount and the units.
                    Duration.StringToDuration(sUID.Substring(indComma + 2), out m_nLag, out m_lagUnits);
                }
                else
                {
                    // A bare id means FS with zero lag in days, the same reading
                    // GetGlobalFSSuccessorUniqueID applies to a bare id.
                    m_type = PjTaskLinkType.pjFinishToStart;
                    m_nLag = 0;
                    m_lagUnits = PjFormatUnit.pjDays;
                }

                p_act = null;
                // With no RiskAnalysis, p_act stays null and true is still returned. A lookup that
                // finds no activity is likewise not reported as failure.
                if (p_ra != null)
                    p_act = p_ra.GetActivityFromId(nRealUID, true);

                return true;
            }

            // When the other task is given, any prefix is skipped rather than resolved, and the
            // activity comes from the task instead of from the id.
            int indOther = p_sRel.LastIndexOf('\\');
            p_act = null;

            string sOtherUID;
            if (indOther > 0)
                sOtherUID = p_sRel.Substring(indOther + 1);
            else
                sOtherUID = p_sRel;

            int indOtherComma;
            for (indOtherComma = 0; indOtherComma < sOtherUID.Length; ++indOtherComma)
            {
                // break at   , + -
                if (sOtherUID[indOtherComma] < '0' || sOtherUID[indOtherComma] > '9')
                    break;
            }

            if (sOtherUID.Length > indOtherComma + 1)
            {
                string sRelType = sOtherUID.Substring(indOtherComma, 2).ToUpper();

                // eventually may pass in parameter for logic or project relationship strings
                if (sRelType == sRelTypes[(int)RelTypes.FS])
                    m_type = PjTaskLinkType.pjFinishToStart;
                else if (sRelType == sRelTypes[(int)RelTypes.SS])
                    m_type = PjTaskLinkType.pjStartToStart;
                else if (sRelType == sRelTypes[(int)RelTypes.FF])
                    m_type = PjTaskLinkType.pjFinishToFinish;
                else if (sRelType == sRelTypes[(int)RelTypes.SF])
                    m_type = PjTaskLinkType.pjStartToFinish;

                Duration.StringToDuration(sOtherUID.Substring(indOtherComma + 2), out m_nLag, out m_lagUnits);
            }
            else
            {
                m_type = PjTaskLinkType.pjFinishToStart;
                m_nLag = 0;
                m_lagUnits = PjFormatUnit.pjDays;
            }

            p_act = null;
            if (p_ra != null)
                p_act = p_ra.GetActivityFromTask(p_taskOther);

            return true;
        }

        public PjTaskLinkType GetRelType()
        {
            return m_type;
        }

        public Activity GetPredecessor() { return m_actPred; }

        public Activity GetSuccessor() { return m_actSucc; }

        /// <summary>
        /// Negative when the link leaves from the predecessor's finish (FS, FF): predecessor 42 on
        /// an FF link gives -42.
        /// </summary>
        public int GetPredecessorSignedUID()
        {
            int nUID = m_actPred.GetUniqueId();

            if (IsFX())
                nUID = -nUID;

            return nUID;
        }

        /// <summary>
        /// Negative when the link arrives at the successor's finish (FF, SF), so the sign tells
        /// which end of each activity the link touches.
        /// </summary>
        public int GetSuccessorSignedUID()
        {
            int nUID = m_actSucc.GetUniqueId();

            if (IsXF())
                nUID = -nUID;

            return nUID;
        }

        public int GetLag() { return m_nLag; }
        public PjFormatUnit GetLagUnits() { return m_lagUnits; }

        public override string ToString()
        {
            // Gives predecessor then successor unique id, for example "5=>9".
            return m_actPred.GetUniqueId().ToString() + "=>" + m_actSucc.GetUniqueId().ToString();
        }

        /// <summary>
        /// Carries p_date plus the lag into the successor. The update is skipped only when
        /// progress-ignoring is on, the successor has started and it is not discontinuous;
        /// SetActive runs either way.
        /// </summary>
        public void ForwardPass(int p_date)
        {
            if (!Activity.m_bIgnorePredsOnProgress || !m_actSucc.GetIsStarted() || m_actSucc.IsDiscontinuous())
            {
                Calendar cal;
                // Elapsed lag units are counted on the elapsed calendar; all other units use the
                // successor's calendar.
                switch (m_lagUnits)
                {
                    case PjFormatUnit.pjElapsedMinutes:
                    case PjFormatUnit.pjElapsedHours:
                    case PjFormatUnit.pjElapsedDays:
                    case PjFormatUnit.pjElapsedWeeks:
                    case PjFormatUnit.pjElapsedMonths:
                        cal = Calendar.GetElapsedCalendar();
                        break;
                    default:
                        cal = m_actSucc.GetCalendar();
                        break;
                }
                // FS and SS drive the successor's early start; SF and FF drive its early finish.
                // Any other link type changes no date.
                switch (m_type)
                {
                    case PjTaskLinkType.pjFinishToStart:
                    case PjTaskLinkType.pjStartToStart:
                        m_actSucc.SetEarlyStart(cal.AddLatestSpecial(p_date, m_nLag));
                        break;
                    case PjTaskLinkType.pjStartToFinish:
                    case PjTaskLinkType.pjFinishToFinish:
                        // The early start is rederived only when SetEarlyFinish reports true and
                        // the successor is not discontinuous.
                        if (m_actSucc.SetEarlyFinish(cal.AddEarliestSpecial(p_date, m_nLag)))
                        {
                            if (!m_actSucc.IsDiscontinuous())
                                m_actSucc.SetEarlyStartFromEarlyFinish();
                        }
                        break;
                }
            }

            m_actSucc.SetActive();
        }

        public void ForwardPassOOS(Activity.OOSStatus p_eOOSStatus, RiskAnalysis p_ra)
        {
            bool bStarted;
            bool bFinished;

            // Maps the predecessor's status to started/finished flags. OOS_FINISHED counts as
            // started but not finished, and OOS_STARTED as neither.
            switch (p_eOOSStatus)
            {
                case Activity.OOSStatus.OK_PLANNED:
                    bStarted = false;
                    bFinished = false;
                    break;
                case Activity.OOSStatus.OK_FINISHED:
                    bStarted = true;
                    bFinished = true;
                    break;
                case Activity.OOSStatus.OOS_FINISHED:
                    bStarted = true;
                    bFinished = false;
                    break;
                case Activity.OOSStatus.OK_STARTED:
                    bStarted = true;
                    bFinished = false;
                    break;
                case Activity.OOSStatus.OOS_STARTED:
                    bStarted = false;
                    bFinished = false;
                    break;
                default:
                    bStarted = false;
                    bFinished = false;
                    break;
            }

            // Lag adjustment must come before the switch below, because the switch reads the
            // adjusted flags. p_ra must not be null here.
            ModifyForLag(ref bStarted, ref bFinished, p_ra.GetStatusDate());

            // Each type reads one predecessor flag into one successor end: FS reads finished into
            // start, SS reads started into start, FF reads finished into finish, and SF reads
            // started into finish.
            switch (m_type)
            {
                case PjTaskLinkType.pjFinishToStart:
                    m_actSucc.SetStartOOS(bFinished);
                    break;
                case PjTaskLinkType.pjStartToStart:
                    m_actSucc.SetStartOOS(bStarted);
                    break;
                case PjTaskLinkType.pjFinishToFinish:
                    m_actSucc.SetFinishOOS(bFinished);
                    break;
                case PjTaskLinkType.pjStartToFinish:
                    m_actSucc.SetFinishOOS(bStarted);
                    break;
            }
        }

        /// <summary>
        /// Zero lag or an invalid status date leaves both flags untouched. Any exception is
        /// swallowed, keeping whatever changes were made before it.
        /// </summary>
        private void ModifyForLag(ref bool bStarted, ref bool bFinished, int p_dateStatus)
        {
            try
            {
                if (m_nLag == 0)
                    return;

                if (!Date.IsValidMSPDate(p_dateStatus))
                    return;

                
                int datePred;

                // Negative lag can only turn on the flag the link reads (bStarted for SS and SF).
                // It does so once the lead-shifted predecessor date is on or before the status date.
                if (m_nLag < 0)
                {
                    // Negative lag
                    switch (m_type)
                    {
                        case PjTaskLinkType.pjFinishToStart:
                            if (bFinished)
                                return;
                            // Negative lag uses the predecessor's planned early dates, because the
                            // predecessor has not reached the end the link reads.
                            datePred = Date.DateTimeToDate(m_actPred.GetTask().EarlyFinish);
                            if (!Date.IsValidMSPDate(datePred))
                                return;
                            // Example: early finish on day D with lag -2 days; if D moved back two
                            // working days on the successor's calendar is on or before the status
                            // date, the FS link counts as satisfied.
                            if (m_actSucc.GetCalendar().AddLatest(datePred, m_nLag) <= p_dateStatus)
                                bFinished = true;
                            break;
                        case PjTaskLinkType.pjFinishToFinish:
                            if (bFinished)
                                return;
                            datePred = Date.DateTimeToDate(m_actPred.GetTask().EarlyFinish);
                            if (!Date.IsValidMSPDate(datePred))
                                return;
                            if (m_actSucc.GetCalendar().AddEarliest(datePred, m_nLag) <= p_dateStatus)
                                bFinished = true;
                            break;
                        case PjTaskLinkType.pjStartToStart:
                            if (bStarted)
                                return;
                            datePred = Date.DateTimeToDate(m_actPred.GetTask().EarlyStart);
                            if (!Date.IsValidMSPDate(datePred))
                                return;
                            if (m_actSucc.GetCalendar().AddLatest(datePred, m_nLag) <= p_dateStatus)
                                bStarted = true;
                            break;
                        case PjTaskLinkType.pjStartToFinish:
                            // can't determine since bs could be for planned or can't start for unavailable resource or constraint.
                            if (bStarted)
                                return;
                            datePred = Date.DateTimeToDate(m_actPred.GetTask().EarlyStart);
                            if (!Date.IsValidMSPDate(datePred))
                                return;
                            if (m_actSucc.GetCalendar().AddEarliest(datePred, m_nLag) <= p_dateStatus)
                                bStarted = true;
                            break;
                    }
                }
                else
                {
                    // Positive lag
                    switch (m_type)
                    {
                        // Positive lag can only turn off the flag the link reads (bStarted for SS
                        // and SF). It does so when the actual date plus the lag is still after the
                        // status date.
                        case PjTaskLinkType.pjFinishToStart:
                            // can't determine since we could start FS, but the actual start date was inside the lag.
                            if (!bFinished)
                                return;
                            // Positive lag uses the predecessor's actual dates, since the flag
                            // being tested is already on.
                            datePred = Date.DateTimeToDate(m_actPred.GetTask().ActualFinish);
                            if (Date.IsValidMSPDate(datePred))
                            {
                                // Example: actual finish on day D with +3 days lag; if D plus
                                // three working days is after the status date, the FS link is not
                                // yet satisfied.
                                if (m_actSucc.GetCalendar().AddLatest(datePred, m_nLag) > p_dateStatus)
                                    bFinished = false;
                            }
                            break;
                        case PjTaskLinkType.pjFinishToFinish:
                            if (!bFinished)
                                return;
                            datePred = Date.DateTimeToDate(m_actPred.GetTask().ActualFinish);
                            if (Date.IsValidMSPDate(datePred))
                            {
                                if (m_actSucc.GetCalendar().AddEarliest(datePred, m_nLag) > p_dateStatus)
                                    bFinished = false;
                            }
                            break;
                        case PjTaskLinkType.pjStartToStart:
                            if (!bStarted)
                                return;
                            datePred = Date.DateTimeToDate(m_actPred.GetTask().ActualStart);
                            if (m_actSucc.GetCalendar().AddLatest(datePred, m_nLag) > p_dateStatus)
                                bStarted = false;
                            break;
                        case PjTaskLinkType.pjStartToFinish:
                            if (!bStarted)
                                return;
                            datePred = Date.DateTimeToDate(m_actPred.GetTask().ActualStart);
                            if (Date.IsValidMSPDate(datePred))
                            {
                                if (m_actSucc.GetCalendar().AddEarliest(datePred, m_nLag) > p_dateStatus)
                                    bStarted = false;
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves the successor's late dates (p_dateLate) and free dates (p_dateEarly) back across
        /// the link by the lag into the predecessor. Nothing is done when progress-ignoring is on
        /// and the predecessor is finished.
        /// </summary>
        public void BackwardPass(int p_dateEarly, int p_dateLate, Calendar p_cal)
        {
            // Set pred's late start (and late finish as appropriate) from this relationship

            if (Activity.m_bIgnorePredsOnProgress && m_actPred.GetIsFinished())
                return;

            // Elapsed lag units use the elapsed calendar; all others use the calendar passed in by
            // the caller.
            Calendar cal;
            switch (m_lagUnits)
            {
                case PjFormatUnit.pjElapsedMinutes:
                case PjFormatUnit.pjElapsedHours:
                case PjFormatUnit.pjElapsedDays:
                case PjFormatUnit.pjElapsedWeeks:
                case PjFormatUnit.pjElapsedMonths:
                    cal = Calendar.GetElapsedCalendar();
                    break;
                default:
                    cal = p_cal;
                    break;
            }
            switch (m_type)
            {
                case PjTaskLinkType.pjStartToStart:
                    // Lag is subtracted: with +2 days lag and p_dateLate on day 10, the
                    // predecessor's late start is two working days before day 10.
                    m_actPred.SetLateStart(cal.AddLatest(p_dateLate, -m_nLag));
                    m_actPred.SetFreeLateStart(cal.AddLatest(p_dateEarly, -m_nLag));

                    if (!m_actPred.IsTrueSummary())
                        if (m_actPred.GetIsFinished() || !m_actPred.GetIsStarted())
                        {
                            // note:  If a driving task has a start no earlier than, finish to finish lag, .. then the SS predecessor is not on the critical path.
                            // May want to take a closer look at RemainingFloat when that happens...

                            m_actPred.SetLateFinishFromLateStart();
                            m_actPred.SetFreeLateFinishFromFreeLateStart();
                        }
                    break;

                case PjTaskLinkType.pjStartToFinish:
                    // SF links also drive the predecessor's start, but here the finish is
                    // rederived for every non-summary predecessor, whatever its progress.
                    m_actPred.SetLateStart(cal.AddLatest(p_dateLate, -m_nLag));
                    m_actPred.SetFreeLateStart(cal.AddLatest(p_dateEarly, -m_nLag));

                    if (!m_actPred.IsTrueSummary())
                    {
                        m_actPred.SetLateFinishFromLateStart();
                        m_actPred.SetFreeLateFinishFromFreeLateStart();
                    }

                    break;

                case PjTaskLinkType.pjFinishToStart:
                case PjTaskLinkType.pjFinishToFinish:
                    // FS and FF links drive the predecessor's finish directly, so its start is
                    // left unchanged.
                    m_actPred.SetLateFinish(cal.AddLatest(p_dateLate, -m_nLag));
                    m_actPred.SetFreeLateFinish(cal.AddLatest(p_dateEarly, -m_nLag));

                    break;
            }
        }

        /// <summary>
        /// True for links that end at the successor's finish (FF, SF); used to sign the successor's
        /// UID.
        /// </summary>
        public bool IsXF()
        {
            switch(m_type)
            {
                case PjTaskLinkType.pjFinishToFinish:
                    case PjTaskLinkType.pjStartToFinish:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True for links that leave from the predecessor's finish (FS, FF); used to sign the
        /// predecessor's UID.
        /// </summary>
        public bool IsFX()
        {
            switch (m_type)
            {
                case PjTaskLinkType.pjFinishToStart:
                case PjTaskLinkType.pjFinishToFinish:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True when either activity is the parent of the other.
        /// </summary>
        public bool IsParentChild()
        {
            return (m_actPred.IsParentOf(m_actSucc) || m_actSucc.IsParentOf(m_actPred));
        }

        /// <summary>
        /// m_type, m_lagUnits and m_nLag are set by the parse methods; the endpoints are set by the
        /// constructor or by InitializeSucc and InitializePred.
        /// </summary>
        PjTaskLinkType m_type;
        PjFormatUnit m_lagUnits;
        Activity m_actPred;
        Activity m_actSucc;
        int m_nLag;

		/// <summary>
		/// This method is used only when building a relationship for
		/// "Gantt Display by Group".  The display would otherwise have
		/// relationship between the parent and child
		/// </summary>
		/// <returns></returns>
        public string GetRelTypeStringSpecial() {
            // An FF link between parent and child is labelled "Parent" and an SS one "Child"; all
            // other links get their configured short label.
            switch (m_type) {
                case PjTaskLinkType.pjFinishToFinish:
                    if (this.IsParentChild()) {
                        return "Parent";
                    }
                    break;
                case PjTaskLinkType.pjStartToStart:
                    if (this.IsParentChild()) {
                        return "Child";
                    }
                    break;
            }
            return Relationship.GetShortString(m_type);
        }
    }
}
