/*
 * Exception raised when no inference exists for a variable; it keeps the optional variable ID and
 * builds its text from that ID each time Message is read.
 */
using System;

namespace Velnetia
{
    /// <summary>
    /// Summary description for InferenceNotFoundException.
    /// </summary>
    public class InferenceNotFoundException : Exception
    {
        private string m_sVarId = "";

        public InferenceNotFoundException()
        {
        }

        public InferenceNotFoundException(string sVariableID)
        {
            m_sVarId = sVariableID;
        }

        public override string Message
        {
            get
            {
                // The empty default gives the generic text; an ID of v gives "Inference for
                // Variable v was not found."
                if (m_sVarId == "")
                    return "Inference was not found.";

                return "Inference for Variable " + m_sVarId + " was not found.";
            }
        }
    }
}
