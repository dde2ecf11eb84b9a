/*
 * Supplies three page-script backends for EpDocShowCtl, each deriving from AbstractDoc and
 * implementing IPdf, that turn the parent control's ID, ObjId and permission flags into HTML and
 * JavaScript strings. PDF111 is the fullest: CreateObjScript opens an OBJECT tag, InitScript
 * writes its PARAMs and closes it, FunctionScript defines one callback dispatcher, and OpenScript
 * and CloseScript return the client calls. PDF109 and PDF110 mostly emit callback wiring and
 * return empty or fixed values. Two members work on the server instead: PDF110.GetImgStr hosts an
 * ActiveX seal control in a hidden Form2, and PDF111.GetSealCnt creates a COM object by CLSID to
 * count the seals in a file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using System.Management;

using System.Configuration;
using System.Runtime.CompilerServices;

namespace Alvorio.ZTB.WebControls
{
    /// <summary>
    /// EpDocShowCtl文档展示控件，支持多个bjca等签章平台，签章前准备pdf 在签章完毕后返回pdf对象字符串
    /// </summary>
    public partial class EpDocShowCtl : WebControl
    {
        public partial class PDF109 : AbstractDoc, IPdf
        {
            /// <summary>
            /// Reads the two settings once per instance. OpenScript later uses them, so a missing
            /// key leaves a field null and makes OpenScript take its fallback branch.
            /// </summary>
            public PDF109()
            {
                sealFirstSetting = ConfigurationManager.AppSettings["OfficeUserName"];
                sealSecondSetting = ConfigurationManager.AppSettings["OfficePwd"];
            }

            /// <summary>
            /// 打开文档
            /// </summary>
            /// <returns></returns>
            public override string OpenScript()
            {
                // Both settings must be non-empty. If only one is set, the fixed fallback
                // arguments are used.
                if(!string.IsNullOrEmpty(sealFirstSetting)&& !string.IsNullOrEmpty(sealSecondSetting))
                {
                    // Each setting is passed twice, in the order first, second, first, second. The
                    // string ends with a comma, so the caller must append the remaining arguments
                    // and the closing parenthesis.
                    return "ajaxOpenDoc('" + sealFirstSetting + "','" + sealSecondSetting + "','" + sealFirstSetting + "','" + sealSecondSetting + "',";
                }
                // This also ends with a comma, so it has the same shape as the branch above and
                // callers can append to either one in the same way.
                return "ajaxOpenDoc('ajaxdoc','default',";
            }


            /// <summary>
            /// 关闭文档
            /// </summary>
            /// <returns></returns>
            public override string CloseScript()
            {
                // Returns an empty string, so nothing is emitted on close.
                return "";
            }


            /// <summary>
            /// Schedules ObjId.AfterSign() to run after 30000 ms and also calls it at once, so
            /// AfterSign runs twice.
            /// </summary>
            public string SignEvent(EpDocShowCtl parent)
            {
                return "setTimeout('" + parent.ObjId + ".AfterSign();',30000);" + parent.ObjId + ".AfterSign()";
            }

            /// <summary>
            /// 生成通用的代码
            /// </summary>
            /// <param name="parent"></param>
            /// <returns></returns>
            public override string FunctionScript(EpDocShowCtl parent)
            {
                // Assigns page-global handlers whose names are prefixed with parent.ID. For
                // example, with ID "doc1" the first pair of lines becomes "doc1_AfterSign =
                // function() { doc1_onocxSealComplete(); };".
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("var LandsignEdit;");
                // This brace opens a bare JavaScript block. Only the final line below closes it,
                // so the two must stay paired.
                sb.AppendLine("{");
                sb.AppendLine(parent.ID + "_AfterSign = function() {");
                sb.AppendLine(parent.ID + "_onocxSealComplete(); };");
                sb.AppendLine(parent.ID + "_AfterReload = function() {");
                sb.AppendLine(parent.ID + "_onocxditTextInput(); };");
                sb.AppendLine(parent.ID + "_AfterLoadDoc = function() {");
                sb.AppendLine(parent.ID + "_OnOCXDocOpened(); };");
                sb.AppendLine(parent.ID + "_AfterSetDocModify = function(lRet) {");
                sb.AppendLine(parent.ID + "_onocxDocModified(); };");
                sb.AppendLine(parent.ID + "_AfterSetDocToImage = function(lRet) {");
                sb.AppendLine(parent.ID + "_afterSetDocToImage(); };");
                sb.AppendLine(parent.ID + "_BeforeOpenFile = function() {");
                sb.AppendLine(parent.ID + "_ocxEvent(); };");
                sb.AppendLine(parent.ID + "_AfterCloseFile = function() {");
                sb.AppendLine(parent.ID + "_afterCloseFile(); };");
                sb.AppendLine(parent.ID + "_AfterPrintFile = function(lResult) {");
                sb.AppendLine(parent.ID + "_ocxEvent(); };");
                // Runs _ocxEvent once when the script is evaluated, then closes the block opened
                // above.
                sb.AppendLine(parent.ID + "_ocxEvent(); }");

                return sb.ToString();
            }

            /// <summary>
            /// Returns a new, empty builder on each call.
            /// </summary>
            public StringBuilder CreateJSObject()
            {
                StringBuilder sb = new StringBuilder();
                return sb;
            }

            /// <summary>
            /// Returns false without reading the path.
            /// </summary>
            public bool HasSeal(string PDFPath)
            {
                return false;
            }

            /// <summary>
            /// 通过印章 XML 内容获取印章图片的业务数据字段
            /// </summary>
            /// <returns></returns>
            public string GetImgStr(int idx, string strLicenseKey)
            {
                return "";
            }

            /// <summary>
            /// 获取签名有效期
            /// </summary>
            /// <returns></returns>
            public string GetQZEndTime(string strLic)
            {
                return "";
            }

        }

        /// <summary>
        /// word读取区域
        /// </summary>
        public class Form2 : System.Windows.Forms.Form
        {
            /// <summary>
            /// An empty constructor, so every window setting comes from the caller and from
            /// CreateParams.
            /// </summary>
            public Form2()
            {

            }
            /// <summary>
            /// Adds one extended window-style bit to the default parameters each time the window
            /// handle is created.
            /// </summary>
            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams cp = base.CreateParams;
                    cp.ExStyle |= 0x02000000;
                    return cp;
                }
            }

        }

        /// <summary>
        /// Most of these members emit nothing. Its real work is GetImgStr, which reads the seal
        /// list through a hidden ActiveX host.
        /// </summary>
        public class PDF110 : AbstractDoc, IPdf
        {
            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                return "";
            }

            public override string InitScript(EpDocShowCtl parent)
            {
                StringBuilder sb = new StringBuilder();

                // Single quotes become double quotes and each "LoginUser" is removed. Nothing is
                // appended first, so the result is the empty string.
                return sb.ToString().Replace("'", "\"").Replace("LoginUser","");

            }

            public override string OpenScript()
            {
                return "";
            }


            /// <summary>
            /// 关闭文档
            /// </summary>
            /// <returns></returns>
            public override string CloseScript()
            {
                return "";
            }


            /// <summary>
            /// Returns an empty string, so no sign callback is scheduled.
            /// </summary>
            public string SignEvent(EpDocShowCtl parent)
            {
                return "";
            }



            /// <summary>
            /// 生成通用的代码
            /// </summary>
            /// <param name="parent"></param>
            /// <returns></returns>
            public override string FunctionScript(EpDocShowCtl parent)
            {
                // Uses the same handler wiring as PDF109.FunctionScript, but without the global
                // variable, the enclosing block and the final _ocxEvent call.
                StringBuilder sb = new StringBuilder();

                sb.AppendLine(parent.ID + "_AfterSign = function() {");
                sb.AppendLine(parent.ID + "_onocxSealComplete(); };");
                sb.AppendLine(parent.ID + "_AfterReload = function() {");
                sb.AppendLine(parent.ID + "_onocxditTextInput(); };");
                sb.AppendLine(parent.ID + "_AfterLoadDoc = function() {");
                sb.AppendLine(parent.ID + "_OnOCXDocOpened(); };");
                sb.AppendLine(parent.ID + "_AfterSetDocModify = function(lRet) {");
                sb.AppendLine(parent.ID + "_onocxDocModified(); };");
                sb.AppendLine(parent.ID + "_AfterSetDocToImage = function(lRet) {");
                sb.AppendLine(parent.ID + "_afterSetDocToImage(); };");
                sb.AppendLine(parent.ID + "_BeforeOpenFile = function() {");
                sb.AppendLine(parent.ID + "_ocxEvent(); };");
                sb.AppendLine(parent.ID + "_AfterCloseFile = function() {");
                sb.AppendLine(parent.ID + "_afterCloseFile(); };");
                sb.AppendLine(parent.ID + "_AfterPrintFile = function(lResult) {");
                sb.AppendLine(parent.ID + "_ocxEvent(); };");

                return sb.ToString();
            }

            /// <summary>
            /// Returns a new, empty builder on each call.
            /// </summary>
            public StringBuilder CreateJSObject()
            {
                StringBuilder sb = new StringBuilder();
                return sb;
            }


            /// <summary>
            /// Returns false without reading the path.
            /// </summary>
            public bool HasSeal(string PDFPath)
            {
                return false;
            }

            /// <summary>
            /// 通过印章 XML 内容获取印章图片的业务数据字段
            /// </summary>
            /// <returns></returns>
            public string GetImgStr(int idx, string strLicenseKey)
            {
                // Makes the host form borderless, zero-sized, hidden and absent from the taskbar,
                // so the control can be created on the server without showing a window.
                Form2 f2 = new Form2();
                f2.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                f2.AutoSize = false;
                f2.Location = new Point(0, 0);
                f2.ShowInTaskbar = false;
                f2.Visible = false;
                f2.Size = new Size(0, 0);
                try
                {
                    // Builds the control at zero size at the origin to match its hidden host.
                    AxBJCAPdfSealLib.AxBJCAPdfSeal axBJCApdfseal = new AxBJCAPdfSealLib.AxBJCAPdfSeal();
                    axBJCApdfseal.Location = new System.Drawing.Point(0, 0);
                    axBJCApdfseal.Size = new System.Drawing.Size(0, 0);
                    axBJCApdfseal.Name = "axBJCApdfseal";
                    ((System.ComponentModel.ISupportInitialize)(axBJCApdfseal)).BeginInit();
                    // BeginInit and EndInit wrap the Add, so the control finishes its setup inside
                    // the form before GetSealList is called on it.
                    f2.Controls.Add(axBJCApdfseal);
                    ((System.ComponentModel.ISupportInitialize)(axBJCApdfseal)).EndInit();
                    f2.Size = new Size(0, 0);
                    // The two parameters are not used. The result is whatever GetSealList returns.
                    string result = axBJCApdfseal.GetSealList();
                    // Turns both null and empty into "", so callers get one value meaning no list.
                    if (string.IsNullOrEmpty(result))
                        return "";

                    return result;
                }
                catch (Exception ex)
                {
                    // Any exception from creating or calling the control also yields "", so
                    // callers cannot tell a failure from an empty list.
                    return "";
                }
                finally
                {
                    // Disposing the form also disposes the control added to it. This runs on every
                    // path, including the early returns.
                    if (f2 != null)
                        f2.Dispose();
                    f2 = null;
                }
            }

            /// <summary>
            /// Always throws, so callers must not reach this for PDF110.
            /// </summary>
            public bool SignCheck(string pdfPath, string pin, string LicenseKey)
            {
                throw new NotSupportedException();
            }


            public string GetQZEndTime(string strLic)
            {
                return "";
            }

        }

        public class PDF111 : AbstractDoc, IPdf
        {
            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                // Ends the OBJECT line so that the PARAM lines InitScript writes start on a new
                // line.
                string objectEnd = "\r\n";
                // ObjId becomes the element id, and SignEvent uses it again to call AfterSign on
                // this object. The CLSID must match the one used in GetSealCnt. The tag is left
                // open for the PARAMs that InitScript writes.
                string ctls = @"<OBJECT id=""" + parent.ObjId + @"""  width=""" + Width.ToString() + @""" height=""" + Height.ToString() + @""" top=""" + parent.PDFTip + @"""
				CLASSID=""clsid:E77E049B-23FC-4DB8-B756-60529A35FAD5"" VIEWASTEXT>" + objectEnd;
                return ctls;
            }

            /// <summary>
            /// Builds a run of document.writeln statements joined without newlines and separated by
            /// semicolons. Each one writes one PARAM into the OBJECT opened by CreateObjScript.
            /// </summary>
            public override string InitScript(EpDocShowCtl parent)
            {
                StringBuilder sb = new StringBuilder();
                // Chooses the control's extent. It is 20320 by 16720 when open and close are
                // allowed, and 0 by 0 otherwise.
                if (parent.CanOpenCloseFile)
                {
                    sb.Append(@"document.writeln(""<PARAM NAME=\""_ExtentX\"" VALUE=\""20320\"">"");");
                    sb.Append(@"document.writeln(""<PARAM NAME=\""_ExtentY\"" VALUE=\""16720\"">"");");
                    sb.Append(@"document.writeln(""<PARAM NAME=\""CursorType\"" VALUE=\""0\"">"");");
                }
                else
                {
                    sb.Append(@"document.writeln(""<PARAM NAME=\""_ExtentX\"" VALUE=\""0\"">"");");
                    sb.Append(@"document.writeln(""<PARAM NAME=\""_ExtentY\"" VALUE=\""0\"">"");");
                    sb.Append(@"document.writeln(""<PARAM NAME=\""CursorType\"" VALUE=\""0\"">"");");
                }

                // The signing flag sets four PARAMs together: a fixed web user name, UseSignServer
                // 1, SignType 2 and SealMoveAble 0. Without the flag they become an empty name, 0,
                // 0 and 1.
                if (parent.CanSignFile)
                {
                    sb.Append(@"document.writeln(""<PARAM NAME=\""WebUserName\"" VALUE=\""HebcaTest\"">"");");
                    sb.Append(@"document.writeln(""<PARAM NAME=\""UseSignServer\"" VALUE=\""1\"">"");");
                    sb.Append(@"document.writeln(""<PARAM NAME=\""SignType\"" VALUE=\""2\"">"");");
                    sb.Append(@"document.writeln(""<PARAM NAME=\""SealMoveAble\"" VALUE=\""0\"">"");");
                }
                else
                {
                    sb.Append(@"document.writeln(""<PARAM NAME=\""WebUserName\"" VALUE=\""\"">"");");
                    sb.Append(@"document.writeln(""<PARAM NAME=\""UseSignServer\"" VALUE=\""0\"">"");");
                    sb.Append(@"document.writeln(""<PARAM NAME=\""SignType\"" VALUE=\""0\"">"");");
                    sb.Append(@"document.writeln(""<PARAM NAME=\""SealMoveAble\"" VALUE=\""1\"">"");");
                }
                // These two methods are written with the same value whatever the flags are.
                sb.Append(@"document.writeln(""<PARAM NAME=\""SignMethod\"" VALUE=\""17\"">"");");
                sb.Append(@"document.writeln(""<PARAM NAME=\""TimeSignMethod\"" VALUE=\""17\"">"");");

                // This is the second CursorType PARAM written. For example, with open/close
                // allowed, signing off and printing on, the PARAMs run: ExtentX 20320, ExtentY
                // 16720, CursorType 0, WebUserName "", UseSignServer 0, SignType 0, SealMoveAble
                // 1, SignMethod 17, TimeSignMethod 17, then CursorType 3.
                if (parent.CanPrintFile)
                {
                    sb.Append(@"document.writeln(""<PARAM NAME=\""CursorType\"" VALUE=\""3\"">"");");
                }
                else
                {
                    sb.Append(@"document.writeln(""<PARAM NAME=\""CursorType\"" VALUE=\""0\"">"");");
                }
                // The OBJECT that CreateObjScript opened closes after its PARAMs.
                sb.Append(@"document.writeln(""</OBJECT>"");");

                return sb.ToString();

            }

            /// <summary>
            /// Unlike PDF109, this is a complete call with no arguments, so nothing needs to be
            /// appended.
            /// </summary>
            public override string OpenScript()
            {
                return @"ajaxOpenDoc();";
            }


            /// <summary>
            /// 关闭文档
            /// </summary>
            /// <returns></returns>
            public override string CloseScript()
            {
                return "ajaxCloseDoc();";
            }


            /// <summary>
            /// 生成通用的代码
            /// </summary>
            /// <param name="parent"></param>
            /// <returns></returns>
            public override string FunctionScript(EpDocShowCtl parent)
            {
                StringBuilder sb = new StringBuilder();

                // Defines one global callback that the control's events reach with eventID,
                // isSuccess and result. It passes all three on to every handler that is prefixed
                // with parent.ID.
                sb.AppendLine("function ocxSeal_Oper_BJCA(eventID, isSuccess, result)");
                sb.AppendLine("{");
                // The if has no braces, so it guards only the _lastResult assignment. Every
                // handler call after it runs on every event, whatever isSuccess is.
                sb.AppendLine("     if (isSuccess)");
                sb.AppendLine(parent.ID + "_lastResult = result;");
                sb.AppendLine(parent.ID + "_afterOpenDoc(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxSealComplete(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_afterPrintFile(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxseal_save(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_afterCloseFile(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxVerifySign(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxSetParam(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxHandWrite(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxNewDocument(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxExtractSign(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxRevokeSign(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxMouthSign(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxGetSignCert(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxTimeSign(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxUdpSign(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxUdpSignView(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxExportNotSign(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxImportSign(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxImageAnalysis(eventID, isSuccess, result);");
                sb.AppendLine(parent.ID + "_onocxSignCaData(eventID, isSuccess, result);");
                // The closing brace is appended to the last handler line here, not emitted as a
                // separate AppendLine.
                sb.AppendLine(parent.ID + "_onocxInsertCaData(eventID, isSuccess, result);\r\n}");

                return sb.ToString();
            }

            /// <summary>
            /// Works like PDF109.SignEvent: AfterSign is called at once and again after 30000 ms.
            /// </summary>
            public string SignEvent(EpDocShowCtl parent)
            {
                return "setTimeout('" + parent.ObjId + ".AfterSign();',30000);" + parent.ObjId + ".AfterSign()";

            }

            /// <summary>
            /// Returns a new, empty builder on each call.
            /// </summary>
            public StringBuilder CreateJSObject()
            {
                StringBuilder sb = new StringBuilder();
                return sb;
            }

            /// <summary>
            /// 获取印章个数
            /// </summary>
            /// <returns></returns>
            public int GetSealCnt(string pdfPath)
            {
                // Declared outside the try so that the finally block can drop the reference on
                // every path.
                object axPdf = null;
                try
                {
                    // Creates the control as a COM object from the same CLSID that CreateObjScript
                    // writes into the page.
                    axPdf = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("E77E049B-23FC-4DB8-B756-60529A35FAD5")));

                    // The path is passed as Base64 of its UTF-8 bytes. For example, "a.pdf"
                    // becomes "YS5wZGY=".
                    string base64Path = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(pdfPath));

                    // The return value is turned into a string and then parsed. A null return or a
                    // non-numeric text throws, and the catch below handles it.
                    return Convert.ToInt32(axPdf.GetType().InvokeMember("GetFileSealsCount", System.Reflection.BindingFlags.InvokeMethod, null, axPdf, new object[] { base64Path }).ToString());
                }
                catch (Exception ex)
                {
                    // Any failure returns 0, the same value as a file with no seals.
                    return 0;
                }
                finally
                {
                    axPdf = null;
                }
            }

            /// <summary>
            /// Returns false without reading the path. Seal counting is done by GetSealCnt.
            /// </summary>
            public bool HasSeal(string PDFPath)
            {
                return false;
            }

            /// <summary>
            /// 通过印章 XML  内容获取印章图片的业务数据字段
            /// </summary>
            /// <returns></returns>
            public string GetImgStr(int idx, string strLicenseKey)
            {
                return "";
            }

            /// <summary>
            /// 通过印章 XML  内容获取印章id
            /// </summary>
            /// <returns></returns>
            public Dictionary<string, string> T_PDFSignInfo()
            {
                // Builds a new dictionary on each call, with a fixed seal number and an empty
                // authority, whatever the document holds.
                return new Dictionary<string, string>{
                {"sealnumber", "HBCA170307130002000001"},{"authority", ""}
                };

            }
            /// <summary>
            /// Returns an empty string whatever license is passed in.
            /// </summary>
            public string GetQZEndTime(string strLic)
            {
                return "";
            }
        }
    }
}
