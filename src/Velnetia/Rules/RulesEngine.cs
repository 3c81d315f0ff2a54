using System;
using System.Collections;

namespace Velnetia.Rules
{
	/// <summary>Inference Engine or Rule Inferencing. </summary>
	[Serializable()]
	public class RulesEngine : CollectionBase
	{
		public delegate void RuleEnteredDelegate(RuleObject oRule);
		public event RuleEnteredDelegate RuleEntered;
		public delegate void RuleCompleteDelegate(RuleObject oRule);
		public event RuleCompleteDelegate RuleComplete;
		public delegate void VariableChangingDelegate(Variable oVar);
		public event VariableChangingDelegate VariableChanging;
		public delegate void VariableChangedDelegate(Variable oVar);
		public event VariableChangedDelegate VariableChanged;
		public delegate void VariableAddedDelegate(Variable oVar);
		public event VariableAddedDelegate VariableAdded;
		static private System.Threading.ReaderWriterLock m_oRWLock = new System.Threading.ReaderWriterLock();
		private int m_iTimeout = 1000; //Milliseconds
		/// <summary>Authorization code that the LicenseFileProvider falls back on when
		/// the registry holds no key.</summary>
		public static string m_sAuthCode = "";
		//Signals to the rule collection that if a rule is added it should be evaluated
		//for inferring.
		private bool m_bUseInferencing = false;

		//Maps each variable to the rules that depend on it.
		private InferenceCollection m_oInferences = new InferenceCollection();
		private VariableEngine m_oVarEngine = new VariableEngine();
		private ExpressionMachine m_oExprMachine = new ExpressionMachine();		
		private TriggerCollection m_oTriggers = new TriggerCollection();
		public VariableEngine VarEngine
		{
			set{m_oVarEngine = value;}
		}
		public bool UseInferencing
		{
			get{return m_bUseInferencing;}
			set{m_bUseInferencing = value;}
		}
		
		/// <summary>Default constructor. </summary>
		public RulesEngine()
		{
		}
		
		/// <summary>Allows the user to add a Trigger to the RuleEngine.  Please see
		/// Trigger for more information on the upper and lower bounds of the 
		/// Trigger condition.</summary>
		/// <param name="oTrigger">Trigger Object.</param>
		public void AddTrigger(Trigger oTrigger)
		{
			m_oTriggers.Add(oTrigger);
		} //End of AddTrigger(Trigger) method

		/// <summary>Allows the user to add a Trigger to the RuleEngine.  Please see
		/// Trigger for more information on the upper and lower bounds of the 
		/// Trigger condition.</summary>
		/// <param name="sTriggerId">Trigger Id.</param>
		/// <param name="sVarID">Variable to monitor</param>
		/// <param name="sRuleID">Rule to run.</param>
		/// <seealso cref="Trigger"/>
		public void AddTrigger(string sTriggerId, string sVarID, string sRuleID)
		{
			Trigger oTrigger = new Trigger(sTriggerId, sVarID, sRuleID);
			m_oTriggers.Add(oTrigger);
		} //End of AddTrigger(string,string,string) method

