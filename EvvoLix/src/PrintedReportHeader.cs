/*
 * Measures and draws the header or footer block of a printed report, made of rows that pair an
 * optional left-aligned line with an optional right-aligned line in the caption font. Before each
 * line is measured or drawn, percent tokens are replaced with page numbers, date, time, project
 * and report names, or company. SetSize must run before either draw method, because it builds the
 * row heights and block size that drawing relies on. SetPageNumbers should be called for each page
 * before drawing, so the page tokens show the current values.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    internal class PrintedReportHeader
    {
        private Size m_sizeHeader;
        private string m_sDateFormat;
        private bool m_bSurroundHeader;
        /// <summary>
        /// One entry per row, holding the taller of that row's left and right text. It stays null
        /// until SetSize runs.
        /// </summary>
        List<int> m_listLineHeights;
        List<string> m_listLeftText;
        List<string> m_listRightText;
        private MSProject.Project m_project;
        private Form1 m_report;
        private int m_nPageNumber;
        private int m_nPageCount;

        public PrintedReportHeader(MSProject.Project p_project, Form1 p_report,
            List<string> p_listLeftText, List<string> p_listRightText, string p_sDateFormat, bool p_bBorder)
        {
            this.m_project = p_project;
            this.m_report = p_report;
            this.m_listLeftText = p_listLeftText;
            this.m_listRightText = p_listRightText;
            this.m_sDateFormat = p_sDateFormat;
            this.m_bSurroundHeader = p_bBorder;
        }

        public Size GetSize() { return this.m_sizeHeader; }

        /// <summary>
        /// The row count is the length of the longer list. For example, 3 left lines and 1 right
        /// line give 3 rows, and rows 1 and 2 are measured from the left text only. The block
        /// height is the sum of the row heights, and the width is taken as given.
        /// </summary>
        public void SetSize(Graphics p_g, int p_nWidth)
        {
            int nTotalHeight = 0;
            int nLeftHeight = 0, nRightHeight = 0;
            m_listLineHeights = new List<int>();
            for (int i = 0; i < m_listLeftText.Count || i < m_listRightText.Count; ++i)
            {
                nLeftHeight = nRightHeight = 0;
                if (i < m_listLeftText.Count)
                {
                    nLeftHeight = (int)p_g.MeasureString(TranslateString(m_listLeftText[i]),
                        System.Drawing.SystemFonts.CaptionFont).Height;
                }
                if (i < m_listRightText.Count)
                {
                    nRightHeight = (int)p_g.MeasureString(TranslateString(m_listRightText[i]),
                        System.Drawing.SystemFonts.CaptionFont).Height;
                }

                if (nLeftHeight > nRightHeight)
                    m_listLineHeights.Add(nLeftHeight);
                else
                    m_listLineHeights.Add(nRightHeight);
            }

            nTotalHeight = 0;
            for (int i = 0; i < m_listLineHeights.Count; ++i)
                nTotalHeight += m_listLineHeights[i];

            m_sizeHeader = new Size(p_nWidth, nTotalHeight);
        }

        public void SetPageNumbers(int p_nPageNumber, int p_nPageCount)
        {
            this.m_nPageNumber = p_nPageNumber;
            this.m_nPageCount = p_nPageCount;
        }

        /// <summary>
        /// The field tokens are replaced first. Then "%." becomes a comma, "%:" a semicolon and
        /// "%%" a single percent sign.
        /// </summary>
        private string TranslateString(string p_s)
        {
            // Using "percentages" because only one character is required
            string sTrans = p_s;
            sTrans = sTrans.Replace("%C", m_nPageCount.ToString());
            sTrans = sTrans.Replace("%D", EvvoLix.Date.FormatDate(DateTime.Now, m_sDateFormat));
            sTrans = sTrans.Replace("%G", m_nPageNumber.ToString());
            sTrans = sTrans.Replace("%P", m_project.Name.ToString());
            sTrans = sTrans.Replace("%R", m_report.m_sReportName);
            sTrans = sTrans.Replace("%T", EvvoLix.Date.FormatDate(DateTime.Now, "H:T P"));

            // The value will be empty if not set by user.
            sTrans = sTrans.Replace("%Y", (m_project.Company != null ? m_project.Company.ToString() : string.Empty));
            
            sTrans = sTrans.Replace("%.", ",");
            sTrans = sTrans.Replace("%:", ";");
            sTrans = sTrans.Replace("%%", "%");
            return sTrans;
        }
        public void DrawHeader(Graphics p_g, Rectangle p_rect)
        {
            DrawHeaderFooter(p_g, p_rect);
        }
        private void DrawHeaderFooter(Graphics p_g, Rectangle p_rect)
        {
            // The border uses the size stored by SetSize, not the size of p_rect.
            if (m_bSurroundHeader == true)
                p_g.DrawRectangle(Pens.Black, new Rectangle(p_rect.Location, m_sizeHeader));

            Point ptLoc = p_rect.Location;
            for (int i = 0; i < m_listLineHeights.Count; ++i)
            {
                if (i < m_listLeftText.Count)
                {
                    p_g.DrawString(TranslateString(m_listLeftText[i]), SystemFonts.CaptionFont, Brushes.Black, ptLoc);
                }
                if (i < m_listRightText.Count)
                {
                    string s = TranslateString(m_listRightText[i]);
                    // Right-aligns the text within the rectangle. With a width of 500 and text 120
                    // wide, the line starts 380 to the right of the left edge. The offset is then
                    // undone so the next row's left text starts at the edge again.
                    int xOffset = p_rect.Width - (int)p_g.MeasureString(s, SystemFonts.CaptionFont).Width;
                    ptLoc.X += xOffset;
                    p_g.DrawString(s, SystemFonts.CaptionFont, Brushes.Black, ptLoc);
                    ptLoc.X -= xOffset;
                }
                // Rows advance by the heights measured in SetSize, not by the height of the text
                // drawn here.
                ptLoc.Y += m_listLineHeights[i];
            }
        }

        public void DrawFooter(Graphics p_g, Rectangle p_rect)
        {
            // Places the block so its bottom meets p_rect's bottom. With a bottom of 1000 and a
            // height of 60, drawing starts at y 940.
            Point ptLoc = new Point(p_rect.Left, p_rect.Bottom - m_sizeHeader.Height);
            DrawHeaderFooter(p_g, new Rectangle(ptLoc, m_sizeHeader));
        }
    }
}
