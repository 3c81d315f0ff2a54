/*
 * Signals a rule ID that is already in use; Message quotes the ID, or reads "Rule already exists"
 * when the parameterless constructor leaves the ID empty.
 */
using System;

namespace Velnetia.Rules
{
  public class DuplicateRuleIDException : Exception
  {		
    private String m_sRuleId = "";

    public DuplicateRuleIDException() : base()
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
        if (m_sRuleId != "")
          return "Rule with ID \"" + m_sRuleId + "\" already exists";
        else
          return "Rule already exists";
      }
    }
  }
}
