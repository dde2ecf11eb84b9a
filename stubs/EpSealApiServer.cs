// Stand-in for the seal web API that PDF141 asks for a certificate's seals (setting EpSealApi_Url +
// "/api/WebService/GetSealInfo"): it checks the request's token against the app secret given here and answers
// with the stand-in key's seals when the certificate serial number is the key's
// ({"errorDetail":{"errorcode":"00"},"sealInfo":{"base64":"[{certsn,name,imagedata}]"}}), else errorcode "01".
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace StandIns
{
    public class EpSealApiServer : LoopbackServer
    {
        private readonly string appSecret;

        public EpSealApiServer(string url, string appSecret) : base(url)
        {
            this.appSecret = appSecret;
        }

        protected override string Answer(HttpListenerRequest request, string body)
        {
            JObject req = JObject.Parse(body);
            string sn = (string)req["certInfo"]["certSN"];
            X509Certificate2 cert = SoftKey.Cert(true);
            if (!request.Url.AbsolutePath.EndsWith("/api/WebService/GetSealInfo") || !QrLoginServer.ValidToken((string)req["auth"]["token"], appSecret)
                || cert == null || !string.Equals(cert.SerialNumber, sn, StringComparison.OrdinalIgnoreCase))
            {
                return JsonConvert.SerializeObject(new { errorDetail = new { errorcode = "01" } });
            }
            string seals = JsonConvert.SerializeObject(SealImages.All().Select(s => new { certsn = sn, name = s.Item1, imagedata = s.Item2 }));
            return JsonConvert.SerializeObject(new { errorDetail = new { errorcode = "00" }, sealInfo = new { base64 = seals } });
        }
    }
}
