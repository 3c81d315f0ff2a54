using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Threading;

namespace RulesProcessingEngine
{
	/// <summary>
	/// A core class that builds, organizes and executes RuleObject type rules.  This is the
	/// heart of the engine and program.
	/// </summary>
	[LicenseProvider(typeof(LicenseFileProvider))]
	public class RulesEngine : CollectionBase
	{	
		//A delegate type for hooking up change notifications.
		public delegate void RuleEnteredDelegate( RuleObject oRule );
		public event RuleEnteredDelegate RuleEntered;

		//A delegate type for hooking up change notifications.
		public delegate void RuleCompleteDelegate( RuleObject oRule );
		public event RuleCompleteDelegate RuleComplete;
		
		//A delegate type for hooking up change notifications.
		public delegate void VariableChangingDelegate( Variable oVar );
		public event VariableChangingDelegate VariableChanging;

		//A delegate type for hooking up change notifications.
		public delegate void VariableChangedDelegate( Variable oVar );
		public event VariableChangedDelegate VariableChanged;

		//A delegate type for hooking up change notifications.
		public delegate void VariableAddedDelegate( Variable oVar );
		public event VariableAddedDelegate VariableAdded;

		private static	ReaderWriterLock	m_oRWLock			= new ReaderWriterLock(); 
		private int							m_iTimeout			= 1000;
		private bool 						m_bIsPersonal		= true;
		public  static string				m_sAuthCode			= "";

		private License						license = null;
		private string						m_sLicFileLocation	= "";

		private VariableEngine				m_oVarEngine		= new VariableEngine();
		private ExpressionMachine			m_oExprMachine		= new ExpressionMachine();

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public RulesEngine()
		{	
			if ( license != null )
			{
				license.Dispose();
			}

			license = LicenseManager.Validate(typeof(RulesEngine), this);

			if ( license.LicenseKey.CompareTo( "Personal License" ) == 0 )
			{
				m_bIsPersonal = true;
			}
			else
			{
				m_bIsPersonal = false;
			}

			System.Console.WriteLine( "RulesProcessingEngine License: " + license.LicenseKey );
		}


		public string LicenseType()
		{
			return license.LicenseKey;	
		}


		public RulesEngine( string sAuthCode )
		{
			m_sAuthCode = sAuthCode;

			if ( license != null )
			{
				license.Dispose();
			}

			license = LicenseManager.Validate(typeof(RulesEngine), this);

			if ( license.LicenseKey.CompareTo( "Personal License" ) == 0 )
			{
				m_bIsPersonal = true;
			}
			else
			{
				m_bIsPersonal = false;
			}

			System.Console.WriteLine( "RulesProcessingEngine License: " + license.LicenseKey );
		}


		public void AddVariable( Variable oVar )
		{
			if ( m_bIsPersonal )
			{
				if ( m_oVarEngine.Count >= 100 )
				{
					System.Console.WriteLine( "Reached maximum number of Variables for Personal Version" );
				}
				else
				{
					m_oVarEngine.Add( oVar );

					if ( VariableAdded != null )
					{
						VariableAdded( oVar );	
					}
				}
			}
			else
			{
				m_oVarEngine.Add( oVar );

				if ( VariableAdded != null )
				{
					VariableAdded( oVar );	
				}
			}
		}
		

		public Variable GetVariable( string sID )
		{
			return m_oVarEngine[sID];
		}


		public Variable GetVariable( int iIndex )
		{
			return m_oVarEngine[iIndex];
		}

			
		public void SetVariableValue( string sID, object oValue )
		{
			string sTemp  = sID;
			string sAttrb = "";
			if ( sID.IndexOf(".") > 0 )
			{
				sTemp  = sID.Substring( 0, sID.IndexOf(".") );
				sAttrb = sID.Substring( sID.IndexOf(".") + 1 );
			}
			
			Variable oVar = m_oVarEngine[sTemp];
			if( oVar == null ) 
			{
				return;
			}

			if( oVar.VarType == Variable.VariableType.OBJECT ) 
			{
				if ( oVar.HasA( sAttrb ) ) 
				{
					m_oVarEngine[sTemp].SetAttribute( sAttrb, oValue );
					if ( this.VariableChanged != null )
					{
						this.VariableChanged( m_oVarEngine[sTemp] );
					}
				}

				return;
			}

			if( this.VariableChanging != null ) 
			{
				this.VariableChanging( oVar );
			}

			string sActualID = m_oVarEngine[sTemp].ID;
			m_oVarEngine[sTemp] = new Variable( sActualID, "" + oValue );
		
			if( this.VariableChanged != null ) 
			{
				this.VariableChanged( m_oVarEngine[sTemp] );
			}		
		}


