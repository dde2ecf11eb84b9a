/*
 * Reads seal information from a locally installed signing component and returns it as one
 * formatted string. GetImgStr tries GetImgStrBJCA, which calls a COM object late-bound through
 * reflection. Only when that result is empty does it fall back to GetImgStrBHCA, which hosts an
 * ActiveX control on an invisible form. Both readers turn any failure into "". The other interface
 * members throw NotSupportedException or return a fixed value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.Runtime.InteropServices;
using System.Web.UI.WebControls;
using Newtonsoft.Json.Linq;
using EpSignature.epsignature.asn1.check;

namespace Alvorio.ZTB.WebControls
{
    public partial class EpDocShowCtl
    {
        /// <summary>
        /// 北京CA控件
        /// </summary>
        public partial class PDF138 : AbstractDoc, IPdf
        {
            /// <summary>
            /// Builds entries of the form "&lt;n&gt;#&lt;seal name&gt;*&lt;response&gt;" joined by
            /// "@", where n ranks the stamp-check result; any exception returns "".
            /// </summary>
            public string GetImgStrBJCA(int idx, string strLicenseKey)
            {
                object epso = null;
                try
                {
                    epso = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("5EC2C90C-DE3F-4964-AA1B-876716655393")));
                    var strSealInfo = epso.GetType().InvokeMember("ReadSealInfo", System.Reflection.BindingFlags.InvokeMethod, null, epso, new object[] { }).ToString();
                    // Everything from this marker onward is dropped; without the marker IndexOf
                    // gives -1, Substring(0, -1) throws, and the method returns "".
                    int tmp = strSealInfo.IndexOf("@@@@@@@worthiness.CA-Team@@@");
                    string strSealInfos = strSealInfo.Substring(0, tmp);
                    // Keeps the text after the first "##": for "ab##xyz", IndexOf is 2, so the
                    // start is 4 and the length is 7 - 2 - 2 = 3, giving "xyz".
                    string strSealData = strSealInfos.Substring(strSealInfos.IndexOf("##") + ("##").Length, strSealInfos.Length - strSealInfos.IndexOf("##") - ("##").Length);
                    // Each array element must have "Base64" and "Response" properties; if one is
                    // missing, GetValue returns null, ToString throws, and the result is "".
                    JArray jasonReturn = JArray.Parse(epso.GetType().InvokeMember("ExportSignatureInfo4Json", System.Reflection.BindingFlags.InvokeMethod, null, epso, new object[] { strSealData }).ToString());

                    // These two arrays stay index-aligned, and entry i of each is paired again in
                    // the output loop.
                    JArray jasonBase64 = new JArray();
                    JArray jasonResponse = new JArray();
                    foreach (JObject temp in jasonReturn)
                    {
                        string strBase64 = temp.GetValue("Base64").ToString();
                        string strResponse = temp.GetValue("Response").ToString();
                        jasonBase64.Add(strBase64);
                        jasonResponse.Add(strResponse);
                    }
                    // Takes the first non-empty name, so "", "A", "B" gives "A"; a count of zero
                    // or only empty names leaves "", which is still passed to GetSealBase64.
                    int iRGNumber = Convert.ToInt32(epso.GetType().InvokeMember("GetRGNumber", System.Reflection.BindingFlags.InvokeMethod, null, epso, new object[] { }).ToString());
                    string strRGName = "";
                    for (int i = 0; i < iRGNumber; i++)
                    {
                        string strTmpRGName = epso.GetType().InvokeMember("GetRGName", System.Reflection.BindingFlags.InvokeMethod, null, epso, new object[] { i }).ToString();
                        if (strTmpRGName != strRGName)
                        {
                            strRGName = strTmpRGName;
                            if (!string.IsNullOrEmpty(strRGName))
                                break;
                        }
                    }

                    string str = "";
                    for (int i = 0; i < jasonBase64.Count; i++)
                    {
                        /// <summary>
                        /// 获取印章类型
                        /// </summary>
                        string strBase64 = epso.GetType().InvokeMember("GetSealBase64", System.Reflection.BindingFlags.InvokeMethod, null, epso, new object[] { strRGName, jasonBase64[i].ToString() }).ToString();
                        EpStampCheckApi smeApi = new EpStampCheckApi();
                        string strSealType = smeApi.GetSeal(strBase64).sealname;
                        // A mismatch gets "1#", a match gets "2#", and any other text gets "3#";
                        // for example, sealname "印章验证一致" with response "R" gives "2#印章验证一致*R".
                        if (strSealType == "印章验证不一致")
                            strSealType = "1#" + strSealType;
                        else
                            if (strSealType == "印章验证一致")
                                strSealType = "2#" + strSealType;
                            else
                                strSealType = "3#" + strSealType;

                        // "@" goes only between entries, so two entries give "a*r0@b*r1" and an
                        // empty export gives "".
                        if (i == jasonBase64.Count - 1)
                            str = str + strSealType + "*" + jasonResponse[i].ToString();
                        else
                            str = str + strSealType + "*" + jasonResponse[i].ToString() + "@";
                    }

                    return str;
                }
                catch (Exception ex)
                {
                    return "";

                }
                finally
                {
                    // Runs on both return paths, so the COM reference is released even after an
                    // error.
                    if (epso != null && Marshal.IsComObject(epso)) Marshal.ReleaseComObject(epso);
                    epso = null;
                }
            }

            /// <summary>
            /// The ActiveX control needs a parent window, so a form is shown for the call but kept
            /// invisible and off-screen.
            /// </summary>
            public string GetImgStrBHCA(int idx, string strLicenseKey)
            {
                Form oForm = new Form();
                oForm.Opacity = 0;
                oForm.FormBorderStyle = FormBorderStyle.None;
                oForm.Location = new Point(-22000, -22000);
                oForm.ShowInTaskbar = false;
                // Showing the form creates the window handle that the hosted control needs before
                // its methods can be called.
                oForm.Visible = true;
                try
                {
                    AxOCXTOCHENLib.AxOcxToChen pdfCTL = new AxOCXTOCHENLib.AxOcxToChen();
                    pdfCTL.Dock = DockStyle.Fill;
                    pdfCTL.Location = new System.Drawing.Point(0, 0);
                    pdfCTL.Name = "AxOcxToChen1";
                    oForm.Controls.Add(pdfCTL);

                    if (!string.IsNullOrEmpty(strLicenseKey))
                    {
                        // A failing license call is ignored, and reading still goes ahead.
                        try
                        {
                            pdfCTL.XSAddAboutLicense(strLicenseKey);
                        }
                        catch (Exception)
                        {

                        }
                    }

                    string strSealInfo = pdfCTL.ReadSealInfo();
                    oForm.Visible = false;
                    // A result that starts with neither prefix gets "1#" prepended.
                    if (!System.Text.RegularExpressions.Regex.IsMatch(strSealInfo, "^(PD94|JVBER)"))
                    {
                        strSealInfo = "1#" + strSealInfo;
                    }
                    // Without any "*", every "@" becomes "*", so "1#name@data" turns into
                    // "1#name*data".
                    if (!strSealInfo.Contains("*"))
                    {
                        strSealInfo = strSealInfo.Replace("@", "*");
                    }
                    return strSealInfo;
                }
                catch (Exception ex)
                {
                    return "";
                }
                finally
                {
                    if (oForm != null)
                    {
                        // Disposing the form also disposes the control in its Controls collection.
                        oForm.Dispose();
                    }
                    oForm = null;
                }
            }

            /// <summary>
            /// The fallback runs whenever the COM reader returns null or "", which includes every
            /// case where it threw.
            /// </summary>
            public string GetImgStr(int idx, string strLicenseKey)
            {
                string strImg = GetImgStrBJCA(idx, strLicenseKey);
                if (string.IsNullOrEmpty(strImg))
                {
                    strImg = GetImgStrBHCA(idx, strLicenseKey);
                }
                return strImg;
            }

            //没有这个接口
            public int GetImgCnt(string strLicenseKey)
            {
                throw new NotSupportedException();
            }

            public bool SignCheck(string pdfPath, string pin, string LicenseKey)
            {
                // Seal count, signature check and signature info are not available here and always
                // throw NotSupportedException.
                throw new NotSupportedException();
            }

            public string GetQZEndTime(string strLic)
            {
                // Always returns "", whatever is passed.
                return "";
            }

            //没有这个接口
            public Dictionary<string, string> T_PDFSignInfo()
            {
                throw new NotSupportedException();
            }

        }
    }
}
