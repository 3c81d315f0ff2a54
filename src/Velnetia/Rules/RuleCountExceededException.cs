/*
 * An exception whose Message is fixed text stating that the licensed maximum of Rules was reached.
 */
using System;

namespace Velnetia.Rules
{
	[System.Serializable]
	public class RuleCountExceededException : Exception
	{
		public RuleCountExceededException()
		{
		}

		public override string Message
		{
			get
			{ 
				return "The count of Rules has reached the maximum for this license.\nNo more Rules can be added.";
			}
		}
	}
}
