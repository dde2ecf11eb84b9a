/*
 * Implements the document-control interface for a viewer whose page markup, init, open and close
 * scripts are all empty. Only FunctionScript contributes client script: it wires event handlers on
 * the "<ID>_vis" object to page-level dispatch functions. GetImgStr hosts an ActiveX control on an
 * off-screen form and asks it for the key list, then for seal data. GetImgStrTZWY reads Base64
 * seal data from a different viewer control. The count, signature-check and signature-info members
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Web.UI.WebControls;

namespace Alvorio.ZTB.WebControls
{
    public partial class EpDocShowCtl
    {
        /// <summary>
        /// 浙江启成CA控件
        /// </summary>
        public class PDF139 : AbstractDoc, IPdf
        {
            private object viewerObject;
            private string licenseKey;
            private string pdfPath;
            private string signPin;

            /// <summary>
            /// Returns no markup, so no object element is written to the page for this viewer.
            /// </summary>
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
            /// Each handler calls its dispatcher through eval inside try/catch, so a page without
            /// that function ignores the event; for ID "doc1", OnError calls
            /// doc1_OnPdfErrEventDispatch(str).
            /// </summary>
            public override string FunctionScript(EpDocShowCtl parent)
            {
                StringBuilder strb = new StringBuilder();

                strb.AppendLine(parent.ID + @"_vis.OnError=function (str)
                {
                    eval('try{" + parent.ID + @"_OnPdfErrEventDispatch(str);}catch(e){}');
                };");

                strb.AppendLine(parent.ID + @"_vis.OnVsOpened=function ()
                {
                    eval('try{" + parent.ID + @"_OnPDFOpenSucceedEventDispatch();}catch(e){}');
                };");

                strb.AppendLine(parent.ID + @"_vis.OnPDFOpenFailed=function(str)
                {
                    eval('try{" + parent.ID + @"_OnPDFOpenFailedEventDispatch(str);}catch(e){}');
                };");

                // This handler alone has no try/catch, so an error from its dispatch function
                // reaches whatever raised the event.
                strb.AppendLine(parent.ID + @"_vis.OnAddSealSuccess=function(){
                    eval('" + parent.ID + @"_OnAddSealSuccessDispatch();');
                }");


                // All three arguments are passed unchanged to the succeed dispatcher, while the
                // failure handler below forwards only the sign name.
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
                // Always reports no seal, whatever path is given.
                return false;
            }

            /// <summary>
            /// BeginInit and EndInit bracket adding the control to a form; any error returns "",
            /// and the control is disposed on every path.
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
                AxzSignSealAPILib.AxzSignSealAPI zs = null;

                // The form is shown far off-screen and kept out of the taskbar, so the hosted
                // control gets a window without being seen.
                Form form = new Form();
                form.Visible = true;
                form.Location = new Point(-10000, -10000);
                form.ShowInTaskbar = false;
                form.Size = new Size(500, 500);

                zs = new AxzSignSealAPILib.AxzSignSealAPI();
                zs.Location = new System.Drawing.Point(-22000, -22000);
                zs.Dock = System.Windows.Forms.DockStyle.Fill;
                zs.Location = new System.Drawing.Point(0, 0);
                zs.Name = "AxzSignSealAPI1";
                form.Controls.Add(zs);

                // The key list is passed unchanged to ReadSealInfo; neither call is wrapped in
                // try/catch, so their exceptions reach the caller.
                string strList = zs.GetUKeyList();
                string strReturn = zs.ReadSealInfo(strList);

                // A null result becomes "", so callers get either "" or the control's string.
                if (string.IsNullOrEmpty(strReturn))
                {
                    return "";
                }
                else
                {
                    return strReturn;
                }
            }

            //没有这个接口
            public int GetImgCnt(string strLicenseKey)
            {
                throw new NotSupportedException();
            }


            public bool SignCheck(string pdfPath, string pin, string LicenseKey)
            {
                throw new NotSupportedException();
            }


            public string GetQZEndTime(string strLic)
            {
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
