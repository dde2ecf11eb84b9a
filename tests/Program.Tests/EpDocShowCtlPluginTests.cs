/*
 * Renders EpDocShowCtl for each plug-in PDFType and checks the page script: it must parse, address
 * the object by ObjId, fill in its placeholders, and escape the tip. The tests then call the
 * server-side IPdf jobs for seal lists, the seal web API, cloud stamps, signing with a PIN and
 * seal detection. Seal images come from the two PNG files the constructor writes into the
 * certificate folder, so the expected Base64 is fixed. The seal named 合同章 always comes before 手写印章
 * in the expected lists.
 */
using Alvorio.ZTB.WebControls;
using StandIns;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.UI;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The plug-in classes of .6-.9, _PDF and PDF138-PDF141: their page script and their server jobs.
    /// </summary>
    public class EpDocShowCtlPluginTests
    {
        private readonly X509Certificate2[] key = TestCerts.InsertKey("CN=Plugin Holder, O=TestCA");

        public EpDocShowCtlPluginTests()
        {
            // Converting {1, 2, 3} to Base64 gives "AQID", and {4, 5, 6} gives "BAUG". These are
            // the image strings expected for 手写印章 and 合同章.
            File.WriteAllBytes(Path.Combine(CertFolder.Path, "手写印章.png"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(CertFolder.Path, "合同章.png"), new byte[] { 4, 5, 6 });
        }

        private static EpDocShowCtl Control(int type, bool rights = true)
        {
            // rights switches the open/close, print and sign permissions together. The apostrophes
            // in PDFTip test HTML escaping.
            return new EpDocShowCtl { ID = "Doc", ObjId = "DocObj", PDFType = type, PDFTip = "tip 'x'", CanOpenCloseFile = rights, CanPrintFile = rights, CanSignFile = rights };
        }

        private static string Render(EpDocShowCtl ctl)
        {
            StringWriter html = new StringWriter();
            ctl.RenderControl(new HtmlTextWriter(html));
            return html.ToString();
        }

        [Fact]
        public void EachPluginRendersParsableScript()
        {
            foreach (int type in new[] { 118, 122, 124, 125, 127, 130, 131, 138, 139, 140, 141, 143, 144, 146, 149, 180, 200 })
            {
                foreach (bool rights in new[] { true, false })
                {
                    string html = Render(Control(type, rights));
                    Assert.Equal("", EpDocShowCtlTests.ScriptErrors(html));
                    // The script must reach the object through ObjId "DocObj", never through the
                    // control ID "Doc".
                    Assert.DoesNotContain("getElementById('Doc')", html);
                }
            }

            string pdf125 = Render(Control(125));
            Assert.Contains("if (eventName == 'onDocumentOpened') {", pdf125);
            // These checks show that the format placeholders were filled and that the control ID
            // was not glued to "document.".
            Assert.DoesNotContain("Docdocument.", pdf125);
            Assert.DoesNotContain("{0}{1}", pdf125);
            Assert.Contains("document.getElementById('DocObj').printlocal(", Render(Control(143)));
            Assert.Contains("function Doc_OnCloseFile(", Render(Control(124)));
            Assert.Contains("iframeDocument.CanSignFile = true;", Render(Control(141)));
            // Each apostrophe in the tip must come out as &#39; inside the attribute value.
            Assert.Contains("value='tip &#39;x&#39;'", Render(Control(141)));
            string pdf144 = Render(Control(144, false));
            // Even without rights, type 144 must render the object and its _DocFile element under
            // the ObjId.
            Assert.Contains("id=\"DocObj\"", pdf144);
            Assert.Contains("id=\"DocObj_DocFile\"", pdf144);
            Assert.Contains("document.getElementById('DocObj_DocFile')", pdf144);
            string pdf180 = Render(Control(180));
            Assert.Contains("ocxParentId = 'Doc_OcxBodyDiv';", pdf180);
            Assert.Contains("id=\"Doc_OcxBodyDiv\"", pdf180);
            Assert.Contains("id=\"Doc_CurrPageIndex\"", pdf180);
        }

        [Fact]
        public void SealsFromTheKeyAndItsPlugins()
        {
            string pdf124 = Control(124).Pdf.GetImgStr(0, "");
            // Type 124 starts with the composed 合同章 entry stamped with today's date, followed by
            // an "@"-separated 手写印章 entry.
            Assert.StartsWith("合成印章合同章|" + DateTime.Now.ToString("yyyy-MM-dd"), pdf124);
            Assert.Contains("@电子印章手写印章|", pdf124);
            // Type 138 joins "3#name*name" entries with "@".
            Assert.Equal("3#合同章*合同章@3#手写印章*手写印章", Control(138).Pdf.GetImgStr(0, ""));
            // Type 139 joins "name,Base64" entries with "|".
            Assert.Equal("合同章,BAUG|手写印章,AQID", Control(139).Pdf.GetImgStr(0, ""));
            Assert.Equal("合同章", new EpSignature.epsignature.asn1.check.EpStampCheckApi().GetSeal(Control(140).Pdf.GetImgStr(0, "")).sealname);
            // Type 122 writes three numbered lines: the 合同章 image as Base64, the device id, and
            // the issuer's O.
            Assert.Equal("1.字符串刻章内容:BAUG\n2.印章存储介质唯一ID:DEV0001\n3.印章申办机构名称:TestCA", Control(122).Pdf.GetImgStr(0, ""));
            Assert.Equal("BAUG", Control(180).Pdf.GetImgStr(0, ""));

            foreach (string png in Directory.GetFiles(CertFolder.Path, "*.png")) File.Delete(png);
            // With every PNG deleted, there are no seals, and type 140 gives an empty string.
            Assert.Equal("", Control(140).Pdf.GetImgStr(0, ""));
        }

        [Fact]
        public void Pdf141AsksTheSealWebApiForTheCertificatesSeals()
        {
            // The cast to PDF141 is needed to reach GetImgStrByEPlat, which is not part of IPdf.
            EpDocShowCtl.PDF141 pdf141 = (EpDocShowCtl.PDF141)Control(141).Pdf;
            using (new EpSealApiServer(ConfigurationManager.AppSettings["EpSealApi_Url"], ConfigurationManager.AppSettings["EpSealApi_AppSecret"]))
            {
                // Each seal comes back as "serial,name。Base64", joined with "|". An unknown serial
                // gives "".
                Assert.Equal(key[0].SerialNumber + ",合同章。BAUG|" + key[0].SerialNumber + ",手写印章。AQID", pdf141.GetImgStrByEPlat(key[0].SerialNumber));
                Assert.Equal("", pdf141.GetImgStrByEPlat("0BAD"));
            }
        }

        [Fact]
        public void CloudStampSealsOfTheKeyThroughIPdf()
        {
            EpDocShowCtl.IPdf pdf141 = Control(141).Pdf;
            string seals = key[0].SerialNumber + ",合同章。BAUG|" + key[0].SerialNumber + ",手写印章。AQID";
            // Through IPdf, the same seal string arrives inside a JSON object under "seals".
            Assert.Equal(seals, (string)Newtonsoft.Json.Linq.JObject.Parse(pdf141.GetImgStr(0, ""))["seals"]);
            Assert.Equal(2, pdf141.GetImgCnt(""));

            // The type 150 argument is "@"-separated. The seal names must come back in order in
            // the "file" array, and an argument like "no key" gives "".
            var pdf150 = Newtonsoft.Json.Linq.JObject.Parse(Control(150).Pdf.GetImgStr(0, "x@1@token@127.0.0.1@d"))["file"];
            Assert.Equal(new[] { "合同章", "手写印章" }, pdf150.Select(f => (string)f["name"]));
            Assert.Equal("", Control(150).Pdf.GetImgStr(0, "no key"));

            TestCerts.Install();
            // The same pdf141 object now gives "" after TestCerts.Install. The seals are therefore
            // read again on each call, not cached.
            Assert.Equal("", pdf141.GetImgStr(0, ""));
        }

        [Fact]
        public void Pdf141SignCheckSignsAtTheKeywordWithThePin()
        {
            string pdf = EpDocShowCtlTests.SignablePdf();
            EpDocShowCtl.IPdf pdf141 = Control(141).Pdf;
            int forms = System.Windows.Forms.Application.OpenForms.Count;

            // Only the right PIN signs. After the failed attempt, the file must still hold a
            // single seal.
            Assert.True(pdf141.SignCheck(pdf, "111111", ""));
            Assert.False(pdf141.SignCheck(pdf, "000000", ""));
            Assert.Single(PdfSeals.Read(pdf));
            // No window may be left open by signing.
            Assert.Equal(forms, System.Windows.Forms.Application.OpenForms.Count);
            foreach (int type in new[] { 125, 130, 131, 138, 143, 144, 150 })
            {
                // These plug-in types do not sign on the server and must throw
                // NotSupportedException.
                Assert.Throws<NotSupportedException>(() => Control(type).Pdf.SignCheck(pdf, "111111", ""));
            }
            Assert.False(Control(118).Pdf.HasSeal(pdf));
            // Appending this PDF comment line is enough to make type 118 report a seal.
            File.AppendAllText(pdf, "\n% ngenesis\n");
            Assert.True(Control(118).Pdf.HasSeal(pdf));
        }
    }
}
