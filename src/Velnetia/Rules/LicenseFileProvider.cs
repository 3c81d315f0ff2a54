/*
 * Chooses which license object a component receives by validating an encrypted license file.
 * GetLicense calls CheckLicense, which loads a key string through GetAuthorizationString, pads it
 * to eight characters and uses its bytes as both the Rijndael key and the IV to decrypt the file.
 * CheckLine then checks the tab-separated record against two Base64 SHA-256 values. Any failure
 * yields a personal license.
 */
using System;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Text;

namespace Velnetia.Rules
{
	[Serializable]
	public class LicenseFileProvider : LicenseProvider
	{
		/// <summary>
		/// Filled by GetAuthorizationString and then padded in place by CheckLicense, so the two
		/// calls share this state.
		/// </summary>
		private string				m_sAuthorization = "";
		/// <summary>
		/// A relative name, so File.Exists and FileStream resolve it against the process's current
		/// directory.
		/// </summary>
		private string				m_sLicenseFile = "PridaTec.lic";

		public LicenseFileProvider()
		{
		}
		
		public override License GetLicense( LicenseContext context, 
											Type type, 
											object instance, 
											bool allowExceptions )
		{
			// A failed check produces a personal license rather than null or an exception, even
			// when allowExceptions is true.
			if( CheckLicense() )
			{
				if( context.UsageMode == LicenseUsageMode.Runtime )
				{
					return new CommercialLicense(type);
				}
				if( context.UsageMode == LicenseUsageMode.Designtime )
				{
					return new CommercialLicense(type);
				}
			}
			else
			{
				return new PersonalLicense(type);
			}
			return null;
		}

		private bool CheckLicense()
		{
			try
			{
				if( GetAuthorizationString() )
				{
					if( File.Exists(m_sLicenseFile) )
					{
						/**********************************
						 *** Generate the Initialization Vector 
						 *** for Rijndael Cryptography
						 *** The Vector must be 8 in length
						 ***********************************/
						if( m_sAuthorization.Length != 8 )
						{
							// UnicodeEncoding gives two bytes per character, so eight characters
							// make 16 bytes, matching the 128-bit key and block size; longer
							// strings are rejected.
							if( m_sAuthorization.Length < 8 )
							{
								// Shorter strings get digits appended: length 5 gives x = 3 and
								// appends "0", "1", "2" to reach eight characters; an empty string
								// becomes "01234567".
								int		x = 8 - m_sAuthorization.Length;
								for( int i=0; i<x; i++ )
								{
									m_sAuthorization += i;
								}
							}
							else
							{
								return false;
							}
						}
						UnicodeEncoding		uEncode = new UnicodeEncoding();
						byte[]				bytesKeyVector = uEncode.GetBytes(m_sAuthorization);
						
						// Decrypt the license file using the
						// generated vector as key and Initialization Vector.

						FileStream 			fsCrypto = new FileStream( m_sLicenseFile, FileMode.Open);
						RijndaelManaged 	cryptic = new RijndaelManaged();
						CryptoStream 		cryptoStream = new CryptoStream( fsCrypto, 
																			 cryptic.CreateDecryptor( bytesKeyVector, 
																									  bytesKeyVector ),
																			 CryptoStreamMode.Read	);
						StreamReader 		srReader = new StreamReader(cryptoStream);
						// ReadToEnd decrypts the whole file; a decryption error thrown here
						// reaches the catch below and returns false.
						string 				fileData = string.Format("{0}",srReader.ReadToEnd());
				
						cryptoStream.Close();
						fsCrypto.Close();
						
						// Check the License String for validity
						return CheckLine( fileData.Trim() );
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
			catch( Exception x )
			{
				// Any exception from the registry, the file or decryption is written to the
				// console and treated as an invalid license.
				global::System.Console.WriteLine( x.Message );
				return false;
			}
			
		}

		private bool CheckLine( string sLine )
		{
			try
			{
				char[]	delimiter = new char[1];
				delimiter[0] = '\t';
				// The record needs at least five tab-separated fields; with fewer, the indexing
				// throws and the catch returns false.
				string[] record = sLine.Split(delimiter);
				string sUserName = record[0];
				string sPassword = record[1];
				string sUniqueOne = record[2];
				string sUniqueTwo = record[3];
				string sHash = record[4].Trim();

				// The fourth field must equal the Base64 SHA-256 of this machine's name followed
				// by the third field, which ties the file to one machine name.
				string sSerial = GetSerialNumber(sUniqueOne);
				
				if( sSerial.CompareTo(sUniqueTwo) == 0 )
				{
					// The hash input is the fourth field followed by the third; the fifth field
					// must match its Base64 SHA-256.
					string hashString = ComputeHash(sUniqueTwo,sUniqueOne);
					if( sHash.CompareTo(hashString) == 0 )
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
				RegistryKey		Key = Registry.LocalMachine.OpenSubKey("Software\\Velnetia\\RulesEngine");
				
				if( Key == null )
				{
					// This key should always be present.
					// However, if it is missing, set the 
					// auth code from a hard-coded place
					// that is compiled into the source.
					m_sAuthorization = RulesEngine.m_sAuthCode;
				}
				else
				{
					// GetValue returns null when PublicKey is absent, so ToString throws and the
					// catch returns false; only an empty value uses the fallback.
					m_sAuthorization = Key.GetValue("PublicKey").ToString();
					if( m_sAuthorization == "" )
					{
						// This value should always be present.
						// However, if it is missing, see above.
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

		private string GetSerialNumber( string sUniqueID )
		{
			// Renaming the computer changes this serial, so an existing license file then fails
			// CheckLine.
			string machineID = Environment.MachineName;
			string preHashString = machineID + sUniqueID;
			
			byte[] 			hashMe = System.Text.Encoding.UTF8.GetBytes(preHashString);
			byte[] 			hashed;
			SHA256 			sha256 = new SHA256Managed();
			
			hashed = sha256.ComputeHash(hashMe);
			
			// Base64 of the 32-byte digest is 44 characters, the text form CheckLine compares.
			string serialNumber = Convert.ToBase64String(hashed);
			
			return serialNumber;
		}

		private string ComputeHash( string sUniqueOne,
									string sUniqueTwo )
		{
			string preHashLicense = sUniqueOne + sUniqueTwo;
			
			byte[] 			hashMe = System.Text.Encoding.UTF8.GetBytes(preHashLicense);
			byte[] 			hashed;
			SHA256 			sha256 = new SHA256Managed();
			
			hashed = sha256.ComputeHash(hashMe);
			
			string licenseHash = Convert.ToBase64String(hashed);

			return licenseHash;
		}
	}
}
