/*
 * Same shape as PersonalLicense, but LicenseKey always reports "Design License". A null type
 * throws NullReferenceException when the license is constructed.
 */
using System;
using System.ComponentModel;

namespace RulesProcessingEngine
{
	public class RedistributableLicense : License
	{	
		private Type	m_oType;

		public RedistributableLicense( Type oType)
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
				return "Design License";
			}
		}


		public override void Dispose()
		{	
			;			
		}
	}
}
