/*
 * Implements the document-control interface for a viewer that writes no page markup and no init,
 * open or close script. Only FunctionScript emits client script, binding "<ID>_vis" events to page
 * dispatch functions. GetImgStr creates a COM object by CLSID and calls it through reflection: it
 * asks for all seal names, takes the code from the first entry, and passes that code to
 * ReadSealInfo. The created object and the chosen code are kept in instance fields, so each call
 * replaces the previous ones. Unsupported members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Web.UI.WebControls;

namespace Alvorio.ZTB.WebControls
{
    public partial class EpDocShowCtl
    {
        /// <summary>
        /// 北京飞天CA控件
        /// </summary>
        public class PDF140 : AbstractDoc, IPdf
        {
            /// <summary>
            /// Holds the COM object created by the most recent GetImgStr call.
            /// </summary>
            private object comObject;
            private string unusedText;
            /// <summary>
            /// Holds the seal code parsed by the latest GetImgStr call; it is left unchanged when
            /// parsing finds fewer than two parts.
            /// </summary>
            private string sealCode;
            private string spareText;

            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                return "";
            }

            public override string InitScript(EpDocShowCtl parent)
            {
                StringBuilder strb = new StringBuilder();

                return strb.ToString();
            }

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
            /// Each handler forwards to its "&lt;ID&gt;_...Dispatch" function through eval inside
            /// try/catch, so a missing dispatcher is ignored; only OnAddSealSuccess has no
            /// try/catch, so its errors propagate.
            /// </summary>
            public override string FunctionScript(EpDocShowCtl parent)
            {
                StringBuilder strb = new StringBuilder();

                strb.AppendLine(parent.ID + @"_vis.OnError = function(str)
                {
                    eval('try{" + parent.ID + @"_OnPdfErrEventDispatch(str);}catch(e){}');
                };");

                strb.AppendLine(parent.ID + @"_vis.OnVsOpened = function()
                {
                    eval('try{" + parent.ID + @"_OnPDFOpenSucceedEventDispatch();}catch(e){}');
                };");

                strb.AppendLine(parent.ID + @"_vis.OnPDFOpenFailed=function(str)
                {
                    eval('try{" + parent.ID + @"_OnPDFOpenFailedEventDispatch(str);}catch(e){}');
                };");


                strb.AppendLine(parent.ID + @"_vis.OnAddSealSuccess=function(){
                    eval('" + parent.ID + @"_OnAddSealSuccessDispatch();');
                }");


                strb.AppendLine(parent.ID + @"_vis.OnVerifySignSuccess=function(SignName,lightSeal,SealCount)
                {
                    eval('try{" + parent.ID + @"_OnVerfiySignSucceedEventDispatch(SignName,lightSeal,SealCount);}catch(e){}');
                };");

                strb.AppendLine(parent.ID + @"_vis.OnVerifySignFailed=function(SignName)
                {
                    eval('try{" + parent.ID + @"_OnVerfiySignFailedEventDispatch(SignName);}catch(e){}');
                };");

                return strb.ToString();
            }

            // 创建JavaScript对象
            public StringBuilder CreateJSObject()
            {
                return new StringBuilder();
            }


            //没有这个接口
            public int GetSealCnt(string pdfPath)
            {
                throw new NotSupportedException();
            }



            /// <summary>
            /// 是否有章
            /// </summary>
            /// <param name="PDFPath"></param>
            /// <returns></returns>
            public bool HasSeal(string PDFPath)
            {
                // Always false, regardless of the path.
                return false;
            }


            /// <summary>
            /// Reads Base64 seal data from a viewer control placed on a form that is never shown;
            /// failures return "", and the control is disposed in finally.
            /// </summary>
            public string GetImgStrTZWY(int idx, string strLicenseKey)
            {
                AxTZPDFViewerLib.AxTZPDFViewer epso = null;
                try
                {
                    epso = new AxTZPDFViewerLib.AxTZPDFViewer();
                    epso.BeginInit();
                    Form frm = new Form();
                    frm.Controls.Add(epso);
                    epso.EndInit();

                    return epso.ReadSealInfoBase64();
                }
                catch (Exception ex)
                {
                    return "";

                }
                finally
                {
                    if (epso != null)
                    {
                        epso.Dispose();
                    }
                }
            }

            public string GetImgStr(int idx, string strLicenseKey)
            {
                //------------------读入---------------------
                Type typeBJCA = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("0F3C477B-F6A5-47E3-AF2C-CDE3335AA879"));
                // Creation throws if the CLSID is not registered; nothing here catches it, so that
                // exception, like those from the calls below, reaches the caller.
                comObject = Activator.CreateInstance(typeBJCA);


                string bk = comObject.GetType().InvokeMember("GetBKNameAll", System.Reflection.BindingFlags.InvokeMethod, null, comObject, new object[] { }).ToString();

                // Names are split on "@@@@@@@" and the first entry on "##", with empty pieces
                // dropped; "N1##C1@@@@@@@N2##C2" gives first entry "N1##C1", then ["N1","C1"] and
                // code "C1". Only the first entry is used.
                string[] strSplit1 = comObject.GetType().InvokeMember("GetSealNameAll", System.Reflection.BindingFlags.InvokeMethod, null, comObject, new object[] { }).ToString().Split(new string[] { "@@@@@@@" }, StringSplitOptions.RemoveEmptyEntries);
                string[] strSplit2 = strSplit1.Length > 0 ? strSplit1[0].Split(new string[] { "##" }, StringSplitOptions.RemoveEmptyEntries) : strSplit1;
                // This also covers an empty name list, because strSplit2 is then the empty array.
                // An entry without "##" yields a single part, so both cases return "" without
                // calling ReadSealInfo.
                if (strSplit2.Length < 2) return "";
                sealCode = strSplit2[1];


                // The chosen code goes to ReadSealInfo, and its result is returned as is.
                return comObject.GetType().InvokeMember("ReadSealInfo", System.Reflection.BindingFlags.InvokeMethod, null, comObject, new object[] { sealCode }).ToString();
            }


            //没有这个接口
            public int GetImgCnt(string strLicenseKey)
            {
                // Always throws NotSupportedException, as do SignCheck and T_PDFSignInfo below.
                throw new NotSupportedException();
            }

            public bool SignCheck(string pdfPath, string pin, string LicenseKey)
            {
                throw new NotSupportedException();
            }

            public string GetQZEndTime(string strLic)
            {
                // Always returns "".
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