		public void SetVariableValue( int iIndex, object oValue )
		{
			string sID = m_oVarEngine[iIndex].ID;
			m_oVarEngine[iIndex] = new Variable( sID, "" + oValue );
		}

		public bool VariableExists( Variable oVar )
		{
			return m_oVarEngine.Contains( oVar );
		}


		public void RunRule( string sID )
		{
			RuleObject oRule = Find( sID );
			if ( oRule != null )
			{
				RunRule( oRule );
			}
		}


		private void RunRule( RuleObject oRule )
		{		
			//Did we pass a RuleObject?
			if ( oRule != null )
			{				
				//Should we notify the engine a rule has been entered.
				if( this.RuleEntered != null )
				{
					this.RuleEntered( oRule );
				}
			
				bool bContinue = true;

				//does this have an expression.. shouldn't but can
				if ( oRule.HasExpression )
				{
					bContinue = false;
					m_oExprMachine.Resolve( oRule.Expression, m_oVarEngine );
				}
				else
				{
					bContinue = true;
				}

				//get action list
				int iCount = oRule.GetActionCount();
			
				//is it true our previous action will let us continue
				string strResult = m_oExprMachine.StringResult;
				for( int i = 0; i < iCount; i++ )
				{
					//Get the action
					Action oAction = oRule[i];

					//Resolve expression
					m_oExprMachine.Resolve( oAction.TargetVariable.StringValue, m_oVarEngine );

					//Did we reach the result?
					if ( m_oExprMachine.StringResult.CompareTo( strResult ) == 0 || bContinue ) 
					{
						if ( oRule[i].TypeAction == Action.ActionType.Stop )
						{
							break;
						}
                        else if ( oRule[i].TypeAction == Action.ActionType.MakeVar )
						{
							if( oAction.AssignVariable.VarType == Variable.VariableType.OBJECT ) 
							{
								Variable oVarM = new Variable( oAction.ID, (IVariableObject)oAction.AssignVariable.ObjectValue );
								if ( this.VariableAdded != null )
								{
									this.VariableAdded( oVarM );	
								}

								m_oVarEngine.Add( oVarM );
							}
							else 
							{
								m_oExprMachine.Resolve( oAction.AssignVariable.StringValue, m_oVarEngine );
							
								Variable oVarM = new Variable(  oAction.ID,  m_oExprMachine.StringResult );
								if ( this.VariableAdded != null )
								{
									this.VariableAdded( oVarM );	
								}

								m_oVarEngine.Add( oVarM );							
							}
						}
						else if ( oRule[i].TypeAction == Action.ActionType.Var )
						{
							string sID = oRule[i].ID;
							string sTemp = sID;

							//Does the assignment have an attribute?
							if ( sID.IndexOf(".") > 0 )
							{
								//yes, take only what we need to see 
								//if the variable exists.
								sTemp = sID.Substring( 0, sID.IndexOf(".") );
							}

							Variable oVar = m_oVarEngine[sTemp];

							//Does the variable exist, if so then set it's value
							if( oVar != null ) 
							{
								m_oExprMachine.Resolve( oAction.AssignVariable.StringValue, m_oVarEngine );
								SetVariableValue( oRule[i].ID, m_oExprMachine.StringResult );
							}
							else
							{	
								m_oExprMachine.Resolve( oAction.AssignVariable.StringValue, m_oVarEngine );
								Variable oVarM = new Variable(  oAction.ID,  m_oExprMachine.StringResult );
								if ( this.VariableAdded != null )
								{
									this.VariableAdded( oVarM );	
								}

								m_oVarEngine.Add( oVarM );
							}
						}
						else if ( oRule[i].TypeAction == Action.ActionType.Run )
						{
							RunRule( oRule[i].ID );
						}
					}
				}

				//Does this rule also have sub rules, is so execute them now.
				if ( oRule.HasSubRules )
				{
					for( int i = 0; i < oRule.GetSubRuleCount(); i++ )
					{
						RuleObject oRunRule = oRule.GetSubRule( i );
						RunRule( oRunRule );
					}
				}

				//Should we notify the engine a rule has been completed.
				if( this.RuleComplete != null )
				{
					this.RuleComplete( oRule );
				}
			}
		}


