/*
 * Signals a variable ID that is already in use; Message quotes the ID, or gives generic text when
 * the parameterless constructor leaves the ID empty.
 */
using System;

namespace Velnetia.Rules
{
  public class DuplicateVariableException : Exception
  {		
		private String m_sVarId = "";

    public DuplicateVariableException() : base()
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
        if (m_sVarId != "")
          return "Variable with ID \"" + m_sVarId + "\" already exists";
        else
          return "Variable already exists";
      }
    }
  }
}