		/// <summary>Add a Variable to the Rule Engine variable collection.  This
		/// variable collection is sent to each Expression and Action for evaluation.
		/// In addition, the collection is maintained by the RuleEngine itself
		/// so that the Variables can be manipulated as more of them are needed or
		/// updates are made to values.</summary>
		/// <param name="oVar">Variable to add to the collection.</param>
		/// <exception cref="DuplicateVariableException"/>
		/// <see cref="VariableEngine"/>
		public void AddVariable(Variable oVar)
		{		
			if(m_oVarEngine.Contains(oVar))
				throw new DuplicateVariableException(oVar.ID);				
			
			m_oVarEngine.Add(oVar);
			if(VariableAdded != null) VariableAdded(oVar);					
		} //End of AddVariable(Variable) method
		/// <summary>Number of Variable in the RulesEngine collection.
		/// </summary>
		/// <returns>Count of the number of variable in the RulesEngine.
		/// </returns>
		public int GetVariableCount()
		{
			return m_oVarEngine.Count;
		} //End of GetVariableCount() method
		/// <summary>Allows the user to get a specific Variable out of the variable collection.</summary>
		/// <param name="sID">The Variable ID to get the reference for.</param>
		public Variable GetVariable(string sID)
		{	
			Variable oVar = m_oVarEngine[sID];
			if(oVar == null)
				throw new VariableNotFoundException(sID);
			return oVar;
		} //End of GetVariable(string) method
		/// <summary>Allows the user to get a specific Variable out of the variable collection
		/// by indexing the underlying collection.</summary>
		/// <param name="iIndex">The index of the variable in the collection.</param>
		public Variable GetVariable(int iIndex)
		{
			Variable oVar = m_oVarEngine[iIndex];
			if(oVar == null)
				throw new VariableNotFoundException(" at Index " + iIndex + " ");
			return oVar;
		} //End of GetVariable(int) method
		/// <summary>Allows the user to (re)assign a specific Variable's value. 
		/// Assigning the variable allows the RuleEngine to know that Variable and any
		/// rules that use it have been updated. NOTE: This method also distinguishes
		/// between simple variables and variables with attributes.</summary>
		/// <param name="sID">The ID string of the variable to set.</param>
		/// <param name="oValue">The Value to set the Variable to.</param>
		public void SetVariableValue(string sID, object oValue)
		{
			// Chech to see if the ID has an attribute to set.
			string sRealID = sID;
			string sAttribute = "";
			if(sID.IndexOf(".") > 0)
			{
				sRealID = sID.Substring(0,sID.IndexOf("."));
				sAttribute = sID.Substring(sID.IndexOf(".") + 1);
			}
			Variable v = m_oVarEngine[sRealID];
			if(v == null) 
				throw new VariableNotFoundException(sRealID); //Get out we didnt find it
			if(v.VarType == Variable.VariableType.OBJECT)
			{
				//Check that it has such an attribute
				if(v.HasA(sAttribute))
				{
					m_oVarEngine[sRealID].SetAttribute(sAttribute, oValue);
					Variable tmpVar = m_oVarEngine[sRealID];
					if(VariableChanged != null && tmpVar != null)
					{
						VariableChanged(m_oVarEngine[sRealID]);
					}
					CheckTrigger(sRealID);
				}
				//End of if Has Attribute
			}
			else
			{
				//Issue the OnVariableChanging event
				if(VariableChanging != null && v != null)
				{
					VariableChanging(v);
				}
				string sOldID = m_oVarEngine[sRealID].ID;
				//Set the value of the Variable
				m_oVarEngine[sRealID] = new Variable(sOldID, "" + oValue);
				//Get the reference to what we just set so when the event is issued
				//its the same as the event being fired from another program instance.
				Variable tmpVar = m_oVarEngine[sRealID];
				//Issue the OnVariableChanged Event
				if(VariableChanged != null && tmpVar != null)
				{
					VariableChanged(m_oVarEngine[sRealID]);
				}
				CheckTrigger(sRealID);
			} //End of if variable attribute or object type
		} //End of SetVariableValue(string, object) method
		
		/// <summary>Allows the user to (re)assign a specific Variable's value. 
		/// Assigning a variable allows the RuleEngine to know that Variable and any 
		///	rules that use it have been updated.</summary>
		/// <param name="iIndex">The index of the variable in the collection.</param>
		/// <param name="oValue">The Value to set the Variable to.</param>
		public void SetVariableValue(int iIndex, object oValue)
		{
			if(m_oVarEngine[iIndex] == null) 
				throw new VariableNotFoundException(" at Index " + iIndex + " "); //Get out we didnt find it
			string sVarID = m_oVarEngine[iIndex].ID;
			Variable v = new Variable(sVarID, "" + oValue);
			if(VariableChanging != null && v != null)
			{
				VariableChanging(v);
			}
			m_oVarEngine[iIndex] = v;
			if(VariableChanged != null && v != null)
			{
				VariableChanged(m_oVarEngine[sVarID]);
			}
			CheckTrigger(sVarID);
		}//End of SetVariableValue(int, object) method
				
		/// <summary>Used to determine if a Variable already exists in the Rule Engine of not.</summary>
		/// <param name="oVar">Variable to check for.</param>
		/// <returns>True if the Variable was found, false otherwise.</returns>
		public bool VariableExists(Variable oVar)
		{
			return m_oVarEngine.Contains(oVar);
		} //End of VariableExists(Variable) method
		
