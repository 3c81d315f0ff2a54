using System;

namespace Velnetia.Rules
{
	/// <summary>Thrown when a Variable ID is not found in the RulesEngine.</summary>
	[Serializable()]
	public class VariableNotFoundException : Exception
	{
		private string m_sVarId = "";

		/// <summary>Creates the exception for the Variable ID that was not found.</summary>
		/// <param name="sVarID">ID of the missing Variable.</param>
		public VariableNotFoundException(string sVarID)
		{
			m_sVarId = sVarID;
		}
		/// <summary>Names the Variable ID that was not found.</summary>
		public override string Message
		{
			get
			{
				return "Variable with ID \"" + m_sVarId + "\" is not found";
			}
		}
	}
}
