// Stand-in for the AGW signature-verification gateway: the SOAP proxy AGWService posts each request as JSON to
// its Url, and AgwGateway, a loopback stand-in of the gateway, checks the PKCS#1 signature (SHA-1) over the
// UTF-8 original data with the signer's certificate and answers {"result":1} when it is valid, else 0.
using Newtonsoft.Json;
using StandIns;
using System.Net;
using System.Text;

namespace AGWServiceZGJN
{
    public class AGWService
    {
        public int Timeout { get; set; }

        public string Url { get; set; }

        public P1VerifyResp WS_P1Verify(P1VerifyReq req)
        {
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Encoding = Encoding.UTF8;
                return JsonConvert.DeserializeObject<P1VerifyResp>(client.UploadString(Url, JsonConvert.SerializeObject(req)));
            }
        }
    }

    public class P1VerifyResp
    {
        public int result;
    }

    public class CkCertReq
    {
        public string appID;
        public string operID;
        public string cert;
    }

    public class P1VerifyReq
    {
        public string appID;
        public string operID;
        public string orgData;
        public string sigCert;
        public string signedData;
    }
}

namespace StandIns
{
    public class AgwGateway : LoopbackServer
    {
        public AgwGateway(string url) : base(url)
        {
        }

        protected override string Answer(HttpListenerRequest request, string body)
        {
            AGWServiceZGJN.P1VerifyReq req = JsonConvert.DeserializeObject<AGWServiceZGJN.P1VerifyReq>(body);
            bool valid = SoftKey.Verify(SoftKey.FromBase64(req.sigCert), Encoding.UTF8.GetBytes(req.orgData), req.signedData);
            return JsonConvert.SerializeObject(new AGWServiceZGJN.P1VerifyResp { result = valid ? 1 : 0 });
        }
    }
}