		/// <summary>Runs a specific rule and any sub rules. </summary>
		/// <param name="sID"> ID of the rule to execute, parent and sub rule IDs separated by dots. </param>
		public void RunRule(string sID)
		{
			// Get the right rule from ID, this allows us to manually run rules with subrules.
			RuleObject oRule = GetRule(null, sID);
			if(oRule != null)
				RunRule(oRule);
		} //End of RunRule(string) method
		/// <summary>Runs a specific rule with a pair Store Rule ID and Variable ID</summary>
		/// <param name="sRuleID">The ID of the Stored Rule to Run</param>
		/// <param name="sVarID">The ID of the Variable to Fetch</param>
		/// <returns>The Variable fetched.</returns>
		public Variable RunRule(string sRuleID, string sVarID)
		{
			RuleObject oRule = GetRule(null, sRuleID);
			if(oRule != null)
				RunRule(oRule);
			return m_oVarEngine[sVarID];
		} //End of RunRule(string, string) method
		
		public RuleObject GetRule(RuleObject oParent, string sRuleID)
		{			
			int iDot = sRuleID.IndexOf(".");
			if(oParent == null)
			{
				if(iDot > 0)
				{
					// Get the parent rule to start the loop with
					string sParentRule = sRuleID.Substring(0, iDot);
					string sChildRule = sRuleID.Substring(iDot + 1);
					RuleObject oParentRule = Find(sParentRule);
					if(oParentRule != null)
						return GetRule(oParentRule, sChildRule);
					else
						throw new RuleNotFoundException(sParentRule);
				} //End of if format ID1.ID2
				else
				{
					RuleObject o = Find(sRuleID);
					if(o == null) throw new RuleNotFoundException(sRuleID);
					return o;
				} //End of if format ID1
			}
			else
			{
				if(iDot > 0)
				{
					// Get the parent rule to start the loop with
					string sParentRule = sRuleID.Substring(0, iDot);
					string sChildRule = sRuleID.Substring(iDot + 1);
					RuleObject oParentRule = oParent.GetSubRule(sParentRule);
					if(oParentRule != null)
						return GetRule(oParentRule, sChildRule);
					else
						throw new RuleNotFoundException(sParentRule);
				} //End of if format ID1.ID2
				else
				{
					RuleObject o = oParent.GetSubRule(sRuleID);
					if(o == null) throw new RuleNotFoundException(sRuleID);
					return o;
				} //End of if format ID1
			}			
		} //End of GetRule(RuleObject, string) method

