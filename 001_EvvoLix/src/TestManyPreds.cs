using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class TestManyPreds : DCMATest
    {
        public TestManyPreds(CheckerTest.Tests p_eTest) : base(p_eTest)
        {
            throw new NotImplementedException();
        }
    }
}
