/*
 * Checks how WelveLio picks a CA backend from a numeric code, a type name, or a code together with
 * browser information. The tests replace the static cABase, so parallel runs are turned off for
 * the assembly.
 */
using NorvoBex;
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    public class WelveLioTests
    {
        [Fact]
        public void CAInitChoosesTheBackendOfTheCode()
        {
            // CAInit returns the backend's result and stores that backend in cABase. Codes need
            // not match vendor names: 25 yields CaVendor15, and unknown codes give null.
            Assert.Equal(-1, WelveLio.CAInit(1));
            Assert.IsType<CaVendor1.CaVendor1Backend>(WelveLio.cABase);
            Assert.IsType<CaVendor15.CaVendor15Backend>(WelveLio.GetCAInstance(25));
            Assert.Null(WelveLio.GetCAInstance(283));
            Assert.Null(WelveLio.GetCAInstance(-1));
            // code 0 answers 1 without asking its backend, whose own init finds no key
            Assert.Equal(1, WelveLio.CAInit(0));
            Assert.IsType<CaVendor0.CaVendor0Backend>(WelveLio.cABase);
            Assert.Equal(-1, WelveLio.cABase.CAInit(0));
        }

        [Fact]
        public void CAInitByTypeName()
        {
            Assert.Equal(-1, WelveLio.CAInit("CaVendor7.CaVendor7Backend"));
            Assert.IsType<CaVendor7.CaVendor7Backend>(WelveLio.cABase);
        }

        [Fact]
        public void BrowserAwareChoice()
        {
            Dictionary<string, string> chrome = new Dictionary<string, string> { { "BrowserInfo", "Chrome" }, { "sn", "1" } };
            // For a non-IE browser, code 1 yields CaVendor999 with IWebCA set to 1, and it keeps
            // the very dictionary passed in.
            CABase urlProtocol = WelveLio.GetCAInstance(1, chrome);
            Assert.IsType<CaVendor999.CaVendor999Backend>(urlProtocol);
            Assert.Equal(1, urlProtocol.IWebCA);
            Assert.Same(chrome, urlProtocol.ExtInfo);

            // Code 195 yields CaProviderBase instead, marked as not IE.
            CABase noUrlProtocol = WelveLio.GetCAInstance(195, chrome);
            Assert.IsType<CertificateClient.CaProviderBase>(noUrlProtocol);
            Assert.False(noUrlProtocol.IsIEBrowser);

            // With IE, code 1 keeps its own backend.
            CABase ie = WelveLio.GetCAInstance(1, new Dictionary<string, string> { { "BrowserInfo", "IE" } });
            Assert.IsType<CaVendor1.CaVendor1Backend>(ie);
            Assert.True(ie.IsIEBrowser);
            Assert.Equal("IE", ie.ExtInfo["BrowserInfo"]);
        }
    }
}
