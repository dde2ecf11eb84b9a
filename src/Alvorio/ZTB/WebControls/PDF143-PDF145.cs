/*
 * Nested document types of EpDocShowCtl build the HTML and JavaScript that put a PDF plug-in
 * object on the page and drive it from the browser. PDF143 loads a print script and defines client
 * functions that only resize or hide the element, plus per-control helpers. PDF144 reads the
 * EpPDFPlug app setting on every call, so its markup, listeners, helpers, open and close scripts
 * all take the same branch. Its InitScript listeners expect the elements written by
 * CreateObjScript to exist already. The open and close scripts contain placeholders such as
 * {ObjId} and {Width} that are not replaced here. PDF145 writes either the object or a hidden
 * notice, depending on the user agent.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security;
using System.Web;
using System.Text;
using System.Linq;
using Alvorio.ComDoc;

namespace Alvorio.ZTB.WebControls { 
	public partial class EpDocShowCtl:WebControl { 
		public partial class PDF143 :AbstractDoc,IPdf { 
			/// <summary>
			/// Emits a single script tag for Print.js under WebUtil.BaseURL. The fixed text
			/// contains neither {ClientUrl} nor \/, so both replacements act only on what BaseURL
			/// contributes.
			/// </summary>
			public override string InitScript(EpDocShowCtl parent) {
				StringBuilder sb=new StringBuilder();
				sb.AppendLine(@"<script src='"+WebUtil.BaseURL+@"WebLib/Print.js'></script>");
				return sb.ToString().Replace("{ClientUrl}",WebUtil.BaseURL).Replace(@"\/",@"/");
			}
			public override string OpenScript() {
				// Only PDFTip and VersionInfo are quoted here. The other placeholders must be
				// replaced with text that is already valid JavaScript, because _setobj reads
				// objId.style and so needs an element reference, not an id string.
				return @"_setobj({ObjId},{ObjTag},{DocType},{AppId},{ClientUrl},{Width},{Height},'{PDFTip}','{VersionInfo}');{OpenType}";
			}
			public override string CloseScript() {
				return @"_closeobj({ObjId});";
			}
			/// <summary>
			/// An empty sign event means this type attaches no client action for signing.
			/// </summary>
			public string SignEvent(EpDocShowCtl parent) {
				return @"";
			}
			/// <summary>
			/// _setobj and _closeobj are page-global, so every PDF143 control on a page shares
			/// them. The helpers are prefixed with parent.ID so that several controls can coexist;
			/// for example, ID "doc1" yields doc1_IsSign. Most helpers return fixed values, and
			/// only _Print reaches the plug-in, calling printlocal on the element whose id is
			/// ObjId.
			/// </summary>
			public override string FunctionScript(EpDocShowCtl parent) {
				StringBuilder sb=new StringBuilder();
				sb.AppendLine(@"function _setobj(objId, objTag, docType, appId, clientUrl, width, height, pdfTip, versionInfo) {");
				// When the element is missing, the function returns early, so opening before the
				// object exists does nothing instead of throwing.
				sb.AppendLine(@"if (typeof (objId) == 'undefined' || objId == null) { return; }");
				sb.AppendLine(@"objId.style.width = width;");
				sb.AppendLine(@"objId.style.height = height;");
				sb.AppendLine(@"}");
				sb.AppendLine(@"function _closeobj(objId) {");
				// The element is hidden rather than removed, so it stays in the DOM and can be
				// shown again.
				sb.AppendLine(@"if (typeof (objId) != 'undefined' && objId != null) { objId.style.display = 'none'; }");
				sb.AppendLine(@"}");
				sb.AppendLine(parent.ID + @"_IsSign = function (pdfPath, pin, LicenseKey) { return true; };");
				sb.AppendLine(parent.ID + @"_PDFAnaly = function () { return ""请插入主要功能代码""; };");
				sb.AppendLine(parent.ID + @"_CaShow = function () { return true; };");
				sb.AppendLine(parent.ID + @"_ReadLock = function (PDFPath, InstantScan, ErrInfo) { return true; };");
				sb.AppendLine(parent.ID + @"_UnDocLock = function (bDocLock) { return true; };");
				sb.AppendLine(parent.ID + @"_IsPass = function () { return true; };");
				sb.AppendLine(parent.ID + @"_IsPdfSealOK = function () { return true; };");
				sb.AppendLine(parent.ID + @"_bSaveToAttach = function () { return true; };");
				sb.AppendLine(parent.ID + @"_Print = function () { document.getElementById('" + parent.ObjId + @"').printlocal('PU',0,1); };");
				sb.AppendLine(parent.ID + @"_CancelPrint = function () { return true; };");
				sb.AppendLine(parent.ID + @"_setErrorInfo = function () { return true; };");
				sb.AppendLine(parent.ID + @"_writeErrLog = function () { return true; };");
				sb.AppendLine(parent.ID + @"_GetSealCnt = function () { return 0; };");
				sb.AppendLine(parent.ID + @"_HasSeal = function () { return false; };");
				sb.AppendLine(parent.ID + @"_SetDocLock = function () { return true; };");
				return sb.ToString();
			}
			public StringBuilder CreateJSObject() { 
				StringBuilder sb=new StringBuilder();
				return sb;
			}
			/// <summary>
			/// The matching client helper returns 0, but this server method throws
			/// NotImplementedException, so callers must not rely on it for this type.
			/// </summary>
			public int GetSealCnt(string pdfPath) { 
				throw new NotImplementedException();
			}
			public bool HasSeal(string PDFPath) { 
				return false;
			}
			public string GetImgStr(int idx,string strLicenseKey) { 
				return "";
			}
			public int GetImgCnt(string strLicenseKey) { 
				throw new NotImplementedException();
			}

			//签名验证
			public bool SignCheck(string pdfPath,string pin,string LicenseKey) { 
				// Signature checking on the server is not offered by this type and always throws
				// NotSupportedException.
				throw new NotSupportedException();
			}
			public string GetQZEndTime(string strLic) { 
				return "";
			}
			public Dictionary<string,string> T_PDFSignInfo() { 
				throw new NotImplementedException();
			}
		}
		public class PDF144 :AbstractDoc,IPdf { 
			/// <summary>
			/// The new branch is taken only when EpPDFPlug equals "NewPlug" exactly. A missing
			/// setting is null and falls to the classid branch. Width and Height are rendered
			/// through Unit.ToString, so Unit.Pixel(600) becomes "600px". Both branches append the
			/// hidden DocFile input after the object.
			/// </summary>
			public override string CreateObjScript(EpDocShowCtl parent,Unit Width,Unit Height) {
				if(System.Configuration.ConfigurationManager.AppSettings["EpPDFPlug"] == "NewPlug"){
					return 	"<object id=\"" + parent.ObjId + "\" style=\"Width:" + Width + ";Height:" + Height + "\"><param value='" + parent.PDFTip + "'  name='TipInfo'></object>" + DocFile(parent); 
				} else {
					string sobjt=System.Configuration.ConfigurationManager.AppSettings["EpPDFPlugClsid"];
					if(string.IsNullOrEmpty(sobjt)){
						// This fallback classid is used whenever EpPDFPlugClsid is absent or
						// empty.
						sobjt="2E53733C-AD04-48E3-8462-CAF6D6B4FC89";
					}
					// The key handlers, the DocFile listener and the _Print, _SetForbidSign and
					// _UnDocLock helpers look the plug-in up by ObjId, as the open, close and sign
					// scripts do.
					return 	"<object id=\"" + parent.ObjId + "\" style=\"Width:" + Width + ";Height:" + Height + "\"" +
							" classid=\"CLSID:" + sobjt + "\"></object>" + DocFile(parent);
				}
			}
			// The file input whose change the sign-forbid listener of InitScript watches.
			private static string DocFile(EpDocShowCtl parent) {
				// The id is derived from ObjId; for example, ObjId "pdf1" gives "pdf1_DocFile".
				// The input is hidden, so it is only changed by script.
				return "<input type=\"file\" id=\"" + parent.ObjId + "_DocFile\" style=\"display:none\" />";
			}
			public override string InitScript(EpDocShowCtl parent) {
				StringBuilder sb=new StringBuilder();
				if(System.Configuration.ConfigurationManager.AppSettings["EpPDFPlug"] == "NewPlug"){
					if(!parent.CanPrintFile){
						// Blocks Ctrl+P (keyCode 80) unless the plug-in's focus attribute is '0'.
						// Returning false from a jQuery handler prevents the default and stops
						// propagation. This line needs jQuery's $ on the page.
						sb.Append("$(document).on('keydown',function(event){var isFocusInPDFPlug = document.getElementById('" + parent.ObjId + "').getAttribute('focus');if(isFocusInPDFPlug =='0'){return true;}if(event.keyCode == 80){if(event.ctrlKey){return false;}}});");
					} 
					if(!parent.CanSignFile){
						// The listener expects the element ObjId_DocFile, which CreateObjScript writes,
						// to exist already when this script runs. Once that file input changes, the plug-in
						// is flagged with signforbid='1'.
						sb.Append("document.getElementById('" + parent.ObjId + "_DocFile').addEventListener('change',function(e){document.getElementById('" + parent.ObjId + "').setAttribute('signforbid','1');},false);");
					}
				} else {
					// This mousedown handler is added on every old-plug render, whatever
					// CanPrintFile says. attachEvent exists only in older IE.
					sb.Append("document.attachEvent('onmousedown', function(event) {if (event.ctrlKey){try {if ((event.keyCode == 80)) {event.keyCode = 0;event.cancelBubble = true;return false;}} catch (e) {}}});");
					if(!parent.CanPrintFile){
					// Suppresses Ctrl+P by zeroing keyCode and setting cancelBubble, the old IE
					// way to stop a key.
					sb.Append("document.attachEvent('onkeydown',function (event){if((event.keyCode == 80) && event.ctrlKey){event.keyCode = 0;event.cancelBubble = true;return false;}});");
					}
					if(!parent.CanSignFile){
					// This is the same sign-forbid listener as the new branch, registered through
					// attachEvent.
					sb.Append("document.getElementById('" + parent.ObjId + "_DocFile').attachEvent(\"onchange\",function(e){document.getElementById('" + parent.ObjId + "').setAttribute('signforbid','1');});");//#禁止签名
					}
				}
				return sb.ToString().Replace("{ClientUrl}",WebUtil.BaseURL).Replace(@"\/",@"/");//替换url中的"/*"，早期客户端的asp/ashx/等文件路径会导致脚本得/*解析异常
			}
			/// <summary>
			/// Both branches emit the same helpers except _UnDocLock. _GetImgCnt returns 1 to match
			/// the server GetImgCnt. _SetForbidSign sets the same signforbid attribute as the
			/// DocFile listener, so script can forbid signing without a file change.
			/// </summary>
			public override string FunctionScript(EpDocShowCtl parent) {
				StringBuilder sb=new StringBuilder();
				if(System.Configuration.ConfigurationManager.AppSettings["EpPDFPlug"] == "NewPlug"){
					sb.AppendLine(parent.ID + @"_IsSign = function (pdfPath, pin, LicenseKey) { return true; };");
					sb.AppendLine(parent.ID + @"_PDFAnaly = function () { return ""请插入主要功能代码""; };");
					sb.AppendLine(parent.ID + @"_CaShow = function () { return true; };");
					sb.AppendLine(parent.ID + @"_ReadLock = function (PDFPath, InstantScan, ErrInfo) { return true; };");
					sb.AppendLine(parent.ID + @"_UnDocLock = function (bDocLock) { return true; };");
					sb.AppendLine(parent.ID + @"_IsPass = function () { return true; };");
					sb.AppendLine(parent.ID + @"_IsPdfSealOK = function () { return true; };");
					sb.AppendLine(parent.ID + @"_bSaveToAttach = function () { return true; };");
					sb.AppendLine(parent.ID + @"_Print = function () { document.getElementById('" + parent.ObjId + "').printlocal('PU',0,1); };");
					sb.AppendLine(parent.ID + @"_CancelPrint = function () { return true; };");
					sb.AppendLine(parent.ID + @"_setErrorInfo = function () { return true; };");
					sb.AppendLine(parent.ID + @"_writeErrLog = function () { return true; };");
					sb.AppendLine(parent.ID + @"_GetSealCnt = function () { return 0; };");
					sb.AppendLine(parent.ID + @"_HasSeal = function () { return false; };");
					sb.AppendLine(parent.ID + @"_SetDocLock = function () { return true; };");
					sb.AppendLine(parent.ID + @"_GetImgStr = function (idx) { return """"; };");
					sb.AppendLine(parent.ID + @"_GetImgCnt = function () { return 1; };");
					sb.AppendLine(parent.ID + @"_SetForbidSign = function () { document.getElementById('" + parent.ObjId + "').setAttribute('signforbid','1'); };");
					sb.AppendLine(parent.ID + @"_SetSignForbid = function () { return true; };");
				} else {
					sb.AppendLine(parent.ID + @"_IsSign = function (pdfPath, pin, LicenseKey) { return true; };");
					sb.AppendLine(parent.ID + @"_PDFAnaly = function () { return ""请插入主要功能代码""; };");
					sb.AppendLine(parent.ID + @"_CaShow = function () { return true; };");
					sb.AppendLine(parent.ID + @"_ReadLock = function (PDFPath, InstantScan, ErrInfo) { return true; };");
					// The choice is made per request on the server. Only for IE does _UnDocLock
					// forward to the plug-in, passing parseInt(bDocLock), so "1" arrives as 1.
					if(CheckIsIE()){
						sb.AppendLine(parent.ID + @"_UnDocLock = function (bDocLock) { return document.getElementById('" + parent.ObjId + "').UnDocLock(parseInt(bDocLock)); };");
					} else {
						sb.AppendLine(parent.ID + @"_UnDocLock = function (bDocLock) { return true; };");
					}
					sb.AppendLine(parent.ID + @"_IsPass = function () { return true; };");
					sb.AppendLine(parent.ID + @"_IsPdfSealOK = function () { return true; };");
					sb.AppendLine(parent.ID + @"_bSaveToAttach = function () { return true; };");
					sb.AppendLine(parent.ID + @"_Print = function () { document.getElementById('" + parent.ObjId + "').printlocal('PU',0,1); };");
					sb.AppendLine(parent.ID + @"_CancelPrint = function () { return true; };");
					sb.AppendLine(parent.ID + @"_setErrorInfo = function () { return true; };");
					sb.AppendLine(parent.ID + @"_writeErrLog = function () { return true; };");
					sb.AppendLine(parent.ID + @"_GetSealCnt = function () { return 0; };");
					sb.AppendLine(parent.ID + @"_HasSeal = function () { return false; };");
					sb.AppendLine(parent.ID + @"_SetDocLock = function () { return true; };");
					sb.AppendLine(parent.ID + @"_GetImgStr = function (idx) { return """"; };");
					sb.AppendLine(parent.ID + @"_GetImgCnt = function () { return 1; };");
					sb.AppendLine(parent.ID + @"_SetForbidSign = function () { document.getElementById('" + parent.ObjId + "').setAttribute('signforbid','1'); };");
					sb.AppendLine(parent.ID + @"_SetSignForbid = function () { return true; };");
				}
				return sb.ToString();
			}
			public override string OpenScript() {
				if(System.Configuration.ConfigurationManager.AppSettings["EpPDFPlug"] == "NewPlug"){
					// Scans the embed elements and calls the loader on the first one whose
					// Get_DocType or DocType is 1, returning its result. Because of the return,
					// this text must run inside a function.
					return @"for (i = 0; i < document.getElementsByTagName('embed').length; i++) {if ((typeof (document.getElementsByTagName('embed')(i).Get_DocType) != 'undefined' && document.getElementsByTagName('embed')(i).Get_DocType == 1) || (typeof (document.getElementsByTagName('embed')(i).DocType) != 'undefined' && document.getElementsByTagName('embed')(i).DocType == 1)) {return document.getElementsByTagName('embed')(i).LoadAlvorioPDFReader({ObjId},0,{Width},{Height},'{PDFTip}','{VersionInfo}');}}";
				} else {
					// {ObjId} appears twice, once quoted as an id string and once unquoted as an
					// argument, so a replacement must produce valid JavaScript in both spots.
					return @"document.getElementById('{ObjId}').LoadAlvorioPDFReader({ObjId},0,{Width},{Height},'{PDFTip}','{VersionInfo}');"; 
				}
			}
			/// <summary>
			/// Compares the uppercased browser name with "IE" and "MSIE".
			/// </summary>
			public static bool CheckIsIE() { 
          		try { 
          			// 获取客户端浏览器版本号
          			string ua = HttpContext.Current.Request.Browser.Browser;
          			if(ua.ToUpper()!="IE" && ua.ToUpper()!="MSIE") {
          				return false;
          			} else {//IE
						return true;
          			}
         		} catch { 
          			return true;
          		}
			}
			public override string CloseScript() {
				if(System.Configuration.ConfigurationManager.AppSettings["EpPDFPlug"] == "NewPlug"){
					// Unlike the open script, this loop does not return early, so every matching
					// embed is closed before the object element gets focus.
					return @"for (i = 0; i < document.getElementsByTagName('embed').length; i++) {if ((typeof (document.getElementsByTagName('embed')(i).Get_DocType) != 'undefined' && document.getElementsByTagName('embed')(i).Get_DocType == 1) || (typeof (document.getElementsByTagName('embed')(i).DocType) != 'undefined' && document.getElementsByTagName('embed')(i).DocType == 1)) {document.getElementsByTagName('embed')(i).CloseAlvorioPDFReader();document.getElementById('{ObjId}').focus();}}";
				} else {
					return @"document.getElementById('{ObjId}').CloseAlvorioPDFReader('{ObjId}');document.getElementById('{ObjId}').focus();";
				}
			}
			public string SignEvent(EpDocShowCtl parent) {
			    // SetSignLoc(1) is called on the plug-in before TansactSign(0,'isOk'), in that
			    // order.
			    return @"document.getElementById('" + parent.ObjId + @"').SetSignLoc(1);document.getElementById('" + parent.ObjId + @"').TansactSign(0,'isOk');";
			}
			public StringBuilder CreateJSObject() { 
				StringBuilder sb=new StringBuilder();
				return sb;
			}
			public int GetSealCnt(string pdfPath) { 
				// Throws a plain Exception, so callers cannot tell this case apart by exception
				// type.
				throw new Exception();
			}
			public bool HasSeal(string PDFPath) {
				return false;
			}
			public string GetImgStr(int idx,string strLicenseKey) {
				return "";
			}
			public int GetImgCnt(string strLicenseKey) {
				return 1;
			}
			public bool SignCheck(string pdfPath,string pin,string LicenseKey) {
				throw new NotSupportedException();
			}
			public Dictionary<string,string> T_PDFSignInfo() {
				// Returns the same two fixed entries, Signer and Reason, whatever the document is.
				return new Dictionary<string,string> { { "Signer","示例平台" },{ "Reason","业务用印"} };
			}
			public string GetQZEndTime(string strLic) { 
				return "";
			}
		}

		public partial class PDF145 :AbstractDoc,IPdf { 
			/// <summary>
			/// Strings are marshalled as ANSI. The StringBuilder parameter acts as an output
			/// buffer, so the caller must give it enough capacity. The DLL is only loaded on the
			/// first call, and if it cannot be found that call throws.
			/// </summary>
			[System.Runtime.InteropServices.DllImport("HWPostil.ocx",EntryPoint="InternalCmd",CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
			public extern static int InternalCmd(int _ControlID,int _OpenID,string _Para1,string _Para2,StringBuilder _Para3);
			public override string CreateObjScript(EpDocShowCtl parent,Unit Width,Unit Height) {
				// The Page and UserAgent checks keep requests without a user agent on the object
				// path. Matching is done on the lowercased string, so "iPhone" matches "iphone".
				// No DocFile input is written here, unlike PDF144.
				if(parent.Page!=null && parent.Page.Request.UserAgent!=null) { 
					if(parent.Page.Request.UserAgent.ToLower().Contains("microsoft-cryptoapi")||parent.Page.Request.UserAgent.ToLower().Contains("iphone")) { 
						return @"<div style=""display: none;"">" + 
							"<p>" + 
							"文档不支持<iphone/>客户端预览" + 
							"</p>" + 
							"</div>" ;
					}
				}
				return 	"<object id=\"" + parent.ObjId + "\" style=\"Width:" + Width + ";Height:" + Height + "\"><param value='" + parent.PDFTip + "'  name='TipInfo'></object>"; 
			}
		}
	}
}
