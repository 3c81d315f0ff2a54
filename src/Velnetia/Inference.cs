using System;
using System.Collections;
using System.Collections.Generic;

namespace Velnetia
{
    /// <summary>
    /// Class to hold Inference data. Each Inference type variable 
    /// has one Inference object which holds the rule IDs that can 
    /// infer it. Also hold wheter or not the variable is rooted. 
    /// Inference objects are used for
    /// the Forward Chaining/Antecedent Matching of rules. 
    /// </summary>
    public class Inference : IComparable
    {
        private bool m_bIsRooted = false;
        private string m_sVarID = "";
        // We use sorted lists (sorted by the key) to speed up 
        // the Contains() method
        private SortedList m_oRuleIds = new SortedList();

        public Inference()
        {
        }

        /// <summary>
        /// Create new Inference object with given name and rooted flag.
        /// </summary>
        /// <param name="sVarID">Variable name.</param>
        /// <param name="bRooted">Rooted flag.</param>
        public Inference(string sVarID, bool bRooted)
        {
            m_sVarID = sVarID;
            m_bIsRooted = bRooted;
        }

        /// <summary>
        /// This method is used to add the specified rule ID. No 
        /// exception is thrown if the 
        /// given rule ID is duplicate. The rule ID is only added once.
        /// </summary>
        /// <param name="sRuleID">Rule ID to add to Inference.</param>
        public void AddRuleID(string sRuleID)
        {
            if (m_oRuleIds.ContainsKey(sRuleID) == false)
                m_oRuleIds.Add(sRuleID, sRuleID);
        }

        /// <summary>
        /// Method to remove the specified rule ID from this Inference. 
        /// No exception is thrown if 
        /// the specified ID is not found in the Inference. GC will reclaim 
        /// the specified rule ID when this Inference is destroyed or the 
        /// removed rule ID is no
        /// longer referenced.
        /// </summary>
        /// <param name="sRuleID">Rule ID to remove from Inference.</param>
        public void RemoveRuleID(string sRuleID)
        {
            m_oRuleIds.Remove(sRuleID);
        }

        /// <summary>
        /// Clear all the rules associated with this Inference. The 
        /// SortedList is cleared and GC will reclaim all of the rule IDs
        /// when this Inference is destroyed or the rule IDs are 
        /// no longer referenced.
        /// </summary>
        public void ClearRules()
        {
            m_oRuleIds.Clear();
        }

        /// <summary>
        /// Returns the number of Rule IDs stored in the Inference.
        /// </summary>
        /// <returns>Number of rule IDs.</returns>
        public int GetRuleCount()
        {
            return m_oRuleIds.Count;
        }

        /// <summary>
        /// Method to check whether or not Rule ID is present in the 
        /// Inference.
        /// </summary>
        /// <param name="sRuleID">Rule ID to look for.</param>
        /// <returns>True if the rule ID is present.</returns>
        public bool HasRuleID(string sRuleID)
        {
            return m_oRuleIds.ContainsKey(sRuleID);
        }

        /// <summary>
        /// Return the rule ID at the specified index.
        /// </summary>
        /// <param name="iIndex">Index to retrieve rule ID at.</param>
        /// <returns>Rule ID</returns>
        public string GetRuleID(int iIndex)
        {
            return m_oRuleIds.GetByIndex(iIndex).ToString();
        }

        #region Properties

        /// <summary>
        /// Variable name as a string.
        /// </summary>
        public string VariableID
        {
            set { m_sVarID = value; }
            get { return m_sVarID; }
        }

        /// <summary>
        /// Flag to set/get whether or not the object is rooted.
        /// </summary>
        public bool Rooted
        {
            set { m_bIsRooted = value; }
            get { return m_bIsRooted; }
        }

        /// <summary>
        /// Returns the number of Rule IDs stored in the Inference.
        /// </summary>
        public int RuleCount
        {
            get { return m_oRuleIds.Count; }
        }

        #endregion Properties

        #region String Operations

        public override string ToString()
        {
            return m_sVarID;
        }

        #endregion String Operations

        #region Interface Operations

        public int CompareTo(object obj)
        {
            if (obj is string)
            {
                string str = obj as string;
                return str.CompareTo(m_sVarID);
            }
            else if (obj is Inference)
            {
                Inference inf = obj as Inference;
                return inf.VariableID.CompareTo(m_sVarID);
            }

            return -1;
        }

        #endregion Interface Operations
    }
}
