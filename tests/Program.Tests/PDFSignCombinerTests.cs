/*
 * Calls PDFSignCombiner.Combine with one merger name at a time on a one-page PDF copied into a
 * fresh folder for each test. It then reads the /StubSeals array from the document info with
 * PDFsharp to see which seal strings were merged and in what order. Every entry reads 1|data, and
 * seals pile up across calls in the same test, so later assertions also see earlier merges. A
 * failing call must return false and keep the seals merged before the failure. SiteCombiner
 * repeats calls inside an ASP.NET application domain laid out on disk, for mergers that read the
 * site root or web.config.
 */
using NorvoBex.WebControls;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using StandIns;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// PDFSignCombiner's mergers through Combine, each on a PDF the test makes; the seals are read back with
    /// PDFsharp. Paths with '\' (as the mergers build them) need MONO_IOMAP=all, as the test command sets.
    /// </summary>
    public class PDFSignCombinerTests : IDisposable
    {
        /// <summary>
        /// A Guid without hyphens gives each test instance its own folder and its own bid.pdf.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pdfsign" + Guid.NewGuid().ToString("N"));
        private readonly string pdf;
        private readonly PDFSignCombiner combiner = new PDFSignCombiner();

        public PDFSignCombinerTests()
        {
            Directory.CreateDirectory(dir);
            pdf = Path.Combine(dir, "bid.pdf");
            // Moving the file SignablePdf made gives bid.pdf the SignPage01 keyword that the
            // keyword merger searches for.
            File.Move(EpDocShowCtlTests.SignablePdf(), pdf);
        }

        public void Dispose()
        {
            // Recursive delete also removes anything a merger left in the folder.
            Directory.Delete(dir, true);
        }

        private string[] Seals()
        {
            // A document with no /StubSeals entry gives null, which becomes an empty array so
            // tests can still compare counts and contents.
            PdfArray seals = PdfReader.Open(pdf, PdfDocumentOpenMode.Import).Info.Elements.GetArray("/StubSeals");
            return seals == null ? new string[0] : seals.Elements.Select(e => ((PdfString)e).Value).ToArray();
        }

        private bool Combine(string merger, params string[] data)
        {
            // params lets a test list seal strings inline; they become the List<string> that
            // Combine takes.
            return combiner.Combine(pdf, data.ToList(), merger);
        }

        [Fact]
        public void NativeWrapperMergers()
        {
            Assert.True(Combine("MergeSeals", "pdfsersign-seal"));
            Assert.True(Combine("mergeRealSignature_ERJ", "fj-seal"));
            Assert.True(Combine("mergeRealSignature_CESDK", "tzwy-seal"));
            // One seal from each of the three native-wrapper mergers, in call order.
            Assert.Equal(new[] { "1|pdfsersign-seal", "1|fj-seal", "1|tzwy-seal" }, Seals());
            // A path that doesn't exist makes Combine return false rather than throw.
            Assert.False(combiner.Combine(Path.Combine(dir, "missing.pdf"), new List<string> { "seal" }, "MergeSeals"));

            // A seal that fails ends the list with false, and no temporary copy stays behind.
            Assert.False(Combine("mergeRealSignature_ERJ", "fj-2", "", "fj-3"));
            Assert.False(Combine("mergeRealSignature_CESDK", "", "tzwy-2"));
            // fj-2 was merged before the empty entry stopped the ERJ list, so fj-3 never ran; the
            // CESDK list failed on its first, empty entry and added nothing.
            Assert.Equal("1|fj-2", Seals().Last());
            Assert.Single(Directory.GetFiles(dir));
        }

        [Fact]
        public void MergersByVendorTag()
        {
            Assert.True(Combine("MergeSignaturesByType", "sx-seal☆SX", "st-seal☆ST", "jt-seal☆JT", "bjca-seal☆BJCA", "szca-seal☆SZCA", "kjca-seal☆KJCA"));
            Assert.True(Combine("ApplyReflectiveSignatures", "hebca-seal"));
            // sx-seal is absent: under MergeSignaturesByType the SX tag adds no seal while the
            // call still succeeds, and the other tags each add their seal in list order.
            Assert.Equal(new[] { "1|st-seal", "1|jt-seal", "1|bjca-seal", "1|szca-seal", "1|kjca-seal", "1|hebca-seal" }, Seals());
            // A tag with empty data before it fails the call.
            Assert.False(Combine("MergeSignaturesByType", "☆ST", "jt-2☆JT"));
        }

        [Fact]
        public void XsServerSignatureMerges()
        {
            Assert.True(Combine("MergeSignatureData", "xs-1", "xs-2"));
            // Parts of one entry split on ★ are joined with no separator: part-a★part-b is stored
            // as part-apart-b.
            Assert.True(Combine("MergeSignatureData", "part-a★part-b"));
            Assert.True(Combine("MergeSealsWithFallback", "xs-3"));
            Assert.Equal(new[] { "1|xs-1", "1|xs-2", "1|part-apart-b", "1|xs-3" }, Seals());

            // Nothing to merge: the XS component fails, and its fallback, the chunk merger, is named by hidden strings.
            Assert.False(Combine("MergeSealsWithFallback"));
            // The failed call leaves the four earlier seals as they were.
            Assert.Equal(4, Seals().Length);
        }

        [Fact]
        public void XmlSealsAllSurvive()
        {
            // The seal sits between the escaped DocSealPrefix and DocSealPosfix markers inside
            // QianMingInfo, and only the text between them is stored.
            string Xml(string seal, int page) => "<root><QianMingInfo>&lt;#DocSealPrefix#&gt;" + seal + "&lt;#DocSealPosfix#&gt;</QianMingInfo><pageNo>" + page + "</pageNo><orgDoctype>1</orgDoctype></root>";
            Assert.True(combiner.Combine(pdf, new List<string> { Xml("xml-seal-1", 1), Xml("xml-seal-2", 1) }, "MergeSignXmlFiles"));
            Assert.Equal(new[] { "1|xml-seal-1", "1|xml-seal-2" }, Seals());
            Assert.False(combiner.Combine(pdf, new List<string> { Xml("xml-seal-3", 1), Xml("", 1), Xml("xml-seal-4", 1) }, "MergeSignXmlFiles"));
            // The empty seal in the second entry stops the list: xml-seal-3 stays merged and
            // xml-seal-4 is never added.
            Assert.Equal(new[] { "1|xml-seal-1", "1|xml-seal-2", "1|xml-seal-3" }, Seals());
        }

        [Fact]
        public void HWPostilCommands()
        {
            Assert.True(Combine("ExecuteSignCommands", "hw-seal", "NoLoginImg-seal"));
            // ApplySignCommands positions each entry through the document handle, then signs it with command 930188.
            Assert.True(Combine("ApplySignCommands", "hw-c", "hw-d"));
            Assert.Equal(new[] { "1|hw-seal", "1|NoLoginImg-seal", "1|hw-c", "1|hw-d" }, Seals());
        }

        [Fact]
        public void KeywordSealOfTheAutoSealClient()
        {
            // The entry has six ★-separated fields; the second is the keyword searched for in the
            // PDF and the last is the seal id, stored as SEAL-7@SignPage01.
            Assert.True(Combine("ApplySealsToDocument", "x★SignPage01★127.0.0.1★pkg★x★SEAL-7"));
            Assert.Equal(new[] { "1|SEAL-7@SignPage01" }, Seals());
            // A keyword the PDF lacks makes the call fail.
            Assert.False(Combine("ApplySealsToDocument", "x★NoSuchWord★127.0.0.1★pkg★x★SEAL-7"));
        }

        [Fact]
        public void SecureSealClientRequest()
        {
            string image = Convert.ToBase64String(new byte[] { 1, 2, 3 });
            // The first field names the target PDF itself, the second is a Base64 image; the
            // stored seal ends with the last two fields.
            Assert.True(Combine("ExecuteSealTasks", pdf + "★" + image + "★img★app★cert★hash★sign"));
            Assert.Single(Seals());
            Assert.Contains("★hash★sign", Seals()[0]);
        }

        [Fact]
        public void RemoteMergeServiceGetsThePdfIntact()
        {
            // The merge service listens at the configured PdfSignCombinerUrl only for the lifetime
            // of the using block.
            using (new PdfMergeService(ConfigurationManager.AppSettings["PdfSignCombinerUrl"]))
            {
                // The characters +, / and = have to survive the round trip, so the stored string
                // is compared exactly as sent.
                Assert.True(Combine("ConvertWithRemoteService", "remote+seal/="));
                Assert.False(Combine("ConvertWithRemoteService", "remote-2", ""));
            }
            // remote-2 was merged before the empty entry failed its call, so both remote seals
            // remain after the service stops.
            Assert.Equal(new[] { "1|remote+seal/=", "1|remote-2" }, Seals());
        }

        [Fact]
        public void ComAndSdkMergers()
        {
            // The entry is Base64 of UTF-8 text, and the decoded text is what gets stored.
            Assert.True(Combine("SealWithEdcCom", Convert.ToBase64String(Encoding.UTF8.GetBytes("<sig>edc</sig>"))));
            Assert.True(Combine("mergeRealSignature_TZCA", "tzca-seal"));
            // The DisplayDpi=96; prefix stays part of the stored seal.
            Assert.True(Combine("mergeRealSignature_ErCA", "DisplayDpi=96;biceng-seal"));
            Assert.True(Combine("MergeSealsWithEpSignature", "wx-1", "wx-2"));
            Assert.Equal(new[] { "1|<sig>edc</sig>", "1|tzca-seal", "1|DisplayDpi=96;biceng-seal", "1|wx-1", "1|wx-2" }, Seals());
        }

        [Fact]
        public void ComponentsBesideTheLibraryMerge()
        {
            Assert.True(Combine("InvokeSealMethodFromAssemblyDir", Convert.ToBase64String(Encoding.Default.GetBytes("control-1"))));
            // The middle field is dropped: signet-data★1★cert-b64 is stored as
            // signet-data★cert-b64.
            Assert.True(Combine("ApplySignatureViaAssembly", "signet-data★1★cert-b64"));
            Assert.Equal(new[] { "1|control-1", "1|signet-data★cert-b64" }, Seals());
            // Only bid.pdf is left in the folder after these mergers ran.
            Assert.Single(Directory.GetFiles(dir));
        }

        [Fact]
        public void InASiteWithTheClientComponentAndTheBatchService()
        {
            SiteCombiner site = SiteCombiner.Create(Path.Combine(dir, "site"));
            Assert.True(site.Combine(pdf, new[] { "control-1", "control-2" }, "InvokeSealMethod"));
            // ¤ splits one entry into separate seals, batch-1 and batch-2, and an entry of a URL
            // joined by ★ to seal data stores only the seal data.
            Assert.True(site.Combine(pdf, new[] { "batch-1¤batch-2", "http://127.0.0.1/sign★chromiumweb-seal" }, "mergeRealSignature_CESDK"));
            Assert.Equal(new[] { "1|control-1", "1|control-2", "1|batch-1", "1|batch-2", "1|chromiumweb-seal" }, Seals());
            // An entry that starts with ¤, and so has an empty first part, fails the call.
            Assert.False(site.Combine(pdf, new[] { "¤batch-3" }, "mergeRealSignature_CESDK"));
        }

        [Fact]
        public void KingGridMergeWithStraddleGroups()
        {
            // Lines marked straddle: and straddle-end: are merged first, in order, before the
            // plain line, as the expected order kg-s1, kg-s2, kg-1 shows.
            Assert.True(combiner.CombineWhithNewZALBEVANJinGe(pdf, new List<string> { "kg-1\nstraddle:kg-s1\nstraddle-end:kg-s2" }));
            Assert.Equal(new[] { "1|kg-s1", "1|kg-s2", "1|kg-1" }, Seals());
        }
    }

    /// <summary>
    /// PDFSignCombiner in an ASP.NET site, as a page calls it: the site root holds the installed client component
    /// (Control\rsa.dll) and a web.config that names the TZWY batch-signing service.
    /// </summary>
    public class SiteCombiner : MarshalByRefObject
    {
        /// <summary>
        /// Builds the site folder, then CreateApplicationHost starts an ASP.NET domain rooted there
        /// and returns a proxy to a SiteCombiner created inside it; deriving from
        /// MarshalByRefObject is what lets calls cross that domain boundary.
        /// </summary>
        public static SiteCombiner Create(string site)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            Directory.CreateDirectory(Path.Combine(site, "Control"));
            // CreateApplicationHost loads the type from the site's bin folder, so every dll of the
            // test's base directory is copied there.
            foreach (string dll in Directory.GetFiles(bin, "*.dll"))
            {
                File.Copy(dll, Path.Combine(site, "bin", Path.GetFileName(dll)));
            }
            File.Copy(Path.Combine(bin, "Control", "rsa.dll"), Path.Combine(site, "Control", "rsa.dll"));
            File.WriteAllText(Path.Combine(site, "web.config"), "<configuration><appSettings><add key=\"CESDKUrl\" value=\"http://127.0.0.1:18468/TZGMBatchSign\" /></appSettings></configuration>");
            return (SiteCombiner)System.Web.Hosting.ApplicationHost.CreateApplicationHost(typeof(SiteCombiner), "/", site);
        }

        public bool Combine(string pdf, string[] data, string merger)
        {
            // This runs inside the hosted domain; a HttpContext over an empty SimpleWorkerRequest
            // means code that reads HttpContext.Current finds a request there.
            System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.Hosting.SimpleWorkerRequest("", "", new StringWriter()));
            return new PDFSignCombiner().Combine(pdf, data.ToList(), merger);
        }
    }
}
