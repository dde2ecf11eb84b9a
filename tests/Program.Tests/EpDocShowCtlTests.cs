/*
 * Renders the document control for each plug-in type number and checks the markup and inline
 * script it writes, then calls the IPdf object the control exposes for seal counts, seal images,
 * signing and the seal certificate's end date. Control builds a control with every Can flag set
 * and the ids Doc and DocObj that the string assertions depend on. Render turns it into a string,
 * and ScriptErrors gives each inline script to node for a syntax check. The key field inserts a
 * test key whenever xUnit constructs the class, which it does once per test.
 */
using Alvorio.ZTB.WebControls;
using StandIns;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The document control: its markup and script for each plug-in shape, and the plug-ins' server jobs
    /// through IPdf.
    /// </summary>
    public class EpDocShowCtlTests
    {
        /// <summary>
        /// The first certificate of this array is the one whose NotAfter SealCertificateEndDate
        /// expects back from GetQZEndTime.
        /// </summary>
        private readonly X509Certificate2[] key = TestCerts.InsertKey("CN=Seal Holder, O=CEPRI TestCA");

        private static EpDocShowCtl Control(int type)
        {
            // ID and ObjId differ, so the render test can require that scripts address the object
            // id DocObj and never look up the outer id Doc; PDFTip is the exact text expected for
            // an unknown type.
            return new EpDocShowCtl { ID = "Doc", ObjId = "DocObj", PDFType = type, PDFTip = "no plug-in", CanOpenCloseFile = true, CanPrintFile = true, CanSignFile = true };
        }

        private static string Render(EpDocShowCtl ctl)
        {
            StringWriter html = new StringWriter();
            // RenderControl writes through an HtmlTextWriter into the StringWriter, so the string
            // is the control's own markup without any page around it.
            ctl.RenderControl(new HtmlTextWriter(html));
            return html.ToString();
        }

        /// <summary>
        /// node --check on every inline script block of the page; the failures.
        /// </summary>
        internal static string ScriptErrors(string html)
        {
            StringBuilder errors = new StringBuilder();
            // Singleline lets the dot cross newlines, and the lazy .*? stops at the first closing
            // tag, so each script element is one match whose group 1 is its body.
            foreach (Match block in Regex.Matches(html, "<script[^>]*>(.*?)</script>", RegexOptions.Singleline))
            {
                // Each block gets its own file, so node reports errors per block.
                string js = Path.GetTempFileName() + ".js";
                File.WriteAllText(js, block.Groups[1].Value);
                // node --check only parses the file; standard error must be redirected to be read,
                // and that needs UseShellExecute false.
                Process node = Process.Start(new ProcessStartInfo("node", "--check " + js) { RedirectStandardError = true, UseShellExecute = false });
                // Standard error is read to the end before WaitForExit, so a long error message
                // can't fill the pipe and leave both processes waiting; an empty stream means the
                // block parsed.
                errors.Append(node.StandardError.ReadToEnd());
                node.WaitForExit();
            }
            return errors.ToString();
        }

        /// <summary>
        /// Writes a PDF header, the given text and %%EOF with no objects or cross-reference table,
        /// which is enough for the seal tests that look for marker text such as /SealList,
        /// &lt;SignID&gt; or /ByteRange in the bytes.
        /// </summary>
        private static string Pdf(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "%PDF-1.4\n" + text + "\n%%EOF\n", Encoding.ASCII);
            return path;
        }

        /// <summary>
        /// A one-page PDF made with PDFsharp, with the signing keyword SignPage01 in its keywords.
        /// </summary>
        internal static string SignablePdf()
        {
            string path = Path.GetTempFileName();
            PdfSharp.Pdf.PdfDocument doc = new PdfSharp.Pdf.PdfDocument();
            doc.AddPage();
            // The signing path looks for this keyword: SignCheck and the keyword merger in
            // PDFSignCombinerTests use SignPage01, and a word the file lacks makes
            // ApplySealsToDocument fail.
            doc.Info.Keywords = "SignPage01";
            doc.Save(path);
            return path;
        }

        [Fact]
        public void EachPluginShapeRendersParsableScriptAroundItsObject()
        {
            // Each of these type numbers must render script that node accepts, an element with id
            // DocObj, and no lookup of the outer id.
            foreach (int type in new[] { 15, 16, 38, 109, 111, 112, 113 })
            {
                string html = Render(Control(type));
                Assert.Equal("", ScriptErrors(html));
                Assert.Contains("id=\"DocObj\"", html);
                Assert.DoesNotContain("getElementById('Doc')", html);
            }
            // Any other type renders PDFTip alone, with no markup around it.
            Assert.Equal("no plug-in", Render(Control(999)));
        }

        [Fact]
        public void OpenScriptsOpenTheFileInThePlugin()
        {
            string pdf15 = Render(Control(15));
            // For type 15 Doc_open has an empty body and the file is opened through a direct Open
            // call on window.DocObj; type 109 routes opening to ajaxOpenDoc and type 112 to the
            // object's open method found by id.
            Assert.Contains("function Doc_open(filePath, hasSeal, reload){}", pdf15);
            Assert.Contains("window.DocObj.Open(filePath)", pdf15);
            Assert.Contains("function Doc_open(filePath, hasSeal, reload){ajaxOpenDoc('ajaxdoc','default',filePath);}", Render(Control(109)));
            Assert.Contains("document.getElementById('DocObj').open('' + filePath + '');", Render(Control(112)));
        }

        [Fact]
        public void PluginObjectsCarryTheirParametersAndEvents()
        {
            Assert.StartsWith("<object border=0 id=\"DocObj\"", Render(Control(16)));
            string pdf111 = Render(Control(111));
            // For type 111 the CursorType parameter has to come before the closing OBJECT tag,
            // that is, inside the object element.
            Assert.True(pdf111.IndexOf("CursorType", StringComparison.Ordinal) < pdf111.IndexOf("</OBJECT>", StringComparison.Ordinal));
            Assert.Contains("DocObj_MyOCX.attachEvent", Render(Control(113)));
        }

        [Fact]
        public void Pdf38SignFunctionsGoToTheCloudSealService()
        {
            string pdf38 = Render(Control(38));
            Assert.Contains("Doc_InsertSign = function (filePath,signListPath,ssoLoginID) {", pdf38);
            Assert.Contains("return CE_InitSign('sealservice');", pdf38);
        }

        [Fact]
        public void BztActivationPutsTheServicesCodeIntoThePage()
        {
            EpDocShowCtl ctl = Control(38);
            // The JSON's URL points at the activation service started below, and its appId equals
            // the secret that service is given.
            ctl.BZTCodeParam = "{\"taskType\":\"sign\",\"appId\":\"app-secret\",\"user\":\"bidder\",\"URL\":\"http://127.0.0.1:18465/activate\",\"callBackClsName\":\"cb\"}";
            using (new BztActivationService("http://127.0.0.1:18465/activate", "app-secret"))
            {
                // 44 Base64 characters carry 31 to 33 bytes, so the pattern fixes the length of
                // the code the service returned.
                Assert.Matches("UrlIp = '[A-Za-z0-9+/=]{44}';", Render(ctl));
            }
        }

        [Fact]
        public void SealsOfTheFileAndOfTheKey()
        {
            // GetImgStr reads seal images from CertFolder.Path; bytes 1,2,3 encode to AQID and
            // 4,5,6 to BAUG, which is what the expected strings contain.
            File.WriteAllBytes(Path.Combine(CertFolder.Path, "seal.png"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(CertFolder.Path, "stamp.png"), new byte[] { 4, 5, 6 });
            EpDocShowCtl.IPdf pdf15 = Control(15).Pdf;
            EpDocShowCtl.IPdf pdf38 = Control(38).Pdf;

            Assert.True(pdf15.HasSeal(Pdf("/SealList [1 0 R]")));
            Assert.False(pdf15.HasSeal(Pdf("/Pages 2 0 R")));
            Assert.True(pdf38.HasSeal(Pdf("<SignID>7</SignID>")));
            // Two /ByteRange entries count as two seals.
            Assert.Equal(2, Control(111).Pdf.GetSealCnt(Pdf("/ByteRange [0 1 2 3]\n/ByteRange [0 4 5 6]")));

            // Type 15 with an empty licence joins name_file_base64 entries with ';', while type 38
            // with a licence gives name,base64 pairs joined by '|'.
            Assert.Equal("seal_seal.png_AQID;stamp_stamp.png_BAUG", pdf15.GetImgStr(0, ""));
            Assert.Equal("seal,AQID|stamp,BAUG", pdf38.GetImgStr(0, "lic"));
            Assert.Equal(2, pdf38.GetImgCnt("lic"));
        }

        [Fact]
        public void SignCheckNeedsTheKeysPin()
        {
            EpDocShowCtl.IPdf pdf38 = Control(38).Pdf;
            string file = SignablePdf();
            // Comparing OpenForms before and after shows that SignCheck leaves no window open,
            // whether the PIN is right or wrong.
            int forms = System.Windows.Forms.Application.OpenForms.Count;

            Assert.True(pdf38.SignCheck(file, "111111", "lic"));
            Assert.False(pdf38.SignCheck(file, "000000", "lic"));
            // After both calls the file holds a single seal, so only the call with the right PIN
            // signed and the failed one added nothing.
            Assert.Single(PdfSeals.Read(file));
            Assert.Equal(forms, System.Windows.Forms.Application.OpenForms.Count);
        }

        [Fact]
        public void SealCertificateEndDate()
        {
            // The end date comes back as yyyy-MM-dd HH:mm:ss; after TestCerts.Install() with no
            // certificates the same call returns an empty string.
            Assert.Equal(key[0].NotAfter.ToString("yyyy-MM-dd HH:mm:ss"), Control(38).Pdf.GetQZEndTime(""));
            TestCerts.Install();
            Assert.Equal("", Control(38).Pdf.GetQZEndTime(""));
        }
    }
}
