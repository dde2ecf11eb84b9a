/*
 * Drives each key-device backend through the static WelveLio facade, starting with CAInit(code)
 * and EpCertInit, on a key pair inserted fresh for every test. The backends differ in their
 * results: PIN failure codes, verify result strings, where the unit name comes from, and what
 * GetCertDN returns. So each test pins one backend's exact values. Signatures are corrupted by one
 * bit to prove that verification really checks them. Key wrapping is tested through a temporary
 * file holding the encryption certificate.
 */
using NorvoBex;
using ResourceStrings;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The key-device backends on their stand-in devices, through WelveLio: open, certificate facts, PIN,
    /// signing and verifying, key wrapping, seals and client script.
    /// </summary>
    public class DeviceBackendTests
    {
        /// <summary>
        /// The subject carries both CN and OU. Backends 358 and 95 report "Device Bidder" (the CN)
        /// as the unit name, while 369 and 138 report "Bids" (the OU).
        /// </summary>
        private readonly X509Certificate2[] key = TestCerts.InsertKey("CN=Device Bidder, OU=Bids, O=TestCA");

        /// <summary>
        /// Flips the lowest bit of the last byte, so the signature keeps its length but differs by
        /// one bit. For example, a last byte of 0x41 becomes 0x40.
        /// </summary>
        private static string Changed(string signature)
        {
            byte[] data = Convert.FromBase64String(signature);
            data[data.Length - 1] ^= 1;
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Writes key[1] to a temporary file, either as PEM or as bare Base64 of the DER bytes.
        /// Backends 369 and 138 are given PEM, and backend 66 is given Base64.
        /// </summary>
        private string EncryptionCertFile(bool pem)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, pem ? TestCerts.Pem(key[1]) : Convert.ToBase64String(key[1].RawData));
            return path;
        }

        [Fact]
        public void Ca358SignsAfterThePinCheck()
        {
            Assert.Equal(1, WelveLio.CAInit(358));
            Assert.Equal(1, WelveLio.EpCertInit(1, "", ""));
            Assert.Equal(key[0].SerialNumber, WelveLio.GetCertSN());
            Assert.Equal("Device Bidder", WelveLio.GetCertUnitName());
            Assert.Equal(key[0].Issuer, WelveLio.GetCertDN(""));
            Assert.Equal(Convert.ToBase64String(key[1].RawData), WelveLio.GetCertEncrypt());
            Assert.Equal("DEV0001", WelveLio.GetDeviceNumber());

            // The wrong PIN is tried first and must give 0. After that, the right PIN still gives
            // 1.
            Assert.Equal(0, WelveLio.Ep_CheckUserPin("000000"));
            Assert.Equal(1, WelveLio.Ep_CheckUserPin("111111"));
            string signature = WelveLio.EpSignData("offer", 0);
            string cert = WelveLio.GetCertConext();
            // Backend 358 reports verification as "success" or "failed".
            Assert.Equal("success", WelveLio.EpDataVerify("offer", cert, signature, 0, "", 0, 0));
            Assert.Equal("failed", WelveLio.EpDataVerify("offer", cert, Changed(signature), 0, "", 0, 0));
        }

        [Fact]
        public void Ca369KeepsItsControlAfterSigningAndVerifying()
        {
            Assert.Equal(1, WelveLio.CAInit(369));
            Assert.Equal(1, WelveLio.EpCertInit(1, "", ""));
            Assert.Equal(1, WelveLio.Ep_CheckUserPin("111111"));
            string signature = WelveLio.EpSignData("hash", 1);
            string cert = WelveLio.GetCertConext();

            // Backend 369 answers "1" for a good signature and "-2" for a changed one. The
            // certificate getters after it must still work, so verifying must leave the loaded
            // control usable.
            Assert.Equal("1", WelveLio.EpDataVerify("hash", cert, signature, 1, "", 0, 0));
            Assert.Equal("-2", WelveLio.EpDataVerify("hash", cert, Changed(signature), 1, "", 0, 0));
            Assert.Equal(key[0].SerialNumber, WelveLio.GetCertSN());
            Assert.Equal("Bids", WelveLio.GetCertUnitName());
            Assert.Equal("DEV0001", WelveLio.GetDeviceNumber());
            Assert.Equal("sk", WelveLio.GetDecryptSK(WelveLio.GetEncryptSK("sk", EncryptionCertFile(true))));
        }

        [Fact]
        public void Ca95SignsPkcs7WithThePin()
        {
            Assert.Equal(1, WelveLio.CAInit(95));
            Assert.Equal(1, WelveLio.EpCertInit(1, "", ""));
            Assert.Equal(0, WelveLio.Ep_CheckUserPin("000000"));
            Assert.Equal(1, WelveLio.Ep_CheckUserPin("111111"));
            Assert.Equal(key[0].SerialNumber, WelveLio.GetCertSN());
            Assert.Equal("Device Bidder", WelveLio.GetCertUnitName());

            string p7 = WelveLio.EpSignData("offer", 0);
            // The certificate argument is empty, so the signer's certificate must travel inside
            // the PKCS#7 signature itself.
            Assert.Equal("True", WelveLio.EpDataVerify("offer", "", p7, 0, "", 0, 0));
            Assert.Equal("False", WelveLio.EpDataVerify("offer!", "", p7, 0, "", 0, 0));
            string script = WelveLio.cABase.EpClientJS().ToString();
            // Splitting on "</object>" gives one more piece than there are tags, so 3 pieces means
            // exactly 2 object tags.
            Assert.Equal(2, script.Split(new[] { "</object>" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void Ca138DesktopKeyVerifiesWithoutEndingTheProcess()
        {
            Assert.Equal(1, WelveLio.CAInit(138));
            Assert.Equal(1, WelveLio.EpCertInit(1, "", ""));
            Assert.Equal(key[0].SerialNumber, WelveLio.GetCertSN());
            Assert.Equal("Bids", WelveLio.GetCertUnitName());
            // Unlike backend 208, backend 138 gives the subject DN here.
            Assert.Equal(key[0].Subject, WelveLio.GetCertDN(""));
            Assert.Equal("DEV0001", WelveLio.GetDeviceNumber());
            Assert.Equal(1, WelveLio.Ep_CheckUserPin("111111"));
            Assert.Equal(0, WelveLio.Ep_CheckUserPin("000000"));

            string signature = WelveLio.EpSignData("offer", 0);
            string cert = WelveLio.GetCertConext();
            // The expected results are resource strings looked up by id: 11324 for a good
            // signature and 69870 for a changed one.
            Assert.Equal(StringLookup.Get(11324), WelveLio.EpDataVerify("offer", cert, signature, 0, "", 0, 0));
            Assert.Equal(StringLookup.Get(69870), WelveLio.EpDataVerify("offer", cert, Changed(signature), 0, "", 0, 0));
            // The server check is expected to give these ids for these inputs; only the id
            // returned for each input is pinned.
            Assert.Equal(StringLookup.Get(69870), WelveLio.cABase.DataVerifyOnServer("offer", cert, signature));
            Assert.Equal(StringLookup.Get(11324), WelveLio.cABase.DataVerifyOnServer("offer", "not a certificate", signature));
            // The rest of the test runs after the verifications, so they must not end the process.
            Assert.Equal("sk", WelveLio.GetDecryptSK(WelveLio.GetEncryptSK("sk", EncryptionCertFile(true))));
        }

        [Fact]
        public void Ca66SignsVerifiesAndListsItsSeals()
        {
            string png = Path.Combine(StandIns.CertFolder.Path, "Contract Seal.png");
            // The seal image is written into the certificate folder before CAInit(66).
            // GetSignatureInfo and GetSealInfo take the label "Contract Seal" from its file name
            // without the extension.
            using (var bitmap = new System.Drawing.Bitmap(2, 2)) bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            Assert.Equal(1, WelveLio.CAInit(66));
            Assert.Equal(1, WelveLio.EpCertInit(1, "", ""));
            Assert.Equal(key[0].SerialNumber, WelveLio.GetCertSN());
            // For backend 66, the device number is the certificate serial, not "DEV0001".
            Assert.Equal(key[0].SerialNumber, WelveLio.GetDeviceNumber());
            Assert.Equal(0, WelveLio.Ep_CheckUserPin("000000"));
            Assert.Equal(1, WelveLio.Ep_CheckUserPin("111111"));

            string signature = WelveLio.EpSignData("offer", 0);
            string cert = Convert.ToBase64String(key[0].RawData);
            Assert.Equal("验证成功", WelveLio.EpDataVerify("offer", cert, signature, 0, "", 0, 0));
            Assert.Equal("验证失败", WelveLio.EpDataVerify("offer", cert, Changed(signature), 0, "", 0, 0));
            Assert.Equal("验证成功", WelveLio.cABase.DataVerifyOnServer("offer", cert, signature));
            // Non-ASCII data is signed and checked on the server, so both sides must encode the
            // text the same way.
            Assert.Equal("验证成功", WelveLio.cABase.DataVerifyOnServer("投标报价", cert, WelveLio.EpSignData("投标报价", 0)));
            Assert.Equal("sk", WelveLio.GetDecryptSK(WelveLio.GetEncryptSK("sk", EncryptionCertFile(false))));
            // The expected form is the label, then NotAfter as yyyy-MM-dd, then the serial, joined
            // by hyphens.
            Assert.Equal("Contract Seal-" + key[0].NotAfter.ToString("yyyy-MM-dd") + "-" + key[0].SerialNumber, WelveLio.cABase.GetSignatureInfo(""));
            var seal = Newtonsoft.Json.Linq.JArray.Parse(WelveLio.cABase.GetSealInfo(""))[0];
            Assert.Equal("Contract Seal", seal["Label"].ToString());
            Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(png)), seal["ImageBase64"].ToString());
        }

        [Fact]
        public void Ca381VerifyingAnotherSignerKeepsTheUsersCertificate()
        {
            X509Certificate2 other = TestCerts.Make("CN=Other Signer", 0xC0, DateTime.Now.AddDays(-1), DateTime.Now.AddYears(1));
            string signature = Convert.ToBase64String(((RSACryptoServiceProvider)other.PrivateKey).SignData(Encoding.UTF8.GetBytes("x"), "SHA1"));
            Assert.Equal(1, WelveLio.CAInit(381));
            // The key is inserted after CAInit, with its O set to the backend's own issuer. That
            // way, the issuer filter accepts it as the user's certificate.
            X509Certificate2[] own = TestCerts.InsertKey("CN=User, O=" + WelveLio.cABase.GetIssuer());
            Assert.Equal(own[0].SerialNumber, WelveLio.GetCertSN());

            // The verify result is ignored. The test only checks that verifying another signer
            // leaves GetCertSN on the user's serial.
            WelveLio.EpDataVerify("x", Convert.ToBase64String(other.RawData), signature, 0, "", 0, 0);
            Assert.Equal(own[0].SerialNumber, WelveLio.GetCertSN());
        }

        [Fact]
        public void Ca287ScriptDefinesSelectCertAndHandWriteReqAndSigns()
        {
            CABase ca = WelveLio.GetCAInstance(287);
            // With IsIEBrowser false, the script for non-IE browsers is rendered.
            ca.IsIEBrowser = false;
            string script = ca.EpClientJS().ToString();
            string js = Path.GetTempFileName() + ".js";
            // The file defines just enough globals for the script to load under node. The fake
            // BJCA_AIO.ClientSDK.signData calls its success callback at once with "p7". After the
            // script, the callback is replaced so that it prints the types of SelectCert and
            // HandWriteReq and the signing result, and then Sign is called.
            File.WriteAllText(js, "var navigator = { userAgent: '' }, document = { getElementById: function () { return null; } }, alert = function () { };\n" +
                "var BJCA_AIO = { Client: { getDefaultRuntime: function () { return {}; } }, ClientSDK: { getSignDataOptions: function () { return { displayView: {}, originalData: [] }; }, signData: function (c, r, ok) { ok('p7'); } } };\n" +
                script + "\nTempOcx.enterSignatureCallback = function (r) { console.log(typeof TempOcx.SelectCert + ' ' + typeof TempOcx.HandWriteReq + ' ' + r); };\nSign('sn');");
            // This requires node on the PATH. Standard output is read to the end before
            // WaitForExit, so the child cannot block on a full pipe.
            Process node = Process.Start(new ProcessStartInfo("node", js) { RedirectStandardOutput = true, UseShellExecute = false });
            string output = node.StandardOutput.ReadToEnd();
            node.WaitForExit();
            // "function function p7" means both members are defined as functions and Sign
            // delivered the value returned by the SDK.
            Assert.Equal("function function p7", output.Trim());

            ca.IsIEBrowser = true;
            // With IsIEBrowser true, the object markup must carry this CLSID.
            Assert.Contains("clsid:655B3737-8436-4095-A04B-F3CB2B8CEA51", ca.EpClientObj().ToString());
        }

        [Fact]
        public void ScriptOnlyBackendsWriteTheirScript()
        {
            foreach (int code in new[] { 203, 344, 335, 207, 66, 358, 369, 95 })
            {
                string script = WelveLio.GetCAInstance(code).EpClientJS().ToString();
                Assert.NotEqual("", script);
                // ScriptErrors gives "" for script that parses. The code prefix makes a failure
                // name the backend that failed.
                Assert.Equal(code + ": ", code + ": " + EpDocShowCtlTests.ScriptErrors(script));
            }
            // For backend 364, only the object markup is checked.
            Assert.NotEqual("", WelveLio.GetCAInstance(364).EpClientObj().ToString());
        }
    }
}
