/*
 * Keeps Variable objects in a list sorted by ID so lookups can use binary search, and guards every
 * access with one ReaderWriterLock shared by all instances. Add puts a new variable at its sorted
 * position or replaces the one with the same ID. Insert and the integer indexer write at a given
 * position as is. Find and FindIndexOf look up by ID, and Add and the indexers raise events around
 * additions and replacements.
 */
using System;
using System.Threading;
using System.Collections;
using System.Runtime.InteropServices;

namespace Velnetia.Rules
{
	[ComVisibleAttribute(true)]
	public class VariableEngine: System.Collections.CollectionBase
	{

		public delegate void VariableAddedDelegate( Variable oVar );
		public event VariableAddedDelegate VariableAdded;

		public delegate void VariableChangingDelegate( Variable oVar );
		public event VariableChangingDelegate VariableChanging;

		public delegate void VariableChangedDelegate( Variable oVar );
		public event VariableChangedDelegate VariableChanged;

		/// <summary>
		/// Milliseconds to wait for the lock; on timeout the acquire throws before its try block,
		/// so no release runs.
		/// </summary>
		int m_iTimeout = 1000;
		/// <summary>
		/// Static, so every VariableEngine instance uses the same lock. A thread that holds the
		/// writer lock may take it again or take a reader lock, which Add and AddAll rely on.
		/// </summary>
		private static ReaderWriterLock m_oRWLock = new ReaderWriterLock();

		public VariableEngine( )
		{
			
		}


		public void Add( Variable variable )
		{			
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				// Asks for a reader lock while holding the writer lock; a match replaces that
				// entry in place and raises no event.
				int iIndex = FindIndexOf( variable.ID );
				if( iIndex < 0 )
				{
					Variable oVariable = new Variable();
					
					// Binary search
					int iUpper = this.List.Count;
					int iLower = -1;
					// Entries at or below iLower compare less than the ID, and entries at or above
					// iUpper do not, so iUpper ends as the insertion point. With IDs a, c, e and
					// new d: mid 1 (c) sets iLower to 1, mid 2 (e) sets iUpper to 2, and d goes in
					// at 2.
					while( iUpper - iLower > 1 )
					{
						int mid = (iUpper + iLower)/2;
						oVariable = (Variable) this.List[mid];
						if( oVariable.CompareID( variable.ID) < 0 )  iLower = mid;
						else iUpper = mid;
					}

					if( iLower < 0 ) iLower = 0;

					// Raised before the variable is in the list, so handlers can't find it yet.
					if( VariableAdded != null ) VariableAdded( variable );
				
					this.List.Insert( iUpper, variable );				
				}
				else
				{
					this.List[ iIndex ] = variable;
				}
			}
			finally 
			{
				m_oRWLock.ReleaseWriterLock();
			}
		}

