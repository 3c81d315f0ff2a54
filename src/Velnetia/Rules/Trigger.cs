/*
 * Holds three string identifiers and supplies the ordering that the sorted trigger collection
 * searches by: CompareTo accepts a string or another Trigger and compares it against VariableID
 * without regard to case.
 */
namespace Velnetia.Rules
{
	using System;

	/// <summary>
	/// Links a variable to a rule.
	/// </summary>
	[Serializable()]
	public class Trigger : System.IComparable
	{
		#region Member Variables

		private string m_sId = "";
		private string m_sVarID = "";
		private string m_sRuleID = "";

		#endregion

		#region Constructors

		public Trigger()
		{
		}

		public Trigger(string sID, string sVarID, string sRuleID)
		{
			m_sId = sID;
			m_sVarID = sVarID;
			m_sRuleID = sRuleID;
		}

		#endregion

		#region Access Methods

		public string ID
		{
			get
			{
				return m_sId;
			}
			set
			{
				m_sId = value;
			}
		}

		public string VariableID
		{
			get
			{
				return m_sVarID;
			}
			set
			{
				m_sVarID = value;
			}
		}

		public string RuleID
		{
			get
			{
				return m_sRuleID;
			}
			set
			{
				m_sRuleID = value;
			}
		}

		#endregion
		
		#region Utility Methods

		public int CompareTo(object obj)
		{
			if (obj is string)
			{
				// Ignore case!
				string s = (string)obj;
				// The comparison ignores case, so "Rate" and "rate" compare as 0; ID and RuleID
				// take no part in ordering, and any other argument, including null, gives -1.
				return String.Compare(m_sVarID, s, true);
			}
			else if(obj is Trigger)
			{
				Trigger oTrigger = (Trigger)obj;
				return String.Compare(m_sVarID, oTrigger.VariableID, true);
			}
			else
				return -1;
		}

		#endregion

	}
}
