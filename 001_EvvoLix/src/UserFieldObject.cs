using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class UserFieldObject
    {
        public enum DataTypes
        {
            DATE,
            DURATION,
            NUMERIC,
            COST,
            TEXT,
        }

        public UserFieldObject(string p_sName, UserFieldObject.DataTypes p_eType, bool p_bRequired)
        {
            throw new NotImplementedException();
        }
    }
}
