using System;
using System.Collections.Generic;

namespace EvvoLix
{
    /// <summary>
    /// Handles utility functions related to subprojects
    /// </summary>
    class Subproject
    {
        /// <summary>
        /// Subproject Offsets for Tasks in Master Project
        /// </summary>
        public const int SUBPROJECT_OFFSET = 0x400000;

        /// <summary>
        /// Maps each subproject filename (key) to its offset (value)
        /// </summary>
        public static Dictionary<string, int> s_mapSubprojectFileNameToOffset;

        /// <summary>
        /// Maps each subproject's offset (key) to its task id in the master project (value)
        /// </summary>
        public static Dictionary<int, int> s_mapSubprojectOffsetToInternalTaskID;

        /// <summary>
        /// Is the project in question a master project?
        /// </summary>
        static private bool s_bHasSubprojects;

        #region Public Methods

        /// <summary>
        /// Clears the global variables
        /// </summary>
        public static void Dispose()
        {
            // Dropping both maps means GetSubprojectTaskId and GetParentTaskId cannot be used
            // again until Initialize runs.
            s_mapSubprojectFileNameToOffset = null;
            s_mapSubprojectOffsetToInternalTaskID = null;
        }

        /// <summary>
        /// Initializes the global variables
        /// </summary>
        /// <param name="p_project"></param>
        public static void Initialize(Microsoft.Office.Interop.MSProject.Project p_project)
        {
            // Must run before GetSubprojectTaskId or GetParentTaskId, which read the maps this
            // builds.
            CreateSubprojectMap(p_project);
        }

        /// <summary>
        /// Creates a dictionary (map) between subproject file name and its offset
        /// </summary>
        /// <param name="p_project">MS Project project instance</param>
        static private void CreateSubprojectMap(Microsoft.Office.Interop.MSProject.Project p_project)
        {
            // Any failure is reported to the user and swallowed, so the maps may be left partly
            // filled.
            try
            {
                // We're going to cache the mapping to make re-opening the project much faster
                s_mapSubprojectFileNameToOffset = new Dictionary<string, int>();
                // Both maps are rebuilt empty on every call, so a project with no subprojects
                // still leaves them non-null.
                s_mapSubprojectOffsetToInternalTaskID = new Dictionary<int, int>();

                // Is this a master project?
                s_bHasSubprojects = p_project.Subprojects.Count > 0;
                if (!s_bHasSubprojects)
                    return;

                // Get the filename of the first subproject
                string szSubprojectFilename = string.Empty;

                // Next subproject task offset from internal id
                int nNewSubprojectOffset;

                // Outline level of the current task
                int nOutlineLevel = -1;

                // The id of the previous task
                int nTaskID = -1;

                // For each task in the master project
                foreach (Microsoft.Office.Interop.MSProject.Task t in p_project.Tasks)
                {
                    // A null entry is skipped without changing the previous-task state, so the
                    // next task is compared with the last non-null one.
                    if (null != t)
                    {
                        // Recalculate next subproject task offset from internal id
                        nNewSubprojectOffset = t.UniqueID - (t.UniqueID % SUBPROJECT_OFFSET);

                        // For a projects with subprojects, a subproject task will appear at the last level
                        if (string.Empty != szSubprojectFilename && t.OutlineLevel > nOutlineLevel)
                        {
                            // Store the mapping
                            if (!s_mapSubprojectFileNameToOffset.ContainsKey(szSubprojectFilename.ToLower()))
                            {
                                // Keys are lower-cased so the lookup in GetSubprojectTaskId
                                // matches regardless of path casing; if a file appears twice, the
                                // first offset is kept.
                                s_mapSubprojectFileNameToOffset.Add(szSubprojectFilename.ToLower(), nNewSubprojectOffset);
                            }

                            // Store the task id of the subproject task summary
                            if (!s_mapSubprojectOffsetToInternalTaskID.ContainsKey(nNewSubprojectOffset))
                            {
                                // nTaskID is the previous task, the inserted summary whose
                                // Subproject field named the file, so the offset maps to that
                                // summary's id.
                                s_mapSubprojectOffsetToInternalTaskID.Add(nNewSubprojectOffset, nTaskID);
                            }
                        }

                        // Prepare for the next task in the list
                        nTaskID = t.UniqueID;
                        // A non-empty Subproject marks an inserted summary; the next,
                        // deeper-outlined task is the first task of that subproject and supplies
                        // its offset.
                        szSubprojectFilename = t.Subproject;
                        nOutlineLevel = t.OutlineLevel;
                    }
                } // foreach TASK
            }
            catch (Exception e)
            {
                // Unique ids are grouped in blocks of 0x400000 (4194304) per subproject, so
                // rounding down gives the block, e.g. 4194310 gives 4194304.
                TopLevelObject.ShowMessage(e.Message, "Creating Subproject Map");
            }
        }

        /// <summary>
        /// Gets the task id of the subproject summary in the master project
        /// </summary>
        /// <param name="p_subproject"></param>
        /// <returns>Task id of the subproject summary in the master project</returns>
        public static int GetSubprojectTaskId(Microsoft.Office.Interop.MSProject.Subproject p_subproject)
        {
            int nTaskOffset;
            int nTaskId;

            // Construct the full path and filename of the subproject's source project
            string sProjectFile = System.IO.Path.Combine(p_subproject.SourceProject.Path, p_subproject.SourceProject.Name);

            // From the path and filename, get the subproject's offset,
            // and use that to get the subproject task id
            if (s_mapSubprojectFileNameToOffset.TryGetValue(sProjectFile.ToLower(), out nTaskOffset) &&
                s_mapSubprojectOffsetToInternalTaskID.TryGetValue(nTaskOffset, out nTaskId))
            {
                // Returns 0 when the file or its offset is not in the maps, including when this is
                // not a master project.
                return nTaskId;
            }
            
            // Error
            return 0;
        }

        /// <summary>
        /// Gets the parent task id of the task subject to the nuances of subprojects
        /// </summary>
        /// <param name="p_task"></param>
        /// <returns></returns>
        public static int GetParentTaskId(Microsoft.Office.Interop.MSProject.Task p_task)
        {
            // Inside a subproject the parent's UniqueID is local to that subproject, so the task's
            // own block offset is added to make it unique in the master, e.g. parent 5 under task
            // 4194310 gives 4194309.
            int nParentTaskId = p_task.OutlineParent.UniqueID;

            // The parent isn't the project summary
            if (nParentTaskId > 0)
            {
                return nParentTaskId + (p_task.UniqueID - (p_task.UniqueID % SUBPROJECT_OFFSET));
            }
            // The parent is the project summary
            else
            {
                // A parent id of 0 is the subproject's own summary, which appears in the master as
                // the inserted summary task.
                int nTaskId;

                // Get the subproject offset
                int nTaskOffset = p_task.UniqueID - (p_task.UniqueID % SUBPROJECT_OFFSET);

                // Get the task id from the task offset
                if (s_mapSubprojectOffsetToInternalTaskID.TryGetValue(nTaskOffset, out nTaskId))
                {
                    return nTaskId;
                }

                // 0 when the block has no recorded summary, as for tasks of a project with no
                // subprojects.
                return 0;
            }
        }

        #endregion
    }
}
