/*
 * Defines the license object returned when the license file passes its checks; its key text is
 * fixed and Dispose releases nothing.
 */
using System;
using System.ComponentModel;

namespace Velnetia.Rules
{
	[Serializable]
	public class CommercialLicense : License
	{
		public CommercialLicense(Type oType)
		{
			if (oType == null)
				throw new NullReferenceException("The licensed type reference may not be null.");

			m_oType = oType;
		}
		public override string LicenseKey
		{
			get { return "Commercial License"; }
		}	
		
		public override void Dispose()
		{
		}


		private Type m_oType;

	}
}