		public void AddAll( System.Collections.ArrayList oArrayList )
		{			
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				// Skips elements that aren't Variables; each Add takes the writer lock again.
				for( int i = 0; i < oArrayList.Count; i++ )
				{
					object oObj = oArrayList[i];
					if( oObj is Variable )
						Add( (Variable) oObj );
				}
			}
			finally 
			{
				m_oRWLock.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// Does not check ID order, while Find and FindIndexOf assume the list stays sorted by ID.
		/// </summary>
		public void Insert( int index, Variable variable )
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				this.List.Insert( index, variable );
			}
			finally 
			{
				m_oRWLock.ReleaseWriterLock();
			}
		}		

		/// <summary>
		/// Matches by object equality, not by ID, as Contains and IndexOf do.
		/// </summary>
		public void Remove( Variable variable )
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				this.List.Remove( variable );
			}
			finally 
			{
				m_oRWLock.ReleaseWriterLock();
			}
		}

		public bool Contains( Variable variable )
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				return this.List.Contains( variable );
			}
			finally 
			{
				m_oRWLock.ReleaseReaderLock();
			}		
		}

		public int IndexOf( Variable variable )
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				return this.List.IndexOf( variable );
			}
			finally 
			{
				m_oRWLock.ReleaseReaderLock();
			}		
		}

		public void CopyTo( Variable[] array, int index )
		{
			m_oRWLock.AcquireWriterLock(m_iTimeout);
			try
			{
				this.List.CopyTo( array, index );
			}
			finally 
			{
				m_oRWLock.ReleaseWriterLock();
			}	
		}

		public Variable Find( string strTarget )
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				if( this.List.Count <= 0 ) return null;

				if( this.List.Count == 1 )
				{
					Variable oTempVar = (Variable) this.List[0];
					if( oTempVar.CompareID(strTarget) == 0 ) 
						return oTempVar;
					else
						return null;
				}

				Variable oTestVar = new Variable();
				Variable oVariable = new Variable();

				// Binary search
				int iUpper = this.List.Count;
				int iLower = -1;
				while( iUpper - iLower > 1 )
				{
					int mid = (iUpper + iLower)/2;
					oVariable = (Variable) this.List[mid];
					if( oVariable.CompareID( strTarget ) < 0 ) 	iLower = mid;
					else iUpper = mid;
				}

				// iUpper equal to Count means every ID is less than the target.
				if( iUpper == this.List.Count ) return null;

				oTestVar = (Variable) this.List[iUpper];

				// iUpper holds the first ID not less than the target, so only an exact match there
				// counts.
				if( oTestVar.CompareID(strTarget) == 0 ) return oTestVar;
				if( oTestVar.CompareID(strTarget) < 0 ) 
					return null;

				return null;

			}
			finally 
			{
				m_oRWLock.ReleaseReaderLock();
			}	
		}

		public int FindIndexOf( string strTarget )
		{
			m_oRWLock.AcquireReaderLock(m_iTimeout);
			try
			{
				if( this.List.Count <= 0 ) return -1;

				if( this.List.Count == 1 )
				{
					Variable oTempVar = (Variable) this.List[0];
					if( oTempVar.CompareID(strTarget) == 0 ) 
						return 0;
					else
						return -1;
				}

				Variable oTestVar = new Variable();
				Variable oVariable = new Variable();

				// Binary search
				int iUpper = this.List.Count;
				int iLower = -1;
				while( iUpper - iLower > 1 )
				{
					int mid = (iUpper + iLower)/2;
					oVariable = (Variable) this.List[mid];
					if( oVariable.CompareID( strTarget ) < 0 ) 	iLower = mid;
					else iUpper = mid;
				}

				if( iLower < 0 ) iLower = 0;

				if( iUpper == this.List.Count ) return -1;

				oTestVar = (Variable) this.List[iUpper];

				if( oTestVar.CompareID(strTarget) < 0 ) 
					return -1;

				else if( oTestVar.CompareID(strTarget) == 0 ) return iUpper;

				oTestVar = (Variable) this.List[iLower];
				if( oTestVar.CompareID(strTarget) == 0 ) 
					return iLower;
				return -1;

			}
			finally 
			{
				m_oRWLock.ReleaseReaderLock();
			}	
		}
		
		public Variable this[ int index ]  
		{
			get 
			{
				m_oRWLock.AcquireReaderLock(m_iTimeout);
				try
				{
					return (Variable) this.List[index];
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
					// VariableChanging gets the old entry and VariableChanged the new one; ID
					// order is not checked.
					if( VariableChanging != null ) VariableChanging( (Variable) this.List[index] );
					this.List[index] = value;
					if( VariableChanged != null ) VariableChanged( (Variable) this.List[index] );
				}
				finally 
				{
					m_oRWLock.ReleaseWriterLock();
				}
			}
		}

		public Variable this[ string sID ]
		{
			get { return Find( sID ); }
			set 
			{
				m_oRWLock.AcquireWriterLock(m_iTimeout);
				try
				{
					int iIndex = FindIndexOf( sID );
					// An unknown ID is ignored, and unlike the integer setter this raises only
					// VariableChanged.
					if( iIndex >= 0 ) 
					{
						this.List[ iIndex ] = value;
						if( VariableChanged != null ) VariableChanged( (Variable) this.List[iIndex] );
					}
				}
				finally 
				{
					m_oRWLock.ReleaseWriterLock();
				}
			}
		}

		/// <summary>
		/// Read at each acquire, so a new value applies from the next lock request.
		/// </summary>
		public int TimeOut 
		{ get {return m_iTimeout;} set {m_iTimeout = value;} }

		public string GetDeveloperInfo()
		{
			return "Jane Doe, devshop.example - jane.doe@devshop.example";
		}


	}
}
