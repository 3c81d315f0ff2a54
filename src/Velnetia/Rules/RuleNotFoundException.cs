/*
 * Exception for a missing rule; it keeps an optional rule ID and puts it in quotes in the message.
 */
using System;

namespace Velnetia.Rules
{
	[Serializable()]
	public class RuleNotFoundException : Exception
	{
		private string m_sRuleId = "";

		public RuleNotFoundException()
		{
		}
		public RuleNotFoundException(string sRuleID)
		{
			m_sRuleId = sRuleID;
		}
		public override string Message
		{
			get
			{
				// An empty ID, as the parameterless constructor leaves it, gives the plain
				// message.
				if(m_sRuleId != "")
					return "Rule with ID \"" + m_sRuleId + "\" is not found";
				else
					return "Rule not found";
			}
		}
	}
}