		private void RunRule(RuleObject oRule)
		{
			if(oRule != null)
			{
				if(RuleEntered != null)
					RuleEntered(oRule);
				bool bRuleIsExpressed = true;
				if(oRule.HasExpression)
				{
					bRuleIsExpressed = false;
					m_oExprMachine.Resolve(oRule.Expression, m_oVarEngine);				
				}
				else
				{
					//if there is no expression we always run the rule
					bRuleIsExpressed = true;
				}
				//Loop thru the actions of the rule
				int iActionCount = oRule.GetActionCount();
				string sOldVar = m_oExprMachine.StringResult;
				for (int i = 0; i < iActionCount; i++)
				{
					Action oAction = oRule[i];

					//Get the target variable
					m_oExprMachine.Resolve(oAction.TargetVariable.StringValue, m_oVarEngine);
					if(m_oExprMachine.StringResult.CompareTo(sOldVar) == 0 || bRuleIsExpressed)
					{
						// Fire the target action
						//Do we need to stop Loop processing							
						if(oRule[i].TypeAction == Action.ActionType.Stop)
						{
							break;
						}
						else if(oRule[i].TypeAction == Action.ActionType.MakeVar)
						{
							//Action for a MakeVar resolves the value and inserts a new variable into the engine
							//Check if its a variable object
							if(oAction.AssignVariable.VarType == Variable.VariableType.OBJECT)
							{
								//Assign the variable type directly
								Variable oNewVar = new Variable(oAction.ID, (IVariableObject) oAction.AssignVariable.ObjectValue);
								if(VariableAdded != null)
									VariableAdded(oNewVar);
								m_oVarEngine.Add(oNewVar);
							}
							else
							{
								// COnvert the string value to the target type
								m_oExprMachine.Resolve(oAction.AssignVariable.StringValue, m_oVarEngine);
								Variable oNewVar = new Variable(oAction.ID, m_oExprMachine.StringResult);
								if(VariableAdded != null)
									VariableAdded(oNewVar);
								m_oVarEngine.Add(oNewVar);
							}
						}								
						else if(oRule[i].TypeAction == Action.ActionType.Var)
						{
							// Check to see if its an attribute setting
							string sVarId = oRule[i].ID;
							string sVarKey = sVarId;
							if(sVarId.IndexOf(".") > 0)
								sVarKey = sVarId.Substring(0,sVarId.IndexOf("."));
							Variable oVar = m_oVarEngine[sVarKey];
							if(oVar != null)
							{
								//This resolved the variable at run time again.  Should work
								//for both Variable.Text and just Variable.
								m_oExprMachine.Resolve(oAction.AssignVariable.StringValue, m_oVarEngine);
								SetVariableValue(oRule[i].ID, m_oExprMachine.StringResult);												
							}
							else
							{
								//A missing variable is created, as for MakeVar.
								m_oExprMachine.Resolve(oAction.AssignVariable.StringValue, m_oVarEngine);
								Variable oNewVar = new Variable(oAction.ID, m_oExprMachine.StringResult);
								if(VariableAdded != null)
									VariableAdded(oNewVar);
								m_oVarEngine.Add(oNewVar);
							}
						}						
						else if(oRule[i].TypeAction == Action.ActionType.Run)
						{
							//Modified this to work better now with sub levels
							RunRule(oRule[i].ID);						
						}
					} //End of if variable value met
				} //End of for loop thru Actions
				
				//Determine if the rule has subrules and run them too.
				if(oRule.HasSubRules)
				{
					for (int i = 0; i < oRule.GetSubRuleCount(); i++)
					{
						RuleObject oSubRule = oRule.GetSubRule(i);
						RunRule(oSubRule);						
					}
				}
				if(RuleComplete != null)
					RuleComplete(oRule);
			}
		} //End of RunRule method

		/// <summary>Adds the appropriate inferences for all the sub variables for a particular
		/// rule.
		/// </summary>
		/// <param name="oRule"></param>
		private void AddInference(RuleObject oRule)
		{
			if(oRule.UseInferencing || m_bUseInferencing)
			{
				// Build tokens from expression to get each var id
				string[] aTokens = GetVarIDs(oRule.Expression);
				for (int i = 0; i < aTokens.Length; i++)
				{
					//Add inference for the variable
					AddInference(aTokens[i],oRule.GetPathID());					
				}
				//Loop Assignment strings for Vars we want to watch.
				for (int i = 0; i < oRule.GetActionCount(); i++)
				{
					Action oAction = oRule[i];
					string[] aTokensA = GetVarIDs(oAction.AssignString);
					for (int j = 0; j < aTokensA.Length; j++)
						AddInference(aTokensA[j], oRule.GetPathID());
					string[] aTokensT = GetVarIDs(oAction.TargetString);
					for (int j = 0; j < aTokensT.Length; j++)
						AddInference(aTokensT[j], oRule.GetPathID());
				}
				//Loop through any sub rules
				for (int i = 0; i < oRule.GetSubRuleCount(); i++)
				{
					RuleObject oSubrule = oRule.GetSubRule(i);
					AddInference(oSubrule);
				} //End of sub rule loop
			} //End of if the rule or the engine uses inferencing			
		} //End of AddInference(RuleObject) method

		/// <summary>Adds the requested Inference if it does not already exist,
		/// otherwise adds the rule path to the existing Inference.
		/// </summary>
		/// <param name="sVarID">The VarID to Look for </param>
		/// <param name="sPathID">The RuleID to add to it if it's found</param>
		private void AddInference(string sVarID, string sPathID)
		{
			//Determine if this variable already has an Inference
			if(m_oInferences.Find(sVarID) != null)
			{		
				Inference oInfer = m_oInferences.Find(sVarID);
				oInfer.AddRuleID(sPathID);						
			} //End of if inference exists
			else
			{
				Inference oInferNew = new Inference();
				oInferNew.VariableID = sVarID;
				oInferNew.AddRuleID(sPathID);
				m_oInferences.Add(oInferNew);						
			}			
		} //End of AddInference(string,string) method
		
