using System;
using System.Collections;

namespace Velnetia.Rules 
{
	[Serializable()]
	public class StateManager
	{
        public StateManager()
		{
		}

		// Add a state to the stack
		public static void AddState(string strState)
		{
			char[] delimiters = new char[]{','};
			String[] aStates = strState.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
			
			for(int i=0; i<aStates.Length; i++)
			{
				// Check to see if this state is
				// already in the stack
				if(!states.Contains(aStates[i]))
				{
					states.Add(aStates[i]);
				}
			}
		}

		// Remove a state from the stack
		public static void RemoveState(string strState)
		{
			int intIndex = 0;
			bool isStateFound = false;

			char[] delimiters = new char[]{','};
			String[] aStates = strState.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
			
			for(int i=0; i<aStates.Length; i++)
			{
				String strStateItem = aStates[i];
				isStateFound = false;

				for(int j=0; j<states.Count; j++)
				{
					String strValue = states[j].ToString();
					if(strValue.CompareTo(strStateItem) == 0)
					{
						isStateFound = true; intIndex = j;
						break;
					}
				}

				// Remove the state if it was found
				if(isStateFound)
					states.RemoveAt(intIndex);
			}

		}

		// Checks to see if a state is in the list of stacks
		// Returns TRUE if at least one state matches
		public static bool IsState(string strState)
		{
			bool blValid = false;

			char[] delimiters = new char[]{','};
			String[] aStates = strState.Split(delimiters);
			
			foreach (string strStateItem in aStates)
			{
				for(int i=0; i<states.Count; i++)
				{
					String strValue = states[i].ToString();
					if(strValue.CompareTo(strStateItem) == 0)
					{
						blValid = true; break;
					}
				}

				// Got a state
				if(blValid)
					break;
			}
 

			return blValid;
		}


		// Array of states
		public static ArrayList states = new ArrayList();

		// Return the developer info
		public string GetDeveloperInfo()
		{
			return "Sample Developer, vendor.example - developer@vendor.example";
		}
	}

}
