// Stand-in for the seal-certificate date service that the setting URLFromSn names. It takes the form body
// p=<substr>-<serial number>-, looks the serial number up among the certificates of the stand-in
// certificate folder, and answers with that certificate's validity as JSON ({"sn":…,"notBefore":…,
// "notAfter":…,"valid":…}), or {"sn":…,"valid":false,"error":"not found"}.
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace StandIns
{
    public class SealCertDateService : LoopbackServer
    {
        public SealCertDateService(string url) : base(url)
        {
        }

        protected override string Answer(HttpListenerRequest request, string body)
        {
            string p = body.StartsWith("p=") ? Uri.UnescapeDataString(body.Substring(2)) : body;
            string[] parts = p.Split('-');
            string sn = parts.Length > 1 ? parts[1] : "";
            X509Certificate2 cert = CertFolder.Certificates().FirstOrDefault(c => string.Equals(c.SerialNumber, sn, StringComparison.OrdinalIgnoreCase));
            if (cert == null)
            {
                return JsonConvert.SerializeObject(new { sn, valid = false, error = "not found" });
            }
            DateTime now = DateTime.Now;
            return JsonConvert.SerializeObject(new { sn, notBefore = cert.NotBefore.ToString("yyyy-MM-dd HH:mm:ss"), notAfter = cert.NotAfter.ToString("yyyy-MM-dd HH:mm:ss"), valid = cert.NotBefore <= now && now <= cert.NotAfter });
        }
    }
}
