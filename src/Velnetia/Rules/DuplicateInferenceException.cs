/*
 * Signals an inference defined twice for one variable; the overridden Message includes the
 * variable ID, or gives generic text when the ID stays empty, as with the parameterless
 * constructor.
 */
using System;

namespace Velnetia.Rules
{
  public class DuplicateInferenceException : Exception
  {		
    private String m_sVariableID = "";

    public DuplicateInferenceException() : base()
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
        if (m_sVariableID == "")
          return "Duplicate Variable ID for Inference";
        else
          return "Duplicate Variable ID " + m_sVariableID + " for Inference";
      }
    }
  }
}
