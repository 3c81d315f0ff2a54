/*
 * A ComponentModel license whose LicenseKey is always "Personal License". Construction throws
 * NullReferenceException for a null type, and Dispose has nothing to release.
 */
using System;
using System.ComponentModel;

namespace RulesProcessingEngine
{
	public class PersonalLicense : License
	{	
		private Type	m_oType;

		public PersonalLicense( Type oType)
		{
			if ( oType == null ) 
			{
				throw new NullReferenceException( "The licensed type reference may not be null." );
			}

			m_oType = oType;
		}


		public override string LicenseKey
		{
			get
			{
				return "Personal License";
			}
		}


		public override void Dispose()
		{	
			;			
		}
	}
}
