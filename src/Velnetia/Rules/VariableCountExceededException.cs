/*
 * An exception whose Message is fixed, two-line text stating that the licensed maximum of
 * Variables was reached.
 */
using System;

namespace Velnetia.Rules
{
	[System.Serializable]
	public class VariableCountExceededException : Exception
	{
		public VariableCountExceededException()
		{
		}

		public override string Message
		{
			get
			{ 
				return "Count of Variables has reached the maximum for this license.\nNo more Variables can be added.";
			}
		}
	}
}