		/// <summary>Get the tokens of an expression in an array to be searched. 
		/// Tokens will be broken on spaces and compared to each existing variable
		/// in the rules engine.
		/// </summary>
		/// <param name="sExpr">The expression to parse.</param>
		/// <returns>An array of tokens that are also variables.</returns>
		private string[] GetVarIDs(string sExpr)
		{
			//Build tokens from expression to get each var id
			ArrayList arrTokens = new ArrayList();
			char[] delimiters = new char[]{' '};
			string[] aTokens = sExpr.Split(delimiters);
			for (int i = 0; i < aTokens.Length; i++)
			{
				//Determine if this token is a defined variable
				if(m_oVarEngine.FindIndexOf(aTokens[i]) >= 0)
				{
					//if it is then we need to do a inference for it
					arrTokens.Add(aTokens[i]);
				} //End of variable check
			} //End of For i tokens
			return (string[])arrTokens.ToArray(typeof(String)); 
		} //End of GetVarIDs(string) method

		/// <summary>
		/// Runs every rule that an Inference records for the given variable.
		/// Does nothing if there is no Inference for the variable.
		/// </summary>
		/// <param name="sVarID">ID of the variable whose rules should run.</param>
		public void RunInferencing(string sVarID)
		{
			//Check if there is an inference for the requested variable
			//and execute its rules if there is - otherwise do nothing
			if(m_oInferences.Find(sVarID) != null)
			{				
				Inference oInfer = m_oInferences.Find(sVarID);
				//Run each rule that the inference needs
				for (int i = 0; i < oInfer.GetRuleCount(); i++)
				{				
					//Get the rule we need to run
					string sID = oInfer.GetRuleID(i);
					//Execute it
					RunRule(sID);
				} //End of execute rule loop
			} //End of if inferenece exists
		} //End of method RunInferencing(string)

		/// <summary>
		/// Method to run just an expression using the existing rule engine
		/// expression and variable framework.
		/// </summary>
		/// <param name="expr">Expression to evaluate.</param>
		/// <param name="sTrueVarID">Variable returned if the expression is true.</param>
		/// <param name="sFalseVarID">Variable returned if the expression is false.</param>
		public Variable RunExpression(string expr, string sTrueVarID, string sFalseVarID)
		{
			m_oExprMachine.Resolve(expr, m_oVarEngine);
			if(m_oExprMachine.BoolResult)
				return m_oVarEngine[sTrueVarID];
			else
				return m_oVarEngine[sFalseVarID];							
		} //End of RunExpression(string, string, string) method

		public Variable RunExpression(string expr)
		{
			m_oExprMachine.Resolve(expr, m_oVarEngine);
			Variable oFinVar = new Variable();
			oFinVar.StringValue = m_oExprMachine.StringResult;
			return oFinVar;
		} //End of RunExpression(string) method

		/// <summary>Get the specified Trigger at the index specified.
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		/// <see cref="Trigger"/>
		public Trigger GetTrigger(int i)
		{
			return m_oTriggers[i];
		} //End of GetTrigger(int) method

		/// <summary>Get the Trigger with the TriggerID specified.
		/// </summary>
		/// <param name="sTriggerID">TriggerID</param>
		/// <returns>Trigger Object at specified TriggerID</returns>
		/// <see cref="Trigger"/>
		public Trigger GetTrigger(string sTriggerID)
		{
			//The collection is keyed by variable ID, so look for the trigger ID itself.
			for (int i = 0; i < m_oTriggers.Count; i++)
			{
				if(m_oTriggers[i].ID.CompareTo(sTriggerID) == 0)
					return m_oTriggers[i];
			}
			return null;
		} //End of GetTrigger(string) method
		
		/// <summary>Get the number of Trigger Objects in the internal collection.
		/// </summary>
		/// <returns></returns>
		public int GetTriggerCount()
		{
			return m_oTriggers.Count;
		} //End of GetTriggerCount method

