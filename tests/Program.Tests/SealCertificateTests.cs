/*
 * Checks that VerifyCerDate, given a certificate serial, answers with JSON from the date service
 * at URLFromSn: valid and notAfter for a known serial, and an error of not found for an unknown
 * one.
 */
using Newtonsoft.Json.Linq;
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
        public void VerifyCerDateTellsValidExpiredAndUnknownSerials()
        {
            X509Certificate2 valid = TestCerts.Make("CN=Seal Unit", 0xC0, DateTime.Now.AddDays(-1), DateTime.Now.AddYears(2));
            X509Certificate2 expired = TestCerts.Make("CN=Old Seal Unit", 0xC0, DateTime.Now.AddYears(-2), DateTime.Now.AddDays(-1));
            // Both certificates are installed so the service can find them by serial; one ended
            // yesterday and the other runs for two more years.
            TestCerts.Install(valid, expired);
            using (new SealCertDateService(ConfigurationManager.AppSettings["URLFromSn"]))
            {
                JObject reply = JObject.Parse(SealCertificateExtensions.VerifyCerDate(valid.SerialNumber));
                Assert.True((bool)reply["valid"]);
                // notAfter uses the same yyyy-MM-dd HH:mm:ss format as GetQZEndTime.
                Assert.Equal(valid.NotAfter.ToString("yyyy-MM-dd HH:mm:ss"), (string)reply["notAfter"]);
                Assert.False((bool)JObject.Parse(SealCertificateExtensions.VerifyCerDate(expired.SerialNumber))["valid"]);
                Assert.Equal("not found", (string)JObject.Parse(SealCertificateExtensions.VerifyCerDate("0BADC0DE"))["error"]);
            }
        }
    }
}
