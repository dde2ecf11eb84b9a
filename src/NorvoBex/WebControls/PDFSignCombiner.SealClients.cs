/*
 * Applies a list of seal or signature entries to a PDF on disk, with several interchangeable
 * routes that each return true or false: merging XML entries into a working copy, numbered
 * commands sent through InternalCmd, reflection into an EpClient type loaded from the "Control"
 * assembly, a remote HTTP service named in configuration, native EDCCom calls, and
 * PDFSerSign.MergeSeal. Every route walks the entries in order against the same path, so each
 * entry acts on the file as the earlier entries left it. Success is mostly judged from the status
 * code of the last entry handled, and the code that means success differs by route: 1 for
 * InternalCmd, 200 for the remote service, and 0 for the others. Failures are reported through Log
 * with messages from GlobalStringManager or ResourceStrings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using Newtonsoft.Json.Linq;


namespace NorvoBex.WebControls
{

    public partial class PDFSignCombiner
    {
        #region 合并签章信息文件

        /// <summary>
        /// 用于pdf签章，按签章xml信息逐一合并签章
        /// </summary>
        /// <param name="orgdocfile1">被签章的PDF文档所在路径</param>
        /// <param name="sigInfos">签章信息xml列表</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool MergeSignXmlFiles(string orgdocfile1, List<string> sigInfos)
        {
            this.Log(LogLevel.Info, GlobalStringManager.GetString("signPdf_PdfPath") + orgdocfile1);
            // With an empty list the loop never runs, so ret stays false even though the working
            // copy is still made and copied back.
            bool ret = false;
            // This is the folder that holds the PDF.
            string sealPath = Path.GetDirectoryName(orgdocfile1);
            try
            {

                // Each entry is parsed as its own XML document. A missing QianMingInfo, pageNo or
                // orgDoctype element throws, and that abandons the remaining entries.
                // The working copy orgPdf.pdf is made from the original once; every merge adds its
                // seal to it.
                File.Copy(orgdocfile1, sealPath + "\\orgPdf.pdf", true);
                foreach (var item in sigInfos)
                {
                    // Malformed XML throws here, and so does a non-numeric pageNo or orgDoctype in
                    // the Convert.ToInt32 calls below; the outer catch turns any of these into a
                    // false result.
                    XmlDocument xml = ConvertStringToXmlDocument(item);
                    var sealInfo = xml.GetElementsByTagName("QianMingInfo")[0].InnerText;
                    var signPageNo = xml.GetElementsByTagName("pageNo")[0].InnerText;
                    var orgDoctype = xml.GetElementsByTagName("orgDoctype")[0].InnerText;
                    // The same 1.pdf file in the PDF's folder is reused for every entry, so each
                    // entry's seal text replaces the previous one before the merge call reads it.
                    string savePath = sealPath + "\\1.pdf";

                    // Both placeholder markers are removed so that only the seal content between
                    // them is written to 1.pdf.
                    sealInfo = sealInfo.Replace("<#DocSealPosfix#>", "").Replace("<#DocSealPrefix#>", "");
                    // Opening with append set to false truncates 1.pdf, and Close flushes the text
                    // before XS_API_MergeSignature reads the file.
                    StreamWriter sw = new StreamWriter(savePath, false);
                    sw.Write(sealInfo);
                    sw.Close();
                    // The first entry that fails ends the list; the seals merged before it are kept.
                    ret = XS_API_MergeSignature(orgdocfile1, savePath, Convert.ToInt32(signPageNo), sealPath + "\\orgPdf.pdf", Convert.ToInt32(orgDoctype)); 
                    this.Log(LogLevel.Info, GlobalStringManager.GetString("signPdf_PdfSigner") + ret);
                    // ret already holds the failed entry's false value, and it becomes the
                    // method's result after the copy-back below.
                    if (!ret)
                    {
                        break;
                    }
                }
                // The working copy is written back over the original only after all entries have
                // run.
                File.Copy(sealPath + "\\orgPdf.pdf", orgdocfile1, true);
                // Both temporary files are removed only on the normal path; an exception jumps
                // straight to the catch.
                File.Delete(sealPath + "\\orgPdf.pdf");
                File.Delete(sealPath + "\\1.pdf");
                return ret;

            }
            catch (Exception e)
            {
                // The full exception text and its stack trace are logged, and every failure inside
                // the try is reported to the caller only as false.
                Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfPathProcessError") + e.ToString() + "  " + e.StackTrace);
                return false;
            }
        }

        #endregion

		/// <summary>
		/// Xml字符串转XmlDocument
		/// </summary>
		/// <param name="xmlString"></param>
		/// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public XmlDocument ConvertStringToXmlDocument(string xmlString)
		{
			// LoadXml parses the whole string at once and throws XmlException on malformed input,
			// leaving the caller to handle it.
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlString);
			return xmlDocument;
		}

        #region 控件命令签章

		/// <summary>
		/// 通过签章控件命令签章
		/// </summary>
		/// <param name="orgdocfile1"></param>
		/// <param name="sigInfos"></param>
		/// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ExecuteSignCommands(string orgdocfile1, List<string> sigInfos)
        {
            try
            {
                // result keeps only the code of the last non-empty entry; if every entry is empty,
                // it stays 0 and the method returns false.
                int result = 0;
                if (File.Exists(orgdocfile1))
                {
                    foreach (string sigInfo in sigInfos)
                    {
                        if (sigInfo.Length != 0)
                        {
                            Log(LogLevel.Debug, GlobalStringManager.GetString("signPdf_sigInfoTask") + sigInfo);

                            // The branch is chosen by substring. An entry containing both markers
                            // takes the NoLoginImg branch, because that check runs first.
                            if (sigInfo.Contains("NoLoginImg"))
                            {
                                // The value returned by command 500001 is passed as the handle
                                // argument to the three commands that follow, and the last of
                                // them, 500003, is given the same file path.
                                IntPtr intPtr = new IntPtr(InternalCmd(500001, 0, orgdocfile1, "", null));
                                InternalCmd(500006, intPtr.ToInt32(), "pos_page_width", "0", null);
                                // The status kept for this entry comes from the 500008 call, not
                                // from the 500003 call after it.
                                result = InternalCmd(500008, intPtr.ToInt32(), "pos_b64_value", sigInfo, null);
                                InternalCmd(500003, intPtr.ToInt32(), orgdocfile1, "", null);
                            }
                            else if (sigInfo.Contains("formartIndex"))
                            {
                                IntPtr intPtr = new IntPtr(InternalCmd(500001, 0, orgdocfile1, "", null));
                                InternalCmd(500006, intPtr.ToInt32(), "pos_page_width", "0", null);
                                // Only the text before the first '@' is sent. For example,
                                // "formartIndex=2@abc" sends "formartIndex=2", and an entry with
                                // no '@' is sent whole.
                                result = InternalCmd(500008, intPtr.ToInt32(), "pos_formartIndex_value", sigInfo.Split('@')[0].ToString(), null);
                                InternalCmd(500003, intPtr.ToInt32(), orgdocfile1, "", null);
                            }
                            else
                            {
								// Entries with neither marker go, together with the path, to
								// command 930188 with a handle of 0.
								result = InternalCmd(930188, 0, sigInfo, orgdocfile1, null);
                            }
                            
                            Log(LogLevel.Debug, GlobalStringManager.GetString("signPdf_PdfSigner") + result);
                        }
                    }
                    // Only a final code of 1 counts as success, so an earlier failure is hidden if
                    // a later entry returns 1.
                    if (result == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfPathNonExistent"));
                    return false;
                }
            }
            catch (Exception e)
            {
                Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfPathProcessError") + e.ToString() + "  " + e.StackTrace);
                return false;
            }
        }

		/// <summary>
		/// 通过签章控件命令设置签章位置后签章
		/// </summary>
		/// <param name="orgdocfile1"></param>
		/// <param name="sigInfos"></param>
		/// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ApplySignCommands(string orgdocfile1, List<string> sigInfos)
        {
            try
            {
                // As in ExecuteSignCommands, an empty list or a list of only empty strings leaves
                // result at 0, which gives false.
                int result = 0;
                if (File.Exists(orgdocfile1))
                {
                    foreach (string sigInfo in sigInfos)
                    {
                        if (sigInfo.Length != 0)
                        {
                            Log(LogLevel.Debug, GlobalStringManager.GetString("signPdf_sigInfoTask") + sigInfo);

                            // Every non-empty entry gets its own handle and the full command
                            // sequence; no entry is routed by its contents.
                            int handle = InternalCmd(500001, 0, orgdocfile1, "", null);
                            InternalCmd(500006, handle, "pos_page_width", "0", null);
                            // This extra 500008 call sends a fixed pair of resource strings before
                            // the entry itself is sent.
                            InternalCmd(500008, handle, ResourceStrings.StringLookup.R8Cb3r2Forv(1812590), ResourceStrings.StringLookup.R8Cb3r2Forv(1812634), null);
                            // This code is overwritten by the 930188 call after the 500003 step,
                            // so only the 930188 result reaches the final check.
                            result = InternalCmd(500008, handle, "pos_formartIndex_value", sigInfo, null);
                            InternalCmd(500003, handle, orgdocfile1, "", null);
                            result = InternalCmd(930188, 0, sigInfo, orgdocfile1, null);

                            Log(LogLevel.Debug, GlobalStringManager.GetString("signPdf_PdfSigner") + result);
                        }
                    }
                    // Success again means the last entry's 930188 call returned 1.
                    if (result == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfPathNonExistent"));
                    return false;
                }
            }
            catch (Exception e)
            {
                Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfPathProcessError") + e.ToString() + "  " + e.StackTrace);
                return false;
            }
        }

        #endregion

        #region 反射调用印章客户端签章

        /// <summary>
        /// 反射调用印章客户端签章方法
        /// </summary>
        /// <param name="orgdocfile1"></param>
        /// <param name="sigInfos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool InvokeSealMethod(string orgdocfile1, List<string> sigInfos)
        {
            // The base folder is the web application root when running inside an HTTP request, and
            // the Windows Forms startup folder otherwise.
            string rrsaDll = "";
            if (HttpContext.Current != null)
            {
                rrsaDll = HttpContext.Current.Server.MapPath("/");
            }
            else
            {
                rrsaDll = Application.StartupPath;
            }
            // Finding rsa.dll under Control only gates the call. Assembly.Load("Control") below
            // resolves the assembly by name through normal probing, not from this path.
            if (File.Exists(rrsaDll + "\\Control\\rsa.dll"))
            {

                System.Reflection.Assembly asm = System.Reflection.Assembly.Load("Control");
                Type ht = asm.GetType("Alvorio.WebControl.Control.EpClient");
                MethodInfo MethodSeal = ht.GetMethod("PdfDiscernPos");
                // One EpClient instance is created and reused for every entry.
                object obj = Activator.CreateInstance(ht);
                // result starts at 1, a failure code on this route, so an empty list returns
                // false.
                int result = 1;
                if (File.Exists(orgdocfile1))
                {
                    foreach (string item in sigInfos)
                    {
                        // An exception for one entry is logged and the loop moves on, and result
                        // keeps the code from the last entry that completed.
                        try
                        {
                            Log(LogLevel.Debug, GlobalStringManager.GetString("signPdf_sigInfoTask") + item);
                            // PdfDiscernPos gets the PDF path, an empty string, the entry, and the
                            // same PDF path again. Its int result is 0 on success.
                            result = (int)MethodSeal.Invoke(obj, new object[] { orgdocfile1, "", item, orgdocfile1 });
                        }
                        catch (System.Exception ex)
                        {
                            Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfProcessError") + ex.ToString());
                        }
                    }
                    Log(LogLevel.Debug, GlobalStringManager.GetString("signPdf_PdfSigner") + result);
                    // Only a final code of 0 means success.
                    if (result == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfPathNonExistent"));
                    return false;
                }
            }
            else
            {
                Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfDll"));
                return false;
            }
        }

        /// <summary>
        /// 反射调用印章客户端签章方法，签章信息为base64编码
        /// </summary>
        /// <param name="orgdocfile1"></param>
        /// <param name="sigInfos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool InvokeSealMethodBase64(string orgdocfile1, List<string> sigInfos)
        {
            string mPath = "";
            string sealInfo = "";
            if (HttpContext.Current != null)
            {
                mPath = HttpContext.Current.Server.MapPath("/");
            }
            else
            {
                mPath = Application.StartupPath;
            }
            // The presence check uses a path suffix taken from the resource strings, not the
            // hard-coded Control\rsa.dll path used by the other two reflection routes.
            if (File.Exists(mPath + ResourceStrings.StringLookup.R8Cb3r2Forv(1813062)))
            {

                System.Reflection.Assembly asm = System.Reflection.Assembly.Load("Control");
                Type ht = asm.GetType("Alvorio.WebControl.Control.EpClient");
                MethodInfo MethodSeal = ht.GetMethod("PdfDiscernPos");
                object obj = Activator.CreateInstance(ht);
                int result = 1;
                if (File.Exists(orgdocfile1))
                {
                    foreach (string item in sigInfos)
                    {
                        try
                        {
                            Log(LogLevel.Debug, GlobalStringManager.GetString("signPdf_sigInfoTask") + item);
                            // The entry is trimmed, and three replacements taken from the resource
                            // strings are applied before Base64 decoding.
                            string base64Str = item.Trim().Replace(ResourceStrings.StringLookup.R8Cb3r2Forv(86984), "").Replace(ResourceStrings.StringLookup.R8Cb3r2Forv(83048), "").Replace(ResourceStrings.StringLookup.R8Cb3r2Forv(82242), ResourceStrings.StringLookup.R8Cb3r2Forv(1372172));
                            // The text is padded to a multiple of four with '='. For example, a
                            // 10-character string has 10 % 4 = 2, so it is padded to 12 characters
                            // with two '='.
                            if (base64Str.Length % 4 > 0)
                            {
                                base64Str = base64Str.PadRight(base64Str.Length + 4 - base64Str.Length % 4, '=');
                            }
                            byte[] outputb = Convert.FromBase64String(base64Str);
                            // Encoding.Default is the system ANSI code page on .NET Framework, so
                            // the decoded text depends on the machine's locale.
                            string orgStr = Encoding.Default.GetString(outputb);
                            sealInfo = orgStr;
                            result = (int)MethodSeal.Invoke(obj, new object[] { orgdocfile1, "", orgStr, orgdocfile1 });
                            // A code of 0 on the first attempt ends the work for this entry, and
                            // the retry below is skipped.
                            if (result == 0)
                            {
                                continue;
                            }
                            // On failure a fixed resource string is appended to the decoded text,
                            // and the method is called once more. The retry's code becomes result.
                            sealInfo += ResourceStrings.StringLookup.R8Cb3r2Forv(82950);
                            result = (int)MethodSeal.Invoke(obj, new object[] { orgdocfile1, "", sealInfo, orgdocfile1 });
                        }
                        catch (Exception e)
                        {
                            Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfProcessError") + e.ToString());
                        }
                    }
                    Log(LogLevel.Debug, GlobalStringManager.GetString("signPdf_PdfSigner") + result);
                    if (result == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfPathNonExistent"));
                    return false;
                }
            }
            else
            {
                Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfDllError"));
                return false;
            }

        }

        /// <summary>
        /// 反射调用程序集所在目录下的印章客户端签章方法，签章信息为base64编码
        /// </summary>
        /// <param name="orgdocfile1"></param>
        /// <param name="sigInfos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool InvokeSealMethodFromAssemblyDir(string orgdocfile1, List<string> sigInfos)
        {
            // The base folder is the directory of the assembly that contains this class, so it
            // does not depend on HTTP context or the startup path.
            string dllpath = GetType().Assembly.Location;
            dllpath = Path.GetDirectoryName(dllpath);
            if (File.Exists(dllpath + "\\Control\\rsa.dll"))
            {

                System.Reflection.Assembly asm = System.Reflection.Assembly.Load("Control");
                Type ht = asm.GetType("Alvorio.WebControl.Control.EpClient");
                MethodInfo MethodSeal = ht.GetMethod("PdfDiscernPos");
                object obj = Activator.CreateInstance(ht);
                int result = 1;
                if (File.Exists(orgdocfile1))
                {
                    foreach (string item in sigInfos)
                    {
                        try
                        {
                            // Unlike the previous method, the entry is decoded as is, with no
                            // trimming or padding, so malformed Base64 throws FormatException and
                            // the entry is skipped by the catch.
                            byte[] outputb = Convert.FromBase64String(item);
                            string orgStr = Encoding.Default.GetString(outputb);
                            result = (int)MethodSeal.Invoke(obj, new object[] { orgdocfile1, "", orgStr, orgdocfile1 });
                        }
                        catch (Exception e)
                        {
                            Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfProcessError") + e.ToString());
                        }
                    }
                    Log(LogLevel.Debug, GlobalStringManager.GetString("signPdf_PdfSigner") + result);
                    if (result == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfPathNonExistent"));
                    return false;
                }
            }
            else
            {
                Log(LogLevel.Error, GlobalStringManager.GetString("signPdf_PdfDll"));
                return false;
            }

        }

        #endregion

        #region server端调用远程签章程序进行pdf签章

        /// <summary>
        /// 向远程签章程序发送POST请求
        /// </summary>
        /// <param name="pdfpath">远程签章程序地址</param>
        /// <param name="signstr">请求数据</param>
        /// <returns>远程签章程序返回的响应值</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string PostJson(string pdfpath, string signstr)
        {
            // ContentLength is set from the UTF-8 byte count, not the character count, so
            // multi-byte text is measured correctly.
            byte[] data = Encoding.UTF8.GetBytes(signstr);

            //使用POST方式  
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(pdfpath);
            request.Method = "POST"; //POST  
            // The body is sent as a form-encoded string built by the caller, even though the
            // method name says JSON; the response is what gets parsed as JSON.
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = data.Length;
            //构造数据写入流  
            Stream myRequestStream = request.GetRequestStream();
            myRequestStream.Write(data, 0, data.Length);
            myRequestStream.Close();
            //发送请求  
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

            // The whole response body is returned as a UTF-8 string.
            return sr.ReadToEnd();
        }

        /// <summary>
        /// 将base64内容写入文件
        /// </summary>
        /// <param name="base64Str"></param>
        /// <param name="pdfFilePath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SaveBase64File(string base64Str, string pdfFilePath)
        {
            // Any failure, including invalid Base64 or an I/O error, is swallowed and reported
            // only as false.
            bool ret = false;
            try
            {
                MemoryStream ms = new MemoryStream(Convert.FromBase64String(base64Str));
                // OpenOrCreate does not truncate an existing file. The only caller passes a new
                // GUID-based path, so the file is created fresh.
                FileStream fs = new FileStream(pdfFilePath, FileMode.OpenOrCreate, FileAccess.Write);
                Byte[] bt = ms.ToArray();
                fs.Write(bt, 0, bt.Length);
                fs.Close();
                ret = true;

            }
            catch (System.Exception)
            {
            }
            return ret;
        }

        /// <summary>
        /// 调用远程签章服务签章
        /// </summary>
        /// <param name="pdfFilePath"></param>
        /// <param name="sigInfos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ConvertWithRemoteService(string pdfFilePath, List<string> sigInfos)
        {
            // -1 is the result when the list is empty, and it leads to false.
            int result = -1;
            string online_url = ConfigurationManager.AppSettings["PdfSignCombinerUrl"];
            if (string.IsNullOrEmpty(online_url))
            {
                // A missing setting throws to the caller instead of returning false.
                throw new Exception("web.config中未找到PdfSignCombinerUrl配置项");
            }
            if (!File.Exists(pdfFilePath))
            {
                Log(LogLevel.Error, "pdf不存在");
                return false;
            }
            foreach (string sig in sigInfos)
            {

                string pdfXyBase64 = "";
                // The PDF is read again for every entry, so each request carries the file with all
                // seals merged so far.
                using (FileStream fs = new FileStream(pdfFilePath, FileMode.Open))
                {
                    byte[] btyes = new byte[fs.Length];
                    fs.Read(btyes, 0, btyes.Length);
                    pdfXyBase64 = Convert.ToBase64String(btyes);

                    fs.Close();

                }

                // A GUID suffix gives each response its own temporary file next to the PDF.
                string onlinePdfTempPath = pdfFilePath + "." + System.Guid.NewGuid().ToString();

                // The form has the entry in orgdocfile2, the Base64 PDF in orgdocfile1, and
                // action=MergeSeal. Both values are URL-encoded, because Base64 contains '+', '/'
                // and '='.
                string data = "orgdocfile2=" + WebUtility.UrlEncode(sig) + "&orgdocfile1=" + WebUtility.UrlEncode(pdfXyBase64) + "&action=MergeSeal";

                // The response must be JSON with a numeric "code" field. A missing field or a
                // non-JSON body throws to the caller.
                JObject retJobj = JObject.Parse(PostJson(online_url, data));
                string retCodeStr = retJobj["code"].ToString();

                if (Convert.ToInt32(retCodeStr) == 200)
                {
                    string frodSealDatastr = retJobj["frodSealData"].ToString();
                    if (SaveBase64File(frodSealDatastr, onlinePdfTempPath))
                    {
                        // result becomes 200 only after the returned file has been saved, so the
                        // final check sees success only when every entry completed this step.
                        result = Convert.ToInt32(retCodeStr);
                        //用签章后的文件覆盖原pdf
                        File.Copy(onlinePdfTempPath, pdfFilePath, true);
                        File.Delete(onlinePdfTempPath);
                    }
                    else
                    {
                        // -100 marks a failure to save the returned file, as distinct from the
                        // service's own error codes.
                        result = -100;
						this.Log(LogLevel.Warn, "pdf签章失败:" + result);
                        break;
                    }
                }
                else
                {
                    // A non-200 response stops the loop with that code as the result.
                    result = Convert.ToInt32(retCodeStr);
                    break;
                }

            }
            if (result == 200)
            {
                return true;
            }
            Log(LogLevel.Warn, "pdf签章失败:" + result);
            return false;
        }

        #endregion

        #region 调用EDCCom签章

        /// <summary>
		/// 调用EDCCom逐一签章
		/// </summary>
		/// <param name="orgdocfile1"></param>
		/// <param name="sigInfos"></param>
		/// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SealWithEdcCom(string orgdocfile1, List<string> sigInfos)
        {
			bool ret=false;
			// Callers that lock the same syncLock object run this body one at a time, and the
			// finally block always releases the lock.
			object o= syncLock;
			System.Threading.Monitor.Enter(o);
			try
			{
				string sigMothed = "";        //当前印章的类型

                if (File.Exists(orgdocfile1))
                {
					//获取pdf的加密方式
					Log(LogLevel.Debug, "签章pdf的路径为" + orgdocfile1);

					FileStream fs = null;
					BinaryReader r = null;
					try
					{
						fs = new FileStream(orgdocfile1, FileMode.Open, FileAccess.Read);
						r = new BinaryReader(fs);
						// The first two bytes are appended as decimal numbers. For example, bytes
						// 48 and 50 give "48" + "50" = "4850", which selects the .pdf branch
						// below, while bytes 37 and 80 give "3780", which selects .p7b.
						for (int i = 0; i < 2; i++)
						{
							sigMothed += r.ReadByte();
						}
					}
					catch (Exception)
					{
						// After a read failure, sigMothed holds whatever was read before the
						// error, and the loop still runs and takes the .p7b branch.
						Log(LogLevel.Error, "读取pdf文件失败！");
						ret = false;
					}
					if (r != null)
					{
						r.Close();
					}
					if (fs != null)
					{
						fs.Close();
					}

					Log(LogLevel.Debug, "当前印章算法分类：" + sigMothed);

                    foreach (string item in sigInfos)
                    {
						string sigFileOut = "";
						Log(LogLevel.Debug, "签章信息：" + item);

						// Each entry gets a fresh GUID base name in the PDF's folder for its input
						// copy, its signature-info file and its output.
						string newPath = Guid.NewGuid().ToString();
						string orgdocfileTemp = Path.GetDirectoryName(orgdocfile1);
						if (sigMothed == "4850")
						{
							sigFileOut = orgdocfileTemp + "\\" + newPath + ".pdf";
							File.Copy(orgdocfile1, sigFileOut, true);
						}
						else
						{
							sigFileOut = orgdocfileTemp + "\\" + newPath + ".p7b";
							File.Copy(orgdocfile1, sigFileOut, true);
						}
						Log(LogLevel.Debug, "被签章pdf的路径为：" + sigFileOut);

						//用户签章信息写入文件
						string sigatureinfoPath = orgdocfileTemp + "\\" + newPath + "sigatureinfo.Xml";
						// Each entry must be Base64. Invalid input throws here, and the exception
						// passes through the finally block to the caller.
						byte[] outputb = Convert.FromBase64String(item);

						// CreateNew throws if the file already exists; the GUID name keeps it
						// unique.
						FileStream fileStream = new FileStream(sigatureinfoPath, FileMode.CreateNew, FileAccess.Write);
						BinaryWriter binaryWriter = new BinaryWriter(fileStream);
						binaryWriter.Write(outputb, 0, outputb.Length);
						binaryWriter.Close();
						fileStream.Close();

                        // The extension is taken from the second dot-separated part of the file
                        // name. The GUID has no dots, so this is always ".pdf" or ".p7b".
                        string sigImgType = "." + Path.GetFileName(sigFileOut).Split(new char[] { '.' })[1].ToLower().ToString();
						// In the .pdf branch this names the same file as the input copy, so
						// Com_PdfCom writes its output to the path it reads from.
						string signpdffilepath = orgdocfileTemp + "\\\\" + newPath + ".pdf";
						//逐一调用EDCCom，执行签章
						uint temp = 0;
						if (sigImgType.Equals(".pdf"))
						{
							temp = EDCCom.Com_PdfCom(sigFileOut, sigatureinfoPath, signpdffilepath);
						}
						else
						{
							temp = EDCCom.Com_EdcCom(sigFileOut, sigatureinfoPath, signpdffilepath);
						}

						Log(LogLevel.Debug, "返回码为：" + temp);

						// A code of 0 copies the output over the original, so the next entry signs
						// the updated file. ret reflects only the last entry.
						if (temp == 0)
						{
							File.Copy(signpdffilepath, orgdocfile1, true);
							ret = true;
						}
						else
						{
							ret = false;
						}
                    }
				}
				else
				{
					Log(LogLevel.Error, "pdf文件不存在");
					ret = false;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(o);
			}
			return ret;
        }
        #endregion

		#region 合并印章

        /// <summary>
        /// 逐一合并印章
        /// </summary>
        /// <param name="orgdocfile1"></param>
        /// <param name="sigInfos"></param>
        /// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private bool MergeSeals(string orgdocfile1, List<string> sigInfos)
        {
			if (File.Exists(orgdocfile1))
            {
				// count starts at 1, so an empty list returns false.
				int count = 1;
                foreach (string item in sigInfos)
                {
                    Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1813996) + item);
					// Each call receives the same path, so seals build up in the file. Only the
					// last call's code is checked, and 0 means success.
					count = PDFSerSign.MergeSeal(orgdocfile1, item);
                }
				if (count == 0)
				{
					return true;
				}
				Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1814032) + count);
				return false;
			}
			else
			{
				Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1814066));
				return false;
			}
        }
        #endregion
    }
}
