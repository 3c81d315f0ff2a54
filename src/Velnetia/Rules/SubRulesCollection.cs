/*
 * Keeps RuleObject instances in ascending CompareTo order so that Find and FindIndexOf can
 * binary-search them by an ID string. Add first asks FindIndexOf whether an equal element exists,
 * then finds the insertion point with the same fence search that Find uses. Insert and the setters
 * write without reordering, and ReSort rebuilds the order by passing every element back through
 * Add. Every member guards List with one static ReaderWriterLock. Nested acquisitions on the same
 * thread, such as Add inside AddAll or FindIndexOf inside Add, rely on that lock being reentrant.
 */
namespace Velnetia.Rules
{
	using System;
	using System.Collections;

	/// <summary>
	/// A Collection of RuleObject Instances.
	/// </summary>
	/// <remarks>
	/// <p class="DTExport">Exports to: Visual Basic </p>
	/// </remarks>
	[Serializable()]
	public class SubRulesCollection : System.Collections.CollectionBase
	{

		#region Member Variables

		/// <summary>
		/// Static, so every SubRulesCollection instance goes through this single lock, and a writer
		/// in one collection blocks readers in all of them.
		/// </summary>
		private static System.Threading.ReaderWriterLock m_oRWLock = new System.Threading.ReaderWriterLock();
		/// <summary>
		/// True once at least one element is stored; it reads Count without taking the lock.
		/// </summary>
		public bool HasRules { get { return this.List.Count > 0; } }
		/// <summary>
		/// Milliseconds each acquire call waits; if the lock is not granted in time, the acquire
		/// throws and the method body never runs.
		/// </summary>
		private int m_iTimeout = 1000;

		#endregion

		#region Constructors

		/// <summary>
		/// RuleObjectCollection Constructor
		/// </summary>
		/// <remarks>This constructor accepts no parameters.</remarks>
		public SubRulesCollection()
		{
		}


		#endregion

		#region Collection Methods

		/// <summary>
		/// Add - Add a RuleObject to this collection.
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// Throws a DuplicateRuleIDException if a rule with the same ID already exists.
		/// </remarks>
		public void Add(RuleObject oRule)
		{
			// The writer lock stays held across the duplicate check and the insert, so no other
			// thread can add an equal ID between them; FindIndexOf's nested reader request is
			// granted because this thread already owns the writer lock.
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				// Must check for duplicates here... It is enforced in the constructor of the rule object
				// and takes care of the exception appropriately...
				int iIdx = this.FindIndexOf(oRule.ID);
				if(iIdx < 0)
				{
					RuleObject oTestObject = new RuleObject();
					// In the fence search, iLeftFence stays on an element that compares below the
					// new ID (or -1), and iRightFence stays on one that does not (or Count).
					// Example with Count 3 where only elements 0 and 1 compare below: the fences
					// start at -1 and 3, mid 1 moves left to 1, mid 2 moves right to 2, the gap is
					// 1 so the loop stops, and the rule is inserted at 2, keeping ascending order.
					int iRightFence = this.List.Count;
					int iMid = -1;
					int iLeftFence = -1;

					// Iterates until the fences meet; the value of iRightFence is the insert point.
					while((iRightFence - iLeftFence) > 1)
					{
						// These two statements cause the binary search...
						iMid = (iRightFence + iLeftFence)/2;
						oTestObject = (RuleObject)this.List[iMid];

						// Comparisons either move the left or the right fence.
						if(oTestObject.CompareTo(oRule.ID) < 0)
							iLeftFence = iMid;
						else
							iRightFence = iMid;
					}
					if (iLeftFence < 0)
						iLeftFence = 0;

					// INSERT
					this.List.Insert(iRightFence, oRule);
				}
				else
				{
					// If you get here you tried to add a duplicate RuleObject...  
					throw new DuplicateRuleIDException(oRule.ID);
				}
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// AddAll - adds a 'ArrayList' of RuleObjects to this collection.
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// </remarks>
		public void AddAll( System.Collections.ArrayList oArrayList )
		{
			// Holds the writer lock for the whole batch, and each inner Add re-acquires it
			// recursively. Elements are added one at a time, so a duplicate ID throws part-way and
			// leaves the elements added before it in place.
			m_oRWLock.AcquireWriterLock(m_iTimeout);

			try
			{
				foreach( RuleObject oRule in oArrayList )
				{
					this.Add(oRule);
				}
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// Places the rule at the given position with no order or duplicate check; Add, Find and
		/// FindIndexOf assume ascending order, so an element placed out of order can be missed by
		/// them until ReSort runs.
		/// </summary>
		public void Insert(int index, RuleObject oRule)
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				this.List.Insert(index, oRule);
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// Remove - Removes one Collectible Object from the Collection.
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// </remarks>
		public void Remove(RuleObject oRule)
		{
			// Removes by object equality, not by ID.
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				this.List.Remove(oRule);
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock();
			}
		}
		/// <summary>
		/// Contains - Indicates whether the collection contains the specified member object.
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// </remarks>
		/// <returns>bool -
		/// true if the object is found; false otherwise.
		/// </returns>
		public bool Contains(RuleObject oRule)
		{
			// Linear scan using the elements' Equals, independent of the ID ordering that Find
			// relies on.
			m_oRWLock.AcquireReaderLock(m_iTimeout);

			try
			{
				return this.List.Contains(oRule);
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock();
			}
		}
		/// <summary>
		/// IndexOf - an alternative method for finding a RuleObject in the existing collection.
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// </remarks>
		/// <returns>int -
		/// -1 if the object is not found; the index of the object if found.
		/// </returns>
		public int IndexOf(RuleObject oRule)
		{
			// Position by object equality; FindIndexOf is the lookup by ID string.
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				return List.IndexOf(oRule);
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock();
			}
		}


		/// <summary>
		/// Copies the entire Collection to a compatible one-dimensional Array, 
		/// starting at the specified index of the target array.
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// </remarks>
		/// <param name="array">
		/// The one-dimensional Array that is the destination 
		/// of the elements copied from the collection. 
		/// The Array must have zero-based indexing.
		/// </param>
		/// <param name="index">
		/// The zero-based index in array at which copying begins.
		/// </param>
		public void CopyTo(RuleObject[] array, System.Int32 index)
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				this.List.CopyTo(array, index);
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock();
			}
		}


