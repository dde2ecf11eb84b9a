/*
 * Produces the browser script and server-side seal helpers for a PDF document view inside
 * EpDocShowCtl. PDF141 writes JavaScript: InitScript sets the permission flags on the viewer
 * iframe, and FunctionScript defines wrapper functions named after the control ID, which call
 * page-level seal, print and edit functions. On the server, GetImgStr looks up seal image data for
 * the current certificate through a chain of sources: an HTTP seal API, a hosted seal-tool
 * control, and then a cloud-stamp plugin control. Each source returns an empty string on failure
 * so that the next one is tried. GetImgCnt counts the entries in that result. PDF143 adds only an
 * empty object script.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using NorvoBex;
using Newtonsoft.Json.Linq;

namespace Alvorio.ZTB.WebControls
{
    public partial class EpDocShowCtl : WebControl
    {
        /// <summary>
        /// PDF文档版本的处理实现
        /// </summary>
        public partial class PDF141 : AbstractDoc, IPdf
        {
            public override string InitScript(EpDocShowCtl parent)
            {
                // Each permission is written as a JavaScript boolean literal, because
                // bool.ToString() gives "True"/"False" and ToLower turns these into
                // "true"/"false".
                StringBuilder sbCode = new StringBuilder();
                // The open/close flag is set in three places: on the iframe document, on its
                // #viewerApp element and on the host document. Script reading it from any of these
                // scopes sees the same value.
                sbCode.Append(@"iframeDocument.CanOpenCloseFile = " + parent.CanOpenCloseFile.ToString().ToLower() + @";");//是否允许打开关闭文件
                sbCode.Append(@"$(iframeDocument).find(""#viewerApp"")[0].CanOpenCloseFile = " + parent.CanOpenCloseFile.ToString().ToLower() + @";");//是否允许打开关闭文件
                sbCode.Append(@"document.CanOpenCloseFile = " + parent.CanOpenCloseFile.ToString().ToLower() + @";");//是否允许打开关闭文件
                sbCode.Append(@"iframeDocument.CanPrintFile = " + parent.CanPrintFile.ToString().ToLower() + @";");//控制打印文件
                sbCode.Append(@"iframeDocument.CanSignFile = " + parent.CanSignFile.ToString().ToLower() + @";");//控制签章
                sbCode.Append(@"var downloadJson = {};");
                sbCode.Append(@"var serviceIp = window.location.host;");
                sbCode.Append(@"iframeDocument.downloadJson = downloadJson;");
                // ServiceIP is added to downloadJson only when the ServiceIp888 app setting is
                // present. The value is the page's own host, not the setting itself.
                if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["ServiceIp888"]))
                {
                    sbCode.Append(@"downloadJson.ServiceIP = serviceIp;");
                }
                return sbCode.ToString().Replace(@"%u", @"\u").Replace(@"""""""", @"""""");
            }

            /// <summary>
            /// Returns the name of a client function, not a script body. The page calls it to open
            /// a document.
            /// </summary>
            public override string OpenScript()
            {
                return "EpWFDocShowCtl_Open";
            }

            /// <summary>
            /// Name of the client function the page calls to close the document.
            /// </summary>
            public override string CloseScript()
            {
                return "EpWFDocShowCtl_Close";
            }

            /// <summary>
            /// 签章事件
            /// </summary>
            /// <param name="parent"></param>
            /// <returns></returns>
            public string SignEvent(EpDocShowCtl parent)
            {

                // The generated script first calls vovsign["EpAddVovSign_<ObjId>"]. If that
                // throws, it evaluates a second try that calls vovsign["AddVovSign_<ObjId>"] and
                // alerts the error description when that also fails.
                return "try{vovsign[\"EpAddVovSign_" + parent.ObjId + "\"]();}" +
                "catch(e2){ eval(\"try{vovsign[\\\"AddVovSign_" + parent.ObjId + "\\\"]();}catch(e){alert(e.description);}\") }";
            }

            #region Javascript 函数脚本
            /// <summary>
            /// JavaScript函数脚本
            /// </summary>
            /// <returns>函数脚本</returns>
            public override string FunctionScript(EpDocShowCtl parent)
            {
                // Every generated function is named "<control ID>_<action>". Several controls on
                // one page therefore get separate global functions, and each one forwards to the
                // shared page-level function.
                StringBuilder sb = new StringBuilder();

                sb.AppendLine(@"//EpWFDocShowCtl_FunctionScript Begin");

                sb.AppendLine(@"//EpPostDoc");
                #region 函数
                #region .OpenDocAndCertScript函数
                sb.AppendLine(parent.ID + @"_OpenDocAndCert = function() {
// 打开Word文档
EpOpenDoc();
};");
                #endregion
                #region .AddVovScript函数
                // This wrapper shows an alert asking for parameters before it calls
                // vovsign.AddVovSign. The _EpSeal wrapper below calls AddVovSign without the
                // alert.
                sb.AppendLine(parent.ID + @"_AddVov = function() {
// 添加矢量印章");
                sb.AppendLine(@"alert(""请先输入参数"");
vovsign.AddVovSign();
};");
                #endregion
                #region .EpEditDocScript函数
                sb.AppendLine(parent.ID + @"_EpEditDoc = function() {
// 可编辑Word文档
vovsign.EpCanEdit(EpDocEditCanEdit);
};");
                #endregion
                #region .EpEditDocScript函数
                // Same as _EpEditDoc, except it calls vovsign.EpCanEditCmd. Both pass the
                // page-global EpDocEditCanEdit.
                sb.AppendLine(parent.ID + @"_EpEditDocNew = function() {
// 可编辑Word文档
vovsign.EpCanEditCmd(EpDocEditCanEdit);
};");
                #endregion
                #region .EpSealScript函数
                sb.AppendLine(parent.ID + @"_EpSeal = function() {
// 添加印章
vovsign.AddVovSign();
};");
                #endregion
                #region .EpSignVerifyScript函数
                sb.AppendLine(parent.ID + @"_EpSignVerify = function() {
// 验证签章签名
EpSignVerify();
};");
                #endregion
                #region .EpAddSignRemarkScript函数
                sb.AppendLine(parent.ID + @"_EpAddSignRemark = function() {
// 添加签章过程备注信息
EpAddSignRemark();
};");
                #endregion
                #region .EpSignRemoveScript函数
                sb.AppendLine(parent.ID + @"_EpSignRemove = function() {
// 清除签章
EpSignRemove();
};");
                #endregion
                #region .EpPrintSetupScript函数
                sb.AppendLine(parent.ID + @"_EpPrintSetup = function() {
// 显示打印页面设置
EpPrintSetup();
};");
                #endregion
                #region .EpPrintPreviewScript函数 打印预览
                sb.AppendLine(parent.ID + @"_EpPrintPreview = function() {
// 打印预览
EpPrintPreview();
};");
                #endregion
                #region .EpPrintScript函数
                sb.AppendLine(parent.ID + @"_EpPrint = function() {
// 打印
EpPrint();
};");
                #endregion
                #endregion
                // The script is returned as one string with each function on its own lines, ready
                // to be placed in a page script block.
                return sb.ToString();
            }
            #endregion
            /// <summary>
            /// Always returns a new empty builder.
            /// </summary>
            public StringBuilder CreateJSObject()
            {
                StringBuilder sb = new StringBuilder();
                return sb;
            }

            /// <summary>
            /// Reports no seal for any path; the argument is not read.
            /// </summary>
            public bool HasSeal(string PDFPath)
            {
                return false;
            }
            #region  验证文档中的印章

            /// <summary>
            ///  通用印章图片数据获取
            /// </summary>
            /// <param name="idx"></param>
            /// <returns></returns>
            public string GetImgStr_TG(int idx, string strLicenseKey)
            {
                //隐藏form
                System.Windows.Forms.Form dfm = new System.Windows.Forms.Form();

                // The form has no border, sits far off-screen and is kept out of the taskbar, yet
                // it is made visible. The ActiveX control it hosts then gets a live window without
                // showing on the desktop.
                dfm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                dfm.Location = new System.Drawing.Point(-22000, -22000);
                dfm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                dfm.ShowInTaskbar = false;
                dfm.Visible = true;
                try
                {
                    #region 控件初始化
                    AxZJGGZYPDFSignatureLib.AxZJGGZYPDFPlugInCtrl axZJGGZYPDFPlugInCtrl = new AxZJGGZYPDFSignatureLib.AxZJGGZYPDFPlugInCtrl();
                    axZJGGZYPDFPlugInCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
                    axZJGGZYPDFPlugInCtrl.Location = new System.Drawing.Point(-22000, -22000);
                    axZJGGZYPDFPlugInCtrl.Name = "paxZJGGZYPDFPlugInCtrl";
                    dfm.Controls.Add(axZJGGZYPDFPlugInCtrl);
                    #endregion
                    #region 取出印章序列号
                    // IsNull returns true when the text contains the 操作成功 success marker. If this
                    // first init call succeeds, its reply is returned as it is and the later steps
                    // are skipped.
                    string rtn = axZJGGZYPDFPlugInCtrl.Ep_InitCloudStamp("localhost", "7887", "", "", "");
                    if (!IsNull(rtn))
                    {
                        // This is the second attempt, made only when the first reply had no
                        // success marker. A non-null reply replaces rtn, and a null reply leaves
                        // the first reply in place.
                        string tgkey = axZJGGZYPDFPlugInCtrl.Ep_InitCloudStamp("cloudstamp.example", "2682", "", "", "");

                        ComFunction.ShowLog("tgkey=" + tgkey);
                        if (tgkey != null)
                        {
                            rtn = tgkey.ToString();
                        }
                        // The final init step runs only if neither earlier reply has the success
                        // marker.
                        if (!IsNull(rtn))
                        {
                            string useproxy = ConfigurationManager.AppSettings["ServiceIp888"];//ServiceIp888
                            string user = @"localhost@7887@AlvorioLisence@@";
                            string paramstr = "@@@@";
                            // When ServiceIp888 is configured, the control is first pointed at a
                            // local open-API server, and the proxy parameter string is used in
                            // place of the empty default.
                            if (!string.IsNullOrEmpty(useproxy))
                            {
                                paramstr = user;
                                axZJGGZYPDFPlugInCtrl.Ep_InitOpenApiServer("http://localhost:7887");
                            }
                            // The split always yields five parts. The default "@@@@" gives five
                            // empty strings. The proxy string gives "localhost", "7887",
                            // "AlvorioLisence", "", "". Indexes 0 to 3 become the first four init
                            // arguments, and the disk serial is passed as the fifth.
                            string[] _param = paramstr.Split('@');
                            // GetSn returns "" when the serial lookup fails. In that case an empty
                            // fifth argument is passed.
                            string sncode = GetSn();
                            System.Threading.Thread.Sleep(500);
                            // Only a reply containing the success marker is kept. Any other reply
                            // is turned into "", which GetImgStr takes to mean no data from this
                            // source.
                            rtn = axZJGGZYPDFPlugInCtrl.Ep_InitCloudStamp(_param[0], _param[1], _param[2], _param[3], sncode);
                            if (!rtn.Contains("操作成功"))
                            {
                                rtn = "";
                            }
                        }
                    }

                    // The returned text is the raw reply of whichever init call was kept, or "".
                    return rtn;
                    #endregion
                }
                catch (Exception ex)
                {
                    // Any exception during control creation or the init calls gives "", including
                    // a null reply reaching IsNull.
                    return "";
                }
                finally
                {

                    // The finally block disposes the form on every path, success or failure. This
                    // also disposes the control added to it.
                    if (dfm != null)
                    {
                        dfm.Dispose();
                    }
                    dfm = null;
                }
            }

            /// <summary>
            /// Returns true when the reply contains 操作成功, and false when it does not. A null
            /// argument throws.
            /// </summary>
            public bool IsNull(string rtn)
            {
                if (!rtn.Contains("操作成功"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            /// <summary>
            /// 获取sn
            /// </summary>
            /// <returns></returns>
            public string GetSn()
            {
                try
                {
                    // Creates the COM object by its CLSID and calls its methods by name through
                    // reflection, so no interop types are needed at compile time.
                    var type = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("06a30784-cc2f-4761-8eca-c3e4582da430"));
                    var client = Activator.CreateInstance(type);
                    // GetEnvItem("C") is called first, and its result is thrown away.
                    client.GetType().InvokeMember("GetEnvItem", System.Reflection.BindingFlags.InvokeMethod, null, client, new object[] { "C" }).ToString();
                    // The disk serial number from the COM object is returned as text.
                    return client.GetType().InvokeMember("GetDiskDeviceSerialNumber", System.Reflection.BindingFlags.InvokeMethod, null, client, null).ToString();
                }
                catch (Exception ex)
                {
                    // Failure to create the COM object or to call either method gives an empty
                    // serial.
                    return "";
                }
            }

            /// <summary>
            /// 易平台获取印章图片数据接口
            /// </summary>
            /// <param name="certSN"></param>
            /// <returns></returns>
            public string GetImgStrByEPlat(string certSN)
            {
                try
                {
                    ComFunction.ShowLog("从易平台获取印章数据");
                    string rtnImgStr = "";
                    // A missing app id or secret becomes "". The request is still sent, and the
                    // server's error code then decides the result.
                    string appid = ConfigurationManager.AppSettings["EpSealApi_AppId"];
                    if (string.IsNullOrEmpty(appid))
                    {
                        appid = "";
                    }
                    string appSecret = ConfigurationManager.AppSettings["EpSealApi_AppSecret"];
                    if (string.IsNullOrEmpty(appSecret))
                    {
                        appSecret = "";
                    }
                    ComFunction.ShowLog(string.Format("易平台获取印章数据 开放平台密匙：{0}", appid));
                    long utctime = ComFunction.GetUTCTime();
                    // The token is built from the app id and the UTF-8 bytes of the secret through
                    // the security library's Mac, with 120 as the second argument.
                    string token = AlvorioServiceSecurity.Auth.TokenAuth.CreateToken(new AlvorioServiceSecurity.Util.Mac(appid, Encoding.UTF8.GetBytes(appSecret)), 120);

                    #region body
                    // The request body has the shape
                    // {"auth":{"appid","timestamp","token"},"certInfo":{"certSN"}}. The timestamp
                    // is the UTC value read just before the token was created.
                    JObject body = new JObject();
                    JObject auth = new JObject();
                    auth["appid"] = appid;
                    auth["timestamp"] = utctime;
                    auth["token"] = token;
                    body["auth"] = auth;

                    JObject certInfo = new JObject();
                    certInfo["certSN"] = certSN;
                    body["certInfo"] = certInfo;
                    #endregion

                    string url = ConfigurationManager.AppSettings["EpSealApi_Url"];
                    if (string.IsNullOrEmpty(url))
                    {
                        url = @"https://sealapi.example:8082/AlvorioSealApi";
                    }
                    ComFunction.ShowLog(string.Format("易平台获取印章数据 请求URL：{0}", url));
                    // PostRequest returns null on any network or HTTP failure. JObject.Parse then
                    // throws, and the outer catch turns this into "".
                    JObject retStr = JObject.Parse(PostRequest(url + @"/api/WebService/GetSealInfo", body.ToString()));
                    // Only errorcode "00" counts as success. Any other code is logged and gives
                    // "".
                    string state = retStr["errorDetail"]["errorcode"].ToString();

                    if (state == "00")//请求成功
                    {
                        // sealInfo.base64 holds a JSON array encoded as a string, so it is parsed
                        // a second time. An empty array is logged and gives "".
                        string sealImgBase64String = retStr["sealInfo"]["base64"].ToString();
                        string name = "";
                        string strSN = "";
                        string strContent = "";

                        JArray sealInfoDArr = JArray.Parse(sealImgBase64String);
                        if (((JContainer)sealInfoDArr).Count == 0)
                        {
                            ComFunction.ShowLog("下载印章数据为空。");
                            return "";
                        }
                        // Each array element must have certsn, name and imagedata. If an element
                        // lacks one of them, ToString on null throws, and the catch returns "".
                        for (int i = 0; i < ((JContainer)sealInfoDArr).Count; i++)
                        {
                            strSN = sealInfoDArr[i]["certsn"].ToString();
                            name = sealInfoDArr[i]["name"].ToString();
                            strContent = sealInfoDArr[i]["imagedata"].ToString();

                            // Each entry is written as "sn,name。data|". For two seals, (A, n1, d1)
                            // and (B, n2, d2), this gives "A,n1。d1|B,n2。d2|".
                            rtnImgStr = rtnImgStr + strSN + @"," + name + @"。" + strContent + @"|";
                        }
                        // The final '|' is removed, which leaves "A,n1。d1|B,n2。d2". GetImgCnt
                        // splits on '|' to count these entries.
                        rtnImgStr = rtnImgStr.Substring(0, rtnImgStr.Length - 1);

                    }
                    else
                    {
                        ComFunction.ShowLog(string.Format("从易平台获取印章数据失败，返回数据：{0}", state));
                        return "";
                    }

                    return rtnImgStr;
                }
                catch (Exception ex)
                {
                    return "";
                }
            }

            #region  HTTPPOST请求JSON
            /// <summary>
            /// 验证服务器证书
            /// </summary>
            private static bool AcceptAnyCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
            {
                // The certificate is accepted only when SSL validation reports no policy errors.
                // Any chain, name or availability error rejects it.
                return error == SslPolicyErrors.None;
            }
            private string PostRequest(string url, string jsondata)
            {
                try
                {
                    //设置参数
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    // The ServicePointManager settings apply to the whole process, not only to
                    // this request, and they are set again on every call.
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAnyCertificate);//验证服务器证书回调函数
                    // Only TLS 1.0, 1.1 and 1.2 are allowed for connections made after this point.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                    request.Method = "POST";
                    // The timeout is 3000 ms. A slow seal API falls through to the catch, and the
                    // caller then tries its next source.
                    request.Timeout = 3000;
                    request.ContentType = "application/json";
                    // ContentLength is the UTF-8 byte count, not the character count. It matches
                    // the StreamWriter, which writes UTF-8 by default. A mismatch would make the
                    // request stream throw or be cut short.
                    request.ContentLength = Encoding.UTF8.GetBytes(jsondata).Length;
                    //发送请求
                    StreamWriter sw = new StreamWriter(request.GetRequestStream());
                    sw.Write(jsondata);
                    sw.Close();
                    //获取接口返回值
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    string encoding = response.CharacterSet;
                    // If the response names no charset, the body is decoded as UTF-8.
                    if (encoding == null || encoding.Length < 1)
                    {
                        encoding = "UTF-8";//默认编码 
                    }
                    // The body is decoded with the charset the response names, so a non-UTF-8
                    // reply is read correctly.
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)))
                        return reader.ReadToEnd();
                }
                catch (Exception ex)
                {
                    // Any failure gives null, not "". Callers must expect null.
                    return null;
                }
            }
            #endregion
            /// <summary>
            /// 印章图片数据获取
            /// </summary>
            /// <param name="index"></param>
            /// <returns></returns>
            public string GetSealInfoByEp(string index)
            {
                // The license is always empty and the image slot is always "0". The index argument
                // is not used.
                string strLicense = "";
                string strImgIndex = "0";
                if (string.IsNullOrEmpty(strImgIndex))
                {
                    strImgIndex = "0";
                }
                AxEpH5ToolLib.AxEpH5Tool epH5Tool;
                System.Windows.Forms.Form diskForm = null;
                try
                {
                    // ISupportInitialize.BeginInit/EndInit bracket the control's addition to the
                    // form, so the ActiveX control completes initialization inside a container
                    // before ReadImgData is called.
                    epH5Tool = new AxEpH5ToolLib.AxEpH5Tool();
                    diskForm = new System.Windows.Forms.Form();
                    ((ISupportInitialize)(epH5Tool)).BeginInit();
                    diskForm.Controls.Add(epH5Tool);
                    ((ISupportInitialize)(epH5Tool)).EndInit();
                    // Reads the image data in slot 0 with an empty license. A null or empty result
                    // gives "", which lets GetImgStr fall through to the cloud-stamp source.
                    string strImgData = epH5Tool.ReadImgData(Convert.ToInt32(strImgIndex), strLicense);
                    if (string.IsNullOrEmpty(strImgData))
                    {
                        return "";
                    }
                    return strImgData;
                }
                catch (Exception ex)
                {
                    // The exception message and stack trace are logged before returning "", so a
                    // failing seal tool shows up in the log.
                    ComFunction.ShowLog("安徽省电子印章获取印章数据失败。" + ex.Message + Environment.NewLine + "STACK_TRACE：" + ex.StackTrace);
                    return "";
                }
                finally
                {
                    if (diskForm != null)
                    {
                        diskForm.Dispose();
                    }
                    diskForm = null;
                }
            }

            /// <summary>
            /// 获取印章图片数据
            /// </summary>
            /// <param name="idx"></param>
            /// <returns></returns>
            public string GetImgStr(int idx, string strLicenseKey)
            {
                #region 易平台
                // Initializes the certificate library and reads the current certificate's serial
                // number and subject DN. The DN decides which seal sources are tried.
                WelveLio.CAInit(107);
                WelveLio.EpCertInit(0, "", "");
                string CertSN = WelveLio.GetCertSN();
                string CertDN = WelveLio.GetCertDN("");
                string fromString = "";
                // The HTTP seal API is queried only when the upper-cased DN contains one of the
                // three markers. Other certificates skip it.
                if (CertDN.ToUpper().Contains("GD2701_ZEBM_SERVERCA") || CertDN.ToUpper().Contains("YOUNG") || CertDN.ToUpper().Contains("秦皇岛CA签名证书"))
                {
                    fromString = GetImgStrByEPlat(CertSN);
                }
                if (string.IsNullOrEmpty(fromString))
                {
                    // The local seal tool is tried only when the API gave nothing and the DN
                    // matches its own markers. A DN with the marker shared by both checks can
                    // reach both sources.
                    if (CertDN.ToUpper().Contains("SUBCA1") || CertDN.ToUpper().Contains("秦皇岛CA签名证书"))
                    {
                        fromString = GetSealInfoByEp("" + 0);
                    }
                }
                #endregion
                // The cloud-stamp control is the last fallback. Any certificate that got nothing
                // from the earlier sources ends here, and its result (possibly "") is returned.
                if (string.IsNullOrEmpty(fromString))
                {
                    fromString = GetImgStr_TG(0, "");
                }
                return fromString;
            }

            /// <summary>
            /// 文档中印章个数
            /// </summary>
            /// <returns></returns>
            public int GetImgCnt(string strLicenseKey)
            {
                // Counts seals from the full lookup chain of GetImgStr, so each call repeats every
                // network and control step.
                string str = this.GetImgStr(0, strLicenseKey);
                if (string.IsNullOrEmpty(str))
                {
                    return 0;
                }
                // The '|' is escaped because Regex.Split takes a pattern. "A,n1。d1|B,n2。d2" splits
                // into 2 entries, and an empty result returns 0 before the split.
                string[] __str_splitoutput = Regex.Split(str, @"\|");
                return __str_splitoutput.Length;
            }
            /// <summary>
            /// 验证文档中的印章锁定页
            /// </summary>
            /// <returns></returns>
            public bool SignCheck(string pdfPath, string pin, string LicenseKey)
            {
                //隐藏form
                System.Windows.Forms.Form dfm = new System.Windows.Forms.Form();

                // This is the same hidden off-screen host form as in GetImgStr_TG, with AutoSize
                // added. The control needs a live window to open and sign the file.
                dfm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                dfm.AutoSize = true;
                dfm.Location = new System.Drawing.Point(-12000, -12000);
                dfm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                dfm.ShowInTaskbar = false;
                dfm.Visible = true;
                try
                {
                    #region 控件初始化
                    AxZJGGZYPDFSignatureLib.AxZJGGZYPDFPlugInCtrl axZJGGZYPDFPlugInCtrl = new AxZJGGZYPDFSignatureLib.AxZJGGZYPDFPlugInCtrl();
                    axZJGGZYPDFPlugInCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
                    axZJGGZYPDFPlugInCtrl.Location = new System.Drawing.Point(-22000, -22000);
                    axZJGGZYPDFPlugInCtrl.Name = "paxZJGGZYPDFPlugInCtrl";
                    dfm.Controls.Add(axZJGGZYPDFPlugInCtrl);
                    #endregion
                    // Each call passes 0 for a toolbar button code, which hides that button.
                    axZJGGZYPDFPlugInCtrl.Ep_ShowToolBarButton(400, 0);//上一页
                    axZJGGZYPDFPlugInCtrl.Ep_ShowToolBarButton(205, 0);//PDF转图
                    axZJGGZYPDFPlugInCtrl.Ep_ShowToolBarButton(402, 0);//隐藏工具栏
                    axZJGGZYPDFPlugInCtrl.Ep_ShowToolBarButton(403, 0);//显示工具栏
                    axZJGGZYPDFPlugInCtrl.Ep_ShowToolBarButton(492, 0);//关闭

                    // Only a return of 1 counts as an opened file. Any other value gives false
                    // without trying to sign.
                    int ret = axZJGGZYPDFPlugInCtrl.Ep_OpenFile(pdfPath, "", "");
                    if (ret == 1)
                    {
                        // Adds a signature at the "SignPage01" keyword on page 1 using the given
                        // PIN. Any non-zero result means failure.
                        if (axZJGGZYPDFPlugInCtrl.Ep_AddSignatureFromKeyWord("SignPage01", 1, pin, 0, 0) != 0)
                        {
                            return false;
                        }
                        else
                        {
                            // Even after the signature call succeeds, true is returned only if the
                            // document then reports at least one signature.
                            if (axZJGGZYPDFPlugInCtrl.Ep_GetSignatureCount() > 0)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    // Any exception gives false. The finally block disposes the form and its
                    // control on every path.
                    ex.StackTrace.ToString();
                    return false;
                }
                finally { dfm.Dispose(); }
            }
            /// <summary>
            /// 根据pdf得到每个印章信息列表
            /// </summary>
            /// <returns></returns>
            public System.Collections.Generic.Dictionary<string, string> T_PDFSignInfo()
            {
                // Returns a new fixed mapping on each call, in which both field names map to
                // "signBussinessId". No PDF is read.
                return new System.Collections.Generic.Dictionary<string, string>(){
                    { "SIGN_ID", "signBussinessId" },
                    { "BUSINESSINFO_GUID", "signBussinessId" }
                };
            }
            /// <summary>
            /// 获取该证书的印章制作时间
            /// </summary>
            /// <param name="strLic"></param>
            /// <returns></returns>
            public string GetQZEndTime(string strLic)
            {
                // Always returns "", whatever the argument.
                return "";
            }
            #endregion
        }

        public partial class PDF143 : AbstractDoc, IPdf
        {
            /// <summary>
            /// Writes no object markup for PDF143 and ignores the size arguments.
            /// </summary>
            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                return "";
            }
        }
    }
}
