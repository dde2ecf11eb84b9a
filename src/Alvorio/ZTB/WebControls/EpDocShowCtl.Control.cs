using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Alvorio.ZTB.WebControls
{
    /// <summary>
    /// Shows a PDF in the plug-in chosen by PDFType (the nested class PDF{PDFType}): its markup, then its
    /// init, open/close, function and sign-event script, all named after the control's ID. Host code reaches
    /// the plug-in's server jobs through Pdf.
    /// </summary>
    [ToolboxData("<{0}:EpDocShowCtl runat=server></{0}:EpDocShowCtl>")]
    public partial class EpDocShowCtl : WebControl
    {
        public const string OperateRevMarkInputJS = "OperateRevMarkInput(";
        public const string OperateRevMarkInputJS_v161216 = "OperateRevMarkInput161216(";

        private string objId;
        private IPdf pdf;

        /// <summary>
        /// Number of the PDF plug-in: 15 picks PDF15 and so on.
        /// </summary>
        public int PDFType { get; set; }

        /// <summary>
        /// Id of the plug-in's object element; the control's ID unless set.
        /// </summary>
        public string ObjId
        {
            get { return string.IsNullOrEmpty(objId) ? ID : objId; }
            set { objId = value; }
        }

        /// <summary>
        /// Text shown where the plug-in cannot be displayed.
        /// </summary>
        public string PDFTip { get; set; }

        public bool CanOpenCloseFile { get; set; }
        public bool CanPrintFile { get; set; }
        public bool CanSignFile { get; set; }
        public bool CanHandSignFile { get; set; }
        public bool CanFullScreen { get; set; }
        public bool CanRemarkFile { get; set; }
        public bool CanVerifySign { get; set; }
        public bool canFileSave { get; set; }
        public bool isBZTBatchSign { get; set; }

        /// <summary>
        /// Standard-edition (BZT) activation request as JSON {taskType, appId, user, URL[, callBackClsName]};
        /// empty for the normal edition.
        /// </summary>
        public string BZTCodeParam { get; set; }

        /// <summary>
        /// Name of the registration script DocShow/zky/js/{RegisterKey}.js.
        /// </summary>
        public string RegisterKey { get; set; }

        /// <summary>
        /// The chosen plug-in, or null when no PDF{PDFType} class exists.
        /// </summary>
        public IPdf Pdf
        {
            get
            {
                if (pdf == null)
                {
                    Type type = typeof(EpDocShowCtl).GetNestedType("PDF" + PDFType);
                    AbstractDoc doc = type == null ? null : Activator.CreateInstance(type) as AbstractDoc;
                    if (doc != null)
                    {
                        doc.ID = ID;
                        doc.ObjId = ObjId;
                    }
                    pdf = doc as IPdf;
                }
                return pdf;
            }
        }

        public static bool CheckIsIE()
        {
            return PDF144.CheckIsIE();
        }

        /// <summary>
        /// Writes the plug-in markup and its script: an init that is script tags is written as it is, one that
        /// writes the plug-in's parameters runs in place while its object is open, any other runs as ID_init();
        /// OpenScript and CloseScript become ID_open(filePath, hasSeal, reload) and ID_close().
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            AbstractDoc doc = Pdf as AbstractDoc;
            if (doc == null)
            {
                writer.Write(PDFTip);
                return;
            }
            string init = doc.InitScript(this);
            bool initInPlace = init.TrimStart().StartsWith("<script") || init.Contains("document.writeln");
            writer.Write(doc.CreateObjScript(this, Width, Height));
            foreach (string part in new[] { doc.OpenScript(), doc.CloseScript() })
            {
                if (part.StartsWith("<"))
                {
                    writer.Write(part);
                }
            }
            if (initInPlace)
            {
                writer.Write(init.TrimStart().StartsWith("<script") ? init : "<script type=\"text/javascript\">" + init + "</script>");
            }
            StringBuilder js = new StringBuilder();
            js.AppendLine("function " + ID + "_init(){" + (initInPlace || init == "" ? "" : "eval(\"" + init.Replace("\"", "\\\"") + "\");") + "}");
            js.AppendLine(ScriptFunction(doc.OpenScript(), "_open(filePath, hasSeal, reload)"));
            js.AppendLine(ScriptFunction(doc.CloseScript(), "_close()"));
            string functions = Pdf.FunctionScript(this);
            js.AppendLine(functions);
            if (!functions.Contains(ID + "_init()"))
            {
                js.AppendLine(ID + "_init();");
            }
            js.Append(Pdf.CreateJSObject());
            writer.Write("\r\n<script type=\"text/javascript\">\r\n" + js + "</script>");
            MethodInfo signEvent = doc.GetType().GetMethod("SignEvent", new[] { typeof(EpDocShowCtl) });
            if (signEvent != null)
            {
                writer.Write("\r\n<script type=\"text/javascript\">\r\n" + signEvent.Invoke(doc, new object[] { this }) + "\r\n</script>");
            }
        }

        /// <summary>
        /// ID{signature} running the plug-in's open or close text: a whole function stays as it is, markup has
        /// been written with the object, a call left open gets the file path, a bare function name is called
        /// with the arguments, and the tokens become the control's values (@@Id@@ / {ObjId} the object id,
        /// @@Path@@ the file path).
        /// </summary>
        private string ScriptFunction(string text, string signature)
        {
            if (text.TrimStart().StartsWith("function"))
            {
                return text;
            }
            if (text.StartsWith("<"))
            {
                // markup, written with the plug-in's object
                return "function " + ID + signature + "{}";
            }
            string body;
            if (text.TrimEnd().EndsWith(","))
            {
                body = text + "filePath);";
            }
            else if (System.Text.RegularExpressions.Regex.IsMatch(text, @"^\w+$"))
            {
                body = text + signature.Substring(signature.IndexOf('(')) + ";";
            }
            else
            {
                body = text.Replace("@@Id@@", ObjId).Replace("@@Path@@", "' + filePath + '").Replace("{ObjId}", ObjId).Replace("{ObjTag}", "'object'")
                    .Replace("{DocType}", PDFType.ToString()).Replace("{AppId}", "''").Replace("{ClientUrl}", "'" + Alvorio.ComDoc.WebUtil.BaseURL + "'")
                    .Replace("{Width}", "'" + Width + "'").Replace("{Height}", "'" + Height + "'").Replace("{PDFTip}", System.Web.HttpUtility.JavaScriptStringEncode(PDFTip))
                    .Replace("{VersionInfo}", "").Replace("{OpenType}", "");
            }
            return "function " + ID + signature + "{" + body + "}";
        }

        /// <summary>
        /// The page elements the HTML5 seal viewers (PDF149, PDF180) bind their script to: the viewer's
        /// containers, the seal control objects and the hidden fields that carry the seal settings.
        /// </summary>
        private static string SealViewerSkeleton(EpDocShowCtl parent, Unit Width, Unit Height)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<div id=\"" + parent.ID + "_mainDiv\" style=\"width:" + Width + ";height:" + Height + "\"><div id=\"" + parent.ID + "_mc\">");
            html.Append("<div id=\"" + parent.ID + "_OcxBodyDiv\"><div id=\"" + parent.ID + "_pg\"><img id=\"" + parent.ID + "_pdfImg\" alt=\"\" /><img id=\"" + parent.ID + "_pdfImg0\" alt=\"\" /></div></div>");
            html.Append("<div id=\"" + parent.ID + "_SealDiv\"><div id=\"" + parent.ID + "_sealDemoDiv\"></div><button type=\"button\" id=\"" + parent.ID + "_toggleBtn\"></button><input type=\"color\" id=\"" + parent.ID + "_picker\" /></div>");
            foreach (string obj in new[] { "SealCtl", "SealMgrObj", "Meta" })
            {
                html.Append("<object id=\"" + parent.ID + "_" + obj + "\" width=\"0\" height=\"0\"></object>");
            }
            html.Append("</div></div>");
            foreach (string field in new[] { "Aix", "Aiy", "AuthCode", "ClsSeals", "CurrPageIndex", "DateForSign", "DocOpen", "Favor", "FormBase64", "Formater", "ImgCnt", "ImgPath", "IsCertField", "IsCertSealed", "IsSigned", "LicenseKey", "LogoOnOff", "PenColor", "PenSize", "Revision", "SealEvent", "SealName", "SealPosition", "SignType", "TDateOnOff", "Tip", "XMAX", "XMIN", "YMAX", "YMIN" })
            {
                html.Append("<input type=\"hidden\" id=\"" + parent.ID + "_" + field + "\" />");
            }
            return html.ToString();
        }

        /// <summary>
        /// What every plug-in class has: its object, its script parts ("" unless the class writes one), the ID and ObjId
        /// of the control it belongs to, and the IPdf answers of a plug-in without that job.
        /// </summary>
        public abstract class AbstractDoc
        {
            public string ID { get; set; }

            public string ObjId { get; set; }

            /// <summary>
            /// The plug-in's object, carrying ObjId, with PDFTip shown where it cannot be displayed.
            /// </summary>
            public virtual string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                return "<object border=0 id=\"" + parent.ObjId + "\" width=\"" + Width + "\" height=\"" + Height + "\">" + parent.PDFTip + "</object>";
            }

            public virtual string InitScript(EpDocShowCtl parent)
            {
                return "";
            }

            public virtual string OpenScript()
            {
                return "";
            }

            public virtual string CloseScript()
            {
                return "";
            }

            public virtual string FunctionScript(EpDocShowCtl parent)
            {
                return "";
            }

            public virtual StringBuilder CreateJSObject()
            {
                return new StringBuilder();
            }

            public virtual int GetSealCnt(string pdfPath)
            {
                throw new NotSupportedException();
            }

            public virtual bool HasSeal(string PDFPath)
            {
                return false;
            }

            public virtual string GetImgStr(int idx, string strLicenseKey)
            {
                return "";
            }

            public virtual int GetImgCnt(string strLicenseKey)
            {
                return 1;
            }

            public virtual bool SignCheck(string pdfPath, string pin, string LicenseKey)
            {
                throw new NotSupportedException();
            }

            public virtual string GetQZEndTime(string strLic)
            {
                return "";
            }

            public virtual Dictionary<string, string> T_PDFSignInfo()
            {
                throw new NotSupportedException();
            }
        }

        public partial class PDF38
        {
            // The seal library file and the CA client module the seal certificate is read through.
            private const string CF_SIGN_SERIES_DIR = "SignSeries";
            private const string LIB_Sign_NAME = "SignLib";

            // The cloud signing address that InitScript reads from the settings and FunctionScript uses.
            private string CloudAddr;
        }

        public partial class PDF109
        {
            // The office account and password (OfficeUserName, OfficePwd) the document is opened with.
            private string sealFirstSetting;
            private string sealSecondSetting;
        }

        public class PDF9 : AbstractDoc, IPdf
        {
        }

        public class PDF17 : AbstractDoc, IPdf
        {
        }

        public class PDF28 : AbstractDoc, IPdf
        {
        }
    }

    /// <summary>
    /// Marks a plug-in class whose documents take seals.
    /// </summary>
    public interface IDocumentSealable
    {
    }

    /// <summary>
    /// Parts of the cloud-stamp open-API configuration line.
    /// </summary>
    public static class IConstWord
    {
        public const string SERVERTYPE = "SERVERTYPE=OPENAPI&";
        public const string SERVERSOCESSNUM = "&SOCESSNUM=";
        public const string SERVERTOKEN = "&TOKEN=";
        public const string SERVERVERSIONNUM = "&VERSIONNUM=1";
    }

    public static class LayoutUtil
    {
        /// <summary>
        /// Script that starts the sign event of a document that is not initialised: a comment, so what follows
        /// on its line does nothing.
        /// </summary>
        public const string UninitDocument = "// ";
    }
}
