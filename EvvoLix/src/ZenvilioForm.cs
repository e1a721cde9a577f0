using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Base form with proportional layout. A derived form calls InitializeZenvilioForm after its
    /// InitializeComponent; the form's client size at that moment is the reference size, and
    /// AddZenvilioControls names the controls that follow a resize. Each control gets fractions of
    /// the change in client width and height added to its left, top, width and height.
    /// </summary>
    public class ZenvilioForm : Form
    {
        /// <summary>
        /// One control, its bounds at the reference size and the fractions of the size change
        /// applied to left, top, width and height.
        /// </summary>
        private class ZenvilioControl
        {
            public Control m_control;
            public Rectangle m_rectOriginal;
            public double m_dX;
            public double m_dY;
            public double m_dWidth;
            public double m_dHeight;
        }

        private List<ZenvilioControl> m_listControls;
        private Size m_sizeOriginal;

        /// <summary>
        /// Overridden by each form to add its resizing controls through AddGeneral and the
        /// bottom button methods.
        /// </summary>
        protected virtual void AddZenvilioControls()
        {
        }

        /// <summary>
        /// Takes the current client size as the reference size, collects the resizing controls
        /// and follows every later size change.
        /// </summary>
        protected void InitializeZenvilioForm()
        {
            m_sizeOriginal = this.ClientSize;
            m_listControls = new List<ZenvilioControl>();
            AddZenvilioControls();
            // The form cannot shrink below the size it was designed for.
            this.MinimumSize = this.Size;
            this.SizeChanged += new EventHandler(ZenvilioForm_SizeChanged);
        }

        private void ZenvilioForm_SizeChanged(object sender, EventArgs e)
        {
            ResizeZenvilioForm();
        }

        /// <summary>
        /// Places every resizing control for the current client size. The placement depends only
        /// on the size, so calling it more than once does no harm.
        /// </summary>
        protected void ResizeZenvilioForm()
        {
            if (m_listControls == null || this.WindowState == FormWindowState.Minimized)
                return;
            int nDeltaWidth = this.ClientSize.Width - m_sizeOriginal.Width;
            int nDeltaHeight = this.ClientSize.Height - m_sizeOriginal.Height;
            this.SuspendLayout();
            foreach (ZenvilioControl zc in m_listControls)
            {
                Rectangle rect = zc.m_rectOriginal;
                zc.m_control.SetBounds(rect.X + (int)(zc.m_dX * nDeltaWidth),
                    rect.Y + (int)(zc.m_dY * nDeltaHeight),
                    Math.Max(0, rect.Width + (int)(zc.m_dWidth * nDeltaWidth)),
                    Math.Max(0, rect.Height + (int)(zc.m_dHeight * nDeltaHeight)));
            }
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Adds a control that moves by p_dX and p_dY of the change in client width and height and
        /// grows by p_dWidth and p_dHeight of it.
        /// </summary>
        protected void AddGeneral(Control p_control, double p_dX, double p_dY, double p_dWidth, double p_dHeight)
        {
            ZenvilioControl zc = new ZenvilioControl();
            zc.m_control = p_control;
            zc.m_rectOriginal = p_control.Bounds;
            zc.m_dX = p_dX;
            zc.m_dY = p_dY;
            zc.m_dWidth = p_dWidth;
            zc.m_dHeight = p_dHeight;
            m_listControls.Add(zc);
        }

        /// <summary>
        /// A button that keeps its distance to the left and bottom edges.
        /// </summary>
        protected void AddBottomLeftButton(Button p_button)
        {
            AddGeneral(p_button, 0.0, 1.0, 0.0, 0.0);
        }

        /// <summary>
        /// A button that keeps its distance to the right and bottom edges.
        /// </summary>
        protected void AddBottomRightButton(Button p_button)
        {
            AddGeneral(p_button, 1.0, 1.0, 0.0, 0.0);
        }
    }
}
