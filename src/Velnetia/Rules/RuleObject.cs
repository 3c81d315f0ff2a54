using System;
using System.Text;
using System.Collections;
using System.Data;

namespace Velnetia.Rules
{
	/// <summary>A serializable object to hold rule information.  A Rule is a container
	/// for Expressions and Assignment Statements.  A single rule must have an expression
	/// to be executed, however assignment statements do not have to be included. Rules can
	/// contain sub rules and so forth.
	/// </summary>
	[Serializable()]
	public class RuleObject : IComparable
	{
		public bool HasExpression 
		{ 
			get 
			{
				if(m_sExpression == "")
					return false;
				else
					return true;
			}
		}
		public bool UseInferencing
		{
			get
			{
				return m_bUseInferencing;
			}
			set
			{
				m_bUseInferencing = value;
				//Set all the sub rules to use inferencing
				foreach (RuleObject o in m_oSubRules)
				{
					o.UseInferencing = value;
				}
				
			}
		}
		public bool HasSubRules
		{
			get
			{
				return m_oSubRules.HasRules;
			}
		}
		public String ID
		{
			get {return m_sID;}
			set {m_sID = value;}
		}

		public String Expression
		{
			get {return m_sExpression;}
			set {m_sExpression = value;}
		}

		public RuleObject ParentRuleObject
		{
			get{return m_oParentRule;}
			set{m_oParentRule = value;}
		}
		
		//Data members to hold the action list for the rule
		private string m_sID = "";
		private string m_sExpression = "";
		private ArrayList m_oActionList = new ArrayList();
		//Collection of sub rules
		private SubRulesCollection m_oSubRules = new SubRulesCollection();
		private bool m_bUseInferencing = false;
		private RuleObject m_oParentRule = null;
		
		public RuleObject()
		{}
		
		public RuleObject(string sID, string sExpression)
		{
			m_sID = sID;
			m_sExpression = sExpression;
		}
		
		public string GetPathID()
		{
			//Build the Path ID from the current rule up thru it parents.
			//Used to simplify debugging with inferred rules.
			if(m_oParentRule != null)
			{
				StringBuilder sPath = new StringBuilder();
				RuleObject oRule = m_oParentRule;
				while(oRule != null)
				{
					sPath.Insert(0, oRule.ID + ".");
					oRule = oRule.ParentRuleObject;
				}
				sPath.Append(m_sID);
				return sPath.ToString();
			}
			else
				return m_sID; 
		}
		
		public void AddAction(Action oAction)
		{
			m_oActionList.Add(oAction);
		} //End of AddAction(Action) method
		
		public int GetActionCount()
		{
			return m_oActionList.Count;
		} //End of GetActionCount() method
		
		public Action this [int i]
		{
			get {return (Action)m_oActionList[i];}
			set {m_oActionList[i] = value;}
		}
							
		public int CompareTo(object obj)
		{
			if(obj is RuleObject)
			{
				RuleObject oRInfo = (RuleObject) obj;
				return String.Compare(m_sID, oRInfo.ID, true);
			}
			else if(obj is string)
			{
				string sRId = obj.ToString();
				return String.Compare(m_sID, sRId, true);
			}
			return -1;
		}
		public void AddSubRule(RuleObject oRule)
		{
			oRule.ParentRuleObject = this;
			oRule.UseInferencing = m_bUseInferencing;
			m_oSubRules.Add(oRule);
		}
		public void RemoveRule(int iIndex)
		{
			try
			{
				m_oSubRules.RemoveAt(iIndex);
			}
			catch(ArgumentOutOfRangeException)
			{
				throw new RuleNotFoundException();
			}
		}
		
		public int GetSubRuleCount()
		{
			return m_oSubRules.Count;
		}
		public RuleObject GetSubRule(int iIndex)
		{
			RuleObject oRule;
			oRule = m_oSubRules[iIndex];
			if(oRule != null)
				return oRule;
			else
				throw new RuleNotFoundException();
			
		}
		public RuleObject GetSubRule(string sRuleID)
		{
			RuleObject oRule;
			oRule = m_oSubRules[sRuleID];
			if(oRule != null)
				return oRule;
			else
				throw new RuleNotFoundException();	
		}
		public void SetRule(int iIndex, RuleObject oRule)
		{
			RuleObject oERule = m_oSubRules[iIndex];
			if(oRule != null)
				m_oSubRules[iIndex] = oRule;
			else
				throw new RuleNotFoundException();
		}
		public void SetRule(string sRuleID, RuleObject oRule)
		{
			RuleObject oERule = m_oSubRules[sRuleID];
			if(oRule != null)
				m_oSubRules[sRuleID] = oRule;
			else
				throw new RuleNotFoundException();
		}
	}
}
