/*
 * Builds the browser scripts for a seal-stamping PDF viewer and runs server-side seal and
 * certificate checks. InitScript emits script includes and permission globals; when BZTCodeParam
 * holds JSON, it first signs a token and posts it to the given URL to fetch an activation code,
 * which it emits as a page global. It also sets CloudAddr, which FunctionScript reads while
 * wrapping the included scripts' functions as globals prefixed with parent.ID, so InitScript must
 * run first on the same instance. The server-side checks host ActiveX controls in throwaway
 * WinForms forms or load certificates, and turn any failure into false, 0 or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using System.IO;
using System.Management;

using AlvorioServiceSecurity.Util;

using AxOCXTOCHENLib;
using System.Runtime;
using NorvoBex;
using NorvoBex.TBFile;
using System.Drawing;

namespace Alvorio.ZTB.WebControls
{
    public partial class EpDocShowCtl
    {
        /// <summary>
        /// 电子盖章 v3.8.0
        /// </summary>
        public partial class PDF38 : AbstractDoc, IPdf
        {
            /// <summary>
            /// 生成初始化脚本
            /// </summary>
            /// <param name="parent"></param>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string InitScript( EpDocShowCtl parent )
            {
                // Everything is returned as a block of script tags to be written into the page.
                // The script named after parent.RegisterKey is included in both branches.
                StringBuilder sbJs = new StringBuilder();
                // An empty or null BZTCodeParam takes the plain branch, which makes no network
                // call.
                if ( string.IsNullOrEmpty( parent.BZTCodeParam ) )
                {
                    sbJs.Append( "<script type=\"text/javascript\" src=\"EpText/EpText.elite.updata.js\"></script>" );
                    sbJs.Append( "\r\n<script type=\"text/javascript\" src=\"DocShow/zky/js/core.js\"></script>" );
                    sbJs.Append( "\r\n<script type=\"text/javascript\" src=\"DocShow/zky/js/" + parent.RegisterKey + ".js\"></script>" );
                }
                else
                {
                    //标准版交互

                    var reqObj = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>( parent.BZTCodeParam );
                    // taskType, appId, user and URL must all be present, because the indexer
                    // throws KeyNotFoundException for a missing key; only callBackClsName is
                    // optional, defaulting to "". Invalid JSON throws from DeserializeObject, and
                    // neither exception is caught here.
                    string sCode = reqObj["taskType"];
                    string sAppId = reqObj["appId"];
                    string user = reqObj["user"];
                    string Url = reqObj["URL"];
                    string sActiveCode = "";
                    if ( reqObj.ContainsKey( "callBackClsName" ) )
                    {
                        sActiveCode = reqObj["callBackClsName"];
                    }
                    long ts = ComFunction.GetUTCTime();

                    // The Mac is built from taskType and the UTF-8 bytes of appId, and the
                    // resulting token is sent as the nonce.
                    string nonce = AlvorioServiceSecurity.Auth.TokenAuth.CreateToken( new Mac( sCode, Encoding.UTF8.GetBytes( sAppId ) ), 120 );

                    // With user "u1", ts 1700000000 and no callBackClsName, the body is
                    // ca_code=u1&ts=1700000000&nonce= followed by the token, ending in an empty
                    // ext=. It is sent as UTF-8 bytes.
                    string PostMsgStr = String.Format(
                                            "ca_code={0}&ts={1}&nonce={2}&ext={3}",
                                            user,
                                            ts,
                                            nonce,
                                            sActiveCode
                                        );
                    string PostMsgRet = ComFunction.PostMsg( Url, Encoding.UTF8.GetBytes( PostMsgStr ) )
                                                .RtnContent;
                    string activeCode = "";
                    // Only the exact reply "error" counts as failure, leaving activeCode "". Any
                    // other reply must deserialize into TBFileCAQRResponse with a non-null custom,
                    // or the call throws.
                    if ( PostMsgRet != "error" )
                    {
                        activeCode = Newtonsoft.Json.JsonConvert.DeserializeObject<TBFileCAQRResponse>( PostMsgRet )
                                                 .custom.activecode;
                    }
                    // Batch signing includes multiSignPDF.js in place of BZT_pdfshow.js; exactly
                    // one of the two is emitted.
                    if ( parent.isBZTBatchSign )
                    {
                        sbJs.Append( "\r\n<script type=\"text/javascript\" src=\"DocShow/fjrz/js/multiSignPDF.js\"></script>" );
                    }

                    else
                    {
                        sbJs.Append( "\r\n<script type=\"text/javascript\" src=\"DocShow/fjrz/js/BZT_pdfshow.js\"></script>" );
                    }
                    sbJs.Append( "\r\n<script type=\"text/javascript\" src=\"DocShow/zky/js/core.js\"></script>" );

                    // The check is case-insensitive and matches "mcp" anywhere in the URL. When it
                    // matches, the v2.1.0 script is included before the v1.2.0 one, not instead of
                    // it.
                    if (Url.ToLower().Contains("mcp"))
                    {
                        sbJs.Append("\r\n<script type=\"text/javascript\" src=\"DocShow/fjrz/js/xs_cjhw_SOF-v2.1.0.js\"></script>" );
                    }

                    sbJs.Append( "\r\n<script type=\"text/javascript\" src=\"DocShow/fjrz/js/xs_cjhw_SOF-v1.2.0.js\"></script>" );
                    sbJs.Append( "\r\n<script type=\"text/javascript\" src=\"DocShow/zky/js/" + parent.RegisterKey + ".js\"></script>" );
                    // Both values pass through JavaScriptStringEncode, so quotes or backslashes in
                    // them cannot end the single-quoted literals.
                    sbJs.Append( "\r\n<script type=\"text/javascript\">UrlIp = '" + HttpUtility.JavaScriptStringEncode( activeCode ) + "';</script>" );
                    sbJs.Append( "\r\n<script type=\"text/javascript\">callBackClsName = '" + HttpUtility.JavaScriptStringEncode( sActiveCode ) + "';</script>" );
                }
                // CloudAddr is stored on the instance rather than only used here, because
                // FunctionScript later builds the seal-service address from it.
                CloudAddr = ConfigurationManager.AppSettings["alvorio.sms.url"];
                if (!string.IsNullOrEmpty(CloudAddr))
                {
                    sbJs.Append("\r\n<script type=\"text/javascript\">sCloudAddr = '" + CloudAddr + "';</script>" );
                }

                // CanOpenClose and CanOpen both come from CanOpenCloseFile. Other globals also
                // share a source: CanSign, CanOnlySign and CanAutoSign come from CanSignFile, and
                // the five from CanClean to CanSaveAs come from CanRemarkFile.
                sbJs.Append("\r\n<script type=\"text/javascript\">CanOpenClose = " + parent.CanOpenCloseFile.ToString() + ";</script>" );
                sbJs.Append("\r\n<script type=\"text/javascript\">CanOpen = " + parent.CanOpenCloseFile.ToString() + ";</script>" );
                // CanClose, HasSealCount and CanSetIndentify are always emitted as 0, whatever the
                // parent's settings.
                sbJs.Append( "\r\n<script type=\"text/javascript\">CanClose = 0;</script>" );
                sbJs.Append("\r\n<script type=\"text/javascript\">CanPrint = " + parent.CanPrintFile.ToString() + ";</script>" );
                sbJs.Append("\r\n<script type=\"text/javascript\">CanSign = " + parent.CanSignFile.ToString() + ";</script>" );
                sbJs.Append("\r\n<script type=\"text/javascript\">CanOnlySign = " + parent.CanSignFile.ToString() + ";</script>" );
                sbJs.Append("\r\n<script type=\"text/javascript\">CanAutoSign = " + parent.CanSignFile.ToString() + ";</script>" );
                sbJs.Append( "\r\n<script type=\"text/javascript\">CanWxFsSign = " + parent.CanHandSignFile.ToString() + ";</script>" );
                sbJs.Append( "\r\n<script type=\"text/javascript\">HasSealCount = 0;</script>" );
                sbJs.Append("\r\n<script type=\"text/javascript\">CanFullScreen = " + parent.CanFullScreen.ToString() + ";</script>" );
                sbJs.Append("\r\n<script type=\"text/javascript\">CanClean = " + parent.CanRemarkFile.ToString() + ";</script>" );
                sbJs.Append("\r\n<script type=\"text/javascript\">CanPrintAll = " + parent.CanRemarkFile.ToString() + ";</script>" );
                sbJs.Append("\r\n<script type=\"text/javascript\">CanRemove = " + parent.CanRemarkFile.ToString() + ";</script>" );
                sbJs.Append("\r\n<script type=\"text/javascript\">CanSave = " + parent.CanRemarkFile.ToString() + ";</script>" );
                sbJs.Append("\r\n<script type=\"text/javascript\">CanSaveAs = " + parent.CanRemarkFile.ToString() + ";</script>" );
                sbJs.Append( "\r\n<script type=\"text/javascript\">CanSetIndentify = 0;</script>" );

                // The setting must hold at least three '@'-separated parts, or indexing throws
                // IndexOutOfRangeException. "a@b@c" gives CSXDM "a", OPUUID "b" and DLXDM "c", and
                // any parts after the third are ignored.
                var pdf38UnlockStr = ConfigurationManager.AppSettings["XSMH3_38UnlockStr"];
                if (!string.IsNullOrEmpty( pdf38UnlockStr ))
                {
                    sbJs.Append( "\r\n<script type=\"text/javascript\">xsmh3_38UnlockStr = { CSXDM: \""+pdf38UnlockStr.Split('@')[0]+"\"" +
                        ", OPUUID: \"" + pdf38UnlockStr.Split('@')[1] + "\"" +
                        ", DLXDM: \"" + pdf38UnlockStr.Split('@')[2] + "\"" +
                        "};</script>" );
                }
                

                // Hides the parent of the divCheckSign element rather than the element itself. The
                // emitted script runs where it is written, so that element must already exist in
                // the page at that point.
                if ( !parent.CanVerifySign )
                    sbJs.Append( "\r\n<script type=\"text/javascript\">var e = document.getElementById('divCheckSign');e.parentElement.style.display = 'none';</script>" );

                // The two Replace calls rewrite exact snippets in the assembled text: an
                // indexOf('38') test becomes if (1), and a canvas width assignment gains a
                // subtraction of epPageBody.clientWidth minus scrollWidth. Text that differs by
                // even one space is left unchanged.
                return sbJs.ToString().Replace( @"if (a.indexOf('38') != -1) {", "if (1) {" ).Replace( @"controllercanvas.width = utils.dom.getSize(epPage).width;", "controllercanvas.width = utils.dom.getSize(epPage).width - (epPageBody.clientWidth - epPageBody.scrollWidth);" );
            }

            /// <summary>
            /// 生成打开文件脚本
            /// </summary>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string OpenScript()
            {
                // Clears IsDocChange and sets the page title, then defers LoadActiveX by 100 ms
                // through a string passed to setTimeout, so it runs after the current script
                // finishes.
                return "IsDocChange = false; this.document.title = '电子文档显示与盖章'; setTimeout('LoadActiveX()',100);";
            }

            /// <summary>
            /// 生成关闭文件脚本
            /// </summary>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string CloseScript()
            {
                // Does the same as OpenScript, but with a 1000 ms delay before LoadActiveX.
                return "IsDocChange = false;  setTimeout('LoadActiveX()',1000); this.document.title = '电子文档显示与盖章';";
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string SignEvent( EpDocShowCtl parent )
            {
                // With ObjId "pdf1", the result is LayoutUtil.UninitDocument followed by
                // pdf1---pdf1 = '初始化';.
                return LayoutUtil.UninitDocument + parent.ObjId + "---" + parent.ObjId + @" = '初始化';";
            }

            /// <summary>
            /// 生成其他功能脚本
            /// </summary>
            /// <param name="parent"></param>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string FunctionScript( EpDocShowCtl parent )
            {
                // Each generated global, such as doc1_InsertSign for ID "doc1", forwards to a
                // same-named function expected from the scripts InitScript includes. Those
                // includes must be on the page before the wrappers are called.
                StringBuilder sbJs = new StringBuilder();

                // When cloudUrl is null, nothing is created and the function returns true.
                // Otherwise the create, write and close calls run in order, and the first one
                // returning false stops the sequence with false.
                sbJs.AppendLine( parent.ID + "_CreateFile = function (cloudUrl, zipFile, ik005) {" );
                sbJs.AppendLine( "var vscratchs = [];" );
                sbJs.AppendLine( "vscratchs[0] = \"<VSCRATCH_LICENSE>\";" );
                sbJs.AppendLine( "MaxWaitTime = 1000;" );
                sbJs.AppendLine( "if(cloudUrl != null) " );
                sbJs.AppendLine( "{" );
                sbJs.AppendLine( "if(EpoWebOcx1.CreateFile(ik005,ik005,cloudUrl,66536)==false) return false;" );
                sbJs.AppendLine( "if(EpoWebOcx1.WriteToFile(zipFile)==false) return false;" );
                sbJs.AppendLine( "if(EpoWebOcx1.CloseFile()==false) return false;" );
                sbJs.AppendLine( "}" );
                sbJs.AppendLine( "return true; };" );

                // The web file name and value are always set first, and an empty storePath then
                // returns true without sending. After a successful send, the reply is received and
                // opened as a zip; any exception returns false.
                sbJs.AppendLine( parent.ID + "_SendHttpFile = function (storePath) {" );
                sbJs.AppendLine( "try{" );
                sbJs.AppendLine( "EpoWebOcx1.SetWebFileName(\"TemplateFile\", \"\");" );
                sbJs.AppendLine( "EpoWebOcx1.SetWebFileVal();" );
                sbJs.AppendLine( "if(storePath ==\"\") return true;" );
                sbJs.AppendLine( "if(EpoWebOcx1.SendHttpFile(storePath,\"0\",\"TESTDOCNAME.ZIP\") == false)" );
                sbJs.AppendLine( "{" );
                sbJs.AppendLine( "return false;" );
                sbJs.AppendLine( "}" );
                sbJs.AppendLine( "else" );
                sbJs.AppendLine( "{" );
                sbJs.AppendLine( "if(EpoWebOcx1.RecvWebFileVal() == false)" );
                sbJs.AppendLine( "return false;" );
                sbJs.AppendLine( "if(EpoWebOcx1.OpenWebZipFile(\"\") == false)" );
                sbJs.AppendLine( "return false;" );
                sbJs.AppendLine( "}" );
                sbJs.AppendLine( "return true;" );
                sbJs.AppendLine( "} catch(e) { return false; } return true; };" );

                // An empty path returns a message string rather than false, while both a false
                // result and an exception give "". Callers must tell these cases apart by content.
                sbJs.AppendLine( parent.ID + "_ReadPDFSealsInfo = function (filePath) {" );
                sbJs.AppendLine( "if(filePath=='') return \"文件名参数为空\";" );
                sbJs.AppendLine( "try{" );
                sbJs.AppendLine( "var fileInfo;" );
                sbJs.AppendLine( "var pdfPath = filePath;" );
                sbJs.AppendLine( "fileInfo = EpoWebOcx1.ReadPDFSealsInfo(pdfPath,\"\");" );
                sbJs.AppendLine( "if(fileInfo == false) return \"\";" );
                sbJs.AppendLine( "else return fileInfo;" );
                sbJs.AppendLine( "} catch(e) { return \"\";}};" );
                // Declared after the three functions that use it. This works because they read
                // EpoWebOcx1 only when called, by which time the element lookup by ObjId has run.
                sbJs.AppendLine( "var EpoWebOcx1=document.getElementById('" + parent.ObjId + "');");

                sbJs.AppendLine( parent.ID + "_InitSign = function () {" );
                // CloudAddr is the value InitScript stored; if it was null, C# concatenation
                // yields just "sealservice".
                sbJs.AppendLine( "return CE_InitSign('" + HttpUtility.JavaScriptStringEncode( CloudAddr + "sealservice" ) + "');" );
                sbJs.AppendLine( "};" );


                sbJs.AppendLine( parent.ID + "_InsertImg = function (filePath, pageNo, xCoord, yCoord, width, height, sealID) {" );
                sbJs.AppendLine( "return InsertImg(filePath, pageNo, xCoord, yCoord, width, height, sealID);" );
                sbJs.AppendLine( "};" );

                sbJs.AppendLine( parent.ID + "_InsertSign = function (filePath,signListPath,ssoLoginID) {" );
                sbJs.AppendLine( "return InsertSign(filePath, signListPath, ssoLoginID);" );
                sbJs.AppendLine( "};" );

                sbJs.AppendLine( parent.ID + "_InsertSignByDev = function (filePath,signServerIP,key,keyid,sssoLoginID) {" );
                sbJs.AppendLine( "return InsertSignByDev(filePath, signServerIP, key, keyid, sssoLoginID);" );
                sbJs.AppendLine( "};" );

                // GetCurSealInfo and GetCurSealCount report through the global returnMeaasge
                // rather than a return value. Appending "" converts it to a string, so an unset
                // value comes back as "undefined".
                sbJs.AppendLine( parent.ID + "_GetCurSealInfo = function () {" );
                sbJs.AppendLine( "GetCurSealInfo();" );
                sbJs.AppendLine( "return returnMeaasge + \"\";" );
                sbJs.AppendLine( "};" );

                sbJs.AppendLine( parent.ID + "_GetCurSealCount = function () {" );
                sbJs.AppendLine( "GetCurSealCount();" );
                sbJs.AppendLine( "return returnMeaasge + \"\";" );
                sbJs.AppendLine( "};" );

                sbJs.AppendLine( parent.ID + "_InsertSign_Sync = function(filePath, license) {" );
                sbJs.AppendLine( "return InsertSign_Sync(filePath, license);" );
                sbJs.AppendLine( "};" );


                // This wrapper does not return OnlySign_Sync's result, so callers always get
                // undefined.
                sbJs.AppendLine( parent.ID + "_OnlySign_Sync = function(filePath, license) {" );
                sbJs.AppendLine( "OnlySign_Sync(filePath, license);" );
                sbJs.AppendLine( "};" );

                sbJs.AppendLine( parent.ID + "_BZT_Sign = function(license, action) {" );
                sbJs.AppendLine( "return BZT_Sign(license, action);" );
                sbJs.AppendLine( "};" );


                

                sbJs.AppendLine( parent.ID + "_BZT_InsertSign = function(page, license, action) {" );
                sbJs.AppendLine( "return BZT_InsertSign(page, license, action);" );
                sbJs.AppendLine( "};" );

                sbJs.AppendLine( parent.ID + "_BZT_multiSign = function(fileList,license) {" );
                sbJs.AppendLine( "return BZT_multiSign(fileList, license);" );
                sbJs.AppendLine( "};" );

                



                sbJs.AppendLine( parent.ID + "_SignForVerify_Sync = function(filePath) {" );
                sbJs.AppendLine( "return SignForVerify_Sync(filePath);" );
                sbJs.AppendLine( "};" );



                sbJs.AppendLine( parent.ID + "_IsFileHasSeal = function (filePath, license) {" );
                sbJs.AppendLine( "if(filePath == '') return false;" );
                sbJs.AppendLine( "return IsFileHasSeal(filePath,license);" );
                sbJs.AppendLine( "};" );

                sbJs.AppendLine( parent.ID + "_AddAuthInfo = function (authList) {" );
                sbJs.AppendLine( "return AddAuthInfo(authList);" );
                sbJs.AppendLine( "};" );

                sbJs.AppendLine( parent.ID + "_GetPdfType = function () {" );
                sbJs.AppendLine( "return \"38\";" );
                sbJs.AppendLine( "};" );

                sbJs.AppendLine( parent.ID + "_SaveSlidesAsImages = function(slidesPath,width,height,format) {" );
                sbJs.AppendLine( "return SaveSlidesAsImages(slidesPath,width,height,format);" );
                sbJs.AppendLine( "};" );

                sbJs.AppendLine( parent.ID + "_OpenSlides = function(slidesPath) {" );
                sbJs.AppendLine( "return OpenSlides(slidesPath);" );
                sbJs.AppendLine( "};" );

                sbJs.AppendLine( parent.ID + "_PrintSlides = function() {" );
                sbJs.AppendLine( "return PrintSlides();" );
                sbJs.AppendLine( "};" );

                sbJs.AppendLine( parent.ID + "_SetPrinter = function() {" );
                sbJs.AppendLine( "return SetPrinter();" );
                sbJs.AppendLine( "};" );

                return sbJs.ToString();
            }

            /// <summary>
            /// 文件中是否有印章
            /// </summary>
            /// <param name="PDFPath"></param>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool HasSeal( string PDFPath )
            {
                // Reads the file as text line by line and returns true at the first line that
                // starts exactly with "<SignID>"; a line with leading spaces does not match. An
                // unreadable or missing file returns false, and the reader is closed in finally.
                bool binfo = false;

                StreamReader sFileContent = null;

                string strLine;

                try
                {

                    sFileContent = new StreamReader( PDFPath );

                    while ( (strLine = sFileContent.ReadLine()) != null )
                    {

                        if ( strLine.StartsWith( "<SignID>" ) )
                        {


                            binfo = true;

                            break;

                        }

                    }

                    return binfo;

                }
                catch
                {

                    return false;

                }
                finally
                {

                    if ( sFileContent != null ) sFileContent.Close();

                    sFileContent = null;


                }

            }

            /// <summary>
            /// 读取印章信息
            /// </summary>
            /// <param name="idx"></param>
            /// <param name="strLicenseKey"></param>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public String GetImgStr( Int32 idx, String strLicenseKey )
            {
                // The form is shown at (-10000, -10000) and kept out of the taskbar, so hosting
                // the control produces no visible window.
                Form Fm = new Form();

                Fm.Visible = true;

                Fm.Location = new System.Drawing.Point( -10000, -10000 );

                Fm.ShowInTaskbar = false;

                Fm.Size = new System.Drawing.Size( 500, 500 );

                AxOCXTOCHENLib.AxOcxToChen ocx = null;

                try
                {
                    ocx = new AxOCXTOCHENLib.AxOcxToChen();

                    ocx.Location = new System.Drawing.Point( -22000, -22000 );

                    ocx.Dock = DockStyle.Fill;

                    ocx.Location = new System.Drawing.Point( 0, 0 );

                    ocx.Name = "axOcxToChen";

                    Fm.Controls.Add( ocx );

                    // The license is added only when it is non-empty; otherwise ReadSealInfo runs
                    // without one.
                    if ( !string.IsNullOrEmpty( strLicenseKey ) )
                    {
                        ocx.XSAddAboutLicense( strLicenseKey );
                    }

                    string str = ocx.ReadSealInfo();

                    // Null and empty results are both normalized to "", as is any exception, so
                    // callers cannot tell an empty result from a failure.
                    if ( string.IsNullOrEmpty( str ) )
                    {

                        return "";

                    }

                    return str;
                }

                catch ( Exception )
                {

                    return "";

                }
                finally
                {

                    // Both the form and the control are disposed on every path, including the
                    // early returns.
                    if ( Fm != null ) Fm.Dispose();

                    if ( ocx != null ) ocx.Dispose();

                    Fm = null;

                    ocx = null;


                }


            }

            /// <summary>
            /// 读取印章数量
            /// </summary>
            /// <param name="strLicenseKey"></param>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Int32 GetImgCnt( String strLicenseKey )
            {
                // Counts entries by splitting GetImgStr's result on '|': "a|b|c" gives 3, "a"
                // gives 1 and "" gives 0. A trailing separator adds an empty entry, so "a|" gives
                // 2. idx is always 0, and every call creates a new control.
                String innerstr;

                innerstr = GetImgStr( 0, strLicenseKey );


                if ( string.IsNullOrEmpty( innerstr ) )
                    return 0;


                return Regex.Split( innerstr, @"\|" ).Length;
            }

            /// <summary>
            /// 检验印章有效性
            /// </summary>
            /// <param name="pdfPath"></param>
            /// <param name="pin"></param>
            /// <param name="LicenseKey"></param>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool SignCheck( string pdfPath, string pin, string LicenseKey )
            {


                // The form is made borderless, placed off-screen at (-12000, -12000) and shown
                // without a taskbar entry before the control is added.
                Form ctl = new Form();
                ctl.FormBorderStyle = FormBorderStyle.None;
                ctl.AutoSize = true;
                ctl.Location = new Point( -12000, -12000 );
                ctl.Visible = false;
                ctl.StartPosition = FormStartPosition.Manual;
                ctl.ShowInTaskbar = false;
                ctl.Visible = true;//关键代码解决加载问题

                try
                {
                    AxXSPDFComSDKEpUDLib.AxActiveX axActiveX1 = new AxXSPDFComSDKEpUDLib.AxActiveX();

                    axActiveX1.Location = new Point( 0, 0 );

                    axActiveX1.Name = "axActiveX1";

                    ctl.Controls.Add( axActiveX1 );

                    string licenseKey = LicenseKey;
                    // Unlocks the control, sets layout design mode "1" and adds the caller's
                    // license, all before the file is opened.
                    axActiveX1.UnLockActiveX( "sdk.user@licensing.example", "<XSPDF_UNLOCK_KEY>" );

                    axActiveX1.XS_API_SetLayeoutDesignMode( "1" );

                    axActiveX1.FX_SignPDF_AddAboutLicense( licenseKey );

                    // Returns false at the first failing step: the file does not open, no "SEAL"
                    // signature can be added with the given pin, or the signature count stays 0.
                    if ( axActiveX1.OpenFile( pdfPath, "" ) == false ) return false;

                    if ( axActiveX1.AddSignatureFromSearchType( "SEAL", 0, pin ) == false ) return false;

                    if ( axActiveX1.GetCurrentSignatureCount() > 0 ) return true;

                    return false;

                }
                catch ( Exception e )
                {
                    e.StackTrace.ToString();
                    // Any exception returns false. The form disposed in finally also disposes the
                    // control added to it.
                    return false;
                }
                finally { ctl.Dispose(); }

            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Dictionary<string, string> T_PDFSignInfo()
            {
                // CF_SIGN_SERIES_DIR supplies the seal library entry and the cache entry is always
                // empty; a new dictionary is built on each call.
                return new Dictionary<string, string>() { { "SealLibFile", CF_SIGN_SERIES_DIR }, { "SignCacheFile", "" } };
            }

            /// <summary>
            /// 获取签名证书到期日
            /// </summary>
            /// <param name="strLic"></param>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public String GetQZEndTime( String strLic )
            {
                CertificateLib.CertificateXClass oCert = null;

                CertificateLib.CertificateCollectionXClass pCertCollect = null;

                try
                {
                    // Loads the user's certificates quietly, filtered by key usage and issuer, and
                    // returns the NotAfterSystemTime of the chosen one. No matching certificate,
                    // or any exception, gives "".
                    pCertCollect = new CertificateLib.CertificateCollectionXClass();


                    if ( oCert == null )
                    {
                        // 装入用户证书
                        pCertCollect.Quiet = 1;

                        string bzt = ConfigurationManager.AppSettings["isAlvorioElite"];

                        // CryptoInterface is 1 only when the isAlvorioElite setting is exactly
                        // "1"; a missing, empty or other value selects 3.
                        if ( !string.IsNullOrEmpty( bzt ) && bzt == "1" )
                            pCertCollect.CryptoInterface = 1;
                        else
                            pCertCollect.CryptoInterface = 3;

                        pCertCollect.ProviderModuleName = LIB_Sign_NAME;//Ca client

                        pCertCollect.CF_KeyUsage = 0x20;

                        pCertCollect.CF_Issuer_Contains = "CEPRI";

                        int nCount = pCertCollect.Load();

                        if ( nCount == 0 )
                        {
                            return "";
                        }
                        else
                        {

                            // A single match is used directly; with several matches, the choice
                            // comes from SelectCertificateDialog.
                            if ( nCount == 1 )
                                oCert = (CertificateLib.CertificateXClass)pCertCollect.GetAt( 0 );
                            else
                                oCert = (CertificateLib.CertificateXClass)pCertCollect.SelectCertificateDialog();

                        }

                    }
                    return (oCert.NotAfterSystemTime);

                }
                catch ( Exception )
                {
                    return "";
                }
                finally
                {

                    if ( oCert != null ) oCert = null;

                    if ( pCertCollect != null ) pCertCollect = null;

                }


            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public StringBuilder CreateJSObject()
            {
                return new StringBuilder();
            }
        }
    }
}