		public void Add( RuleObject oRule )
		{
			m_oRWLock.AcquireWriterLock( m_iTimeout );
			try
			{
				if ( m_bIsPersonal )
				{
					if ( this.List.Count >= 30 )
					{
						System.Console.WriteLine( "Reached maximum number of Rules for Personal Version" );
						return;
					}
				}

				int iIndex = FindIndexOf( oRule.ID );

				//Ok, is Rule not added, if so then add else copy
				if ( iIndex < 0 )
				{
					RuleObject oCurrentRule = new RuleObject();
					int upper				  = this.List.Count;		
					int lower				  = -1 ;

					while (upper - lower > 1) 
					{   
						int mid = (lower + upper) / 2;   
						oCurrentRule = ( RuleObject )this.List[mid];
						
						if ( oCurrentRule.CompareTo( oRule.ID ) < 0 ) 
						{ 
							lower = mid; 
						}						
						else 
						{ 
							upper = mid; 
						}            
					}
					if ( lower < 0 ) 
					{ 
						lower = 0;
					}

					this.List.Insert( upper, oRule );
				}
				else
				{		
					this.List[iIndex] = oRule;
				}			
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		}


		public void AddAll( ArrayList oArrayList )
		{			
			m_oRWLock.AcquireWriterLock( m_iTimeout );
			try
			{
				for( int i=0; i < oArrayList.Count; i++ )
				{
					object oRule = oArrayList[i];
					if ( oRule is RuleObject )
					{
						Add( (RuleObject)oRule );
					}
				}
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		}

	
		public void Insert( int index, RuleObject oRule )
		{
			m_oRWLock.AcquireWriterLock( m_iTimeout );
			try
			{	
				this.List.Insert( index, oRule );
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		}


		public void Remove( RuleObject oRule )
		{
			m_oRWLock.AcquireWriterLock( m_iTimeout );
			try
			{	
				this.List.Remove( oRule );
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		}
		

		public bool Contains( RuleObject oRule )
		{
			m_oRWLock.AcquireReaderLock( m_iTimeout );
			try
			{	
				return List.Contains( oRule );
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock(); 
			}
		}
		

		public int IndexOf( RuleObject oRule )
		{
			m_oRWLock.AcquireReaderLock( m_iTimeout );
			try
			{	
				return List.IndexOf( oRule );
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock(); 
			}
		}


		public void CopyTo( RuleObject[] array, int index )
		{	
			m_oRWLock.AcquireWriterLock( m_iTimeout );
			try
			{
				List.CopyTo( array, index );
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		}


		public RuleObject this[ int index ]  
		{
			get  
			{
				m_oRWLock.AcquireReaderLock( m_iTimeout );
				try	
				{	
					return (RuleObject)List[index];
				}
				finally
				{
					m_oRWLock.ReleaseReaderLock();
				}
			}
			set  
			{
				m_oRWLock.AcquireWriterLock( m_iTimeout );
				try	
				{	
					List[index] = value; 
				}
				finally
				{
					m_oRWLock.ReleaseWriterLock();
				}
			}	
		}


		public RuleObject this[ string sID ]  
		{
			get  
			{
				return Find( sID );			
			}
			set  
			{
				int iIndex = FindIndexOf( sID );
				if ( iIndex >= 0 )
				{	
					List[iIndex] = value; 
				}
			}	
		}


		public VariableEngine VarEngine
		{
			set
			{
				m_oVarEngine = value;
			}
		}

		
		public string LicenseFileLocation 
		{
			set
			{
				m_sLicFileLocation = value;
			}
		}



		/// <summary>
		/// Find and return the RuleObject for the specified string.  If the string is not found, then null is returned.
		/// <remarks>
		///Knowing which object is the target of the find operation, will enhance performance because a cast to a string only has to happen one time, or not at all if a type found is not a string.
		/// This method uses a binary search method to increase performance and reduce system overhead when a large list is to be searched.
		/// <p><b>Note:</b> The objects contained in the list must already implement the <see cref="IComparable">IComparable</see> interface.</p>
		/// </remarks>
		/// </summary>
		/// <param name="strTarget">
		/// A string to search for.  This string is the value that will be compared with the string value of the object in the list.
		/// </param>
		/// <returns>
		/// Returns the corresponding object or null if not found.
		/// </returns>
		public RuleObject Find( string strTarget )
		{
			m_oRWLock.AcquireReaderLock( m_iTimeout );
			try
			{
				if ( List.Count <= 0 )
				{
					return null;
				}
				else if ( List.Count == 1 && ((RuleObject)List[0]).CompareTo( strTarget ) == 0 )
				{
					return (RuleObject)List[0];
				}

				//initialize the return value
				RuleObject oReturnVal = new RuleObject();
			
				//temp variable to store the current object
				RuleObject oCurrentRule = new RuleObject();

				//set first vals
				int upper		 = List.Count;		
				int lower		 = -1 ;					 
		
				while (upper - lower > 1) 
				{   
					int mid = (lower + upper) / 2;   
					oCurrentRule = (RuleObject)List[mid];

					if ( oCurrentRule.CompareTo( strTarget ) < 0 ) 
					{ 
						lower = mid; 
					}					
					else 
					{ 
						upper = mid; 
					}            
				}

				//ok, did we find it?	
				if ( upper == List.Count )
				{
					return null;
				}

				oReturnVal = (RuleObject)List[upper];

				if ( oReturnVal.CompareTo( strTarget ) != 0 )
				{		
					return null;
				}
				else
				{
					return oReturnVal;
				}
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock(); 
			}
		}


		/// <summary>
		/// Find and return the RuleObject for the specified string.  If the string is not found, then null is returned.
		/// <remarks>
		///Knowing which object is the target of the find operation, will enhance performance because a cast to a string only has to happen one time, or not at all if a type found is not a string.
		/// This method uses a binary search method to increase performance and reduce system overhead when a large list is to be searched.
		/// <p><b>Note:</b> The objects contained in the list must already implement the <see cref="IComparable">IComparable</see> interface.</p>
		/// </remarks>
		/// </summary>
		/// <param name="strTarget">
		/// A string to search for.  This string is the value that will be compared with the string value of the object in the list.
		/// </param>
		/// <returns>
		/// Returns the corresponding index of the object found or null (-1) if not found.
		/// </returns>
		public int FindIndexOf( string strTarget )
		{
			m_oRWLock.AcquireReaderLock( m_iTimeout );
			try
			{
				if ( List.Count <= 0 )
				{
					return -1;
				}

				//initialize the return value
				RuleObject oReturnVal = new RuleObject();
			
				//temp variable to store the current object
				RuleObject oCurrentRule = new RuleObject();

				//set first vals
				int upper		 = List.Count;		
				int lower		 = -1 ;					 
		
				while (upper - lower > 1) 
				{   
					int mid = (lower + upper) / 2;   
					oCurrentRule = (RuleObject)List[mid];

					if ( oCurrentRule.CompareTo( strTarget ) < 0 ) 
					{ 
						lower = mid; 
					}					
					else 
					{ 
						upper = mid; 
					}            
				}

				//added this to adjust the strange behavior observed.
				if ( lower < 0 )
				{
					lower = 0;
				}
			
				//add exception, when future total value is > 
				//current list
				if ( upper == List.Count )
				{
					return -1;
				}

				oReturnVal = (RuleObject)List[upper];

				if ( oReturnVal.CompareTo( strTarget ) > 0 )
				{
					return -1;
				}
				else if ( oReturnVal.CompareTo( strTarget ) == 0 )
				{
					return upper;
				}				
				else
				{		
					return lower;
				}
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock(); 
			}
		}


		public string GetDeveloperInfo()
		{
			return "John Doe, Velnetia.example - john.doe@mail.example";
		}
    }
}
