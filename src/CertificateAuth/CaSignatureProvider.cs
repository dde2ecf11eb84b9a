/*
 * Acts as a certificate-authority provider built on a certificate toolkit's COM objects. It loads
 * a signing certificate and an encryption certificate from a store, filtered by issuer and key
 * usage, and reports their serial number, name, expiry, issuer and content. CertInit stores a
 * cloud stamp configuration, checks it through a hidden PDF plugin control, and then loads both
 * certificates; the certificate getters load the signing certificate lazily while it is null.
 * Verification checks a PKCS#1 signature locally first and then calls a verification server that
 * is created once and reached by late binding. The static stamp configuration is shared by every
 * instance and is read again by CheckCert and GetSealInfo's callers.
 */
namespace CertificateAuth
{
	internal class CaSignatureProvider : CaAbstractions.CaProviderBase
	{
		/// <summary>
		/// Set by LoadSignCertificate and cleared by CAClose; every certificate getter, SignData
		/// and InitCloudStamp (through GetCertSN) read it.
		/// </summary>
		private EpCertToolLib.CertificateX signCertificate;

		/// <summary>
		/// Set by LoadEncryptCertificate, or by GetEncryptSK from a certificate file;
		/// GetCertEncrypt returns whichever one was set last while it is non-null.
		/// </summary>
		private EpCertToolLib.CertificateX encryptCertificate;

		/// <summary>
		/// Shared by both load methods and by GetEncryptSK's file path; if it is null, the load
		/// methods throw inside their try and return false, so CAInit or a verify call must create
		/// it first.
		/// </summary>
		private EpCertToolLib.CertificateCollectionX certificateCollection;

		/// <summary>
		/// Created only in DataVerifyOnServer and then reused, so DataVerify and GetDecryptSK
		/// depend on that call having run earlier on the same instance.
		/// </summary>
		private object verifyServer;

		/// <summary>
		/// Static, so a value stored by CertInit on one instance is what CheckCert on any other
		/// instance passes to InitCloudStamp.
		/// </summary>
		private static string cloudStampConfig;

