/*
 * Defines a license object with a fixed key text; the constructor throws on a null type and
 * Dispose has nothing to release.
 */
using System;
using System.ComponentModel;

namespace Velnetia.Rules
{
	[Serializable]
	public class RedistributableLicense : License
	{
		public RedistributableLicense(Type oType)
		{
			if (oType == null)
				throw new NullReferenceException("The licensed type reference may not be null.");

			m_oType = oType;
		}
		public override string LicenseKey
		{
			get { return "Re-distributable License"; }
		}	
		
		public override void Dispose()
		{
		}


		private Type m_oType;

	}
}
