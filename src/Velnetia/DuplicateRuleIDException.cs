/*
 * Exception that reports a rule ID which already exists; it carries the optional ID and composes
 * its text in the overridden Message property.
 */
using System;

namespace Velnetia
{
    /// <summary>
    /// Summary description for DuplicateRuleIDException.
    /// </summary>
    public class DuplicateRuleIDException : Exception
    {
        private string m_sRuleId = "";

        public DuplicateRuleIDException()
        {

        }

        public DuplicateRuleIDException(string sRuleID)
        {
            m_sRuleId = sRuleID;
        }

        public override string Message
        {
            get
            {
                // Any non-empty ID is quoted, so R1 gives Rule with ID "R1" already exists; the
                // parameterless constructor keeps the ID empty.
                if (m_sRuleId != "")
                    return "Rule with ID \"" + m_sRuleId + "\" already exists";

                return "Rule already exists";
            }
        }
    }
}