		/// <summary>
		/// The constructor fills this with two empty strings.
		/// </summary>
		private string[] progIds;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override int CAType()
		{
			return 256;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override int CAInit(int d)
		{
			// Only creates the collection and loads no certificate; it returns 1 on success, or
			// logs the message and stack trace and returns 0.
			try
			{
				this.certificateCollection = new EpCertToolLib.CertificateCollectionXClass();
				return 1;
			}
			catch (System.Exception ex)
			{
				this.ShowLog(ResourceStrings.StringLookup.GetString(1544468) + ex.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + ex.StackTrace);
				return 0;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string[] GetProgID()
		{
			// Returns the field's own array, so a caller that writes into it changes what later
			// calls return.
			return this.progIds;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void CAClose()
		{
			// After this, the getters try to reload lazily, but the load methods need a
			// collection, which only CAInit or the verify methods recreate.
			this.certificateCollection = null;
			this.signCertificate = null;
			this.encryptCertificate = null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string GetIssuer()
		{
			// The issuer filter comes from app settings; a missing or empty value falls back to a
			// built-in lookup string.
			string text = System.Configuration.ConfigurationManager.AppSettings[ResourceStrings.StringLookup.GetString(1544528)];
			if (string.IsNullOrEmpty(text))
			{
				text = ResourceStrings.StringLookup.GetString(1544558);
			}
			return text;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool LoadSignCertificate()
		{
			try
			{
				// These properties configure the shared collection before Load: Quiet is raised
				// while they are set, and key usage 32 picks the set loaded here, where
				// LoadEncryptCertificate uses 16.
				this.certificateCollection.Quiet = 1;
				this.certificateCollection.CryptoInterface = 3;
				this.certificateCollection.ProviderModuleName = ResourceStrings.StringLookup.GetString(1161256);
				this.certificateCollection.CF_KeyUsage = 32;
				this.certificateCollection.CF_Issuer_Contains = this.GetIssuer();
				this.certificateCollection.CF_KeyUsage = 32;
				this.certificateCollection.Quiet = 0;
				this.certificateCollection.DEBUG = 0;
				// Load returns the number of matches. With 0 it returns false and leaves
				// signCertificate as it was (null, or a certificate from an earlier load); with 1
				// it takes index 0; with, say, 3 the user picks one in a dialog, and true is
				// returned.
				int certCount = this.certificateCollection.Load();
				if (certCount == 0)
				{
					return false;
				}
				else if (certCount == 1)
				{
					this.signCertificate = this.certificateCollection.GetAt(0);
					return true;
				}
				else
				{
					this.signCertificate = this.certificateCollection.SelectCertificateDialog();
					return true;
				}
			}
			catch (System.Exception e)
			{
				// Any exception ends in false, with nothing logged.
				return false;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool LoadEncryptCertificate()
		{
			try
			{
				// Mirrors LoadSignCertificate but with key usage 16 and writes encryptCertificate;
				// because the collection is shared, its filters are whatever the last load set.
				this.certificateCollection.Quiet = 1;
				this.certificateCollection.CryptoInterface = 3;
				this.certificateCollection.ProviderModuleName = ResourceStrings.StringLookup.GetString(1161256);
				this.certificateCollection.CF_KeyUsage = 16;
				this.certificateCollection.CF_Issuer_Contains = this.GetIssuer();
				this.certificateCollection.CF_KeyUsage = 16;
				this.certificateCollection.Quiet = 0;
				this.certificateCollection.DEBUG = 0;
				int certCount = this.certificateCollection.Load();
				if (certCount == 0)
				{
					return false;
				}
				else if (certCount == 1)
				{
					this.encryptCertificate = this.certificateCollection.GetAt(0);
					return true;
				}
				else
				{
					this.encryptCertificate = this.certificateCollection.SelectCertificateDialog();
					return true;
				}
			}
			catch (System.Exception e)
			{
				return false;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override int CertInit(int d, string e, string i)
		{
			try
			{
				// A non-empty e is stored as the static stamp configuration before CheckCert runs,
				// since CheckCert reads that field; an empty e skips the check and keeps any
				// earlier configuration.
				if (!string.IsNullOrEmpty(e))
				{
					CaSignatureProvider.cloudStampConfig = e;
					NorvoBex.ComFunction.ShowLog(ResourceStrings.StringLookup.GetString(1544682) + CaSignatureProvider.cloudStampConfig);
					// If the check result contains lookup string 1544708, -1 is returned before
					// any certificate is loaded; GetSealInfo tests the same marker.
					if (this.CheckCert().Contains(ResourceStrings.StringLookup.GetString(1544708)))
					{
						return -1;
					}
				}
				// The && short-circuits, so the encryption certificate is not loaded when the
				// signing load returns false; both must succeed for 1.
				if (this.LoadSignCertificate() && this.LoadEncryptCertificate())
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
			catch (System.Exception ex)
			{
				this.ShowLog(ResourceStrings.StringLookup.GetString(1544722) + ex.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + ex.StackTrace);
				return 0;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string GetCertSN()
		{
			try
			{
				// When the lazy load fails, signCertificate stays null, the property access
				// throws, and the catch logs it and returns an empty string; the next four getters
				// follow the same pattern.
				if (this.signCertificate == null)
				{
					this.LoadSignCertificate();
				}
				return this.signCertificate.SerialNumber;
			}
			catch (System.Exception e)
			{
				this.ShowLog(ResourceStrings.StringLookup.GetString(1544754) + e.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + e.StackTrace);
				return "";
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string GetCertUnitName()
		{
			try
			{
				if (this.signCertificate == null)
				{
					this.LoadSignCertificate();
				}
				return this.signCertificate.FriendlyName;
			}
			catch (System.Exception e)
			{
				this.ShowLog(ResourceStrings.StringLookup.GetString(1544792) + e.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + e.StackTrace);
				return "";
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string GetCertValidDate()
		{
			try
			{
				if (this.signCertificate == null)
				{
					this.LoadSignCertificate();
				}
				return this.signCertificate.NotAfterSystemTime;
			}
			catch (System.Exception e)
			{
				this.ShowLog(ResourceStrings.StringLookup.GetString(1544792) + e.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + e.StackTrace);
				return "";
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string GetCertDN(string d)
		{
			try
			{
				if (this.signCertificate == null)
				{
					this.LoadSignCertificate();
				}
				// Reports the certificate's Issuer field.
				return this.signCertificate.Issuer;
			}
			catch (System.Exception e)
			{
				this.ShowLog(ResourceStrings.StringLookup.GetString(1544792) + e.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + e.StackTrace);
				return "";
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string GetCertConext()
		{
			try
			{
				if (this.signCertificate == null)
				{
					this.LoadSignCertificate();
				}
				return this.signCertificate.Content;
			}
			catch (System.Exception e)
			{
				this.ShowLog(ResourceStrings.StringLookup.GetString(1544832) + e.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + e.StackTrace);
				return "";
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string SignData(string d, short e)
		{
			try
			{
				// Reloads from the store on every call, so with several matching certificates the
				// selection dialog appears for each signature.
				this.LoadSignCertificate();
				return this.signCertificate.PKCS1String(d);
			}
			catch (System.Exception e2)
			{
				// The logged text ends with the input data d.
				this.ShowLog(ResourceStrings.StringLookup.GetString(1544874) + e2.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + e2.StackTrace + ResourceStrings.StringLookup.GetString(212560) + d);
				return "";
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string DataVerify(string d, string e, string i, short o, string p, short t, short @as)
		{
			try
			{
				// The collection is created here on demand, so this path works without CAInit.
				if (this.certificateCollection == null)
				{
					this.certificateCollection = new EpCertToolLib.CertificateCollectionXClass();
				}
				// The signer's certificate is kept apart from the user's own, which the getters report.
				EpCertToolLib.CertificateX signerCertificate = this.certificateCollection.CreateCertificateBase64(e);
				// A local PKCS#1 result whose text equals lookup string 69870 returns 11324 at
				// once; any other local result goes on to the server, which takes the data,
				// signature and certificate in that order.
				if (signerCertificate.PKCS1Verify(i, d).ToString() == ResourceStrings.StringLookup.GetString(69870))
				{
					return ResourceStrings.StringLookup.GetString(11324);
				}
				System.Type type = this.verifyServer.GetType();
				object[] args = new object[]
				{
					d,
					i,
					e,
					0
				};
				// A server result equal to 69870 also maps to 11324; anything else returns 69870.
				if (type.InvokeMember(ResourceStrings.StringLookup.GetString(1162146), System.Reflection.BindingFlags.InvokeMethod, null, this.verifyServer, args).ToString() == ResourceStrings.StringLookup.GetString(69870))
				{
					return ResourceStrings.StringLookup.GetString(11324);
				}
				return ResourceStrings.StringLookup.GetString(69870);
			}
			catch (System.Exception ex)
			{
				this.ShowLog(ResourceStrings.StringLookup.GetString(1544900) + ex.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + ex.StackTrace + ResourceStrings.StringLookup.GetString(212560) + d + ResourceStrings.StringLookup.GetString(212574) + e + ResourceStrings.StringLookup.GetString(212596) + i);
				// Any exception logs the data, certificate and signature and returns 69870.
				return ResourceStrings.StringLookup.GetString(69870);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string DataVerifyOnServer(string d, string e, string i)
		{
			string result;
			try
			{
				if (this.certificateCollection == null)
				{
					this.certificateCollection = new EpCertToolLib.CertificateCollectionXClass();
				}
				EpCertToolLib.CertificateX signerCertificate = this.certificateCollection.CreateCertificateBase64(e);
				// Quiet is raised on the signer certificate before the local check.
				signerCertificate.Quiet = 1;
				// Here a local result equal to 69870 is returned unchanged, and the server is not
				// contacted.
				if (signerCertificate.PKCS1Verify(i, d).ToString() == ResourceStrings.StringLookup.GetString(69870))
				{
					result = ResourceStrings.StringLookup.GetString(69870);
				}
				else
				{
					object value = null;
					// The server is built from the CLSID in lookup string 222596 and kept in the
					// field, so later calls reuse it.
					if (this.verifyServer == null)
					{
						System.Type typeFromCLSID = NorvoBex.ComFunction.GetTypeFromCLSID(new System.Guid(ResourceStrings.StringLookup.GetString(222596)));
						this.verifyServer = System.Activator.CreateInstance(typeFromCLSID);
					}
					if (this.verifyServer == null)
					{
						System.Type typeFromCLSID2 = NorvoBex.ComFunction.GetTypeFromCLSID(new System.Guid(ResourceStrings.StringLookup.GetString(222596)));
						this.verifyServer = System.Activator.CreateInstance(typeFromCLSID2);
					}
					// Each call passes the app setting 1162206 to server method 678562 before
					// verifying.
					string text = System.Configuration.ConfigurationManager.AppSettings[ResourceStrings.StringLookup.GetString(1162206)];
					this.verifyServer.GetType().InvokeMember(ResourceStrings.StringLookup.GetString(678562), System.Reflection.BindingFlags.InvokeMethod, null, this.verifyServer, new object[]
					{
						text
					});
					// Method 232442 runs only when app setting 1162236 is empty, because &&
					// short-circuits; a true result returns 69870 without the fuller check below.
					if (string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings[ResourceStrings.StringLookup.GetString(1162236)]) && System.Convert.ToBoolean(this.verifyServer.GetType().InvokeMember(ResourceStrings.StringLookup.GetString(232442), System.Reflection.BindingFlags.InvokeMethod, null, this.verifyServer, new object[]
					{
						d,
						i,
						0
					})))
					{
						result = ResourceStrings.StringLookup.GetString(69870);
					}
					else
					{
						// The fuller server check gets the data, signature, certificate and 0.
						value = this.verifyServer.GetType().InvokeMember(ResourceStrings.StringLookup.GetString(1162146), System.Reflection.BindingFlags.InvokeMethod, null, this.verifyServer, new object[]
						{
							d,
							i,
							e,
							0
						});
						// An empty result, or any result other than 69870, falls back to a second
						// COM object from CLSID 1162268; a null result throws on ToString and ends
						// in the catch.
						if (string.IsNullOrEmpty(value.ToString()) || value.ToString() != ResourceStrings.StringLookup.GetString(69870))
						{
							System.Type typeFromCLSID3 = NorvoBex.ComFunction.GetTypeFromCLSID(new System.Guid(ResourceStrings.StringLookup.GetString(1162268)));
							value = System.Activator.CreateInstance(typeFromCLSID3);
							// The fallback method takes the certificate, the data, the data's
							// character count and the signature; for a 10-character string the
							// count passed is 10.
							string text2 = value.GetType().InvokeMember(ResourceStrings.StringLookup.GetString(80186), System.Reflection.BindingFlags.InvokeMethod, null, value, new object[]
							{
								e,
								d,
								d.Length,
								i
							}).ToString();
							// The fallback's mapping is inverted: a result of 11324 returns 69870,
							// and any other result returns 11324.
							if (text2 != ResourceStrings.StringLookup.GetString(11324))
							{
								result = ResourceStrings.StringLookup.GetString(11324);
							}
							else
							{
								result = ResourceStrings.StringLookup.GetString(69870);
							}
						}
						else
						{
							result = ResourceStrings.StringLookup.GetString(69870);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				this.ShowLog(ResourceStrings.StringLookup.GetString(1544900) + ex.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + ex.StackTrace + ResourceStrings.StringLookup.GetString(212560) + d + ResourceStrings.StringLookup.GetString(212574) + e + ResourceStrings.StringLookup.GetString(212596) + i);
				// Any exception, including a failed COM creation, yields 11324.
				result = ResourceStrings.StringLookup.GetString(11324);
			}
			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string GetCertEncrypt()
		{
			try
			{
				if (this.encryptCertificate == null)
				{
					// A failed load leaves the field null, so the Content access throws and the
					// catch returns an empty string.
					this.LoadEncryptCertificate();
				}
				return this.encryptCertificate.Content;
			}
			catch (System.Exception e)
			{
				this.ShowLog(ResourceStrings.StringLookup.GetString(1544926) + e.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + e.StackTrace);
				return "";
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string GetEncryptSK(string d, string e)
		{
			string result;
			// When e names an existing file, the certificate comes from that file instead of the
			// store.
			if (System.IO.File.Exists(e))
			{
				try
				{
					this.ShowLog(ResourceStrings.StringLookup.GetString(1544968));
					// Five looked-up substrings are removed from the file text before the rest
					// goes to CreateCertificateBase64.
					string certBase64 = System.IO.File.ReadAllText(e).Replace(ResourceStrings.StringLookup.GetString(84280), "").Replace(ResourceStrings.StringLookup.GetString(84338), "").Replace(ResourceStrings.StringLookup.GetString(77370), "");
					certBase64 = certBase64.Replace(ResourceStrings.StringLookup.GetString(81686), "");
					certBase64 = certBase64.Replace(ResourceStrings.StringLookup.GetString(81692), "");
					// The file certificate replaces encryptCertificate, so GetCertEncrypt later
					// returns it instead of loading from the store; this uses the collection
					// without creating it.
					this.encryptCertificate = this.certificateCollection.CreateCertificateBase64(certBase64);
					result = this.encryptCertificate.PublicEncrypt(d);
				}
				catch (System.Exception ex)
				{
					this.ShowLog(ResourceStrings.StringLookup.GetString(1545000) + ex.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + ex.StackTrace);
					result = "";
				}
			}
			else
			{
				try
				{
					this.ShowLog(ResourceStrings.StringLookup.GetString(1545034));
					// Otherwise the store copy is loaded again before each encryption.
					this.LoadEncryptCertificate();
					result = this.encryptCertificate.PublicEncrypt(d);
				}
				catch (System.Exception ex2)
				{
					this.ShowLog(ResourceStrings.StringLookup.GetString(1545066) + ex2.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + ex2.StackTrace);
					result = "";
				}
			}
			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string GetDecryptSK(string d)
		{
			try
			{
				// Reloads the encryption certificate each call and decrypts with its private key.
				this.LoadEncryptCertificate();
				string decrypted = this.encryptCertificate.PrivateDecrypt(d);
				// Only an empty local result asks the server (method 232794 with the data and 0),
				// which needs DataVerifyOnServer to have created it.
				if (string.IsNullOrEmpty(decrypted))
				{
					System.Type type = this.verifyServer.GetType();
					object[] args = new object[]
					{
						d,
						0
					};
					decrypted = type.InvokeMember(ResourceStrings.StringLookup.GetString(232794), System.Reflection.BindingFlags.InvokeMethod, null, this.verifyServer, args).ToString();
				}
				return decrypted;
			}
			catch (System.Exception ex)
			{
				this.ShowLog(ResourceStrings.StringLookup.GetString(1545100) + ex.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1544500) + ex.StackTrace);
				return "";
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override System.Text.StringBuilder EpClientJS()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			string issuer = this.GetIssuer();
			// The client configuration comes from app setting 1545130, as '@'-separated fields.
			string text = System.Configuration.ConfigurationManager.AppSettings[ResourceStrings.StringLookup.GetString(1545130)];
			string[] array = new string[]
			{
				"",
				"",
				"",
				"",
				""
			};
			string text2 = "";
			// Only a non-empty setting continues; otherwise the exception below leaves the method,
			// so the five-empty default array is always replaced before use.
			if (!string.IsNullOrEmpty(text))
			{
				// Indexes 0 to 4 are read, so the setting needs at least five fields; fewer throws
				// IndexOutOfRangeException to the caller, since nothing here catches it.
				array = text.Split(new char[]
				{
					'@'
				});
				// Field 3 is wrapped between two lookup strings. For "a@b@c@d@e", this wraps "d",
				// and the line below uses b and c twice, then d and e, and a at the end.
				text2 = ResourceStrings.StringLookup.GetString(1545164) + array[3] + ResourceStrings.StringLookup.GetString(1545182);
			}
			else
			{
				throw new NorvoBex.WelveLioException(0, ResourceStrings.StringLookup.GetString(1545206), null);
			}
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1545284));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(971122));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1163526) + issuer + ResourceStrings.StringLookup.GetString(1163964));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1164642) + issuer + ResourceStrings.StringLookup.GetString(1165078));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1545460) + text2 + ResourceStrings.StringLookup.GetString(1545808) + array[1] + ResourceStrings.StringLookup.GetString(1545842) + array[2] + ResourceStrings.StringLookup.GetString(1545884) + array[1] + ResourceStrings.StringLookup.GetString(1171058) + array[2] + ResourceStrings.StringLookup.GetString(1171058) + array[3] + ResourceStrings.StringLookup.GetString(1171058) + array[4] + ResourceStrings.StringLookup.GetString(1546046) + array[0] + ResourceStrings.StringLookup.GetString(1546168));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1491644));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1540102));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1492334));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1492666));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1493000));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1493380));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1493742));
			// Field 0 is inserted a second time here.
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1546884) + array[0] + ResourceStrings.StringLookup.GetString(1547124));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1495710));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1496128));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1496770));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1497074));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1413098));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1430210));
			return stringBuilder;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override System.Text.StringBuilder EpClientObj()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			// Three fixed lookup lines, with no configuration read.
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1180842));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1180626));
			stringBuilder.AppendLine(ResourceStrings.StringLookup.GetString(1180418));
			return stringBuilder;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override System.Text.StringBuilder EpClientJS4JS()
		{
			return new System.Text.StringBuilder();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string EpClientAxdName()
		{
			return "";
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string ZhengShuType()
		{
			// Returns a fixed lookup string.
			return ResourceStrings.StringLookup.GetString(69864);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string CheckCert()
		{
			try
			{
				// Runs the hidden-control stamp check with the static configuration; a result
				// containing lookup string 346662 becomes 11324, and any other result, including
				// an empty one, is returned as-is.
				string cloudStampResult = this.InitCloudStamp(CaSignatureProvider.cloudStampConfig);
				if (cloudStampResult.Contains(ResourceStrings.StringLookup.GetString(346662)))
				{
					return ResourceStrings.StringLookup.GetString(11324);
				}
				else
				{
					return cloudStampResult;
				}
			}
			catch (System.Exception e)
			{
				// An exception here, such as one thrown while building the form before
				// InitCloudStamp's own try, returns 69870.
				return ResourceStrings.StringLookup.GetString(69870);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override int CheckUserPin(string d)
		{
			AxIWEBOALib.AxDocEdit axDocEdit = null;
			System.Windows.Forms.Form form = null;
			int result;
			try
			{
				axDocEdit = new AxIWEBOALib.AxDocEdit();
				form = new System.Windows.Forms.Form();
				// The ActiveX wrapper is placed in a form between BeginInit and EndInit so that it
				// has a container; AxHost methods throw InvalidActiveXStateException if the
				// underlying control has not been created.
				axDocEdit.BeginInit();
				form.Controls.Add(axDocEdit);
				axDocEdit.EndInit();
				// Mode 36 is tried first. A 1 returns 1; a 0 retries with mode 28 and returns that
				// result; for example, 0 and then 1 gives 1. Any other first value is returned
				// unchanged.
				int pinResult = axDocEdit.CheckUserPin(36, d, "");
				if (pinResult == 1)
				{
					result = 1;
				}
				else
				{
					if (pinResult == 0)
					{
						result = axDocEdit.CheckUserPin(28, d, "");
					}
					else
					{
						result = pinResult;
					}
				}
			}
			catch (System.Exception e)
			{
				// Any exception maps to 2, which is distinct from the control's 1 and 0.
				result = 2;
			}
			finally
			{
				if (form != null)
				{
					form.Close();
				}
				// If the AxDocEdit constructor throws, axDocEdit is still null here.
				if (axDocEdit != null)
				{
					axDocEdit.Dispose();
				}
			}
			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string GetDeviceNum()
		{
			try
			{
				HSICCERTXLib.CertX certX = new HSICCERTXLib.CertXClass();
				// Calls the device-serial method with 0 and returns its text; on failure, it logs
				// at Error level and rethrows to the caller.
				return certX.Alvorio_GetDevSN(0).ToString();
			}
			catch (System.Exception ex)
			{
				this.WriteLog(NorvoBex.CABase.LogLevel.Error, ResourceStrings.StringLookup.GetString(1432046) + ex.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(346854) + ex.StackTrace);
				throw ex;
			}
			finally
			{
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override int GetCerType()
		{
			return 1;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override System.Collections.Generic.Dictionary<string, string> T_SignInfo()
		{
			// Three fixed key/value lookup pairs.
			return new System.Collections.Generic.Dictionary<string, string>
			{
				{
					ResourceStrings.StringLookup.GetString(240696),
					ResourceStrings.StringLookup.GetString(240708)
				},
				{
					ResourceStrings.StringLookup.GetString(240720),
					ResourceStrings.StringLookup.GetString(1541524)
				},
				{
					ResourceStrings.StringLookup.GetString(243544),
					ResourceStrings.StringLookup.GetString(1544272)
				}
			};
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private string InitCloudStamp(string d)
		{
			// A borderless form at -22000,-22000, with no taskbar entry, is made visible so that
			// the plugin control gets created without appearing on screen.
			System.Windows.Forms.Form form = new System.Windows.Forms.Form();
			form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			form.Location = new System.Drawing.Point(-22000, -22000);
			form.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			form.ShowInTaskbar = false;
			form.Visible = true;
			AxZJGGZYPDFSignatureLib.AxZJGGZYPDFPlugInCtrl axZJGGZYPDFPlugInCtrl = new AxZJGGZYPDFSignatureLib.AxZJGGZYPDFPlugInCtrl();
			axZJGGZYPDFPlugInCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
			axZJGGZYPDFPlugInCtrl.Location = new System.Drawing.Point(-22000, -22000);
			axZJGGZYPDFPlugInCtrl.Name = ResourceStrings.StringLookup.GetString(1547844);
			// Form.Dispose in the finally block also disposes this control, since it is in the
			// form's Controls collection.
			form.Controls.Add(axZJGGZYPDFPlugInCtrl);
			string result;
			try
			{
				// The configuration must be non-empty and contain lookup string 83014; otherwise
				// this logs and returns an empty string.
				if (string.IsNullOrEmpty(d) || !d.Contains(ResourceStrings.StringLookup.GetString(83014)))
				{
					NorvoBex.ComFunction.ShowLog(ResourceStrings.StringLookup.GetString(1547884));
					result = "";
				}
				else
				{
					// Fields 1 to 4 are read, so at least five '@'-separated fields are needed;
					// fewer throws, and the catch returns an empty string.
					string[] array = d.Split(new char[]
					{
						'@'
					});
					string text = ResourceStrings.StringLookup.GetString(1545164) + array[3] + ResourceStrings.StringLookup.GetString(1545182);
					// For "x@a@b@c@d", the server is initialized with "c" wrapped, plus "a" and
					// "b"; field 0 is never read here.
					axZJGGZYPDFPlugInCtrl.Ep_InitOpenApiServer(ResourceStrings.StringLookup.GetString(1547924) + text + ResourceStrings.StringLookup.GetString(1545808) + array[1] + ResourceStrings.StringLookup.GetString(1545842) + array[2] + ResourceStrings.StringLookup.GetString(1218506));
					// GetCertSN may load the signing certificate, and with several matches this
					// shows the selection dialog.
					string certSN = this.GetCertSN();
					if (string.IsNullOrEmpty(certSN))
					{
						NorvoBex.ComFunction.ShowLog(ResourceStrings.StringLookup.GetString(1547956));
						result = "";
					}
					else
					{
						// Waits 500 ms between initializing the server and requesting stamps.
						System.Threading.Thread.Sleep(500);
						string cloudStampResult = axZJGGZYPDFPlugInCtrl.Ep_InitCloudStamp(array[1], array[2], array[3], array[4], certSN);
						// A result containing 346662 is the stamp data, which GetSealInfo parses;
						// any other result is replaced by a message.
						if (cloudStampResult.Contains(ResourceStrings.StringLookup.GetString(346662)))
						{
							result = cloudStampResult;
						}
						else
						{
							string message = ResourceStrings.StringLookup.GetString(1547982);
							string text4 = array[1];
							// The message part depends on field 1: 69864 picks 1548026, 144 picks
							// 1548038, and 11324 or any other value picks 1548014.
							if (!(text4 == ResourceStrings.StringLookup.GetString(11324)))
							{
								if (!(text4 == ResourceStrings.StringLookup.GetString(69864)))
								{
									if (!(text4 == ResourceStrings.StringLookup.GetString(144)))
									{
										message += ResourceStrings.StringLookup.GetString(1548014);
									}
									else
									{
										message += ResourceStrings.StringLookup.GetString(1548038);
									}
								}
								else
								{
									message += ResourceStrings.StringLookup.GetString(1548026);
								}
							}
							else
							{
								message += ResourceStrings.StringLookup.GetString(1548014);
							}
							message += ResourceStrings.StringLookup.GetString(1548050);
							result = message;
						}
					}
				}
			}
			catch (System.Exception e)
			{
				// Any exception returns an empty string, which CheckCert returns as-is.
				result = "";
			}
			finally
			{
				if (form != null)
				{
					form.Dispose();
				}
				form = null;
			}
			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string GetSealInfo(string d)
		{
			try
			{
				// Each getter logs its own failure and returns an empty string, so missing
				// certificate data becomes empty fields instead of an error.
				string certDN = this.GetCertDN("");
				this.GetCertSN();
				string certConext = this.GetCertConext();
				string certValidDate = this.GetCertValidDate();
				string certUnitName = this.GetCertUnitName();
				Newtonsoft.Json.Linq.JArray jArray = new Newtonsoft.Json.Linq.JArray();
				// One info object is reused for every seal; each pass overwrites its fields and
				// then adds a serialized copy.
				NorvoBex.ZJCQCA.ZJQZInfo zJQZInfo = new NorvoBex.ZJCQCA.ZJQZInfo();
				zJQZInfo.certname = certUnitName;
				zJQZInfo.signcert = certConext;
				zJQZInfo.sealtime = certValidDate;
				string sealPicH = "";
				string sealPicW = "";
				// A result containing the same marker that CertInit maps to -1 is returned
				// unchanged, without being parsed.
				string cloudStampResult = this.InitCloudStamp(d);
				if (cloudStampResult.Contains(ResourceStrings.StringLookup.GetString(1544708)))
				{
					return cloudStampResult;
				}
				// Records are split by lookup regex 346804, and each record by 346662 into a
				// "type-name" header and a base64 image.
				string[] seals = System.Text.RegularExpressions.Regex.Split(cloudStampResult, ResourceStrings.StringLookup.GetString(346804));
				if (seals.Length == 0)
				{
					return "";
				}
				int index = 1;
				foreach (string seal in seals)
				{
					string[] sealParts = System.Text.RegularExpressions.Regex.Split(seal, ResourceStrings.StringLookup.GetString(346662));
					// The header is cut at its first '-', so "A-Main-Seal" gives type "A" and name
					// "Main-Seal"; a header with no '-' gives -1, Substring throws, and the method
					// returns an empty string.
					int dashIndex = sealParts[0].IndexOf('-');
					string sealType = sealParts[0].Substring(0, dashIndex);
					string sealName = sealParts[0].Substring(dashIndex + 1);
					zJQZInfo.sealimg = sealParts[1];
					zJQZInfo.sealname = sealName;
					// Sizes are set only when the upper-cased issuer contains lookup string
					// 1161658; otherwise sealPicH and sealPicW keep the previous seal's values,
					// since they are declared outside the loop.
					if (certDN.ToUpper().Contains(ResourceStrings.StringLookup.GetString(1161658)) && sealType.Equals(ResourceStrings.StringLookup.GetString(11324)))
					{
						sealPicH = ResourceStrings.StringLookup.GetString(1185508);
						sealPicW = ResourceStrings.StringLookup.GetString(1185508);
					}
					if (certDN.ToUpper().Contains(ResourceStrings.StringLookup.GetString(1161658)) && sealType.Equals(ResourceStrings.StringLookup.GetString(69864)))
					{
						sealPicW = ResourceStrings.StringLookup.GetString(1185518);
						System.Drawing.Image image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(EpSignature.epsignature.utils.Base64Util.decode(zJQZInfo.sealimg)));
						int width = image.Width;
						int height = image.Height;
						image.Dispose();
						// The height keeps the image's aspect ratio at a width of 95: a 190×100
						// image gives 95/190×100 = 50.
						sealPicH = (95f / width * height).ToString(ResourceStrings.StringLookup.GetString(1185526));
					}
					if (certDN.ToUpper().Contains(ResourceStrings.StringLookup.GetString(1161658)) && sealType.Equals(ResourceStrings.StringLookup.GetString(144)))
					{
						sealPicW = ResourceStrings.StringLookup.GetString(1185518);
						System.Drawing.Image image2 = System.Drawing.Image.FromStream(new System.IO.MemoryStream(EpSignature.epsignature.utils.Base64Util.decode(zJQZInfo.sealimg)));
						int width2 = image2.Width;
						int height2 = image2.Height;
						image2.Dispose();
						sealPicH = (95f / width2 * height2).ToString(ResourceStrings.StringLookup.GetString(1185526));
					}
					// The index is 1-based in record order.
					zJQZInfo.index = index.ToString();
					index++;
					zJQZInfo.sealtype = sealType;
					zJQZInfo.sealPicH = sealPicH;
					zJQZInfo.sealPicW = sealPicW;
					// Serializing and then deserializing makes an independent JSON copy, so later
					// changes to the shared object do not alter entries already added.
					jArray.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(zJQZInfo)));
				}
				return jArray.ToString();
			}
			catch (System.Exception e)
			{
				// Any exception is logged at Error level and returns an empty string.
				this.WriteLog(NorvoBex.CABase.LogLevel.Error, ResourceStrings.StringLookup.GetString(1185538) + e.Message + System.Environment.NewLine + ResourceStrings.StringLookup.GetString(1161340) + e.StackTrace);
				return "";
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool NeedRootCheck()
		{
			return false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CaSignatureProvider()
		{
			// Startup initialization runs before the fields are set.
			Bootstrap.Startup.Initialize();
			this.progIds = new string[]
			{
				"",
				""
			};
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static CaSignatureProvider()
		{
			// The static stamp configuration starts empty, so CheckCert before any CertInit with a
			// non-empty value gets an empty result from InitCloudStamp.
			Bootstrap.Startup.Initialize();
			CaSignatureProvider.cloudStampConfig = "";
		}
	}
}
