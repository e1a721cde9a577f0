/*
 * Moves a Microsoft Project plan's per-task custom-field values from an older field mapping to the
 * current one. A caller builds the updater with a project and calls a Repair overload, and both
 * lead to RepairInternal. That method asks the two MSPDataAccess objects which fields changed slot
 * or must be emptied, relabels the custom fields, walks the task outline copying values from old
 * slots to new ones, and finally rewrites the summary task's data strings. The two access objects
 * and the ten field lists are instance state shared by these steps, so they must be filled before
 * RepairOneTask runs.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    internal class MappingUpdater
    {
        private Project m_project;

        /// <summary>
        /// m_oldDataAccess reads and clears slots by the project's existing mapping;
        /// m_newDataAccess writes slots by the current mapping. Both act on the same tasks.
        /// </summary>
        private MSPDataAccess m_oldDataAccess;
        private MSPDataAccess m_newDataAccess;

        /// <summary>
        /// Filled only by the parameterless Repair; the overload taking explicit accesses leaves it
        /// untouched.
        /// </summary>
        private MSPDataAccess.MappingStatus m_eMappingStatus;

        /// <summary>
        /// Logical fields whose slot differs between the old and new mapping, as reported by the
        /// old access. RepairOneTask copies exactly these.
        /// </summary>
        private List<MSPDataAccess.DateFields> m_listDateFields;
        private List<MSPDataAccess.DurationFields> m_listDurationFields;
        private List<MSPDataAccess.TextFields> m_listTextFields;
        private List<MSPDataAccess.NumericFields> m_listNumericFields;
        private List<MSPDataAccess.CostFields> m_listCostFields;

        /// <summary>
        /// Fields reported by the new access against the old one. RepairOneTask empties them
        /// through the old mapping.
        /// </summary>
        private List<MSPDataAccess.DateFields> m_listNullDateFields;
        private List<MSPDataAccess.DurationFields> m_listNullDurationFields;
        private List<MSPDataAccess.TextFields> m_listNullTextFields;
        private List<MSPDataAccess.NumericFields> m_listNullNumericFields;
        private List<MSPDataAccess.CostFields> m_listNullCostFields;

        public MappingUpdater(Project p_project)
        {
            this.m_project = p_project;
        }

        /// <summary>
        /// Repairs only when the project's mapping status comes back as OLD. Any other status shows
        /// a message and returns false with nothing changed.
        /// </summary>
        public bool Repair()
        {
            this.m_oldDataAccess = MSPDataAccess.GetDataAccess(m_project, out m_eMappingStatus);
            if (m_eMappingStatus == MSPDataAccess.MappingStatus.OLD)
            {
                this.m_newDataAccess = MSPDataAccess.GetCurrentDataAccess();
                return RepairInternal();
            }
            else
            {
                MessageBox.Show("There is nothing to do.");
                return false;
            }

        }
        /// <summary>
        /// Skips the status check, so it runs whatever the two accesses hold. The argument order is
        /// new first, then old.
        /// </summary>
        public bool Repair(MSPDataAccess p_dataAccessNew, MSPDataAccess p_dataAccessOld)
        {
            this.m_oldDataAccess = p_dataAccessOld;
            this.m_newDataAccess = p_dataAccessNew;

            return RepairInternal();
        }

        /// <summary>
        /// Returns true whenever it is reached, even if an exception was caught part-way.
        /// </summary>
        private bool RepairInternal()
        {
            this.m_listCostFields = this.m_oldDataAccess.GetChangedCostMappings(this.m_newDataAccess);
            this.m_listDateFields = this.m_oldDataAccess.GetChangedDateMappings(this.m_newDataAccess);
            this.m_listDurationFields = this.m_oldDataAccess.GetChangedDurationMappings(this.m_newDataAccess);
            this.m_listNumericFields = this.m_oldDataAccess.GetChangedNumericMappings(this.m_newDataAccess);
            this.m_listTextFields = this.m_oldDataAccess.GetChangedTextMappings(this.m_newDataAccess);

            this.m_listNullCostFields = this.m_newDataAccess.GetNullCostMappings(this.m_oldDataAccess);
            this.m_listNullDateFields = this.m_newDataAccess.GetNullDateMappings(this.m_oldDataAccess);
            this.m_listNullDurationFields = this.m_newDataAccess.GetNullDurationMappings(this.m_oldDataAccess);
            this.m_listNullNumericFields = this.m_newDataAccess.GetNullNumericMappings(this.m_oldDataAccess);
            this.m_listNullTextFields = this.m_newDataAccess.GetNullTextMappings(this.m_oldDataAccess);
            // Relabels custom fields by the new mapping before any data moves. It acts through
            // TopLevelObject.GetApplication rather than through m_project.
            UpdateUserFieldNames();
            // Paired with FinishBulkUpdate below. That call sits after the catch rather than in a
            // finally, so it runs after success and after a caught failure.
            m_newDataAccess.StartBulkUpdate();
            try
            {
                // Descendants are done recursively here. The summary task itself waits until its
                // data strings have been read and its mapping text cleared.
                foreach (Task l_child in m_project.ProjectSummaryTask.OutlineChildren)
                {
                    RepairOneTask(l_child, true);
                }

                // Save some data strings    
                DataStrings l_dataStrings = new DataStrings(m_oldDataAccess, m_project, true);

                // Runs before the summary task's own repair. A text slot holding the old mapping
                // string is emptied first, so that string is not copied into a new slot.
                KillProjectMappings();

                // Non-recursive, since every descendant was handled in the loop above.
                RepairOneTask(m_project.ProjectSummaryTask, false);


                // ReSet data strings

                DataStrings l_ds = new DataStrings(m_newDataAccess, m_project, false);

                // Preferences and correlation sources carry over unchanged. The mapping string is
                // regenerated from the new access.
                l_ds.m_sPreferences = l_dataStrings.m_sPreferences;
                l_ds.m_sCorrelationSources = l_dataStrings.m_sCorrelationSources;
                l_ds.m_sMappings = m_newDataAccess.GetMappingString();

                l_ds.SetSummaryDataStrings();

            }
            catch (Exception l_exception)
            {
                // An exception ends the walk part-way. Tasks already visited keep their moved
                // values.
                TopLevelObject.ShowMessage(l_exception.Message, "Repair Internal");

            }
            m_newDataAccess.FinishBulkUpdate();
            return true;
        }
        private void UpdateUserFieldNames()
        {
            UpdateUserFieldNamesStatic(m_newDataAccess);
        }
        /// <summary>
        /// Activates each project first, since the application-level custom-field calls act on the
        /// active project. It then recurses into each inserted subproject's source project. It
        /// always passes m_newDataAccess, whatever project is being visited.
        /// </summary>
        private void UpdateUserFieldNames(Project p_project)
        {
            p_project.Activate();
            UpdateUserFieldNamesStatic(m_newDataAccess);

            foreach (Microsoft.Office.Interop.MSProject.Subproject l_sub in p_project.Subprojects)
            {
                UpdateUserFieldNames(l_sub.SourceProject);
            }
        }

        /// <summary>
        /// Gives every logical field's current slot its display label, freeing that label from any
        /// other slot that holds it. It first indexes the labels already in use, then walks the
        /// five field groups in a fixed order.
        /// </summary>
        public static void UpdateUserFieldNamesStatic(MSPDataAccess p_dataAccess)
        {
            string name = string.Empty;
            PjCustomField field;
            PjCustomField mappedField;

            _MSProject l_app = TopLevelObject.GetApplication();

            // Maps each label to the first custom field found carrying it; unnamed fields and
            // later duplicates are ignored. It is a snapshot taken before any rename, which is why
            // the loops below re-read a field's name before clearing it.
            Dictionary<string, PjCustomField> listOfUsedNames = new Dictionary<string, PjCustomField>();

            try
            {
                for (int i = 1; i <= MSPDataAccess.ALL_DATE_FIELD_COUNT; i++)
                {
                    field = MSPDataAccess.GetDateFieldMSPEnum(i);
                    name = l_app.CustomFieldGetName(field);
                    if (name != null)
                    {
                        if (!listOfUsedNames.ContainsKey(name))
                        {
                            listOfUsedNames.Add(name, field);
                        }
                    }
                }
                for (int i = 1; i <= MSPDataAccess.DURN_FIELD_COUNT; i++)
                {
                    field = MSPDataAccess.GetDurationFieldMSPEnum(i);
                    name = l_app.CustomFieldGetName(field);
                    if (name != null)
                    {
                        if (!listOfUsedNames.ContainsKey(name))
                        {
                            listOfUsedNames.Add(name, field);
                        }
                    }
                }
                for (int i = 1; i <= MSPDataAccess.TEXT_FIELD_COUNT; i++)
                {
                    field = MSPDataAccess.GetTextFieldMSPEnum(i);
                    name = l_app.CustomFieldGetName(field);
                    if (name != null)
                    {
                        if (!listOfUsedNames.ContainsKey(name))
                        {
                            listOfUsedNames.Add(name, field);
                        }
                    }
                }
                for (int i = 1; i <= MSPDataAccess.NUM_FIELD_COUNT; i++)
                {
                    field = MSPDataAccess.GetNumericFieldMSPEnum(i);
                    name = l_app.CustomFieldGetName(field);
                    if (name != null)
                    {
                        if (!listOfUsedNames.ContainsKey(name))
                        {
                            listOfUsedNames.Add(name, field);
                        }
                    }
                }
                for (int i = 1; i <= MSPDataAccess.COST_FIELD_COUNT; i++)
                {
                    field = MSPDataAccess.GetCostFieldMSPEnum(i);
                    name = l_app.CustomFieldGetName(field);
                    if (name != null)
                    {
                        if (!listOfUsedNames.ContainsKey(name))
                        {
                            listOfUsedNames.Add(name, field);
                        }
                    }
                }

                // Each loop runs from the enum's first member up to, but not including, its COUNT
                // sentinel. The enum order therefore decides which logical fields get labels.
                for (MSPDataAccess.DateFields i = MSPDataAccess.DateFields.MEAN_ES; i < MSPDataAccess.DateFields.DATEFIELD_COUNT; i++)
                {
                    mappedField = MSPDataAccess.GetDateFieldMSPEnum(p_dataAccess.GetDateFieldMapping(i));
                    name = MSPDataAccess.GetDateFieldName(i);
                    // Example: the label is in the index under Text5, but the mapping now points
                    // at Text7. Text5 is renamed to an empty label if it still carries it, then
                    // Text7 gets the label. If the index already points at Text7, nothing is
                    // renamed.
                    if (listOfUsedNames.TryGetValue(name, out field))
                    {
                        if (field == mappedField)
                        {
                            continue;
                        }
                        // A result renamed above may already have put its own label on this field.
                        if (l_app.CustomFieldGetName(field) == name)
                            l_app.CustomFieldRename(field, "", Type.Missing);
                    }

                    // A mapped slot equal to pjCustomTaskOutlineCode10 is never renamed, though
                    // the freeing step above still runs for it.
                    if (mappedField != PjCustomField.pjCustomTaskOutlineCode10)
                    {
                        l_app.CustomFieldRename(mappedField, name, Type.Missing);
                    }
                }

                // Same steps as the date loop, applied to duration fields.
                for (MSPDataAccess.DurationFields i = MSPDataAccess.DurationFields.SDEV_ES; i < MSPDataAccess.DurationFields.DURNFIELD_COUNT; i++)
                {
                    mappedField = MSPDataAccess.GetDurationFieldMSPEnum(p_dataAccess.GetDurationFieldMapping(i));
                    name = MSPDataAccess.GetDurationFieldName(i);
                    if (listOfUsedNames.TryGetValue(name, out field))
                    {
                        if (field == mappedField)
                        {
                            continue;
                        }
                        if (l_app.CustomFieldGetName(field) == name)
                            l_app.CustomFieldRename(field, "", Type.Missing);
                    }
                    if (mappedField != PjCustomField.pjCustomTaskOutlineCode10)
                    {
                        l_app.CustomFieldRename(mappedField, name, Type.Missing);
                    }
                }


                // Same steps as the date loop, applied to text fields, starting from DURN_DIST.
                for (MSPDataAccess.TextFields i = MSPDataAccess.TextFields.DURN_DIST; i < MSPDataAccess.TextFields.TEXTFIELD_COUNT; i++)
                {
                    mappedField = MSPDataAccess.GetTextFieldMSPEnum(p_dataAccess.GetTextFieldMapping(i));
                    name = MSPDataAccess.GetTextFieldName(i);
                    if (listOfUsedNames.TryGetValue(name, out field))
                    {
                        if (field == mappedField)
                        {
                            continue;
                        }
                        if (l_app.CustomFieldGetName(field) == name)
                            l_app.CustomFieldRename(field, "", Type.Missing);
                    }
                    if (mappedField != PjCustomField.pjCustomTaskOutlineCode10)
                    {
                        l_app.CustomFieldRename(mappedField, name, Type.Missing);
                    }
                }

                // Same steps as the date loop, applied to numeric fields, starting from ACTIVE.
                for (MSPDataAccess.NumericFields i = MSPDataAccess.NumericFields.ACTIVE; i < MSPDataAccess.NumericFields.NUMFIELD_COUNT; i++)
                {
                    mappedField = MSPDataAccess.GetNumericFieldMSPEnum(p_dataAccess.GetNumericFieldMapping(i));
                    name = MSPDataAccess.GetNumericFieldName(i);
                    if (listOfUsedNames.TryGetValue(name, out field))
                    {
                        if (field == mappedField)
                        {
                            continue;
                        }
                        if (l_app.CustomFieldGetName(field) == name)
                            l_app.CustomFieldRename(field, "", Type.Missing);
                    }
                    if (mappedField != PjCustomField.pjCustomTaskOutlineCode10)
                    {
                        l_app.CustomFieldRename(mappedField, name, Type.Missing);
                    }

                }

                // Same steps as the date loop, applied to cost fields.
                for (MSPDataAccess.CostFields i = MSPDataAccess.CostFields.MEAN_COST; i < MSPDataAccess.CostFields.COSTFIELD_COUNT; i++)
                {
                    mappedField = MSPDataAccess.GetCostFieldMSPEnum(p_dataAccess.GetCostFieldMapping(i));
                    name = MSPDataAccess.GetCostFieldName(i);
                    if (listOfUsedNames.TryGetValue(name, out field))
                    {
                        if (field == mappedField)
                        {
                            continue;
                        }
                        if (l_app.CustomFieldGetName(field) == name)
                            l_app.CustomFieldRename(field, "", Type.Missing);
                    }
                    if (mappedField != PjCustomField.pjCustomTaskOutlineCode10)
                    {
                        l_app.CustomFieldRename(mappedField, name, Type.Missing);
                    }
                }
            }

            catch (Exception e)
            {
                // The first failure stops all remaining renames. name then holds the label being
                // read or written when the failure happened.
                TopLevelObject.ShowMessage(e.Message, "Updating User field name to " + name);
            }
        }

        /// <summary>
        /// Moves one task's values from old slots to new ones, then empties the listed old slots.
        /// When p_bRecursive is true it does the same for the whole outline below that task.
        /// </summary>
        private void RepairOneTask(Task p_task, bool p_bRecursive)
        {

            if (p_task == null)
            {
                return;
            }

            // Tasks that stand for inserted subprojects are skipped together with their outline
            // children, since the return comes before the recursion.
            if (p_task.Subproject.Length > 0)
            {
                return;
            }

            // All five groups are read before any is written, so a write cannot clobber a value
            // another changed field still has to read. For example, if one field moves from Text3
            // to Text4 and another from Text4 to Text5, both old values are read first and only
            // then written.
            object[] l_aDateFields = m_oldDataAccess.GetSomeDateFields(p_task, m_listDateFields);
            string[] l_sDurationFields = m_oldDataAccess.GetSomeDurationFields(p_task, m_listDurationFields);
            double[] l_aNumericFields = m_oldDataAccess.GetSomeNumericFields(p_task, m_listNumericFields);
            double[] l_aCostFields = m_oldDataAccess.GetSomeCostFields(p_task, m_listCostFields);
            string[] l_aTextFields = m_oldDataAccess.GetSomeTextFields(p_task, m_listTextFields);

            m_newDataAccess.SetSomeDateFields(p_task, l_aDateFields, m_listDateFields);
            m_newDataAccess.SetSomeDurationFields(p_task, l_sDurationFields, m_listDurationFields);
            m_newDataAccess.SetSomeNumericFields(p_task, l_aNumericFields, m_listNumericFields);
            m_newDataAccess.SetSomeCostFields(p_task, l_aCostFields, m_listCostFields);
            m_newDataAccess.SetSomeTextFields(p_task, l_aTextFields, m_listTextFields);

            // Emptying comes after the copies, so every changed value has been read before any old
            // slot is cleared.
            m_oldDataAccess.SetSomeDateFieldsEmpty(p_task, m_listNullDateFields);
            m_oldDataAccess.SetSomeDurationFieldsEmpty(p_task, m_listNullDurationFields);
            m_oldDataAccess.SetSomeNumericFieldsEmpty(p_task, m_listNullNumericFields);
            m_oldDataAccess.SetSomeCostFieldsEmpty(p_task, m_listNullCostFields);
            m_oldDataAccess.SetSomeTextFieldsEmpty(p_task, m_listNullTextFields);

            if (p_bRecursive)
            {
                foreach (Task l_child in p_task.OutlineChildren)
                {
                    RepairOneTask(l_child, true);
                }
            }

        }

        private void KillProjectMappings()
        {
            this.KillProjectMappings(m_project.ProjectSummaryTask);
        }
        /// <summary>
        /// Scans every text slot on the given task through the old mapping. It empties those whose
        /// value begins with the "FMSRA," prefix and leaves all other text alone.
        /// </summary>
        private void KillProjectMappings(Task p_task)
        {
            for (int i = 1; i <= MSPDataAccess.TEXT_FIELD_COUNT; i++)
            {
                if (m_oldDataAccess.GetTextField(p_task, i).StartsWith("FMSRA,"))
                {
                    m_oldDataAccess.SetTextField(p_task, i, string.Empty);
                }
            }
        }

    }
}
