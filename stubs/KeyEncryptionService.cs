// Stand-in for the key-encryption service of backend 318 (setting GetCertSNAPI + "encrytedkeys.action"): it
// checks the request's token against the secret given here and encrypts each key chunk to the stand-in key's
// encryption certificate, answering {"response":{"status":"1"},"body":[{"index":…,"data":…}]}.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net;
using System.Text;

namespace StandIns
{
    public class KeyEncryptionService : LoopbackServer
    {
        private readonly string secret;

        public KeyEncryptionService(string url, string secret) : base(url)
        {
            this.secret = secret;
        }

        protected override string Answer(HttpListenerRequest request, string body)
        {
            JObject req = JObject.Parse(body);
            if (!request.Url.AbsolutePath.EndsWith("encrytedkeys.action") || !QrLoginServer.ValidToken((string)req["tokenauth"]["secrettoken"], secret))
            {
                return JsonConvert.SerializeObject(new { response = new { status = "0", errordesc = "bad token" } });
            }
            return JsonConvert.SerializeObject(new
            {
                response = new { status = "1", errordesc = "" },
                body = req["encrytedkeys"].Select(k => new { index = (int)k["index"], data = SoftKey.Encrypt(SoftKey.Cert(false), Encoding.UTF8.GetBytes((string)k["data"])) })
            });
        }
    }
}
