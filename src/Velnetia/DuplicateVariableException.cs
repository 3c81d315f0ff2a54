/*
 * Exception that reports a variable ID which already exists; it holds the optional ID and builds
 * its text in the overridden Message instead of passing it to the base constructor.
 */
using System;

namespace Velnetia
{
    /// <summary>
    /// Duplicate Variable Exception Class.
    /// Summary description for DuplicateVariableException.
    /// </summary>
    public class DuplicateVariableException : Exception
    {
        private string m_sVarId = "";

        public DuplicateVariableException()
        {
        }

        public DuplicateVariableException(string sVarID)
        {
            m_sVarId = sVarID;
        }

        public override string Message
        {
            get
            {
                // An ID of v gives Variable with ID "v" already exists; the empty default gives
                // the generic sentence.
                if (m_sVarId != "")
                    return "Variable with ID \"" + m_sVarId + "\" already exists";

                return "Variable already exists";
            }
        }
    }
}
