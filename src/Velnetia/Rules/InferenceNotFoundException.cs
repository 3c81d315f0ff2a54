using System;

namespace Velnetia.Rules
{
	public class InferenceNotFoundException : Exception
	{
		private string m_sVarId = "";

		public InferenceNotFoundException()
		{
			
		}

		public InferenceNotFoundException(string sVariableID)
		{
			m_sVarId = sVariableID;
		}

		/// <summary>Message for the exception.
		/// </summary>
		/// <value>Get message indicating the Variable did not exist.</value>
		public override string Message
		{
			get
			{
				if(m_sVarId == "")
					return "Inference was not found.";
				else
					return "Inference for Variable " + m_sVarId + " was not found.";
			}
		}
	}
}
