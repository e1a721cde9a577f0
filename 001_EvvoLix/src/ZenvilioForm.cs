using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class ZenvilioForm : Form
    {
        protected virtual void AddZenvilioControls()
        {
            throw new NotImplementedException();
        }

        protected void InitializeZenvilioForm()
        {
            throw new NotImplementedException();
        }

        protected void ResizeZenvilioForm()
        {
            throw new NotImplementedException();
        }

        protected void AddGeneral(Control p_control, double p_dX, double p_dY, double p_dWidth, double p_dHeight)
        {
            throw new NotImplementedException();
        }

        protected void AddBottomLeftButton(Button p_button)
        {
            throw new NotImplementedException();
        }

        protected void AddBottomRightButton(Button p_button)
        {
            throw new NotImplementedException();
        }
    }
}
