/*
 * Signs, seals or merges signature data into a PDF on disk, each through a different external
 * component: a signing assembly loaded by reflection, a keyword seal COM client, a server
 * signature COM object, and a late-bound COM requester. Every routine takes the document path plus
 * a list of entries whose fields are separated by '★', and the positions of those fields differ
 * per routine. The work is done on a copy in the same directory as the document. The result is
 * copied back over, or written into, the original path. No state is shared between the methods,
 * since each creates its own component objects. Most of the work runs inside try blocks that log
 * failures and return false, or an empty string for the hash.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Security.Cryptography;
using System.Data;
using System.IO;
using System.Text;
using System.Configuration;
using AUTOSEALCOMCLTLib;

using System.Web.Services;
using System.Web.UI.WebControls;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using XSServerSignatureLib;
using System.Reflection;


namespace NorvoBex.WebControls
{
    public partial class PDFSignCombiner
    {
        #region 基于SignetCOMDll 密签PDF文档
        /// <summary>
        /// 基于SignetCOMDll 密签PDF文档
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="p_ls_content"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool ApplySignatureViaAssembly(string filename, List<string> p_ls_content)
        {
            //输出的PDF文件地址
            string m_Content = Guid.NewGuid().ToString();
            // The temporary output sits next to the input under a fresh GUID name, for example
            // "D:\doc\a.pdf" gives "D:\doc\<guid>.pdf".
            string filepath = Path.GetDirectoryName(filename) + "\\" + m_Content + ".pdf";

            FileStream fsSealDoc = null;
            // The stream is created before the try block and handed to the signing assembly as its
            // output target. It must be closed in the finally block before File.Copy reads the
            // temporary file back.
            fsSealDoc = new FileStream(filepath, FileMode.Create, FileAccess.ReadWrite);

            #region 已有签名
            string signData = "";
            string signType = "";
            string CertBase64 = "";
            // Each entry holds signature data, signature type and certificate in fields 0, 1 and
            // 2. Only the last entry's values survive the loop, and an empty list leaves all three
            // as empty strings.
            foreach (string str in p_ls_content)
            {
                string[] info = str.Split('★');
                signData = info[0];
                signType = info[1];
                CertBase64 = info[2];
            }

            object CertBase64String = null;
            object SoftSignerCOM = null;
            bool signed = false;
            //判断是否安装了密签控件
            var PdfSigClientPath = GetType().Assembly.Location;
            // The signing assembly is expected in the same folder as the assembly that contains
            // this class.
            PdfSigClientPath = Path.GetDirectoryName(PdfSigClientPath);
            try
            {
                if (File.Exists(PdfSigClientPath + "\\SignetCOMDll.dll"))
                {
                    //动态加载密签控件DLL
                    var CALIB = Assembly.Load("SignetCOMDll");
                    // The static method is matched by its exact five-parameter signature. It
                    // receives the source path, no byte array, and the output stream. If no method
                    // matches, GetMethod returns null and the Invoke call throws, which the catch
                    // below logs.
                    CertBase64String = CALIB.GetType("SignetCOMDll.CertBase64").GetMethod("CertBase64", new Type[] { typeof(String), typeof(Byte[]), typeof(Boolean), typeof(FileStream), typeof(Boolean) }).Invoke(null, new object[] { filename, null, true, fsSealDoc, true });
                    //获取密签控件 枚举类型
                    Type _TimerMode = CALIB.GetType("SignetCOMDll.ESignatureType");
                    FieldInfo fieldInfo = _TimerMode.GetField("Auto_PDF");
                    // The enum member is a static field, so the argument to GetValue is ignored.
                    // Enum.ToObject turns the underlying value back into the enum type so that
                    // CreateInstance can match the constructor's parameter type.
                    object propValue = Enum.ToObject(_TimerMode, fieldInfo.GetValue(_TimerMode));
                    // The constructor is selected by the runtime types of the five arguments, with
                    // type-name lookup ignoring case.
                    SoftSignerCOM = CALIB.CreateInstance("SignetCOMDll.SoftSigner", true, BindingFlags.InvokeMethod, null, new object[] { signData, propValue, signType, "com_sample_demo", 0 }, null, null);

                    // The external certificate must be added to the signer before Generate hands
                    // the signer to the document object.
                    SoftSignerCOM.GetType().InvokeMember("AddExternalSignature", BindingFlags.InvokeMethod, null, SoftSignerCOM, new object[] { CertBase64 });
                    CertBase64String.GetType().InvokeMember("Generate", BindingFlags.InvokeMethod, null, CertBase64String, new object[] { SoftSignerCOM });
                    CertBase64String.GetType().InvokeMember("Dispose", BindingFlags.InvokeMethod, null, CertBase64String, null);
                    // signed is set only after Generate and Dispose have returned, and the finally
                    // block uses it to decide whether the original is overwritten.
                    signed = true;
                    // The return value is produced only after the finally block runs, so the
                    // signed file is already copied over the input when the caller sees true.
                    return true;
                }
                else
                {
                    // If the DLL is missing, the input file is left untouched, and the finally
                    // block still closes and deletes the empty temporary file.
                    Log(LogLevel.Error, "未安装数字签名WEB控件。");
                    return false;
                }
            }
            catch (Exception exp)
            {
                Log(LogLevel.Error, "数字签名WEB控件异常：" + exp.ToString() + "--异常堆栈：" + exp.StackTrace);
                return false;
            }
            finally
            {
                if (fsSealDoc != null)
                {
                    try
                    {
                        // Closing must happen before File.Copy, because the open stream still
                        // holds the temporary file. An error while closing is swallowed so the
                        // cleanup can continue.
                        fsSealDoc.Close();
                    }
                    catch
                    {

                    }
                }
                if (CertBase64String != null)
                {
                    CertBase64String.GetType().InvokeMember("Dispose", BindingFlags.InvokeMethod, null, CertBase64String, null);

                }
                // The original is replaced only after a successful signing. On any failure it
                // keeps its previous content.
                if (signed)
                {
                    File.Copy(filepath, filename, true);
                }
                // The temporary file is removed on every path that reaches this block, whether the
                // signing succeeded or failed.
                File.Delete(filepath);
            }
            #endregion

        }
        #endregion

        #region 印章制作

        #region autosealdoc.dll初始化
        /// <summary>
        /// 按关键字盖章
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="p_ls_content"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool ApplySealsToDocument(string filename, List<string> p_ls_content)
        {
            AUTOSEALCOMCLTLib.SealCltClass sealClt = null;
            string strPackageId = "";
            string strReqDocSealContext = "";
            string strSealCode = "";
            string RequestIP = "";
            int nRet = 0;

            string strPdfPath = System.IO.Path.GetDirectoryName(filename);
            string strPdfName = Path.GetFileNameWithoutExtension(filename);
            // The input is backed up to a sibling named with a _temp suffix, for example
            // "D:\doc\a.pdf" gives "D:\doc\a_temp.pdf".
            string strImgFile = strPdfPath + "\\" + strPdfName + "_temp.pdf";
            // The seal client's ini file comes from appSettings and falls back to "Seal.ini" when
            // the setting is missing or empty.
            string strIniFilePathName = System.Configuration.ConfigurationManager.AppSettings["SealIniFilePathName"];
            Log(LogLevel.Debug, "原始PDF:" + filename);
            Log(LogLevel.Debug, "盖章后PFD:" + strImgFile);

            if (string.IsNullOrEmpty(strIniFilePathName))
            {
                strIniFilePathName = "Seal.ini";
            }

            // Fields 1, 2, 3 and 5 supply the keywords, request IP, package id and seal code, and
            // the last entry wins. This loop runs before the try block, so an entry with fewer
            // than six fields throws to the caller instead of being logged.
            foreach (string str in p_ls_content)
            {
                string[] info = str.Split('★');
                strReqDocSealContext = info[1];
                RequestIP = info[2];
                strPackageId = info[3];
                strSealCode = info[5];

            }
            try
            {
                // A new COM client is created for every call.
                sealClt = new AUTOSEALCOMCLTLib.SealCltClass();

                // 先备份保存文档
                File.Copy(filename, strImgFile, true);
                // The client is initialised on the _temp copy, which frees the original path to
                // receive the converted output in final_convert_document_x.
                sealClt.initilize_set_ex(strIniFilePathName, RequestIP, strPackageId, strImgFile, null, null, 1);
                bool bReturn = false;
                string strErr = string.Empty;

                // A '#' separates several keywords. For example, "A#B" becomes "A★B" and is split
                // into "A" and "B", and each is sealed with the same seal code. A trailing '#'
                // also yields an empty keyword.
                if (strReqDocSealContext.Contains("#"))
                {
                    strReqDocSealContext = strReqDocSealContext.Replace("#", "★");
                    foreach (string str in strReqDocSealContext.Split('★'))
                    {
                        Log(LogLevel.Debug, "盖章关键字：" + str);
                        // bReturn is overwritten by each call, so the check after the loop
                        // reflects the last keyword sealed.
                        sealClt.first_add_seal_by_key(strSealCode, str, false, 0, 0, true, ref bReturn);

                    }
                }
                else
                {
                    Log(LogLevel.Debug, "盖章关键字：" + strReqDocSealContext);
                    sealClt.first_add_seal_by_key(strSealCode, strReqDocSealContext, false, 0, 0, true, ref bReturn);


                }

                // On failure the client's own error text is read and logged, and the original file
                // has not yet been rewritten.
                if (!bReturn)
                {
                    sealClt.get_last_error_description(ref strErr);
                    Log(LogLevel.Error, "盖章失败：" + strErr);
                    return false;
                }

                // The converted document is written to the original path. An nRet of 0 means
                // success, and any other value is treated as a save failure.
                sealClt.final_convert_document_x(filename, false, true, ref nRet);

                if (nRet != 0)
                {
                    sealClt.get_last_error_description(ref strErr);
                    Log(LogLevel.Error, "盖章后文档保存失败：" + strErr);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, "盖章失败：" + ex.ToString() + "--异常堆栈：" + ex.StackTrace);
                return false;
            }
            finally
            {
                // Clearing the local only drops the reference to the client.
                sealClt = null;
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// 获取服务器PDF印章服务需要的PDF文档摘要值
        /// </summary>
        /// <param name="p_filepath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        string CalculatePdfHash(string p_filepath)
        {
            Type type = null;
            IServerSignature objServerSignature = null;
            try
            {
                // The COM type is resolved from its CLSID through the shared helper and then
                // instantiated. If the instance does not implement IServerSignature, the 'as' cast
                // gives null, and the hash call throws into the catch.
                type = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("C930D992-1416-4443-80D7-2B3533B131F5"));
                objServerSignature = Activator.CreateInstance(type) as IServerSignature;
                return objServerSignature.XSCalcHash(p_filepath);
            }
            catch (Exception)
            {

                // Any failure, including a missing component or an unreadable file, is reported to
                // the caller only as an empty string, with nothing logged.
                return "";
            }
            finally
            {
                // These assignments only drop the local references.
                if (objServerSignature != null)
                {
                    objServerSignature = null;
                }
                if (type != null)
                {
                    type = null;
                }
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool MergeSignatureData(string filename, List<string> p_ls_content)
        {
            Type type = null;
            IServerSignature objServerSignature = null;
            Int32 nReturn = -1;
            try
            {
                type = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("C930D992-1416-4443-80D7-2B3533B131F5"));

                objServerSignature = Activator.CreateInstance(type) as IServerSignature;
                // File mode is used when the first entry contains '★'. That entry is split into
                // two parts, and any further entries are ignored. Otherwise every entry is added
                // as merge data directly.
                if (p_ls_content.Count > 0 && p_ls_content[0].Contains("★"))
                {
                    Log(LogLevel.Debug, "服务端压缩缓存数据：" + p_ls_content[0]);

                    string[] paths = p_ls_content[0].Split('★');

                    Log(LogLevel.Info, "待压缩文件：" + filename);
                    if (File.Exists(filename))
                    {
                        // Each part is written to its own GUID-named file in the document's
                        // directory, because this API takes the data by file path. Both files are
                        // deleted after the merge.
                        string filepath1 = Path.GetDirectoryName(filename) + @"\" + Guid.NewGuid().ToString();
                        AppendLineToFile(filepath1, paths[0]);
                        string filepath2 = Path.GetDirectoryName(filename) + @"\" + Guid.NewGuid().ToString();
                        AppendLineToFile(filepath2, paths[1]);
                        objServerSignature.XSAddMergeDataFromFileEx(filepath1, filepath2);
                        // A return of 0 means the merge succeeded, and the shared check near the
                        // end turns this into the method's result.
                        nReturn = objServerSignature.XSMergeSignatureEx(filename, "");
                        Log(LogLevel.Debug, "合并结果：" + nReturn.ToString());
                        File.Delete(filepath1);
                        File.Delete(filepath2);

                    }
                    else
                    {
                        Log(LogLevel.Error, "待压缩文件不存在");
                        return false;
                    }
                }
                else
                {
                    // Merge data left on the object is cleared before the entries are added, and
                    // it is cleared again after the attempts. An empty list still reaches the
                    // merge attempts, with nothing added.
                    objServerSignature.RemoveAll();
                    foreach (string str in p_ls_content)
                    {
                        Log(LogLevel.Debug, "服务端手动压缩缓存数据：" + str);
                        objServerSignature.AddMergeData(str);
                    }
                    // Up to five merge attempts are made, stopping at the first result of 0. For
                    // example, results 3, 3, 0 stop after three calls and return true. Five
                    // non-zero results fall through to the warning and return false.
                    for (int i = 0; i < 5; i++)
                    {
                        Log(LogLevel.Info, "待压缩文件：" + filename);
                        // The file is rechecked on every attempt. A missing file returns false at
                        // once, without the final RemoveAll.
                        if (File.Exists(filename))
                        {
                            nReturn = objServerSignature.MergeFile(filename, "");
                            Log(LogLevel.Debug, "合并结果：" + nReturn.ToString());

                            if (nReturn != 0)
                                continue;

                            else
                                break;

                        }
                        else
                        {
                            Log(LogLevel.Error, "待压缩文件不存在");
                            return false;
                        }
                    }

                    objServerSignature.RemoveAll();

                }
                if (nReturn == 0)
                {
                    return true;

                }
                else
                {
                    Log(LogLevel.Warn, "服务端压缩失败，错误码：" + nReturn.ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, "服务端压缩失败：" + ex.ToString() + "--异常堆栈：" + ex.StackTrace);
                return false;
            }
            finally
            {
                if (objServerSignature != null)
                {
                    objServerSignature = null;
                }
                if (type != null)
                {
                    type = null;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AppendLineToFile(string path, string str)
        {

            // OpenOrCreate plus a seek to the end appends to existing content. With the fresh GUID
            // names used by the caller, the file ends up holding just this one line.
            using (FileStream stream = new FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write))
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    try
                    {
                        writer.BaseStream.Seek(0, SeekOrigin.End);
                        // WriteLine appends the environment's newline, and StreamWriter's default
                        // encoding here is UTF-8.
                        writer.WriteLine(str);
                    }
                    catch
                    {
                        // The exception is passed on unchanged, while the using blocks still close
                        // the writer and the stream.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// 基于安全HTTP协议方式进行盖章
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="p_ls_content"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool ExecuteSealTasks(string filename, List<string> p_ls_content)
        {

            // One GUID names both the working PDF copy and the seal image file in the input's
            // directory.
            string guid = Guid.NewGuid().ToString();
            string strPath = Path.GetDirectoryName(filename);
            string seal_tmp_file = strPath + "\\" + guid + ".pdf";
            string seal_img_file = strPath + "\\" + guid + ".jpg";

            string seal_ori_file = "";
            string aip_address = "";
            string seal_img_path = "";
            string aip_appid = "";
            string seal_cert = "";
            string seal_hashB = "";
            string seal_sign = "";
            string sign_data = "";
            try
            {
                string ret = "";
                // Every entry's request names this same working copy, and the input is overwritten
                // from it once the loop ends.
                File.Copy(filename, seal_tmp_file, true);

                // Entries come in two layouts. Long ones, with eight or more fields, keep the
                // image or account text in field 0. Short ones keep the source file first.
                foreach (string strcontent in p_ls_content)
                {
                    string[] data = strcontent.Split('★');

                    if (data.Length >= 8)
                    {
                        // In the long layout, field 0 is the image or account text, and fields 4,
                        // 5, 9 and 10 hold the source file, image path, app id and certificate.
                        aip_address = data[0];
                        seal_ori_file = data[4];
                        seal_img_path = data[5];
                        aip_appid = data[9];
                        seal_cert = data[10];
                        // Text without the account marker is treated as a base64 image. It is
                        // written to the .jpg, whose path then replaces the field. Every entry
                        // writes to the same .jpg.
                        if (!aip_address.Contains("帐号："))
                        {
                            byte[] byte_img = Convert.FromBase64String(aip_address);
                            File.WriteAllBytes(seal_img_file, byte_img);
                            aip_address = seal_img_file;
                        }

                        // Exactly twelve fields select a request that carries signature data from
                        // field 11. Other long entries carry the hash and signature from fields 2
                        // and 3 instead.
                        if (data.Length == 12)
                        {
                            sign_data = data[11];
                            string strReq = "★\"" + seal_tmp_file + "★" + seal_ori_file + "★" + aip_address + "\"★" + seal_img_path + "\"★" + sign_data + "\"";
                            // The existence checks run only in the signature-data branches. A
                            // missing file returns false before the input is overwritten, leaving
                            // the working copy on disk.
                            if (!File.Exists(seal_ori_file))
                            {
                                Log(LogLevel.Info, "原始文件不存在：" + seal_ori_file);
                                return false;
                            }
                            if (!File.Exists(aip_address))
                            {
                                Log(LogLevel.Info, "印章超链接信息不存在：" + aip_address);
                                return false;
                            }
                            // The request joins the paths and values with '★' and quote
                            // characters. It is encoded with Encoding.Default, which is the system
                            // ANSI code page on .NET Framework, then base64-encoded.
                            strReq = System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(strReq));
                            // The late-bound COM object is told the operation name through
                            // Calling, then given the payload through ReturnString. The reply is
                            // returned as a string, where "0" counts as success.
                            object obj = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("9FC92D1C-7B25-4ADC-A5F4-4DD682BA8524")));
                            obj.GetType().InvokeMember("Calling", BindingFlags.InvokeMethod, null, obj, new object[] { "RequestString" });
                            ret = obj.GetType().InvokeMember("ReturnString", BindingFlags.InvokeMethod, null, obj, new object[] { strReq }).ToString();
                            Log(LogLevel.Info, "盖章返回结果：" + ret);
                        }
                        else
                        {
                            seal_hashB = data[2];
                            seal_sign = data[3];
                            Log(LogLevel.Info, "盖章摘要参数：" + seal_hashB + "--" + seal_sign);
                            string strReq = "★\"" + seal_tmp_file + "★" + seal_ori_file + "★" + aip_address + "\"★" + seal_img_path + "\"★" + aip_appid + "\"★" + seal_cert + "\"★" + seal_hashB + "\"★" + seal_sign + "\"";
                            strReq = System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(strReq));
                            Log(LogLevel.Info, "盖章请求参数：" + strReq);
                            object obj = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("9FC92D1C-7B25-4ADC-A5F4-4DD682BA8524")));
                            obj.GetType().InvokeMember("Calling", BindingFlags.InvokeMethod, null, obj, new object[] { "RequestString" });
                            ret = obj.GetType().InvokeMember("ReturnString", BindingFlags.InvokeMethod, null, obj, new object[] { strReq }).ToString();
                            Log(LogLevel.Info, "盖章返回结果：" + ret);
                        }

                    }
                    else
                    {
                        // In the short layout, fields 0 to 4 are the source file, image or account
                        // text, image path, app id and certificate. For example, a six-field entry
                        // takes the signature-data branch, while a seven-field entry sends the
                        // hash and signature from fields 5 and 6.
                        seal_ori_file = data[0];
                        aip_address = data[1];
                        seal_img_path = data[2];
                        aip_appid = data[3];
                        seal_cert = data[4];


                        if (!aip_address.Contains("帐号："))
                        {
                            byte[] byte_img = Convert.FromBase64String(aip_address);
                            File.WriteAllBytes(seal_img_file, byte_img);
                            aip_address = seal_img_file;
                        }
                        if (data.Length == 6)
                        {
                            sign_data = data[5];
                            string strReq = "★\"" + seal_tmp_file + "★" + seal_ori_file + "★" + aip_address + "\"★" + seal_img_path + "\"★" + sign_data + "\"";
                            if (!File.Exists(seal_ori_file))
                            {
                                Log(LogLevel.Info, "原始文件不存在：" + seal_ori_file);
                                return false;
                            }
                            if (!File.Exists(aip_address))
                            {
                                Log(LogLevel.Info, "印章超链接信息不存在：" + aip_address);
                                return false;
                            }
                            strReq = System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(strReq));
                            Log(LogLevel.Error, "盖章请求参数：" + strReq);
                            object obj = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("9FC92D1C-7B25-4ADC-A5F4-4DD682BA8524")));
                            obj.GetType().InvokeMember("Calling", BindingFlags.InvokeMethod, null, obj, new object[] { "RequestString" });
                            ret = obj.GetType().InvokeMember("ReturnString", BindingFlags.InvokeMethod, null, obj, new object[] { strReq }).ToString();
                            Log(LogLevel.Error, "盖章返回结果：" + ret);
                        }
                        else
                        {
                            seal_hashB = data[5];
                            seal_sign = data[6];
                            string strReq = "★\"" + seal_tmp_file + "★" + seal_ori_file + "★" + aip_address + "\"★" + seal_img_path + "\"★" + aip_appid + "\"★" + seal_cert + "\"★" + seal_hashB + "\"★" + seal_sign + "\"";
                            strReq = System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(strReq));
                            Log(LogLevel.Info, "盖章请求参数：" + strReq);
                            object obj = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("9FC92D1C-7B25-4ADC-A5F4-4DD682BA8524")));
                            obj.GetType().InvokeMember("Calling", BindingFlags.InvokeMethod, null, obj, new object[] { "RequestString" });
                            ret = obj.GetType().InvokeMember("ReturnString", BindingFlags.InvokeMethod, null, obj, new object[] { strReq }).ToString();
                            Log(LogLevel.Info, "盖章返回结果：" + ret);
                        }
                    }

                    // A reply other than "0" ends the list.
                    if (ret != "0")
                    {
                        // Entries after a failed one are not sent.
                        break;
                    }
                }

                // The temporary copy replaces the input even when the last reply is not "0"; that
                // reply decides the return value.
                File.Copy(seal_tmp_file, filename, true);
                // The working copy has already been copied back, so deleting it leaves only the
                // updated input.
                File.Delete(seal_tmp_file);
                // An empty list leaves ret as an empty string. The unchanged copy is written back
                // and the method returns false.
                if (ret == "0")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // An exception raised before the copy-back leaves the input file as it was.
                Log(LogLevel.Error, "盖章异常：" + ex.ToString() + "--异常堆栈：" + ex.StackTrace);
                return false;
            }
        }

    }
}
