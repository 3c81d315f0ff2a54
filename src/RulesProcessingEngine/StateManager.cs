/*
 * Keeps one process-wide list of state names in a static ArrayList shared by every caller. Each
 * method takes a comma-separated string and treats each piece as a separate state name.
 */
using System;
using System.Collections;

namespace RulesProcessingEngine
{
	public class StateManager
	{
		public static ArrayList			states 	= new ArrayList();

		public StateManager()
		{
			;
		}

		
		/// <summary>
		/// Empty pieces are dropped and names already present are skipped, so AddState("a,b,a")
		/// adds a and b once each.
		/// </summary>
		public static void AddState( string strState )
		{
			char[] delimiterChars = {','};		
			string[] strAddingStates = strState.Split( delimiterChars, StringSplitOptions.RemoveEmptyEntries );

			for ( int i=0; i < strAddingStates.Length; i++ )
			{
				if ( !states.Contains( strAddingStates[i] ) )
				{
					states.Add( strAddingStates[i] );
				}
			}
		}	

		
		/// <summary>
		/// Each named state is looked up with a case-sensitive compare, and only its first match is
		/// removed; names not in the list are ignored.
		/// </summary>
		public static void RemoveState( string strState )
		{
			int	indx  = 0;
			bool found	= false;

			char[] delimiterChars 	 = {','};
			string[] strRemovingStates = strState.Split( delimiterChars, StringSplitOptions.RemoveEmptyEntries );

			for ( int j=0; j < strRemovingStates.Length; j++ )
			{
				string strRemovingState = strRemovingStates[j];
				found = false;

				for( int i=0; i < states.Count; i++ )
				{
					string strTemp = states[i].ToString();

					if( strTemp.CompareTo( strRemovingState ) == 0 )
					{
						found = true;
						indx  = i;
						break;
					}
				}

				if( found )
				{
					states.RemoveAt( indx );
				}
			}
		}


		/// <summary>
		/// Returns true as soon as any piece matches a stored state, so IsState("x,b") is true once
		/// b has been added.
		/// </summary>
		public static bool IsState( string strState )
		{
			bool blTrue = false;

			char[] delimiterChars 	 = {','};
			string[] strCheckStates = strState.Split( delimiterChars );

			foreach ( string strCheckState in strCheckStates )
			{
				for( int i=0; i < states.Count; i++ )
				{
					string strTemp = states[i].ToString();
					
					if( strTemp.CompareTo( strCheckState ) == 0 )
					{
						blTrue = true;
						break;
					}
				}

				if ( blTrue )
				{
					break;
				}
			}

			return blTrue;
		}

		
		public string GetDeveloperInfo()
		{
			return "John Doe, Velnetia.example - john.doe@mail.example";
		}
	}
}
