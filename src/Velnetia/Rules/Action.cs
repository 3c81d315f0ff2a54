using System;

namespace Velnetia.Rules
{
	[Serializable()]
	public class Action
	{
		// Enumeration for the type of Action the action is.
		// each has a different action and must be treated differently.
		public enum ActionType{None, Run, Var, MakeVar, Stop};
		//Store the values to assign
		private string m_sAssignStr = "";
		//Store the values to assign to
		private string m_sTargetStr = "";
		//Store the Variable to assign to and assign value.
		private Variable m_oTargetVar = null;
		private Variable m_oAssignVar = null;
		//Store the element.attribute text if any
		private string m_sID = "";
		public ActionType m_oType = ActionType.None;
		
		public ActionType TypeAction
		{
			get{return m_oType;}
			set{m_oType = value;}
		}
		public string ID
		{
			get{return m_sID;}
			set{m_sID = value;}
		}
		public string AssignString
		{
			get{return m_sAssignStr;}
			set{m_sAssignStr = value;}
		}
		public string TargetString
		{
			get{return m_sTargetStr;}
			set{m_sTargetStr = value;}
		}
		public Variable TargetVariable
		{
			get{return m_oTargetVar;}
			set{m_oTargetVar = value;}
		}
		public Variable AssignVariable
		{
			get{return m_oAssignVar;}
			set{m_oAssignVar = value;}
		}
		public object VariableValue
		{
			set
			{
				m_oTargetVar.StringValue = "" + value;
			}
		}
		public Action()
		{
		}
		//Constructor left for backward compatibility
		public Action(String sTargetValue)
		{
			m_sTargetStr = sTargetValue;
			m_oTargetVar = new Variable("var",sTargetValue);
		}
		public Action(
			String sAssignType, String sTargetValue, String sAssignValue, 
			Action.ActionType oActionType, String sID)
		{
			m_sTargetStr = sTargetValue;
			m_sAssignStr = sAssignValue;
			m_oType = oActionType;
			m_sID = sID;
			m_oTargetVar = new Variable("var", sTargetValue);
			m_oTargetVar.StringValue = "" + sTargetValue;
			m_oAssignVar = new Variable("var", sAssignValue);
			m_oAssignVar.StringValue = sAssignValue;			
		}
		
		public Action(
			String sAssignType, String sTargetValue, IVariableObject oAssignValue, 
			Action.ActionType oActionType, String sID)
		{			
			m_sTargetStr = sTargetValue;
			if(sAssignType.ToLower().CompareTo("object") == 0)
			{
				
				m_oType = oActionType;
				m_sID = sID;
				m_oTargetVar = new Variable("var", sTargetValue);
				m_oTargetVar.StringValue = "" + sTargetValue;
				m_oAssignVar = new Variable("var", oAssignValue);
			}
			else
			{
				m_oType = oActionType;
				m_sID = sID;
				m_oTargetVar = new Variable("var", sTargetValue);
				m_oTargetVar.StringValue = "" + sTargetValue;
				m_oAssignVar = new Variable("var", "" + oAssignValue);
				m_oAssignVar.StringValue = "" + oAssignValue;			
			}
		}
		public bool IsTargetMet(Variable oVar)
		{
			// Compares the variable sent, if it is the same as the
			// Target variable.
			return (m_oTargetVar == oVar);
		} //End of IsTargetMet(Variable) method

		/// <summary>Used to return the software developer of the dll.
		/// </summary>
		/// <returns></returns>
		public string GetDeveloperInfo()
		{
			return "Dana Smith, rulesdev.example - dana.smith@rulesdev.example";
		}
	}
}
