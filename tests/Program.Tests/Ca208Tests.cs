/*
 * Runs backend 208 end to end through the static WelveLio facade against the key inserted for each
 * test. The tests read certificate facts, sign and verify (by gateway, locally and by file), wrap
 * and unwrap a session key, decrypt a bid file, check the PIN and render client script. Every test
 * calls Open first, because the facade works on whatever CAInit and EpCertInit last loaded. key[0]
 * is the signing certificate and key[1] the encryption certificate, as the GetCertConext and
 * GetCertEncrypt assertions show.
 */
using NorvoBex;
using StandIns;
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Backend 208 (WelveLioClient) on the stand-in USB key through EpCertToolLib.
    /// </summary>
    public class Ca208Tests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test inserts a fresh key pair before
        /// it runs.
        /// </summary>
        private readonly X509Certificate2[] key = TestCerts.InsertKey("CN=Bidder Co, O=TestCA");

        /// <summary>
        /// Reverses the array in place and returns that same array. For example, {1, 2, 3} becomes
        /// {3, 2, 1}. A signature treated this way keeps its length but no longer matches, so the
        /// gateway must answer "False".
        /// </summary>
        private static byte[] Reverse(byte[] data)
        {
            Array.Reverse(data);
            return data;
        }

        private void Open()
        {
            // The old EpCertX control's CLSID is blank in the source, so CAInit reports 0; the new certificates open all the same.
            Assert.Equal(0, WelveLio.CAInit(208));
            // EpCertInit must report 1 once the key's certificates are loaded. The getters
            // asserted in the tests depend on this call having succeeded.
            Assert.Equal(1, WelveLio.EpCertInit(1, "", ""));
        }

        [Fact]
        public void ReadsTheKeysCertificates()
        {
            Open();

            Assert.Equal(key[0].SerialNumber, WelveLio.GetCertSN());
            // For backend 208, GetCertDN("") is expected to give the issuer DN, not the subject.
            // Backend 138 in DeviceBackendTests expects the subject instead.
            Assert.Equal(key[0].Issuer, WelveLio.GetCertDN(""));
            // The unit name is the CN of the subject passed to InsertKey.
            Assert.Equal("Bidder Co", WelveLio.GetCertUnitName());
            Assert.Equal(key[0].NotAfter.ToString("yyyy-MM-dd HH:mm:ss"), WelveLio.GetCertValidDate());
            Assert.Equal(Convert.ToBase64String(key[0].RawData), WelveLio.GetCertConext());
            Assert.Equal(Convert.ToBase64String(key[1].RawData), WelveLio.GetCertEncrypt());
            Assert.Equal("DEV0001", WelveLio.GetDeviceNumber());
        }

        [Fact]
        public void SignsAndTheGatewayVerifies()
        {
            Open();
            string signature = WelveLio.EpSignData("ZGF0YQ==", 1);
            string cert = WelveLio.GetCertConext();
            string changed = Convert.ToBase64String(Reverse(Convert.FromBase64String(signature)));

            // The gateway is disposed at the end of the using block. Only the three server checks
            // inside it can count on the configured CertIP address answering.
            using (new AgwGateway(ConfigurationManager.AppSettings["CertIP"]))
            {
                Assert.Equal("True", WelveLio.cABase.DataVerifyOnServer("ZGF0YQ==", cert, signature));
                Assert.Equal("False", WelveLio.cABase.DataVerifyOnServer("ZGF0YQ==", cert, changed));
                // The JSON variant wraps the same "True"/"False" text in a result property.
                Assert.Equal("{\"result\":\"True\"}", WelveLio.DataVerifyOnServerJsonModel("ZGF0YQ==", cert, signature));
            }

            string file = Path.GetTempFileName();
            File.WriteAllText(file, "offer");
            // SignFile hashes the file text. The signature then covers the UTF-8 bytes of the
            // uppercase hex SHA-1 string, not the file's raw bytes. The next line checks exactly
            // that with the public key.
            string fileSignature = WelveLio.SignFile(file, WelveLioType.EpCreateTBFileHashMode.SHA1);
            Assert.True(((RSACryptoServiceProvider)key[0].PublicKey.Key).VerifyData(Encoding.UTF8.GetBytes(ComFunction.HashString("offer", Encoding.UTF8, WelveLioType.EpCreateTBFileHashMode.SHA1)), "SHA1", Convert.FromBase64String(fileSignature)));
        }

        [Fact]
        public void VerifiesOtherIssuersLocally()
        {
            Open();
            // This certificate comes from another issuer than the key's, so verification has to
            // work from the certificate passed in.
            X509Certificate2 other = TestCerts.Make("CN=Other, O=Elsewhere", 0xC0, DateTime.Now.AddDays(-1), DateTime.Now.AddYears(1));
            string signature = Convert.ToBase64String(((RSACryptoServiceProvider)other.PrivateKey).SignData(Encoding.UTF8.GetBytes("text"), "SHA1"));
            string cert = Convert.ToBase64String(other.RawData);

            Assert.Equal("True", WelveLio.EpDataVerify("text", cert, signature, 1, "", 0, 0));
            Assert.Equal("False", WelveLio.EpDataVerify("text!", cert, signature, 1, "", 0, 0));
            // Verifying a foreign certificate must not replace the loaded key certificate;
            // GetCertSN still reports key[0].
            Assert.Equal(key[0].SerialNumber, WelveLio.GetCertSN());
        }

        [Fact]
        public void BidFileOpensWithTheKey()
        {
            Open();
            // The "N" format gives 32 hex digits with no dashes. Each run therefore gets its own
            // folder, and runs do not collide.
            string dir = Path.Combine(Path.GetTempPath(), "ca208" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string pem = Path.Combine(dir, "enc.cer");
            File.WriteAllText(pem, TestCerts.Pem(key[1]));
            File.WriteAllText(Path.Combine(dir, "offer.doc"), "price 100");

            // Wrapping "sk" to the PEM encryption certificate and unwrapping it with the key must
            // give back the same text.
            Assert.Equal("sk", WelveLio.GetDecryptSK(WelveLio.GetEncryptSK("sk", pem)));
            // CreateLastTBFile writes the .tb file and returns the wrapped session key.
            // GetDecryptSK turns that key back into the one EpDecryptFile needs.
            string wrapped = WelveLio.CreateLastTBFile(Path.Combine(dir, "offer.doc"), Path.Combine(dir, "offer.tb"), pem, 1, 0, "g", "gl", "1", "s", "1", "4", "doc");
            // default(...) passes the enum's zero value as the algorithm. Success is the string
            // "true".
            Assert.Equal("true", WelveLio.EpDecryptFile(Path.Combine(dir, "offer.tb"), Path.Combine(dir, "out.doc"), WelveLio.GetDecryptSK(wrapped), default(WelveLioType.EpCreateTBFileAlgorithm), 0, 1));
            Assert.Equal("price 100", File.ReadAllText(Path.Combine(dir, "out.doc")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ChecksThePin()
        {
            Open();
            Assert.Equal(1, WelveLio.Ep_CheckUserPin("111111"));
            // Backend 208 reports a wrong PIN as 2. The device backends in DeviceBackendTests
            // report 0.
            Assert.Equal(2, WelveLio.Ep_CheckUserPin("000000"));
        }

        [Fact]
        public void WritesItsClientScript()
        {
            Open();
            // These are checks on fragments of the rendered script and object markup only; none of
            // the script is run.
            Assert.Contains("PKIActiveX.HBAPCloudUKey", WelveLio.cABase.EpClientJS().ToString());
            Assert.Contains("display:none", WelveLio.cABase.EpClientObj().ToString());
            Assert.Contains("/oldControl/EpClientOld.exe", WelveLio.cABase.EpClientJS4JS().ToString());
        }
    }
}
