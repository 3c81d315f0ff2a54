/*
 * License bound to a required non-null type, which reports one fixed key string and has nothing to
 * release on disposal.
 */
using System;
using System.Security.Permissions;
using System.ComponentModel;

namespace RulesProcessingEngine
{
	public class CommercialLicense : License {

		Type m_oType;

		public CommercialLicense(Type oType) {
			if (oType == null)
				throw new NullReferenceException(
					"The licensed type reference may not be null.");

			this.m_oType = oType;
		}
		
		public override string LicenseKey { 
			get {
				return "Commercial License";
			}
		}

		public override void Dispose() {
		}
	}
}
