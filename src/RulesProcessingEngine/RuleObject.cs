/*
 * Holds one rule: an ID, an optional expression string, an ordered list of actions and an ordered
 * list of nested rules. RulesEngine keeps its rules sorted by CompareTo, resolves a rule's
 * expression before walking its actions, and runs the sub-rules afterwards in list order.
 */
using System;
using System.Collections;

namespace RulesProcessingEngine
{
	public class RuleObject : System.IComparable
	{
		private string			m_sID 			= "";
		private string			m_sExpression	= "";
		private ArrayList		m_oActionList	= new ArrayList();
		private ArrayList		m_oSubRules 	= new ArrayList();

		public RuleObject()
		{
			;
		}


		public RuleObject( string sID, string sExpression )
		{
			m_sID			= sID;
			m_sExpression	= sExpression;
		}


		public void AddAction( Action oAction )
		{
			m_oActionList.Add( oAction );
		}


		public int GetActionCount()
		{
			return m_oActionList.Count;
		}


		/// <summary>
		/// Unlike the sub-rule accessors below, this indexer lets an out-of-range index throw.
		/// </summary>
		public Action this[ int i ]
		{
			get
			{
				return (Action)m_oActionList[i];
			}
			set
			{
				m_oActionList[i] = value;
			}
		}


		public bool HasExpression
		{
			get
			{
				if ( m_sExpression == "" )
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}


		public bool HasSubRules 
		{
			get
			{
				if ( m_oSubRules.Count > 0 )
				{
					return true;
				}
				else
				{
					return false;
				}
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


		public string Expression
		{
			get
			{
				return m_sExpression;
			}
			set
			{
				m_sExpression = value;
			}
		}


		/// <summary>
		/// Taking a plain string lets the engine's binary search compare a stored rule against a
		/// bare ID. Case is ignored, so "Abc" and "ABC" compare equal, and any other argument type
		/// gives -1.
		/// </summary>
		public int CompareTo(object obj)
		{
			if ( obj is RuleObject )
			{
				RuleObject oSecondRule = ( RuleObject )obj;
				return String.Compare( m_sID, oSecondRule.ID, true );
			}
			else if ( obj is String )
			{
				String sID = obj.ToString();
				return String.Compare( m_sID, sID, true );
			}
			else
			{
				return -1;
			}
		}        


		public int AddSubRule( RuleObject oRule )
		{
			return m_oSubRules.Add( oRule );
		}


		public void RemoveRule( int iIndex )
		{
			try
			{
				m_oSubRules.RemoveAt( iIndex );
			}
			catch
			{
				return;
			}
		}


		public int GetSubRuleCount()
		{
			return m_oSubRules.Count;
		}


		/// <summary>
		/// An out-of-range index yields null rather than throwing; RemoveRule and SetRule likewise
		/// do nothing on a bad index.
		/// </summary>
		public RuleObject GetSubRule( int iIndex )
		{
			try
			{
				return ( RuleObject )m_oSubRules[iIndex];
			}
			catch
			{
				return null;
			}
		}


		public void SetRule( int iIndex, RuleObject oRule )
		{
			try
			{
				m_oSubRules[iIndex] = oRule;
			}
			catch
			{
				return;
			}		
		}		
	}
}
