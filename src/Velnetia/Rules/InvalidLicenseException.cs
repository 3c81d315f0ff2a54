/*
 * An exception that reports one fixed message, overriding the base Message.
 */
using System;

namespace Velnetia.Rules
{
	public class InvalidLicenseException : Exception
	{
		public InvalidLicenseException()
		{
		}

		public override string Message
		{
			get
			{ 
				return "Not a valid license.";
			}
		}
	}
}
