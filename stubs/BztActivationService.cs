// Stand-in for the standard-edition (BZT) activation service that the document control's BZTCodeParam names:
// it takes ca_code, ts, nonce and ext, checks the nonce (a token of the task type signed with the app id given
// here) and answers {"custom":{"activecode":…}}, the code being the HMAC-SHA256 of "ca_code:ts" under the app
// id; a bad nonce gets "error".
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace StandIns
{
    public class BztActivationService : LoopbackServer
    {
        private readonly string appId;

        public BztActivationService(string url, string appId) : base(url)
        {
            this.appId = appId;
        }

        protected override string Answer(HttpListenerRequest request, string body)
        {
            Dictionary<string, string> form = Form(body);
            if (!QrLoginServer.ValidToken(Field(form, "nonce"), appId))
            {
                return "error";
            }
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(appId)))
            {
                string code = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(Field(form, "ca_code") + ":" + Field(form, "ts"))));
                return JsonConvert.SerializeObject(new { custom = new { activecode = code } });
            }
        }
    }
}