		/// <summary>
		/// Rebuilds ascending order by copying the elements, clearing List and sending each copy
		/// back through Add; if two elements share an ID, Add throws on the second, and only the
		/// elements re-added before it remain.
		/// </summary>
		public void ReSort()
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				ArrayList objList = new ArrayList(this.List);
				this.List.Clear();
				this.AddAll(objList);
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock();
			}
		}


		#endregion

		#region Access Methods

		/// <summary>
		/// Indexer methods.
		/// </summary>
		/// <remarks>
		/// This object indexes an RuleObject collection by its index and by its name.
		/// </remarks>
		public RuleObject this [ int index ]
		{
			get{ m_oRWLock.AcquireReaderLock(m_iTimeout);	try { return ( RuleObject ) List[index]; } finally { m_oRWLock.ReleaseReaderLock();}									
			}
			set{ m_oRWLock.AcquireWriterLock(m_iTimeout);	try{ List[index] = value; } finally{ m_oRWLock.ReleaseWriterLock(); }				}
		}

		/// <summary>
		/// An Alternative Indexer Method to find a rule by it's ID.
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// </remarks>
		public RuleObject this[ string sID ]
		{
			// Delegates to Find, so a missing ID throws RuleNotFoundException rather than
			// returning null.
			get
			{
				return Find(sID);
			}
			// Overwrites in place only when FindIndexOf locates the ID; an unknown ID is ignored
			// without notice, and the new value is not re-sorted even if its own ID differs.
			set
			{
				m_oRWLock.AcquireWriterLock(m_iTimeout);
				try
				{
					int indx = FindIndexOf( sID );
					if ( indx >= 0 )
					{
						List[indx] = value;
					}
				}
				finally
				{
					m_oRWLock.ReleaseWriterLock();
				}
			}
		}

		/// <summary>
		/// Provides a fast find for indexable collections (in this case we assume 
		/// since it is sorted)... It is different from the indexer 'this' and is 
		/// intended only for use with non-numerical indexed collections.  It will
		/// throw its own exception if not found. 
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// </remarks>
		/// <param name="strTarget"> The ID of the associated object.</param>
		/// <returns>RuleObject</returns>
		public RuleObject Find(string strTarget)
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				// special cases...
				// 1) no elements...
				if (List.Count <= 0)
					throw new RuleNotFoundException(strTarget);
				if (List.Count == 1)
				{
					RuleObject oOnly = (RuleObject)List[0];
					if (oOnly.CompareTo(strTarget) == 0)
						return oOnly;
					throw new RuleNotFoundException(strTarget);
				}

				//2) usual
				// Use a binary search on the object.  This function was created to be used in place of
				// each new of the Collection.  If the name is not found
				// the appropriate exeception will be thrown.
				RuleObject tstObj = new RuleObject();
				RuleObject tsObj2 = new RuleObject();
				// Same fence search as Add: on exit rightFence is the first element that does not
				// compare below strTarget. Example with Count 4 and only element 0 below: the
				// fences start at -1 and 4, mid 1 sets right to 1, mid 0 sets left to 0, the loop
				// stops, and element 1 is tested for equality.
				int rightFence = this.List.Count;
				int mid = -1;
				int leftFence = -1;
				while((rightFence - leftFence) > 1)
				{
					mid = (rightFence + leftFence)/2;
					tsObj2 = (RuleObject)List[mid];
					if(tsObj2.CompareTo(strTarget) < 0)
						leftFence = mid;
					else
						rightFence = mid;
				}
				// rightFence still equal to Count means every element compares below strTarget, so
				// there is nothing left to match.
				if (rightFence == this.List.Count)
					throw new RuleNotFoundException(strTarget);

				tstObj = (RuleObject)List[rightFence];
				// Only a CompareTo result of exactly zero returns a rule; every other outcome
				// throws RuleNotFoundException.
				if(tstObj.CompareTo(strTarget) == 0)
					return tstObj;
				else if(tstObj.CompareTo(strTarget) < 0)
					throw new RuleNotFoundException(strTarget);	
				else
					throw new RuleNotFoundException(strTarget);
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock();
			}
		}

		/// <summary>
		/// FindIndexOf - finds the index of a RuleObject by its ID.
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// </remarks>
		/// <returns>int -
		/// -1 if the object is not found; the index of the object if found.
		/// </returns>
		public int FindIndexOf(string strTarget)
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				// special cases...
				// 1) no elements...
				if (List.Count <= 0)
					return -1;

				// Use a binary search on the object.  This function was created to be used in place of
				// each new of the Collection.  If the name is not found
				// -1 is returned.
				RuleObject tstObj = new RuleObject();
				RuleObject tsObj2 = new RuleObject();
				// Same fence search as Find, but a miss yields -1 instead of throwing, which lets
				// Add and the string indexer test for presence.
				int rightFence = this.List.Count;
				int mid = -1;
				int leftFence = -1;
				// Iterates until the fences meet; the value of rightFence is the candidate position.
				while((rightFence - leftFence) > 1)
				{
					// These two statements cause the binary search...
					mid = (rightFence + leftFence)/2;
					tsObj2 = (RuleObject)List[mid];

					// Comparisons either move the left or the right fence.
					if(tsObj2.CompareTo(strTarget) < 0)
						leftFence = mid;
					else
						rightFence = mid;
				}
				if (leftFence < 0)
					leftFence = 0;
				// Clean return code.
				if (rightFence == this.List.Count)
					return -1;
				// The element at rightFence is the first one not below strTarget; it is the match
				// only when CompareTo returns zero, and a positive result means strTarget is
				// absent.
				tstObj = (RuleObject)List[rightFence];
				if(tstObj.CompareTo(strTarget) > 0)
					return -1;
				else if(tstObj.CompareTo(strTarget) == 0)
					return rightFence;
				else
					return leftFence;
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock();
			}
		}

		#endregion

		#region Utility Methods


		/// <summary>
		/// Retrieves developer info...
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// </remarks>
		/// <returns>
		/// The developer contact information.
		/// </returns>
		public string GetDeveloperInfo()
		{
			return "Pat Sample, devshop.example - pat.sample@mail.example";
		}

		#endregion
	}
}
