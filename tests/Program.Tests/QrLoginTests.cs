/*
 * Runs the QR-login CA backends through WelveLio's static state: CAInit picks a backend by number,
 * ProcessTBFileRequest starts the login, and the getters then read what that session stored. A
 * QrLoginServer built from app settings is created for each test and disposed afterwards. Login
 * polls it for a pending scan on a background task while the request blocks. Other tests cover SM2
 * signature checks on the server path, client script for each backend, a session refused by a
 * server with another secret, and the chunked key wrapping of backend 318.
 */
using NorvoBex;
using NorvoBex.TBFile;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using ResourceStrings;
using StandIns;
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The QR-login backends (195 and its family): the certificate dialog gets the stand-in key's certificates
    /// from the QR server once the phone has scanned.
    /// </summary>
    public class QrLoginTests : IDisposable
    {
        /// <summary>
        /// The first certificate is the one the getters report; the private key of the second
        /// unwraps what GetEncryptSK produces.
        /// </summary>
        private readonly X509Certificate2[] key = TestCerts.InsertKey("CN=QR Bidder, O=TestCA");
        private readonly QrLoginServer server = new QrLoginServer(ConfigurationManager.AppSettings["QRLoginServer"], ConfigurationManager.AppSettings["QRSecretKey"]);

        public void Dispose()
        {
            server.Dispose();
        }

        private RtnMsg Login(int caType)
        {
            // CAInit must come first, since ProcessTBFileRequest runs on the WelveLio.cABase it
            // sets.
            WelveLio.CAInit(caType);
            Task phone = Task.Run(() =>
            {
                // Polls every 100 ms for at most 100 tries, about ten seconds, and stops as soon
                // as ScanPending reports true.
                for (int i = 0; i < 100 && !server.ScanPending(); i++)
                {
                    Thread.Sleep(100);
                }
            });
            RtnMsg result = WelveLio.cABase.ProcessTBFileRequest(new TBFileCAContext { AppName = "bid", AppUrl = "http://127.0.0.1/" });
            // Waiting after the request passes on any exception from the poller and keeps it from
            // running into the next test.
            phone.Wait();
            return result;
        }

        [Fact]
        public void Ca195ReadsTheScannedCertificates()
        {
            Assert.True(Login(195).IsGood);

            // The serial is compared in lower case, and GetCertDN gives the issuer, not the
            // subject.
            Assert.Equal(key[0].SerialNumber.ToLower(), WelveLio.GetCertSN());
            Assert.Equal(key[0].Issuer, WelveLio.GetCertDN(""));
            Assert.Equal(Convert.ToBase64String(key[0].RawData), WelveLio.GetCertConext());
            Assert.Equal(Convert.ToBase64String(key[1].RawData), WelveLio.GetCertEncrypt());
            Assert.Equal("DEV0001", WelveLio.GetDeviceNumber());
            Assert.Equal("TestCA", WelveLio.GetCertUnitName());
            Assert.Equal(ComFunction.HashString("text"), WelveLio.EpSignData("text", 0));
            // This backend answers 2 for the PIN, while 318 answers 1 for any PIN.
            Assert.Equal(2, WelveLio.Ep_CheckUserPin("111111"));

            string cer = Path.GetTempFileName();
            File.WriteAllBytes(cer, key[1].RawData);
            string wrapped = WelveLio.GetEncryptSK("sk", cer);
            // false selects PKCS#1 v1.5 padding rather than OAEP, and it must match how
            // GetEncryptSK wrapped sk to the .cer file.
            Assert.Equal("sk", Encoding.UTF8.GetString(((RSACryptoServiceProvider)key[1].PrivateKey).Decrypt(Convert.FromBase64String(wrapped), false)));
        }

        [Fact]
        public void QrBackendsVerifySM2SignaturesOnTheServerPath()
        {
            ECPrivateKeyParameters privateKey;
            string cert = Convert.ToBase64String(TestCerts.MakeSM2("CN=SM2 Signer", out privateKey));
            SM2Signer signer = new SM2Signer();
            signer.Init(true, privateKey);
            byte[] data = Encoding.UTF8.GetBytes("offer");
            signer.BlockUpdate(data, 0, data.Length);
            // Signs offer with BouncyCastle's SM2Signer using the private key of a freshly made
            // SM2 certificate; the certificate and signature travel Base64-encoded.
            byte[] signature = signer.GenerateSignature();
            WelveLio.CAInit(195);

            // The backend's DataVerifyOnServer and EpDataVerify under 318 and 356 must all give
            // the same StringLookup text for a good signature.
            Assert.Equal(StringLookup.Get(69870), WelveLio.cABase.DataVerifyOnServer("offer", cert, Convert.ToBase64String(signature)));
            Assert.Equal(StringLookup.Get(69870), WelveLio.EpDataVerify(318, "offer", cert, Convert.ToBase64String(signature)));
            Assert.Equal(StringLookup.Get(69870), WelveLio.EpDataVerify(356, "offer", cert, Convert.ToBase64String(signature)));
            Assert.IsType<CertificateClient.CaProviderBase>(WelveLio.cABase);
            // Flipping the lowest bit of the last byte breaks the signature, and every route must
            // then give the other text.
            signature[signature.Length - 1] ^= 1;
            Assert.Equal(StringLookup.Get(11324), WelveLio.cABase.DataVerifyOnServer("offer", cert, Convert.ToBase64String(signature)));
            Assert.Equal(StringLookup.Get(11324), WelveLio.EpDataVerify(318, "offer", cert, Convert.ToBase64String(signature)));
            Assert.Equal(StringLookup.Get(11324), WelveLio.EpDataVerify(356, "offer", cert, Convert.ToBase64String(signature)));
            Assert.Equal(StringLookup.Get(69870), WelveLio.GetCAInstance(318).DataVerify("offer", "x", "y", 0, "", 0, 0));
        }

        [Fact]
        public void EachBackendWritesItsClientScript()
        {
            foreach (int code in new[] { 195, 313, 318, 321, 356 })
            {
                // Each backend must write non-empty client script for both an ie and a chrome
                // BrowserInfo.
                Assert.NotEqual("", WelveLio.GetCAInstance(code, new System.Collections.Generic.Dictionary<string, string> { { "BrowserInfo", "ie" } }).EpClientJS().ToString());
                Assert.NotEqual("", WelveLio.GetCAInstance(code, new System.Collections.Generic.Dictionary<string, string> { { "BrowserInfo", "chrome" } }).EpClientJS().ToString());
            }
        }

        [Fact]
        public void RefusedSessionIsAnError()
        {
            // Disposing the per-test server first lets a server with a different secret use the
            // configured address; the login must then fail.
            server.Dispose();
            using (new QrLoginServer(ConfigurationManager.AppSettings["QRLoginServer"], "another secret"))
            {
                WelveLio.CAInit(195);
                Assert.False(WelveLio.cABase.ProcessTBFileRequest(new TBFileCAContext { AppName = "bid" }).IsGood);
            }
        }

        [Fact]
        public void Ca313ReadsTheScannedCertificates()
        {
            Assert.True(Login(313).IsGood);

            Assert.Equal(key[0].SerialNumber.ToLower(), WelveLio.GetCertSN());
            Assert.Equal("DEV0001", WelveLio.GetDeviceNumber());
            Assert.Equal("TestCA", WelveLio.GetCertUnitName());
        }

        [Fact]
        public void Ca318EncryptsTheKeyInChunksThroughTheKeyService()
        {
            Assert.True(Login(318).IsGood);
            Assert.Equal(key[0].SerialNumber.ToLower(), WelveLio.GetCertSN());
            // Backend 318 reports the subject's CN as the unit name, while 195, 313 and 321 give
            // the O value TestCA.
            Assert.Equal("QR Bidder", WelveLio.GetCertUnitName());
            Assert.Equal("DEV0001", WelveLio.GetDeviceNumber());
            Assert.Equal(1, WelveLio.Ep_CheckUserPin("any"));

            string sk = new string('k', 128) + new string('s', 128);
            using (new KeyEncryptionService(ConfigurationManager.AppSettings["GetCertSNAPI"], ConfigurationManager.AppSettings["GetCertSNSecretKey"]))
            {
                // GetEncryptSK gets no .cer path here and goes through the key service at
                // GetCertSNAPI; the 256-character key comes back as two ★-joined chunks.
                string[] chunks = WelveLio.GetEncryptSK(sk, "").Split('★');
                Assert.Equal(2, chunks.Length);
                // Each chunk decrypts with the encryption certificate, and the two plaintexts
                // joined in order give sk back.
                Assert.Equal(sk, Encoding.UTF8.GetString(SoftKey.Decrypt(key[1], chunks[0])) + Encoding.UTF8.GetString(SoftKey.Decrypt(key[1], chunks[1])));
            }
        }

        [Fact]
        public void Ca321KeepsTheScannedDeviceNumber()
        {
            Assert.True(Login(321).IsGood);
            Assert.Equal(key[0].SerialNumber.ToLower(), WelveLio.GetCertSN());
            Assert.Equal("TestCA", WelveLio.GetCertUnitName());
            Assert.Equal("DEV0001", WelveLio.GetDeviceNumber());
        }
    }
}
