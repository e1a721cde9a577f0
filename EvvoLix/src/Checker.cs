/*
 * Sets one of the twenty boolean flag fields of a Microsoft Project task, as part of the partial
 * Checker form. The caller passes the task, the wanted value and a PjField value naming the flag
 * column. The switch maps each value from pjTaskFlag1 to pjTaskFlag20 onto the matching Flag
 * property of the Task interop object. Each branch reads the current flag first and writes only
 * when it differs. Any exception raised while reading or writing is caught here and shown to the
 * user instead of reaching the caller.
 */
using Microsoft.Office.Interop.MSProject;
using System;

namespace EvvoLix
{
    public partial class Checker : ZenvilioForm
    {
        /// <summary>
        /// p_pjFlagField picks the column. Any PjField outside pjTaskFlag1 to pjTaskFlag20 matches
        /// no case, so the method returns without touching the task and without showing a message.
        /// A null p_task fails only when a case reads from it, and that exception is caught and
        /// reported below.
        /// </summary>
        private void SetFlag(Task p_task, bool p_bValue, PjField p_pjFlagField)
        {
            // All the COM reads and writes sit inside this try, so the method never throws to its
            // caller. Failures surface only as the message passed to TopLevelObject.ShowMessage.
            try
            {
                switch (p_pjFlagField)
                {
                    case PjField.pjTaskFlag1:
                        // Comparing before assigning means a call asking for the value the flag
                        // already holds performs no write at all. For example, passing true when
                        // Flag1 is already true leaves the task as it is. The other nineteen cases
                        // repeat this pattern for their own flag.
                        if (p_task.Flag1 != p_bValue)
                        {
                            p_task.Flag1 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag2:
                        if (p_task.Flag2 != p_bValue)
                        {
                            p_task.Flag2 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag3:
                        if (p_task.Flag3 != p_bValue)
                        {
                            p_task.Flag3 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag4:
                        if (p_task.Flag4 != p_bValue)
                        {
                            p_task.Flag4 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag5:
                        if (p_task.Flag5 != p_bValue)
                        {
                            p_task.Flag5 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag6:
                        if (p_task.Flag6 != p_bValue)
                        {
                            p_task.Flag6 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag7:
                        if (p_task.Flag7 != p_bValue)
                        {
                            p_task.Flag7 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag8:
                        if (p_task.Flag8 != p_bValue)
                        {
                            p_task.Flag8 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag9:
                        if (p_task.Flag9 != p_bValue)
                        {
                            p_task.Flag9 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag10:
                        if (p_task.Flag10 != p_bValue)
                        {
                            p_task.Flag10 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag11:
                        if (p_task.Flag11 != p_bValue)
                        {
                            p_task.Flag11 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag12:
                        if (p_task.Flag12 != p_bValue)
                        {
                            p_task.Flag12 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag13:
                        if (p_task.Flag13 != p_bValue)
                        {
                            p_task.Flag13 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag14:
                        if (p_task.Flag14 != p_bValue)
                        {
                            p_task.Flag14 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag15:
                        if (p_task.Flag15 != p_bValue)
                        {
                            p_task.Flag15 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag16:
                        if (p_task.Flag16 != p_bValue)
                        {
                            p_task.Flag16 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag17:
                        if (p_task.Flag17 != p_bValue)
                        {
                            p_task.Flag17 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag18:
                        if (p_task.Flag18 != p_bValue)
                        {
                            p_task.Flag18 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag19:
                        if (p_task.Flag19 != p_bValue)
                        {
                            p_task.Flag19 = p_bValue;
                        }
                        break;
                    case PjField.pjTaskFlag20:
                        if (p_task.Flag20 != p_bValue)
                        {
                            p_task.Flag20 = p_bValue;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // The first argument is the exception text. The second names the flag by its enum
                // name, such as pjTaskFlag7, and asks whether the field has a formula. After the
                // message the method returns normally, with no return value or rethrow to signal
                // the failure.
                TopLevelObject.ShowMessage(ex.Message, "Set Flag Field failed for " + p_pjFlagField.ToString() + ". Does it have a formula?");
            }
        }
    }
}
