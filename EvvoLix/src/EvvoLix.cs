using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// The generic date type. Used for things that are not B/L, start, or finish dates.
    /// </summary>
    public class GenericDateObject : DateObject
    {
        public GenericDateObject(Object dt) : base(dt)
        { }

        public override string EmptyString()
        {
            return MSPDataAccess.NotAvailableStringLocal;
        }
    }

    /// <summary>
    /// A class representing a B/L date.
    /// </summary>
    public class BLDateObject : DateObject
    {
        public BLDateObject(Object dt) : base(dt)
        { }

        public override string EmptyString()
        {
            // Unlike the other date types, a missing baseline gets its own wording rather than the
            // shared not-available text.
            return "B/L missing";
        }
    }

    /// <summary>
    /// A class representing a start date.
    /// </summary>
    public class StartDateObject : DateObject
    {
        public StartDateObject(Object dt) : base(dt)
        { }

        public override string ToString()
        {
            // The " (S)" marker is appended to whatever the base returns, including the
            // missing-date text, so the marker shows even when no date is set.
            return base.ToString() + " (S)";
        }

        public override string EmptyString()
        {
            return MSPDataAccess.NotAvailableStringLocal;
        }
    }

    /// <summary>
    /// A class representing a finish date.
    /// </summary>
    public class FinishDateObject : DateObject
    {
        public FinishDateObject(Object dt)
            : base(dt)
        { }

        public override string ToString()
        {
            return base.ToString() + " (F)";
        }

        public override string EmptyString()
        {
            return MSPDataAccess.NotAvailableStringLocal;
        }
    }

    /// <summary>
    /// A class representing a target date, labelled with its type.
    /// </summary>
    public class TargetDateObject : DateObject
    {
        private String m_sType;     // The type of target we are.

        public TargetDateObject(String p_sType, Object dt) : base(dt)
        {
            // Not checked here; a null type prints as an empty label before the date.
            m_sType = p_sType;
        }

        public override string ToString()
        {
            // The label always comes first, even when base.ToString() falls back to the
            // missing-date text, so a caller can still tell which target is absent.
            return m_sType + " " + base.ToString();
        }

        public override string EmptyString()
        {
            return MSPDataAccess.NotAvailableStringLocal;
        }
    }
}
