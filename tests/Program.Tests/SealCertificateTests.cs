using NorvoBex.SealCertificates;
using StandIns;
using System;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace Program.Tests
{
    public class SealCertificateTests
    {
        [Fact]
        public void VerifyCerDateReturnsTheServersReplyUnparsed()
        {
            X509Certificate2 cert = TestCerts.Make("CN=Seal Unit", 0xC0, DateTime.Now.AddDays(-1), DateTime.Now.AddYears(2));
            TestCerts.Install(cert);
            using (new SealCertDateService(ConfigurationManager.AppSettings["URLFromSn"]))
            {
                string reply = SealCertificateExtensions.VerifyCerDate(cert.SerialNumber);

                Assert.Equal("{\"sn\":\"" + cert.SerialNumber + "\",\"notBefore\":\"" + cert.NotBefore.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"notAfter\":\"" + cert.NotAfter.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"valid\":true}", reply);
                Assert.Contains("not found", SealCertificateExtensions.VerifyCerDate("0BADC0DE"));
            }
        }
    }
}
