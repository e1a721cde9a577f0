using System;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// A task field chosen in the checker's configuration, stored by its name ("Text5", "Flag3",
    /// "Number2") or "(None)". The field constant is that of the custom field of the same name.
    /// </summary>
    public class ConfigField
    {
        private string m_sName;
        private MSP.PjField m_eField;

        /// <summary>
        /// No field: "(None)".
        /// </summary>
        public ConfigField()
        {
            m_sName = FieldMappingDialog.s_sNone;
        }

        public ConfigField(string p_sName)
            : this()
        {
            MSP.PjCustomField eCustom;
            if (p_sName != null && Enum.TryParse("pjCustomTask" + p_sName.Trim(), true, out eCustom))
            {
                SetField(eCustom);
            }
        }

        private void SetField(MSP.PjCustomField p_eCustom)
        {
            m_eField = (MSP.PjField)(int)p_eCustom;
            m_sName = p_eCustom.ToString().Substring("pjCustomTask".Length);
        }

        public bool IsFlag()
        {
            return m_eField > 0 && m_sName.StartsWith("Flag");
        }

        /// <summary>
        /// The field constant; 0 for "(None)".
        /// </summary>
        public MSP.PjField GetEnum()
        {
            return m_eField;
        }

        /// <summary>
        /// True when the field is set and the task's value is p_sValue, ignoring case and
        /// surrounding blanks; a flag field matches when it is Yes.
        /// </summary>
        public bool Matches(MSP.Task p_task, string p_sValue)
        {
            if (m_eField <= 0)
            {
                return false;
            }
            string sField = (p_task.GetField(m_eField) ?? string.Empty).Trim();
            if (IsFlag())
            {
                return sField.Equals("Yes", StringComparison.OrdinalIgnoreCase) || sField.Equals(TopLevelObject.localFilterYes, StringComparison.OrdinalIgnoreCase);
            }
            return sField.Equals((p_sValue ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return m_sName;
        }
    }
}
