/*
 * Adapts a USB key's ActiveX security control to the provider base class. One shared control,
 * created on demand inside a hidden KeyPanelForm, serves certificate reads, signing, encryption,
 * decryption and PIN checks. Most readers open the key and reread its certificate on every call,
 * so they do not depend on each other's call order once the control exists. Errors are caught and
 * logged through ShowLog, then turned into an empty string or a numeric failure code. Server-side
 * verification instead builds its own control on a dedicated single-threaded apartment (STA)
 * thread.
 */
namespace CertBridge
{
	using System;
	using System.Configuration;
	using System.Runtime.CompilerServices;
	using System.Text;
	using System.Windows.Forms;
	using NorvoBex;
	using SecureKeyForms;
	using WebBrowser = System.Windows.Forms.WebBrowser;

	internal class UsbKeyCertProvider : CaAbstractions.CaProviderBase
	{
		/// <summary>
		/// Filled once by the constructor and handed out unchanged by GetProgID.
		/// </summary>
		private string[] progIds;

		/// <summary>
		/// Holds the form that hosts AxControl, so the control's parent stays referenced while the
		/// control is in use.
		/// </summary>
		private KeyPanelForm keyForm;

		/// <summary>
		/// Shared by every member. It is null before CAInit and after CAClose. Only CAInit,
		/// CheckUserPin and GetDeviceNum create it. If other members run while it is null, the null
		/// access falls into their catch and they return their failure value. GetEncryptSK is the
		/// exception to this.
		/// </summary>
		public AxSecNdjzLib.AxSecNdjz AxControl;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int CAType()
		{
			return 138;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string[] GetProgID()
		{
			return progIds;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int CAInit(int mode)
		{
			try
			{
				// While a control exists, a repeated CAInit keeps it rather than building another
				// form.
				if (AxControl == null)
				{
					keyForm = new KeyPanelForm();
					AxControl = keyForm.KeyControl;
				}
				return 1;
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3948384) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
				// A construction failure is reported as 0, in contrast to 1 on success.
				return 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CAClose()
		{
			// Only the references are dropped. The next CAInit, CheckUserPin or GetDeviceNum
			// builds a fresh form and control.
			AxControl = null;
			keyForm = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int CertInit(int mode, string option, string extra)
		{
			try
			{
				bool opened = AxControl.OpenUSBKeyWithPassword("");
				// The certificate read runs even when opening fails. The result depends only on
				// whether the key opened, not on this read.
				AxControl.ReadCertFromKey();
				if (opened)
				{
					return 1;
				}
				return 0;
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3948444) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
				return 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetCertSN()
		{
			try
			{
				// When the key does not open, the method returns an empty string, which is the
				// same value the catch returns. Callers cannot tell the two cases apart.
				if (!AxControl.OpenUSBKeyWithPassword(""))
				{
					return "";
				}
				AxControl.ReadCertFromKey();
				string certData = AxControl.GetCertData();
				// Parses the certificate text just read, using selector 2. The next readers follow
				// the same steps and differ only in the selector passed, or for GetCertSKID in
				// reading the encryption certificate.
				return AxControl.SOF_GetCertInfo(certData, 2);
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3948476) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetCertSKID()
		{
			try
			{
				if (!AxControl.OpenUSBKeyWithPassword(""))
				{
					return "";
				}
				AxControl.ReadCertFromKey();
				// Reads the key's separate encryption certificate. If that read reports failure,
				// the method returns empty even though the key opened.
				if (AxControl.ReadEncryptCertFromUsbKey())
				{
					string encryptCert = AxControl.GetEncryptCertData();
					// Selector 37 is applied to the encryption certificate, not to the signing
					// certificate the other readers parse.
					return AxControl.SOF_GetCertInfo(encryptCert, 37).ToString();
				}
				return "";
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3948512) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetCertUnitName()
		{
			try
			{
				if (!AxControl.OpenUSBKeyWithPassword(""))
				{
					return "";
				}
				AxControl.ReadCertFromKey();
				string certData = AxControl.GetCertData();
				return AxControl.SOF_GetCertInfo(certData, 23).ToString();
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3948552) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetCertValidDate()
		{
			try
			{
				if (!AxControl.OpenUSBKeyWithPassword(""))
				{
					return "";
				}
				AxControl.ReadCertFromKey();
				string certData = AxControl.GetCertData();
				return AxControl.SOF_GetCertInfo(certData, 18).ToString();
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3948590) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetCertDN(string name)
		{
			try
			{
				if (!AxControl.OpenUSBKeyWithPassword(""))
				{
					return "";
				}
				AxControl.ReadCertFromKey();
				string certData = AxControl.GetCertData();
				return AxControl.SOF_GetCertInfo(certData, 32).ToString();
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3948630) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetCertConext()
		{
			try
			{
				if (!AxControl.OpenUSBKeyWithPassword(""))
				{
					return "";
				}
				AxControl.ReadCertFromKey();
				// Returns the raw certificate text itself. The other readers parse this same text
				// with SOF_GetCertInfo.
				return AxControl.GetCertData();
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3948670) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string SignData(string data, short mode)
		{
			try
			{
				if (!AxControl.OpenUSBKeyWithPassword(""))
				{
					return "";
				}
				AxControl.ReadCertFromKey();
				// The signature is fetched by a second call, and only when signing reports
				// success. Otherwise the method returns empty.
				if (AxControl.SignDataWithKey(data))
				{
					return AxControl.GetSignData().ToString();
				}
				return "";
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3948712) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace + ResourceStrings.StringLookup.Get(212438) + data);
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string DataVerify(string data, string cert, string signature, short option1, string option2, short option3, short option4)
		{
			try
			{
				// Verification uses the shared control without opening the key, and the
				// certificate comes from the caller. data.Length is passed as the length argument,
				// so a null data throws and lands in the catch.
				if (Convert.ToBoolean(AxControl.SOF_VerifySignedData(cert, data, data.Length, signature)))
				{
					return ResourceStrings.StringLookup.Get(11324);
				}
				return ResourceStrings.StringLookup.Get(69870);
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3948738) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace + ResourceStrings.StringLookup.Get(212560) + data + ResourceStrings.StringLookup.Get(212574) + cert + ResourceStrings.StringLookup.Get(212596) + signature);
				// An exception returns the same string as a failed verification.
				return ResourceStrings.StringLookup.Get(69870);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string DataVerifyOnServer(string data, string cert, string signature)
		{
			// All inputs and the result travel through the verifier's fields, because a
			// ThreadStart delegate takes no arguments and returns nothing.
			ServerVerifier verifier = new ServerVerifier();
			verifier.Certificate = cert;
			verifier.OrgDate = data;
			verifier.Signature = signature;
			verifier.AxSecControl = null;
			verifier.form1 = null;
			verifier.result = "";
			try
			{
				System.Threading.Thread thread = new System.Threading.Thread(verifier.VerifyOnThread);
				// ActiveX controls run in a single-threaded apartment, and the calling thread may
				// not be one. The apartment state must be set before Start.
				thread.SetApartmentState(System.Threading.ApartmentState.STA);
				thread.IsBackground = true;
				thread.Start();
				// Join blocks until the worker finishes, so the read of result afterwards sees its
				// final value.
				thread.Join();
				return verifier.result;
			}
			catch (Exception ex)
			{
				WriteLog(CABase.LogLevel.Error, ResourceStrings.StringLookup.Get(3948764) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948802) + ex.StackTrace);
				// A failure to start or join returns the same string the worker uses for a failed
				// check.
				return ResourceStrings.StringLookup.Get(11324);
			}
			finally
			{
				// The worker may already have disposed its control. This check covers a control
				// that was created but not reached by that dispose.
				if (verifier.AxSecControl != null)
				{
					((System.ComponentModel.Component)verifier.AxSecControl).Dispose();
				}
				verifier.form1 = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetCertEncrypt()
		{
			try
			{
				if (!AxControl.OpenUSBKeyWithPassword(""))
				{
					return "";
				}
				AxControl.ReadCertFromKey();
				if (AxControl.ReadEncryptCertFromUsbKey())
				{
					return AxControl.GetEncryptCertData().ToString();
				}
				return "";
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3948836) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetEncryptSK(string data, string certPath)
		{
			// This call sits outside the try, so a null control throws to the caller instead of
			// returning empty. Unlike the other readers, this method does not open the key here.
			AxControl.ReadCertFromKey();
			string cert, encrypted;
			// A certificate file at certPath takes precedence over the encryption certificate
			// stored on the key.
			if (System.IO.File.Exists(certPath))
			{
				ShowLog(ResourceStrings.StringLookup.Get(3948878));
				// Three fixed substrings are removed from the file text before it is used as the
				// certificate.
				cert = System.IO.File.ReadAllText(certPath).Replace(ResourceStrings.StringLookup.Get(84280), "").Replace(ResourceStrings.StringLookup.Get(84338), "");
				cert = cert.Replace(ResourceStrings.StringLookup.Get(81692), "");
				try
				{
					encrypted = AxControl.SOF_PubKeyEncryptLongData(cert, data).ToString();
				}
				catch (Exception ex)
				{
					ShowLog(ResourceStrings.StringLookup.Get(3948910) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
					encrypted = "";
				}
			}
			else
			{
				ShowLog(ResourceStrings.StringLookup.Get(3948944));
				try
				{
					// GetCertEncrypt opens the key itself and returns empty when the key has no
					// encryption certificate. That value is still passed to the encryption call.
					string keyCert = GetCertEncrypt();
					encrypted = AxControl.SOF_PubKeyEncryptLongData(keyCert, data).ToString();
				}
				catch (Exception ex)
				{
					ShowLog(ResourceStrings.StringLookup.Get(3948976) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
					encrypted = "";
				}
			}
			// A failure in either branch leaves encrypted empty, so the caller sees the same
			// result for a file failure and a key failure.
			return encrypted;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetDecryptSK(string encrypted)
		{
			try
			{
				if (!AxControl.OpenUSBKeyWithPassword(""))
				{
					return "";
				}
				AxControl.ReadCertFromKey();
				// Decryption runs with the key's private key, so the key must open first.
				return AxControl.SOF_PriKeyDecryptLongData("", encrypted).ToString();
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3949010) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override StringBuilder EpClientJS()
		{
			// Each fragment becomes its own line through AppendLine. Only one line is
			// parameterized.
			StringBuilder script = new StringBuilder();
			// If the setting is absent, AppSettings yields null. String concatenation treats null
			// as empty, so the parameterized line then joins its two fragments directly.
			string setting = ConfigurationManager.AppSettings[ResourceStrings.StringLookup.Get(1210)];
			script.AppendLine(ResourceStrings.StringLookup.Get(3911726));
			script.AppendLine(ResourceStrings.StringLookup.Get(3941988));
			script.AppendLine(ResourceStrings.StringLookup.Get(3912218));
			script.AppendLine(ResourceStrings.StringLookup.Get(3912684));
			script.AppendLine(ResourceStrings.StringLookup.Get(3942456));
			script.AppendLine(ResourceStrings.StringLookup.Get(3942826));
			script.AppendLine(ResourceStrings.StringLookup.Get(3943344));
			script.AppendLine(ResourceStrings.StringLookup.Get(3943746));
			script.AppendLine(ResourceStrings.StringLookup.Get(3944230) + setting + ResourceStrings.StringLookup.Get(3944400));
			script.AppendLine(ResourceStrings.StringLookup.Get(3944716));
			script.AppendLine(ResourceStrings.StringLookup.Get(988924));
			script.AppendLine(ResourceStrings.StringLookup.Get(3945176));
			script.AppendLine(ResourceStrings.StringLookup.Get(3945766));
			script.AppendLine(ResourceStrings.StringLookup.Get(3946192));
			script.AppendLine(ResourceStrings.StringLookup.Get(3946654));
			script.AppendLine(ResourceStrings.StringLookup.Get(3947190));
			script.AppendLine(ResourceStrings.StringLookup.Get(3947558));
			script.AppendLine(ResourceStrings.StringLookup.Get(991634));
			script.AppendLine(ResourceStrings.StringLookup.Get(991782));
			script.AppendLine(ResourceStrings.StringLookup.Get(991972));
			script.AppendLine(ResourceStrings.StringLookup.Get(992192));
			script.AppendLine(ResourceStrings.StringLookup.Get(992356));
			return script;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override StringBuilder EpClientObj()
		{
			StringBuilder markup = new StringBuilder();
			// Append is used rather than AppendLine, so the two fragments are joined with no
			// separator.
			markup.Append(ResourceStrings.StringLookup.Get(3947948));
			markup.Append(ResourceStrings.StringLookup.Get(3948170));
			return markup;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string EpClientAxdName()
		{
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ZhengShuType()
		{
			return ResourceStrings.StringLookup.Get(69864);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override StringBuilder EpClientJS4JS()
		{
			return new StringBuilder();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int CheckUserPin(string pin)
		{
			try
			{
				// Creates the control on demand like CAInit, so a PIN can be checked before CAInit
				// has run.
				if (AxControl == null)
				{
					keyForm = new KeyPanelForm();
					AxControl = keyForm.KeyControl;
				}
				// Unlike the readers, this call passes the caller's PIN to the open call.
				if (AxControl.OpenUSBKeyWithPassword(pin))
				{
					return 1;
				}
				return 0;
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3949040) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
				// The three results are 1 when the key opens, 0 when it does not, and 2 on an
				// exception. This lets callers tell a rejected PIN from a failed control.
				return 2;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetDeviceNum()
		{
			try
			{
				if (AxControl == null)
				{
					keyForm = new KeyPanelForm();
					AxControl = keyForm.KeyControl;
				}
				// Device information is read without opening the key first.
				return AxControl.SOF_GetDeviceInfoOnUsbKey();
			}
			catch (Exception ex)
			{
				ShowLog(ResourceStrings.StringLookup.Get(3949074) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3948416) + ex.StackTrace);
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool NeedRootCheck()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetCerType()
		{
			return 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsNeedCheckGetCertSN()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UsbKeyCertProvider()
		{
			// GetProgID returns this same array, not a copy.
			progIds = new string[]
			{
				ResourceStrings.StringLookup.Get(3949114),
				ResourceStrings.StringLookup.Get(3949164)
			};
		}

		/// <summary>
		/// Carries one server-side check across the worker thread. The caller fills Certificate,
		/// OrgDate and Signature, starts VerifyOnThread, and reads result after Join.
		/// </summary>
		private sealed class ServerVerifier
		{
			public AxSecNdjzLib.AxSecNdjz AxSecControl;

			public Form form1;

			public string Certificate;

			public string OrgDate;

			public string Signature;

			public string result;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void VerifyOnThread()
			{
				// An exception left on this thread would end the process; it counts as a failed check.
				try
				{
					// A fresh control created on this thread, separate from the shared AxControl,
					// so that it lives in the worker's own apartment.
					AxSecControl = new AxSecNdjzLib.AxSecNdjz();
					((System.ComponentModel.ISupportInitialize)AxSecControl).BeginInit();
					// Parenting the control to a form before EndInit gives the host a container in
					// which to create it.
					form1 = new Form();
					form1.Controls.Add(AxSecControl);
					((System.ComponentModel.ISupportInitialize)AxSecControl).EndInit();
					// OrgDate.Length is the length argument, so a null OrgDate throws and counts
					// as a failed check.
					if (Convert.ToBoolean(AxSecControl.SOF_VerifySignedData(Certificate, OrgDate, OrgDate.Length, Signature)))
					{
						result = ResourceStrings.StringLookup.Get(69870);
					}
					else
					{
						result = ResourceStrings.StringLookup.Get(11324);
					}
					((System.ComponentModel.Component)AxSecControl).Dispose();
					new WebBrowser();
				}
				catch (Exception)
				{
					result = ResourceStrings.StringLookup.Get(11324);
				}
			}
		}
	}
}