		/// <summary>
		/// Check if there is a trigger waiting on a variable.
		/// </summary>
		/// <param name="sVarID"></param>
		private void CheckTrigger(string sVarID)
		{
			Trigger oTrigger = m_oTriggers[sVarID];
			if(oTrigger != null)
			{
				this.RunRule(oTrigger.RuleID);
			}
		} //End of CheckTrigger(string) method
		
		/// <summary>Adds a rule to the colleciton.
		/// </summary>		
		/// <param name="oRule">Reference to the RuleObject you wish to add to the collection.</param>
		public void Add(RuleObject oRule)
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				// Check if the rule already exists.
				int iFoundAt = FindIndexOf(oRule.ID);
				if(iFoundAt < 0)
				{
					//Find where we need to add it.
					RuleObject oRINext = new RuleObject();
					int iE = List.Count;
					int iL = -1;
					while(iE - iL > 1)
					{
						int iM = (iE + iL)/2;
						oRINext = (RuleObject) List[iM];
						if(oRINext.CompareTo(oRule.ID) < 0)
							iL = iM;
						else
							iE = iM;					
					}
					List.Insert(iE, oRule);  //Add rule to list.
					AddInference(oRule);
				} 
				else
				{
					// RuleObject with the same ID already exists!
					throw new DuplicateRuleIDException(oRule.ID);
				}
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		} //End of Add(RuleObject) method		
		
