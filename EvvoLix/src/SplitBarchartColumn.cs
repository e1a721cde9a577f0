/*
 * Builds a barchart column from a comma-separated spec string and creates split bars that each
 * carry a split date. The constructor trims the spec and reads a flags item and a bar count. It
 * then consumes seven items per bar, registers each named date field once, and passes each bar's
 * values to GetBarChartBar. This class overrides GetBarChartBar to build SplitBarChartBar
 * instances, which is why the split date is stored before any parsing starts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace EvvoLix
{
    public class SplitBarchartColumn : BarchartColumn
    {
        /// <summary>
        /// Split date that GetBarChartBar hands to every bar it creates.
        /// </summary>
        private int m_dateSplit;

        public SplitBarchartColumn(string p_spec, Calendar p_calProject, MSPAddInDataPersister p_persister, int p_dateSplit)
        {
            m_dateSplit = p_dateSplit;
            m_calProject = p_calProject;
            m_listBars = new List<BarChartBar>();
            m_mapDateFields = new Dictionary<string, MSPFieldSpec>();
            m_bExtendGrid = true;

            // Defaults:
            m_bShowHolidays = true;
            m_bBreakBars = false;

            // A spec shorter than 14 characters leaves the column with no bars and only the
            // defaults above.
            if (p_spec.Length < 14)
                return;

            // Drops the first two characters and the last one before splitting, and fewer than
            // four items means nothing is parsed.
            string[] arrVars = p_spec.Substring(2, p_spec.Length - 3).Split(',');
            if (arrVars.Length < 4)
                return;

            int nIndex = 0;
            m_bIsCurrency = false;

            try
            {
                InterpretBarBools(arrVars[nIndex++]);

                int nOffset = 0;
                int nHeight;
                int nLineNumber;

                // Each bar consumes seven items after the flags and the count, so two bars need 16
                // items, and a shorter list throws inside the try.
                int nBars = int.Parse(arrVars[nIndex++]);
                for (int i = 0; i < nBars; i++)
                {
                    // field1
                    string sDateField1 = arrVars[nIndex++];
                    MSPFieldSpec fs1 = p_persister.GetMSPFieldSpec(sDateField1);
                    MSPFieldSpec oldSpec;
                    // Empty field names are skipped, and a name that is already mapped keeps its
                    // first spec.
                    if (sDateField1 != String.Empty && !m_mapDateFields.TryGetValue(sDateField1, out oldSpec)) m_mapDateFields.Add(sDateField1, fs1);

                    // field2
                    string sDateField2 = arrVars[nIndex++];
                    MSPFieldSpec fs2 = p_persister.GetMSPFieldSpec(sDateField2);
                    if (sDateField2 != String.Empty && !m_mapDateFields.TryGetValue(sDateField2, out oldSpec)) m_mapDateFields.Add(sDateField2, fs2);

                    Color color = Color.FromArgb(int.Parse(arrVars[nIndex++]));

                    nLineNumber = int.Parse(arrVars[nIndex++]);
                    nHeight = int.Parse(arrVars[nIndex++]);
                    nOffset = int.Parse(arrVars[nIndex++]);

                    // sortBar
                    BarSort eBarSort = (BarSort)(int.Parse(arrVars[nIndex++].Substring(1)));

                    // create bar
                    BarChartBar bar = GetBarChartBar(
                        sDateField1,
                        sDateField2,
                        fs1, fs2,
                        color,
                        nLineNumber,
                        nHeight,
                        nOffset);

                    // assign sortBar
                    if (eBarSort != BarSort.NONE)
                    {
                        // When several bars carry a sort, the last one parsed becomes the sort
                        // bar.
                        bar.m_bIsSortBar = true;
                        m_barSort = bar;
                        m_eBarSort = eBarSort;
                    }

                    // A single currency bar marks the whole column as currency.
                    if (bar.IsCurrency()) m_bIsCurrency = true;

                    m_listBars.Add(bar);
                }
            }
            catch (Exception ex)
            {
                // Bars parsed before the failing item stay in the list.
                TopLevelObject.ShowMessage(ex.Message, "Barchart Column");
            }
        }

        protected override BarChartBar GetBarChartBar(string sDateField1, string sDateField2, MSPFieldSpec fs1, MSPFieldSpec fs2, Color color, int nLineNumber,
                int nHeight, int nOffset)
        {
            // Every split bar gets Color.Red as its second color.
            return new SplitBarChartBar(sDateField1, sDateField2, m_dateSplit, fs1, fs2, color, Color.Red, nLineNumber, nHeight, nOffset, m_eDataType);
        }
    }
}
