using System;
using System.Collections;

namespace Velnetia.Rules
{
	[Serializable()]
	public class InferenceCollection : CollectionBase
	{
		static private System.Threading.ReaderWriterLock m_oRWLock = new System.Threading.ReaderWriterLock();
		private int m_iTimeout = 1000; //Milliseconds

		public bool HasInferences
		{
			get
			{
				if (List.Count > 0) return true;
				return false;
			}
		} //End of property HasInferences

		/// <summary>Default constructor.</summary>
		public InferenceCollection()
		{
		}
		
		/// <summary>Add a specific Inference to the collection.  
		/// </summary>		
		/// <param name="oInfer">Reference to the Inference object you wish to add to the collection.</param>
		/// <exception cref="DuplicateInferenceException"/>
		public void Add(Inference oInfer)
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				// Check if the inference already exists.
				int iFoundAt = FindIndexOf(oInfer.VariableID);
				if(iFoundAt < 0)
				{
					//Find where we need to add it.
					Inference oINext = new Inference();
					int iE = List.Count;
					int iL = -1;
					while(iE - iL > 1)
					{
						int iM = (iE + iL)/2;
						oINext = (Inference) List[iM];
						if(oINext.CompareTo(oInfer.VariableID) < 0)
							iL = iM;
						else
							iE = iM;					
					}
					List.Insert(iE, oInfer);  //Add inference to list.
				} 
				else
				{
					// Inference with the same ID already exists!
					throw new DuplicateInferenceException(oInfer.VariableID);
				}
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		} //End of Add(Inference) method		
		
		/// <summary>Adds a collection of Inferences to the collection.
		/// </summary>
		/// <param name="oArrayList">Collection of Inferences</param>
		/// <exception cref="DuplicateInferenceException"/>		
		public void AddAll(ArrayList oArrayList)
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				foreach(Inference rl in oArrayList)
				{
					Add(rl); 
				}
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		} //End of AddAll(ArrayList) method
		
		/// <summary>Inserts a specific Inference into the list at a certain place.
		/// </summary>		
		/// <param name="index">Index to insert the Inference.</param>
		/// <param name="oInfer">Reference to the Inference object you wish to add to the collection.</param>
		public void Insert(int index, Inference oInfer)
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				List.Insert(index,oInfer);
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		} //End of Insert(int,Inference) method
		
		/// <summary>Removes an Inference from the collection.
		/// </summary>		
		/// <param name="oInfer">The Inference to remove.</param>
		public void Remove(Inference oInfer)
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				List.Remove(oInfer);
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		} //End of Remove(Inference) method
		
		/// <summary> Removes all the Inference from the collection.</summary>
		public void ClearAll()
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				List.Clear();
			}
			finally
			{
				m_oRWLock.ReleaseWriterLock(); 
			}
		} //End of ClearAll() method
		
		/// <summary>Overload of Contains to check if the InferenceCollection Contains
		/// a reference to an Inference.
		/// </summary>
		/// <param name="oInfer">Reference to the Inference object to look for.</param>
		/// <returns>True if object was found. </returns>
		public bool Contains(Inference oInfer)
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				return List.Contains(oInfer);
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock(); 
			}
		}  //End of Contains(Inference) method
		
		/// <summary>Overload of IndexOf to get the indiex of an Inference in 
		/// the collection.  If a match IS NOT found -1 is returned.
		/// </summary>
		/// <param name="oInfer">An reference to a Inference object.</param>
		/// <returns>The index of the found object, -1 if not found.</returns>
		public int IndexOf(Inference oInfer)
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				return List.IndexOf(oInfer);
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock();  
			}
		} //End of IndexOf(Inference) method
		
		/// <summary>Overload of CopyTo to copy the Inferencess to a specified
		/// array.  CopyTo copies the list to the array starting at the index
		/// specified.
		/// </summary>
		/// <param name="array">The destination array to copy the list to.</param>
		/// <param name="index">The index of the destination array to start copying to.</param>
		public void CopyTo(Inference[] array, int index)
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
		} //End of CopyTo(Inference[], int)
		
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
		
		/// <summary>Allows you to reference an Inference by its index in the list.
		/// </summary>
		public Inference this[int index]
		{
			get
			{
				m_oRWLock.AcquireReaderLock(m_iTimeout);
				try
				{
					return List[index] as Inference;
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
		
		/// <summary>Allows you to reference a Inference by its ID.
		/// </summary>
		public Inference this[string sID]
		{
			get
			{
				return Find(sID);
			}
			set
			{
				//Set will overwrite the Inference found by ID if found.  Will not add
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
		
		/// <summary>Finds a specific Inference with the Id specified.  If the is not
		/// found, null is returned.  Find does a binary search on the collection
		/// to speed the search.
		/// </summary>
		/// <param name="strTarget">The Inference ID we want.</param>
		/// <returns>A reference to the found Inference, null if not found.</returns>
		public Inference Find(string strTarget)
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				//First check if theres anything in the list
				if(List.Count <= 0) return null;
				//See if there is only one item.  No need to do anything special.
				if(List.Count == 1)
				{
					Inference oInfer = List[0] as Inference;
					if(oInfer.VariableID.CompareTo(strTarget) == 0)
						return oInfer;
					else
						return null;
					
				}
				//Do a binary search of the list
				Inference oNext = new Inference();
				Inference o = new Inference();
				int l = List.Count;
				int i = -1;
				while(l - i > 1)
				{
					int m = (l + i)/2;
					o = List[m] as Inference;
					if(o.CompareTo(strTarget) < 0)
						i = m;
					else
						l = m;					
				}
				if(l == List.Count)
					return null;
				else
				{
					oNext = List[l] as Inference;
					if(oNext.CompareTo(strTarget) == 0)
						return oNext; //Found it
					else
					{
						return null;  //Not Found
					}
				}
			}
			finally
			{
				m_oRWLock.ReleaseReaderLock(); 
			}
		} //End of Find(string) method
		
		/// <summary>Finds the index of the Inference with the ID specified.  If the is not
		/// found, -1 is returned.  Find does a binary search on the collection
		/// to speed the search.
		/// </summary>
		/// <param name="strTarget">The Inference ID we want.</param>
		/// <returns>The index of the found Inference, -1 if not found.</returns>
		public int FindIndexOf(string strTarget)
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				//First check if theres anything in the list
				if(List.Count <= 0) return -1;
				//Do a binary search of the list
				Inference o = new Inference();
				Inference oNext = new Inference();
				int l = List.Count;
				int i = -1;
				while(l - i > 1)
				{
					int m = (l + i)/2;
					oNext = List[m] as Inference;
					if(oNext.CompareTo(strTarget) < 0)
						i = m;
					else
						l = m;					
				}
				if(i < 0) i = 0;
				if(l == List.Count)
					return -1;
				else
				{
					o = List[l] as Inference;
					if(o.CompareTo(strTarget) > 0)
						return -1;
					else if(o.CompareTo(strTarget) == 0)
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
		 
	} //End of InferenceCollection class
} //End of namespace
