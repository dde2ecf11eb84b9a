/*
 * Adapts a native QR signing library to the program's CA provider contract. Signing, online
 * signature verification, fetching the signing and encryption certificates, and unwrapping an
 * enveloped key are each one P/Invoke call that passes StringBuilder buffers and treats a return
 * code of 1 as success. ProcessTBFileRequest fills the certificate serial, unit name and unit
 * organisation number from a modal selection dialog, and the matching getters only return those
 * fields. The two certificate getters cache their Base64 results until CAInit clears them.
 * GetEncryptSK builds a session key through a reflectively loaded type, taking the public
 * certificate text from a key file when one exists and otherwise from the native library.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using ResourceStrings;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Reflection;
using System.Net.Security;
using Newtonsoft.Json.Linq;

using NorvoBex.TBFile;
using NorvoBex;
using CertificateClient;

namespace CaSigningBridge
{
    /// <summary>
    /// Keeps per-instance state that the overrides share: the cached certificate strings, and the
    /// identity fields written by ProcessTBFileRequest and read back by GetCertSN, GetCertUnitName
    /// and GetUnitOrgNum.
    /// </summary>
    internal class SncaCaProvider : CaProviderBase
    {
        private string[] NY1sYIq9Jb = { "", "" };
        private X509Certificate2 signCertificate;
        private X509Certificate2 encryptCertificate;

        /// <summary>
        /// Cache for GetCertConext, where empty means not fetched yet, so an empty native result is
        /// never treated as cached.
        /// </summary>
        private string signCertBase64 = "";
        /// <summary>
        /// Cache for GetCertEncrypt, with the same rule that an empty value forces a new native
        /// call.
        /// </summary>
        private string encryptCertBase64 = "";
        /// <summary>
        /// Filled from certobject.dognum in ProcessTBFileRequest and stays empty until a dialog
        /// finishes with OK and a complete context.
        /// </summary>
        private string certSN = "";
        private string zx5sOrVind = "";
        /// <summary>
        /// Keeps its value from an earlier request when a new context lacks the organisation-number
        /// key, because that failed lookup is swallowed.
        /// </summary>
        private string unitOrgNum = "";


        /// <summary>
        /// Holds the last context passed to ProcessTBFileRequest; it is the same object as that
        /// parameter, so writes made through either name are shared.
        /// </summary>
        TBFileCAContext ca_context;

        private string unitName = "";
        /// <summary>
        /// Resolved once per instance and assigned as a property on every reflectively created
        /// instance in GetEncryptSK.
        /// </summary>
        private string AQvsP75oI5 = StringLookup.GetString(1973122);


        /// <summary>
        /// All four imports use cdecl and return a short status where 1 is success. StringBuilder
        /// arguments are marshalled as in/out character buffers, so output buffers must be
        /// pre-sized by the caller; every call here uses a capacity of 2084.
        /// </summary>
        [DllImport(@"SNCAQRUtil.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short QRGetEncPubLicCert(StringBuilder sPubLicCertBase64);

        [DllImport(@"SNCAQRUtil.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short QRDecrypt(StringBuilder EncPubLicCertBase64, StringBuilder UnitOrgNum);

        [DllImport(@"SNCAQRUtil.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short QRSign(StringBuilder UnitOrgNum, StringBuilder InFileData, StringBuilder SignedInFileData);

        [DllImport(@"SNCAQRUtil.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short Pkcs7VerifyOnLine(StringBuilder InFileData, StringBuilder SignedInFileData);


        public override int CAType()
        {
            return 356;
        }

        /// <summary>
        /// Drops both cached certificates so the next GetCertConext or GetCertEncrypt asks the
        /// native library again. Identity fields from ProcessTBFileRequest are left as they are,
        /// and the result is 1 whatever iTest is.
        /// </summary>
        public override int CAInit(int iTest)
        {
            signCertificate = null;
            encryptCertificate = null;

            signCertBase64 = "";
            encryptCertBase64 = "";

            return 1;
        }

        public override String GetCertSN()
        {
            return certSN;
        }

        public override string GetCertUnitName()
        {
            return unitName;
        }

        public override string GetCertValidDate()
        {
            return "";
        }

        public override string GetCertDN(string DNType)
        {
            return "";
        }

        /// <summary>
        /// Returns the cached signing certificate, or fetches it by signing a fixed lookup string
        /// and keeping only the buffer that the native call fills with the certificate.
        /// </summary>
        public override string GetCertConext()
        {
            if (!string.IsNullOrEmpty(signCertBase64))
            {
                return signCertBase64;
            }
            else
            {
                String sToSignData = StringLookup.GetString(1998858);
                StringBuilder sb_sToSignData = new StringBuilder(2084);
                sb_sToSignData.Append(sToSignData);
                StringBuilder sb_SignatureValue = new StringBuilder(2084);//签名值
                StringBuilder sb_Certificates = new StringBuilder(2084);//证书
                // The certificate is read from the second buffer and the signature in the third is
                // discarded. Success needs exactly 1; any other code is appended to the exception
                // message, so a return of 0 gives the message text followed by 0.
                short iReturn = QRSign(sb_sToSignData, sb_Certificates, sb_SignatureValue);
                if (iReturn == 1)
                {
                    signCertBase64 = sb_Certificates.ToString();
                    return signCertBase64;
                }
                else
                {
                    throw new Exception(StringLookup.GetString(1998868) + iReturn.ToString());
                }
            }
        }

        /// <summary>
        /// Signs sData natively and returns the signature buffer text. A non-1 status returns an
        /// empty string without logging, while an exception is logged together with the full input
        /// data and also returns an empty string.
        /// </summary>
        public override string SignData(string sData, short iIsHash)
        {
            try
            {
                String RetValue = "";
                StringBuilder sb_FileData = new StringBuilder(2084);
                sb_FileData.Append(sData);
                StringBuilder sb_SignData = new StringBuilder(2084);
                StringBuilder sb_SignB64Cert = new StringBuilder(2084);

                // Same buffer order as GetCertConext: input first, certificate out second,
                // signature out third.
                if (QRSign(sb_FileData, sb_SignB64Cert, sb_SignData) == 1)
                {
                    RetValue = sb_SignData.ToString();
                }

                return RetValue;
            }
            catch (System.Exception e)
            {
                WriteLog(LogLevel.Error, StringLookup.GetString(1998922) + e.Message + System.Environment.NewLine +
                    StringLookup.GetString(1998946) + e.StackTrace + StringLookup.GetString(212438) + sData);

                return "";
            }
        }

        /// <summary>
        /// Delegates verification to the library's online PKCS#7 check of the data against the
        /// signature. The result is the 11324 lookup string on status 1 and the 69870 lookup string
        /// for any other status, while an exception gives an empty string.
        /// </summary>
        public override string DataVerify(string sData, string sSignValue, string sCert, short isHash, string sVerInfo, short iDataType, short iHashAlg)
        {
            try
            {
                StringBuilder sb_SignValue = new StringBuilder(2084);
                sb_SignValue.Append(sSignValue);

                StringBuilder sb_VerFileB64Data = new StringBuilder(2084);
                sb_VerFileB64Data.Append(sData);

                if (Pkcs7VerifyOnLine(sb_VerFileB64Data, sb_SignValue) == 1)
                {
                    return StringLookup.GetString(11324);
                }
            }
            catch (System.Exception E)
            {
                WriteLog(LogLevel.Error, StringLookup.GetString(1998976) + E.Message + System.Environment.NewLine +
                    StringLookup.GetString(1999000) + E.StackTrace);

                return "";
            }

            return StringLookup.GetString(69870);
        }

        /// <summary>
        /// Wraps the base implementation so that exceptions are logged and turned into the 11324
        /// lookup string instead of propagating.
        /// </summary>
        public override string DataVerifyOnServer(string sValue, string sSignValue, string sCert)
        {
            try
            {
                return base.DataVerifyOnServer(sValue, sSignValue, sCert);
            }
            catch (System.Exception E)
            {
                WriteLog(LogLevel.Error, StringLookup.GetString(1998976) + E.Message + System.Environment.NewLine +
                    StringLookup.GetString(1999030) + E.StackTrace);
                return StringLookup.GetString(11324);
            }
        }

        /// <summary>
        /// Returns the cached encryption certificate or fetches it from the native library. A
        /// status of 1 with an empty buffer throws a separate message, and that empty value is not
        /// reused as a cache hit.
        /// </summary>
        public override string GetCertEncrypt()
        {
            if (!string.IsNullOrEmpty(encryptCertBase64))
            {
                return encryptCertBase64;
            }
            else
            {
                StringBuilder sb = new StringBuilder(2084);
                short sResult = 1;

                sResult = QRGetEncPubLicCert(sb);
                if (sResult == 1)
                {
                    encryptCertBase64 = sb.ToString();

                    if (string.IsNullOrEmpty(encryptCertBase64))
                    {
                        throw new Exception(StringLookup.GetString(1999056));
                    }
                    return encryptCertBase64;
                }
                else
                {
                    throw new Exception(StringLookup.GetString(1998868) + sResult.ToString());
                }
            }
        }

        /// <summary>
        /// Produces a key, then the 68838 lookup separator, then the certificate text. That text
        /// comes from keyFile after four lookup substrings are removed, or from the native
        /// certificate call when the file does not exist or keyFile is null. A non-1 native status
        /// leaves the result empty with no message.
        /// </summary>
        public override string GetEncryptSK(string symAlg, string keyFile)
        {
            string key = "";

            try
            {
                String PubLicCertInXml = "";

                if (System.IO.File.Exists(keyFile))
                {
                    PubLicCertInXml = System.IO.File.ReadAllText(keyFile).Replace(StringLookup.GetString(84280), "").Replace(StringLookup.GetString(84338), "");
                    PubLicCertInXml = PubLicCertInXml.Replace(StringLookup.GetString(81686), "");
                    PubLicCertInXml = PubLicCertInXml.Replace(StringLookup.GetString(81692), "");

                    // The reflected type is created with its parameterless constructor and given
                    // AQvsP75oI5 through a property. It is asked to load the certificate text, and
                    // the returned object is asked for the key for symAlg. A missing assembly,
                    // type or member surfaces as an exception handled below.
                    Type epsignatureType = Assembly.Load(StringLookup.GetString(1999102)).GetType(StringLookup.GetString(1999146));
                    object instance = Activator.CreateInstance(epsignatureType);
                    epsignatureType.InvokeMember(StringLookup.GetString(331852), BindingFlags.SetProperty, null, instance, new object[] { AQvsP75oI5 });

                    object loadPubXMLLicenseResult = instance.GetType().InvokeMember(StringLookup.GetString(332674), BindingFlags.InvokeMethod, null, instance, new object[] { PubLicCertInXml });

                    key = loadPubXMLLicenseResult.GetType().InvokeMember(StringLookup.GetString(1999200), BindingFlags.InvokeMethod, null, loadPubXMLLicenseResult, new object[] { symAlg }).ToString();
                    key += StringLookup.GetString(68838) + PubLicCertInXml;
                }
                else
                {
                    StringBuilder sb = new StringBuilder(2084);
                    // Runs the same reflective sequence as the file branch, fed with the
                    // certificate text returned by the library.
                    if (QRGetEncPubLicCert(sb) == 1)
                    {
                        string EncPubLicCert = sb.ToString();
                        //加载证书
                        Type epsignatureType = Assembly.Load(StringLookup.GetString(1999102)).GetType(StringLookup.GetString(1999146));
                        object instance = Activator.CreateInstance(epsignatureType);
                        epsignatureType.InvokeMember(StringLookup.GetString(331852), BindingFlags.SetProperty, null, instance, new object[] { AQvsP75oI5 });

                        object loadPubXMLLicenseResult = instance.GetType().InvokeMember(StringLookup.GetString(332674), BindingFlags.InvokeMethod, null, instance, new object[] { EncPubLicCert });

                        key = loadPubXMLLicenseResult.GetType().InvokeMember(StringLookup.GetString(1999200), BindingFlags.InvokeMethod, null, loadPubXMLLicenseResult, new object[] { symAlg }).ToString();
                        key += StringLookup.GetString(68838) + EncPubLicCert;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any failure blocks on a message box before logging, so this path needs an
                // interactive session; the caller then receives an empty string.
                MessageBox.Show(e.ToString());
                WriteLog(LogLevel.Error, StringLookup.GetString(1999228) + e.Message + System.Environment.NewLine +
                    StringLookup.GetString(1999030) + e.StackTrace);
                return "";
            }

            return key;
        }

        /// <summary>
        /// Passes the enveloped text to the native decrypt and returns what it writes into the
        /// second buffer. A non-1 status and an exception both yield an empty string, and the
        /// exception is also logged.
        /// </summary>
        public override string GetDecryptSK(string envelopedDataText)
        {
            try
            {
                StringBuilder sb_EncryptedKey = new StringBuilder(2084);
                sb_EncryptedKey.Append(envelopedDataText);
                StringBuilder sb_UnitOrDegNum = new StringBuilder(2084);
                if (QRDecrypt(sb_EncryptedKey, sb_UnitOrDegNum) == 1)
                {
                    return sb_UnitOrDegNum.ToString();
                }
            }
            catch (System.Exception E)
            {
                WriteLog(LogLevel.Error, StringLookup.GetString(1999252) + E.Message + System.Environment.NewLine +
                    StringLookup.GetString(1999030) + E.StackTrace);
                return "";
            }

            return "";
        }

        public override string ZhengShuType()
        {
            return StringLookup.GetString(69864);
        }


        /// <summary>
        /// Builds client script lines from ExtInfo. The 96180 key supplies jspath, and the 96228
        /// key replaces the default appName. When UseCustomLayOut is set, the builder comes back
        /// empty.
        /// </summary>
        public override StringBuilder EpClientJS()
        {
            StringBuilder result = new StringBuilder();
            string appName = StringLookup.GetString(96148);
            string jspath = "";
            if (ExtInfo != null)
            {
                foreach (string keyitem in ExtInfo.Keys)
                {
                    if (keyitem == StringLookup.GetString(96180))
                    {
                        jspath = ExtInfo[keyitem].ToString();
                    }
                    else if (keyitem == StringLookup.GetString(96212))
                    {
                        string exepath = ExtInfo[keyitem].ToString();
                    }
                    else if (keyitem == StringLookup.GetString(96228))
                    {
                        appName = ExtInfo[keyitem].ToString();
                    }
                }
            }

            if (!UseCustomLayOut)
            {
                result.AppendLine(StringLookup.GetString(12668));
                // Only this line is parameterised; with no matching ExtInfo entries, jspath is
                // empty and appName keeps its lookup default.
                result.AppendLine(StringLookup.GetString(96240) + jspath + StringLookup.GetString(96520) + appName + StringLookup.GetString(1999276));
                result.AppendLine(StringLookup.GetString(178612));
                result.AppendLine(StringLookup.GetString(182646));
                result.AppendLine(StringLookup.GetString(211512));
            }

            return result;
        }


        public override StringBuilder EpClientObj()
        {
            StringBuilder result = new StringBuilder();

            return result;
        }

        /// <summary>
        /// Runs the certificate selection dialog on the given context and copies the chosen
        /// identity into fields. Cancelling returns a GeneralFailure result. Any exception,
        /// including a missing required ext key, becomes an error result carrying only the
        /// exception message.
        /// </summary>
        public override RtnMsg ProcessTBFileRequest(TBFileCAContext CA_Context)
        {
            ca_context = CA_Context;
            try
            {
                using (CertSelectForm dlg = new CertSelectForm())
                {
                    dlg.FormBorderStyle = FormBorderStyle.None;
                    Dictionary<string, string> _ext = new Dictionary<string, string>();
                    _ext.Add(StringLookup.GetString(95598), StringLookup.GetString(2081340));
                    // Replaces whatever ext dictionary the context had with a one-entry
                    // dictionary, so the keys read after the dialog exist only if they are added
                    // during it. body and qrinfo must already be non-null here, or the outer catch
                    // returns an error.
                    CA_Context.body.qrinfo.ext = _ext;


                    dlg.StartPosition = FormStartPosition.CenterParent;
                    CA_Context.AppName = StringLookup.GetString(2081350);
                    dlg.SetContext(CA_Context);

                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        // When any of these is null, OK still returns Good, but the identity
                        // fields keep their earlier values.
                        if (ca_context.body != null && ca_context.body.qrinfo != null && ca_context.body.qrinfo.certobject != null)
                        {
                            // Prefers the 211658 key and falls back to 211678; a missing fallback
                            // key throws KeyNotFoundException, which the outer handler catches.
                            if (ca_context.body.qrinfo.ext.ContainsKey(StringLookup.GetString(211658)))
                            {
                                this.unitName = ca_context.body.qrinfo.ext[StringLookup.GetString(211658)];
                            }
                            else
                            {
                                this.unitName = ca_context.body.qrinfo.ext[StringLookup.GetString(211678)];
                            }

                            //单位机构号
                            try
                            {
                                // A missing key is tolerated here: the exception is swallowed and
                                // unitOrgNum keeps its previous value.
                                unitOrgNum = ca_context.body.qrinfo.ext[StringLookup.GetString(2081368)];
                            }
                            catch (System.Exception)
                            {

                            }
                      
                            certSN = ca_context.body.qrinfo.certobject.dognum;
                            // Unlike the organisation number, this read has no guard, so a missing
                            // key fails the whole request after unitName and certSN have already
                            // been updated.
                            zx5sOrVind = ca_context.body.qrinfo.ext[StringLookup.GetString(2081392)];
                        }
                        return RtnMsg.Good;
                    }
                    else
                    {
                        return RtnMsg.Error(ErrorCodes.GeneralFailure, StringLookup.GetString(211692));
                    }



                }
            }
            catch (System.Exception E)
            {
                return RtnMsg.Error("",E.Message);
            }

        }


        public override bool IsNeedCheckCertEncrypt()
        {
            return false;
        }

        public override bool IsNeedTestDecrypt()
        {
            return false;
        }

        /// <summary>
        /// Empty until a completed request supplies the organisation-number key.
        /// </summary>
        public override string GetUnitOrgNum()
        {
            return this.unitOrgNum;
        }



        /// <summary>
        /// Returns the Base64 of the UTF-8 bytes; for example, "ab" gives bytes 0x61 0x62, which
        /// encode to YWI=.
        /// </summary>
        string Base64Encode(string str)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(str);
            return Convert.ToBase64String(plainTextBytes);

        }

        /// <summary>
        /// Sends a request and returns the response body as text. Any failure is returned as the
        /// exception message wrapped between two lookup strings rather than thrown, including the
        /// WebException that GetResponse raises for an error status, so callers must inspect the
        /// text.
        /// </summary>
        static string PostWebRequest(string postUrl, string paramData, string httpMethod = "POST")
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(postUrl);
                req.Method = httpMethod;
                req.ContentType = StringLookup.GetString(83794);
                if (httpMethod.ToLower() == StringLookup.GetString(1502110))
                {

                    req.ContentType = StringLookup.GetString(1218050);
                }
                req.Proxy = null;
                req.UserAgent = StringLookup.GetString(1218830);
                req.Headers.Add(StringLookup.GetString(1219014), StringLookup.GetString(1219048));
                req.Headers.Add(StringLookup.GetString(2081402), StringLookup.GetString(2081418));
                req.Headers.Add(StringLookup.GetString(2081434), StringLookup.GetString(1808724));
                req.Headers.Add(StringLookup.GetString(9104), StringLookup.GetString(2081450));
                req.Accept = StringLookup.GetString(1219146);


                // Both branches change ServicePointManager, which is process-wide, so later HTTPS
                // connections in the process are affected too. The second SecurityProtocol
                // assignment overrides the first, leaving TLS 1.0 to 1.2 in both branches; this
                // branch also forces HTTP/1.0 and turns on revocation list checks.
                if (postUrl.StartsWith(StringLookup.GetString(1502164), StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback2;
                    req.ProtocolVersion = HttpVersion.Version10;
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3;
                    ServicePointManager.CheckCertificateRevocationList = true;
                    ServicePointManager.DefaultConnectionLimit = 100;
                    ServicePointManager.Expect100Continue = true;
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;


                }
                else
                {
                    ServicePointManager.ServerCertificateValidationCallback = delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
                    { return sslPolicyErrors == SslPolicyErrors.None; };
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;                    //关键代码，解决测试环境出现The request was aborted: Could not create SSL/TLS secure channel.异常
                }
                // A body is written only for non-empty paramData, so a request with an empty
                // payload opens no request stream.
                if (!string.IsNullOrEmpty(paramData))
                {
                    using (StreamWriter reqStream = new StreamWriter(req.GetRequestStream()))
                    {
                        reqStream.Write(paramData);
                        reqStream.Flush();
                        reqStream.Close();
                    }
                }

                using (StreamReader sr = new StreamReader(((HttpWebResponse)req.GetResponse()).GetResponseStream()))
                {
                    return sr.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                return StringLookup.GetString(1219370) + ex.Message + StringLookup.GetString(1218506);
            }
        }
        /// <summary>
        /// Accepts a server certificate only when the platform reported no policy errors.
        /// </summary>
        static bool RemoteCertificateValidationCallback2(Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Reads a path whose depth depends on which optional names are set. With only fileName it
        /// reads sa[fileName]; adding recvback reads one level deeper; adding back2 as well reads
        /// three levels, so a, b, c returns sa[a][b][c]. A missing name ends in a
        /// NullReferenceException, and malformed recvValue makes Parse throw.
        /// </summary>
        string GetJsonValue(string recvValue, string fileName, string recvback = "", string back2 = "", string backstr = "", string backstr2 = "")
        {
            JObject sa = JObject.Parse(recvValue);
            if (string.IsNullOrEmpty(recvback))
            {
                return sa[fileName].ToString();

            }
            else if (!string.IsNullOrEmpty(back2))
            {
                return sa[fileName][recvback][back2].ToString();
            }
            else if (!string.IsNullOrEmpty(backstr))
            {
                return sa[fileName][recvback][back2][backstr].ToString();
            }
            else
            {
                return sa[fileName][recvback].ToString();
            }

        }

        public override bool IsNeedCheckGetCertSN()
        {
            return false;
        }
    }
}
