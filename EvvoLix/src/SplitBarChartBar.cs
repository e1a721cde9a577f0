/*
 * Draws a Gantt-style bar whose fill changes colour at a split date, extending the plain
 * BarChartBar drawing. The constructor passes everything except the split date and second colour
 * to the base class. The drawing override turns the split date into a pixel position and picks one
 * of three cases: draw the whole bar in the first colour, draw it all in the second colour, or
 * draw two shaded pieces that meet at the split and share one black outline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EvvoLix
{
    public class SplitBarChartBar : BarChartBar
    {
        /// <summary>
        /// Split date in the same integer date form the base class checks with IsValidData and the
        /// header turns into pixels.
        /// </summary>
        private Int32 m_dateSplit;
        /// <summary>
        /// Fill colour for the part of the bar to the right of the split pixel.
        /// </summary>
        private Color m_colorAfterSplit;

        public SplitBarChartBar(
            String p_sDate1,
            String p_sDate2,
            Int32 p_dateSplit,
            MSPFieldSpec p_fs1,
            MSPFieldSpec p_fs2,
            Color p_color,
            Color p_colorSplit,
            Int32 p_nLineNumber,
            Int32 p_nHeight,
            Int32 p_nOffset,
            BarchartColumn.DataType p_eDataType )
            : base( p_sDate1, p_sDate2, p_fs1, p_fs2, p_color, p_nLineNumber, p_nHeight, p_nOffset, p_eDataType )
        {
            m_dateSplit = p_dateSplit;
            m_colorAfterSplit = p_colorSplit;
        }

        protected override void DrawRoundedShadedRectangle( Graphics p_g, Color p_color, Rectangle p_rect, Int32 p_radius, Rectangle p_rectImage, BarHeader p_barHeader )
        {
            // With no valid split date, the bar is drawn exactly as the base class draws it.
            if ( !IsValidData( m_dateSplit ) )
            {
                base.DrawRoundedShadedRectangle( p_g, p_color, p_rect, p_radius, p_rectImage, p_barHeader );
                return;
            }

            // The header gives a pixel inside the chart image, so adding the image's X puts it in
            // the same coordinates as p_rect.
            Int32 nSplitStart = p_barHeader.GetPixelFromDate( m_dateSplit ) + p_rectImage.X;
            // A split at or past the right edge leaves the whole bar before the split.
            if ( nSplitStart >= p_rect.Right )
            {
                base.DrawRoundedShadedRectangle( p_g, p_color, p_rect, p_radius, p_rectImage, p_barHeader );
            }
            else if ( nSplitStart <= p_rect.Left )
            {
                // A split at or before the left edge puts the whole bar after the split.
                base.DrawRoundedShadedRectangle( p_g, m_colorAfterSplit, p_rect, p_radius, p_rectImage, p_barHeader );
            }
            else
            {
                // The rectangle is forced to at least 1x1 so the gradient brushes and paths below
                // have a non-empty area.
                if ( p_rect.Height <= 0 )
                {
                    p_rect.Height = 1;
                }
                if ( p_rect.Width <= 0 )
                {
                    p_rect.Width = 1;
                }

                Rectangle rectBefore;
                Rectangle rectAfter;

                // Square corners are used when there is no radius or the radius exceeds half the
                // height or width. Example: with height 10, any radius above 5 falls back here.
                if ( p_radius == 0 || p_radius > p_rect.Height / 2 || p_radius > p_rect.Width / 2 )
                {
                    // For X=100, width 50 and split 130, rectBefore covers 100 to 130 and
                    // rectAfter covers 130 to 150.
                    rectBefore = p_rect;
                    rectBefore.Width = nSplitStart - rectBefore.Left;

                    rectAfter = p_rect;
                    rectAfter.Width = rectAfter.Right - nSplitStart;
                    rectAfter.X = nSplitStart;

                    using ( LinearGradientBrush brushBefore = new LinearGradientBrush( rectBefore, Color.White, p_color, LinearGradientMode.Vertical ) )
                    using ( LinearGradientBrush brushAfter = new LinearGradientBrush( rectAfter, Color.White, m_colorAfterSplit, LinearGradientMode.Vertical ) )
                    {
                        p_g.FillRectangle( brushBefore, rectBefore );
                        p_g.FillRectangle( brushAfter, rectAfter );
                    }
                    // One outline around the full rectangle, so no line is drawn at the split.
                    p_g.DrawRectangle( Pens.Black, p_rect );

                }
                else
                {
                    // Left piece: arcs at the top-left and bottom-left corners, with a straight
                    // vertical edge at the split. p_radius is used as the arc's bounding size.
                    GraphicsPath pathBefore = new GraphicsPath();
                    pathBefore.AddArc( p_rect.Left, p_rect.Top, p_radius, p_radius, 180, 90 );
                    pathBefore.AddLine( p_rect.Left + p_radius, p_rect.Top, nSplitStart, p_rect.Top );
                    pathBefore.AddLine( nSplitStart, p_rect.Top, nSplitStart, p_rect.Bottom );
                    pathBefore.AddArc( p_rect.Left, p_rect.Bottom - p_radius, p_radius, p_radius, 90, 90 );
                    pathBefore.CloseFigure();

                    // Both brushes span all of p_rect, so the vertical shading lines up across the
                    // two pieces.
                    using ( LinearGradientBrush brushBefore = new LinearGradientBrush( p_rect, Color.White, p_color, LinearGradientMode.Vertical ) )
                    {
                        p_g.FillPath( brushBefore, pathBefore );
                    }
                    pathBefore.Dispose();

                    // Right piece mirrors the left: straight edge at the split, with rounded
                    // corners on the right.
                    GraphicsPath pathAfter = new GraphicsPath();
                    pathAfter.AddLine( nSplitStart, p_rect.Top, p_rect.Right - p_radius, p_rect.Top );
                    pathAfter.AddArc( p_rect.Right - p_radius, p_rect.Top, p_radius, p_radius, 270, 90 );
                    pathAfter.AddArc( p_rect.Right - p_radius, p_rect.Bottom - p_radius, p_radius, p_radius, 0, 90 );
                    pathAfter.AddLine( p_rect.Right - p_radius, p_rect.Bottom, nSplitStart, p_rect.Bottom );

                    pathAfter.CloseFigure();

                    using ( LinearGradientBrush brushAfter = new LinearGradientBrush( p_rect, Color.White, m_colorAfterSplit, LinearGradientMode.Vertical ) )
                    {
                        p_g.FillPath( brushAfter, pathAfter );
                    }
                    pathAfter.Dispose();

                    // A separate path made of all four corner arcs traces the outline of the whole
                    // bar.
                    GraphicsPath pathAll = new GraphicsPath();
                    pathAll.AddArc( p_rect.Left, p_rect.Top, p_radius, p_radius, 180, 90 );
                    pathAll.AddArc( p_rect.Right - p_radius, p_rect.Top, p_radius, p_radius, 270, 90 );
                    pathAll.AddArc( p_rect.Right - p_radius, p_rect.Bottom - p_radius, p_radius, p_radius, 0, 90 );
                    pathAll.AddArc( p_rect.Left, p_rect.Bottom - p_radius, p_radius, p_radius, 90, 90 );
                    pathAll.CloseFigure();

                    p_g.DrawPath( Pens.Black, pathAll );
                    pathAll.Dispose();
                }
            }
        }
    }
}
