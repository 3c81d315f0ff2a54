/*
 * Holds one inference: a variable ID, a flag marking it as a root goal, and the rule IDs that
 * conclude that variable. The rule IDs live in a SortedList keyed by ID, so they stay unique and
 * index access follows their sort order. CompareTo lets inferences be ordered, or matched against
 * a plain variable ID string.
 */
using System;
using System.Collections;

namespace Velnetia.Rules
{
  /// <summary>
  /// Inference Clause class
  /// </summary>
  public class Inference : IComparable
  {
    #region Instance Variables

    private bool m_bIsRooted		= false;
    private String m_sVarID			= "";
    private SortedList m_oRuleIds = new SortedList();

    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public Inference()
    {
    }
	
    /// <summary>
    /// Overload constructor
    /// </summary>
    public Inference(String sVarID, bool bRooted)
    {
      m_sVarID			= sVarID;
      m_bIsRooted		= bRooted;
    }
		
    #endregion

    #region Properties

    public String VariableID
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
		
    public bool Rooted
    {
      get
      {
        return m_bIsRooted;
      }
      set
      {
        m_bIsRooted = value;
      }
    }
    
	public int RuleCount
    {
      get
      {
        return m_oRuleIds.Count;
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Add a new rule ID
    /// </summary>
    public void AddRuleID(String sRuleID)
    {
      // An ID that is already present is skipped, so each rule appears only once; a null ID makes
      // the SortedList throw.
      if (! m_oRuleIds.ContainsKey(sRuleID))
        m_oRuleIds.Add(sRuleID, sRuleID);
    }
		
    /// <summary>
    /// Remove the rule with a specified ID from this inference object
    /// </summary>
    public void RemoveRuleID(String sRuleID)
    {
      // Removing an ID that is not present leaves the list unchanged.
      m_oRuleIds.Remove(sRuleID);
    }
		
    /// <summary>
    /// Clear the rule IDs from this object
    /// </summary>
    public void ClearRules()
    {
      m_oRuleIds.Clear();
    }
		
    /// <summary>
    /// Returns the number of rules referenced here
    /// </summary>
    public int GetRuleCount()
    {
      return m_oRuleIds.Count;
    }
		
    /// <summary>
    /// Check to see if a rule is referenced by this Inference object
    /// </summary>
    public bool HasRuleID(String sRuleID)
    {
      return m_oRuleIds.ContainsKey(sRuleID);
    }
		
    /// <summary>
    /// Gets the rule ID at a specified index
    /// </summary>
    public String GetRuleID(int iIndex)
    {
      // Key and value are the same ID, so this returns the ID at that position in sorted order;
      // for example, after adding "R2" then "R1", index 0 gives "R1". An index outside 0 to
      // RuleCount-1 throws.
      return m_oRuleIds.GetByIndex(iIndex).ToString();
    }
    #endregion

    #region Overriden Methods

    public override string ToString()
    {
      return m_sVarID;
    }
		
    #endregion

    #region IComparable Members

    /// <summary>
    /// Compares another object to this object and returns a -1, 0, 1  
    /// </summary>
    public int CompareTo(object obj)
    {
      // The argument's ID is the left operand, so an inference with ID "B" compared with "A" gives
      // a negative value; an object that is neither a string nor an Inference always gives -1.
      if (obj is String)
      {
        String sVarID		= obj as String;
        return sVarID.CompareTo(m_sVarID);
      }
			
      if (obj is Inference)
      {
        Inference oInference	= obj as Inference;
        return oInference.VariableID.CompareTo(m_sVarID);
      }
      return -1;
    }
		
    #endregion
  }
}
