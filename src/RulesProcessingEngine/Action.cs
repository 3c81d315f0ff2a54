/*
 * Holds one rule action: an ActionType, an ID string, and two Variable objects, a target and an
 * assigned value, each created with the name "var". Constructors build both variables from
 * strings. When the assign type is "object" in any letter case, the assigned IVariableObject is
 * wrapped as it is; otherwise it is stored as text. IsTargetMet and the VariableValue setter work
 * on the target variable.
 */
using System;

namespace RulesProcessingEngine
{
	/// <summary>
	/// A core class that describes a single action that 
	/// can be executed against the RulesEngine object.
	/// </summary>
	public class Action
	{
		/// <summary>
		/// The numbers are set explicitly, so casting an ActionType to or from int gives exactly
		/// these values.
		/// </summary>
		public enum ActionType : int
		{
			None = 0,
			Run  = 1,
			Var  = 2,
			MakeVar = 3,
			Stop = 4
		};

		private Variable		m_oTargetVar 	= null;
		private Variable		m_oAssignVar 	= null;
		private string			m_sID			= "";
		
		/// <summary>
		/// Public field that TypeAction also reads and writes; it stays None unless a constructor
		/// or caller sets it.
		/// </summary>
		public ActionType		m_oType			= Action.ActionType.None;

		public Action()
		{
			;
		}


		/// <summary>
		/// Only the target is set here, so the type stays None, the ID stays empty and
		/// AssignVariable stays null.
		/// </summary>
		public Action( string sTargetValue )
		{
			m_oTargetVar = new Variable( "var", sTargetValue );
		}


		public Action ( string sAssignType, string sTargetValue, string sAssignValue, ActionType oActionType, string sID )
		{		
			m_oType				= oActionType;
			m_sID				= sID;

			m_oTargetVar 		= new Variable( "var", sTargetValue );
			// Concatenating with "" stores an empty string instead of null when sTargetValue is
			// null.
			m_oTargetVar.StringValue= "" + sTargetValue;
												
			m_oAssignVar 		= new Variable( "var", sAssignValue );
			m_oAssignVar.StringValue= sAssignValue;
		}


		public Action ( string sAssignType, string sTargetValue, IVariableObject oAssignValue, ActionType oActionType, string sID )
		{		
			// ToLower is called on sAssignType, so a null assign type throws before any field is
			// set.
			if ( sAssignType.ToLower().CompareTo( "object" ) == 0 )
			{
				m_oType				= oActionType;
				m_sID				= sID;

				m_oTargetVar 		= new Variable( "var", sTargetValue );
				m_oTargetVar.StringValue= "" + sTargetValue;
												
				m_oAssignVar 		= new Variable( "var", oAssignValue );
			}
			else
			{
				m_oType				= oActionType;
				m_sID				= sID;

				m_oTargetVar 		= new Variable( "var", sTargetValue );
				m_oTargetVar.StringValue= "" + sTargetValue;

				// "" + oAssignValue stores the object's ToString text, or an empty string when the
				// object is null.
				m_oAssignVar		= new Variable( "var", "" + oAssignValue );
				m_oAssignVar.StringValue= "" + oAssignValue;
			}		
		}


		public bool IsTargetMet( Variable oVar )
		{
			// The result depends on how Variable defines ==, not on comparing StringValue text
			// here.
			return m_oTargetVar == oVar;
		}


		public ActionType TypeAction
		{
			get
			{
				return m_oType;
			}
			set
			{
				m_oType = value;
			}
		}


		public string ID
		{
			get
			{
				return m_sID;
			}
			set
			{
				m_sID = value;
			}
		}
		
	
		public Variable TargetVariable
		{
			get
			{
				return m_oTargetVar;
			}
			set
			{
				m_oTargetVar = value;
			}			
		}


		public Variable AssignVariable
		{
			get
			{
				return m_oAssignVar;
			}
			set
			{
				m_oAssignVar = value;
			}			
		}
		

		/// <summary>
		/// Write-only. Any value is stored as text, so 5 becomes "5". It throws if the target is
		/// null, as it is after the parameterless constructor.
		/// </summary>
		public object VariableValue
		{		
			set 
			{
				m_oTargetVar.StringValue = "" + value;
			}
		}


		public string GetDeveloperInfo()
		{
			return "John Doe, Velnetia.example - john.doe@mail.example";
		}
	}
}
