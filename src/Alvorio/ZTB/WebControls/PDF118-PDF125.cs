/*
 * Adds further viewer kinds to EpDocShowCtl; each nested type fills AbstractDoc's markup and
 * script builders and answers the IPdf seal queries. Many builders return empty text or bare
 * handler stubs whose names are prefixed with parent.ID rather than parent.ObjId. The seal queries
 * scan the PDF as text, read fields from a certificate found in a collection, or call a COM object
 * through reflection and join its answers into one string. PDF125 supplies only object markup.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using System.Web;
using System.Text;
using Newtonsoft.Json.Linq;
using log4net;
using certreqLib;

namespace Alvorio.ZTB.WebControls
{
    /// <summary>
    /// 电子印章显示控件。
    /// </summary>
    public partial class EpDocShowCtl : WebControl
    {
        #region PDF文档处理
        /// <summary>
        /// PDF文档库
        /// </summary>
        public partial class PDF118 : AbstractDoc,IPdf
        {
            /// <summary>
            /// 初始化类实例
            /// </summary>
            public PDF118()
            {
            }
            /// <summary>
            /// 是否已签章
            /// </summary>
            /// <param name="PDFPath">pdf存储本地路径</param>
            /// <returns>返回是否有盖章</returns>
            public bool HasSeal(string PDFPath)
            {
                // Reads the PDF as text line by line and answers true at the first line containing
                // the fixed text ngenesis. An empty file, a file without that text, or any
                // exception while opening or reading gives false.
                bool has = false;
                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(PDFPath);
                    string inputline;
                    while ((inputline = sr.ReadLine()) != null)
                    {
                        if (inputline.Contains("ngenesis"))
                        {
                            has = true;
                            break;
                        }
                    }
                    return has;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    // Runs after either return, so the reader is always closed once it was opened.
                    if (sr != null)
                    {
                        sr.Close();
                    }
                    sr = null;
                }
            }
            /// <summary>
            /// These are fixed answers: no image text, a count of 1 and no end time, whatever key
            /// is passed.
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
                // Maps the keys sealname and signtime to their Chinese captions; a new dictionary
                // is built on each call, so callers may change it freely.
                return new Dictionary<string, string>() { { "sealname", "印章名称" }, { "signtime", "签名日期" } };
            }
            public string GetQZEndTime(string strLic)
            {
                return "";
            }
        }

        /// <summary>
        /// PDF文档库 — Ep PDF Client 客户端控件 V1.X.X</summary>
        public class PDF119 : AbstractDoc,IPdf
        {
            private string sealName;
            private string sealId;

            /// <summary>
            /// 初始化类实例
            /// </summary>
            public PDF119()
            {
                sealName = "";
                sealId = "";
            }

            /// <summary>
            /// 创建文档显示对象
            /// </summary>
            /// <param name="parent">EpDocShowCtl对象</param>
            /// <param name="Width">显示框宽度</param>
            /// <param name="Height">显示框高度</param>
            /// <returns>返回创建脚本</returns>
            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                // ApplicationPath is / for a site at the root and /app below it. Trimming the
                // trailing slash gives /WebControls/epDocShowCtl/ and
                // /app/WebControls/epDocShowCtl/ respectively. HttpContext.Current must be set, so
                // this works only within a request.
                string rootPath = System.Web.HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/WebControls/epDocShowCtl/";

                // classid holds the path of the .ocx file under that folder rather than a clsid,
                // and the Unit values go into the style attribute as text.
                return @"<object id=""" + parent.ObjId + @""" classid=""" + rootPath + @"EpPDFFormExport.ocx" + @""" style=""Width:" + Width + @";Height:" + Height + @""" ></object>";
            }

            /// <summary>
            /// 控件初始化脚本
            /// </summary>
            /// <param name="parent">EpDocShowCtl对象</param>
            /// <returns>返回初始化脚本</returns>
            public override string InitScript(EpDocShowCtl parent)
            {
                StringBuilder sbText = new StringBuilder();

                // Nothing is appended, so the result is always empty and the two Replace calls
                // change nothing.
                return sbText.ToString().Replace("&amp;", "&").Replace("&lt;br&gt;", "<br/>");
            }

            /// <summary>
            /// 打开文档
            /// </summary>
            /// <returns>返回打开脚本</returns>
            public override string OpenScript()
            {
                // Returns a bare param tag, not script; CloseScript follows the same form.
                return @"<param name=""FilePath""/>";
            }

            /// <summary>
            /// 关闭文档
            /// </summary>
            /// <returns>返回关闭脚本</returns>
            public override string CloseScript()
            {
                return @"<param name = ""CloseFilePath""/>";
            }
            /// <summary>
            /// 获取签名结果
            /// </summary>
            /// <param name="parent">EpDocShowCtl对象</param>
            /// <returns></returns>
            public string SignEvent(EpDocShowCtl parent)
            {
                return @"";
            }
            /// <summary>
            /// 创建脚本函数
            /// </summary>
            /// <param name="parent">EpDocShowCtl对象</param>
            /// <returns>返回创建的函数脚本</returns>
            public override string FunctionScript(EpDocShowCtl parent)
            {
                // Emits empty handler stubs named from the server ID, not ObjId. With ID doc1 the
                // first line is function doc1_OnPageChanged(nPageNo, strContentType, blSuccessful,
                // strErrorMsg, strTag){};.
                StringBuilder sbFunction = new StringBuilder();

                //页面改变后
                //OnPageChanged
                sbFunction.AppendLine("function " + parent.ID + @"_OnPageChanged(nPageNo, strContentType, blSuccessful, strErrorMsg, strTag){};");

                //移除盖章
                sbFunction.AppendLine("function " + parent.ID + @"_RemoveSignature(signatureName, blSuccessful, strErrorMsg){};");

                //数字签名
                //SignComplete
                sbFunction.AppendLine("function " + parent.ID + @"_SignComplete(strSigName, strSigString, strErrorMsg){};");

                return sbFunction.ToString();
            }

            /// <summary>
            /// 创建js读取pdf表单值对象
            /// </summary>
            /// <returns>返回创建脚本</returns>
            public StringBuilder CreateJSObject()
            {
                return new StringBuilder();
            }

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

            public string GetQZEndTime(string strLic)
            {
                return "";
            }
        }

        /// <summary>
        /// PDF文档库 — CACertTestX客户端 V1.X.X
        /// </summary>
        public class PDF122 : AbstractDoc,IPdf
        {
            /// <summary>
            /// 初始化类实例
            /// </summary>
            public PDF122()
            {
            }

            /// <summary>
            /// 创建文档显示对象
            /// </summary>
            /// <param name="parent">EpDocShowCtl对象</param>
            /// <param name="Width">显示框宽度</param>
            /// <param name="Height">显示框高度</param>
            /// <returns>返回创建脚本</returns>
            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                // Every markup and script builder of this kind returns an empty string, so it adds
                // nothing to the page; only GetImgStr does real work.
                StringBuilder sbText = new StringBuilder();
                sbText.Append("");

                return sbText.ToString();
            }

            /// <summary>
            /// 控件初始化脚本
            /// </summary>
            /// <param name="parent">EpDocShowCtl对象</param>
            /// <returns>返回初始化脚本</returns>
            public override string InitScript(EpDocShowCtl parent)
            {
                StringBuilder sbText = new StringBuilder();

                sbText.Append("");

                return sbText.ToString();
            }

            /// <summary>
            /// 打开文档
            /// </summary>
            /// <returns>返回打开脚本</returns>
            public override string OpenScript()
            {
                StringBuilder sbText = new StringBuilder();

                sbText.Append("");

                return sbText.ToString();

            }

            /// <summary>
            /// 关闭文档
            /// </summary>
            /// <returns>返回关闭脚本</returns>
            public override string CloseScript()
            {
                return @"";
            }

            /// <summary>
            /// 获取签名结果
            /// </summary>
            /// <param name="parent">EpDocShowCtl对象</param>
            /// <returns></returns>
            public string SignEvent(EpDocShowCtl parent)
            {
                return "";
            }

            /// <summary>
            /// 创建脚本函数
            /// </summary>
            /// <param name="parent">EpDocShowCtl对象</param>
            /// <returns>返回创建的函数脚本</returns>
            public override string FunctionScript(EpDocShowCtl parent)
            {
                StringBuilder sbFunction = new StringBuilder();

                sbFunction.AppendLine("");

                return sbFunction.ToString();

            }

            /// <summary>
            /// 创建js读取pdf表单值对象
            /// </summary>
            /// <returns>返回创建脚本</returns>
            public StringBuilder CreateJSObject()
            {
                StringBuilder sbText = new StringBuilder();

                return sbText;
            }

            /// <summary>
            /// Loads a certificate collection with key-usage, crypto-interface and provider-name
            /// filters set, then reads the first certificate. Nothing here catches, so a failure in
            /// Load, GetAt or any reflective call reaches the caller.
            /// </summary>
            public string GetImgStr(int idx, string strLicenseKey)
            {
                certreqLib.CertificateCollectionX cc = new CertificateCollectionXClass();
                cc.CF_KeyUsage = 48;
                cc.CryptoInterface = 1;
                cc.SKFCSPNamesForFindCertificate = "CFCA";
                cc.Load();
                certreqLib.ICertificateX cert = cc.GetAt(0);

                string imgResult = "";
                // The two arrays run in parallel: str_CN holds the method names invoked on the
                // certificate, and str_EN the label written before each answer.
                string[] str_EN = new string[] { "字符串刻章内容", "印章存储介质类型", "印章存储介质唯一ID", "印章类型", "印章申办机构组织机构代码", "印章申办机构名称" };
                string[] str_CN = new string[] { "GetSIMPPicture", "GetSIMPCardType", "GetSIMPCardSN", "GetSIMPSignType", "GetSIMPSignOrganCode", "GetSIMPSignOrganName" };
                int idxRet = 1;
                string strRet = "";

                // Numbering counts only non-empty answers, and null counts as empty. If only the
                // first and fourth methods answer A and B, the text is 1.<first label>:A, a line
                // break, then 2.<fourth label>:B.
                for (int i = 0; i < 6; i++)
                {
                    // A null argument list calls each method with no parameters; the cast throws
                    // if a method returns anything but a string.
                    strRet = (string)cert.GetType().InvokeMember(str_CN[i], BindingFlags.InvokeMethod, null, cert, null);
                    if (!string.IsNullOrEmpty(strRet))
                    {
                        imgResult += idxRet + "." + str_EN[i] + ":" + strRet + "\n";
                        idxRet++;
                    }
                }

                // Drops the final line break. Any appended entry is longer than three characters,
                // so this runs whenever at least one answer was found, and an empty result stays
                // empty.
                if (imgResult.Length >= 3)
                {
                    imgResult = imgResult.Substring(0, imgResult.Length - 1);
                }

                return imgResult;
            }

            public int GetImgCnt(string strLicenseKey)
            {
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

        /// <summary>
        /// PDF文档库 — EpPDFFormExportX V4.X.X
        /// </summary>
        public class PDF124 : AbstractDoc, IPdf
        {
            /// <summary>
            /// 初始化类实例
            /// </summary>
            public PDF124()
            {
            }

            /// <summary>
            /// 创建文档显示对象
            /// </summary>
            /// <param name="parent">EpDocShowCtl对象</param>
            /// <param name="Width">显示框宽度</param>
            /// <param name="Height">显示框高度</param>
            /// <returns>返回创建脚本</returns>
            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                // Every builder of this kind returns empty text, apart from FunctionScript's
                // stubs.
                return "";
            }

            /// <summary>
            /// 控件初始化脚本
            /// </summary>
            /// <param name="parent">EpDocShowCtl对象</param>
            /// <returns>返回初始化脚本</returns>
            public override string InitScript(EpDocShowCtl parent)
            {
                StringBuilder sbText = new StringBuilder();

                return sbText.ToString().Replace("&amp;", "&").Replace("&lt;br&gt;", "<br/>");
            }

            /// <summary>
            /// 打开文档
            /// </summary>
            /// <returns>返回打开脚本</returns>
            public override string OpenScript()
            {
                return @"";
            }

            /// <summary>
            /// 关闭文档
            /// </summary>
            /// <returns>返回关闭脚本</returns>
            public override string CloseScript()
            {
                return @"";
            }
            /// <summary>
            /// 获取签名结果
            /// </summary>
            /// <param name="parent">EpDocShowCtl对象</param>
            /// <returns></returns>
            public string SignEvent(EpDocShowCtl parent)
            {
                return "";
            }
            /// <summary>
            /// 创建脚本函数
            /// </summary>
            /// <param name="parent">EpDocShowCtl对象</param>
            /// <returns>返回创建的函数脚本</returns>
            public override string FunctionScript(EpDocShowCtl parent)
            {
                // Seven empty handler stubs named from parent.ID, covering close, seal removal and
                // the various signing modes, as in PDF119.
                StringBuilder sbFunction = new StringBuilder();
                //关闭文档
                sbFunction.AppendLine("function " + parent.ID + @"_OnCloseFile(bSuccessful, strErrorMsg, strTag){};");
                //移除盖章
                sbFunction.AppendLine("function " + parent.ID + @"_OnRemoveSeal(bVal, strErrorMsg,strTag){};");
                //印章签章
                sbFunction.AppendLine("function " + parent.ID + @"_OnSignWithSeal(bSuccessful, strErrorMsg,strTag){};");
                //Pin类数字签章
                sbFunction.AppendLine("function " + parent.ID + @"_OnSignWithCADigitalSignaturePin(bSuccessful, strErrorMsg,strTag){};");
                //无Pin类数字签章
                sbFunction.AppendLine("function " + parent.ID + @"_OnSignWithCADigitalSignature(bSuccessful, strErrorMsg,strTag){};");
                //双证无PIN签章
                sbFunction.AppendLine("function " + parent.ID + @"_OnSignWithHbcaDualCertSignature(bSuccessful,strErrorMsg){};");
                //双证有PIN签章
                sbFunction.AppendLine("function " + parent.ID + @"_OnSignWithHbcaDualCertSignaturePin(bSuccessful,strErrorMsg){};");
                return sbFunction.ToString();
            }

            /// <summary>
            /// 创建js读取pdf表单值对象
            /// </summary>
            /// <returns>返回创建脚本</returns>
            public StringBuilder CreateJSObject()
            {
                return new StringBuilder();
            }

            /// <summary>
            /// Always false, without opening the file.
            /// </summary>
            public bool HasSeal(string PDFPath)
            {
                return false;
            }

            /// <summary>
            /// Asks a COM object created from a fixed GUID for the signatures in the open document
            /// and returns one type|time entry per seal, joined by '@'.
            /// </summary>
            public string GetImgStr(int idx, string strLicenseKey)
            {
                object fromObj = null;
                try
                {
                    fromObj = System.Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("E54E1E34-A185-449E-A4ED-EA7DC93E9E10")));
                    string statusStr = fromObj.GetType().InvokeMember("CheckSignature", BindingFlags.InvokeMethod, null, fromObj, null).ToString();

                    // Keeps the text before the first '@', then drops everything up to and
                    // including the character after the first '#': from ab#:[...]@x the JSON is
                    // [...]. Without '@', Substring throws and the catch returns empty.
                    int locationIndex = statusStr.IndexOf("@");
                    string sub = statusStr.Substring(0, locationIndex);
                    string jsonStr = sub.Substring(sub.IndexOf("#") + 2, sub.Length - sub.IndexOf("#") - 2);
                    // GetSealInfo receives that JSON text and must return a JSON array, or
                    // JArray.Parse throws into the catch.
                    JArray jarrName = JArray.Parse(fromObj.GetType().InvokeMember("GetSealInfo", BindingFlags.InvokeMethod, null, fromObj, new object[] { jsonStr }).ToString());
                    JArray nameArr = new JArray();
                    JArray timeArr = new JArray();
                    // Each array element is cast to JObject, and a seal lacking SEALNAME or
                    // SIGNTIME makes ToString fail on null; both cases end in the catch. Names and
                    // times stay in step by index.
                    foreach (JObject seal in jarrName)
                    {
                        string name = seal.GetValue("SEALNAME").ToString();
                        string time = seal.GetValue("SIGNTIME").ToString();
                        nameArr.Add(name);
                        timeArr.Add(time);
                    }

                    // The loop keeps the first non-empty answer of CheckSignature_TwoPart over
                    // indexes 0 to GetSealCount-1. An empty answer equals cha and changes nothing,
                    // while a non-empty one is stored and ends the loop. If every answer is empty,
                    // or the count is 0, cha stays empty.
                    int jlength = Convert.ToInt32(fromObj.GetType().InvokeMember("GetSealCount", BindingFlags.InvokeMethod, null, fromObj, null).ToString());
                    string cha = "";
                    for (int k = 0; k < jlength; k++)
                    {
                        string str = fromObj.GetType().InvokeMember("CheckSignature_TwoPart", BindingFlags.InvokeMethod, null, fromObj, new object[] { k }).ToString();
                        if (cha != str)
                        {
                            cha = str;
                            if (!string.IsNullOrEmpty(cha))
                            {
                                break;
                            }
                        }
                    }

                    string imgResult = "";
                    for (int i = 0; i < nameArr.Count; i++)
                    {
                        // That first non-empty answer is passed with each seal name to look up the
                        // seal id, whose record from EpStampCheckApi supplies the sealname used
                        // below.
                        string sealid = fromObj.GetType().InvokeMember("GetSealId", BindingFlags.InvokeMethod, null, fromObj, new object[] { cha, nameArr[i].ToString() }).ToString();
                        //根据印章ID获取印章类型
                        string sealTypeStr = new EpSignature.epsignature.asn1.check.EpStampCheckApi().GetSeal(sealid).sealname;
                        // Each branch prepends a fixed Chinese prefix to sealname; the final
                        // branch covers every value other than the two tested.
                        if (sealTypeStr == "CA数字证书")
                        {
                            sealTypeStr = "手写印章" + sealTypeStr;
                        }
                        else if (sealTypeStr == "手写印章")
                        {
                            sealTypeStr = "电子印章" + sealTypeStr;
                        }
                        else
                        {

                            sealTypeStr = "合成印章" + sealTypeStr;
                        }
                        // The separator '@' follows every entry but the last: two seals give
                        // A|t1@B|t2, and no seals give an empty string.
                        if (i == nameArr.Count - 1)
                        {
                            imgResult = imgResult + sealTypeStr + @"|" + timeArr[i].ToString();
                        }
                        else
                        {
                            imgResult = imgResult + sealTypeStr + @"|" + timeArr[i].ToString() + @"@";
                        }
                    }

                    return imgResult;
                }
                catch (Exception ex)
                {
                    // A document with no seals and a failure at any step both give an empty
                    // string.
                    return "";
                }
                finally
                {
                    fromObj = null;
                }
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
        public partial class PDF125 : AbstractDoc, IPdf
        {

            /// <summary>
            /// Unlike PDF112 and PDF113, parent.PDFTip goes into the PDFTooltip attribute value,
            /// not the object body. The declare attribute marks the tag as a declaration only, so
            /// the object is created only when referenced. The verbatim string keeps its line
            /// breaks and tabs in the markup.
            /// </summary>
            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {

                return @"<object id=""" + parent.ObjId + @""" borderwidth=""0"" style=""Width:" + Width + @";Height:" + Height + @""" declare=""declare"" classid=""clsid:4AA9F1E8-3BDE-46F6-A97A-792AD3E7A368"">
                <param name=""_Version"" value=""65536"" /><param name=""_ExtentX"" value=""26035"" /><param name=""_ExtentY"" value=""15240"" /><param name=""_StockProps"" value=""77"" />
		                <param name=""FramesBorder"" value=""1"" ><param name=""FramesBorderColor"" value=""-2147483630"" ><param name=""FramesBorderWidth"" value=""2"" ><param name=""PDFContentType"" value=""0"" ><param name=""PDFTooltip"" value=""" + parent.PDFTip + @""" ><param name=""PDFNextIsNewpage"" value=""0"" >
		                <param name=""PDFURLIncluded"" value=""0"" ><param name=""PDFSrcIncluded"" value=""0"" ><param name=""GUIServerPath"" value=""http://172.24.0.7:8080/"" >
		                <param name=""GUIPosUploadServerPath"" value=""http://172.24.0.7:8080/"" ><param name=""GUIPosServerPath"" value=""http://172.24.0.7:8080/"" >
		                <param name=""GUILicensePath"" value=""http://172.24.0.7:8080/"" ></object>";
            }
        }
        #endregion
    }
}
