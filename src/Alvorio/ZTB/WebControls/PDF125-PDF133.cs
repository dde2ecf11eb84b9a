/*
 * Each nested class turns the EpDocShowCtl's permission flags into the JavaScript and markup the
 * control writes into its page for one PDF viewer. InitScript chooses which viewer statements to
 * emit from flags such as CanPrintFile and CanSignFile. FunctionScript defines page-global Open
 * and Close functions named after parent.ID, plus an event handler that reveals the viewer and
 * passes page numbers to PageCtl. SignEvent builds the signing call with the control's ObjId fixed
 * into it. PDF131 also runs on the server: it hosts ActiveX controls in WinForms forms to read
 * seal image data, and falls back to a second control when the first yields nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using log4net;
using System.Web;
using System.Windows.Forms;
using System.Configuration;

namespace Alvorio.ZTB.WebControls
{
	public partial class EpDocShowCtl : WebControl
	{
        public partial class PDF125 : AbstractDoc, IPdf
        {
            /// <summary>
            /// Emits viewer settings only for denied permissions, so a user who may both print and
            /// sign gets an empty string. Denying print switches to fit-width view, automatic
            /// action mode and a hidden toolbar.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string InitScript(EpDocShowCtl parent)
            {
                StringBuilder sb = new StringBuilder();
                if (!parent.CanPrintFile)
                {
                    sb.Append(@"this.setPageView('fitWidth');this.setActionMode('auto');this.hideToolbar();");
                }
                if (!parent.CanSignFile)
                {
                    sb.Append(@"this.setSignMode('disable');");
                }

                // Every '}' and the 'new document.DocObject({' text are stripped from the result.
                // With print and sign both denied, the output is the four statements in the order
                // appended: the three print settings first, then the sign mode.
                return sb.ToString().Replace("}", "").Replace("new document.DocObject({", "");
            }

            /// <summary>
            /// The returned script assigns globals, so each control on a page needs a distinct ID.
            /// An ID of "doc1" yields doc1Open and doc1Close, and both act on the page-level
            /// document object rather than on a per-control element.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string FunctionScript(EpDocShowCtl parent)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(parent.ID + "Open = function () {");
                sb.AppendLine("document.Open();");
                sb.AppendLine("};");
                sb.AppendLine(parent.ID + "Close = function () {");
                sb.AppendLine("document.Close();");
                sb.AppendLine("};");

                // Event names arrive as strings from the viewer. An empty or missing name is
                // ignored by the !! test, and names other than the two handled ones fall through
                // without effect.
                sb.AppendLine("document.onActiveX = function (eventName) {");
                sb.AppendLine(@"if (!!eventName) {");
                sb.AppendLine(@"if (eventName == 'onDocumentOpened') {");
                sb.AppendLine(@"document.style.show();document.InitSign();");
                // On open, the page shown comes from the #txtPageNumber input rather than from the
                // viewer. The try/catch keeps a missing PageCtl from aborting the handler after
                // the viewer has already been shown.
                sb.AppendLine(@"try {PageCtl.setPlayInfo(document, $('#txtPageNumber').val(), document.GetPageCount());}catch(e){}");
                sb.AppendLine(@"try {PageCtl.setMoveZoom(true);}catch(e){}");
                sb.AppendLine(@"} else if(eventName == 'onPageChanged') {");
                sb.AppendLine(@"try {PageCtl.setPlayInfo(document, document.GetCurrentPageNumber(), document.GetPageCount());} catch(e){}");
                sb.AppendLine(@"}");
                sb.AppendLine(@"}");
                sb.AppendLine("};");

                // Called with no argument, the cursor becomes a crosshair. Passing any value, even
                // false or null, restores the default cursor, because only an undefined argument
                // is tested.
                sb.AppendLine(@"document.getCursor = function (flag) {");
                sb.AppendLine(@"if (typeof flag == 'undefined') {document.style.cursor = 'crosshair';} else {document.style.cursor = '';}};");
                return sb.ToString();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string OpenScript()
            {
                return "document.Open();";
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string CloseScript()
            {
                return "document.Close();";
            }

            /// <summary>
            /// ObjId is fixed into both handler URLs when the server renders the string, while
            /// contextPath, AlvorioInterop.GetHandler(), epsessionId and Math.random() are
            /// evaluated in the browser. The first URL requests getRandomString and the second
            /// requests signCAService. With ObjId "pdf1", the second URL ends in
            /// FileEditObjId=pdf1&amp;SignId= followed by a fresh random number, so repeated sign
            /// requests get distinct URLs.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string SignEvent(EpDocShowCtl parent)
            {
                return @"document.SignSequence(contextPath + AlvorioInterop.GetHandler() + '?service=FileSignCAService&method=getRandomString&cookiesess='  + epsessionId + '&FileEditObjId=" + parent.ObjId + @"', contextPath + AlvorioInterop.GetHandler() + '?service=FileSignCAService&method=signCAService&cookiesess=' + epsessionId +'&FileEditObjId=" + parent.ObjId + @"&SignId='+ Math.random());";
            }

            #region 内部基础方法

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public StringBuilder CreateJSObject()
            {
                return new StringBuilder();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public Int32 GetSealCnt(String pdfPath)
            {
                throw new Exception();
            }

            /// <summary>
            /// 是否有签章图片
            /// </summary>
            /// <param name="PDFPath"></param>
            /// <returns></returns>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool HasSeal(String PDFPath)
            {
                return false;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string GetImgStr(int idx, string strLicenseKey)
            {
                return "";
            }
            /// <summary>
            /// 获取图片Img节点数量
            /// </summary>
            /// <param name="strLicenseKey"></param>
            /// <returns></returns>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public int GetImgCnt(string strLicenseKey)
            {
                return 1;
            }
            /// <summary>
            /// 验签
            /// </summary>
            /// <param name="pdfPath"> pdf路径</param>
            /// <param name="pin">  印章Key的Pin码</param>
            /// <param name="LicenseKey"></param>
            /// <returns></returns>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool SignCheck(string pdfPath, string pin, string LicenseKey)
            {
                throw new NotSupportedException();
            }
            /// <summary>
            /// Builds a new dictionary with fixed values on every call, so a caller that modifies
            /// it does not affect later calls.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public Dictionary<string, string> T_PDFSignInfo()
            {
                return new Dictionary<string, string>
                {
                    {"SealsPath","signtorpdf/demo.pdf"},
                    {"V_SERIAL_NUMBER",""}
                };
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string GetQZEndTime(string strLic)
            {
                return "";
            }
            #endregion

        }

        /// <summary>
        /// Inherits all behaviour from PDF17 and adds only the IsH5 flag, which stays false until a
        /// caller sets it.
        /// </summary>
        public class PDF127 : PDF17
        {
            public bool IsH5 = false;
        }

        public class PDF130 : AbstractDoc, IPdf
        {
            /// <summary>
            /// Width and Height are written through Unit.ToString, so Unit.Pixel(800) becomes
            /// width='800px'. The license attribute takes parent.PDFTip, and the ID takes
            /// parent.ObjId, which the SignEvent scripts embed.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                return "<PDFCtl ID='" + parent.ObjId + "' viewpage='0' viewpoint='0' viewmodel='0' width='" + Width + "' height='" + Height + "' license='" + parent.PDFTip + "' RectOrigW='50' RectOrigH='50' bgColor='#F8F8FF' ifLogout='true' />";
            }
            /// <summary>
            /// Unlike PDF125, every permission writes an explicit true or false. With open/close
            /// and print allowed but save and sign denied, the output begins "document.NotCloseFile
            /// = false;document.NotOpenFile =
            /// false;document.NotSaveFile=true;document.EnableSaveAs(false);".
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string InitScript(EpDocShowCtl parent)
            {
                StringBuilder sb = new StringBuilder();
                // CanOpenCloseFile governs opening and closing together, so one cannot be allowed
                // without the other.
                if (!parent.CanOpenCloseFile)
                {
                    sb.Append("document.NotCloseFile = true;");
                    sb.Append("document.NotOpenFile = true;");
                }
                else
                {
                    sb.Append("document.NotCloseFile = false;");
                    sb.Append("document.NotOpenFile = false;");
                }
                if (!parent.canFileSave)
                {
                    sb.Append("document.NotSaveFile=true;document.EnableSaveAs(false);");
                }
                else
                {
                    sb.Append("document.NotSaveFile=false;document.EnableSaveAs(true);");
                }
                if (!parent.CanPrintFile)
                {
                    sb.Append("document.NotPrintFile=true;");
                }else
                {
                    sb.Append("document.NotPrintFile=false;");
                }
                // The single CanSignFile flag also controls verification, so denying signing hides
                // the verify menu as well.
                if (!parent.CanSignFile)
                {
                    sb.Append("document.NotSignFile = true;");
                    sb.Append("document.EnableSignMenu(false);");
                    sb.Append("document.NotVerifyFile = true;document.EnableVerifyMenu(false);");
                }
                else
                {
                    sb.Append("document.NotSignFile = false;");
                    sb.Append("document.EnableSignMenu(true);");
                    sb.Append("document.NotVerifyFile = false;");
                    sb.Append("document.EnableVerifyMenu(true);");
                }
                return sb.ToString().Replace("}", "").Replace("new document.DocObject({", "");

            }

            /// <summary>
            /// Event names here are upper-case ('DOCUMENTOPENED', 'PAGECHANGED'), unlike PDF125's.
            /// The handler also receives a second params argument.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string FunctionScript(EpDocShowCtl parent)
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine(parent.ID + @"Open = function () {");
                // The first argument is the upload URL: signServer followed by uploadHandler when
                // $.epSignature and its signServer are both set, and '' when either is missing.
                // The remaining eight arguments are fixed literal strings.
                sb.AppendLine(@"document.OpenFile($.epSignature ? ($.epSignature.signServer ? ($.epSignature.signServer + $.epSignature.uploadHandler) : '') : '', 'filepath', 'filename', 'randomString', 'wbh', 'businessCode', 'version', 'fbbj', 'licensekey');};");

                sb.AppendLine(parent.ID + @"Close = function () { document.CloseFile(); };");

                sb.AppendLine(@"document.onActiveX = function (eventName, params) {");
                sb.AppendLine(@"if (!!eventName) {");
                sb.AppendLine(@"if (eventName == 'DOCUMENTOPENED') {");
                // The page count is cached on document.V_CurrPageCount at open time. setInitSign
                // is called on whatever object the viewer invokes the handler with.
                sb.AppendLine(@"document.style.show();document.V_CurrPageCount = document.GetPageCount();this.setInitSign();");
                sb.AppendLine(@"try {PageCtl.setPlayInfo(document, $('#txtPageNumber').val(), document.GetPageCount());}catch(e){}");
                sb.AppendLine(@"try {PageCtl.setMoveZoom(true);}catch(e){}");
                sb.AppendLine(@"} else if(eventName == 'PAGECHANGED') {");
                sb.AppendLine(@"try {PageCtl.setPlayInfo(document, document.GetCurrentPageNumber(), document.GetPageCount());}catch(e){}");
                sb.AppendLine(@"}");
                sb.AppendLine(@"}");
                sb.AppendLine(@"};");
                sb.AppendLine(@"document.getCursor = function (flag) {");
                sb.AppendLine(@"if (typeof flag == 'undefined') {document.style.cursor = 'crosshair';");
                sb.AppendLine(@"} else {document.style.cursor = '';}};");
                return sb.ToString();
            }

            /// <summary>
            /// Passes '' as the upload URL even when $.epSignature is configured. It therefore
            /// opens without the server address that the generated Open function computes.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string OpenScript()
            {
                return "document.OpenFile('','filepath','filename','randomString','wbh','businessCode','version','fbbj','licensekey');";
            }

            /// <summary>
            /// An empty close script means nothing is emitted for closing here; the generated Close
            /// function from FunctionScript calls CloseFile instead.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string CloseScript()
            {
                return "";
            }

            /// <summary>
            /// Builds the same string as PDF125.SignEvent; see the URL layout described there.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string SignEvent(EpDocShowCtl parent)
            {
                return @"document.SignSequence(contextPath + AlvorioInterop.GetHandler() + '?service=FileSignCAService&method=getRandomString&cookiesess='  + epsessionId + '&FileEditObjId=" + parent.ObjId + @"', contextPath + AlvorioInterop.GetHandler() + '?service=FileSignCAService&method=signCAService&cookiesess=' + epsessionId +'&FileEditObjId=" + parent.ObjId + @"&SignId='+ Math.random());";
            }

            #region 内部基础方法

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public StringBuilder CreateJSObject()
            {
                return new StringBuilder();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public Int32 GetSealCnt(String pdfPath)
            {
                throw new Exception();
            }

            /// <summary>
            /// 是否有签章图片
            /// </summary>
            /// <param name="PDFPath"></param>
            /// <returns></returns>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool HasSeal(String PDFPath)
            {
                return false;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string GetImgStr(int idx, string strLicenseKey)
            {
                return "";
            }
            /// <summary>
            /// 获取印章Img节点数量
            /// </summary>
            /// <param name="strLicenseKey"></param>
            /// <returns></returns>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public int GetImgCnt(string strLicenseKey)
            {
                return 1;
            }
            /// <summary>
            /// 验签值接口
            /// </summary>
            /// <param name="pdfPath">pdf路径</param>
            /// <param name="pin">印章Key的Pin码</param>
            /// <param name="LicenseKey"></param>
            /// <returns></returns>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool SignCheck(string pdfPath, string pin, string LicenseKey)
            {
                throw new NotSupportedException();
            }
            /// <summary>
            /// Returns the same fixed pair as PDF125, rebuilt on each call.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public Dictionary<string, string> T_PDFSignInfo()
            {
                return new Dictionary<string, string>
                {
                    {"SealsPath","signtorpdf/demo.pdf"},
                    {"V_SERIAL_NUMBER",""}
                };
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string GetQZEndTime(string strLic)
            {
                return "";
            }
            #endregion

        }

        public class PDF131 : AbstractDoc, IPdf
        {
            /// <summary>
            /// Returns no markup, so this type writes no viewer object tag.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                return "";
            }
            /// <summary>
            /// Nothing is appended, so the result is always an empty string.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string InitScript(EpDocShowCtl parent)
            {
                StringBuilder sb = new StringBuilder();
                return sb.ToString().Replace("}", "").Replace("new document.DocObject({", "");
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string OpenScript()
            {
                return "";
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string CloseScript()
            {
                return "";
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string SignEvent(EpDocShowCtl parent)
            {
                return "";
            }

            /// <summary>
            /// Declares named global functions instead of assigning document.onActiveX. PageCtl is
            /// called without try/catch, so a missing PageCtl throws out of the open and
            /// page-change handlers. On open, document.document_onPageChanged is set to the
            /// handler's name as a backtick template string, not to the function itself.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string FunctionScript(EpDocShowCtl parent)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(parent.ID + "Open = function () {");
                sb.AppendLine("document.Open();" + "};");
                sb.AppendLine(parent.ID + "Close = function () {");
                sb.AppendLine("document.Close();" + "};");
                sb.AppendLine(@"function document_onDocumentOpened() {");
                sb.AppendLine(@"document.style.show();document.V_CurrPageCount = document.GetPageCount();document.V_CurrPageIndex = document.GetCurrentPageNumber();");
                sb.AppendLine(@"PageCtl.setMoveZoom(true);document.document_onPageChanged = `document_onPageChanged`;document.setWindowMode(1);");
                sb.AppendLine(@"}");
                sb.AppendLine(@"function document_onPageChanged(){");
                sb.AppendLine(@"document.V_CurrPageCount = document.GetPageCount();document.V_CurrPageIndex = document.GetCurrentPageNumber();");
                sb.AppendLine(@"PageCtl.setPlayInfo(document, document.GetCurrentPageNumber(), document.GetPageCount());");
                sb.AppendLine(@"}");
                // Dispatches the two upper-case event names to the named handlers; any other name
                // does nothing.
                sb.AppendLine(@"function document_onActiveX(eventName, params){");
                sb.AppendLine(@"if (eventName == 'DOCUMENTOPENED') {document_onDocumentOpened();");
                sb.AppendLine(@"}else if(eventName == 'PAGECHANGED'){document_onPageChanged();}");
                sb.AppendLine(@"}");
                return sb.ToString();
            }

            #region 内部基础方法

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public StringBuilder CreateJSObject()
            {
                return new StringBuilder();
            }

            /// <summary>
            /// 是否有签章图片
            /// </summary>
            /// <param name="PDFPath"></param>
            /// <returns></returns>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool HasSeal(String PDFPath)
            {
                return false;
            }
            /// <summary>
            /// 腾正方式
            /// </summary>
            /// <param name="idx"></param>
            /// <param name="strLicenseKey"></param>
            /// <returns></returns>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string GetImgStrTZWY(int idx, string strLicenseKey)
            {
                // Hosts the viewer control on a new WinForms form between BeginInit and EndInit,
                // then reads ReadSealInfoBase64. Any exception yields "", and the control is
                // disposed in finally on both paths.
                AxTZPDFViewerLib.AxTZPDFViewer axTZPDFViewer = null;
                try
                {
                    axTZPDFViewer = new AxTZPDFViewerLib.AxTZPDFViewer();
                    ((System.ComponentModel.ISupportInitialize)(axTZPDFViewer)).BeginInit();
                    System.Windows.Forms.Form form = new System.Windows.Forms.Form();
                    form.Controls.Add(axTZPDFViewer);
                    ((System.ComponentModel.ISupportInitialize)(axTZPDFViewer)).EndInit();
                    return axTZPDFViewer.ReadSealInfoBase64();
                }
                catch (Exception ex) { return ""; }
                finally { if (axTZPDFViewer != null) { axTZPDFViewer.Dispose(); } }
            }
            /// <summary>
            /// Tries the EpH5 control first. It falls back to GetImgStrTZWY both when that control
            /// returns null or empty and when anything in the try block throws, so a caller
            /// receives "" only if both controls yield nothing.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string GetImgStr(int idx, string strLicenseKey)
            {
                //webConfig上有就用配置
                string imgPrikey = System.Configuration.ConfigurationManager.AppSettings["ImagePrintPrivateKey"];
                // A missing or empty setting defaults to "0", which Convert.ToInt32 turns into 0.
                if (string.IsNullOrEmpty(imgPrikey))
                { imgPrikey = "0"; }

                string strRet = "";
                AxEpH5ToolLib.AxEpH5Tool axEpH5Tool = null;
                // The form is declared outside the try so finally can dispose it; disposing the
                // form also disposes the EpH5 control added to its Controls collection.
                Form form = null;
                try
                {
                    axEpH5Tool = new AxEpH5ToolLib.AxEpH5Tool();
                    form = new Form();
                    ((System.ComponentModel.ISupportInitialize)(axEpH5Tool)).BeginInit();
                    form.Controls.Add(axEpH5Tool);
                    ((System.ComponentModel.ISupportInitialize)(axEpH5Tool)).EndInit();
                    // A non-numeric ImagePrintPrivateKey makes Convert.ToInt32 throw
                    // FormatException inside the try, which sends the call to the fallback rather
                    // than failing.
                    strRet = axEpH5Tool.ReadImgData(Convert.ToInt32(imgPrikey), strLicenseKey);
                    if (string.IsNullOrEmpty(strRet))
                    {
                        strRet = GetImgStrTZWY(idx, strLicenseKey);
                    }

                    return strRet;
                }
                catch (Exception ex)
                {
                    strRet = GetImgStrTZWY(idx, strLicenseKey);
                    return strRet;
                }
                finally { if (form != null) { form.Dispose(); } form = null; }

            }

            /// <summary>
            /// 验签
            /// </summary>
            /// <param name="pdfPath"> pdf路径</param>
            /// <param name="pin">  印章Key的Pin码</param>
            /// <param name="LicenseKey"></param>
            /// <returns></returns>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool SignCheck(string pdfPath, string pin, string LicenseKey)
            {
                throw new NotSupportedException();
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string GetQZEndTime(string strLic)
            {
                return "";
            }
            #endregion
        }

        public partial class PDF133 : AbstractDoc, IPdf
        {
            /// <summary>
            /// Emits the same tag as PDF130's CreateObjScript with one extra AutoHidParameter
            /// attribute.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                return "<PDFCtl ID='" + parent.ObjId + "' viewpage='0' viewpoint='0' viewmodel='0' width='" + Width + "' height='" + Height + "' license='" + parent.PDFTip + "' RectOrigW='50' RectOrigH='50' bgColor='#F8F8FF' ifLogout='true' AutoHidParameter='6000' />";
            }
        }
    }
}