		/// <summary>Adds a collection of Rules to the Rule Collection
		/// </summary>
		/// <param name="oArrayList">Collection of Rules</param>
		/// <exception cref="DuplicateRuleIDException"/>		
		public void AddAll(ArrayList oArrayList)
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				foreach(RuleObject rl in oArrayList)
				{
					Add(rl); 
				}
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		} //End of AddAll(ArrayList) method
		
		/// <summary>Inserts a specific rule into the list at a certain place.
		/// </summary>		
		/// <param name="index">Index to insert the rule.</param>
		/// <param name="oRule">Reference to the Rule you wish to add to the list.</param>
		public void Insert(int index, RuleObject oRule)
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				List.Insert(index,oRule);
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		} //End of Insert(int, RuleObject) method
		
		/// <summary>Removes a rule from the collection.
		/// </summary>		
		/// <param name="oRule">The rule to remove.</param>
		public void Remove(RuleObject oRule)
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				List.Remove(oRule);
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		} //End of Remove(Rule) method
		
		/// <summary>Overload of Contains to check if the RuleCollection Contains
		/// a reference to a rule.
		/// </summary>
		/// <param name="oRule">Reference to the rule object to look for.</param>
		/// <returns>True if object was found. </returns>
		public bool Contains(RuleObject oRule)
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				return List.Contains(oRule);
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock(); 
			}
		}  //End of Contains(Rule) method
		
		/// <summary>Overload of IndexOf to get the indiex of a rule in 
		/// the rule collection.  If a match IS NOT found -1 is returned.
		/// </summary>
		/// <param name="oRule">An reference to a rule object.</param>
		/// <returns>The index of the found object, -1 if not found.</returns>
		public int IndexOf(RuleObject oRule)
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				return List.IndexOf(oRule);
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock();  
			}
		} //End of IndexOf(Rule) method
		
		/// <summary>Overload of CopyTo to copy the list to a specified
		/// array.  CopyTo copies the list to the array starting at the index
		/// specified.
		/// </summary>
		/// <param name="array">The destination array to copy the list to.</param>
		/// <param name="index">The index of the destination array to start copying to.</param>
		public void CopyTo(RuleObject[] array, int index)
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				List.CopyTo(array, index);
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock();  
			}
		} //End of CopyTo(RuleObject[], int) method
		
		/// <summary>Reorders the items in the list.</summary>
		public void ReSort()
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				//First copy out all items
				ArrayList oRuleList = new ArrayList(List);
				//Clear the list
				List.Clear();
				//Add everything back.
				AddAll(oRuleList);
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock();
			}
		} //End of ReSort() method
		
		/// <summary>Allows you to reference an rule by its index in the list.
		/// </summary>
		public RuleObject this[int index]
		{
			get
			{
				m_oRWLock.AcquireReaderLock(m_iTimeout);
				try
				{
					return (RuleObject) List[index];
				}
				finally
				{
					m_oRWLock.ReleaseReaderLock(); 
				}
			}
			set
			{
				m_oRWLock.AcquireWriterLock(m_iTimeout);
				try
				{
					List[index] = value;
				}
				finally
				{
					m_oRWLock.ReleaseWriterLock(); 
				}
			}
		} //End of Item(int) property
		
		/// <summary>Allows you to reference a rule by its ID.
		/// </summary>
		public RuleObject this[string sID]
		{
			get
			{
				return Find(sID);
			}
			set
			{
				//Set will overwrite the rule found by ID if found.  Will not add
				//if theres not found
				m_oRWLock.AcquireWriterLock(m_iTimeout);
				try
				{
					int iIndex = FindIndexOf(sID);
					if(iIndex >= 0)
						List[iIndex] = value;
				}
				finally
				{
					m_oRWLock.ReleaseWriterLock();
				}
			}
		}
		
		/// <summary>Finds a specific rule with the Id specified.  If the is not
		/// found, a RuleNotFoundException is thrown.  Find does a binary search on the collection
		/// to speed the search.
		/// </summary>
		/// <param name="strTarget">The rule ID we want.</param>
		/// <returns>A reference to the found Rule.</returns>
		/// <exception cref="RuleNotFoundException"/>
		public RuleObject Find(string strTarget)
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				//First check if theres anything in the list
				if(List.Count <= 0) throw new RuleNotFoundException(strTarget);
				//See if there is only one item and whether it is the one wanted.
				if(List.Count == 1)
				{
					RuleObject oOnly = (RuleObject) List[0];
					if(oOnly.CompareTo(strTarget) == 0)
						return oOnly;
					throw new RuleNotFoundException(strTarget);
				}
				//Do a binary search of the list
				RuleObject oIndexNext = new RuleObject();
				RuleObject o = new RuleObject();
				int l = List.Count;
				int i = -1;
				while(l - i > 1)
				{
					int m = (l + i)/2;
					o = (RuleObject) List[m];
					if(o.CompareTo(strTarget) < 0)
						i = m;
					else
						l = m;					
				}
				if(l == List.Count)
					throw new RuleNotFoundException(strTarget);
				else
				{
					oIndexNext = List[l] as RuleObject;
					if(oIndexNext.CompareTo(strTarget) == 0)
						return oIndexNext; //Found it
					else
					{
						throw new RuleNotFoundException(strTarget);  //Not Found
					}
				}
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock(); 
			}
		} //End of Find(string) method
		
		/// <summary>Finds the index of rule with the ID specified.  If the is not
		/// found, -1 is returned.  Find does a binary search on the collection
		/// to speed the search.
		/// </summary>
		/// <param name="strTarget">The rule ID we want.</param>
		/// <returns>The index of the found Rule, -1 if not found.</returns>
		public int FindIndexOf(string strTarget)
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				//First check if theres anything in the list
				if(List.Count <= 0) return -1;
				//Do a binary search of the list
				RuleObject oIndexNext = new RuleObject();
				RuleObject o = new RuleObject();
				int l = List.Count;
				int i = -1;
				while(l - i > 1)
				{
					int m = (l + i)/2;
					o = (RuleObject) List[m];
					if(o.CompareTo(strTarget) < 0)
						i = m;
					else
						l = m;					
				}
				if(i < 0) i = 0;
				if(l == List.Count)
					return -1;
				else
				{
					oIndexNext = List[l] as RuleObject;
					if(oIndexNext.CompareTo(strTarget) > 0)
						return -1;
					else if(oIndexNext.CompareTo(strTarget) == 0)
						return l; //Found it
					else
						return i;  //Not Found
				}
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock(); 
			}
		} //End of FindIndexOf(string) method
		
		/// <summary>Used to return the software developer of the dll.
		/// </summary>
		/// <returns></returns>
		public string GetDeveloperInfo()
		{
			return "Dana Smith, rulesdev.example - dana.smith@rulesdev.example";
		}
	}
}
