/*
 * Decides which System.ComponentModel license a type gets. CheckLicense reads an authorization
 * string from the registry or falls back to RulesEngine.m_sAuthCode, pads it to eight characters
 * and uses its UTF-16 bytes as both key and IV to decrypt the license file with Rijndael.
 * CheckLine then splits the decrypted text into tab-separated fields and compares the serial field
 * with a Base64 SHA-256 hash. A passing check returns CommercialLicense and a failing one returns
 * PersonalLicense; any exception counts as a failure.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace RulesProcessingEngine
{
	/// <summary>
	/// A License Provider.  This is used to check the license is correct.
	/// </summary>
	public class LicenseFileProvider : LicenseProvider
	{
		private string	m_sAuthorization	= "";
		/// <summary>
		/// Relative path, so the file is looked up in the process's current directory.
		/// </summary>
		private string	m_sLicenseFile 		= "RulesProcessingEngine.lic";		
		
		public LicenseFileProvider()
		{			
		}

		/// <summary>
		/// Design time and run time get the same CommercialLicense. Null is returned only when the
		/// check passes under some other usage mode.
		/// </summary>
		public override License GetLicense( LicenseContext context, Type type, object instance, bool allowExceptions ) 
		{
			if ( CheckLicense() )
			{
				if ( context.UsageMode == LicenseUsageMode.Designtime )
				{				
					return new CommercialLicense( type );
				}
				else if ( context.UsageMode == LicenseUsageMode.Runtime )
				{
					return new CommercialLicense( type );
				}			
			}
			else
			{
				return new PersonalLicense( type );
			}
		
			return null;
		}

		private bool CheckLicense()
		{
			try
			{
				if ( GetAuthorizationString() )
				{
					if ( File.Exists( m_sLicenseFile ) == true )
					{
						// Eight UTF-16 characters give 16 bytes, which is a 128-bit key and IV.
						// Longer strings fail the check.
						if ( m_sAuthorization.Length == 8 )
						{
						}
						else if ( m_sAuthorization.Length < 8 )
						{
							// Short strings are padded with loop-index digits. For example,
							// "abcde" has length 5, so c is 3 and the string becomes "abcde012".
							int c = 8 - m_sAuthorization.Length;
							for ( int i=0; i < c; i++ )
							{
								m_sAuthorization = m_sAuthorization + i;
							}
						}
						else
						{
							return false;
						}

						UnicodeEncoding eEncoding = new UnicodeEncoding();
						byte[] kb = eEncoding.GetBytes( m_sAuthorization );

						FileStream fsEncrypted = new FileStream( m_sLicenseFile , FileMode.Open );
						RijndaelManaged RMCrypto = new RijndaelManaged();
						CryptoStream csDecrypt = new CryptoStream( fsEncrypted , RMCrypto.CreateDecryptor( kb, kb ), CryptoStreamMode.Read );
						StreamReader srDecrypt = new StreamReader( csDecrypt );	

						string m_sBuffer = string.Format( "{0}", srDecrypt.ReadToEnd() );

						csDecrypt.Close();
						fsEncrypted.Close();
						return CheckLine( m_sBuffer.Trim() );
					}
					else
					{
						return false;
					}
				}

				return false;
			}
			catch ( Exception ex )
			{
				// The message goes to the console, and the license is treated as not valid.
				System.Console.WriteLine( ex.Message );
				return false;
			}
		}

		
		private bool CheckLine( string sLine )
		{
			try
			{
				char[] delimiterChars = {'\t'};
				// Fewer than five fields throw an index exception, which the catch turns into
				// false. Any fields after the fifth are ignored.
				string[] result = sLine.Split( delimiterChars );
				string NameOfUser 		= result[0];
				string ComputerName		= result[1];
				string LicenseType 		= result[2];
				string UniqueID			= result[3];
				string Serial			= result[4].Trim();
			
				string ActualSerialNo = this.GetSerialNumber( LicenseType );
				if ( UniqueID.CompareTo(UniqueID) == 0 )
				{
					// The expected serial is built from UniqueID followed by LicenseType. For
					// example, "A1" and "Pro" are hashed as "A1Pro".
					string HashResult = this.ComputeHash( UniqueID, LicenseType );
					if ( Serial.CompareTo( HashResult ) == 0 )
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
		}


		private bool GetAuthorizationString()
		{
			try
			{				
				// OpenSubKey with one argument opens the key read-only. A missing key gives null
				// and uses the fallback code.
				RegistryKey m_oRegRuleSoft = Registry.LocalMachine.OpenSubKey( "Software\\Velnetia\\RulesProcessingEngine" );
				if ( m_oRegRuleSoft == null )
				{
					m_sAuthorization = RulesEngine.m_sAuthCode;
				}
				else
				{
					// If the PublicKey value is missing, GetValue gives null and ToString throws.
					// That makes this method return false instead of using the fallback.
					m_sAuthorization = m_oRegRuleSoft.GetValue("PublicKey").ToString();
					if ( m_sAuthorization == "" )
					{
						m_sAuthorization = RulesEngine.m_sAuthCode;
					}
				}

				return true;
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		/// Returns the Base64 SHA-256 of the UTF-8 bytes of the machine name followed by the
		/// argument, so the result differs on each machine.
		/// </summary>
		private string GetSerialNumber( string sUniqueID )
		{
			string strCompNm = Environment.MachineName;
			string strCompMix = strCompNm + sUniqueID;
			byte[] data = System.Text.Encoding.UTF8.GetBytes( strCompMix );
			byte[] result;
			SHA256 shaM = new SHA256Managed();

			result = shaM.ComputeHash(data);
			string strSerial = System.Convert.ToBase64String(result);

			return strSerial;
		}

		
		/// <summary>
		/// Hashes the two strings joined in order. The 32-byte digest always becomes 44 Base64
		/// characters.
		/// </summary>
		private string ComputeHash( string sUniqueOne, string sUniqueTwo )
		{
			string strTemp = sUniqueOne + sUniqueTwo;
			byte[] data = System.Text.Encoding.UTF8.GetBytes( strTemp );
			byte[] result;
			SHA256 shaM = new SHA256Managed();

			result = shaM.ComputeHash(data);
			string strSerial = System.Convert.ToBase64String(result);

			return strSerial;
		}
	}
}
