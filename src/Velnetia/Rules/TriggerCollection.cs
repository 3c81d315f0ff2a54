/*
 * Keeps Trigger instances ordered by Trigger.CompareTo, which compares VariableID without regard
 * to case, so that Find and FindIndexOf can binary-search with a string key. Add searches with the
 * new trigger's VariableID, overwrites the slot FindIndexOf reports, and otherwise inserts at the
 * fence position. Insert and the setters write without reordering, and ReSort re-adds everything through
 * Add. A miss here returns null or -1 rather than throwing. All instances share one static
 * ReaderWriterLock, while each instance carries its own timeout.
 */
namespace Velnetia.Rules
{
	using System;
	using System.Collections;

	/// <summary>
	/// A Collection of Trigger Instances.
	/// </summary>
	/// <remarks>
	/// <p class="DTExport">Exports to: Visual Basic </p>
	/// </remarks>
	[Serializable()]
	public class TriggerCollection : System.Collections.CollectionBase
	{

		/// <summary>
		/// Static, so there is one lock for every TriggerCollection; each instance's TimeOut only
		/// controls how long its own calls wait on this shared lock.
		/// </summary>
		private static System.Threading.ReaderWriterLock m_oRWLock = new System.Threading.ReaderWriterLock();

		/// <summary>
		/// Milliseconds passed to every acquire call on this instance; a new value affects only
		/// later calls, and -1 waits without limit.
		/// </summary>
		public int TimeOut
		{
			get
			{
				return m_iTimeout;
			}
			set
			{
				m_iTimeout = value;
			}
		}

		private int m_iTimeout = 1000;		// 1 second...


		#region Constructors

		/// <summary>
		/// TriggerCollection Constructor
		/// </summary>
		/// <remarks>This constructor accepts no parameters.</remarks>
		public TriggerCollection()
		{
		}

		#endregion

		#region Collection Methods

