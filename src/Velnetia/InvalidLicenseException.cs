/*
 * Exception for an invalid license; it carries no data, and its overridden Message always returns
 * the same fixed text.
 */
using System;

namespace Velnetia
{
    /// <summary>
    /// Summary description for InvalidLicenseException.
    /// </summary>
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
