/*
 * Connects a certificate device to the CA framework. ProcessTBFileRequest shows a QR-scan dialog
 * and, on success, fills the signing and encryption certificates and the device number that the
 * certificate getters read. GetEncryptSK splits a session key into 128-character chunks and posts
 * them, with a short-lived token, to a configured service; it then joins the returned pieces with
 * '★'. EpClientJS emits browser script that embeds the client control. Most getters dereference
 * the stored certificates without a null check, so ProcessTBFileRequest must succeed first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Configuration;
using NorvoBex;
using NorvoBex.TBFile;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Net.Security;
using AlvorioServiceSecurity.Auth;
using AlvorioServiceSecurity.Util;
using System.Net;

namespace CaClient
{
    /// <summary>
    /// Overrides the CaProviderBase hooks. Many of them return fixed values, such as type 318, PIN
    /// level 1, certificate type 1 and "e".
    /// </summary>
    class CaDeviceProvider : CertificateClient.CaProviderBase
    {

        /// <summary>
        /// Returned as-is by GetProgID; holds a single control identifier.
        /// </summary>
        string[] progIds = new string[] { "SGCAKEYENV.SGCAKEYCtrl" };

        /// <summary>
        /// Both certificates stay null until the scan dialog returns OK with a certobject.
        /// GetCertSN, GetCertValidDate, GetCertDN, GetCertConext and GetCertEncrypt read them
        /// unguarded.
        /// </summary>
        X509Certificate2 signCert = null;
        X509Certificate2 encryptCert = null;

        /// <summary>
        /// Set from the scanned certobject and returned by GetDeviceNum; empty until a scan
        /// succeeds.
        /// </summary>
        string deviceNum = "";
        string orgCode = "";
        string workCode = "";
        string localInfoUrl = "eptokenweb/service/spclient/hebi/simpleLocalInfo";

        /// <summary>
        /// Read once when the provider is constructed. GetEncryptSK appends "encrytedkeys.action"
        /// directly, so the configured value must already end with the path separator.
        /// </summary>
        string certSnApiUrl = ConfigurationManager.AppSettings["GetCertSNAPI"];

        public override int CAType()
        {
            return 318;
        }

        public override int CheckPinLevel()
        {
            return 1;
        }

        public override string[] GetProgID()
        {
            return progIds;
        }

        public override string GetCertSN()
        {
            // Serial number in lower case, taken from the signing certificate only.
            return signCert.SerialNumber.ToLower();
        }

        public override string GetCertUnitName()
        {
            // Only getter that tolerates a missing certificate, returning an empty name.
            if (signCert == null)
            {
                return "";
            }
            string unitName = "";
            string str = signCert.Subject;
            // Takes the text after "CN=" up to the next comma. For example, Subject "CN=Acme, O=X"
            // gives ixd 0 and index 7, so Substring(3, 4) yields "Acme".
            int ixd = str.IndexOf("CN=");
            int index = str.IndexOf(",", ixd);
            // No comma after the CN means it is the last component, so the rest of the subject is
            // taken.
            if (index == -1)
            {
                unitName = str.Substring(ixd + 3, str.Length - ixd - 3);
            }
            else
            {
                unitName = str.Substring(ixd + 3, index - ixd - 3);
            }
            return unitName;
        }

        public override string GetCertValidDate()
        {
            return signCert.NotAfter.ToString("yyyy-MM-dd");
        }

        public override string GetCertDN(string certSN)
        {
           
            // Returns the signing certificate's issuer whatever certSN is passed.
            return signCert.Issuer;
        }

        public override string GetCertConext()
        {
            // Public part of the signing certificate only, exported as DER and Base64-encoded.
            return Convert.ToBase64String(signCert.Export(X509ContentType.Cert));
        }

        public override string GetCertEncrypt()
        {
            return Convert.ToBase64String(encryptCert.Export(X509ContentType.Cert));
        }

        public override string DataVerify(string srcData, string strSignedData, 
            string certBase64, short base64OfSignData, string signTime, short hashFlag, short detached)
        {
            try
            {
                // Failures do not propagate. Source text, signature and certificate are logged,
                // and a resource string is returned in place of the verification result.
                return base.DataVerify(srcData, strSignedData, certBase64, base64OfSignData, signTime, hashFlag, detached);
            }
            catch (Exception exp)
            {
                ShowLog("P7验证错误: " + exp.Message + Environment.NewLine +
                   "---------- 异常堆栈: ---------" + Environment.NewLine + exp.StackTrace +
                   "----------  原文: —--------" + Environment.NewLine + srcData + Environment.NewLine +
                   "----------  签名: ---------" + Environment.NewLine + strSignedData + Environment.NewLine +
                   "----------  证书: ---------" + Environment.NewLine + certBase64);
                return ResourceStrings.StringLookup.Get(69870);
            }
        }

        public override string DataVerifyOnServer(string dataFormat, string strSignedData, string certBase64)
        {
            try
            {
                return base.DataVerifyOnServer(dataFormat, strSignedData, certBase64);
            }
            catch (Exception exp)
            {
                // Logged at Error level, and a resource string is returned in place of throwing.
                WriteLog(CABase.LogLevel.Error, "获取时间戳错误: " + exp.Message + Environment.NewLine +
                    "---------- 异常堆栈: ---------" + Environment.NewLine + exp.StackTrace);
                return ResourceStrings.StringLookup.Get(11324);
            }
        }


        public override string GetEncryptSK(string skKey, string encryptCert)
        {
            List<string> startList = new List<string>();
            JArray jArray = new JArray();

            // Splits into 128-character chunks. For a 300-character key the loop runs 300/128 = 2
            // times, giving two full chunks; i*128 = 256 < 300 then adds a 44-character tail.
            // Exactly 256 characters gives two chunks and no tail. Keys of 128 or fewer
            // characters, including empty ones, become one chunk.
            if (skKey.Length > 128 )
            {
                string str = "";
                int i = 0;
                for (; i < skKey.Length / 128; i++)
                {
                    str = skKey.Substring(i * 128, 128);
                    startList.Add(str);
                }
                if (i * 128 < skKey.Length)
                {
                    startList.Add(skKey.Substring(i * 128));
                }
            }
            else
            {
                startList.Add(skKey);
            }

            foreach (var item in startList)
            {
                Dictionary<string, object> map1 = new Dictionary<string, object>();
                // Indexes are 1-based and follow chunk order, because the array grows by one per
                // chunk.
                map1["index"] = jArray.Count + 1;
                map1["data"] = item;
                map1["signeddata"] = "";
                // The serialize-then-deserialize round trip turns the dictionary into a JSON token
                // that JArray accepts.
                jArray.Add(JsonConvert.DeserializeObject(JsonConvert.SerializeObject(map1)));
            }


            var parms = new Dictionary<string, object>();

            var tokenauth = new Dictionary<string, object>();
            DateTime dt = DateTime.Now;
            string dtStr = dt.ToString("yyyyMMddHHmmss");

            // Access and secret keys come from app settings, with empty strings when absent. 2 *
            // 60 is passed as the token lifetime.
            String tokenAuthStr = TokenAuth.CreateToken(new Mac(ConfigurationManager.AppSettings["GetCertSNAccessKey"] ?? "", Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["GetCertSNSecretKey"] ?? "")), 2 * 60);

            // Local time, formatted yyyyMMddHHmmss, sent alongside the token.
            tokenauth["timestamp"] = dtStr;
            tokenauth["secrettoken"] = tokenAuthStr;

            parms["tokenauth"] = JsonConvert.DeserializeObject(JsonConvert.SerializeObject(tokenauth));
            parms["encrytedkeys"] = jArray;
            // PostData returns its own error text when the request fails, so this check only
            // catches an empty body. Failure text goes on to the JSON parse below.
            string result = PostData(certSnApiUrl + "encrytedkeys.action", JsonConvert.SerializeObject(parms));
            if (string.IsNullOrEmpty(result))
            {
                throw new Exception("示例单位加密服务");
            }

            JObject res1 = (JObject)JsonConvert.DeserializeObject(result);
            JObject response = (JObject)res1["response"];
            // Any status other than "1" aborts with the service's errordesc text.
            if (!"1".Equals(response["status"].ToString()))
            {
                throw new Exception(response["errordesc"].ToString());
            }

            String encryptedStr = "";
                      
            // Each body element's data is followed by '★'. For pieces "a" and "b" the loop builds
            // "a★b★", and TrimEnd leaves "a★b". An element without data contributes only the
            // separator.
            JArray arrJson = JArray.Parse(res1["body"].ToString());
            foreach (JObject m in arrJson)
            {
                encryptedStr += m["data"]?.ToString() + "★";
            }
            return encryptedStr.TrimEnd('★');
        }

        public override string GetDecryptSK(string encryptedKeyStr)
        {
            // Always empty for every input.
            return "";
        }


        public override StringBuilder EpClientJS()
        {
            StringBuilder sb = new StringBuilder();

            //获取外部控件路径
            //因为该配置只涉及路径，没有影响解密安全攻防，当前进行系统内部配置化
            string dzdlurl = ConfigurationManager.AppSettings["client_srv_url"];
            // Fallback codebase used when client_srv_url is missing or empty.
            if (string.IsNullOrEmpty(dzdlurl))
            {
                dzdlurl = "http://ca-client.example:8080/static/SGCAKEYV2.1.05.cab#version=1,0,0,9";
            }

            string sealData = "";
            // A "sealdata" entry fills the object's sealdata attribute, and a "qztype" entry
            // replaces the codebase URL, including the configured one.
            if (ExtInfo != null)
            {
                foreach (string k in ExtInfo.Keys)
                {
                    if (k == "sealdata")
                    {
                        sealData = ExtInfo[k].ToString();
                    }
                    else if (k == "qztype")
                    {
                        dzdlurl = ExtInfo[k].ToString();
                    }
                }
            }

            //自定义控件客户端js脚本
            if (!this.UseCustomLayOut)
            {
                // Writes a zero-size object tag through document.writeln. sealData and dzdlurl are
                // placed as-is inside single-quoted script and double-quoted attributes, so they
                // must not contain those quote characters.
                sb.AppendLine("document.writeln('<!--示例单位一键安装-->');");
                sb.AppendLine("document.writeln('<object id=\"SGCAKEYCtrl\"');");
                sb.AppendLine("document.writeln('classid=\"clsid:F9793EEA-FA35-45FB-BE9C-042C1C238748\" style=\"WIDTH:0px;HEIGHT:0px\" sealdata=\"" + sealData + "\" codebase=\"" + dzdlurl + "\" VIEWASTEXT>');");
                sb.AppendLine("document.writeln('<param name=\"_Version\" value=\"65536\"><param name=\"_ExtentX\" value=\"20\">');");
                sb.AppendLine("document.writeln('<param name=\"_ExtentY\" value=\"20\"><param name=\"_StockProps\" value=\"0\">');");
                sb.AppendLine("document.writeln('</object>');");               
            }
            // Empty when UseCustomLayOut is true.
            return sb;
        }


        public override StringBuilder EpClientObj()
        {
            // Always returns an empty builder.
            StringBuilder sb = new StringBuilder();
            //自定义控件客户端对象类
            return sb;
        }


        public override string EpClientAxdName()
        {
            // Always an empty name.
            return "";
        }


        public override string ZhengShuType()
        {
            return "e";
        }


        public override StringBuilder EpClientJS4JS()
        {

            // Always returns an empty builder.
            StringBuilder sb = new StringBuilder();
            //自定义控件客户端JS脚本生成器 提供客户端可调用的全局类对象
            return sb;
        }

        public override string GetDeviceNum()
        {
            return deviceNum;
        }

        public override int CheckUserPin(string pwd)
        {
            // Accepts any PIN, returning 1.
            return 1;
        }

        public override int GetCerType()
        {
            return 1;
        }

        public override RtnMsg ProcessTBFileRequest(TBFileCAContext tbCtx)
        {
            try
            {
                // Borderless modal dialog centred on its parent. The prompt text and app name are
                // put into tbCtx before SetContext, so the form receives them.
                using (CertSelectForm frm = new CertSelectForm())
                {
                    frm.FormBorderStyle = FormBorderStyle.None;
                    Dictionary<string, string> extInfoDic = new Dictionary<string, string> { { "chooseCertMessage", "请选择签章证书！" } };
                    tbCtx.body.qrinfo.ext=extInfoDic;
                    frm.StartPosition = FormStartPosition.CenterParent;
                    tbCtx.AppName = "示例单位-一键安装客户端";
                    frm.SetContext(tbCtx);
                    // OK without a certobject still returns Good and leaves the stored
                    // certificates and device number unchanged.
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        if (tbCtx.body != null && tbCtx.body.qrinfo != null && tbCtx.body.qrinfo.certobject != null)
                        {
                            // Both certificates come from the scanned text; decryptcert is stored
                            // as the encryption certificate.
                            this.signCert = CertFromText(tbCtx.body.qrinfo.certobject.signcert);
                            this.encryptCert = CertFromText(tbCtx.body.qrinfo.certobject.decryptcert);
                            this.deviceNum = tbCtx.body.qrinfo.certobject.devicenum;
                            this.orgCode = tbCtx.AppId;
                            // AppId and AppSecret are kept in orgCode and workCode.
                            this.workCode = tbCtx.AppSecret;
                            this.localInfoUrl = string.Format(this.localInfoUrl, tbCtx.mp_serverurl);
                        }
                        return RtnMsg.Good;
                    }
                    else
                    {
                        // Any dialog result other than OK is reported as GeneralFailure.
                        return RtnMsg.Error(ErrorCodes.GeneralFailure,"二维码扫描错误。");
                    }
                }
            }
            catch (Exception exp)
            {
                // Exceptions, including ones from the dialog or certificate parsing, become an
                // error with an empty code.
                return RtnMsg.Error("", exp.Message);
            }       
        }

        public override bool IsNeedCheckCertEncrypt()
        {
            return false;
        }


         /// <summary>
         /// Sends data as JSON and returns the response body. A method of "patch", in any case,
         /// switches to the merge-patch content type.
         /// </summary>
         private static string PostData(string urlString, string data, string method="POST")
        {
            try
            {
                // Create a request using a URL that can receive a post.
                var request = (HttpWebRequest)WebRequest.Create(urlString);
                // Set the Method property of the request to POST.
                request.Method = method;
                request.ContentType = "application/json";
                if (method.ToLower()== "patch")
                {
                    request.ContentType = "application/merge-patch+json";
                }
                // Setting no proxy skips proxy discovery on the first request.
                request.Proxy = null;  // 加速启动 

                request.UserAgent = @"Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1;.NET CLR 1.1.4322;  .NET CLR 2.0.50727)";
                request.Headers.Add("Accept-Language", "zh-cn");
                request.Headers.Add("DataServiceVersion", "3.0");
                request.Accept = @"application/json";

                // Both branches change process-wide ServicePointManager settings, which apply to
                // every later request in the process. The final SecurityProtocol assignment
                // replaces the Ssl3 one, leaving TLS 1.0–1.2.
                if (urlString.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // The validation callback accepts a server certificate only when there are no
                    // SSL policy errors.
                    ServicePointManager.ServerCertificateValidationCallback =new RemoteCertificateValidationCallback(ValidateServerCertificate);

                    request.ProtocolVersion = HttpVersion.Version10;
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3;
                    ServicePointManager.CheckCertificateRevocationList = true;
                    ServicePointManager.DefaultConnectionLimit = 100;
                    ServicePointManager.Expect100Continue = true;

                    ServicePointManager.SecurityProtocol =
                        SecurityProtocolType.Tls
                        | SecurityProtocolType.Tls11
                        | SecurityProtocolType.Tls12;
                }
                else
                {
                    ServicePointManager.ServerCertificateValidationCallback = (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
                    ServicePointManager.SecurityProtocol =
                        SecurityProtocolType.Tls
                        | SecurityProtocolType.Tls11
                        | SecurityProtocolType.Tls12;
                }

                // A body is written only for non-empty data; otherwise the request goes out
                // without one.
                if (!string.IsNullOrEmpty(data))
                {
                    using (var writer = new StreamWriter(request.GetRequestStream()))
                    {
                        writer.Write(data);
                        writer.Flush();
                        writer.Close();
                    }
                }
                // GetResponse throws on non-success status codes, so those reach the catch below.
                using (var reader = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))

                {
                    var result = reader.ReadToEnd();
                    return result;
                }
            }
            catch (Exception se)
            {
                // Failures return this message text rather than throwing, so callers receive a
                // non-empty string.
                return "请求地址："+ urlString + "\r\n错误信息：" +se.Message+"\r\n";
            }
        }

        private static bool ValidateServerCertificate(object sender, X509Certificate cert, X509Chain chain,
                                                          SslPolicyErrors error)
        {
            // Accepts only certificates with no policy errors.
            return error == SslPolicyErrors.None;
        }

    }
}
