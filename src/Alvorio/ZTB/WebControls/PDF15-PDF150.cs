/*
 * Generates client-side JavaScript and HTML for embedded PDF plugin objects, and reads seal
 * information on the server for three plugin adapters nested in EpDocShowCtl. The script builders
 * emit functions named from the control's ID, such as <ID>_openFile or <ID>_closeFile, each of
 * which forwards to methods on the page object named by ObjId, so the same page code can drive
 * different plugins. The server-side seal members either scan the PDF file as text or host an
 * ActiveX control on a hidden Windows Forms window and query it. Several IPdf members throw
 * NotSupportedException or return fixed empty values, so callers must know which adapter they hold
 * before calling them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;

using System.Web.UI;
namespace Alvorio.ZTB.WebControls
{
    public partial class EpDocShowCtl : System.Web.UI.WebControls.WebControl
    {
        #region PDF接口定义
        /// <summary>
        /// PDF15插件
        /// </summary>
        public partial class PDF15 : AbstractDoc,IPdf
        {
            /// <summary>
            /// Builds one script block for the PDF15 plugin. Every function and global is prefixed
            /// with parent.ID, so two controls on one page do not overwrite each other's functions.
            /// The emitted script calls &lt;ID&gt;_init() as soon as it runs, so that function must
            /// already exist on the page by then.
            /// </summary>
            public override string FunctionScript(EpDocShowCtl parent)
            {
                StringBuilder sbFunctionScript = new StringBuilder();
                // For a control with ID "doc1", these lines declare doc1_submitjson and
                // doc1rtExtCanvas. The second name has no underscore, and page code must use it
                // exactly as written.
                sbFunctionScript.AppendLine("var " + parent.ID + "_submitjson;");
                sbFunctionScript.AppendLine("var " + parent.ID + "rtExtCanvas;");
                sbFunctionScript.AppendLine("//插件初始化");
                sbFunctionScript.AppendLine(parent.ID + "_init();");
                sbFunctionScript.AppendLine("function " + parent.ID + "_yzFile(filepath, value) {");
                sbFunctionScript.AppendLine(" return window." + parent.ObjId + ".VerifyPDFSign(filepath, value);");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_saveStamp(filepath) {");
                // The C# literal '\\\\' becomes '\\' in the JavaScript, which is one backslash, so
                // "C:/tmp/a.pdf" is passed to SaveStamp as "C:\tmp\a.pdf".
                sbFunctionScript.AppendLine(" filepath = filepath.replace(new RegExp('/', 'gm'), '\\\\');");
                sbFunctionScript.AppendLine(" var returnstr = window." + parent.ObjId + ".SaveStamp(filepath);");
                sbFunctionScript.AppendLine(" return returnstr;");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("//文档是否保存");
                sbFunctionScript.AppendLine("function "+parent.ID+"_isdocmodified() {");
                sbFunctionScript.AppendLine(" return window." + parent.ObjId + ".Modified;");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function "+parent.ID+"_getCachePathFileName(){");
                sbFunctionScript.AppendLine(" return window." + parent.ObjId + ".FilePath;");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_reload(filepath) {");
                // Reopens the file through <ID>_open, passing the plugin's current HasSeal value
                // and true.
                sbFunctionScript.AppendLine(parent.ID + "_open(filepath,window." + parent.ObjId + ".HasSeal ,true);");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_signbystr(provstr, itemvalue, regionpath, value, value2, year, time, attr, property, pagex) {");
                // The PIN is set as a property first because SignByB64 takes no PIN argument. The
                // value parameter is used only here and is not passed on to the signing call.
                sbFunctionScript.AppendLine(" window." + parent.ObjId + ".PIN = value;");
                sbFunctionScript.AppendLine(" var signsuccess = window." + parent.ObjId + ".SignByB64(provstr, itemvalue, regionpath, value2, year, time, attr, property, pagex);");
                sbFunctionScript.AppendLine(" return signsuccess;");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_signquote(provstr, itemvalue, regionpath, value, value2, attr, page, fujian) {");
                // mygoNext2 runs a callback after 10 ms and swallows any exception it throws, so
                // an error in the callback never reaches the caller.
                sbFunctionScript.AppendLine(" function mygoNext2(cf) {");
                sbFunctionScript.AppendLine("  setTimeout(function () {");
                sbFunctionScript.AppendLine("  try {");
                sbFunctionScript.AppendLine("  cf();");
                sbFunctionScript.AppendLine("  } catch (e) { 	/*alert(e);*/ }");
                sbFunctionScript.AppendLine("  }, 10);");
                sbFunctionScript.AppendLine(" }");
                sbFunctionScript.AppendLine("}");
                //以下是预览页面的JS
                sbFunctionScript.AppendLine("function " + parent.ID + "_previewInit() {");
                sbFunctionScript.AppendLine(" try {");
                // FitWindow is wrapped in try/catch, so a plugin that has not loaded yet does not
                // stop the rest of the page script.
                sbFunctionScript.AppendLine(" window." + parent.ObjId + ".FitWindow();");
                sbFunctionScript.AppendLine(" } catch (e) { }");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function "+parent.ID+"_afterOpen(){");
                sbFunctionScript.AppendLine("}");
                // Unlike <ID>_signbystr, this variant does not set PIN. The idcardno and value
                // arguments are accepted but not forwarded.
                sbFunctionScript.AppendLine("function " + parent.ID + "_signByStr(provstr, itemvalue, regionpath, value, value2, year, time, attr, property, pagex, idcardno) {");
                sbFunctionScript.AppendLine(" return window." + parent.ObjId + ".SignByB64(provstr, itemvalue, regionpath, value2, year, time, attr, property, pagex);");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_checkSignger(filePath, pin) {");
                sbFunctionScript.AppendLine(" window." + parent.ObjId + ".PIN = pin;");
                sbFunctionScript.AppendLine(" return window." + parent.ObjId + ".SignCheck(filePath);");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_openFile(filePath) {");
                // JavaScript's loose != means the file stays closed when HasSeal is false, 0 or
                // "", and opens for true or undefined. <ID>_webOpenFile skips this check.
                sbFunctionScript.AppendLine(" if (window." + parent.ObjId + ".HasSeal != false)");
                sbFunctionScript.AppendLine("window." + parent.ObjId + ".Open(filePath);");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_webOpenFile(filePath) {");
                sbFunctionScript.AppendLine(" window." + parent.ObjId + ".Open(filePath);");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_closeFile() {");
                sbFunctionScript.AppendLine(" try {");
                sbFunctionScript.AppendLine(" window." + parent.ObjId + ".Close();");
                sbFunctionScript.AppendLine(" } catch (e) { }");
                sbFunctionScript.AppendLine("}");
                return sbFunctionScript.ToString();
            }
            /// <summary>
            /// Returns an empty builder, which the IPdf contract uses to mean the plugin is not
            /// built as an IE JS object.
            /// </summary>
            public StringBuilder CreateJSObject()
            {
                return new StringBuilder();
            }

            /// <summary>
            /// Seal counting is not offered by this adapter, so any caller gets
            /// NotSupportedException.
            /// </summary>
            public int GetSealCnt(string pdfPath)
            {
                throw new NotSupportedException();
            }
            #region 判断是否有印章

            /// <summary>
            /// Reads the PDF as text line by line and reports a seal as soon as any line starts
            /// with "/SealList". The marker must begin a line, and the scan stops at the first
            /// match. Any read failure, such as a missing file or a null path, returns false
            /// instead of throwing.
            /// </summary>
            public bool HasSeal(string PDFPath)
            {
                bool hasSeal = false;
                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(PDFPath);
                    string str;
                    while ((str = sr.ReadLine()) != null)
                    {
                        if (str.StartsWith("/SealList"))
                        {
                            hasSeal = true;
                            break;
                        }
                    }
                    return hasSeal;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    // Closing in finally releases the file handle on both the normal path and the
                    // exception path.
                    if (sr != null) sr.Close();
                    sr = null;
                }
            }
            #endregion
            public string GetImgStr(int idx,string strLicenseKey)
            {
                // The ActiveX control needs a real parent window, so an invisible, borderless,
                // off-screen form that is left out of the taskbar is created and shown only to
                // host it.
                Form frm = new Form();
                frm.Opacity = 0;
                frm.FormBorderStyle = FormBorderStyle.None;
                frm.Location = new System.Drawing.Point(-22000, -22000);
                frm.ShowInTaskbar = false;
                frm.Visible = true;
                try
                {
                    AxWebPDFLib.AxWebPDFCtrl web = new AxWebPDFLib.AxWebPDFCtrl();
                    web.Dock = DockStyle.Fill;
                    web.Location = new System.Drawing.Point(0, 0);
                    web.Name = "ctrlDoc";
                    frm.Controls.Add(web);
                    // GetAllSealPicB64 returns JSON text. Its "iconData" property holds a JSON
                    // array, which is parsed again, and each element must have imageInfo, file and
                    // imageStr keys, or the lookup fails and the catch returns "".
                    Newtonsoft.Json.Linq.JArray jsonarr = Newtonsoft.Json.Linq.JArray.Parse(((Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(web.GetAllSealPicB64()))["iconData"].ToString());
                    string imageInfo = "";
                    string imageStr = "";
                    string file = "";
                    string sealid = "";
                    for (int i = 0; i < jsonarr.Count; i++)
                    {
                        imageInfo = jsonarr[i]["imageInfo"].ToString();

                        file = jsonarr[i]["file"].ToString();
                        imageStr = jsonarr[i]["imageStr"].ToString();
                        // Each seal becomes "imageInfo_file_imageStr" followed by ";". For
                        // example, two seals (A,f1,s1) and (B,f2,s2) build "A_f1_s1;B_f2_s2;".
                        sealid = sealid + imageInfo + "_" + file + "_" + imageStr + ";";
                    }
                    // Drops the trailing ";". With an empty array, sealid is "" and Substring(0,
                    // -1) throws ArgumentOutOfRangeException, which the catch turns into "".
                    sealid = sealid.Substring(0, sealid.Length - 1);
                    return sealid;
                }
                catch (Exception)
                {
                    return "";
                }
                finally { if (frm != null) frm.Dispose(); frm = null; }
            }

            public int GetImgCnt(string strLicenseKey)
            {
                throw new NotSupportedException();
            }

            public bool SignCheck(string pdfPath,string pin,string LicenseKey)
            {
                throw new NotSupportedException();
            }
            /// <summary>
            /// No end date is available from this plugin, so an empty string is returned.
            /// </summary>
            public string GetQZEndTime(string strLic)
            {
                return "";
            }
            #region 获取印章类型为单页即包含的印章
            /// <summary>
            /// Returns a fresh dictionary on every call with fixed values: sealType "0" and a
            /// constant sealLevel text.
            /// </summary>
            public Dictionary<string, string> T_PDFSignInfo()
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic["sealType"] = "0";
                dic["sealLevel"] = "小于50页";
                return dic;
            }
            #endregion
        }
        /// <summary>
        /// PDF150的内部对象
        /// </summary>
        public class PDF150 : AbstractDoc,IPdf
        {

            /// <summary>
            /// Returns "", so this adapter emits no object markup of its own.
            /// </summary>
            public override string CreateObjScript(EpDocShowCtl parent, System.Web.UI.WebControls.Unit Width, System.Web.UI.WebControls.Unit Height)
            {
                return "";
            }
            public override string InitScript(EpDocShowCtl parent)
            {
                // The builder is empty, so the replacements change nothing and the result is "".
                return new StringBuilder().ToString().Replace("\r\n", " ").Replace("    ", " ");
            }
            /// <summary>
            /// OpenScript and CloseScript return "" here; opening and closing are handled by the
            /// functions in FunctionScript.
            /// </summary>
            public override string OpenScript()
            {
                return "";
            }

            public override string CloseScript()
            {
                return "";
            }

            public string SignEvent(EpDocShowCtl parent)
            {
                return "";
            }
            /// <summary>
            /// Emits the same function names as PDF15, so page code can call either adapter the
            /// same way, but maps them to this plugin's methods: VerifyPdfSign, SaveFile,
            /// GetOpenFileName and OpenFile. No &lt;ID&gt;_init call is emitted.
            /// </summary>
            public override string FunctionScript(EpDocShowCtl parent)
            {
                StringBuilder sbFunctionScript = new StringBuilder();
                sbFunctionScript.AppendLine("var " + parent.ID + "_submitjson;");
                sbFunctionScript.AppendLine("var " + parent.ID + "rtExtCanvas;");
                sbFunctionScript.AppendLine("function " + parent.ID + "_yzFile(provstr, itemvalue) {");
                sbFunctionScript.AppendLine(" return window." + parent.ObjId + ".VerifyPdfSign(provstr);");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_saveStamp(filepath) {");
                sbFunctionScript.AppendLine(" return window." + parent.ObjId + ".SaveFile(filepath);");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_isdocmodified() {");
                // This plugin has no modified flag, so the page is always told the document is
                // unchanged.
                sbFunctionScript.AppendLine(" return false;");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_getCachePathFileName() {");
                sbFunctionScript.AppendLine(" var filepath = window." + parent.ObjId + ".GetOpenFileName();");
                sbFunctionScript.AppendLine(" return filepath;");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_reload(filepath) {");
                sbFunctionScript.AppendLine(" window." + parent.ObjId + ".OpenFile(filepath);");
                sbFunctionScript.AppendLine("}");

                // The call comes before the declaration, which works because JavaScript hoists
                // function declarations within the same script block.
                sbFunctionScript.AppendLine(parent.ID + "_previewInit();");
                sbFunctionScript.AppendLine("function " + parent.ID + "_previewInit() {");
                sbFunctionScript.AppendLine(" try {");
                sbFunctionScript.AppendLine("  window." + parent.ObjId + ".FitWindow();");
                sbFunctionScript.AppendLine("  } catch (e) { }");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function "+parent.ID+"_afterOpen(){");
                sbFunctionScript.AppendLine("}");
                // The pin argument is accepted for signature compatibility but not used; only
                // VerifyPdfSign on the file path decides the result.
                sbFunctionScript.AppendLine("function " + parent.ID + "_checkSignger(filePath, pin) {");
                sbFunctionScript.AppendLine(" return window." + parent.ObjId + ".VerifyPdfSign(filePath);");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_openFile(filePath) {");
                sbFunctionScript.AppendLine("  window." + parent.ObjId + ".OpenFile(filePath);");
                sbFunctionScript.AppendLine("}");
                sbFunctionScript.AppendLine("function " + parent.ID + "_webOpenFile(filePath) {");
                sbFunctionScript.AppendLine("  window." + parent.ObjId + ".OpenFile(filePath);");
                sbFunctionScript.AppendLine("}");
                // The generated <ID>_closeFile has an empty body, so closing is a no-op for this
                // plugin.
                sbFunctionScript.AppendLine("function " + parent.ID + "_closeFile() {");
                
                sbFunctionScript.AppendLine("}");
                return sbFunctionScript.ToString();
            }
            public StringBuilder CreateJSObject()
            {
                 return new StringBuilder();
            }

            public int GetSealCnt(string pdfPath)
            {
                throw new NotSupportedException();
            }

            #region 判断是否有印章

            /// <summary>
            /// Returns false without reading the file.
            /// </summary>
            public bool HasSeal(string PDFPath)
            {
                return false;
            }
            #endregion

            public string GetImgStr(int idx, string strLicenseKey)
            {
                // Hosts the ActiveX control on a hidden off-screen form. StartPosition.Manual is
                // needed because Windows Forms applies the Location only when the start position
                // is Manual.
                Form frm = new Form();
                frm.FormBorderStyle = FormBorderStyle.None;
                frm.Location = new System.Drawing.Point(-22000, -22000);
                frm.StartPosition = FormStartPosition.Manual;
                frm.ShowInTaskbar = false;
                frm.Visible = true;
                AxZJGGZYPDFSignatureLib.AxZJGGZYPDFPlugInCtrl zjggzy = new AxZJGGZYPDFSignatureLib.AxZJGGZYPDFPlugInCtrl();
                zjggzy.Dock = DockStyle.Fill;
                zjggzy.Location = new System.Drawing.Point(-22000, -22000);
                zjggzy.Name = "axPdfCtrl";
                frm.Controls.Add(zjggzy);
                try
                {
                    // The license key must be non-empty and contain '@'; otherwise a message is
                    // logged and "" is returned.
                    if (string.IsNullOrEmpty(strLicenseKey) || !strLicenseKey.Contains("@"))
                    {
                        NorvoBex.ComFunction.ShowLog("证书序列号为空，请配置WebConfig.请用SOF,OF两种模式.\r\nsignhost.example或者172.18.1.250,");
                        return "";
                    }
                    // Only parts 1 to 4 are read, so at least five '@'-separated parts are needed.
                    // For "a@b@c@d@e", strLic[1]="b", [2]="c", [3]="d", [4]="e". With fewer parts,
                    // IndexOutOfRangeException is caught and "" is returned.
                    string[] strLic = strLicenseKey.Split('@');

                    // Part 3 is joined with port 3003. For the key above, this gives
                    // "RETURN=IMAGEARRAY&OPENAPISERVERIPPORT=d:3003".
                    string openApiCfg = @"RETURN=IMAGEARRAY&OPENAPISERVERIPPORT=" + strLic[3] + ":3003";
                    // The server setup string is built from IConstWord prefixes around parts 1 and
                    // 2 and ends with CRLF. It must be sent before Ep_InitCloudStamp.
                    zjggzy.Ep_InitOpenApiServer(IConstWord.SERVERTYPE + openApiCfg + IConstWord.SERVERSOCESSNUM + strLic[1] + IConstWord.SERVERTOKEN + strLic[2] + IConstWord.SERVERVERSIONNUM + "\r\n");
                    // A certificate serial is required. If GetSn returns "", the stamp request is
                    // never made.
                    string strsn = this.GetSn();
                    if (string.IsNullOrEmpty(strsn))
                    {
                        NorvoBex.ComFunction.ShowLog("钥匙串不存在.");
                        return "";
                    }
                    // Pauses half a second after the server setup and certificate lookup before
                    // requesting stamps.
                    System.Threading.Thread.Sleep(500);
                    string stry = zjggzy.Ep_InitCloudStamp(strLic[1], strLic[2], strLic[3], strLic[4], strsn);
                    // Success is recognised by a quoted "file" key in the response, which is
                    // returned unchanged. PDF15, by contrast, reformats its result into
                    // underscore/semicolon entries.
                    if (stry.Contains("\"file\""))
                    {
                        return stry;
                    }
                    // On failure, an error message is built from looked-up resource strings. The
                    // middle part is chosen by comparing strLic[1] with three looked-up values,
                    // and the unmatched case reuses the first branch's text.
                    string msg = ResourceStrings.StringLookup.R8Cb3r2Forv(1547982);
                    string area = strLic[1];
                    if (area == ResourceStrings.StringLookup.R8Cb3r2Forv(11324))
                    {
                        msg += ResourceStrings.StringLookup.R8Cb3r2Forv(1548014);
                    }
                    else if (area == ResourceStrings.StringLookup.R8Cb3r2Forv(69864))
                    {
                        msg += ResourceStrings.StringLookup.R8Cb3r2Forv(1548026);
                    }
                    else if (area == ResourceStrings.StringLookup.R8Cb3r2Forv(144))
                    {
                        msg += ResourceStrings.StringLookup.R8Cb3r2Forv(1548038);
                    }
                    else
                    {
                        msg += ResourceStrings.StringLookup.R8Cb3r2Forv(1548014);
                    }
                    msg += ResourceStrings.StringLookup.R8Cb3r2Forv(1548050);
                    return msg;
                }
                catch (Exception)
                {
                    return "";
                }
                finally { if (frm != null) frm.Dispose(); frm = null; }
            }
            /// <summary>
            /// 获取签章序列号
            /// </summary>
            public string GetSn()
            {
                // Loads certificates with key-usage filter 0x20 and returns the chosen
                // certificate's SerialNumber, or "" on any failure.
                try
                {
                    
                    EpCertToolLib.CertificateX cert = null;
                    EpCertToolLib.CertificateCollectionX certcoll = new EpCertToolLib.CertificateCollectionXClass();
                    if (cert == null)
                    {
                        certcoll.CF_KeyUsage = 0x20;
                        certcoll.Quiet = 0;
                        certcoll.DEBUG = 0;
                        // The Load result is handled as follows: 0 returns "", 1 takes the entry
                        // at index 0 without asking, and any other value opens the selection
                        // dialog. If the dialog yields null, reading SerialNumber throws and the
                        // catch returns "".
                        int resl = certcoll.Load();
                        if (resl == 0)
                        {
                            return "";
                        }
                        else if (resl == 1)
                        {
                            cert = ((EpCertToolLib.ICertificateCollectionX)certcoll).GetAt(0);
                        }
                        else
                        {
                            cert = certcoll.SelectCertificateDialog();
                        }
                    }
                    return cert.SerialNumber;
                }
                catch (Exception)
                {
                    return "";
                }
            }
            public int GetImgCnt(string strLicenseKey)
            {
                throw new NotSupportedException();
            }

            public bool SignCheck(string pdfPath,string pin,string LicenseKey)
            {
                throw new NotSupportedException();
            }
            public string GetQZEndTime(string strLic)
            {
                return "";
            }
            #region 获取印章类型为单页即包含的印章
            /// <summary>
            /// Unlike PDF15, this adapter gives no sign information and throws
            /// NotSupportedException.
            /// </summary>
            public Dictionary<string, string> T_PDFSignInfo()
            {
                throw new NotSupportedException();
            }
            #endregion
        }
        /// <summary>
        /// PDF16
        /// </summary>
        public partial class PDF16 : AbstractDoc,IPdf
        {

            public override string CreateObjScript(EpDocShowCtl parent, System.Web.UI.WebControls.Unit Width, System.Web.UI.WebControls.Unit Height)
            {
                // Width and Height are written with Unit.ToString, so Unit.Percentage(100) and
                // Unit.Pixel(600) give width="100%" height="600px". PDFTip becomes the object's
                // inner fallback content, which browsers show when the object cannot load.
                return "<object border=0 id=\"" + parent.ObjId + "\" width=\"" + Width + "\" height=\"" + Height + "\">" + parent.PDFTip + "</object>";
            }
            /// <summary>
            /// 获取页面插件的验证脚本
            /// </summary>
            public override string InitScript(EpDocShowCtl parent)
            {
                StringBuilder sbInit = new StringBuilder();

                // Each permission flag is set on both the element with ID ObjId and the element
                // with ID parent.ID. CanSignOneStamp copies CanSignFile.
                sbInit.Append("object$('" + parent.ObjId + "').CanOpenCloseFile=" + parent.CanOpenCloseFile.ToString() + ";");
                sbInit.Append("object$('" + parent.ID + "').CanOpenCloseFile=" + parent.CanOpenCloseFile.ToString() + ";");
                sbInit.Append("object$('" + parent.ObjId + "').CanPrintFile=" + parent.CanPrintFile.ToString() + ";");
                sbInit.Append("object$('" + parent.ObjId + "').CanSignFile=" + parent.CanSignFile.ToString() + ";");
                sbInit.Append("object$('" + parent.ID + "').CanSignFile=" + parent.CanSignFile.ToString() + ";");
                sbInit.Append("object$('" + parent.ObjId + "').CanSignOneStamp=" + parent.CanSignFile.ToString() + ";");
                sbInit.Append("object$('" + parent.ID + "').CanSignOneStamp=" + parent.CanSignFile.ToString() + ";");
                //不合法的情况下
                sbInit.Append("if(!").Append(parent.ObjId).Append(".valid)");
                sbInit.Append("{");
                sbInit.Append("   object$('").Append(parent.ObjId).Append("').DocId = ''");
                sbInit.Append("}");
                // Replaces line breaks and four-space runs with single spaces, so the script can
                // sit on one line.
                return sbInit.ToString().Replace("\r\n", " ").Replace("    ", " ");
            }
            public override string OpenScript()
            {
                // Unlike FunctionScript, the name comes from this adapter's own ObjId rather than
                // parent.ID. The verbatim string keeps its line breaks in the emitted script.
                return @"function " + this.ObjId + @"_openFile(filePath) {
                        object$('" + this.ObjId + @"').OpenFile(filePath);
                    }";
            }

            public override string CloseScript()
            {
                // Emits <ObjId>_closeFile, which calls CloseDoc on the object.
                return @" function " + this.ObjId + @"_closeFile(){
                        object$('" + this.ObjId + @"').CloseDoc();
                    }";
            }
            public string SignEvent(EpDocShowCtl parent)
            {
                // Emits <ObjId>_OnEntrysealOk, which passes its seven arguments unchanged to
                // <ObjId>_OnEntrysealOk_fun. The page must define that function before the event
                // fires.
                return @"function " + parent.ObjId + "_OnEntrysealOk(v1,v2,v3,v4,v5,v6,v7)\n{\n" + parent.ObjId + "_OnEntrysealOk_fun(v1,v2,v3,v4,v5,v6,v7);\n}";
            }
        }
        #endregion


    }
}
