/*
 * Supplies the page markup and script for several PDF viewer kinds hosted by EpDocShowCtl; each
 * nested type is one kind, filling AbstractDoc's script builders and answering the IPdf seal
 * queries. CreateObjScript emits an object tag with the id parent.ObjId, FunctionScript emits
 * helpers such as openEvent, and InitScript emits start-up code that calls those helpers on that
 * same id, so all three must agree on ids and function names. Seal queries either scan the PDF as
 * text or drive COM objects through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using log4net;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Alvorio.ZTB.WebControls
{
    public partial class EpDocShowCtl : WebControl
    {
        #region PDF112

        /// <summary>
        /// Viewer kind whose start-up code prints the document at once and whose seal check scans
        /// the file for a looked-up marker string.
        /// </summary>
        public class PDF112 : AbstractDoc, IPdf
        {
            public override string CreateObjScript(ZTB.WebControls.EpDocShowCtl parent, System.Web.UI.WebControls.Unit Width, System.Web.UI.WebControls.Unit Height)
            {
                string fiesylinode = System.Configuration.ConfigurationManager.AppSettings["fiesylinode"];

                // The tag carries parent.ObjId, which InitScript and FunctionScript later address,
                // and the sizes as Unit.ToString() text such as 100% or 600px. parent.PDFTip sits
                // inside the tag as fallback content, which a browser shows when the object cannot
                // be created.
                return "<object id=\"" + parent.ObjId + "\" classid=\"clsid:CA8A9780-280D-11CF-A24D-444553540000\" codebase=\"/Ftaudit/PDFForm/FT_PDF25.cab#version=7,0,13,2\" width=\"" + Width.ToString() + "\" height=\"" + Height.ToString() + "\" ><param name=\"BorderStyle\" value=\"1\"><param name=PrintWithHighQuality value=1>" + parent.PDFTip + "</object>";
            }

            /// <summary>
            /// Unlike PDF113, this prints whatever CanPrintFile says. openEvent, defined by
            /// FunctionScript, must already be on the page, and any error thrown in the block,
            /// including one from printfile, is shown with alert; the finally block is empty.
            /// </summary>
            public override string InitScript(ZTB.WebControls.EpDocShowCtl parent)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("try{");
                sb.Append("openEvent();");
                sb.Append("document.getElementById('" + parent.ObjId + "').printfile();");
                sb.Append("closeEvent();");
                sb.Append("}catch(e){");
                sb.Append("alert(e);");
                sb.Append("} finally{");
                sb.Append("};");

                // Each carriage return or line feed becomes the two-character escape \r or \n, so
                // the script stays on one line even if ObjId carries a line break.
                return sb.ToString().Replace("\r", "\\r").Replace("\n", "\\n");
            }

            /// <summary>
            /// Builds openEvent, whose menu setup depends on page globals. With no basepath it
            /// disables menus 0 to 2. Otherwise it disables menu 6 and, when eventObj exists, sets
            /// menus 1 and 6 from the print and sign flags and sets backflag to 'down'. addPageMenu
            /// runs on both paths.
            /// </summary>
            public override string FunctionScript(ZTB.WebControls.EpDocShowCtl parent)
            {
                StringBuilder sbScript = new StringBuilder();
                sbScript.AppendLine("function openEvent(){");
                sbScript.AppendLine("if(typeof(basepath)=='undefined'){");
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').Menus[0].Enabled=false;");
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').Menus[1].Enabled=false;");
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').Menus[2].Enabled=false;");
                sbScript.AppendLine("}else{");
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').Menus[6].Enabled=false;");
                sbScript.AppendLine("if(typeof(eventObj)!='undefined'){");
                // bool.ToString() is placed inside quotes, so Enabled is assigned the text 'True'
                // or 'False', not a script boolean.
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').Menus[1].Enabled='" + parent.CanPrintFile.ToString() + "';");
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').Menus[6].Enabled='" + parent.CanSignFile.ToString() + "';");
                sbScript.AppendLine("eventObj.window.document.getElementById('backflag').value='down';");
                sbScript.AppendLine("}");
                sbScript.AppendLine("}");
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').addPageMenu();");
                sbScript.AppendLine("}");

                return sbScript.ToString();
            }

            public override string OpenScript()
            {
                // This is a template, not finished script: @@Id@@ and @@Path@@ are literal markers
                // that this class never replaces.
                return @"document.getElementById('@@Id@@').open('@@Path@@');";
            }

            public override string CloseScript()
            {
                // Reaches the element as a property of window named by @@Id@@, while OpenScript
                // uses getElementById.
                return @"window.@@Id@@.close();";
            }

            public string SignEvent(ZTB.WebControls.EpDocShowCtl parent)
            {
                // Emits script that calls Attributes.Add on the element, once for onselectstart
                // and once for oncontextmenu; each handler sets window.event.returnValue to false.
                return @"document.getElementById('" + parent.ObjId + "').Attributes.Add(\"onselectstart\", \"window.event.returnValue=false\");document.getElementById('" + parent.ObjId + "').Attributes.Add(\"oncontextmenu\", \"window.event.returnValue=false\");";
            }

            public StringBuilder CreateJSObject()
            {
                StringBuilder sbJS = new StringBuilder();
                return sbJS;
            }

            public int GetSealCnt(string pdfPath)
            {
                throw new Exception();
            }

            /// <summary>
            /// Reads the file as text line by line and stops at the first line containing the
            /// string looked up from ResourceStrings.StringLookup. An empty file or one without
            /// that text gives false, and so does any exception, such as a missing or locked file.
            /// </summary>
            public bool HasSeal(string PDFPath)
            {
                bool hasSeal = false;
                StreamReader reader = null;
                try
                {
                    reader = new StreamReader(PDFPath);
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Contains(ResourceStrings.StringLookup.R8Cb3r2Forv(4192782)))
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
                    // Runs after either return, so the file handle is released whether or not the
                    // marker was found.
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    reader = null;
                }
            }

            /// <summary>
            /// Always empty, and GetImgCnt always reports 1, whatever license key is passed.
            /// </summary>
            public string GetImgStr(int idx, string strLicenseKey)
            {
                return "";
            }

            public int GetImgCnt(string strLicenseKey)
            {
                return 1;
            }

            public bool SignCheck(string pdfPath, string pin, string LicenseKey)
            {
                throw new NotSupportedException();
            }

            public Dictionary<string, string> T_PDFSignInfo()
            {
                Dictionary<string, string> info = new Dictionary<string, string>();
                info.Add(ResourceStrings.StringLookup.R8Cb3r2Forv(4186394), ResourceStrings.StringLookup.R8Cb3r2Forv(5051234));
                info.Add(ResourceStrings.StringLookup.R8Cb3r2Forv(4186426), "PDF25");
                return info;
            }

            public string GetQZEndTime(string strLic)
            {
                return "";
            }
        }

        #endregion

        #region PDF113

        /// <summary>
        /// Viewer kind that pairs the viewer object with a second object, ObjId plus _MyOCX. That
        /// object receives a license key at start-up and reports results back to the viewer through
        /// the ReturnMessage event handled in FunctionScript.
        /// </summary>
        public class PDF113 : AbstractDoc, IPdf
        {
            public override string CreateObjScript(ZTB.WebControls.EpDocShowCtl parent, Unit Width, Unit Height)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("<object id=\"" + parent.ObjId + "\" classid=\"clsid:CA8A9780-280D-11CF-A24D-444553540000\" codebase=\"/Ftaudit/PDFForm/FT_PDF25.cab#version=9,0,45,0\" width=\"" + Width.ToString() + "\" height=\"" + Height.ToString() + "\" >");
                sb.AppendLine("<param name=\"BorderStyle\" value=\"1\">");
                sb.AppendLine("<param name=PrintWithHighQuality value=1>");
                sb.AppendLine(parent.PDFTip);
                sb.AppendLine("</object>");
                sb.AppendLine("");
                // The second object's id is ObjId with _MyOCX appended; InitScript, GetCnt and the
                // ReturnMessage hookup all find it by that exact id.
                sb.AppendLine("<object id=\"" + parent.ObjId + "_MyOCX\" classid=\"clsid:6EC57ECF-E956-49C5-B32C-C9471E31B156\"  codebase=\"YGActiveX.cab\" width=\"100%\" height=\"900\">");
                sb.AppendLine("    <param name=\"LicenseKey\" value=\"TEST\">");
                sb.AppendLine("</object>");

                return sb.ToString();
            }

            public override string InitScript(ZTB.WebControls.EpDocShowCtl parent)
            {
                StringBuilder sb = new StringBuilder();
                if (parent.CanSignFile)
                {
                    sb.Append(string.Format("if(document.getElementById('{0}').VerifyType==2)", parent.ObjId));
                    sb.AppendLine("{");
                    sb.Append(string.Format("document.getElementById('{0}').VerifyPass='0000';", parent.ObjId));//密钥,可有多个
                    sb.AppendLine("}");
                }
                // With CanPrintFile set, the document prints at once inside the same try block as
                // PDF112; without it, the right-click menu of the whole page is switched off
                // instead.
                if (parent.CanPrintFile)
                {
                    sb.Append("try{");
                    sb.Append("openEvent();");
                    sb.Append(string.Format("document.getElementById('{0}').printfile();", parent.ObjId));
                    sb.Append("closeEvent();");
                    sb.Append("}");
                    sb.Append("catch(e){");
                    sb.Append("alert(e);");
                    sb.Append("} finally{");
                    sb.Append("};");
                }
                else
                {
                    sb.Append("document.oncontextmenu=function(){return false};");
                }

                // openpath is assigned without var, so it becomes a page global. When the
                // lower-cased URL contains developurl past its first character, the base is
                // everything before that word. Otherwise the base runs up to and including the
                // last slash, so a page at .../app/view.aspx yields .../app/PDFForm/FT_PDF25.htm.
                sb.Append("var currentUrl=document.location.href.toLowerCase();");
                sb.Append("if(currentUrl.indexOf('developurl')>0){");
                sb.Append("openpath=currentUrl.substring(0,currentUrl.indexOf('developurl'))+'PDFForm/FT_PDF25.htm';");
                sb.Append("}else{");
                sb.Append("openpath=currentUrl.substring(0,currentUrl.lastIndexOf('/')+1)+'PDFForm/FT_PDF25.htm';");
                sb.Append("}");
                sb.Append(string.Format("function GetCnt(){{return {0}.GetSealCntByImage(1);}}", parent.ObjId + "_MyOCX"));
                string fiesylik = System.Configuration.ConfigurationManager.AppSettings["fiesylik"];
                if (string.IsNullOrEmpty(fiesylik)) { fiesylik = "TEST"; }
                sb.Append("var MyOCX=document.getElementById('" + parent.ObjId + "_MyOCX');");
                sb.Append("MyOCX.LicenseKey = '" + fiesylik + "';");
                // The line breaks that AppendLine adds in the signing block become literal \r\n
                // escapes here, so the returned script is one line; with CanSignFile false there
                // are none to replace.
                return sb.ToString().Replace("\r", "\\r").Replace("\n", "\\n");
            }

            public override string OpenScript()
            {
                return @"document.getElementById('@@Id@@').open('@@Path@@');";
            }

            public override string CloseScript()
            {
                return @"document.getElementById('@@Id@@').close();";
            }

            public string SignEvent(ZTB.WebControls.EpDocShowCtl parent)
            {
                return "document.getElementById('" + parent.ObjId + "').Attributes.Add(\"onselectstart\", \"window.event.returnValue=false\");document.getElementById('" + parent.ObjId + "').Attributes.Add(\"oncontextmenu\", \"window.event.returnValue=false\");";
            }

            public override string FunctionScript(ZTB.WebControls.EpDocShowCtl parent)
            {
                StringBuilder sbScript = new StringBuilder();
                // Attaching ProcMsg before its declaration works because JavaScript hoists
                // function declarations within the same script block.
                sbScript.AppendLine(parent.ObjId + "_MyOCX.attachEvent('ReturnMessage',ProcMsg);");
                sbScript.AppendLine("function ProcMsg(RMessage){");
                sbScript.AppendLine("try{");
                // Every message first tries to close the file open in the viewer, ignoring any
                // error, before its type is examined.
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').CloseFile();");
                sbScript.AppendLine("}catch(e){}");
                // Both callback types hand the viewer a JSON string with data and signname from
                // the message. Only GetJpgDataCallback adds the viewer's own image list, and both
                // return before the byte-opening branch.
                sbScript.AppendLine("if (RMessage.re_type == 'GetJpgDataCallback'){");//客户端调用 GetBase64Jpg 时有用到
                sbScript.AppendLine("var imgList=document.getElementById('" + parent.ObjId + "').getImgList();");
                sbScript.AppendLine("var oc = {data:RMessage.data.data,signname:RMessage.data.signname,imgList:imgList};document.getElementById('" + parent.ObjId + "').setData(JSON.stringify(oc));return;}");

                sbScript.AppendLine("if (RMessage.re_type == 'DecodeAndVerifyCallback') {");//解密验签名章数据
                sbScript.AppendLine("var oc = {data:RMessage.data.data,signname:RMessage.data.signname,imgList:[]};document.getElementById('" + parent.ObjId + "').setData(JSON.stringify(oc));return;}");

                // Any other message carrying dataForWeb is opened in the viewer from bytes, shown
                // from page 1 with a fixed title, and signalled to the viewer with setData('1');
                // errors inside are swallowed.
                sbScript.AppendLine("if (null != RMessage && RMessage.dataForWeb != null) {");
                sbScript.AppendLine("var ocx = document.getElementById('" + parent.ObjId + "');");
                sbScript.AppendLine("try{");
                sbScript.AppendLine("var fileBytesArray = RMessage.dataForWeb;");
                sbScript.AppendLine("ocx.OpenBytes(fileBytesArray);");
                sbScript.AppendLine("ocx.Page = 1;");
                sbScript.AppendLine("ocx.TitleText=\"测试用\";");
                sbScript.AppendLine(@"document.getElementById('" + parent.ObjId + "').setData('1');");
                sbScript.AppendLine("}catch(e){};}}\r\n");

                sbScript.AppendLine("function openEvent(){");
                sbScript.AppendLine("if(typeof(basepath)=='undefined'){");
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').Menus[0].Enabled=false;");
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').Menus[1].Enabled=false;");
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').Menus[2].Enabled=false;");
                // Only in the branch without basepath, toolBarType is '0' when CanOpenCloseFile is
                // set and '10' otherwise; the rest of openEvent matches PDF112.
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').toolBarType='" + (parent.CanOpenCloseFile ? "0" : "10") + "';");
                sbScript.AppendLine("}else{");
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').Menus[6].Enabled=false;");
                sbScript.AppendLine("if(typeof(eventObj)!='undefined'){");
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').Menus[1].Enabled='" + parent.CanPrintFile.ToString() + "';");
                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').Menus[6].Enabled='" + parent.CanSignFile.ToString() + "';");
                sbScript.AppendLine("eventObj.window.document.getElementById('backflag').value='down';");
                sbScript.AppendLine("}");
                sbScript.AppendLine("}");

                sbScript.AppendLine("document.getElementById('" + parent.ObjId + "').addPageMenu();");
                sbScript.AppendLine("}");

                return sbScript.ToString();
            }

            public StringBuilder CreateJSObject()
            {
                StringBuilder sbJS = new StringBuilder();

                return sbJS;
            }

            /// <summary>
            /// Creates a COM object from a GUID found by string lookup and drives it through
            /// reflection. Image data comes from one call, retried once with a second argument if
            /// the first throws, and a later call's bool result decides whether a certificate name
            /// is read. The result joins a looked-up prefix, the name, a looked-up separator and
            /// the image data.
            /// </summary>
            public string GetImgStr(int idx, string strLicenseKey)
            {
                try
                {
                    object sealObj = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(ResourceStrings.StringLookup.R8Cb3r2Forv(4007486))));
                    string imgData = "";
                    try
                    {
                        imgData = (string)sealObj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(5165872), BindingFlags.InvokeMethod, null, sealObj, new object[] { ResourceStrings.StringLookup.R8Cb3r2Forv(5165900) });
                    }
                    catch
                    {
                        imgData = (string)sealObj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(5165872), BindingFlags.InvokeMethod, null, sealObj, new object[] { ResourceStrings.StringLookup.R8Cb3r2Forv(5165954) });
                    }
                    object loginResult = sealObj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(332144), BindingFlags.InvokeMethod, null, sealObj, new object[] { "", "", "", ResourceStrings.StringLookup.R8Cb3r2Forv(4019240) });
                    string certName = "";
                    if ((bool)loginResult)
                    {
                        // Keeps the text between the first and second '@': for a@b@c the name is
                        // b. Text without '@' makes index 1 throw, which the outer catch turns
                        // into an empty result.
                        certName = ((string)sealObj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(212070), BindingFlags.InvokeMethod, null, sealObj, new object[] { ResourceStrings.StringLookup.R8Cb3r2Forv(212136) })).Split(new char[] { '@' })[1];
                    }
                    return ResourceStrings.StringLookup.R8Cb3r2Forv(4305058) + certName + ResourceStrings.StringLookup.R8Cb3r2Forv(346662) + imgData;
                }
                catch (Exception ex)
                {
                    // Every failure, from creating the COM object to the casts, is written through
                    // CaCertificateBridge.ShowLog and reported as an empty string.
                    new CertificateBridge.CaCertificateBridge().ShowLog(ex.ToString());
                    return "";
                }
            }

            /// <summary>
            /// Each call creates and drives a fresh COM object through GetImgStr. Any failure or
            /// empty result counts as 0 seals, and anything else counts as 1.
            /// </summary>
            public int GetImgCnt(string strLicenseKey)
            {
                if (string.IsNullOrEmpty(GetImgStr(0, strLicenseKey)))
                {
                    return 0;
                }
                return 1;
            }

            public bool SignCheck(string pdfPath, string pin, string LicenseKey)
            {
                throw new NotSupportedException();
            }

            public string GetQZEndTime(string strLic)
            {
                return "";
            }
        }

        #endregion

        #region PDF114

        /// <summary>
        /// Inherits every member from PDF28 except GetImgStr.
        /// </summary>
        public class PDF114 : PDF28
        {
            /// <summary>
            /// Declared without override, so this version is chosen when the call is bound to a
            /// PDF114 reference. It creates a new PDF200 on each call and returns its result
            /// unchanged.
            /// </summary>
            public string GetImgStr(int idx, string strLicenseKey)
            {
                return new PDF200().GetImgStr(idx, strLicenseKey);
            }
        }

        #endregion

        #region PDF115

        /// <summary>
        /// Adds nothing: every member comes from PDF9, under a separate type name.
        /// </summary>
        public class PDF115 : PDF9
        {
        }

        #endregion

        #region PDF116

        public partial class PDF116 : AbstractDoc, IPdf
        {
            /// <summary>
            /// 控件命令执行接口
            /// </summary>
            /// <param name="_ControlID">控件ID</param>
            /// <param name="_OpenID">文档ID</param>
            /// <param name="_Para1">参数1</param>
            /// <param name="_Para2">参数2</param>
            /// <param name="_Para3">参数3(返回值)</param>
            [DllImport("HWPostil.ocx", CharSet = CharSet.Ansi, SetLastError = false)]
            public static extern int InternalCmd(int _ControlID, int _OpenID, string _Para1, string _Para2, StringBuilder _Para3);
        }

        #endregion
    }
}