		public void Add(Trigger oTrigger)
		{
			// The writer lock is held over the lookup and the write together, so no other thread
			// can add an equal key between them; the nested reader request in FindIndexOf is
			// granted to the thread that owns the writer lock.
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				// An existing trigger on the same variable is replaced.
				int iIdx = this.FindIndexOf(oTrigger.VariableID);
				if(iIdx < 0)
				{
					Trigger oTestObject = new Trigger();
					// Fence search over the elements' CompareTo against oTrigger.VariableID; on exit
					// iRightFence is the first element not below it. Example with Count 2, element
					// 0 below and element 1 above: the fences start at -1 and 2, mid 0 moves left
					// to 0, mid 1 moves right to 1, so the trigger lands at index 1.
					int iRightFence = this.List.Count;
					int iMid = -1;
					int iLeftFence = -1;

					// Iterates until the fences meet; the value of iRightFence is the insert point.
					while((iRightFence - iLeftFence) > 1)
					{
						// These two statements cause the binary search...
						iMid = (iRightFence + iLeftFence)/2;
						oTestObject = (Trigger)this.List[iMid];

						// Comparisons either move the left or the right fence.
						if(oTestObject.CompareTo(oTrigger.VariableID) < 0)
							iLeftFence = iMid;
						else
							iRightFence = iMid;
					}
					if (iLeftFence < 0)
						iLeftFence = 0;

					// INSERT
					this.List.Insert(iRightFence, oTrigger);
				}
				else
				{					
					// Replaces the found element rather than inserting, so Count stays the same.
					this.List[iIdx] = oTrigger;
				}
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// AddAll - adds a 'ArrayList' of Triggers to this collection.
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// </remarks>
		public void AddAll( System.Collections.ArrayList oArrayList )
		{
			// The whole batch runs under one writer acquisition that each nested Add re-enters;
			// because Add overwrites on a match, a later trigger in the list replaces an earlier
			// one with an equal key instead of throwing.
			m_oRWLock.AcquireWriterLock(m_iTimeout);

			try
			{
				foreach( Trigger oTrigger in oArrayList )
				{
					this.Add(oTrigger);
				}
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// No ordering check here; the binary searches assume ascending order, so a trigger placed
		/// out of order can be missed until ReSort runs.
		/// </summary>
		public void Insert(int index, Trigger oTrigger)
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				this.List.Insert(index, oTrigger);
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
		public void Remove(Trigger oTrigger)
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				this.List.Remove(oTrigger);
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
		public bool Contains(Trigger oTrigger)
		{
			// Linear scan by object equality, unrelated to the key ordering.
			m_oRWLock.AcquireReaderLock(m_iTimeout);

			try
			{
				return this.List.Contains(oTrigger);
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock();
			}
		}
		/// <summary>
		/// IndexOf - an alternative method for finding a Trigger in the existing collection.
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// </remarks>
		/// <returns>int -
		/// -1 if the object is not found; the index of the object if found.
		/// </returns>
		public int IndexOf(Trigger oTrigger)
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				return List.IndexOf(oTrigger);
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
		/// of the elements copied from the TriggerCollection. 
		/// The Array must have zero-based indexing.
		/// </param>
		/// <param name="index">
		/// The zero-based index in array at which copying begins.
		/// </param>
		public void CopyTo(Trigger[] array, System.Int32 index)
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
		/// Re-adds a snapshot of the elements through Add; because Add overwrites on a match,
		/// elements with an equal key collapse into the last one re-added, so Count can shrink.
		/// </summary>
		public void ReSort()
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				System.Collections.ArrayList objList = new ArrayList(this.List);
				this.List.Clear();
				this.AddAll(objList);
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// Provides a fast find for indexable collections (in this case we assume 
		/// since it is sorted)... It is different from the indexer 'this' and is 
		/// intended only for use with non-numerical indexed collections.  It will
		/// return null if not found. 
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// </remarks>
		/// <param name="strTarget"> The ID of the associated object.</param>
		/// <returns>Trigger</returns>
		public Trigger Find(string strTarget)
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				// special cases...
				// 1) no elements...
				if (List.Count <= 0)
					return null;
				if (List.Count == 1)
				{
					Trigger oOnly = (Trigger)List[0];
					if (oOnly.CompareTo(strTarget)==0)
						return oOnly;
					else
						return null;
				}

				//2) usual
				// Use a binary search on the object.  This function was created to be used in place of
				// each new of the Collection.  If the name is not found
				// null is returned.
				Trigger tstObj = new Trigger();
				Trigger tsObj2 = new Trigger();
				// On exit rightFence is the first element not below strTarget, or Count if there
				// is none. Example with Count 3 and all elements below: mid 1 and then mid 2 move
				// left up to 2, rightFence stays 3, and the check below returns null.
				int rightFence = this.List.Count;
				int mid = -1;
				int leftFence = -1;
				while((rightFence - leftFence) > 1)
				{
					mid = (rightFence + leftFence)/2;
					tsObj2 = (Trigger)List[mid];
					if(tsObj2.CompareTo(strTarget) < 0)
						leftFence = mid;
					else
						rightFence = mid;
				}
				if (rightFence == this.List.Count)
					return null;

				tstObj = (Trigger)List[rightFence];
				// A hit needs CompareTo to return zero, which for a Trigger means its VariableID
				// equals strTarget ignoring case.
				if(tstObj.CompareTo(strTarget) == 0)
					return tstObj;
				else if(tstObj.CompareTo(strTarget) < 0)
					return null;	
				else
					return null;
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock();
			}
		}

		/// <summary>
		/// FindIndexOf - finds the index of a Trigger by its ID.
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
				// A one-element list is answered directly: index 0 on a zero compare, otherwise
				// -1.
				if (List.Count == 1)
				{
					Trigger oOnly = (Trigger)List[0];
					if (oOnly.CompareTo(strTarget)==0)
						return 0;
					else
						return -1;
				}

				//2) usual
				// Use a binary search on the object.  This function was created to be used in place of
				// each new of the Collection.  If the name is not found
				// -1 is returned.
				Trigger tstObj = new Trigger();
				Trigger tsObj2 = new Trigger();
				// Same fence search as Find, but the result is an index instead of an object,
				// which is what Add and the string indexer need in order to overwrite in place.
				int rightFence = this.List.Count;
				int mid = -1;
				int leftFence = -1;
				// Iterates until the fences meet; the value of rightFence is the candidate position.
				while((rightFence - leftFence) > 1)
				{
					// These two statements cause the binary search...
					mid = (rightFence + leftFence)/2;
					tsObj2 = (Trigger)List[mid];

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

				tstObj = (Trigger)List[rightFence];
				// The element at rightFence is the first one not below strTarget, so a zero
				// compare means the match is at rightFence.
				if(tstObj.CompareTo(strTarget) < 0)
					return -1;
				else if(tstObj.CompareTo(strTarget) == 0)
					return rightFence;

				// Final check on the element at leftFence, which was clamped to 0 when nothing
				// compared below; if it does not compare as zero either, the result is -1.
				tstObj = (Trigger)List[leftFence];
				if(tstObj.CompareTo(strTarget) == 0)
					return leftFence;
				return -1;
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock();
			}
		}

		#endregion

		#region Access Methods

		/// <summary>
		/// Indexer methods.
		/// </summary>
		/// <remarks>
		/// This object indexes an Trigger collection by its index and by its name.
		/// </remarks>
		public Trigger this [ int index ]
		{
			get{ m_oRWLock.AcquireReaderLock(m_iTimeout);	try { return ( Trigger ) List[index]; } finally { m_oRWLock.ReleaseReaderLock();}									
			}
			set{ m_oRWLock.AcquireWriterLock(m_iTimeout);	try{ List[index] = value; } finally{ m_oRWLock.ReleaseWriterLock(); }				}
		}

		/// <summary>
		/// An Alternative Indexer Method to find a trigger by it's ID.
		/// </summary>
		/// <remarks>
		/// <p class="DTExport">Exports to: Visual Basic </p>
		/// </remarks>
		public Trigger this[ string sID ]
		{
			// Delegates to Find, so a missing key yields null.
			get
			{
				return Find(sID);
			}
			// Overwrites only when FindIndexOf finds the key; an unknown key is ignored, and the
			// written trigger is not re-sorted.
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
