using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public abstract class DCMATest : CheckerTest
    {
        protected DCMATest(CheckerTest.Tests p_eTest) : base(p_eTest)
        {
            throw new NotImplementedException();
        }

        protected DurationObject GetSlackAsDurationObject(MSP.Task p_task)
        {
            throw new NotImplementedException();
        }
    }
}
