/*
 * Wraps a COM certificate component, created by ProgID and driven entirely through late-bound
 * InvokeMember calls, as a CA provider of type 66. It also generates the browser script that signs
 * with seals. CAInit creates the shared sdocObject, and CertInit then obtains certObject from it.
 * The certificate getters and the encryption calls go through sdocObject, while SignData goes
 * through certObject, so those calls depend on that order. CheckUserPin, GetDeviceNum and
 * CheckCert each build a fresh sdocObject and replace the shared one. GetSealInfo relies on
 * GetSignatureInfo to fill sealImages before it indexes into them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EpSignature.epsignature.utils;
using AxWebPDFLib;

namespace CaVendor66
{
	internal class CaCertProvider : CaAbstractions.CaProviderBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int CAType()
		{
			return 66;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string[] GetProgID()
		{
			return this.progIds;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int CAInit(int i)
		{
			int result;
			try
			{
				Type typeFromProgID = NorvoBex.ComFunction.GetTypeFromProgID("HebcaSDOC.SDOCOpen.1");
				this.sdocObject = Activator.CreateInstance(typeFromProgID);
				typeFromProgID.InvokeMember("set_CAVersion", BindingFlags.SetProperty, null, this.sdocObject, new object[]
				{
					"1"
				});
				result = 1;
			}
			catch (Exception ex)
			{
				this.ShowLog("CAInit-16" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
				result = 0;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetCertMode()
		{
			try
			{
				if (Convert.ToBoolean(this.certObject.GetType().InvokeMember("get_IsConnected", BindingFlags.GetProperty, null, this.certObject, new object[0])))
				{
					this.certObject.GetType().InvokeMember("Reset", BindingFlags.InvokeMethod, null, this.certObject, new object[0]);
				}
			}
			catch (Exception ex)
			{
				this.ShowLog("CertModeReset" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CAClose()
		{
			this.certObject = null;
			this.sdocObject = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int CertInit(int Selected, string OU_IGNORE, string certFilter)
		{
			int result;
			try
			{
				this.certObject = this.sdocObject.GetType().InvokeMember("GetCertificate", BindingFlags.InvokeMethod, null, this.sdocObject, new object[0]);
				if (File.Exists(Application.StartupPath + "\\HebcaActiveX.dll"))
				{
					result = 1;
				}
				else
				{
					this.ResetCertMode();
					result = 1;
				}
			}
			catch (Exception ex)
			{
				this.ShowLog("CertInit-16" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// Like the other getters below, this queries GetCertInfoByOID(0) again on every call,
		/// reads a single property, and returns "" after logging on any failure.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetCertSN()
		{
			try
			{
				object obj = this.sdocObject.GetType().InvokeMember("GetCertInfoByOID", BindingFlags.InvokeMethod, null, this.sdocObject, new object[]
				{
					0
				});
				return obj.GetType().InvokeMember("get_SequenceNumber", BindingFlags.InvokeMethod, null, obj, new object[0]).ToString();
			}
			catch (Exception ex)
			{
				this.ShowLog("获取证书序列号" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetCertUnitName()
		{
			try
			{
				object obj = this.sdocObject.GetType().InvokeMember("GetCertInfoByOID", BindingFlags.InvokeMethod, null, this.sdocObject, new object[]
				{
					0
				});
				// The unit name is the result of GetCertInfo(0) on the info object, not a named
				// property.
				return obj.GetType().InvokeMember("GetCertInfo", BindingFlags.InvokeMethod, null, obj, new object[]
				{
					0
				}).ToString();
			}
			catch (Exception ex)
			{
				this.ShowLog("获取证书单位名称" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetCertValidDate()
		{
			try
			{
				object obj = this.sdocObject.GetType().InvokeMember("GetCertInfoByOID", BindingFlags.InvokeMethod, null, this.sdocObject, new object[]
				{
					0
				});
				return obj.GetType().InvokeMember("get_ValidTime", BindingFlags.GetProperty, null, obj, new object[0]).ToString();
			}
			catch (Exception ex)
			{
				this.ShowLog("获取证书有效期" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetCertDN(string select)
		{
			try
			{
				object obj = this.sdocObject.GetType().InvokeMember("GetCertInfoByOID", BindingFlags.InvokeMethod, null, this.sdocObject, new object[]
				{
					0
				});
				return obj.GetType().InvokeMember("get_SubjectDN", BindingFlags.InvokeMethod, null, obj, new object[0]).ToString();
			}
			catch (Exception ex)
			{
				this.ShowLog("获取证书DN" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetCertConext()
		{
			try
			{
				object obj = this.sdocObject.GetType().InvokeMember("GetCertInfoByOID", BindingFlags.InvokeMethod, null, this.sdocObject, new object[]
				{
					0
				});
				// Returns the encoded certificate text exactly as the COM object yields it;
				// nothing is re-encoded here.
				return obj.GetType().InvokeMember("get_EncodeCert", BindingFlags.InvokeMethod, null, obj, new object[0]).ToString();
			}
			catch (Exception ex)
			{
				this.ShowLog("获取证书Base64编码" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string SignData(string sRight, short signType)
		{
			try
			{
				// Passes sRight with a fixed second argument of 1. certObject must have been set
				// by CertInit or CheckCert, or this returns "" after logging.
				return this.certObject.GetType().InvokeMember("SignByCert", BindingFlags.InvokeMethod, null, this.certObject, new object[]
				{
					sRight,
					1
				}).ToString();
			}
			catch (Exception ex)
			{
				this.ShowLog("签名失败: " + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace + " 需要签名的源串为：" + sRight);
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string DataVerify(string srcString, string certBase64, string signString, short dataType, string extra, short option1, short option2)
		{
			try
			{
				// Success is signalled only by the absence of an exception: if CreateCertificate
				// and InitVerify both complete, the success text is returned. Any throw produces
				// the failure text, and the source, certificate and signature are written to the
				// log.
				object obj = this.sdocObject.GetType().InvokeMember("CreateCertificate", BindingFlags.InvokeMethod, null, this.sdocObject, new object[]
				{
					certBase64
				});
				obj.GetType().InvokeMember("InitVerify", BindingFlags.InvokeMethod, null, obj, new object[]
				{
					srcString,
					signString,
					1
				});
				return "验证成功";
			}
			catch (Exception ex)
			{
				this.ShowLog("DataVerify Error" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace + "【Src:" + srcString + "[certBase64:" + certBase64 + "][signString:" + signString);
			}
			return "验证失败";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string DataVerifyOnServer(string srcString, string certBase64, string signString)
		{
			string result;
			try
			{
				// The source string is sent as UTF-8 bytes. A return code of 0 maps to failure and
				// any other value to success. Exceptions also map to failure and are logged at
				// Error level.
				int verifyCode = SvsManager.VerifyCertSign(Encoding.UTF8.GetBytes(srcString), certBase64, signString);
				if (verifyCode == 0)
				{
					result = "验证失败";
				}
				else
				{
					result = "验证成功";
				}
			}
			catch (Exception ex)
			{
				this.WriteLog(NorvoBex.CABase.LogLevel.Error, "DataVerifyOnServer Error" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
				result = "验证失败";
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetCertEncrypt()
		{
			try
			{
				object obj = this.sdocObject.GetType().InvokeMember("GetCertInfoByOID", BindingFlags.InvokeMethod, null, this.sdocObject, new object[]
				{
					0
				});
				// Reads the same encoded certificate as GetCertConext.
				return obj.GetType().InvokeMember("get_EncodeCert", BindingFlags.InvokeMethod, null, obj, new object[0]).ToString();
			}
			catch (Exception ex)
			{
				this.ShowLog("获取证书Base64编码" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetEncryptSK(string data, string certPath)
		{
			string result;
			// If certPath names an existing file, that file's content is loaded into the DWP
			// object; otherwise the current certificate's encoded form is loaded.
			if (File.Exists(certPath))
			{
				this.ShowLog("PFXSK");
				try
				{
					// Removes Environment.NewLine and any remaining carriage returns, then the
					// BEGIN/END marker lines, so only the body is passed to LoadFromMemory.
					string dwpText = File.ReadAllText(certPath).Replace(Environment.NewLine, "").Replace("\r", "");
					dwpText = dwpText.Replace("-----BEGIN DWP FILE-----", "");
					dwpText = dwpText.Replace("-----END DWP FILE-----", "");
					object obj = this.sdocObject.GetType().InvokeMember("CreateDWP", BindingFlags.InvokeMethod, null, this.sdocObject, null);
					obj.GetType().InvokeMember("LoadFromMemory", BindingFlags.InvokeMethod, null, obj, new object[]
					{
						dwpText
					});
					result = obj.GetType().InvokeMember("Encrypt", BindingFlags.InvokeMethod, null, obj, new object[]
					{
						data,
						0
					}).ToString();
					return result;
				}
				catch (Exception ex)
				{
					this.ShowLog("PFXSKError" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
					return "";
				}
			}
			this.ShowLog("KMC");
			try
			{
				// Fallback path: GetCertificate followed by EncodeCert yields the certificate text
				// that the DWP object encrypts against.
				object certificate = this.sdocObject.GetType().InvokeMember("GetCertificate", BindingFlags.InvokeMethod, null, this.sdocObject, null);
				certificate = certificate.GetType().InvokeMember("get_EncodeCert", BindingFlags.InvokeMethod, null, certificate, null);
				object dwp = this.sdocObject.GetType().InvokeMember("CreateDWP", BindingFlags.InvokeMethod, null, this.sdocObject, null);
				dwp.GetType().InvokeMember("LoadFromMemory", BindingFlags.InvokeMethod, null, dwp, new object[]
				{
					certificate.ToString()
				});
				result = dwp.GetType().InvokeMember("Encrypt", BindingFlags.InvokeMethod, null, dwp, new object[]
				{
					data,
					0
				}).ToString();
			}
			catch (Exception ex2)
			{
				this.ShowLog("KMCError" + ex2.Message + Environment.NewLine + "StackTrace:" + ex2.StackTrace);
				result = "";
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetDecryptSK(string text)
		{
			try
			{
				// A new DWP object is created and Decrypt is called without loading anything into
				// it first. Failures return "".
				object obj = this.sdocObject.GetType().InvokeMember("CreateDWP", BindingFlags.InvokeMethod, null, this.sdocObject, null);
				return obj.GetType().InvokeMember("Decrypt", BindingFlags.InvokeMethod, null, obj, new object[]
				{
					text
				}).ToString();
			}
			catch (Exception ex)
			{
				this.ShowLog("GetDecryptSK" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override StringBuilder EpClientJS()
		{
			// Emits a DianZiQianZhang(success, fail) script function. It needs the ForSKF div that
			// EpClientObj produces, because it writes two ActiveX objects into that div.
			StringBuilder stringBuilder = new StringBuilder();
			string svsServerUrl = ConfigurationManager.AppSettings["SvsServerUrl"];
			if (string.IsNullOrEmpty(svsServerUrl))
			{
				// When SvsServerUrl is unset, "1" is substituted. The same value later fills
				// ServerIP, ProductCode, CompanyCode and UserCode, and it also prefixes the
				// fallback cab codebase.
				svsServerUrl = "1";
			}
			stringBuilder.AppendLine("<script>");
			stringBuilder.AppendLine("function DianZiQianZhang(success,fail){");
			string sealHtmlPath = ConfigurationManager.AppSettings["SEALHTMLPATH"];
			// A non-empty SEALHTMLPATH becomes the codebase verbatim. CheckCert reads the same key
			// as a ';'-separated list.
			if (!string.IsNullOrEmpty(sealHtmlPath))
			{
				stringBuilder.AppendLine("    document.getElementById('ForSKF').innerHTML=\"<div id='axwebpdf'><object   classid='clsid:e6e09690-1039-407e-ae1b-f203586a53e3' id='static' width='0' height='0'></object><object classid='clsid:6BE7892E-F506-4FDC-8ED5-16856162E1EA' codebase='" + sealHtmlPath + "' width='0' height='0' id='AxActiveXSignVedio_OCX'></object></div>\";");
			}
			else
			{
				stringBuilder.AppendLine("    document.getElementById('ForSKF').innerHTML=\"<div id='axwebpdf'><object   classid='clsid:e6e09690-1039-407e-ae1b-f203586a53e3' id='static' width='0' height='0'></object><object classid='clsid:6BE7892E-F506-4FDC-8ED5-16856162E1EA' codebase='" + svsServerUrl + "/epointcpca/UploadClient/Win/AxActiveXSignVedio_OCXWeb.cab#version=3,1,8,5' width='0' height='0' id='AxActiveXSignVedio_OCX'></object></div>\";");
			}
			stringBuilder.AppendLine("   var oTest=document.getElementById('axwebpdf');");
			// The child order matters: node 0 is the PDF control and node 1 is the signing
			// control, matching the order of the injected markup.
			stringBuilder.AppendLine("   var axwebpdfctrl=oTest.childNodes[0];");
			stringBuilder.AppendLine("   var estccctrlctrl=oTest.childNodes[1];");
			stringBuilder.AppendLine("   estccctrlctrl.ServerIP = '" + svsServerUrl + "';");
			stringBuilder.AppendLine("   axwebpdfctrl.ProductCode = \"" + svsServerUrl + "\";");
			stringBuilder.AppendLine("   axwebpdfctrl.CompanyCode = \"" + svsServerUrl + "\";");
			stringBuilder.AppendLine("   axwebpdfctrl.UserCode = \"" + svsServerUrl + "\";");
			// If SetCertPwd returns 0, the script alerts the control's debug message and stops
			// before it reads any seals.
			stringBuilder.AppendLine("   if (axwebpdfctrl.SetCertPwd(estccctrlctrl.GetGBKPinValue()) == 0) {");
			stringBuilder.AppendLine("       alert(estccctrlctrl.GetDebugMessage());");
			stringBuilder.AppendLine("       return;");
			stringBuilder.AppendLine("   }");
			stringBuilder.AppendLine("   var npcer = axwebpdfctrl.GetAllSealB64();");
			// npcer is evaluated as an array literal, and an empty array aborts with a "no usable
			// seal" alert. The raw string, not the parsed array, is passed to success, or alerted
			// if no callback function is given.
			stringBuilder.AppendLine("   if (eval('(' + npcer + ')').length == 0) {");
			stringBuilder.AppendLine("       alert('没有可用印章');");
			stringBuilder.AppendLine("       return;");
			stringBuilder.AppendLine("   }");
			stringBuilder.AppendLine("   if (success && typeof (success) == 'function') {");
			stringBuilder.AppendLine("       success(npcer);");
			stringBuilder.AppendLine("   }");
			stringBuilder.AppendLine("   else {");
			stringBuilder.AppendLine("       alert(npcer);");
			stringBuilder.AppendLine("   }");
			stringBuilder.AppendLine("}");
			stringBuilder.AppendLine("</script>");
			return stringBuilder;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override StringBuilder EpClientObj()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Supplies the ForSKF placeholder that the EpClientJS script fills.
			stringBuilder.AppendLine("<div id='ForSKF'></div>");
			stringBuilder.AppendLine("<div id='axwebpdf'></div>");
			stringBuilder.AppendLine("<div id='axactiveSignVedio'></div>");
			return stringBuilder;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override StringBuilder EpClientJS4JS()
		{
			return new StringBuilder();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string EpClientAxdName()
		{
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ZhengShuType()
		{
			return "KMC";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int CheckUserPin(string pin)
		{
			int result;
			try
			{
				Type typeFromProgID = NorvoBex.ComFunction.GetTypeFromProgID("HebcaSDOC.SDOCOpen.1");
				this.sdocObject = Activator.CreateInstance(typeFromProgID);
				typeFromProgID.InvokeMember("set_CAVersion", BindingFlags.SetProperty, null, this.sdocObject, new object[]
				{
					"1"
				});
				object obj = this.sdocObject.GetType().InvokeMember("GetCertInfoByOID", BindingFlags.InvokeMethod, null, this.sdocObject, new object[]
				{
					0
				});
				obj.GetType().InvokeMember("VerifyPIN", BindingFlags.InvokeMethod, null, obj, new object[]
				{
					pin
				});
				result = 1;
			}
			catch (Exception ex)
			{
				this.ShowLog("CheckUserPin-64" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
				result = 0;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetCerType()
		{
			return 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Dictionary<string, string> T_SignInfo()
		{
			return new Dictionary<string, string>
			{
				{
					"VDataType",
					"vt_text"
				},
				{
					"am6fYZJVdns",
					"UTF-8"
				},
				{
					"anDfY38lltM",
					"Text"
				}
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetDeviceNum()
		{
			string findStr1;
			try
			{
				Type typeFromProgID = NorvoBex.ComFunction.GetTypeFromProgID("HebcaSDOC.SDOCOpen.1");
				this.sdocObject = Activator.CreateInstance(typeFromProgID);
				typeFromProgID.InvokeMember("set_CAVersion", BindingFlags.SetProperty, null, this.sdocObject, new object[]
				{
					"1"
				});
				object obj = this.sdocObject.GetType().InvokeMember("GetCertInfoByOID", BindingFlags.InvokeMethod, null, this.sdocObject, new object[]
				{
					0
				});
				object sequenceNumber = obj.GetType().InvokeMember("get_SequenceNumber", BindingFlags.InvokeMethod, null, obj, new object[0]);
				if (sequenceNumber == null)
				{
					findStr1 = "";
				}
				else
				{
					findStr1 = sequenceNumber.ToString();
				}
			}
			catch (Exception ex)
			{
				this.ShowLog("获取key的设备序列号失败！" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
				findStr1 = "";
			}
			return findStr1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string CheckCert()
		{
			string result;
			try
			{
				Type typeFromProgID = NorvoBex.ComFunction.GetTypeFromProgID("HebcaSDOC.SDOCOpen.1");
				this.sdocObject = Activator.CreateInstance(typeFromProgID);
				typeFromProgID.InvokeMember("set_CAVersion", BindingFlags.SetProperty, null, this.sdocObject, new object[]
				{
					"1"
				});
				this.certObject = this.sdocObject.GetType().InvokeMember("GetCertificate", BindingFlags.InvokeMethod, null, this.sdocObject, new object[0]);
				string sealHtmlPath = ConfigurationManager.AppSettings["SEALHTMLPATH"];
				string verifyResult = "验证失败";
				if (!string.IsNullOrEmpty(sealHtmlPath))
				{
					string[] parts = sealHtmlPath.Split(new char[]
					{
						';'
					});
					if (parts.Length != 0)
					{
						string certInfo = this.certObject.GetType().InvokeMember("GetCertInfo", BindingFlags.InvokeMethod, null, this.certObject, new object[]
						{
							parts[0]
						}).ToString();
						for (int i = 1; i < parts.Length; i++)
						{
							if (certInfo.Equals(parts[i]))
							{
								verifyResult = "验证成功";
							}
						}
					}
				}
				else
				{
					verifyResult = "验证成功";
				}
				result = verifyResult;
			}
			catch (Exception)
			{
				result = "验证失败";
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetSignatureInfo(string option = "")
		{
			// The ActiveX control is hosted on a borderless, fully transparent form placed far
			// off-screen and kept out of the taskbar. The form is disposed in finally on every
			// path.
			Form form = new Form();
			form.Opacity = 0.0;
			form.FormBorderStyle = FormBorderStyle.None;
			form.Location = new Point(-22000, -22000);
			form.ShowInTaskbar = false;
			form.Visible = true;
			string result;
			try
			{
				AxWebPDFCtrl axWebPDFCtrl = new AxWebPDFCtrl();
				axWebPDFCtrl.Dock = DockStyle.Fill;
				axWebPDFCtrl.Location = new Point(0, 0);
				axWebPDFCtrl.Name = "ax2";
				form.Controls.Add(axWebPDFCtrl);
				// The returned JSON must have an iconData array, which is kept in sealImages for
				// GetSealInfo, and a sealInfo array whose order matches it.
				JObject sealPics = (JObject)JsonConvert.DeserializeObject(axWebPDFCtrl.GetAllSealPicB64());
				this.sealImages = sealPics["iconData"] as JArray;
				JArray jarray = JArray.Parse(sealPics["sealInfo"].ToString());
				string sealName = "";
				string signCertSN = "";
				string validEnd = "";
				string sealList = "";
				for (int i = 0; i < jarray.Count; i++)
				{
					sealName = jarray[i]["SealName"].ToString();
					validEnd = jarray[i]["ValidEnd"].ToString();
					signCertSN = jarray[i]["SignCertSN"].ToString();
					// Each seal becomes "name-validEnd-sn;". For example, two seals A/X/1 and
					// B/Y/2 build "A-X-1;B-Y-2;", and the final ';' is then trimmed to give
					// "A-X-1;B-Y-2".
					sealList = sealList + sealName + "-" + validEnd + "-" + signCertSN + ";";
				}
				// With no seals, sealList is "" and Substring(0, -1) throws; the catch turns that
				// into "".
				sealList = sealList.Substring(0, sealList.Length - 1);
				result = sealList;
			}
			catch (Exception)
			{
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetSealInfo(string option)
		{
			// Collects certificate fields once, then emits one JSON object per seal entry returned
			// by GetSignatureInfo. Any exception, including a missing or undecodable image, aborts
			// the whole result with "" after logging.
			try
			{
				base.WriteLog(NorvoBex.CABase.LogLevel.Info, "开始获取证书印章信息");
				string certDN = this.GetCertDN("");
				this.GetCertSN();
				string certConext = this.GetCertConext();
				string certValidDate = this.GetCertValidDate();
				string certUnitName = this.GetCertUnitName();
				JArray jarray = new JArray();
				// A single SealItem is reused across iterations; each pass serialises it into a
				// fresh token, so earlier entries keep their values. UnitName, CertContext and
				// ValidDate are identical in every entry, and the Spare fields stay null.
				CaCertProvider.SealItem sealItem = new CaCertProvider.SealItem();
				sealItem.UnitName = certUnitName;
				sealItem.CertContext = certConext;
				sealItem.ValidDate = certValidDate;
				string applyDate = "";
				string validTime = "";
				string signatureInfo = "";
				base.WriteLog(NorvoBex.CABase.LogLevel.Info, "证书DN：" + certDN);
				signatureInfo = this.GetSignatureInfo("");
				base.WriteLog(NorvoBex.CABase.LogLevel.Info, "印章信息：" + signatureInfo);
				// An empty signatureInfo still splits into one empty entry; IndexOf then returns
				// -1, Substring throws, and the catch returns "".
				string[] entries = Regex.Split(signatureInfo, ";");
				if (entries.Length == 0)
				{
					return "";
				}
				int sequence = 1;
				foreach (string entry in entries)
				{
					// Splits only at the first dash: "A-X-1" gives the label "A" and the SealValue
					// "X-1".
					int dashIndex = entry.IndexOf('-');
					string name = entry.Substring(0, dashIndex);
					string value = entry.Substring(dashIndex + 1);
					// The 1-based sequence indexes sealImages, so the iconData order must match
					// the sealInfo order.
					sealItem.ImageBase64 = this.sealImages[sequence - 1]["imageStr"].ToString();
					sealItem.SealValue = value;
					Image image = Image.FromStream(new MemoryStream(Base64Util.decode(sealItem.ImageBase64)));
					// Only the second entry gets "78" for both PosX and PosY; every other entry
					// gets empty strings.
					if (sequence == 2)
					{
						validTime = Convert.ToInt32(78).ToString();
						applyDate = Convert.ToInt32(78).ToString();
					}
					else
					{
						validTime = "";
						applyDate = "";
					}
					sealItem.Sequence = sequence.ToString();
					sequence++;
					sealItem.Label = name;
					sealItem.PosX = applyDate;
					sealItem.PosY = validTime;
					jarray.Add(JsonConvert.DeserializeObject(JsonConvert.SerializeObject(sealItem)));
				}
				return jarray.ToString();
			}
			catch (Exception ex)
			{
				base.WriteLog(NorvoBex.CABase.LogLevel.Error, "获取所有的印章错误" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
			}
			return "";
		}

		/// <summary>
		/// COM object created by CAInit or re-created by CheckUserPin, GetDeviceNum and CheckCert.
		/// CAClose sets it to null.
		/// </summary>
		private object sdocObject;

		/// <summary>
		/// Written by GetSignatureInfo and read by GetSealInfo. It is null until GetSignatureInfo
		/// has succeeded.
		/// </summary>
		private JArray sealImages;

		/// <summary>
		/// Obtained from GetCertificate in CertInit or CheckCert; SignData and ResetCertMode depend
		/// on it.
		/// </summary>
		private object certObject;

		private string[] progIds = new string[]
		{
			"HebcaActiveX.HdicCtrl",
			"HebcaActiveX.HdicCtrl.ZLW"
		};

		/// <summary>
		/// Serialised with Newtonsoft.Json, so each field name becomes a JSON key in GetSealInfo's
		/// output; renaming a field changes that output.
		/// </summary>
		public class SealItem
		{
			public string Sequence;

			public string SealValue;

			public string ImageBase64;

			public string Label;

			public string SpareText1;

			public string SpareText2;

			public string SpareText3;

			public string CertContext;

			public string SpareText4;

			public string ValidDate;

			public string UnitName;

			public string PosX;

			public string PosY;
		}
	}
}
