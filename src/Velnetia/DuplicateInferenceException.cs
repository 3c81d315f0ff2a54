/*
 * Exception that reports a duplicate variable ID for an inference; it keeps the optional ID and
 * builds its text in the overridden Message, not through the base constructor.
 */
using System;

namespace Velnetia
{
    /// <summary>
    /// Summary description for DuplicateInferenceException.
    /// </summary>
    public class DuplicateInferenceException : Exception
    {
        private string m_sVariableID = "";

        public DuplicateInferenceException()
        {
        }

        public DuplicateInferenceException(string sVarId)
        {
            m_sVariableID = sVarId;
        }

        public override string Message
        {
            get
            {
                // The parameterless constructor leaves the ID empty, which gives the generic text;
                // an ID of x gives "Duplicate Variable ID x for Inference".
                if (m_sVariableID == "")
                    return "Duplicate Variable ID for Inference";
                return "Duplicate Variable ID " + m_sVariableID + " for Inference";
            }
        }
    }
}
